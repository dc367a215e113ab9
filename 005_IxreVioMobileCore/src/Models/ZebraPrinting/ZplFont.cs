/*
 * Describes a ZPL printer font by its base metrics and a magnification factor, and turns them into
 * printed sizes and a ^A font command. Each named static property builds a fresh font A through
 * ZplFontFactory, then sets magnification 1 to 4 and weight One, Two or Three. GetPrintWidth adds
 * the weight's integer value and GetAllowedStringLength removes it again, so the two undo each
 * other. ToString compares against the shared DefaultPrinterFont and emits nothing when the font
 * matches it.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ZplFont
    {
        private const ZplFontType DEFAULT_FONT_TYPE = ZplFontType.A;

        /// <summary>
        /// Built once from MediumNormal (font A, magnification 2); ToString reads this shared
        /// instance, so changing its properties changes which fonts emit a ^A command.
        /// </summary>
        public static readonly ZplFont DefaultPrinterFont = ZplFont.MediumNormal;

        public int Baseline { get; set; }

        /// <summary>
        /// Width plus gap, both magnified: for font A at magnification 2 this is 5*2 + 1*2 = 12.
        /// </summary>
        public int CellWidth
        {
            get { return MagnifiedWidth + MagnifiedIntercharacterGap; }
        }

        /// <summary>
        /// Each access builds a new font from the factory, so callers can change the returned
        /// object without affecting later calls.
        /// </summary>
        public static ZplFont ExtraLargeBold
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 4;
                font.Weight = ZplWeight.Two;

                return font;
            }
        }

        public static ZplFont ExtraLargeExtraBold
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 4;
                font.Weight = ZplWeight.Three;

                return font;
            }
        }

        public static ZplFont ExtraLargeNormal
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 4;
                font.Weight = ZplWeight.One;

                return font;
            }
        }

        public int Height { get; set; }

        public int IntercharacterGap { get; set; }

        /// <summary>
        /// The Large presets use magnification 3, so font A's height of 9 becomes 27.
        /// </summary>
        public static ZplFont LargeBold
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 3;
                font.Weight = ZplWeight.Two;

                return font;
            }
        }

        public static ZplFont LargeExtraBold
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 3;
                font.Weight = ZplWeight.Three;

                return font;
            }
        }

        public static ZplFont LargeNormal
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 3;
                font.Weight = ZplWeight.One;

                return font;
            }
        }

        public int Magnification { get; set; }

        public int MagnifiedBaseline
        {
            get { return Baseline * Magnification; }
        }

        public int MagnifiedHeight
        {
            get { return Height * Magnification; }
        }

        public int MagnifiedIntercharacterGap
        {
            get { return IntercharacterGap * Magnification; }
        }

        public int MagnifiedWidth
        {
            get { return Width * Magnification; }
        }

        /// <summary>
        /// The Medium presets use magnification 2, the same as DefaultPrinterFont.
        /// </summary>
        public static ZplFont MediumBold
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 2;
                font.Weight = ZplWeight.Two;

                return font;
            }
        }

        public static ZplFont MediumExtraBold
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 2;
                font.Weight = ZplWeight.Three;

                return font;
            }
        }

        public static ZplFont MediumNormal
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 2;
                font.Weight = ZplWeight.One;

                return font;
            }
        }

        /// <summary>
        /// The Small presets use magnification 1, which leaves font A's metrics unscaled.
        /// </summary>
        public static ZplFont SmallBold
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 1;
                font.Weight = ZplWeight.Two;

                return font;
            }
        }

        public static ZplFont SmallExtraBold
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 1;
                font.Weight = ZplWeight.Three;

                return font;
            }
        }

        public static ZplFont SmallNormal
        {
            get
            {
                var font = ZplFontFactory.GetZebraFont(ZplFontType.A);

                font.Magnification = 1;
                font.Weight = ZplWeight.One;

                return font;
            }
        }

        public string Type { get; set; }

        public ZplWeight Weight { get; set; }

        public int Width { get; set; }

        /// <summary>
        /// Undoes GetPrintWidth: it removes the weight adjustment, then divides by CellWidth with
        /// truncation. With CellWidth 12 and w as the weight's integer value, the width from
        /// GetPrintWidth(8) gives (96 + w - 1 - w + 1) / 12 = 8.
        /// </summary>
        public int GetAllowedStringLength(int printWidth)
        {
            return (printWidth - (int) Weight + 1) / CellWidth;
        }

        /// <summary>
        /// Magnified height plus the weight's integer value minus one; for MediumNormal this is 18
        /// plus that value minus one.
        /// </summary>
        public int GetPrintHeight()
        {
            return MagnifiedHeight + (int) Weight - 1;
        }

        public int GetPrintWidth(int stringLength)
        {
            return (stringLength * CellWidth) + (int) Weight - 1;
        }

        /// <summary>
        /// Any weight other than One counts as bold.
        /// </summary>
        public bool IsBold()
        {
            return Weight != ZplWeight.One;
        }

        public override string ToString()
        {
            // If the fonts are the same no need to specify it
            if (!_IsNotDefautlPrinterFont())
            {
                return string.Empty;
            }
            // Produces ^A followed by the type and the magnified height, e.g. "^AA,27," for
            // LargeNormal; weight is not part of the command.
            return string.Format("^A{0},{1},", Type, MagnifiedHeight);
        }

        /// <summary>
        /// Compares only Magnification and Type, so MediumBold and MediumExtraBold also count as
        /// the default and give an empty ToString.
        /// </summary>
        private bool _IsNotDefautlPrinterFont()
        {
            return !(Magnification == ZplFont.DefaultPrinterFont.Magnification &&
                     Type == ZplFont.DefaultPrinterFont.Type);
        }
    }
}
