using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Telephony;
using IxreVio.MobileCore.Interfaces.Application;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Droid.DependencyInjection
{
    /// <summary>
    /// What Android reports about this device and the installed app. The app's version is the
    /// package's versionName (major.minor.patch, as the store shows it) and its versionCode (the
    /// build); UniqueIdentifier is the app's stored one, which the app sets at start.
    /// </summary>
    public class AndroidDeviceInfo : IDeviceInfo, IApplicationInfo, IAppInfo
    {
        #region Properties

        public string AppStoreVersion => _GetPackageInfo().VersionName;

        public string AppVersion => ApplicationVersion.ToString();

        public Version ApplicationVersion => new Version(MajorVersion, MinorVersion, PatchVersion, BuildVersion);

        public int BuildVersion => (int)_GetPackageInfo().LongVersionCode;

        public string DeviceName => Build.Model;

        public string DeviceVersion => ((int)Build.VERSION.SdkInt).ToString();

        // The same build test the scanning renderer uses to tell an emulator.
        public bool IsEmulator => Build.Fingerprint.Contains("vbox") || Build.Fingerprint.Contains("vsemu") || Build.Fingerprint.Contains("generic");

        public int MajorVersion => _GetVersionPart(0);

        public int MinorVersion => _GetVersionPart(1);

        public string Model => Build.Model;

        public string OperatingSystemVersion => Build.VERSION.Release;

        public int PatchVersion => _GetVersionPart(2);

        public string PhoneNumber => ((TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService)).Line1Number;

        public DevicePlatform Platform => DevicePlatform.Android;

        public string UniqueIdentifier { get; set; }

        #endregion

        #region Private Methods

        private static PackageInfo _GetPackageInfo()
        {
            Context context = Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0);
        }

        // A part the versionName lacks counts as 0.
        private int _GetVersionPart(int index)
        {
            string[] parts = AppStoreVersion.Split('.');
            return index < parts.Length && int.TryParse(parts[index], out int part) ? part : 0;
        }

        #endregion
    }
}
