using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// A view model meant to handle state and bindings related to AddProspectPage.
    /// </summary>
    public class AddProspectPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        #region Fields
        /// <summary>
        /// Backing field for our zip code, needed to track raise property changed explicitly.
        /// </summary>
        private string mAddressZip;
        /// <summary>
        /// Backing field for the contact name.
        /// </summary>
        private string mContactName;
        /// <summary>
        /// Backing field for the contact phone number.
        /// </summary>
        private string mContactPhoneNumber;

        /// <summary>
        /// Backing field for if the contact phone number is valid.
        /// </summary>
        private bool mIsContactPhoneValid;
        /// <summary>
        /// Backing field for the prospect name.
        /// </summary>
        private string mName;
        /// <summary>
        /// Backing field for the date the next call is scheduled for.
        /// </summary>
        private DateTime mNextCallDate;
        /// <summary>
        /// Backing field for the PriorityCommand.
        /// </summary>
        private TimsRelayCommand mPriorityCommand;

        /// <summary>
        /// Represents the projected sales for the prospect.
        /// </summary>
        private string mSalesProjection;

        /// <summary>
        /// Backing field for the SaveButtonCommand.
        /// </summary>
        private TimsRelayCommand mSaveButtonCommand;
        /// <summary>
        /// Backing field for the SelectBranchCommand.
        /// </summary>
        private TimsRelayCommand mSelectBranchCommand;
        /// <summary>
        /// Backing field for the SelectedBranchViewModel.
        /// </summary>
        private BranchViewModel mSelectedBranchViewModel;
        /// <summary>
        /// Backing field for the SelectedSalespersonViewModel.
        /// </summary>
        private SalespersonViewModel mSelectedSalespersonViewModel;
        /// <summary>
        /// Backing field for the SelectedStateViewModel.
        /// </summary>
        private StateViewModel mSelectedStateViewModel;
        /// <summary>
        /// Backing field for the SelectedTaxCodeViewModel.
        /// </summary>
        private TaxCodeViewModel mSelectedTaxCodeViewModel;
        /// <summary>
        /// Backing field for the SelectedTerritoryViewModel.
        /// </summary>
        private TerritoryViewModel mSelectedTerritoryViewModel;
        /// <summary>
        /// Backing field for the SelectedWorkFlowDefinitionStateViewModel.
        /// </summary>
        private WorkFlowDefinitionStateViewModel mSelectedWorkFlowDefinitionStateViewModel;
        /// <summary>
        /// Backing field for the SelectSalespersonCommand.
        /// </summary>
        private TimsRelayCommand mSelectSalespersonCommand;
        /// <summary>
        /// Backing field for the SelectStateCommand.
        /// </summary>
        private TimsRelayCommand mSelectStateCommand;
        /// <summary>
        /// Backing field for the SelectTaxCodeCommand.
        /// </summary>
        private TimsRelayCommand mSelectTaxCodeCommand;
        /// <summary>
        /// Backing field for the SelectTerritoryCommand.
        /// </summary>
        private TimsRelayCommand mSelectTerritoryCommand;
        /// <summary>
        /// Backing field for the SelectWorkFlowDefinitionStateCommand.
        /// </summary>
        private TimsRelayCommand mSelectWorkFlowDefinitionStateCommand;


        /// <summary>
        /// Backing field for the salespeople that exist in our app.
        /// </summary>
        private List<Salesperson> mApplicationSalespeople;

        /// <summary>
        /// Backing field for the list of the priority options as strings.
        /// </summary>
        private List<string> mPriorityList;
        /// <summary>
        /// Backing field for the PriorityType.
        /// </summary>
        private PriorityType mPriorityType;

        /// <summary>
        /// Backing field for the Customer Code.
        /// </summary>
        private string mCustomerCode;
        #endregion


        #region Properties

        /// <summary>
        /// Represents the city that the prospect address is registered in.
        /// </summary>
        public string AddressCity { get; set; }

        /// <summary>
        /// Represents address line 1 of the registered address for the prospect.
        /// </summary>
        public string AddressLine1 { get; set; }

        /// <summary>
        /// Represents address line 2 of the registered address for the prospect.
        /// </summary>
        public string AddressLine2 { get; set; }

        /// <summary>
        /// Represents if the AddressSearchCommand should be enabled or not.
        /// </summary>
        public bool AddressSearchCommandIsEnabled => AddressZip?.Length == 5;

        /// <summary>
        /// Represents the zip code for the Address.
        /// </summary>
        public string AddressZip
        {
            get { return mAddressZip; }
            set
            {
                Set(ref mAddressZip, value);
                // The search command's enabled state depends on the zip, so it is raised after the
                // value is stored. "12345" enables it; "12345-6789" does not, because the length
                // must be exactly 5.
                RaisePropertyChanged(() => AddressSearchCommandIsEnabled);
            }
        }

        /// <summary>
        /// Represents the selected index of the color list.
        /// </summary>
        public int CategoryColorListSelectedIndex { get; set; }

        /// <summary>
        /// Represents the selected color from the category color list.
        /// </summary>
        public CategoryColorType CategoryColorSelectedItem => (CategoryColorType)CategoryColorListSelectedIndex;

        /// <summary>
        /// Represents the list of color strings we should display to the user.
        /// </summary>
        public List<string> CategoryColorsList { get; set; }

        /// <summary>
        /// The name of the prospect's contact
        /// </summary>
        public string ContactName
        {
            get { return mContactName; }
            set
            {
                Set(ref mContactName, value);
                RaisePropertyChanged(() => IsContactNameValid);
                _UpdateContactPhoneValid();
            }
        }

        /// <summary>
        /// The phone number of the prospect's contact
        /// </summary>
        public string ContactPhoneNumber
        {
            get { return mContactPhoneNumber; }
            set
            {
                Set(ref mContactPhoneNumber, value);
                // Both contact rules depend on the phone, so both are refreshed when the phone
                // changes.
                RaisePropertyChanged(() => IsContactNameValid);
                _UpdateContactPhoneValid();
            }
        }
        /// <summary>
        /// Represents if the contact name is valid or not.
        /// </summary>
        public bool IsContactNameValid => string.IsNullOrWhiteSpace(ContactPhoneNumber) || !string.IsNullOrWhiteSpace(ContactName);

        /// <summary>
        /// Returns if the contact phone number is valid.
        /// </summary>
        public bool IsContactPhoneValid
        {
            get { return mIsContactPhoneValid; }
            set { Set(ref mIsContactPhoneValid, value); }
        }

        /// <summary>
        /// Represents if the view model is in edit mode or just regular add mode.
        /// </summary>
        public bool IsEditMode { get; set; }

        /// <summary>
        /// Represents if the prospect name is valid or not.
        /// </summary>
        public bool IsNameValid => !string.IsNullOrWhiteSpace(Name);

        /// <summary>
        /// Represents if the phone number is valid.
        /// </summary>
        public bool IsPhoneValid { get; set; }

        /// <summary>
        /// Represents if the zip is valid or not.
        /// </summary>
        public bool IsZipValid { get; set; }

        /// <summary>
        /// The name of the prospect.
        /// </summary>
        public string Name
        {
            get { return mName; }
            set
            {
                Set(ref mName, value);
                RaisePropertyChanged(() => IsNameValid);
            }
        }

        /// <summary>
        /// The date of the next call.
        /// </summary>
        public DateTime NextCallDate
        {
            get => mNextCallDate;
            set
            {
                // Only the date part is compared, so a change that keeps the same day skips the
                // past-date check entirely.
                if (value.Date != mNextCallDate.Date)
                {
                    // Any date before today is rejected, but today itself is allowed.
                    if (value.Date < DateTime.Today.Date)
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            Title = "Next Call Date",
                            Message = "Next call date can not be in the past",
                            ButtonAcceptText = "OK"
                        });

                        // The stored value is unchanged here. Raising the change makes the bound
                        // picker re-read it and snap back from the rejected date.
                        RaisePropertyChanged(() => NextCallDate);

                        // Returning before Set keeps the previous valid date.
                        return;
                    }
                }
                Set(ref mNextCallDate, value);
            }
        }

        /// <summary>
        /// Represents the phone number of the prospect.
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// The Priority to set.
        /// </summary>
        public string Priority => mPriorityType.ToDescription();

        /// <summary>
        /// Command used to show an action sheet for a user to choose a priority
        /// </summary>
        public TimsRelayCommand PriorityCommand
        {
            get
            {
                return mPriorityCommand ?? ( mPriorityCommand = new TimsRelayCommand(
                    () =>
                        {
                            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mPriorityCommand.Name)))
                            {
                                DialogManager.Show(new DialogActionSheet
                                {
                                    Title = "Priority",
                                    Prompts = mPriorityList,
                                    SelectedAction = selectedAction =>
                                    {
                                        // The chosen index is cast straight to the enum. This
                                        // relies on mPriorityList being built from the same enum,
                                        // in the same order, in Initialize.
                                        mPriorityType = (PriorityType)selectedAction;

                                        RaisePropertyChanged(() => Priority);
                                    }
                                });

                                // A delayed unlock keeps a quick second tap from opening a second
                                // action sheet while the first is appearing.
                                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mPriorityCommand.Name));
                            }
                        }));
             }
        }

        /// <summary>
        /// Represents the sales projection.
        /// </summary>
        public string SalesProjection
        {
            get { return mSalesProjection; }
            set { Set(ref mSalesProjection, value); }
        }

        /// <summary>
        /// Command used to attempt to create a new Prospect given the filled in fields.
        /// </summary>
        public TimsRelayCommand SaveButtonCommand
        {
            get
            {
                return mSaveButtonCommand ?? (mSaveButtonCommand = new TimsRelayCommand(
                    () =>
                        {
                            // The action lock keeps repeated taps from running validation and the
                            // confirmation dialog more than once at the same time.
                            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveButtonCommand.Name)))
                            {
                                var validationListErrors = new List<string>();
                                if (string.IsNullOrWhiteSpace(Name))
                                {
                                    validationListErrors.Add("Name");
                                }

                                // The contact name and contact phone must be given together or
                                // left out together. These two checks cover each half of that
                                // rule.
                                if (string.IsNullOrWhiteSpace(ContactName) && !string.IsNullOrWhiteSpace(ContactPhoneNumber))
                                {
                                    validationListErrors.Add("Contact name");
                                }

                                if (!string.IsNullOrWhiteSpace(ContactName) && string.IsNullOrWhiteSpace(ContactPhoneNumber))
                                {
                                    validationListErrors.Add("Contact phone number");
                                }

                                if (SelectedSalespersonViewModel == null)
                                {
                                    validationListErrors.Add("Salesperson");
                                }

                                if (SelectedBranchViewModel == null)
                                {
                                    validationListErrors.Add("Branch");
                                }

                                if (SelectedTerritoryViewModel == null)
                                {
                                    validationListErrors.Add("Territory");
                                }
                                
                                if (SelectedTaxCodeViewModel == null)
                                {
                                    validationListErrors.Add("Tax code");
                                }

                                if (!IsZipValid)
                                {
                                    validationListErrors.Add("Zip code");
                                }
                                if (!IsPhoneValid)
                                {
                                    validationListErrors.Add("Phone number");
                                }

                                // This can list "Contact phone number" a second time when the
                                // check above has already added it.
                                if (!IsContactPhoneValid)
                                {
                                    validationListErrors.Add("Contact phone number");
                                }

                                // A workflow state is required only when creating. Edit mode never
                                // loads one.
                                if (!IsEditMode && SelectedWorkFlowDefinitionStateViewModel == null)
                                {
                                    validationListErrors.Add("Workflow definition state");
                                }
                                
                                if (validationListErrors.Count > 0)
                                {
                                    DialogManager.Show(new DialogMessage
                                    {
                                        Title = "Validation Errors",
                                        Message = "Missing Required Fields:\n" + string.Join("\n", validationListErrors),
                                        ButtonAcceptText = "OK"
                                    });
                                }
                                else
                                {
                                    // Nothing is sent until the user accepts. The create or update
                                    // runs from the accept action.
                                    DialogManager.Show(new DialogQuestion
                                    {
                                        Title = $"{(IsEditMode ? "Update" : "Create")} Prospect",
                                        Message = $"Would you like to {(IsEditMode ? "update the" : "create a new")} prospect using the information provided?",
                                        IsYesNoAlert = true,
                                        AcceptAction = async () => await _CreateProspect().ConfigureAwait(false)
                                    });
                                }

                                // The lock is released as soon as the dialog is shown, not when
                                // the server call finishes.
                                ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveButtonCommand.Name));
                            }
                        }));
            }
        }
        /// <summary>
        /// Command used to navigate to the select branch page, when clicked.
        /// </summary>
        public TimsRelayCommand SelectBranchCommand
        {
            get
            {
                return mSelectBranchCommand ?? (mSelectBranchCommand = new TimsRelayCommand(
                    () =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectBranchCommand.Name)))
                        {
                            NavigateForward(DestinationMappings.BranchesListPage, SelectedBranchViewModel);
                        }
                    }));
            }
        }

        /// <summary>
        /// The string representation of the selected branch.
        /// </summary>
        public string SelectedBranchDescription => SelectedBranchViewModel?.AddProspectBranchDescription;

        /// <summary>
        /// Represents the currently selected branch.
        /// </summary>
        public BranchViewModel SelectedBranchViewModel
        {
            get { return mSelectedBranchViewModel; }
            set
            {
                mSelectedBranchViewModel = value;
                RaisePropertyChanged(() => SelectedBranchDescription);
            }
        }

        /// <summary>
        /// The string representation of the selected salesperson.
        /// </summary>
        public string SelectedSalespersonDescription => SelectedSalespersonViewModel?.AddProspectSalespersonDescription;

        /// <summary>
        /// Represents the currently selected salesperson.
        /// </summary>
        public SalespersonViewModel SelectedSalespersonViewModel
        {
            get { return mSelectedSalespersonViewModel; }
            set
            {
                mSelectedSalespersonViewModel = value;
                RaisePropertyChanged(() => SelectedSalespersonDescription);
            }
        }

        /// <summary>
        /// The string representation of the selected state.
        /// </summary>
        public string SelectedStateDescription => SelectedStateViewModel?.AddProspectsDescription;

        /// <summary>
        /// Represents the currently selected state.
        /// </summary>
        public StateViewModel SelectedStateViewModel
        {
            get { return mSelectedStateViewModel; }
            set
            {
                mSelectedStateViewModel = value;
                RaisePropertyChanged(() => SelectedStateDescription);
            }
        }

        /// <summary>
        /// The string representation of the selected tax code.
        /// </summary>
        public string SelectedTaxCodeDescription => SelectedTaxCodeViewModel?.AddProspectsTaxCodeDescription;

        /// <summary>
        /// Represents the currently selected tax code.
        /// </summary>
        public TaxCodeViewModel SelectedTaxCodeViewModel
        {
            get { return mSelectedTaxCodeViewModel; }
            set
            {
                mSelectedTaxCodeViewModel = value;
                RaisePropertyChanged(() => SelectedTaxCodeDescription);
            }
        }


        /// <summary>
        /// The string representation of the selected territory.
        /// </summary>
        public string SelectedTerritoryDescription => SelectedTerritoryViewModel?.AddProspectTerritoryDescription;

        /// <summary>
        /// Represents the currently selected territory.
        /// </summary>
        public TerritoryViewModel SelectedTerritoryViewModel
        {
            get { return mSelectedTerritoryViewModel; }
            set
            {
                mSelectedTerritoryViewModel = value;
                RaisePropertyChanged(() => SelectedTerritoryDescription);
            }
        }
        /// <summary>
        /// The string representation of the selected work flow definition state.
        /// </summary>
        public string SelectedWorkFlowDefinitionStateDescription => SelectedWorkFlowDefinitionStateViewModel?.AddProspectsDescription;

        /// <summary>
        /// Represents the currently selected work flow definition state.
        /// </summary>
        public WorkFlowDefinitionStateViewModel SelectedWorkFlowDefinitionStateViewModel
        {
            get { return mSelectedWorkFlowDefinitionStateViewModel; }
            set
            {
                mSelectedWorkFlowDefinitionStateViewModel = value;
                RaisePropertyChanged(() => SelectedWorkFlowDefinitionStateDescription);
            }
        }
        /// <summary>
        /// Command used to navigate to the select salesperson page, when clicked.
        /// </summary>
        public TimsRelayCommand SelectSalespersonCommand
        {
            get
            {
                return mSelectSalespersonCommand ?? (mSelectSalespersonCommand = new TimsRelayCommand(
                    () =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectSalespersonCommand.Name)))
                        {
                            NavigateForward(DestinationMappings.SalespersonsListPage, SelectedSalespersonViewModel);
                        }
                    }));
            }
        }

        /// <summary>
        /// Command used to navigate to the select state page, when clicked.
        /// </summary>
        public TimsRelayCommand SelectStateCommand
        {
            get
            {
                return mSelectStateCommand ?? (mSelectStateCommand = new TimsRelayCommand(
                    () =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectStateCommand.Name)))
                        {
                            NavigateForward(DestinationMappings.StatesListPage, SelectedStateViewModel);
                        }
                    }));
            }
        }

        /// <summary>
        /// Command used to navigate to the select tax code page, when clicked.
        /// </summary>
        public TimsRelayCommand SelectTaxCodeCommand
        {
            get
            {
                return mSelectTaxCodeCommand ?? (mSelectTaxCodeCommand = new TimsRelayCommand(
                    () =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectTaxCodeCommand.Name)))
                        {
                            if (IsEditMode)
                            {
                                NavigateForward(DestinationMappings.TaxCodesListPage, SelectedTaxCodeViewModel);
                            }
                            else 
                            {
                                // In add mode with no tax code chosen yet, a boxed false is passed
                                // instead of null. Edit mode passes the current selection as it
                                // stands.
                                NavigateForward(DestinationMappings.TaxCodesListPage, SelectedTaxCodeViewModel ?? (object)false);
                            }
                        }
                    }));
            }
        }

        /// <summary>
        /// Command used to navigate to the select territory page, when clicked.
        /// </summary>
        public TimsRelayCommand SelectTerritoryCommand
        {
            get
            {
                return mSelectTerritoryCommand ?? (mSelectTerritoryCommand = new TimsRelayCommand(
                    () =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectTerritoryCommand.Name)))
                        {
                            NavigateForward(DestinationMappings.TerritoriesListPage, SelectedTerritoryViewModel);
                        }
                    }));
            }
        }

        /// <summary>
        /// Command used to navigate to the select work flow definition state page, when clicked.
        /// </summary>
        public TimsRelayCommand SelectWorkFlowDefinitionStateCommand
        {
            get
            {
                return mSelectWorkFlowDefinitionStateCommand ?? (mSelectWorkFlowDefinitionStateCommand = new TimsRelayCommand(
                    () =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectWorkFlowDefinitionStateCommand.Name)))
                        {
                            NavigateForward(DestinationMappings.WorkFlowDefinitionStatesListPage, SelectedWorkFlowDefinitionStateViewModel);
                        }
                    }));
            }
        }

        #endregion

        /// <summary>
        /// Rounds the sales projection to 2 decimal points and formats it by adding the '$' in front and separating the currency with ',' every thousand.
        /// </summary>
        public void FormatSalesProjection()
        {
            // SalesProjection must not be null here. Text that does not parse is left as typed.
            if (decimal.TryParse(SalesProjection.Replace("$", string.Empty), out var salesProjection))
            {
                //ToAwayFromZero lets you round up at .5
                var roundedSalesProjection = decimal.Round(salesProjection, 0, MidpointRounding.AwayFromZero);
                //n0 is for currency formatting
                SalesProjection = $"${roundedSalesProjection:n0}";
            }
        }

        /// <summary>
        /// Entry point for the view model.
        /// </summary>
        public void Initialize(Customer existingProspect)
        {
            ShowBackIcon = false;
            ConfirmOnBack = true;
            // The app salespeople are cached for two uses: auto-selecting when there is exactly
            // one, and setting IsMyCustomer after a save.
            mApplicationSalespeople =
                SalespersonDataAccess.SelectAll().Where(salesperson => salesperson.ApplicationSalesperson).ToList();

            // The position in this list is cast to CategoryColorType by CategoryColorSelectedItem,
            // so the list order must match the enum order.
            CategoryColorsList = MobileCore.Models.Extensions.EnumExtensions.ToStringList<CategoryColorType>(null);

            if (existingProspect != null)
            {
                IsEditMode = true;
                PageTitle = "Edit Prospect";

                mCustomerCode = existingProspect.CustomerCode;
                // The backing field is set directly, so no change notification is raised for
                // Priority here.
                mPriorityType = existingProspect.Priority;
                Name = existingProspect.LastName;
                AddressLine1 = existingProspect.ShippingAddressLine1;
                AddressLine2 = existingProspect.ShippingAddressLine2;
                AddressCity = existingProspect.ShippingCity;
                if (!string.IsNullOrWhiteSpace(existingProspect.ShippingState))
                {
                    SelectedStateViewModel = new StateViewModel(existingProspect.ShippingState);
                }

                AddressZip = existingProspect.ShippingZip;

                var phoneNumber = existingProspect.PhoneNumber.FormatPhoneNumber();
                // When the formatted number matches "0", the phone is shown empty instead of as
                // zeros.
                PhoneNumber = phoneNumber.Matches("0") ? string.Empty : existingProspect.PhoneNumber;
                ContactName = existingProspect.ContactName;
                // A missing contact phone becomes an empty string, so the string checks in the
                // setters and in validation do not meet a null.
                ContactPhoneNumber = existingProspect.ContactPhoneNumber?.ToString() ?? string.Empty;
                SalesProjection = existingProspect.SalesProjection.ToString();
                // The raw number loaded from the prospect is turned into the "$" display form, the
                // same form the user edits.
                FormatSalesProjection();
                // The backing field is assigned directly, bypassing the past-date check, so a
                // stored date in the past is kept. A missing date falls back to now.
                mNextCallDate = existingProspect.NextCallDate ?? DateTime.Now;
                // IndexOf returns -1 when the stored colour's name is not in the list.
                CategoryColorListSelectedIndex = CategoryColorsList.IndexOf(existingProspect.CategoryColor.ToString());

                var salespeople = SalespersonDataAccess.SelectAll();
                // The lookup tries the prospect's first salesperson, then the second, then the
                // third. The first local match wins, and if none match, no salesperson is
                // selected.
                var salesperson = salespeople.Find(person => string.Equals(existingProspect.Salesperson.Number, person.Number, System.StringComparison.CurrentCultureIgnoreCase));

                if (salesperson != null)
                {
                    SelectedSalespersonViewModel = new SalespersonViewModel(salesperson);
                }
                else
                {
                    salesperson = salespeople.Find(person => string.Equals(existingProspect.Salesperson2.Number, person.Number, System.StringComparison.CurrentCultureIgnoreCase));

                    if (salesperson != null)
                    {
                        SelectedSalespersonViewModel = new SalespersonViewModel(salesperson);
                    }
                    else
                    {
                        salesperson = salespeople.Find(person => string.Equals(existingProspect.Salesperson3.Number, person.Number, System.StringComparison.CurrentCultureIgnoreCase));

                        if (salesperson != null)
                        {
                            SelectedSalespersonViewModel = new SalespersonViewModel(salesperson);
                        }
                    }
                }

                // Branch and territory are matched ignoring case. Codes with no local match are
                // left unselected, so validation will ask for them.
                var branch = BranchDataAccess.SelectAll().Find(((item) => string.Equals(existingProspect.BranchCode, item.BranchCode, System.StringComparison.CurrentCultureIgnoreCase)));
                if (branch != null)
                {
                    SelectedBranchViewModel = new BranchViewModel(branch);
                }

                var territory = TerritoryDataAccess.SelectAll().Find(((item) => string.Equals(existingProspect.Territory, item.TerritoryNumber, System.StringComparison.CurrentCultureIgnoreCase)));
                if (territory != null)
                {
                    SelectedTerritoryViewModel = new TerritoryViewModel(territory);
                }
                
                // The tax code is always wrapped, whether or not it exists locally.
                SelectedTaxCodeViewModel = new TaxCodeViewModel(existingProspect.TaxCode);
            }
            else
            {
                PageTitle = "Add Prospect";
                // A new prospect starts with no contact details, and the contact phone rule counts
                // that as valid.
                IsContactPhoneValid = true;

                // A salesperson is pre-selected only when exactly one app salesperson exists. With
                // none or several, the user must choose.
                if (mApplicationSalespeople.Count == 1)
                {
                    SelectedSalespersonViewModel = new SalespersonViewModel(mApplicationSalespeople[0]);
                }
                
                if (SelectedSalespersonViewModel != null)
                {
                    // The default branch is used only when both its code and its description are
                    // present, so the displayed text is never partly empty.
                    if (SelectedSalespersonViewModel.Salesperson.DefaultBranch?.BranchCode != null &&
                        SelectedSalespersonViewModel.Salesperson.DefaultBranch?.Description != null)
                    {
                        SelectedBranchViewModel = new BranchViewModel(SelectedSalespersonViewModel.Salesperson.DefaultBranch);
                    }
                    // The default territory follows the same rule: both the number and the
                    // description are required.
                    if (SelectedSalespersonViewModel.Salesperson.DefaultTerritory?.TerritoryNumber != null
                        && SelectedSalespersonViewModel.Salesperson.DefaultTerritory?.Description != null)
                    {
                        SelectedTerritoryViewModel = new TerritoryViewModel(SelectedSalespersonViewModel.Salesperson.DefaultTerritory);
                    }
                }
                //	Initialize all our values after we initialize our dependant objects.
                SalesProjection = 0.ToString();
                // This turns "0" into the display form "$0".
                FormatSalesProjection();
                // The field is set directly to three days ahead, including the current time of
                // day.
                mNextCallDate = DateTime.Now.AddDays(3);
            }
            // The priority list is built in both modes, because PriorityCommand reads it.
            mPriorityList = MobileCore.Models.Extensions.EnumExtensions.ToStringList<PriorityType>(null);
        }

        /// <summary>
        /// Called to refresh the page with data that has changed
        /// </summary>
        /// <param name="data"></param>
        public override void Refresh(object data)
        {
            // Data arrives from the selection pages when navigating back. Only the first matching
            // type is applied, and any other type is ignored.
            base.Refresh(data);

            if (data is State state)
            {
                _UpdateState(state);
                return;
            }

            if (data is Salesperson salesperson)
            {
                _UpdateSalesperson(salesperson);
                return;
            }

            if (data is Branch branch)
            {
                _UpdateBranch(branch);
                return;
            }

            if (data is Territory territory)
            {
                _UpdateTerritory(territory);
                return;
            }

            if (data is TaxCode taxCode)
            {
                _UpdateTaxCode(taxCode);
                return;
            }
            // Workflow state is the last case, so there is no return after it.
            if (data is WorkflowDefinitionState workFlowDefinitionState)
            {
                _UpdateWorkFlowDefinitionState(workFlowDefinitionState);
            }
        }

        #region Private Methods
        /// <summary>
        /// Attempts to create the prospect.
        /// </summary>
        /// <returns>Returns a task that may or may not have finished</returns>
        private async Task _CreateProspect()
        {
            // Runs only from the confirmation dialog, after validation has passed. The branch,
            // salesperson, tax code and territory selections are therefore dereferenced without
            // null checks, while state and workflow state stay optional.
            UserDialogs.ShowLoading($"{(IsEditMode ? "Updating" : "Creating")} prospect...");

            //	Build up our prospect request model.
            var prospect = new CustomerRequest
            {
                AddressLine1 = AddressLine1,
                AddressLine2 = AddressLine2,
                BranchCode = SelectedBranchViewModel.BranchCode,
                CategoryColor = CategoryColorSelectedItem,
                City = AddressCity,
                ContactName = ContactName,
                IsProspect = true,
                LastName = Name,
                NextCallDate = NextCallDate,
                Priority = mPriorityType,
                Salesperson = SelectedSalespersonViewModel.Number,
                State = SelectedStateViewModel?.Abbreviation,
                TaxCode = SelectedTaxCodeViewModel.Code,
                Territory = SelectedTerritoryViewModel.TerritoryNumber,
                WorkflowState = SelectedWorkFlowDefinitionStateViewModel?.StateDescription,
                Zip = AddressZip.RemoveNonDigitsAndLetters()
            };

            // The customer code is sent only when editing, so the server can tell which record to
            // update. A new prospect goes out without one.
            if (IsEditMode)
            {
                prospect.CustomerCode = mCustomerCode;
            }

            // An empty or unparseable phone leaves the request's phone field unset rather than
            // failing. For example, "(555) 123-4567" becomes 5551234567.
            if (long.TryParse(PhoneNumber.RemoveNonDigits(), out var outPhoneNumber))
            {
                prospect.PhoneNumber = outPhoneNumber;
            }

            // The contact phone is parsed the same way. In add mode with no contact, the empty
            // string leaves it unset.
            if (long.TryParse(ContactPhoneNumber.RemoveNonDigits(), out var outContactPhoneNumber))
            {
                prospect.ContactPhoneNumber = outContactPhoneNumber;
            }

            // The "$" added by FormatSalesProjection is removed before parsing. For example,
            // "$1,235" parses to 1235, because the default number style accepts group separators.
            if (decimal.TryParse(SalesProjection.Replace("$", string.Empty), out var propectSalesProjection))
            {
                prospect.SalesProjection = propectSalesProjection;
            }

            // The same request model serves both modes; only the manager call differs.
            var prospectResponse = IsEditMode ? 
                                    await AccountsManager.UpdateProspect(prospect).ConfigureAwait(false) : 
                                    await AccountsManager.CreateProspect(prospect).ConfigureAwait(false);

            // The loading indicator is hidden before any result dialog, so the dialog is not
            // covered by it.
            UserDialogs.HideLoading();

            // A failed response keeps the user on the page with the entered data, so they can
            // correct it and save again.
            if (!prospectResponse.Success)
            {
                //	Prospect wasn't able to be created, show them a message and allow them to make changes to the prospect and try again.
                DialogManager.Show(new DialogMessage
                {
                    Title = $"{(IsEditMode ? "Updating" : "Adding")} Prospect Failed",
                    Message = prospectResponse.Message,
                    ButtonAcceptText = "OK"
                });
            }
            else if (prospectResponse.Value == null)
            {
                //	Prospect wasn't able to be created, show them a message and allow them to make changes to the prospect and try again.
                DialogManager.Show(new DialogMessage
                {
                    Title = $"{(IsEditMode ? "Updating" : "Adding")} Prospect Failed",
                    Message = "The server did not return a valid prospect to add.",
                    ButtonAcceptText = "OK"
                });
            }
            else
            {
                //	Prospect was created, inform them and return to prospects.
                //Check to see if the salesperson we are entering is one of the salespeople who belong to the app, if so set IsMyCustomer as true.
                if ( mApplicationSalespeople.Any( ( salesperson ) => string.Equals( SelectedSalespersonViewModel.Name, salesperson.Name, System.StringComparison.CurrentCultureIgnoreCase ) && string.Equals(SelectedSalespersonViewModel.Number,salesperson.Number,System.StringComparison.CurrentCultureIgnoreCase) ) )
                {
                    // A prospect counts as the user's own only when both the name and the number
                    // match one of the app salespeople cached in Initialize.
                    prospectResponse.Value.IsMyCustomer = true;
                }
                
                // Only a successful response with a returned prospect is saved locally, so a
                // failure never writes a partial record.
                CustomerDataAccess.Save(prospectResponse.Value);

                // Going back happens only after the user acknowledges. ForceRefreshData tells the
                // previous page to reload so it shows the saved prospect.
                DialogManager.Show(new DialogMessage
                {
                    Title = $"{(IsEditMode ? "Updated" : "Added")} Prospect",
                    Message = $"Prospect was successfully {(IsEditMode ? "updated" : "added")}.",
                    ButtonAcceptText = "OK",
                    AcceptAction = () => Back(new ForceRefreshData())
                });
            }
        }

        /// <summary>
        /// Checks if the given phone number is the correct length.
        /// </summary>
        /// <param name="phone">The phone number to check</param>
        /// <returns>Returns if the phone number is valid</returns>
        private bool _IsPhoneValid(string phone)
        {
            // The length check counts digits only, so "(555) 123-4567" gives 10 digits and is
            // valid.
            return phone.RemoveNonDigits().Length == 10;
        }

        /// <summary>
        /// Recomputes whether the contact phone is valid from the contact name and phone.
        /// </summary>
        private void _UpdateContactPhoneValid()
        {
            // The contact phone is valid when a name is given and the phone has exactly 10
            // digits. With no name, it is valid when the phone is empty or has 10 digits. For
            // example, "(555) 123-4567" has 10 digits and passes, while "555-1234" has 7 and
            // fails.
            IsContactPhoneValid = (!string.IsNullOrEmpty(ContactName) && _IsPhoneValid(ContactPhoneNumber)) ||
                                  (string.IsNullOrEmpty(ContactName) && (string.IsNullOrEmpty(ContactPhoneNumber) || _IsPhoneValid(ContactPhoneNumber)));
        }

        /// <summary>
        /// Updates the selected branch.
        /// </summary>
        /// <param name="branch">The new selected branch</param>
        private void _UpdateBranch(Branch branch)
        {
            SelectedBranchViewModel = new BranchViewModel(branch);
        }

        /// <summary>
        /// Updates the selected salesperson.
        /// </summary>
        /// <param name="salesperson">The new selected salesperson</param>
        private void _UpdateSalesperson(Salesperson salesperson)
        {
            SelectedSalespersonViewModel = new SalespersonViewModel(salesperson);
        }

        /// <summary>
        /// Updates the selected state.
        /// </summary>
        /// <param name="state">The new selected state</param>
        private void _UpdateState(State state)
        {
            SelectedStateViewModel = new StateViewModel(state);
        }

        /// <summary>
        /// Updates the selected tax code.
        /// </summary>
        /// <param name="taxCode">The new selected tax code</param>
        private void _UpdateTaxCode(TaxCode taxCode)
        {
            SelectedTaxCodeViewModel = new TaxCodeViewModel(taxCode);
        }
        /// <summary>
        /// Updates the selected territory.
        /// </summary>
        /// <param name="territory">The new selected territory</param>
        private void _UpdateTerritory(Territory territory)
        {
            SelectedTerritoryViewModel = new TerritoryViewModel(territory);
        }
        /// <summary>
        /// Updates the selected work flow definition state.
        /// </summary>
        /// <param name="workFlowDefinitionState">The new selected work definition state</param>
        private void _UpdateWorkFlowDefinitionState(WorkflowDefinitionState workFlowDefinitionState)
        {
            SelectedWorkFlowDefinitionStateViewModel = new WorkFlowDefinitionStateViewModel(workFlowDefinitionState);
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// The interface to our accounts manager.
        /// </summary>
        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        /// <summary>
        /// The interface to our accounts manager.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();

        /// <summary>
        /// The interface to our branchDataAccess.
        /// </summary>
        protected IBranchDataAccess BranchDataAccess => mBranchDataAccess.Value;
        /// <summary>
        /// The interface to our branchDataAccess.
        /// </summary>
        private readonly LazyDependency<IBranchDataAccess> mBranchDataAccess = new LazyDependency<IBranchDataAccess>();


        /// <summary>
        /// The interface to our customer data access.
        /// </summary>
        protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;
        /// <summary>
        /// The interface to our customer data access.
        /// </summary>
        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();

        /// <summary>
        /// The interface to our salesperson DataAccess.
        /// </summary>
        protected ISalespersonDataAccess SalespersonDataAccess => mSalespersonDataAccess.Value;
        /// <summary>
        /// The interface to our salesperson DataAccess.
        /// </summary>
        private readonly LazyDependency<ISalespersonDataAccess> mSalespersonDataAccess = new LazyDependency<ISalespersonDataAccess>();

        /// <summary>
        /// The interface to our territoryDataAccess.
        /// </summary>
        protected ITerritoryDataAccess TerritoryDataAccess => mTerritoryDataAccess.Value;
        /// <summary>
        /// The interface to our territoryDataAccess.
        /// </summary>
        private readonly LazyDependency<ITerritoryDataAccess> mTerritoryDataAccess = new LazyDependency<ITerritoryDataAccess>();
        #endregion
    }
}
