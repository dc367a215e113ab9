/*
 * Holds the interaction history row passed in through Initialize, so the page can show that
 * entry's details.
 */
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Read-only detail of one interaction history entry.
    /// </summary>
    public class InteractionInquiryPageViewModel : BasePageViewModel
    {
        public InteractionHistoryViewModel ViewModel { get; private set; }

        public void Initialize(InteractionHistoryViewModel interactionHistoryViewModel)
        {
            PageTitle = "Interaction";
            ViewModel = interactionHistoryViewModel;
        }
    }
}
