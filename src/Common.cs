/*
 * Collects small static helpers: thread-safe getters and setters for Windows Forms controls,
 * fixed-point number formatting, a persisted identifier and a guarded sleep. Each control helper
 * checks InvokeRequired and, when called from a worker thread, runs the change through
 * Control.Invoke. Invoke blocks until the UI thread has run the delegate, and that wait is what
 * lets the getters read a local the delegate filled in. Every helper swallows exceptions, so a
 * failure leaves the control unchanged and a getter returns its starting default.
 */
namespace beldadex
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    class Common
    {
        public static void SetText(Control control, string text)
        {
            try {
                if (control.InvokeRequired) {
                    Action<string> action = delegate(string x) { control.Text = x; };
                    control.Invoke(action, text);
                } else {
                    control.Text = text;
                }  
            } catch (Exception e) {
            }
        }

        public static string GetText(Control control)
        {
            // Stays the empty string when Invoke or the read throws, for example on a control
            // whose window has been disposed.
            string result = "";
            try {
                if (control.InvokeRequired) {
                    Action action = delegate() { result = control.Text; };
                    control.Invoke(action);
                } else {
                    result = control.Text;
                }
            } catch (Exception e) {
            }
            return result;
        }

        public static void SetForeColor(Control control, Color color)
        {
            try {
                if (control.InvokeRequired) {
                    Action<Color> action = delegate(Color x) { control.ForeColor = x; };
                    control.Invoke(action, color);
                } else {
                    control.ForeColor = color;
                }          
            } catch (Exception e) {
            }
        }

        public static void SetSelectedIndex(ComboBox control, int index)
        {
            try {
                if (control.InvokeRequired) {
                    Action<int> action = delegate(int x) { control.SelectedIndex = x; };
                    control.Invoke(action, index);
                } else {
                    control.SelectedIndex = index;
                }
            } catch (Exception e) {
            }
        }

        public static int GetSelectedIndex(ComboBox control)
        {
            // -1 is also what SelectedIndex gives with no selection, so a failed read looks the
            // same as an empty selection.
            int result = -1;
            try {
                if (control.InvokeRequired) {
                    Action action = delegate() { result = control.SelectedIndex; };
                    control.Invoke(action);
                } else {
                    result = control.SelectedIndex;
                }
            } catch (Exception e) {
            }
            return result;
        }

        public static void SetSelectedItem(ComboBox control, string text)
        {
            try {
                if (control.InvokeRequired) {
                    Action<string> action = delegate(string x) { control.SelectedItem = x; };
                    control.Invoke(action, text);
                } else {
                    control.SelectedItem = text;
                }
            } catch (Exception e) {
            }
        }

        /// <summary>
        /// The value passes through ToString, so a non-string item comes back as its text form; with
        /// no selection the empty string is returned.
        /// </summary>
        public static string GetSelectedItem(ComboBox control)
        {
            object result = "";
            try {
                if (control.InvokeRequired) {
                    Action action = delegate() { result = control.SelectedItem; };
                    control.Invoke(action);
                } else {
                    result = control.SelectedItem;
                }
            } catch (Exception e) {
            }
            return (result ?? "").ToString();
        }

        public static bool GetChecked(CheckBox control)
        {
            // false is both the unchecked state and the result after a failed read.
            bool result = false;
            try {
                if (control.InvokeRequired) {
                    Action action = delegate() { result = control.Checked; };
                    control.Invoke(action);
                } else {
                    result = control.Checked;
                }
            } catch (Exception e) {
            }
            return result;
        }

        public static void SetVisible(Control control, bool isVisible)
        {
            try {
                if (control.InvokeRequired) {
                    Action<bool> action = delegate(bool x) { control.Visible = x; };
                    control.Invoke(action, isVisible);
                } else {
                    control.Visible = isVisible;
                }
            } catch (Exception e) {
            }
        }

        public static void SetEnable(Control control, bool isEnable)
        {
            try {
                if (control.InvokeRequired) {
                    Action<bool> action = delegate(bool x) { control.Enabled = x; };
                    control.Invoke(action, isEnable);
                } else {
                    control.Enabled = isEnable;
                }
            } catch (Exception e) {
            }
        }

        public static void SetChecked(CheckBox control, bool isChecked)
        {
            try {
                if (control.InvokeRequired) {
                    Action<bool> action = delegate(bool x) { control.Checked = x; };
                    control.Invoke(action, isChecked);
                } else {
                    control.Checked = isChecked;
                }
            } catch (Exception e) {
            }
        }

        public static void SetMessageBox(Form window, string text)
        {
            try {
                if (window.InvokeRequired) {
                    // The delegate ignores its argument and shows the captured text, which is the
                    // same value. Invoke waits until the user closes the box, so the calling
                    // thread stalls for that long.
                    Action<string> action = delegate(string x) { System.Windows.Forms.MessageBox.Show(window, text); };
                    window.Invoke(action, text);
                } else {
                    System.Windows.Forms.MessageBox.Show(window, text);
                }
            } catch (Exception e) {
            }
        }

        /// <summary>
        /// Inserts a decimal point the given number of digits from the right of an integer and pads
        /// the fraction with zeros. Value -12345 with point 2 gives "-123.45", value 5 with point 3
        /// gives "0.005", and a point of 0 or less returns the plain number. long.MinValue makes
        /// Math.Abs throw OverflowException.
        /// </summary>
        public static string AddPoint(long value, int point)
        {
            // The sign is split off and only the magnitude is formatted, so a negative value below
            // one unit, like -5 at point 2, still prints as "-0.05".
            string negative = (Math.Abs(value) != value) ? "-" : "";
            long temp = Math.Abs(value);

            if (point > 0) {
                long left = temp / (long)Math.Pow(10, point);
                long right = temp % (long)Math.Pow(10, point);
                // The D format pads the fraction to point digits; without it, 5 at point 3 would
                // print as "0.5".
                return negative + left.ToString() + "." + string.Format("{0:D" + point.ToString() + "}", right);
            } else {
                return value.ToString();
            }
        }

        /// <summary>
        /// Reads the value from user settings. When it is empty, a new GUID without dashes (32 hex
        /// characters) is stored and saved, so later calls and later runs return the same value.
        /// </summary>
        public static String GetUuid()
        {
            String result = Properties.Settings.Default.Uuid;
            if (String.IsNullOrEmpty(result)) {
                result = System.Guid.NewGuid().ToString().Replace("-", "");
                Properties.Settings.Default.Uuid = result;
                Properties.Settings.Default.Save();
            }
            return result;
        }

        public static void Sleep(int millis)
        {
            try
            {
                // A negative value other than -1 makes Thread.Sleep throw; the exception is
                // printed and the call returns at once.
                System.Threading.Thread.Sleep(millis);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
