/*
 * Decodes the thirteen-register measurement block read from address 0 into a reading, unit code,
 * decimal places, status word and device details, and formats parts of it for display. Static
 * tables, picked by the unit index that GetUnitIndex derives from an Info, turn a unit code into a
 * resolution string, a decimal count or a unit symbol. GetUnitIndex falls back to the first group
 * for a null or unrecognised Info, while the two string helpers return the empty string in that
 * case.
 */
namespace beldadex
{
    using System;

    class Item : ICloneable
    {
        public static readonly ushort START_ADDR = 0x0000;
        public static readonly int READ_LENGTH = 13;
        public static readonly int READ_LENGTH_NEW = 13;

        public static readonly int UNIT_INDEX_01X = 0;
        public static readonly int UNIT_INDEX_02X = 1;
        public static readonly int UNIT_INDEX_1XX = 2;

        public static readonly int CHAN_30V_010 = 0;
        public static readonly int CHAN_4V_010 = 1;
        public static readonly int CHAN_300MA_010 = 2;
        public static readonly int CHAN_30MA_010 = 3;
        /// <summary>
        /// The three arrays of each group are parallel and indexed by unit code: code 1 of this
        /// group is "0.000001V", with 6 decimals and unit "V".
        /// </summary>
        public static readonly string[] UNIT_ITEM_010 = { "0.00001V", "0.000001V", "0.0001mA", "0.00001mA" };
        public static readonly int[] UNIT_ITEM_POINT_010 = { 5, 6, 4, 5 };
        public static readonly string[] UNIT_ITEM_UNIT_010 = { "V", "V", "mA", "mA" };

        public static readonly string[] UNIT_ITEM_020 = { "0.001mΩ", "0.00001Ω", "0.0001Ω", "0.001Ω", "0.00001kΩ", "0.0001kΩ", "0.01℃" };
        public static readonly int[] UNIT_ITEM_POINT_020 = { 3, 5, 4, 3, 5, 4, 2 };
        public static readonly string[] UNIT_ITEM_UNIT_020 = { "mΩ", "Ω", "Ω", "Ω", "kΩ", "kΩ", "℃" };

        public static readonly string[] UNIT_ITEM_1XX = { "" };
        public static readonly int[] UNIT_ITEM_POINT_1XX = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        public static readonly string[] UNIT_ITEM_UNIT_1XX = { " ", "DEF", "ug", "mg", "g", "kg", "t", "lb", "uΩ", "mΩ", "Ω", "kΩ", "MΩ", "℃", "℉", "uV", "mV", "V", "kV", "uA", "mA", "A", "kA", "um", "mm", "cm", "dm", "m", "km", "mL", "L", "s" };

        /// <summary>
        /// The outer index is the value from GetUnitIndex and the inner index is the unit code; a
        /// code past the end of its row throws IndexOutOfRangeException in the lookups below.
        /// </summary>
        public static readonly string[][] UNIT_ITEM = { UNIT_ITEM_010, UNIT_ITEM_020, UNIT_ITEM_1XX };
        public static readonly int[][] UNIT_ITEM_POINT = { UNIT_ITEM_POINT_010, UNIT_ITEM_POINT_020, UNIT_ITEM_POINT_1XX };
        public static readonly string[][] UNIT_ITEM_UNIT = { UNIT_ITEM_UNIT_010, UNIT_ITEM_UNIT_020, UNIT_ITEM_UNIT_1XX };

        public static readonly int VALUE_OVERLOAD = 0x7fffffff;

        public long Value { get; set; }
        public int Unit { get; set; }
        public int Sps { get; set; }
        public int Depth { get; set; }
        public int Ad { get; set; }
        public short Temp { get; set; }
        public int Softver { get; set; }
        public int Point { get; set; }
        public int NewUnit { get; set; }
        public int flag { get; set; }

        public Item()
        {
            Value = 0;
            Unit = 0;
            Sps = 0;
            Depth = 0;
            Point = 0;
            NewUnit = 0;
            flag = 0;
        }

        public void SetValue(ushort[] value)
        {
            // The first two registers form one 32-bit value, high word first: 0x0001 and 0x86A0
            // give 100000. Ad is built the same way from registers 5 and 6.
            Value = value[0] << 16 | value[1];
            Unit = value[2];
            Sps = value[3];
            Depth = value[4];
            Ad = value[5] << 16 | value[6];
            // The cast reads the register as signed, so 0xFFFE becomes -2.
            Temp = (short)value[7];
            Softver = value[8];
            Point = value[10];
            NewUnit = value[11];
            flag = value[12];
        }

        public Flag getFlag()
        {
            return new Flag(flag);
        }

        public string GetTemp()
        {
            // Temp counts half degrees, rounded away from zero to one decimal: 51 gives 25.5 and
            // -3 gives -1.5. The #.0 format drops a leading zero, so 1 prints as ".5".
            return String.Format("{0:#.0}", Math.Round(Temp / 2.0, 1, MidpointRounding.AwayFromZero));
        }

        public string GetSoftver()
        {
            // The low 15 bits carry a version with two decimals, so 0x8065 prints "1.01"; the top
            // bit is read separately by IsDecrypted.
            return Common.AddPoint((Softver & 0x7fff), 2);
        }

        public bool IsDecrypted()
        {
            return ((Softver & 0x8000) == 0);
        }

        public static int GetUnitIndex(Info info)
        {
            if (info != null) {
                if (info.Category == Info.CATEGORY_ME && (info.Model == Info.MODEL_ME_010 || info.Model == Info.MODEL_ME_011)) {
                    return UNIT_INDEX_01X;
                } else if (info.Category == Info.CATEGORY_ME && info.Model == Info.MODEL_ME_020) {
                    return UNIT_INDEX_02X;
                } else if (info.Category == Info.CATEGORY_ME && info.Model == Info.MODEL_ME_1XX) {
                    return UNIT_INDEX_1XX;
                }
            }
            return UNIT_INDEX_01X;
        }

        /// <summary>
        /// For the first two groups the result is the resolution string from UNIT_ITEM. For the 1XX
        /// group it is built from the point and the unit, so lastPoint 3 with lastUnit 4 gives
        /// "0.001g". An unknown model yields the empty string.
        /// </summary>
        public static string GetUnitPointString(Info info, int lastUnit, int lastPoint, string lastDefUnit)
        {
            if (info != null) {
                if (info.Category == Info.CATEGORY_ME && (info.Model == Info.MODEL_ME_010 || info.Model == Info.MODEL_ME_011)) {
                    return Item.UNIT_ITEM[Item.GetUnitIndex(info)][lastUnit];
                } else if (info.Category == Info.CATEGORY_ME && info.Model == Info.MODEL_ME_020) {
                    return Item.UNIT_ITEM[Item.GetUnitIndex(info)][lastUnit];
                } else if (info.Category == Info.CATEGORY_ME && info.Model == Info.MODEL_ME_1XX) {
                    return Common.AddPoint(1, lastPoint) + GetUnitString(info, lastUnit, lastDefUnit);
                }
            }
            return "";
        }
        
        public static string GetUnitString(Info info, int lastUnit, string lastDefUnit)
        {
            if (info != null) {
                if (info.Category == Info.CATEGORY_ME && (info.Model == Info.MODEL_ME_010 || info.Model == Info.MODEL_ME_011)) {
                    return Item.UNIT_ITEM_UNIT[Item.GetUnitIndex(info)][lastUnit];
                } else if (info.Category == Info.CATEGORY_ME && info.Model == Info.MODEL_ME_020) {
                    return Item.UNIT_ITEM_UNIT[Item.GetUnitIndex(info)][lastUnit];
                } else if (info.Category == Info.CATEGORY_ME && info.Model == Info.MODEL_ME_1XX) {
                    // Unit code 1 is replaced by the caller's lastDefUnit; other codes come from
                    // the 1XX symbol table.
                    return (lastUnit == 1) ? lastDefUnit : Item.UNIT_ITEM_UNIT[Item.GetUnitIndex(info)][lastUnit];
                }
            }
            return "";
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
