/*
 * Builds a horizontal action row, Cancel then Save, whose commands and Cancel's visibility come
 * from bindings resolved against whatever BindingContext the row inherits.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class OrderConfirmationPage : BaseContentPagePopup
    {
        private View CreateActionButtons()
        {
            var saveButton = new Button { Text = "Save" };
            // nameof supplies only the path string, so the binding works only if that
            // BindingContext exposes a SaveCommand property.
            saveButton.SetBinding(Button.CommandProperty, nameof(OrderConfirmationPageViewModel.SaveCommand));

            var cancelButton = new Button { Text = "Cancel" };
            cancelButton.SetBinding(Button.CommandProperty, nameof(OrderConfirmationPageViewModel.CancelCommand));
            // When AllowCancel is false, Cancel is hidden and Save stands alone.
            cancelButton.SetBinding(VisualElement.IsVisibleProperty, nameof(OrderConfirmationPageViewModel.AllowCancel));

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { cancelButton, saveButton }
            };
        }
    }
}
