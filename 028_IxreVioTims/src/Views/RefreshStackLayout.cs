using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// The list's sync state at the right of its header row: "Syncing" or "Last synced" and the
    /// time, from the page view model's RefreshText.
    /// </summary>
    public class RefreshStackLayout : StackLayout
    {
        public RefreshStackLayout()
        {
            HorizontalOptions = LayoutOptions.End;
            Margin = new Thickness(0, 5, 5, 0);

            var refreshLabel = new Label { Style = AppStyles.Size13TextStyle, TextColor = AppColors.Gray };
            refreshLabel.SetBinding(Label.TextProperty, "RefreshText");
            Children.Add(refreshLabel);
        }
    }
}
