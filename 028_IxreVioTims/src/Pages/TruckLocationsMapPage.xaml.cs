/*
 * Shows truck locations on a map. The constructor wraps the passed data in a page view model and
 * starts an asynchronous load, which builds a map centred on the view model's midpoint and radius
 * and adds a pin for each location. A flag set after the pins are added makes the ready handler
 * wait before it shows the alert.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels;
using Xamarin.Forms.Maps;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TruckLocationsMapPage : BaseContentPage
    {
        private readonly LocationMapPageViewModel mViewModel;
        private bool mIsInitialized;
        private Map mMap;

        public TruckLocationsMapPage(object data)
        {
            InitializeComponent();

            mViewModel = new LocationMapPageViewModel();
            // The data argument must be a LocationMapViewModel, or this cast throws.
            mViewModel.Initialize((LocationMapViewModel)data);
            
            BindingContext = mViewModel;

            _Initialize();
        }

        public override IPageViewModel ViewModel => mViewModel;

        public override async void UserInterfaceReadyForInteraction()
        {
            base.UserInterfaceReadyForInteraction();

            // Polls every 100 ms, so the alert appears only after the map and its pins exist.
            while (!mIsInitialized)
            {
                await Task.Delay(100);
            }

            mViewModel.ShowAlertMessage();
        }

        private async void _Initialize()
        {
            await mViewModel.LoadLocations();

            mMap = new Map(MapSpan.FromCenterAndRadius(new Position(mViewModel.MidLatitude, mViewModel.MidLongitude), Distance.FromKilometers(mViewModel.Radius)));

            MapHolder.Children.Add(mMap);

            // Carriage returns are dropped and newlines become spaces, so "1 Main St\r\nTown"
            // becomes "1 Main St Town".
            mViewModel.Locations.Select(location => new Pin()
            {
                Address = location.Address.Replace("\r", string.Empty).Replace("\n", " "),
                Position = new Position(location.Position.Latitude, location.Position.Longitude),
                BindingContext = location,
                Label = location.Name,
                Type = PinType.Place,
            }).ToList().ForEach(pin => mMap.Pins.Add(pin));

            mIsInitialized = true;
        }
    }
}
