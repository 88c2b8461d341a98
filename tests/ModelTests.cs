/*
 * Checks the decoding helpers with fixed words and no device. Info is built from a category and a
 * model word, Flag from a status word, and Item from a full reading block; the results go through
 * the unit, point and model-name helpers.
 */
using System.Linq;
using Xunit;

// Comm's port and master are static: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace beldadex
{
    public class ModelTests
    {
        private static Info Device(int category, int model)
        {
            Info info = new Info();
            // Only the category and model words are given; Info needs no more to name the model.
            info.SetValue(new ushort[] { (ushort)category, (ushort)model });
            return info;
        }

        private static string[] SetFlags(int word)
        {
            Flag flag = new Flag(word);
            // Lists the names of the Flag properties that are true for this word.
            return typeof(Flag).GetProperties().Where(p => (bool)p.GetValue(flag)).Select(p => p.Name).ToArray();
        }

        [Fact]
        public void FlagSetsOnlyTheBitsItReads()
        {
            Assert.Equal(new[] { "Stable", "OK" }, SetFlags(0x0024));
            // These bits lie outside the ones Flag reads, so every property stays false.
            Assert.Empty(SetFlags(0xC900));
        }

        [Fact]
        public void ItemDecodesSignedWordsVersionAndTemperature()
        {
            Item item = new Item();
            // The first two words form one signed value, so 0xFFFF and 0xFFFE give -2; words 5 and
            // 6 form Ad in the same way.
            item.SetValue(new ushort[] { 0xFFFF, 0xFFFE, 3, 10, 5, 0x0001, 0x0002, 51, 0x8065, 0, 2, 4, 0x24 });
            Assert.Equal(-2, item.Value);
            Assert.Equal(0x10002, item.Ad);
            Assert.Equal("25.5", item.GetTemp());
            Assert.Equal("1.01", item.GetSoftver());
            Assert.False(item.IsDecrypted());
            // 0xFFF6 is read as signed and gives a negative temperature, and clearing the top bit
            // of the version word (0x8065 to 0x0065) makes IsDecrypted true.
            item.SetValue(new ushort[] { 0, 1, 0, 0, 0, 0, 0, 0xFFF6, 0x0065, 0, 0, 0, 0 });
            Assert.Equal("-5.0", item.GetTemp());
            Assert.True(item.IsDecrypted());
        }

        [Fact]
        public void UnitsFollowTheModel()
        {
            Info m010 = Device(0, 0), m020 = Device(0, 10), m1xx = Device(0, 100), unknown = Device(1, 0);
            // An unknown category falls back to index 0, the same as a 010.
            Assert.Equal(new[] { 0, 1, 2, 0 }, new[] { m010, m020, m1xx, unknown }.Select(Item.GetUnitIndex));
            Assert.Equal("mA", Item.GetUnitString(m010, 2, "N"));
            Assert.Equal("0.0001mA", Item.GetUnitPointString(m010, 2, 0, "N"));
            Assert.Equal("kΩ", Item.GetUnitString(m020, 4, "N"));
            Assert.Equal("0.00001kΩ", Item.GetUnitPointString(m020, 4, 0, "N"));
            Assert.Equal("0.01g", Item.GetUnitPointString(m1xx, 4, 2, "N"));
            // Unit 1 on a 1XX shows the user's custom text instead of a fixed unit.
            Assert.Equal("N", Item.GetUnitString(m1xx, 1, "N"));
            // An unknown model gives an empty unit and resolution, ignoring the custom text.
            Assert.Equal("", Item.GetUnitString(unknown, 0, "N"));
            Assert.Equal("", Item.GetUnitPointString(unknown, 0, 0, "N"));
        }

        [Fact]
        public void AddPointPadsTheFractionAndKeepsTheSign()
        {
            Assert.Equal("-12.345", Common.AddPoint(-12345, 3));
            // The fraction is padded to the point width, so 1005 at point 3 keeps its zeros as
            // "1.005".
            Assert.Equal("1.005", Common.AddPoint(1005, 3));
            Assert.Equal("-42", Common.AddPoint(-42, 0));
        }

        [Fact]
        public void InfoNamesEachModelAndOnlyThe1XXHasTheNewValueType()
        {
            Info[] devices = { Device(0, 0), Device(0, 1), Device(0, 10), Device(0, 100), Device(0, 2), Device(1, 100) };
            Assert.Equal(new[] { "TALLEZA010", "TALLEZA011", "TALLEZA020", "TALLEZA1XX", "", "" }, devices.Select(d => d.GetModelName()));
            Assert.Equal(new[] { false, false, false, true, false, false }, devices.Select(d => d.IsNewValueType()));
        }

        [Fact]
        public void ParamValuesAreSaved()
        {
            // A fresh port name each run means an old saved value cannot pass the check.
            string port = "/dev/tty" + System.Guid.NewGuid().ToString("N");
            Param.Port = port;
            Param.Baud = 19200;
            Param.Parity = 2;
            Param.Addr = 200;
            // Reload drops in-memory values and reads the saved ones back, so equality shows Param
            // saved them.
            Properties.Settings.Default.Reload();
            Assert.Equal(new object[] { port, 19200, 2, (byte)200 }, new object[] { Param.Port, Param.Baud, Param.Parity, Param.Addr });
        }
    }
}
