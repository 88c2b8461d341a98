/*
 * Drives MainForm end to end against the simulated device: Run opens the port with a button click
 * and closes it afterwards. Meanwhile WaitFor pumps messages so that the polling thread's updates
 * reach the controls before the assertions read them.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Xunit;

namespace beldadex
{
    public class MainFormTests
    {
        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls at every depth and takes the first match; a name with no
            // match throws.
            return (T)form.Controls.Find(name, true)[0];
        }

        // Pumps the window's messages, so the polling thread's Invoke calls run, until the
        // condition holds or five seconds pass.
        private static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000) {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // The condition is checked once more after the timeout, so the result is its state at
            // the end.
            return condition();
        }

        private static void Run(string registers, Action<MainForm> test)
        {
            using (new Device(registers))
            using (MainForm form = new MainForm()) {
                form.Show();
                Find<Button>(form, "buttonOpen").PerformClick();
                try {
                    test(form);
                } finally {
                    // Clicking again closes the port, even when the test failed, so the next test
                    // can open it.
                    Find<Button>(form, "buttonOpen").PerformClick();
                    WaitFor(() => false == Comm.GetStatus());
                }
            }
        }

        [Fact]
        public void OpenShowsModelAndValue()
        {
            Run(Device.Model1XX, form => {
                // The flags are set after the value in each poll.
                Assert.True(WaitFor(() => Find<CheckBox>(form, "checkStable").Checked));
                Assert.Equal("123.45g", Find<Label>(form, "labelValue").Text);
                Assert.Equal("型号: TALLEZA1XX", Find<Label>(form, "labelModel").Text);
            });
        }

        [Fact]
        public void PickedRangeIsWrittenAndShown()
        {
            Run(Device.Model010, form => {
                Label info = Find<Label>(form, "labelInfo");
                // Range 0 of a 010 has point 5, so the first poll shows this resolution.
                Assert.True(WaitFor(() => info.Text.StartsWith("分辨率: 0.00001V")));
                // Setting the index raises SelectedIndexChanged, which only queues the range; the
                // polling thread writes it on its next pass.
                Find<ComboBox>(form, "comboUnit010").SelectedIndex = Item.CHAN_300MA_010;
                Assert.True(WaitFor(() => info.Text.StartsWith("分辨率: 0.0001mA")));
                // The same raw value 123456 now has point 4.
                Assert.Equal("12.3456mA", Find<Label>(form, "labelValue").Text);
            });
        }

        [Fact]
        public void SelectedItemOfAnEmptySelectionIsEmpty()
        {
            using (ComboBox box = new ComboBox()) {
                // A box with no selection gives an empty string rather than null.
                Assert.Equal("", Common.GetSelectedItem(box));
            }
        }
    }
}
