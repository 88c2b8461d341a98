namespace beldadex.Properties
{
    using System.Configuration;

    /// <summary>
    /// The user's saved connection settings and install id, kept in user.config between starts.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("COM1")]
        public string Port
        {
            get { return (string)this["Port"]; }
            set { this["Port"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("9600")]
        public int Baud
        {
            get { return (int)this["Baud"]; }
            set { this["Baud"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Parity
        {
            get { return (int)this["Parity"]; }
            set { this["Parity"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public byte Addr
        {
            get { return (byte)this["Addr"]; }
            set { this["Addr"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Uuid
        {
            get { return (string)this["Uuid"]; }
            set { this["Uuid"] = value; }
        }
    }
}
