/*
 * Builds a new ZplFont with fixed base metrics for a ZplFontType, leaving Magnification and Weight
 * for the caller to set.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public static class ZplFontFactory
    {
        /// <summary>
        /// Magnification starts at 0 and Weight at its enum default, so a font used straight from
        /// here has zero magnified sizes until Magnification is set.
        /// </summary>
        public static ZplFont GetZebraFont(ZplFontType zebraFontType)
        {
            switch (zebraFontType)
            {
                // Font A has baseline 7, height 9, width 5 and gap 1; every named ZplFont preset
                // starts from these metrics.
                case ZplFontType.A:

                    return new ZplFont
                    {
                        Baseline = 7,
                        Height = 9,    
                        Width = 5,
                        IntercharacterGap = 1,
                        Type = zebraFontType.ToString()
                    };

                case ZplFontType.B:

                    return new ZplFont
                    {
                        Baseline = 11,
                        Height = 11,
                        Width = 7,
                        IntercharacterGap = 2,
                        Type = zebraFontType.ToString()
                    };

                case ZplFontType.C:

                    return new ZplFont
                    {
                        Baseline = 14,
                        Height = 18,
                        Width = 10,
                        IntercharacterGap = 2,
                        Type = zebraFontType.ToString()
                    };

                case ZplFontType.F:

                    return new ZplFont
                    {
                        Baseline = 21,
                        Height = 26,
                        Width = 13,
                        IntercharacterGap = 3,
                        Type = zebraFontType.ToString()
                    };

                // Any other type gets font A's metrics but keeps its own name in Type, so ToString
                // emits that type's name with A-sized heights.
                default:

                    return new ZplFont
                    {
                        Baseline = 7,
                        Height = 9,
                        Width = 5,
                        IntercharacterGap = 1,
                        Type = zebraFontType.ToString()
                    };
            }
        }
    }
}
