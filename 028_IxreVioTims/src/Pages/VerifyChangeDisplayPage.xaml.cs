/*
 * Builds a detail page from a Cylinder passed in as a plain object, initializes its view model
 * with it and binds to it, and sends the hardware back button to the view model's cancel command.
 */
using System;

using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class VerifyChangeDisplayPage : BaseDetailPage
    {
        private readonly VerifyChangeDisplayPageViewModel mViewModel = null;

        /// <summary>
        /// The argument must be a Cylinder, or the cast below throws InvalidCastException.
        /// </summary>
        public VerifyChangeDisplayPage(Object data)
        {
            InitializeComponent();

            //Create an instance of the view model
            mViewModel = new VerifyChangeDisplayPageViewModel();
            //Initialize the view model
            mViewModel.Initialize((Cylinder)data);
            //Set the page's binding context
            BindingContext = mViewModel;
        }

        #region IMobileComponentPage

        /// <summary>
        /// Returns the same instance set as BindingContext.
        /// </summary>
        public override IxreVio.MobileCore.ViewModels.Contracts.IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }

        #endregion

        #region BaseContentPage overrides

        /// <summary>
        /// Returning true marks the back press as handled, so Xamarin.Forms does not pop the page
        /// itself.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            mViewModel.CancelCommand.Execute(null);
            return true;
        }

        #endregion
    }
}
