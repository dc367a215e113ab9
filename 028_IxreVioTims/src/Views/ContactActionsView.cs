using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// Actions of a contact's account: opens the customer or prospect the contact belongs to. Binds
    /// to the ContactDetailsPageViewModel it inherits.
    /// </summary>
    public class ContactActionsView : StackLayout
    {
        public ContactActionsView()
        {
            Children.Add(new Label
            {
                Style = AppStyles.Size16TextStyle,
                Margin = new Thickness(5.0f, 5.0f, 0.0f, 5.0f),
                TextColor = AppColors.BlueTims,
                Text = "ACCOUNT ACTIONS"
            });

            var customerView = new RightArrowClickableView(string.Empty, "CustomerCommand");
            customerView.PromptLabel.SetBinding(Label.TextProperty, "CustomerDetailsPrompt");
            Children.Add(customerView);
        }
    }
}
