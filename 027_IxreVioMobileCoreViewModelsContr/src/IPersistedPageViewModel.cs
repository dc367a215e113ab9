/*
 * Page view model that can also persist its data when asked.
 */
namespace IxreVio.MobileCore.ViewModels.Contracts
{
	public interface IPersistedPageViewModel : IPageViewModel
	{
		void PersistData();
	}
}
