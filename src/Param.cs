/*
 * Exposes serial-link settings (port, baud rate, parity, address) as static properties backed by
 * the application's saved settings, and provides text lists for choosing the baud rate and parity.
 */
using System;

namespace beldadex
{
    class Param
    {

        /// <summary>
        /// Baud rates are held as text, while Baud stores an int, so a chosen entry must be parsed
        /// before it is assigned.
        /// </summary>
        public static readonly String[] PORT_BAUD_ITEM = { "2400", "4800", "9600", "14400", "19200", "28800", "38400", "57600", "115200", "160000", "200000", "250000" };
        public static readonly String[] COMU_PARITY_ITEM = { "无校验", "奇校验", "偶校验", "零校验" };

        public static String Port {
            get { return beldadex.Properties.Settings.Default.Port; }
            // Each setter saves at once, so setting all four properties writes the settings four
            // times.
            set { beldadex.Properties.Settings.Default.Port = value; beldadex.Properties.Settings.Default.Save(); }
        }
        public static int Baud
        {
            get { return beldadex.Properties.Settings.Default.Baud; }
            set { beldadex.Properties.Settings.Default.Baud = value; beldadex.Properties.Settings.Default.Save(); }
        }
        public static int Parity
        {
            get { return beldadex.Properties.Settings.Default.Parity; }
            set { beldadex.Properties.Settings.Default.Parity = value; beldadex.Properties.Settings.Default.Save(); }
        }
        public static byte Addr
        {
            get { return beldadex.Properties.Settings.Default.Addr; }
            set { beldadex.Properties.Settings.Default.Addr = value; beldadex.Properties.Settings.Default.Save(); }
        }
    }
}
