/*
 * Splits a device status word into named bits, one boolean per bit, all set once in the
 * constructor.
 */
namespace beldadex
{
    class Flag
    {
        public bool Input2 { get; set; }
        public bool Input1 { get; set; }
        public bool AdError { get; set; }
        public bool WriteProtect { get; set; }
        public bool Overload { get; set; }
        public bool Tare { get; set; }
        public bool Stable { get; set; }
        public bool Zero { get; set; }
        public bool High { get; set; }
        public bool OK { get; set; }
        public bool Low { get; set; }
        public bool Lock { get; set; }

        /// <summary>
        /// Bit 0 maps to Lock and bit 13 to Input2. Bits 8, 11 and those above 13 are not kept, so
        /// a word of 0x0021 sets only Stable (bit 5) and Lock (bit 0).
        /// </summary>
        public Flag(int flag)
        {
            Input2 = ((flag >> 13) & 0x01) != 0;
            Input1 = ((flag >> 12) & 0x01) != 0;
            AdError = ((flag >> 10) & 0x01) != 0;
            WriteProtect = ((flag >> 9) & 0x01) != 0;
            Overload = ((flag >> 7) & 0x01) != 0;
            Tare = ((flag >> 6) & 0x01) != 0;
            Stable = ((flag >> 5) & 0x01) != 0;
            Zero = ((flag >> 4) & 0x01) != 0;
            High = ((flag >> 3) & 0x01) != 0;
            OK = ((flag >> 2) & 0x01) != 0;
            Low = ((flag >> 1) & 0x01) != 0;
            Lock = ((flag >> 0) & 0x01) != 0;
        }
    }
}
