/*
 * Holds the device's category and model codes, read as two registers starting at 0x2000. It turns
 * them into a model name and a choice between the older and newer value layouts.
 */
namespace beldadex
{
    using System;

    class Info : ICloneable
    {
        public static readonly ushort START_ADDR = 0x2000;
        public static readonly int READ_LENGTH = 2;

        public static readonly int CATEGORY_ME = 0;

        public static readonly int MODEL_ME_010 = 0;
        public static readonly int MODEL_ME_011 = 1;
        public static readonly int MODEL_ME_020 = 10;
        public static readonly int MODEL_ME_1XX = 100;

        public int Category { get; set; }
        public int Model { get; set; }

        public Info()
        {
            Category = 0;
            Model = 0;
        }

        /// <summary>
        /// value must hold at least two elements: index 0 becomes Category and index 1 becomes
        /// Model.
        /// </summary>
        public void SetValue(ushort[] value)
        {
            Category = value[0];
            Model = value[1];
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// True only for category 0 with model 100; every other pair, known or not, counts as the
        /// older type.
        /// </summary>
        public bool IsNewValueType()
        {
            return (Category == CATEGORY_ME && Model == MODEL_ME_1XX);
        }

        public string GetModelName()
        {
            if (Category == CATEGORY_ME) {
                if (Model == MODEL_ME_010) {
                    return "TALLEZA010";
                } else if (Model == MODEL_ME_011) {
                    return "TALLEZA011";
                } else if (Model == MODEL_ME_020) {
                    return "TALLEZA020";
                } else if (Model == MODEL_ME_1XX) {
                    return "TALLEZA1XX";
                }
            }
            return "";
        }
    }
}
