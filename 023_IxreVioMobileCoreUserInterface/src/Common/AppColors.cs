using System;

using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Common
{
    /// <summary>
    /// Colors used by the application.
    /// </summary>
    public static class AppColors
    {
        /// <summary>
        /// Black.
        /// </summary>
        public static Color Black => mBlack.Value;

        /// <summary>
        /// Black, half transparent.
        /// </summary>
        public static Color BlackLowTransparency => mBlackLowTransparency.Value;

        /// <summary>
        /// Blue light.
        /// </summary>
        public static Color BlueLight => mBlueLight.Value;

        /// <summary>
        /// Blue TIMS color.
        /// </summary>
        public static Color BlueTims => mBlueTims.Value;

        /// <summary>
        /// Dark green.
        /// </summary>
        public static Color DarkGreen => mDarkGreen.Value;

        /// <summary>
        /// Gray.
        /// </summary>
        public static Color Gray => mGray.Value;

        /// <summary>
        /// Dark gray.
        /// </summary>
        public static Color GrayDark => mGrayDark.Value;

        /// <summary>
        /// Light gray.
        /// </summary>
        public static Color GrayLight => mGrayLight.Value;

        /// <summary>
        /// Very light gray.
        /// </summary>
        public static Color GrayVeryLight => mGrayVeryLight.Value;

        /// <summary>
        /// Green.
        /// </summary>
        public static Color Green => mGreen.Value;

        /// <summary>
        /// Color to use for the navigation bar.
        /// </summary>
        public static Color NavigationBarColor => NavigationBarColorOverride ?? BlueTims;

        /// <summary>
        /// Override color to use for the navigation bar.
        /// </summary>
        public static Color? NavigationBarColorOverride { get; set; }

        /// <summary>
        /// Orange TIMS color.
        /// </summary>
        public static Color OrangeTims => mOrangeTims.Value;

        /// <summary>
        /// Purple.
        /// </summary>
        public static Color Purple => mPurple.Value;

        /// <summary>
        /// Red.
        /// </summary>
        public static Color Red => mRed.Value;

        /// <summary>
        /// Dark red.
        /// </summary>
        public static Color RedDark => mRedDark.Value;

        /// <summary>
        /// Red Light.
        /// </summary>
        public static Color RedLight => mRedLight.Value;

        /// <summary>
        /// Transparent.
        /// </summary>
        public static Color Transparent => mTransparent.Value;

        /// <summary>
        /// White.
        /// </summary>
        public static Color White => mWhite.Value;

        /// <summary>
        /// White with low transparency.
        /// </summary>
        public static Color WhiteLowTransparency => mWhiteLowTransparency.Value;

        /// <summary>
        /// White with medium transparency.
        /// </summary>
        public static Color WhiteMediumTransparency => mWhiteMediumTransparency.Value;

        /// <summary>
        /// Store black.
        /// </summary>
        private static readonly Lazy<Color> mBlack = new Lazy<Color>(() => Color.Black);

        /// <summary>
        /// Store black, half transparent.
        /// </summary>
        private static readonly Lazy<Color> mBlackLowTransparency = new Lazy<Color>(() => new Color(0, 0, 0, 0.5));

        /// <summary>
        /// Store light blue.
        /// </summary>
        private static readonly Lazy<Color> mBlueLight = new Lazy<Color>(() => Color.FromHex("80ADD7"));

        /// <summary>
        /// Store Tims blue.
        /// </summary>
        private static readonly Lazy<Color> mBlueTims = new Lazy<Color>(() => Color.FromHex("004C81"));

        /// <summary>
        /// Store dark green.
        /// </summary>
        private static readonly Lazy<Color> mDarkGreen = new Lazy<Color>(() => Color.FromHex("465A37"));

        /// <summary>
        /// Store gray.
        /// </summary>
        private static readonly Lazy<Color> mGray = new Lazy<Color>(() => Color.Gray);

        /// <summary>
        /// Store dark gray.
        /// </summary>
        private static readonly Lazy<Color> mGrayDark = new Lazy<Color>(() => Color.FromHex("696969"));

        /// <summary>
        /// Store light gray.
        /// </summary>
        private static readonly Lazy<Color> mGrayLight = new Lazy<Color>(() => Color.FromHex("CCCCCC"));

        /// <summary>
        /// Store very light gray.
        /// </summary>
        private static readonly Lazy<Color> mGrayVeryLight = new Lazy<Color>(() => Color.FromHex("E6E6E6"));

        /// <summary>
        /// Store green.
        /// </summary>
        private static readonly Lazy<Color> mGreen = new Lazy<Color>(() => Color.Green);

        /// <summary>
        /// Store Tims orange.
        /// </summary>
        private static readonly Lazy<Color> mOrangeTims = new Lazy<Color>(() => Color.FromHex("E65100"));

        /// <summary>
        /// Store purple.
        /// </summary>
        private static readonly Lazy<Color> mPurple = new Lazy<Color>(() => Color.FromHex("993366"));

        /// <summary>
        /// Store red.
        /// </summary>
        private static readonly Lazy<Color> mRed = new Lazy<Color>(() => Color.Red);

        /// <summary>
        /// Store red dark.
        /// </summary>
        private static readonly Lazy<Color> mRedDark = new Lazy<Color>(() => Color.FromHex("800000"));

        /// <summary>
        /// Store red light.
        /// </summary>
        private static readonly Lazy<Color> mRedLight = new Lazy<Color>(() => Color.FromHex("FBB7B1"));

        /// <summary>
        /// Store transparent.
        /// </summary>
        private static readonly Lazy<Color> mTransparent = new Lazy<Color>(() => Color.Transparent);

        /// <summary>
        /// Store white.
        /// </summary>
        private static readonly Lazy<Color> mWhite = new Lazy<Color>(() => Color.White);

        /// <summary>
        /// Store white with low transparency.
        /// </summary>
        private static readonly Lazy<Color> mWhiteLowTransparency = new Lazy<Color>(() => new Color(255, 255, 255, 0.9));

        /// <summary>
        /// Store white with medium transparency.
        /// </summary>
        private static readonly Lazy<Color> mWhiteMediumTransparency = new Lazy<Color>(() => new Color(255, 255, 255, 0.5));
    }
}
