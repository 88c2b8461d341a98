/*
 * Exercises Comm against a simulated slave that Device starts and points Param at, so each test
 * opens the port from Param alone.
 */
using Xunit;

namespace beldadex
{
    public class CommTests
    {
        [Fact]
        public void OpenPortOpensOnceAndClosePortCloses()
        {
            using (new Device(Device.Model1XX)) {
                Assert.True(Comm.OpenPort());
                Assert.True(Comm.GetStatus());
                // Opening again while the port is open returns false rather than reopening.
                Assert.False(Comm.OpenPort());
                Comm.ClosePort();
                Assert.False(Comm.GetStatus());
                // A path with no port behind it makes OpenPort return false instead of throwing.
                Param.Port = "/dev/ttyUSB_missing";
                Assert.False(Comm.OpenPort());
            }
        }

        [Fact]
        public void ReadsIdentityAndReadingBlock()
        {
            using (new Device(Device.Model1XX)) {
                Assert.True(Comm.OpenPort());
                Info info = new Info();
                info.SetValue(Comm.ReadHoldingRegisters(Info.START_ADDR, (ushort)Info.READ_LENGTH));
                Assert.Equal(Info.MODEL_ME_1XX, info.Model);
                Item item = new Item();
                item.SetValue(Comm.ReadInputRegisters(Item.START_ADDR, (ushort)Item.READ_LENGTH_NEW));
                // These come from the Model1XX register string: 12345 at point 2 in new unit 4.
                Assert.Equal(new[] { 12345L, 2, 4 }, new[] { item.Value, item.Point, item.NewUnit });
                Assert.True(item.getFlag().Stable);
            }
        }

        [Fact]
        public void WrittenRegisterReadsBack()
        {
            using (new Device(Device.Model010)) {
                Assert.True(Comm.OpenPort());
                Assert.True(Comm.WriteHoldingRegisters(2, new ushort[] { 3, 7 }));
                Assert.Equal(new ushort[] { 3, 7 }, Comm.ReadHoldingRegisters(2, 2));
            }
        }

        [Fact]
        public void SilentSlaveOrMissingRegisterGivesNull()
        {
            using (new Device(Device.Model010)) {
                Assert.True(Comm.OpenPort());
                // The simulated slave holds no register 0x3000, so its failing read gives null and
                // its failing write gives false.
                Assert.Null(Comm.ReadHoldingRegisters(0x3000, 1));
                Assert.False(Comm.WriteHoldingRegisters(0x3000, new ushort[] { 1 }));
                // The simulated slave was started at address 1, so requests to address 2 get no
                // answer and the read gives null.
                Param.Addr = 2;
                Assert.Null(Comm.ReadInputRegisters(Item.START_ADDR, (ushort)Item.READ_LENGTH));
            }
        }
    }
}
