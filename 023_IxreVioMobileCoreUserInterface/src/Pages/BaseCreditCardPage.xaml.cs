/*
 * Hosts a credit-card page, optionally adds a caller-supplied view to the navigation bar layout,
 * and binds the page to a view model built from the passed data. When that view model is the
 * ElementPs kind, back presses and web view navigation results are routed to it. Back cancels an
 * open processing window. A failed navigation closes the window, clears the URL and shows an error
 * dialog. A successful URL carrying a response code is handed over for parsing. Dialog services
 * are resolved on first use.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels.CreditCard;
using IxreVio.MobileCore.ViewModels.Contracts;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.UserInterface.Common;

namespace IxreVio.MobileCore.UserInterface.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BaseCreditCardPage : BaseContentPage
    {
        #region Fields

        private readonly BaseCreditCardPageViewModel mViewModel; // Keep this field readonly even if XamlC complains because XamlC doesn't know how it is going to be initialized.
		
        #endregion

        #region Constructors

        public BaseCreditCardPage(object data,
            Func<object, BaseCreditCardPageViewModel> getViewModel,
            Func<View> getViewForStandardNavigationBarStackLayout)
        {
            InitializeComponent();

            // The type pattern also skips a null return, so the factory may supply no view at all.
            if (getViewForStandardNavigationBarStackLayout() is View viewForStandardNavigationBarStackLayout)
            {
                StandardNavigationBarStackLayout.Children.Add(viewForStandardNavigationBarStackLayout);
            }

            // The view model is created after InitializeComponent, and the binding context is set
            // only once it exists.
            this.mViewModel = getViewModel(data);
            BindingContext = this.mViewModel;
        }

        #endregion

        #region View Model

        // Top-level page view models must be initialized in the constructor!
        public override IPageViewModel ViewModel => this.mViewModel; 
        
        #endregion

        #region Properties

		protected IDialogManager DialogManager => this.mDialogManager.Value;
		private readonly LazyDependency<IDialogManager> mDialogManager = new LazyDependency<IDialogManager>();

        protected IUserDialogs UserDialogs => this.mUserDialogs.Value;
		private readonly LazyDependency<IUserDialogs> mUserDialogs = new LazyDependency<IUserDialogs>();

        #endregion

        #region Overrides

        protected override bool OnBackButtonPressed()
        {
            // True means the back press is handled and the page stays; this holds whenever a
            // processing window is cancelled.
            var returnFlag = true;

            if (ViewModel is BaseCreditCardElementPsPageViewModel viewModel
                && viewModel.ProcessingElementWindow)
            {
                viewModel.CancelProcessingElementWindowCommand.Execute(null);
            }
            else
            {
                returnFlag = base.OnBackButtonPressed();
            }

            return returnFlag;
        }

        protected void OnNavigated(object sender, WebNavigatedEventArgs args)
        {
            // The loading indicator is hidden on every navigation result, even when the view model
            // is not the ElementPs kind.
            UserDialogs.HideLoading();

            if (ViewModel is BaseCreditCardElementPsPageViewModel viewModel)
            {
                if (args.Result != WebNavigationResult.Success)
                {
                    viewModel.ProcessingElementWindow = false;

                    viewModel.UniformResourceLocator = null;

                    // Failure gives the "failed" text and Cancel gives "cancelled"; any other
                    // non-success result, such as a timeout, falls through to "timed out".
                    var message = args.Result == WebNavigationResult.Failure
                        ? "ElementPs web service transaction failed to execute credit card processing."
                        : args.Result == WebNavigationResult.Cancel ?
                        "ElementPs web service transaction was cancelled." : "ElementPs web service transaction timed out.";                       

                    DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = message,
                        Title = "ElementPs Transaction Error"
                    });
                }
                else if (args.Url.Contains("ExpressResponseCode"))
                {
                    // Only successful navigations whose URL contains "ExpressResponseCode" are
                    // parsed; other successful URLs only mark the web view as loaded.
                    viewModel.ParseResponse(args.Url);
                }

                // This is set after both failed and successful navigations.
                viewModel.IsWebViewLoaded = true;               
            }
        }
        #endregion
    }
}
