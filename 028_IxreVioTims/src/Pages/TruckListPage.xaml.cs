/*
 * Creates a view model, initializes it with the passed truck, and binds the XAML to it; ViewModel
 * returns that same instance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TruckListPage : BaseContentPage
	{
        private readonly TruckListPageViewModel mViewModel;

        #region Constructors

        /// <summary>
        /// Chains with null, so Initialize receives a null truck.
        /// </summary>
        public TruckListPage () : this(null)
        {
        }

        public TruckListPage(object data)
		{
			InitializeComponent ();

            mViewModel = new TruckListPageViewModel();

            // data must be a Truck or null; other types throw InvalidCastException here.
            mViewModel.Initialize((Truck)data);

            BindingContext = mViewModel;
		}

        #endregion Constructors

        public override IPageViewModel ViewModel { get { return mViewModel; } }

    }
}
