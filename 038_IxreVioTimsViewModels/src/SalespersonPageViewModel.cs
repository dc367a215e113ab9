/*
 * Lets the user choose which salespersons the app works for and, once confirmed, replaces the
 * local customer data with customers downloaded for that set. Initialize loads every stored
 * salesperson as a multi-select row. Each row starts with its selected and original-selection
 * flags both set from ApplicationSalesperson, so comparing the two flags shows whether the page is
 * dirty. Selecting a row re-evaluates ChangeSalespersonCommand, which asks for confirmation and
 * then runs _ChangeSalesperson. A successful download rewrites the stored salespersons, calls the
 * callback given to Initialize and goes back. mReloadCustomersOnAppearing stays set only on
 * outcomes that reach the failure dialog, and that is what lets ForceChangeSalespersonCommand
 * repeat the download.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public class SalespersonPageViewModel : BaseListPageHelperViewModel<SalespersonViewModel, ViewModelHelper>
    {
        #region Members

        public const string AlertName = "ChangeSalespersonAlert";

        /// <summary>
        /// Each dependency is resolved through its Value when the matching protected property below
        /// is first read.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IResourceAccessManager> mResourceAccessManager = new LazyDependency<IResourceAccessManager>();
        private readonly LazyDependency<ISalespersonDataAccess> mSalespersonDataAccess = new LazyDependency<ISalespersonDataAccess>();

        /// <summary>
        /// The property getters create these commands and cache them here. The command lambdas read
        /// the field's Name to build the action-lock URI, so the field must be assigned before they
        /// run.
        /// </summary>
        private TimsRelayCommand mChangeSalespersonCommand;
        private TimsRelayCommand mForceChangeSalespersonCommand;
        /// <summary>
        /// Set by Initialize and invoked only after a successful download and save, just before
        /// navigating back.
        /// </summary>
        private Action mSuccesfullSalespersonUpdateAction;
        /// <summary>
        /// Set as soon as a download returns. Success or an AuthorizationFailure clears it again,
        /// and any other failure leaves it set, which is the condition
        /// ForceChangeSalespersonCommand checks.
        /// </summary>
        private bool mReloadCustomersOnAppearing;

        #endregion
        #region Properties
        public TimsRelayCommand ChangeSalespersonCommand
        {
            get
            {
                // Runs only when the action lock for this command's URI allows it. CanExecute
                // needs at least one selected row and a selection that differs from the original,
                // so an empty or unchanged selection keeps the command disabled. Declining the
                // confirmation unlocks the same URI.
                return mChangeSalespersonCommand ?? (mChangeSalespersonCommand = new TimsRelayCommand(
                           () =>
                           {
                               if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeSalespersonCommand.Name)))
                               {
                                   _ConfirmSalespersonChange();
                               }
                           },
                           () => ListItems.Any(person => person.IsSelected) && _IsDirty()));

            }
        }
        public TimsRelayCommand ForceChangeSalespersonCommand
        {
            get
            {
                // Has no CanExecute predicate. It downloads only when an earlier attempt left
                // mReloadCustomersOnAppearing set and the action lock permits it, and it skips the
                // confirmation dialog.
                return mForceChangeSalespersonCommand ?? (mForceChangeSalespersonCommand = new TimsRelayCommand(
                    async () =>
                        {
                            if (mReloadCustomersOnAppearing
                                && ActionLockCoordinator.CanActionExecute(BuildActionUri(mForceChangeSalespersonCommand.Name)))
                            {
                                await _ChangeSalesperson();
                            }
                        }));

            }
        }
        public override string SearchBarPlaceholderText => "Filter salespersons";

        #endregion

        #region Methods
        /// <summary>
        /// Each stored salesperson becomes a multi-select row whose IsSelected and
        /// IsOriginalSelection both start from ApplicationSalesperson, so _IsDirty is false right
        /// after loading.
        /// </summary>
        public void Initialize(Action updateAction)
        {
            PageTitle = "Salespersons";
            ShowBackIcon = false;

            foreach (Salesperson salesperson in SalespersonDataAccess.SelectAll())
            {
                ListItems.Add(
                    new SalespersonViewModel(salesperson, true)
                    {
                        IsSelected = salesperson.ApplicationSalesperson,
                        IsOriginalSelection = salesperson.ApplicationSalesperson,
                    });
            }

            FinalizeListItems();
            // Invoked by _ChangeSalesperson after a successful save, so Initialize must run before
            // any download completes.
            mSuccesfullSalespersonUpdateAction = updateAction;
        }

        private async Task _ChangeSalesperson()
        {
            // Existing customers are truncated, and the loaded flag and refresh time are reset
            // before the download starts. A failed download therefore leaves no customers marked
            // as loaded and a refresh time of DateTime.MinValue.
            UserDialogs.ShowLoading("Downloading customers...");
            ResourceAccessManager.TruncateCustomerData();
            ViewModelHelper.LocalSettings.AreCustomersLoaded = false;
            ViewModelHelper.LocalSettings.LastCustomerRefreshTime = new DateTime();

            // Only the numbers of selected rows are sent. For example, rows 101 (selected), 102
            // and 103 (selected) send the list 101, 103.
            var result =
                await AccountsManager.DownloadCustomersForSalespersons(ListItems.Where(
                             person => person.IsSelected)
                         .Select(person => person.Number)
                         .ToList());

            UserDialogs.HideLoading();
            mReloadCustomersOnAppearing = true;

            // TryHandleAuthorizationFailure is evaluated first, with NavigateForward as its
            // action. The store is rewritten only when that call returns false and the result
            // succeeded.
            if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward) && result.Success)
            {
                // The whole table is deleted and every row is saved back with
                // ApplicationSalesperson copied from its current selection, so unselected
                // salespersons remain stored but unflagged.
                SalespersonDataAccess.DeleteAll();
                foreach (SalespersonViewModel person in ListItems)
                {
                    person.Salesperson.ApplicationSalesperson = person.IsSelected;
                }
                SalespersonDataAccess.Save(ListItems.Select(person => person.Salesperson).ToList());

                mReloadCustomersOnAppearing = false;
                mSuccesfullSalespersonUpdateAction();
                Back();
            }
            else if (result.ErrorCode == ErrorCode.AuthorizationFailure)
            {
                // Reached for any AuthorizationFailure result that did not take the success
                // branch. Clearing the flag stops ForceChangeSalespersonCommand from repeating the
                // download.
                mReloadCustomersOnAppearing = false;
            }
            else
            {
                // Any other failure shows the result's message and leaves the stored salespersons
                // unchanged. The retry flag stays set so ForceChangeSalespersonCommand can try
                // again.
                DialogManager.Show(
                    new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Title = "Customer Download Failed",
                            Message = result.Message,
                        });
            }
        }

        /// <summary>
        /// Yes runs the download. No releases the action lock taken by ChangeSalespersonCommand so
        /// the command can be used again.
        /// </summary>
        private void _ConfirmSalespersonChange()
        {
            DialogManager.Show(
                new DialogQuestion
                    {
                        Title = "Change Salespersons",
                        Message = "Are you sure you want to change salespersons?",
                        IsYesNoAlert = true,
                        AcceptAction = async () => { await _ChangeSalesperson(); },
                        DeclineAction = () => { ActionLockCoordinator.UnlockAction(BuildActionUri(mChangeSalespersonCommand.Name)); },
                    });
        }

        private bool _IsDirty()
        {
            // XOR per row: a row counts as changed when exactly one flag is true. For example, a
            // row that was originally selected and is now deselected makes the page dirty.
            return ListItems.Any(salesPerson => salesPerson.IsOriginalSelection ^ salesPerson.IsSelected);
        }

        protected IAccountsManager AccountsManager
        {
            get
            {
                return mAccountsManager.Value;
            }
        }

        /// <summary>
        /// Leaving the page asks for confirmation only while some row's selection differs from its
        /// original state.
        /// </summary>
        protected override bool ConfirmOnBack
        {
            get
            {
                return _IsDirty();
            }
        }

        protected IResourceAccessManager ResourceAccessManager
        {
            get
            {
                return mResourceAccessManager.Value;
            }
        }

        protected ISalespersonDataAccess SalespersonDataAccess
        {
            get
            {
                return mSalespersonDataAccess.Value;
            }
        }
        protected override void ItemSelectedAction()
        {
            // Each selection change re-evaluates CanExecute, enabling or disabling the change
            // button.
            ChangeSalespersonCommand.RaiseCanExecuteChanged();
        }

        protected override void SortFinalizedListItems()
        {
            // The arguments are reversed in the first comparison, so rows that are both selected
            // and originally selected sort first. Ties are ordered by Number in the current
            // culture. For example, flagged 205 comes before unflagged 101, and 101 comes before
            // 150. A newly selected row is not moved up.
            FinalizedListItems.Sort(
                (thisObj, objToCompareTo) =>
                    {
                        int compareTo = (objToCompareTo.IsSelected && objToCompareTo.IsOriginalSelection).CompareTo(
                            thisObj.IsSelected && thisObj.IsOriginalSelection);

                        if (compareTo == 0)
                        {
                            compareTo = string.Compare(
                                thisObj.Number,
                                objToCompareTo.Number,
                                StringComparison.CurrentCulture);
                        }

                        return compareTo;
                    });
        }

        protected override System.Collections.Generic.List<SalespersonViewModel> GetFilteredListItems()
        {
            // Case-insensitive substring match against either the name or the number.
            return ListItems.Where(
                    item => item.Name.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) || item.Number.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))
                .ToList();
        }

        #endregion
    }
}
