/*
 * Lets the user pick a tax code and returns the chosen TaxCode to the previous page. Initialize
 * fills the list from the data it is given, often together with a made-up "DEFAULT" entry
 * identified by a random Guid. The search command replaces the list with server results, keeping
 * the current selection and the default entry in the new list. Choosing the default entry sends
 * back an empty TaxCode instead of a real one. Filtering is overridden to match the filter text
 * inside the code or the description, ignoring case.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using IxreVio.Tims.Managers.Contracts;
using System.Collections.Generic;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class TaxCodesListPageViewModel : BaseListPageViewModel<ITaxCodeViewModel>
    {
        #region Public Members

        public override string SearchBarPlaceholderText => "Filter and search tax codes";

        /* 
		 * Overriding the base that is setup to use the IFilterable interface
		 * this causes the order of items to randomly change when the 
		 * MoveItems helper methods are called.
		 */
        public override RelayCommand SearchCommand =>
            mSearchCommand ?? (mSearchCommand = new RelayCommand(async () =>
            {
                // Show loading dialog.
                UserDialogs.ShowLoading("Getting tax codes...");

                // The server search uses the text currently in the filter box, which is then
                // cleared once the request has used it.
                var getTaxCodesResult =
                    await ReferenceDataManager.RetrieveTaxCodes(new TaxCodeRequest {SearchText = FilterText});

                UserDialogs.HideLoading();

                FilterText = string.Empty;

                // A failed call shows the server's message, while a successful call with no data
                // shows "No Results" and leaves the current list as it was.
                if (getTaxCodesResult.Success)
                {
                    if (getTaxCodesResult.Value.HasData())
                    {
                        var taxCodeViewModels = getTaxCodesResult.Value
                            .Select(taxCode => new TaxCodeViewModel(taxCode))
                            .ToList();

                        // This must run before ListItems.Clear, because it reads SelectedViewModel
                        // and may append the previous selection and the default entry to the new
                        // list.
                        _UpdateCurrentTaxCode(taxCodeViewModels);

                        ListItems.Clear();

                        ListItems.AddRange(taxCodeViewModels);

                        // Finalize the list - see BaseListPageViewModel for details. (We're hooking into list movement here)
                        FinalizeListItems();
                    }
                    else
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            Title = "No Results",
                            Message = "Could not find any matching tax codes.",
                            ButtonAcceptText = "OK"
                        });
                    }
                }
                else
                {
                    DialogManager.Show(new DialogMessage
                    {
                        Title = "Search Failed",
                        Message = getTaxCodesResult.Message,
                        ButtonAcceptText = "OK"
                    });
                }
            }));

        #endregion

        #region Initialize

        /// <summary>
        /// If data is an ITaxCodeViewModel, that item becomes the only entry and the selection,
        /// with no default entry. If it is a bool, nothing is added. If it is a dictionary, its
        /// "CurrentTaxCode" (when present) is added along with the default. Anything else,
        /// including null, shows only the default entry, selected.
        /// </summary>
        public void Initialize(object data)
        {
            PageTitle = "Tax Codes";

            // case line item view model
            if (data is ITaxCodeViewModel lineItemViewModel)
            {
                SetSelectedViewModel(lineItemViewModel);
                ListItems.Add(lineItemViewModel);
            }
            else if (!(data is bool canViewToggleIncomplete))
            {
                // case invalid default tax code/invoice null
                mDefaultTaxCodeViewModel = new TaxCodeViewModel(new TaxCode
                {
                    Code = DEFAULT_TAX_CODE,
                    Description = DEFAULT_TAX_CODE_DESCRIPTION,
                    TaxCodeId = mDefaultTaxCodeId
                })
                {
                    // ItemSelectedAction recognises this entry by mDefaultTaxCodeId, not by the
                    // IsDefault flag or the code text.
                    IsDefault = true
                };

                if (data is Dictionary<string, TaxCode> keyValue)
                {
                    // case valid data account passed in
                    if (keyValue.TryGetValue("CurrentTaxCode", out var currentTaxCode))
                    {
                        // If the dictionary has no "CurrentTaxCode" key, only the default entry is
                        // added and nothing is selected.
                        var viewModel = new TaxCodeViewModel(currentTaxCode)
                        {
                            IsSelected = true
                        };

                        ListItems.Add(viewModel);

                        SetSelectedViewModel(viewModel);
                    }
                }
                else
                {
                    // case no default/no invoice
                    mDefaultTaxCodeViewModel.IsSelected = true;
                    SetSelectedViewModel(mDefaultTaxCodeViewModel);
                }

                // The default entry goes last, after any current tax code.
                ListItems.Add(mDefaultTaxCodeViewModel);
            }

            // This runs in every case, including the bool case where the list may be empty.
            FinalizeListItems();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This changes the list it is given. A result whose code equals the current selection's
        /// code, ignoring case, becomes the new selection; if none matches, the old selection is
        /// added back. For example, if DEFAULT is selected and the server does not return it, it is
        /// added back here, and then the id check below finds it, so it is not added a second time.
        /// </summary>
        private void _UpdateCurrentTaxCode(ICollection<TaxCodeViewModel> resultValue)
        {
            var taxCodeViewModel = SelectedViewModel;

            // See if the rest of the tax codes contain the current tax code, if so set it selected
            if (taxCodeViewModel != null)
            {
                var unfilteredViewModel = resultValue.FirstOrDefault(viewModel =>
                    string.Equals(taxCodeViewModel.Code, viewModel.Code, StringComparison.CurrentCultureIgnoreCase));

                // if it does contain it, that view model is now selected
                if (unfilteredViewModel != null)
                {
                    unfilteredViewModel.IsSelected = true;
                    SetSelectedViewModel(unfilteredViewModel);
                }
                else
                {
                    // if not, re-add it
                    resultValue.Add(taxCodeViewModel as TaxCodeViewModel);
                }
            }

            // add the default tax code if the results don't already contain it
            if (mDefaultTaxCodeViewModel != null &&
                resultValue.All(viewModels => viewModels.TaxCodeId != mDefaultTaxCodeViewModel.TaxCodeId))
            {
                resultValue.Add(mDefaultTaxCodeViewModel);
            }
        }

        #endregion

        #region Private Properties

        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();

        private readonly LazyDependency<IReferenceDataManager> mReferenceDataManager =
            new LazyDependency<IReferenceDataManager>();

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        protected IReferenceDataManager ReferenceDataManager => mReferenceDataManager.Value;

        #endregion

        #region Private Methods

        /// <summary>
        /// An empty FilterText matches every item that has a code or a description, since
        /// Contains("") is true. Items whose code and description are both null never match,
        /// because &amp;&amp; binds tighter than ||.
        /// </summary>
        protected override List<ITaxCodeViewModel> GetFilteredListItems()
        {
            // The filter text and the values are both upper-cased, so matching ignores case.
            return ListItems.Where(taxCodeViewModel =>
                    taxCodeViewModel.Code != null && taxCodeViewModel.Code.ToUpper().Contains(FilterText.ToUpper()) ||
                    taxCodeViewModel.Description != null && taxCodeViewModel.Description.ToUpper().Contains(FilterText.ToUpper()))
                .ToList();
        }

        protected override void ItemSelectedAction()
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction)), true))
            {
                // Any entry carrying the made-up default id sends back an empty TaxCode; every
                // other entry returns its own wrapped TaxCode.
                Back(SelectedViewModel.TaxCodeId == mDefaultTaxCodeId
                    ? new TaxCode()
                    : SelectedViewModel.TaxCode);
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// A new Guid is made for each instance and is used only to recognise the made-up default
        /// entry, both here and when merging search results. mDefaultTaxCodeViewModel stays null
        /// when Initialize receives an ITaxCodeViewModel or a bool, so searches then add no default
        /// entry.
        /// </summary>
        private readonly Guid mDefaultTaxCodeId = Guid.NewGuid();

        private RelayCommand mSearchCommand;
        private const string DEFAULT_TAX_CODE = "DEFAULT";
        private const string DEFAULT_TAX_CODE_DESCRIPTION = "CUSTOMER'S DEFAULT TAX CODE";

        // Class management.
        private TaxCodeViewModel mDefaultTaxCodeViewModel;

        #endregion
    }
}
