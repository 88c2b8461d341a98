namespace beldadex
{
    using System.Drawing;
    using System.Windows.Forms;

    partial class MainForm
    {
        private static readonly string[,] FLAG_TEXT = {
            { "Input2", "输入2" }, { "Input1", "输入1" }, { "AdError", "AD错误" }, { "WriteProtect", "写保护" },
            { "Overload", "超载" }, { "Tare", "去皮" }, { "Stable", "稳定" }, { "Zero", "零点" },
            { "High", "上限" }, { "OK", "合格" }, { "Low", "下限" }, { "Lock", "锁定" } };

        private FlowLayoutPanel panelSettings;
        private ComboBox comboPort;
        private ComboBox comboBaud;
        private ComboBox comboParity;
        private NumericUpDown numericAddr;
        private Button buttonOpen;
        private Label labelModel;
        private Label labelValue;
        private Label labelInfo;
        private Label labelStatus;
        private ComboBox comboUnit010;
        private ComboBox comboUnit020;
        private TextBox textUnit;
        private FlowLayoutPanel panelFlags;

        private void InitializeComponent()
        {
            this.comboPort = new ComboBox { Name = "comboPort", Width = 120 };
            this.comboBaud = new ComboBox { Name = "comboBaud", Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
            this.comboBaud.Items.AddRange(Param.PORT_BAUD_ITEM);
            this.comboParity = new ComboBox { Name = "comboParity", Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
            this.comboParity.Items.AddRange(Param.COMU_PARITY_ITEM);
            this.numericAddr = new NumericUpDown { Name = "numericAddr", Width = 60, Maximum = 255 };
            this.panelSettings = new FlowLayoutPanel { Name = "panelSettings", AutoSize = true };
            this.panelSettings.Controls.AddRange(new Control[] { this.comboPort, this.comboBaud, this.comboParity, this.numericAddr });
            this.buttonOpen = new Button { Name = "buttonOpen", Text = "打开串口" };
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            this.labelModel = new Label { Name = "labelModel", AutoSize = true, Text = "型号:" };
            this.labelValue = new Label { Name = "labelValue", AutoSize = true, Font = new Font(this.Font.FontFamily, 24F) };
            this.labelInfo = new Label { Name = "labelInfo", AutoSize = true };
            this.labelStatus = new Label { Name = "labelStatus", AutoSize = true };
            this.comboUnit010 = new ComboBox { Name = "comboUnit010", Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
            this.comboUnit010.Items.AddRange(Item.UNIT_ITEM_010);
            this.comboUnit010.SelectedIndexChanged += new System.EventHandler(this.comboUnit_SelectedIndexChanged);
            this.comboUnit020 = new ComboBox { Name = "comboUnit020", Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
            this.comboUnit020.Items.AddRange(Item.UNIT_ITEM_020);
            this.comboUnit020.SelectedIndexChanged += new System.EventHandler(this.comboUnit_SelectedIndexChanged);
            this.textUnit = new TextBox { Name = "textUnit", Width = 60 };
            this.panelFlags = new FlowLayoutPanel { Name = "panelFlags", Width = 560, Height = 60 };
            for (int i = 0; i < FLAG_TEXT.GetLength(0); i++) {
                this.panelFlags.Controls.Add(new CheckBox { Name = "check" + FLAG_TEXT[i, 0], Text = FLAG_TEXT[i, 1], AutoCheck = false, Width = 85 });
            }
            FlowLayoutPanel panelMain = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            panelMain.Controls.AddRange(new Control[] {
                this.panelSettings, this.buttonOpen, this.labelModel, this.labelValue, this.labelInfo,
                new Label { Text = "自定义单位:", AutoSize = true }, this.textUnit, this.comboUnit010, this.comboUnit020,
                this.panelFlags, this.labelStatus });
            this.Controls.Add(panelMain);
            this.ClientSize = new Size(580, 560);
        }
    }
}
