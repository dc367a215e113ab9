/*
 * Builds the order confirmation page. Three list popups (receipt emails, fax numbers, confirmation
 * emails) are created and registered by popup type. Their view models are then passed with the
 * order into the page's view model, which becomes the binding context. Entry focus events drive
 * delivery charge editing and recheck the save command. RegisterMessages attaches these handlers
 * and UnregisterMessages detaches the same set.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.ViewModels.SelectListPopup;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using PopupType = IxreVio.MobileCore.Models.Enums.PopupType;

namespace IxreVio.Tims.Pages
{
  public partial class OrderConfirmationPage : BaseContentPagePopup
  {
    #region Member Variables

    private readonly OrderConfirmationPageViewModel mViewModel;

    #endregion Member Variables

    #region Construction

    public OrderConfirmationPage(object data)
    {
      RelativeLayout = OrderConfirmationRelativeLayout;

      // The same popup view model instance goes to both the popup view and the page view model, so
      // both work on shared state.
      var emailPopupViewModel = new EmailListPopupViewModel(PopupType.ReceiptEmailsPopup)
      {
        TogglePopup = TogglePopup,
        IsEntryValid = CUEntry.IsEmailAddressValidFunction
      };
      var editEmailPopup = new SelectListPopup(CUEntryBehaviorType.AlphaNumeric, emailPopupViewModel);

      PopupViews.Add(PopupType.ReceiptEmailsPopup, editEmailPopup);

      // Fax numbers use the telephone keyboard behaviour and the phone-number validator instead of
      // the email one.
      var faxPopupViewModel = new FaxListPopupViewModel
      {
        TogglePopup = TogglePopup,
        IsEntryValid = CUEntry.IsPhoneNumberValidFunction
      };
      var editFaxPopup = new SelectListPopup(CUEntryBehaviorType.Telephone, faxPopupViewModel);

      PopupViews.Add(PopupType.FaxNumbersPopup, editFaxPopup);

      var orderConfirmationEmailPopupViewModel = new EmailListPopupViewModel(PopupType.ConfirmationEmailsPopup)
      {
        TogglePopup = TogglePopup,
        IsEntryValid = CUEntry.IsEmailAddressValidFunction
      };
      var editOrderConfirmationEmailPopup = new SelectListPopup(CUEntryBehaviorType.AlphaNumeric, orderConfirmationEmailPopupViewModel);

      PopupViews.Add(PopupType.ConfirmationEmailsPopup, editOrderConfirmationEmailPopup);

      // Named XAML controls such as PaymentPicker exist only after this call, so the picker wiring
      // below must come after it.
      InitializeComponent();

      // Initialize View Model
      mViewModel = new OrderConfirmationPageViewModel();
      // The cast requires an Order; any other object type throws InvalidCastException here.
      mViewModel.Initialize((Order)data, emailPopupViewModel, faxPopupViewModel, orderConfirmationEmailPopupViewModel);

      BindingContext = mViewModel;

      PaymentPicker.SelectedIndexChanged += _OnSelectedIndexChanged;
      // On iOS the selection is committed only when the picker closes, so SelectedIndexChanged
      // fires once per choice rather than while scrolling.
      PaymentPicker.On<iOS>().SetUpdateMode(UpdateMode.WhenFinished);
    }

    #endregion Construction

    #region Properties

    public override IPageViewModel ViewModel => mViewModel;

    #endregion Properties

    #region Methods

    public override void RegisterMessages()
    {
      base.RegisterMessages();

      DeliveryChargeEntry.Focused += _OnDeliveryChargeEntryOnFocused;
      DeliveryChargeEntry.Unfocused += _OnDeliveryChargeEntryOnUnfocused;

      // Save availability is rechecked once the user leaves a recipient entry.
      OrderConfirmationFaxEntry.Unfocused += _OnOrderConfirmationFaxEntryOnUnfocused;
      OrderConfirmationEmailEntry.Unfocused += _OnOrderConfirmationEmailEntryOnUnfocused;
      RecipientEmailEntry.Unfocused += _OnRecipientEmailEntryOnUnfocused;
    }

    /// <summary>
    /// Mirrors RegisterMessages; every += there needs its -= here, or handlers stay attached and
    /// fire again after a later registration.
    /// </summary>
    public override void UnregisterMessages()
    {
      base.UnregisterMessages();

      DeliveryChargeEntry.Focused -= _OnDeliveryChargeEntryOnFocused;
      DeliveryChargeEntry.Unfocused -= _OnDeliveryChargeEntryOnUnfocused;

      OrderConfirmationFaxEntry.Unfocused -= _OnOrderConfirmationFaxEntryOnUnfocused;
      OrderConfirmationEmailEntry.Unfocused -= _OnOrderConfirmationEmailEntryOnUnfocused;
      RecipientEmailEntry.Unfocused -= _OnRecipientEmailEntryOnUnfocused;
    }

    /// <summary>
    /// Entering the field marks the delivery charge as being edited; leaving it asks the view model
    /// to apply the typed value.
    /// </summary>
    private void _OnDeliveryChargeEntryOnFocused(object sender, FocusEventArgs args)
    {
      mViewModel.NotEditingDeliveryCharge = false;
    }

    private void _OnDeliveryChargeEntryOnUnfocused(object sender, FocusEventArgs args)
    {
      mViewModel.TryUpdateDeliveryCharge();
    }

    /// <summary>
    /// Makes controls bound to SaveCommand re-query CanExecute with the changed recipient value.
    /// </summary>
    private void _OnOrderConfirmationEmailEntryOnUnfocused(object sender, FocusEventArgs args)
    {
      mViewModel.SaveCommand.RaiseCanExecuteChanged();
    }

    private void _OnOrderConfirmationFaxEntryOnUnfocused(object sender, FocusEventArgs args)
    {
      mViewModel.SaveCommand.RaiseCanExecuteChanged();
    }

    private void _OnRecipientEmailEntryOnUnfocused(object sender, FocusEventArgs args)
    {
      mViewModel.SaveCommand.RaiseCanExecuteChanged();
    }
    /// <summary>
    /// Closes the picker before validating the newly chosen payment type.
    /// </summary>
    private void _OnSelectedIndexChanged(object sender, EventArgs args)
    {
      PaymentPicker.Unfocus();
      mViewModel.ValidatePaymentType();
    }

    /// <summary>
    /// Returning true marks the hardware back press as handled, so it does not leave this page.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
      return true;
    }

    #endregion Methods
  }
}
