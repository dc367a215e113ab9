/*
 * Builds a page that casts its navigation argument to an OrderLine, initializes a new
 * AddComponentPageViewModel with it, then binds to and exposes that same view model through the
 * base page's ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{

    public partial class AddComponentPage : BaseContentPage
    {
        #region Fields

        private readonly AddComponentPageViewModel mViewModel;

        #endregion

        #region Constructors

        public AddComponentPage(object data)
        {
            InitializeComponent();
            mViewModel = new AddComponentPageViewModel();
            // Any data that is not an OrderLine throws InvalidCastException here.
            mViewModel.Initialize((OrderLine)data);
            // Assigned after Initialize, so bindings first read the view model once it holds the
            // order line.
            BindingContext = mViewModel;
        }

        #endregion

        #region Public Properties

        public override IPageViewModel ViewModel => mViewModel;

        #endregion
    }
}
