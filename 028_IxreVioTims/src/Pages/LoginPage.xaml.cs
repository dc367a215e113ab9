/*
 * Implements a login page that hosts a reset-password popup, collapses its title while a text
 * entry has focus, and gives its view model a way to open and close popups. The constructor
 * registers the popup, hooks focus events on three entries, and builds the view model from the
 * passed reason. Each focus change updates the view model's keyboard flag. The view model calls
 * back into _Animate and TogglePopup through delegates the constructor assigns.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
    public partial class LoginPage : BaseContentPagePopup
    {
        #region Private Members

        private readonly LoginPageViewModel mViewModel;
        private double? mHeight;
        private IPopupPageViewModel mPopupPageViewModel;
        private ResetPasswordPopupMaterial mResetPasswordPopup;

        #endregion

        #region Constructor

        public LoginPage(object data)
        {
            // The popup is added to PopupViews under its key before InitializeComponent runs.
            mResetPasswordPopup = new ResetPasswordPopupMaterial();
            PopupViews.Add(PopupType.ResetPassword, mResetPasswordPopup);

            InitializeComponent();

            UserLabel.Focused += _OnEntryFocusUnfocus;
            UserLabel.Unfocused += _OnEntryFocusUnfocus;
            PasswordLabel.Focused += _OnEntryFocusUnfocus;
            PasswordLabel.Unfocused += _OnEntryFocusUnfocus;
            InitialsLabel.Focused += _OnEntryFocusUnfocus;
            InitialsLabel.Unfocused += _OnEntryFocusUnfocus;

            // data must be a boxed LoginReasonType, or the cast throws.
            mViewModel = new LoginPageViewModel((LoginReasonType)data);
            SetPopupPageViewModel(mViewModel);
            mViewModel.KeyboardVisibleAction = () => _Animate();

            BindingContext = mViewModel;
        }

        #endregion

        #region Properties

        public override IPageViewModel ViewModel => mViewModel;

        #endregion

        #region Private Methods

        private void _Animate()
        {
            // The first call stores the title's full height, so later calls can restore it after
            // it has been shrunk to zero.
            if (!mHeight.HasValue)
            {
                mHeight = AppTitle.Height;
            }

            // Visible keyboard gives 0; hidden gives the stored height, e.g. 120.
            double targetHeight = mViewModel.IsKeyboardVisible ? 0d : mHeight.Value;

            // Skips the animation when the title already has the target height; otherwise it
            // animates over 250 ms.
            if (targetHeight != AppTitle.Height)
            {
                new Animation(d => AppTitle.HeightRequest = d, AppTitle.Height, targetHeight, Easing.CubicIn)
                    .Commit(AppTitle, "Foo", 16, 250);
            }
        }

        #endregion

        #region Protected Methods

        protected void _OnEntryFocusUnfocus(object sender, FocusEventArgs focusEventArgs)
        {
            // Gaining focus sets the flag to true and losing focus sets it to false.
            mViewModel.IsKeyboardVisible = focusEventArgs.IsFocused;
        }

        protected void SetPopupPageViewModel(IPopupPageViewModel viewModel)
        {
            mPopupPageViewModel = viewModel;
            // Lets the view model open or close popups through this page's override.
            mPopupPageViewModel.TogglePopup = TogglePopup;
        }

        protected override async void TogglePopup(PopupType? popupKey, bool showPopup)
        {
            base.TogglePopup(popupKey, showPopup);

            // Whichever popup key is shown, the reset-password entry gets the binding and focus,
            // 250 ms after the base call.
            if (showPopup && popupKey.HasValue)
            {
                await Task.Delay(250);
                mResetPasswordPopup.PasswordEntryField.SetBinding(Entry.IsPasswordProperty, new Binding("IsPopupPassword", BindingMode.Default));
                mResetPasswordPopup.PasswordEntryField.Focus();
            }
        }

        #endregion
    }
}
