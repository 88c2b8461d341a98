/*
 * Loads the saved port settings into the controls. The button either closes the port, or saves the
 * controls back to Param, opens the port and starts Poll on a background thread. Poll reads the
 * identity block until it succeeds or is stopped, picks which range list to show, then loops: it
 * writes any range the user queued, reads the reading block and passes it to ShowItem. The UI
 * thread and the polling thread share the thread, unit and pendingUnit fields.
 */
namespace beldadex
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Opens the port with the chosen settings, identifies the device, then polls its reading
    /// block on a background thread; every change to a control from that thread goes through
    /// Common's helpers.
    /// </summary>
    partial class MainForm : Form
    {
        // The polling thread runs while it is this one; closing the port sets it to null.
        private volatile Thread thread;
        // The unit register as last read, and a range picked by the user that the polling thread
        // still has to write (-1: none).
        private volatile int unit = -1;
        private volatile int pendingUnit = -1;

        public MainForm()
        {
            InitializeComponent();
            Text = "beldadex " + Common.GetUuid();
            comboPort.Items.AddRange(Comm.GetPorts());
            comboPort.Text = Param.Port;
            comboBaud.SelectedItem = Param.Baud.ToString();
            comboParity.SelectedIndex = Param.Parity;
            numericAddr.Value = Param.Addr;
            // The range lists are hidden once shown: under Mono a combo box created hidden is drawn
            // broken when it is made visible.
            Shown += delegate { comboUnit010.Visible = comboUnit020.Visible = false; };
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            if (Comm.GetStatus()) {
                // Nulling the field first makes both loop conditions in Poll false, so the polling
                // thread leaves at its next check and no longer touches the port.
                thread = null;
                Comm.ClosePort();
                panelSettings.Enabled = true;
                buttonOpen.Text = "打开串口";
                return;
            }
            // The settings go into Param before OpenPort because Comm opens whatever port Param
            // names, as the tests show by changing Param.Port alone.
            Param.Port = comboPort.Text;
            Param.Baud = int.Parse(comboBaud.Text);
            Param.Parity = comboParity.SelectedIndex;
            Param.Addr = (byte)numericAddr.Value;
            if (!Comm.OpenPort()) {
                Common.SetMessageBox(this, "打开串口失败");
                return;
            }
            panelSettings.Enabled = false;
            buttonOpen.Text = "关闭串口";
            // A background thread does not keep the process alive once the form is closed.
            thread = new Thread(Poll) { IsBackground = true };
            thread.Start();
        }

        private void comboUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = ((ComboBox)sender).SelectedIndex;
            // ShowItem sets unit before it moves the list to the device's range, so that
            // programmatic change finds index == unit and queues nothing; only a pick that differs
            // from the device's range is written.
            if (index != unit) {
                pendingUnit = index;
            }
        }

        private void Poll()
        {
            ushort[] data = null;
            // Retries every 100 ms until the identity read succeeds or the button closes the port.
            while (thread == Thread.CurrentThread && (data = Comm.ReadHoldingRegisters(Info.START_ADDR, (ushort)Info.READ_LENGTH)) == null) {
                Common.SetText(labelStatus, "通讯失败");
                Common.Sleep(100);
            }
            // Still null here only when the loop ended because the thread was replaced, not
            // because a read succeeded.
            if (data == null) {
                return;
            }
            Info info = new Info();
            info.SetValue(data);
            Common.SetText(labelModel, "型号: " + info.GetModelName());
            // The range list is shown for 010, 011 and 020 devices only.
            int index = Item.GetUnitIndex(info);
            // An unknown model gives an empty name and no list; otherwise the 01X index picks
            // comboUnit010 and any other non-1XX index picks comboUnit020.
            ComboBox range = (info.GetModelName() == "" || index == Item.UNIT_INDEX_1XX) ? null : (index == Item.UNIT_INDEX_01X ? comboUnit010 : comboUnit020);
            Common.SetVisible(comboUnit010, range == comboUnit010);
            Common.SetVisible(comboUnit020, range == comboUnit020);
            Item item = new Item();
            while (thread == Thread.CurrentThread) {
                if (pendingUnit >= 0) {
                    // The range is written to the register two past Item.START_ADDR; a failed
                    // write is reported and still cleared below, so it is not retried until the
                    // user picks again.
                    if (!Comm.WriteHoldingRegisters((ushort)(Item.START_ADDR + 2), new ushort[] { (ushort)pendingUnit })) {
                        Common.SetMessageBox(this, "设置量程失败");
                    }
                    pendingUnit = -1;
                }
                // New-value-type devices return the longer block (READ_LENGTH_NEW), which carries
                // their own point and unit words.
                data = Comm.ReadInputRegisters(Item.START_ADDR, (ushort)(info.IsNewValueType() ? Item.READ_LENGTH_NEW : Item.READ_LENGTH));
                if (data == null) {
                    Common.SetText(labelStatus, "通讯失败");
                } else {
                    item.SetValue(data);
                    ShowItem(info, item, range);
                    Common.SetText(labelStatus, "通讯正常");
                }
                Common.Sleep(100);
            }
        }

        private void ShowItem(Info info, Item item, ComboBox range)
        {
            string userUnit = Common.GetText(textUnit);
            int point = item.Point;
            int itemUnit = item.NewUnit;
            if (!info.IsNewValueType()) {
                // Older devices give no point word, so it comes from the model's table indexed by
                // the unit register; for example, a 010 in the mA range gives point 4, and 123456
                // shows as "12.3456mA".
                point = Item.UNIT_ITEM_POINT[Item.GetUnitIndex(info)][item.Unit];
                itemUnit = item.Unit;
            }
            // The overload sentinel replaces the number with text, shown in red.
            bool overload = item.Value == Item.VALUE_OVERLOAD;
            Common.SetText(labelValue, overload ? "超载" : Common.AddPoint(item.Value, point) + Item.GetUnitString(info, itemUnit, userUnit));
            Common.SetForeColor(labelValue, overload ? Color.Red : Color.Black);
            Common.SetText(labelInfo, string.Format("分辨率: {0}\nSPS: {1}\n滤波深度: {2}\nAD: {3}\n温度: {4}℃\n软件版本: {5}\n已解密: {6}",
                Item.GetUnitPointString(info, itemUnit, point, userUnit), item.Sps, item.Depth, item.Ad, item.GetTemp(), item.GetSoftver(), item.IsDecrypted() ? "是" : "否"));
            if (range != null) {
                // unit is stored before the list moves, so the SelectedIndexChanged this raises is
                // not taken as a user pick.
                unit = item.Unit;
                Common.SetSelectedIndex(range, item.Unit);
            }
            Flag flag = item.getFlag();
            // Each Flag property is matched by name to a check box "check" + name made from
            // FLAG_TEXT, so a property needs a row there with the same name.
            foreach (PropertyInfo property in typeof(Flag).GetProperties()) {
                Common.SetChecked((CheckBox)panelFlags.Controls["check" + property.Name], (bool)property.GetValue(flag));
            }
        }
    }
}
