/*
 * Shows a set of locations as pins on a map. The constructor builds the view model from the passed
 * data, binds it, and starts an asynchronous setup. That setup loads the locations, adds a map
 * centred on the view model's midpoint, and adds one pin per location. A pin click runs the
 * ClickAction of the location held in that pin's BindingContext. The alert message waits until
 * setup has finished. Pin click handlers are removed when the page disappears and re-added when it
 * appears.
 */
namespace IxreVio.MobileCore.UserInterface.Pages
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.MobileCore.ViewModels.Contracts;
    using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;
    using Xamarin.Forms;
    using Xamarin.Forms.Maps;

    public partial class LocationMapPage : BaseContentPage
    {
        #region --- Private Variables ---

        private readonly LocationMapPageViewModel mViewModel;

        private bool mIsInitialized;

        private Map mMap;

        #endregion --- Private Variables ---

        #region --- Constructors ---

        public LocationMapPage(object data)
        {
            InitializeComponent();

            mViewModel = new LocationMapPageViewModel();
            // The passed data must be a LocationMapViewModel, otherwise this cast throws
            // InvalidCastException.
            mViewModel.Initialize((LocationMapViewModel)data);

            BindingContext = mViewModel;

            // _Initialize is async void, so the constructor returns before the locations load, and
            // mMap stays null until that work completes.
            _Initialize();
        }
        #endregion --- Constructors ---

        #region --- Properties ---

        public override IPageViewModel ViewModel => mViewModel;

        #endregion --- Properties ---

        #region --- Event Handlers ---

        #region -- Overridden System.Events

        public override async void UserInterfaceReadyForInteraction()
        {
            base.UserInterfaceReadyForInteraction();
            // Polls every 100 ms so the alert is shown only after _Initialize has placed the pins.
            while (!mIsInitialized)
            {
                await Task.Delay(100);
            }
            mViewModel.ShowAlertMessage();
        }
        #endregion -- Overridden System.Events

        #endregion --- Event Handlers ---

        #region --- Private Methods ---

        private async void _Initialize()
        {
            await mViewModel.LoadLocations();

            // The radius is taken as kilometres around the midpoint.
            mMap = new Map(MapSpan.FromCenterAndRadius(new Position(mViewModel.MidLatitude, mViewModel.MidLongitude), Distance.FromKilometers(mViewModel.Radius)))
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            MapHolder.Children.Add(mMap);

            // Addresses are flattened to one line, for example "A\r\nB" becomes "A B".
            mViewModel.Locations.Select(
                          location => new Pin
                          {
                              Address = location.Address.Replace("\r", string.Empty).Replace("\n", " "),
                              Position = new Position(location.Position.Latitude, location.Position.Longitude),
                              BindingContext = location,
                              Label = location.Name,
                              Type = PinType.Place
                          })
                      .ToList()
                      .ForEach(
                          pin =>
                          {
                              // Removing before adding keeps exactly one subscription per pin.
                              pin.Clicked -= _OnPinClicked;
                              pin.Clicked += _OnPinClicked;
                              mMap.Pins.Add(pin);
                          });

            mIsInitialized = true;
        }

        /// <summary>
        /// Does nothing if the sender is not a Pin, its BindingContext is not MapLocationData, or
        /// ClickAction is null.
        /// </summary>
        private void _OnPinClicked(object sender, EventArgs evntArgs)
        {
            ((sender as Pin)?.BindingContext as MapLocationData)?.ClickAction?.Invoke();
        }
        #endregion --- Private Methods ---

        #region -- Overridden Methods


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // mMap is null while _Initialize is still awaiting, and pins added later are wired in
            // _Initialize itself.
            if (mMap != null)
            {
                foreach (var pin in mMap.Pins)
                {
                    pin.Clicked -= _OnPinClicked;
                    pin.Clicked += _OnPinClicked;
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (mMap != null)
            {
                foreach (var pin in mMap.Pins)
                {
                    // With the handlers removed, clicks made while the page is hidden do not run
                    // location actions.
                    pin.Clicked -= _OnPinClicked;
                }
            }
        }
        #endregion -- Overridden Methods
    }
}
