/*
 * Sets up a navigation bar grid from its XAML. On iOS, it sets the height of a dedicated row from
 * the major version of the operating system.
 */
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;

namespace IxreVio.MobileCore.UserInterface.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StandardNavigationBar : Grid
    {
        private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
        protected IDeviceInfo DeviceInfo
        {
            get => mDeviceInfo.Value;
        }

        public StandardNavigationBar()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The part before the first dot is parsed, so "12.4" gives 12 and a height of 0,
                // while "11.2" gives 11 and a height of 18. If parsing fails, the value stays 0
                // and the row gets 18.
                int.TryParse(DeviceInfo.OperatingSystemVersion.Split(new string[] { "." }, System.StringSplitOptions.None).ElementAt(0), out var iosMajorVersion);
                iOSRow.Height = iosMajorVersion > 11 ? 0 : 18;
            }
        }
    }
}
