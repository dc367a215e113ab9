/*
 * Shows the details of one contract. The constructor receives a contract view model, picks a
 * details view and a typed page view model based on the contract's type, and binds the page to
 * that page view model. The chosen view is placed in the scroll view and bound to the page view
 * model's Contract, so the page and its inner view bind to different objects. The ViewModel
 * property hands the same page view model to the base page.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
    public partial class ContractDetailsPage : BaseContentPage
    {
        #region Fields

        /// <summary>
        /// Held as object because its concrete type is a ContractDetailsPageViewModel closed over
        /// whichever contract type the switch chose; it stays null when the contract type matches
        /// no case.
        /// </summary>
        private object mViewModel;

        #endregion

        #region Delegated Properties

        /// <summary>
        /// Returns null when no case in the switch matched during construction.
        /// </summary>
        public override IPageViewModel ViewModel
        {
            get { return (IPageViewModel) mViewModel; }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// A data value that is neither null nor an IContractViewModel fails the cast with
        /// InvalidCastException; a null data passes the cast but fails with NullReferenceException
        /// when its ContractType is read.
        /// </summary>
        public ContractDetailsPage(object data)
        {
            // Must run before the setup because it creates ContractDetailsScrollView, which the
            // setup writes to.
            InitializeComponent();

            _InitializeViewModelAndView((IContractViewModel) data);

            // Set after the switch so the page binds to the view model just built, or to null if
            // none was built.
            BindingContext = mViewModel;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The cast to TContractType throws if the type argument does not match the runtime type of
        /// contractViewModel; each switch case pairs the type argument with its ContractType.
        /// </summary>
        private void _FinishInitializeViewModelAndView<TContractType>(IContractViewModel contractViewModel, View view)
            where TContractType : IContractViewModel
        {
            ContractDetailsScrollView.Content = view;

            ContractDetailsPageViewModel<TContractType> viewModel = new ContractDetailsPageViewModel<TContractType>((TContractType) contractViewModel);

            // The inner view binds to the contract held by the page view model, not to the page
            // view model itself.
            view.BindingContext = viewModel.Contract;

            mViewModel = viewModel;
        }

        private void _InitializeViewModelAndView(IContractViewModel contractViewModel)
        {
            switch (contractViewModel.ContractType)
            {
                case ContractType.BulkCode:
                    _FinishInitializeViewModelAndView<BulkCodeContractViewModel>(
                        contractViewModel, new Views.BulkCodeContractDetailsView()
                    );
                    break;
                case ContractType.CylinderRental:
                    _FinishInitializeViewModelAndView<CylinderRentalContractViewModel>(
                        contractViewModel, new Views.CylinderRentalContractDetailsView()
                    );
                    break;
                case ContractType.DeliveryCharge:
                    _FinishInitializeViewModelAndView<DeliveryChargeContractViewModel>(
                        contractViewModel, new Views.DeliveryChargeContractDetailsView()
                    );
                    break;
                case ContractType.Discount:
                    _FinishInitializeViewModelAndView<DiscountContractViewModel>(
                        contractViewModel, new Views.DiscountContractDetailsView()
                    );
                    break;
                case ContractType.FamilyCode:
                    _FinishInitializeViewModelAndView<FamilyCodeContractViewModel>(
                        contractViewModel, new Views.FamilyCodeContractDetailsView()
                    );
                    break;
                case ContractType.GuaranteedQuantity:
                    _FinishInitializeViewModelAndView<GuaranteedQuantitiesContractViewModel>(
                        contractViewModel, new Views.GuaranteedQuantityContractDetailsView()
                    );
                    break;
                case ContractType.NounCode:
                    // No view is created for this type, so the scroll view's content is not set
                    // here; only the page view model is built.
                    mViewModel = new ContractDetailsPageViewModel<NounCodeContractViewModel>((NounCodeContractViewModel) contractViewModel);
                    break;
                // Price and Future contracts share one view model type and one details view.
                case ContractType.Price:
                case ContractType.Future:
                    _FinishInitializeViewModelAndView<PriceContractViewModel>(
                        contractViewModel, new Views.PriceContractDetailsView()
                    );
                    break;
                case ContractType.ProductCategory:
                    _FinishInitializeViewModelAndView<ProductCategoryContractViewModel>(
                        contractViewModel, new Views.ProductCategoryContractDetailsView()
                    );
                    break;
                case ContractType.Rebate:
                    _FinishInitializeViewModelAndView<RebateContractViewModel>(
                        contractViewModel, new Views.RebateContractDetailsView()
                    );
                    break;
                case ContractType.TaxCode:
                    _FinishInitializeViewModelAndView<TaxCodeContractViewModel>(
                        contractViewModel, new Views.TaxCodeContractDetailsView()
                    );
                    break;
                case ContractType.UomConvert:
                    _FinishInitializeViewModelAndView<UomConvertContractViewModel>(
                        contractViewModel, new Views.UomConvertContractDetailsView()
                    );
                    break;
                case ContractType.Volume:
                    // As with NounCode, only the page view model is built and no details view is
                    // placed.
                    mViewModel = new ContractDetailsPageViewModel<VolumeContractViewModel>((VolumeContractViewModel) contractViewModel);
                    break;
            }
        }

        #endregion
    }
}
