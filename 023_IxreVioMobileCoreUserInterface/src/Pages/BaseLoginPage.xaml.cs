using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    /// <summary>
    /// <para>Abstract class: Base class for login-page.</para>
    /// <para>Create new login derived class for client specific functionality.</para>
    /// <para>This class handles the forget password popup and will focus the password entry control on display.</para>
    /// <para>May be extended for future behavior specific to the client side app (clinics, research text and other clickable functionality to move between secondary pages).</para>
    /// </summary>
    public abstract partial class BaseLoginPage : BaseContentPagePopup
    {
        private IPopupPageViewModel mPopupPageViewModel;
        private readonly ResetPasswordPopup mResetPasswordPopup;

        protected BaseLoginPage() : base()
        {
            mResetPasswordPopup = new ResetPasswordPopup();
            // The key is the one base.TogglePopup is given on show, so the popup has to be in
            // PopupViews before any toggle.
            PopupViews.Add(PopupType.ResetPassword, mResetPasswordPopup);

            // The entry settings below need InitializeComponent to have created the named views
            // first.
            InitializeComponent();

            // Limit the initials entry to three characters and force upper case.
            InitialsLabel.Entry.MaxCharacters = 3;
            InitialsLabel.Entry.IsUppercase = true;

            // Adjust entry height when inner xamarin entry gets a change in focus state.
            UserLabel.InnerFocus += _OnInnerFocus;
            PasswordLabel.InnerFocus += _OnInnerFocus;
            InitialsLabel.InnerFocus += _OnInnerFocus;
        }

        #region Properties

        /// <summary>
        /// Never assigned here, so it stays null unless a derived class overrides it.
        /// </summary>
        public override IPageViewModel ViewModel { get; }

        #endregion

        #region Inherited Members

        /// <summary>
        /// In the derived class, define the /name/styleId assignments in the xaml so they may be matched here and set the
        /// correct focus and look for labels.
        /// </summary>
        protected abstract void _OnInnerFocus(object sender, FocusEventArgs focusEventArgs);


        protected void SetPopupPageViewModel(IPopupPageViewModel viewModel)
        {
            mPopupPageViewModel = viewModel;
            // The view model calls back through this delegate, so setting a new view model
            // replaces the earlier hook.
            mPopupPageViewModel.TogglePopup = TogglePopup;
        }

        protected override async void TogglePopup(PopupType? popupKey, bool showPopup)
        {
            base.TogglePopup(popupKey, showPopup);
            if (showPopup && popupKey != null)
            {
                // The delay lets the shown popup lay out before focus is asked for; focusing at
                // once may not take.
                await Task.Delay(250);
                // Any non-null key on show focuses the reset-password field, even if other popup
                // types are added to PopupViews.
                mResetPasswordPopup.PasswordEntryField.Focus();
            }
        }

        #endregion
    }
}
