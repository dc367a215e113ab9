/*
 * Builds a fixed vertical panel for prospect account inquiry: a blue heading label followed by
 * three clickable rows for open quotes, contracts and interaction history. Each row is given a
 * caption and a command name string. No row depends on configuration or customer state, so every
 * row always appears in the order added.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.Settings.Contracts;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class ProspectsAccountInquiryView : StackLayout
    {
        
        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        public ProspectsAccountInquiryView()
        {
            Children.Add(new Label
            {
                Style = AppStyles.Size16TextStyle,
                Margin = new Thickness(5.0f, 5.0f, 0.0f, 5.0f),
                TextColor = AppColors.BlueTims,
                Text = "ACCOUNT INQUIRY"
            });
            Children.Add(new RightArrowClickableView("Open quotes", "OpenQuotesCommand"));
            Children.Add(new RightArrowClickableView("Contracts", "ContractsCommand"));
            Children.Add(new RightArrowClickableView("Interaction history", "InteractionHistoryCommand"));
        }
    }
}
