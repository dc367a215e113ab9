/*
 * Carries a filter text into CustomerListPageViewModel.Initialize, which holds it until
 * SetFilterText.
 */
namespace IxreVio.Tims.ViewModels
{
    public class CustomerListPageModel
    {
        public string FilterText { get; set; }
    }
}
