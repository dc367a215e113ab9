/*
 * Detail page for one contract view model. While registered, it listens for price updates that
 * carry this contract's id. When the page is left, it passes a refresh marker back if an update
 * arrived.
 */
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class ContractDetailsPageViewModel<TContractType> : BasePageViewModel
        where TContractType : IContractViewModel
    {
        private ForceRefreshData mForceRefreshData;

        public ContractDetailsPageViewModel(TContractType contract)
        {
            PageTitle = "Contract Details";

            Contract = contract;
        }

        public TContractType Contract { get; set; }

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            // Messages for any other contract id are ignored.
            Messenger.Register<ContractPriceUpdatedMessage>(this, message =>
            {
                if (Contract.ContractId == message.ContractId)
                {
                    Contract.SetListPrice(message.ListPrice);
                    // Recording the marker here is what lets Back tell the previous page to
                    // refresh.
                    mForceRefreshData = new ForceRefreshData();
                }
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            Messenger.Unregister<ContractPriceUpdatedMessage>(this);
        }

        protected override void Back(object data = null)
        {
            // Ignores the data argument. It passes mForceRefreshData, which stays null unless a
            // matching price update arrived.
            base.Back(mForceRefreshData);
        }
    }
}
