/*
 * Keeps locally stored customers, prospects, notes, tasks, contracts, auto pays, accounts
 * receivable documents and cylinder data in step with the accounts service, and decides which
 * warning dialog a COD or suspended customer gets. Most retrieve methods follow one pattern: call
 * a service proxy, write the returned rows to the matching data-access store, stamp the customer's
 * LastRefreshDates entry on success, clear its RefreshTypes flag whether or not the call worked,
 * save the customer, and hand a refresh message to RefreshDataServiceProxy or
 * PaginatedRefreshDataServiceProxy. The download and search paths rebuild the customer store by
 * select-all, delete-all and save, so the old rows must be read before DeleteAll and written back
 * afterwards or they are lost. CurrentCustomer.Instance is shared state that several methods
 * replace when the refreshed customer is the one on screen. Warning dialogs go through
 * DialogManager and hand the caller's accept and decline actions to the dialog.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Interfaces.RefreshData;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.Models.RefreshData;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace IxreVio.Tims.Managers
{
    /// <summary>
    /// Each dependency is held in a readonly LazyDependency field and read through the protected
    /// property of the same name without the m prefix; the methods below only ever use the
    /// properties.
    /// </summary>
    public class AccountsManager : BaseManager, IAccountsManager
    {
        #region Properties

        /// <summary>
        /// Service proxy behind almost every remote call in this class, including downloads,
        /// searches, notes, tasks, contacts, contracts, auto pays, AR documents and cylinder data;
        /// only pricing goes through InventoryServiceProxy.
        /// </summary>
        protected IAccountsServiceProxy AccountsServiceProxy => mAccountsServiceProxy.Value;

        /// <summary>
        /// Touched only inside the pagination callbacks built in RetrieveCustomerArDocuments, where
        /// rows are deleted by customer code and saved a page at a time.
        /// </summary>
        protected ICustomerArDocumentDataAccess CustomerArDocumentDataAccess => mCustomerArDocumentDataAccess.Value;

        /// <summary>
        /// Auto pay rows indexed by CustomerId; RetrieveAutoPays deletes and replaces them as a
        /// block.
        /// </summary>
        protected ICustomerAutoPayDataAccess CustomerAutoPayDataAccess => mCustomerAutoPayDataAccess.Value;

        /// <summary>
        /// Contracts are stored as one record per customer id; RetrieveCustomerContracts and
        /// PriceContract both delete that record and save it again.
        /// </summary>
        protected ICustomerContractsDataAccess CustomerContractsDataAccess => mCustomerContractsDataAccess.Value;

        /// <summary>
        /// Main customer store. The download and search paths rewrite it completely, while the
        /// retrieve methods save single customers or short lists.
        /// </summary>
        protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;

        /// <summary>
        /// Cylinder balance summaries indexed by customer code; the balance calculations read them
        /// and RetrieveCylinderSummaries replaces them.
        /// </summary>
        protected ICylinderBalanceSummaryDataAccess CylinderBalanceSummaryDataAccess => mCylinderBalanceSummaryDataAccess.Value;

        /// <summary>
        /// Serialized cylinder rows indexed by customer code, written only from the serial-number
        /// cylinder request in RetrieveCylinderSummaries.
        /// </summary>
        protected ICylinderDataAccess CylinderDataAccess => mCylinderDataAccess.Value;

        /// <summary>
        /// Shows the yes/no warnings; the accept and decline actions passed in are handed to the
        /// dialog rather than run by this class.
        /// </summary>
        protected IDialogManager DialogManager => mDialogManager.Value;

        /// <summary>
        /// Used only by PriceContract.
        /// </summary>
        protected IInventoryServiceProxy InventoryServiceProxy => mInventoryServiceProxy.Value;

        /// <summary>
        /// Read only by RetrieveCustomersDefaultLocation.
        /// </summary>
        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

        /// <summary>
        /// Orders indexed by customer id; ClearLastRefreshTime deletes them when the
        /// WarehouseCustomer refresh time is cleared.
        /// </summary>
        protected IOrderDataAccess OrderDataAccess => mOrderDataAccess.Value;

        /// <summary>
        /// Receives the paginated AR document message together with its delete, key and save
        /// callbacks.
        /// </summary>
        protected IPaginatedRefreshDataServiceProxy PaginatedRefreshDataServiceProxy => mPaginatedRefreshDataServiceProxy.Value;

        /// <summary>
        /// Receives the non-paginated refresh messages that report each retrieve's outcome, success
        /// or failure.
        /// </summary>
        protected IRefreshDataServiceProxy RefreshDataServiceProxy => mRefreshDataServiceProxy.Value;

        /// <summary>
        /// Salesperson store; InitializeSalespersons rewrites it and
        /// DownloadCustomersForApplicationSalespersons reads it.
        /// </summary>
        protected ISalespersonDataAccess SalespersonDataAccess => mSalespersonDataAccess.Value;

        #endregion

        #region Members
        public const string DownloadCustomersFailedMessage = "Customers failed to download";

        /// <summary>
        /// Each field is paired with the property of the same name above; a new dependency should
        /// be added the same way so methods reach it only through its property.
        /// </summary>
        private readonly LazyDependency<IAccountsServiceProxy> mAccountsServiceProxy = new LazyDependency<IAccountsServiceProxy>();

        private readonly LazyDependency<ICustomerArDocumentDataAccess> mCustomerArDocumentDataAccess = new LazyDependency<ICustomerArDocumentDataAccess>();

        private readonly LazyDependency<ICustomerAutoPayDataAccess> mCustomerAutoPayDataAccess = new LazyDependency<ICustomerAutoPayDataAccess>();

        private readonly LazyDependency<ICustomerContractsDataAccess> mCustomerContractsDataAccess = new LazyDependency<ICustomerContractsDataAccess>();

        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();

        private readonly LazyDependency<ICylinderBalanceSummaryDataAccess> mCylinderBalanceSummaryDataAccess = new LazyDependency<ICylinderBalanceSummaryDataAccess>();

        private readonly LazyDependency<ICylinderDataAccess> mCylinderDataAccess = new LazyDependency<ICylinderDataAccess>();

        private readonly LazyDependency<IDialogManager> mDialogManager = new LazyDependency<IDialogManager>();

        private readonly LazyDependency<IInventoryServiceProxy> mInventoryServiceProxy = new LazyDependency<IInventoryServiceProxy>();

        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();

        private readonly LazyDependency<IOrderDataAccess> mOrderDataAccess = new LazyDependency<IOrderDataAccess>();

        private readonly LazyDependency<IPaginatedRefreshDataServiceProxy> mPaginatedRefreshDataServiceProxy = new LazyDependency<IPaginatedRefreshDataServiceProxy>();

        private readonly LazyDependency<IRefreshDataServiceProxy> mRefreshDataServiceProxy = new LazyDependency<IRefreshDataServiceProxy>();

        private readonly LazyDependency<ISalespersonDataAccess> mSalespersonDataAccess = new LazyDependency<ISalespersonDataAccess>();
        #endregion

        /// <summary>
        /// Appends the customer's suspension reasons below the question: the first AppendLine ends
        /// the question's line and the second leaves a blank line, so the reasons stand apart. When
        /// GetSuspendedReasons returns null, empty or whitespace, nothing is added and the dialog
        /// shows the bare question.
        /// </summary>
        private void _AddSuspendedReasons(Customer customer, StringBuilder messageBuilder)
        {
            string suspensionReasons = customer.GetSuspendedReasons();
            if (!string.IsNullOrWhiteSpace(suspensionReasons))
            {
                messageBuilder.AppendLine();
                messageBuilder.AppendLine();
                messageBuilder.AppendLine(suspensionReasons);
            }
        }

        /// <summary>
        /// Sums CylinderDetail.Quantity over every summary stored under customerCode, counting only
        /// the CurrentCylinders that pass the filter. Example: two stored summaries, each holding
        /// one matching current cylinder with details of 3 and 2, give 3 + 2 + 3 + 2 = 10. A code
        /// with no stored summaries, or no matching cylinders, gives 0.
        /// </summary>
        private int _CalculateCylinderBalance(Func<CylinderCurrent, bool> cylinderDetailFilter, string customerCode)
        {
            int cylinderBalance = 0;
            // Reads the store on each call, so the balance reflects whatever
            // RetrieveCylinderSummaries last saved for that code.
            foreach (CylinderBalanceSummary balanceSummary in CylinderBalanceSummaryDataAccess.SelectByIndex(customerCode))
            {
                foreach (var currentCylinder in balanceSummary.CurrentCylinders.Where(cylinderDetailFilter))
                {
                    foreach (CylinderDetail cylinderDetail in currentCylinder.CylinderDetails)
                    {
                        cylinderBalance += cylinderDetail.Quantity;
                    }
                }
            }

            return cylinderBalance;
        }

        /// <summary>
        /// Merges a download into the customer store and reports it. Downloaded customers with an
        /// empty formatted name are dropped, local state from matching stored rows is carried on,
        /// all are marked IsMyCustomer, prospect data is laid over matching ids, and stored
        /// customers not marked IsMyCustomer are kept unless a downloaded row has their id. Stored
        /// IsMyCustomer rows missing from the new download are therefore removed. When the customer
        /// result failed or has no value, nothing happens at all, not even a refresh message.
        /// </summary>
        private void _FinalizeCustomerDownload(CustomersProspectsResults downloadResult)
        {
            var refreshMessage = new CustomersRefreshedMessage();
            if (downloadResult.CustomersResult.Success && downloadResult.CustomersResult.Value != null)
            {
                // Read before DeleteAll below; once the store is cleared, this list is the only
                // copy of the old rows.
                List<Customer> existingCustomers = CustomerDataAccess.SelectAll();
                List<Customer> downloadedCustomers = downloadResult.CustomersResult.Value.Where(cust => !string.IsNullOrEmpty(cust.GetFormattedName())).ToList();
                // Only rows not marked IsMyCustomer survive a download on their own; customers
                // from an earlier download are replaced by the new list.
                List<Customer> existingCustomersToKeep = existingCustomers.Where(existingCustomer => !existingCustomer.IsMyCustomer).ToList();

                // The store is cleared here and refilled by the single Save further down with the
                // merged list.
                CustomerDataAccess.DeleteAll();

                List<Customer> customersToInsert = new List<Customer>();
                // With zero usable downloaded customers, the prospect merge, the message value and
                // LastCustomerRefreshTime are all skipped, yet the store has still been cleared
                // and AreCustomersLoaded is still set below.
                if (downloadedCustomers.Count > 0)
                {
                    foreach (var downloadedCustomer in downloadedCustomers)
                    {
                        // Matched by CustomerId against the old rows so totals, refresh dates and
                        // refresh flags survive the replace.
                        Customer existingCustomer = existingCustomers.Find(exisitingCustomer => exisitingCustomer.CustomerId == downloadedCustomer.CustomerId);
                        if (existingCustomer != null)
                        {
                            _TranslateExistingCustomerInfoToCustomer(downloadedCustomer, existingCustomer);
                        }

                        // Set after the copy above, which also copied IsMyCustomer, so every
                        // downloaded customer ends up marked even if its old row was not.
                        downloadedCustomer.IsMyCustomer = true;
                        customersToInsert.Add(downloadedCustomer);
                    }

                    // Prospect data is applied only to customers in this download; prospects whose
                    // id matches no downloaded customer are ignored.
                    if (downloadResult.ProspectsResult.Success)
                    {
                        foreach (var prospect in downloadResult.ProspectsResult.Value.Prospects)
                        {
                            Customer customerToInsert = customersToInsert.Find(c => c.CustomerId == prospect.CustomerId);
                            if (customerToInsert != null)
                            {
                                _TranslateProspectInfoToCustomer(customerToInsert, prospect);
                                // Stamps the Prospect refresh time so the merged prospect fields
                                // count as freshly loaded.
                                customerToInsert.LastRefreshDates[RefreshType.Prospect] = DateTime.Now;
                            }
                        }
                    }

                    // ToList takes a copy here, before kept rows are appended, so the message
                    // carries only the downloaded customers.
                    refreshMessage.Value = customersToInsert.ToList();
                    LocalSettings.LastCustomerRefreshTime = DateTime.Now;
                }

                // Set whenever the customer call succeeded with a value, even if every downloaded
                // customer was filtered out by name.
                LocalSettings.AreCustomersLoaded = true;

                if (existingCustomersToKeep.Count > 0)
                {
                    // Appends kept rows whose CustomerId is not already in the list. Example: kept
                    // ids A and B with a download containing B appends only A, so the downloaded B
                    // wins.
                    customersToInsert.AddRange(existingCustomersToKeep.Where(exisitngCustomerToKeep => customersToInsert.All(customerToInsert => customerToInsert.CustomerId != exisitngCustomerToKeep.CustomerId)));
                }

                // Skipped when there is nothing to write, leaving the store empty after the
                // DeleteAll above.
                if (customersToInsert.Count > 0)
                {
                    CustomerDataAccess.Save(customersToInsert);
                }

                // This branch is only reached when the customer call succeeded, so IsSuccess is
                // true whenever a message is sent from here.
                refreshMessage.IsSuccess = downloadResult.CustomersResult.Success;
                refreshMessage.Message = downloadResult.CustomersResult.Message;
                refreshMessage.IsAuthorizationFailure = downloadResult.CustomersResult.ErrorCode == ErrorCode.AuthorizationFailure;
                // Published after the store is written, so listeners that read the store see the
                // merged data.
                RefreshDataServiceProxy.LoadData(refreshMessage);
            }
        }

        /// <summary>
        /// Chooses whose summaries a balance is read from: the CylinderBill code when it is not
        /// empty after NullTrim, otherwise the customer's own CustomerCode. Example: a customer
        /// billed to another code uses that code's summaries; one with an empty CylinderBill uses
        /// its own.
        /// </summary>
        private string _GetCylinderBalanceCustomer(Customer customer)
        {
            if (string.IsNullOrEmpty(customer.CylinderBill.NullTrim()))
            {
                return customer.CustomerCode;
            }

            return customer.CylinderBill;
        }

        /// <summary>
        /// Loads the whole store and filters by id, so ids not stored locally are skipped.
        /// CurrentCustomer.Instance gets the same flag cleared because it can be a different object
        /// from the stored row.
        /// </summary>
        private void _ResetRefreshCustomerInteractionHistory(Guid[] customerIds)
        {
            // Used when a prospect lookup fails or returns nothing. Clearing the interaction history
            // flag stops these customers from staying marked as pending a refresh.
            List<Customer> customersToReset = CustomerDataAccess.SelectAll().Where(customer => customerIds.Contains(customer.CustomerId)).ToList();
            foreach (Customer customerToReset in customersToReset)
            {
                customerToReset.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory] = false;
                if (CurrentCustomer.Instance != null &&
                    CurrentCustomer.Instance.CustomerId == customerToReset.CustomerId)
                {
                    CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory] = false;
                }
            }

            // Nothing is saved when no requested id was found in the store.
            if (customersToReset.Count > 0)
            {
                CustomerDataAccess.Save(customersToReset);
            }
        }

        /// <summary>
        /// Runs a text search, keeps only prospects or only non-prospects according to
        /// searchingForProspects, and merges the survivors into the store. Unlike a download, every
        /// stored row is kept: hits replace rows with the same id after taking over their local
        /// state, and all other rows are written back. When the call fails, returns nothing, or
        /// nothing survives the filter, the store is untouched.
        /// </summary>
        private async Task<Result<List<Customer>>> _SearchCustomers(string searchQuery, CustomerSearchType customerSearchType, bool searchingForProspects)
        {
            Result<List<Customer>> searchResult = await AccountsServiceProxy.SearchCustomers(new Customer {SearchText = searchQuery}).ConfigureAwait(false);
            if (searchResult.Success && searchResult.Value.HasData())
            {
                // Value is replaced with the filtered list, so the caller never sees the other
                // kind of customer.
                searchResult.Value = searchingForProspects
                    ? searchResult.Value.Where(searchCustomer => searchCustomer.IsProspect).ToList()
                    : searchResult.Value.Where(searchCustomer => !searchCustomer.IsProspect).ToList();

                if (searchResult.Value.Count > 0)
                {
                    // Read before DeleteAll so the old rows can be merged and written back.
                    List<Customer> existingCustomers = CustomerDataAccess.SelectAll();
                    CustomerDataAccess.DeleteAll();

                    foreach (var searchCustomer in searchResult.Value)
                    {
                        Customer existingCustomer = existingCustomers.Find(existingCus => existingCus.CustomerId == searchCustomer.CustomerId);
                        if (existingCustomer != null)
                        {
                            // Carries IsMyCustomer, totals, refresh dates and refresh flags from
                            // the stored row so a search does not reset them.
                            _TranslateExistingCustomerInfoToCustomer(searchCustomer, existingCustomer);
                        }
                    }

                    var customersToInsert = new List<Customer>();
                    customersToInsert.AddRange(searchResult.Value);
                    // Stored rows whose id is not among the hits are appended. Example: stored A
                    // and B with hits B and C saves B (search version), C and A.
                    customersToInsert.AddRange(existingCustomers.Where(existingCustomer => !searchResult.Value.Any(searchCustomer => searchCustomer.CustomerId == existingCustomer.CustomerId)));

                    // DistinctBy collapses rows sharing a CustomerId so each id is saved once.
                    CustomerDataAccess.Save(LinqExtensions.DistinctBy(customersToInsert, customerToInsert => customerToInsert.CustomerId).ToList());
                }
            }

            return searchResult;
        }
        /// <summary>
        /// Looks up prospects by text or by an id list and turns each into a Customer, reusing the
        /// stored row when one exists so its other fields survive. The built customers are saved
        /// together with all other stored rows and returned with the service's success, error code
        /// and message. When the call fails or returns no prospects and the request named ids,
        /// those customers have their interaction history flag cleared; a text search with no hits
        /// changes nothing.
        /// </summary>
        private async Task<Result<List<Customer>>> _SearchTimsProspects(ProspectsListRequest prospectsListRequest)
        {
            Result<ProspectsListResponse> searchResult = await AccountsServiceProxy.SearchTimsProspects(prospectsListRequest).ConfigureAwait(false);
            var customerResults = new List<Customer>();
            if (searchResult.Success && searchResult.Value.Prospects.HasData())
            {
                List<Customer> existingCustomers = CustomerDataAccess.SelectAll();
                // Cleared only after the existing rows are read; the Save below writes them back
                // with the prospect results.
                CustomerDataAccess.DeleteAll();

                foreach (var searchProspect in searchResult.Value.Prospects)
                {
                    Customer customerToUpdate = existingCustomers.Find(exisitngCus => exisitngCus.CustomerId == searchProspect.CustomerId);

                    // If the customer doesn't exist, create it and set the refresh types.
                    // This will prevent a full refresh of the prospect when it is searched for but not saved.
                    if (customerToUpdate == null)
                    {
                        customerToUpdate = new Customer();
                        customerToUpdate.ResetRefreshTypes();
                    }

                    // Overwrites identity, names and sales fields, and marks the customer
                    // IsProspect with HasProspectLookupOccurred set.
                    _TranslateProspectInfoToCustomer(customerToUpdate, searchProspect);

                    // These fields will be loaded in the search.
                    // Set the refresh dates to now and remove them from the RefreshTypes dictionary.
                    customerToUpdate.LastRefreshDates[RefreshType.Prospect] = DateTime.Now;
                    customerToUpdate.RefreshTypes[RefreshType.Prospect] = false;

                    if (CurrentCustomer.Instance != null &&
                        CurrentCustomer.Instance.CustomerId == customerToUpdate.CustomerId)
                    {
                        // The shared current customer is swapped for this object so screens
                        // showing it see the fresh prospect data.
                        CurrentCustomer.Instance = customerToUpdate;
                    }

                    customerResults.Add(customerToUpdate);
                }

                var customersToInsert = new List<Customer>();
                customersToInsert.AddRange(customerResults);
                // Stored rows not among the prospect results are appended so they survive the
                // DeleteAll above.
                customersToInsert.AddRange(existingCustomers.Where(existingCustomer => !customerResults.Any(searchProspect => searchProspect.CustomerId == existingCustomer.CustomerId)));

                CustomerDataAccess.Save(LinqExtensions.DistinctBy(customersToInsert, customerToInsert => customerToInsert.CustomerId).ToList());
            }
            else if (prospectsListRequest.CustomerIds?.Any() == true)
            {
                _ResetRefreshCustomerInteractionHistory(prospectsListRequest.CustomerIds);
            }

            // Value is the built list in every case and is empty on failure, so Success is what
            // tells a failed call from a search with no hits.
            return new Result<List<Customer>>
            {
                ErrorCode = searchResult.ErrorCode,
                Message = searchResult.Message,
                Success = searchResult.Success,
                Value = customerResults
            };
        }

        /// <summary>
        /// Carries local state from a stored row onto a freshly fetched customer. LastRefreshDates
        /// and RefreshTypes are assigned, not copied, so afterwards both objects hold the same
        /// dictionaries and a change through one shows through the other.
        /// </summary>
        private void _TranslateExistingCustomerInfoToCustomer(Customer customerToUpdate, Customer existingCustomer)
        {
            customerToUpdate.IsMyCustomer = existingCustomer.IsMyCustomer;
            customerToUpdate.TotalCurrentAmount = existingCustomer.TotalCurrentAmount;
            customerToUpdate.TotalPastDueAmount = existingCustomer.TotalPastDueAmount;
            customerToUpdate.LastRefreshDates = existingCustomer.LastRefreshDates;
            customerToUpdate.RefreshTypes = existingCustomer.RefreshTypes;
        }

        /// <summary>
        /// Each flag is true when any of the note's categories carries it. Example: categories
        /// (shown, not printed) and (not shown, printed) give both flags true; a note with no
        /// categories gets both false.
        /// </summary>
        private void _TranslateNote(Note note)
        {
            note.ShowOnMobileApplication = note.Categories.Any(noteCategory => noteCategory.IsShownOnMobileApplication);
            note.PrintOnMobileReceipt = note.Categories.Any(noteCategory => noteCategory.IsPrintedOnMobileReceipt);
        }

        /// <summary>
        /// Called on every note or task list the service returns from create, update and retrieve,
        /// but only when the call succeeded with data, so all those results carry the same derived
        /// flags.
        /// </summary>
        private void _TranslateNotes(IEnumerable<Note> notes)
        {
            foreach (Note note in notes)
            {
                _TranslateNote(note);
            }
        }

        /// <summary>
        /// Copies prospect fields onto a customer and marks it as a looked-up prospect. CustomerId
        /// and CustomerCode are overwritten as well, so the target takes the prospect's identity.
        /// Contacts, refresh data and other customer fields are left as they were.
        /// </summary>
        private void _TranslateProspectInfoToCustomer(Customer customerToUpdate, IProspect prospect)
        {
            customerToUpdate.CustomerId = prospect.CustomerId;
            customerToUpdate.CustomerCode = prospect.CustomerCode;
            customerToUpdate.CategoryColor = prospect.CategoryColor;
            customerToUpdate.CurrentSalesProgress = prospect.CurrentSalesProgress;
            customerToUpdate.FirstName = prospect.FirstName;
            customerToUpdate.HasProspectLookupOccurred = true;
            customerToUpdate.IsProspect = true;
            customerToUpdate.LastName = prospect.LastName;
            customerToUpdate.NextCallDate = prospect.NextCallDate;
            customerToUpdate.Priority = prospect.Priority;
            customerToUpdate.SalesPipelineAccountHistory = prospect.SalesPipelineAccountHistory;
            customerToUpdate.SalesProjection = prospect.SalesProjection;
            customerToUpdate.TotalSales = prospect.TotalSales;
            customerToUpdate.WorkflowState = prospect.WorkflowState;
        }

        /// <summary>
        /// Yes/no dialog for a COD customer with no suspension warning; the accept and decline
        /// actions go to the dialog unchanged.
        /// </summary>
        private void _WarnAboutCodCustomer(Action acceptAction, Action declineAction)
        {
            DialogManager.Show(
                new DialogQuestion
                {
                    IsYesNoAlert = true,
                    Title = "COD Customer",
                    Message = "Continue?",
                    DeclineAction = declineAction,
                    AcceptAction = acceptAction
                });
        }

        /// <summary>
        /// Same dialog shape as the plain COD warning but with a suspended title and the customer's
        /// suspension reasons appended.
        /// </summary>
        private void _WarnAboutCodSuspendedCustomer(Customer customer, Action acceptAction, Action declineAction)
        {
            StringBuilder messageBuilder = new StringBuilder("This COD customer is currently suspended. Do you want to continue?");
            _AddSuspendedReasons(customer, messageBuilder);
            DialogManager.Show(
                new DialogQuestion
                {
                    IsYesNoAlert = true,
                    Title = "Suspended COD Customer",
                    Message = messageBuilder.ToString(),
                    DeclineAction = declineAction,
                    AcceptAction = acceptAction
                });
        }

        /// <summary>
        /// Suspension warning for customers that are not COD, built the same way as the COD variant
        /// with different text.
        /// </summary>
        private void _WarnAboutSuspendedCustomer(Customer customer, Action acceptAction, Action declineAction)
        {
            StringBuilder messageBuilder = new StringBuilder("This customer is currently suspended. Do you want to continue?");
            _AddSuspendedReasons(customer, messageBuilder);
            DialogManager.Show(
                new DialogQuestion
                {
                    IsYesNoAlert = true,
                    Title = "Suspended Customer",
                    Message = messageBuilder.ToString(),
                    DeclineAction = declineAction,
                    AcceptAction = acceptAction
                });
        }

        /// <summary>
        /// Counts cylinders whose RentalGroup matches the group under
        /// StringsNullTrimMatchIgnoreCase, in the summaries of the customer chosen by
        /// _GetCylinderBalanceCustomer.
        /// </summary>
        public int CalculateCylinderBalanceByGroup(Customer customer, string cylinderGroup)
        {
            return _CalculateCylinderBalance(current => current.RentalGroup.StringsNullTrimMatchIgnoreCase(cylinderGroup), _GetCylinderBalanceCustomer(customer));
        }

        /// <summary>
        /// A cylinder counts only when both its supplier and its part match.
        /// </summary>
        public int CalculateCylinderBalanceByMajorMin(Customer customer, string supplier, string part)
        {
            return _CalculateCylinderBalance(
                summary => summary.Supplier.StringsNullTrimMatchIgnoreCase(supplier) && summary.Part.StringsNullTrimMatchIgnoreCase(part), _GetCylinderBalanceCustomer(customer));
        }

        /// <summary>
        /// Matches on supplier alone, so every part from that supplier is counted.
        /// </summary>
        public int CalculateCylinderBalanceBySupplier(Customer customer, string supplier)
        {
            return _CalculateCylinderBalance(summary => summary.Supplier.StringsNullTrimMatchIgnoreCase(supplier), _GetCylinderBalanceCustomer(customer));
        }

        /// <summary>
        /// Stores DateTime.MinValue, the earliest possible time, for this refresh type and saves
        /// the customer at once. For WarehouseCustomer the customer's stored orders are also
        /// deleted by customer id.
        /// </summary>
        public void ClearLastRefreshTime(Customer customer, RefreshType refreshType)
        {
            customer.LastRefreshDates[refreshType] = DateTime.MinValue;
            CustomerDataAccess.Save(customer);

            if (refreshType == RefreshType.WarehouseCustomer)
            {
                OrderDataAccess.DeleteByIndex(customer.CustomerId);
            }
        }

        /// <remarks>
        /// Either accepted or declined actions will be executed.
        /// If neither action executes, the method returns false and no warning will be displayed
        /// </remarks>
        /// <returns>True if a warning is displayed. False if neither action is executed.</returns>
        public bool ContinuationWarningDisplayed(Customer customer, Action acceptAction, Action declineAction)
        {
            // Decision table: COD with warning-level suspension gives the suspended COD dialog;
            // COD otherwise gives the plain COD dialog; not COD but with warning-level suspension
            // gives the suspension dialog; anything else shows nothing and returns false.
            // IsCustomerSuspendedHandlingWarning is only consulted when IsCustomerSuspended is
            // true. A suspended customer whose handling is a stop or no warning gets no suspension
            // dialog here and, if COD, sees only the plain COD one.
            bool warningDisplayed = false;
            if (customer.IsCodRequired)
            {
                if (customer.IsCustomerSuspended && IsCustomerSuspendedHandlingWarning(customer))
                {
                    warningDisplayed = true;
                    _WarnAboutCodSuspendedCustomer(customer, acceptAction, declineAction);
                }
                else
                {
                    warningDisplayed = true;
                    _WarnAboutCodCustomer(acceptAction, declineAction);
                }
            }
            else if (customer.IsCustomerSuspended && IsCustomerSuspendedHandlingWarning(customer))
            {
                warningDisplayed = true;
                _WarnAboutSuspendedCustomer(customer, acceptAction, declineAction);
            }

            return warningDisplayed;
        }

        /// <summary>
        /// Passes straight through to the service; nothing is stored locally.
        /// </summary>
        public async Task<Result<List<CustomerContact>>> CreateContact(CustomerContact customerContact)
        {
            return await AccountsServiceProxy.CreateContact(customerContact);
        }

        /// <summary>
        /// On success with data, each returned note gets its derived display flags before the
        /// result is returned; nothing is stored locally.
        /// </summary>
        public async Task<Result<List<Note>>> CreateNote(Note note)
        {
            var result = await AccountsServiceProxy.CreateNote(note).ConfigureAwait(false);
            if (result.Success && result.Value.HasData())
            {
                _TranslateNotes(result.Value);
            }

            return result;
        }

        /// <summary>
        /// On success the new prospect gets fresh refresh flags from ResetRefreshTypes, a Prospect
        /// refresh time of now and HasProspectLookupOccurred, so it looks like a prospect that has
        /// just been looked up. The prospect is returned but not saved here.
        /// </summary>
        public async Task<Result<Customer>> CreateProspect(CustomerRequest createCustomerRequest)
        {
            Result<Customer> response = await AccountsServiceProxy.CreateProspect(createCustomerRequest).ConfigureAwait(false);
            if (response.Success)
            {
                response.Value.ResetRefreshTypes();
                response.Value.LastRefreshDates[RefreshType.Prospect] = DateTime.Now;
                response.Value.HasProspectLookupOccurred = true;
            }

            return response;
        }

        /// <summary>
        /// Maps the note onto a CreateTaskRequest whose CustomerIds list holds only the note's own
        /// CustomerId; categories are sent as an array and the returned list gets its display flags
        /// derived.
        /// </summary>
        public async Task<Result<List<Note>>> CreateTask(Note task)
        {
            var result = await AccountsServiceProxy.CreateTask(new CreateTaskRequest
            {
                CreatedBy = task.CreatedBy,
                CustomerIds = new List<Guid> {task.CustomerId},
                DueDate = task.DueDate,
                IsLocalToApp = task.IsLocalToApp,
                NoteCategories = task.Categories.ToArray(),
                NoteId = task.NoteId,
                RowVersion = task.RowVersion,
                TaskStateType = task.TaskStateType,
                TemplateId = task.TemplateId,
                Text = task.Text,
                Title = task.Title,
                WorkflowRowVersion = task.WorkflowRowVersion
            }).ConfigureAwait(false);

            if (result.Success && result.Value.HasData())
            {
                _TranslateNotes(result.Value);
            }

            return result;
        }

        /// <summary>
        /// Passes straight through to the service with no local change.
        /// </summary>
        public async Task<Result<BooleanResponse>> DeleteContact(IdentityRequest contactId)
        {
            return await AccountsServiceProxy.DeleteContact(contactId);
        }

        /// <summary>
        /// Sends the Number of each stored salesperson flagged ApplicationSalesperson, the flag
        /// InitializeSalespersons sets. With none flagged the list is empty and the request carries
        /// no salesperson list.
        /// </summary>
        public async Task<Result> DownloadCustomersForApplicationSalespersons()
        {
            List<Salesperson> salespersons = SalespersonDataAccess.SelectAll();
            List<string> applicationSalespersonSalesCodes = salespersons.Where(person => person.ApplicationSalesperson).Select(person => person.Number).ToList();

            return await DownloadCustomersForSalespersons(applicationSalespersonSalesCodes);
        }

        /// <summary>
        /// SalesPersons is the given list when it has entries and null when it is null or empty.
        /// The download is merged through _FinalizeCustomerDownload, and only the customers part of
        /// the result is returned; the prospects outcome is not reported to the caller.
        /// </summary>
        public async Task<Result> DownloadCustomersForSalespersons(List<string> salesPersons)
        {
            var listRequest = new CustomersListRequest
            {
                SalesPerson = salesPersons?.Any() == true ? salesPersons[0] : null,
                SalesPersons = salesPersons?.Any() == true ? salesPersons : null
            };
            listRequest.SalesPerson = null;

            var response = await AccountsServiceProxy.DownloadCustomers(listRequest).ConfigureAwait(false);

            // The merge and its refresh message finish before the result is returned, so a caller
            // awaiting this sees the store already updated.
            _FinalizeCustomerDownload(response);

            return response.CustomersResult;
        }

        /// <summary>
        /// Resets LastCustomerRefreshTime to MinValue first, then downloads with an empty request.
        /// If AreCustomersLoaded is true afterwards, the logged-in user's salesperson rows are
        /// flagged. The merge only ever sets that setting to true, so a value already true before
        /// this call also leads to InitializeSalespersons even when this download failed.
        /// </summary>
        public async Task ExecuteInitialCustomerDownload()
        {
            LocalSettings.LastCustomerRefreshTime = DateTime.MinValue;
            CustomersProspectsResults response = await AccountsServiceProxy.DownloadCustomers(new CustomersListRequest()).ConfigureAwait(false);

            _FinalizeCustomerDownload(response);

            if (LocalSettings.AreCustomersLoaded)
            {
                InitializeSalespersons();
            }
        }

        /// <summary>
        /// Clears seven refresh flags, saves the customer, then makes it the current customer and
        /// clears the current transfer location. The Prospect, auto pay and cylinder flags are not
        /// in this list and keep their values.
        /// </summary>
        public void HandleCustomerForNavigation(Customer customer)
        {
            customer.RefreshTypes[RefreshType.RefreshTypeNotes] = false;
            customer.RefreshTypes[RefreshType.RefreshTypeTasks] = false;
            customer.RefreshTypes[RefreshType.RefreshTypeArDocuments] = false;
            customer.RefreshTypes[RefreshType.WarehouseCustomer] = false;
            customer.RefreshTypes[RefreshType.RetrieveCustomerContracts] = false;
            customer.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory] = false;
            customer.RefreshTypes[RefreshType.RefreshTypeCylinderBalanceSummaries] = false;

            // Saved before it becomes the current customer, so the stored row and the shared
            // instance agree on the cleared flags.
            CustomerDataAccess.Save(customer);

            CurrentCustomer.Instance = customer;
            CurrentTransferLocation.Instance = null;
        }

        /// <summary>
        /// Rewrites the whole salesperson store so rows whose Username matches
        /// LocalSettings.UserName get ApplicationSalesperson set. Flags already true on other rows
        /// stay true; nothing here clears them. UpdateSalespersonMessage is sent only after the
        /// save.
        /// </summary>
        public void InitializeSalespersons()
        {
            List<Salesperson> salespersons = SalespersonDataAccess.SelectAll();
            // Every row is deleted and then saved back from the list read above, with the flags
            // updated in between.
            SalespersonDataAccess.DeleteAll();
            foreach (Salesperson salesperson in salespersons.Where(
                salespersonResponse => salespersonResponse.Username.StringsNullTrimMatchIgnoreCase(LocalSettings.UserName)))
            {
                salesperson.ApplicationSalesperson = true;
            }

            SalespersonDataAccess.Save(salespersons);

            MessengerService.Send(new UpdateSalespersonMessage());
        }

        /// <summary>
        /// Starts from the global AllowOrdersForSuspendedCustomers setting, but a non-null reasons
        /// list on the customer replaces it completely. True when no reason is HardStop, so an
        /// empty list gives true whatever the setting. Case by case this is always the opposite of
        /// IsCustomerSuspendedHandlingStop.
        /// </summary>
        public bool IsCustomerSuspendedHandlingNoWarning(Customer customer)
        {
            bool handlingNoWarning = StaticConfiguration.Order.AllowOrdersForSuspendedCustomers != AllowOrdersForSuspendedCustomersType.StopEntry;
            if (customer?.CustomerSuspendedReasons != null)
            {
                handlingNoWarning = customer.CustomerSuspendedReasons.All(reason => reason.SuspensionLevel != CustomerSuspensionLevel.HardStop);
            }

            return handlingNoWarning;
        }

        /// <summary>
        /// True when any reason is HardStop; an empty, non-null list gives false even when the
        /// setting is StopEntry. A null customer or a null list falls back to the setting alone.
        /// </summary>
        public bool IsCustomerSuspendedHandlingStop(Customer customer)
        {
            bool handlingStop = StaticConfiguration.Order.AllowOrdersForSuspendedCustomers == AllowOrdersForSuspendedCustomersType.StopEntry;
            if (customer?.CustomerSuspendedReasons != null)
            {
                handlingStop = customer.CustomerSuspendedReasons.Any(reason => reason.SuspensionLevel == CustomerSuspensionLevel.HardStop);
            }

            return handlingStop;
        }

        /// <summary>
        /// Not the opposite of the other two: with reasons present it is true when any reason is
        /// Warning level, so a customer with both Warning and HardStop reasons counts as both a
        /// warning and a stop. Without reasons it is true only when the setting is WarningMessage.
        /// </summary>
        public bool IsCustomerSuspendedHandlingWarning(Customer customer)
        {
            bool handlingWarning = StaticConfiguration.Order.AllowOrdersForSuspendedCustomers == AllowOrdersForSuspendedCustomersType.WarningMessage;
            if (customer?.CustomerSuspendedReasons != null)
            {
                handlingWarning = customer.CustomerSuspendedReasons.Any(reason => reason.SuspensionLevel == CustomerSuspensionLevel.Warning);
            }

            return handlingWarning;
        }

        /// <summary>
        /// Unlike _SearchCustomers, this sends both the code and the search text, does not split
        /// prospects from customers and stores nothing.
        /// </summary>
        public async Task<Result<List<Customer>>> SearchCustomers(string customerCode, string searchText, CustomerSearchType customerSearchType)
        {
            Result<List<Customer>> result = await AccountsServiceProxy.SearchCustomers(new Customer {CustomerCode = customerCode, SearchText = searchText}).ConfigureAwait(false);

            // A failed search returns an empty list instead of the service value. A successful
            // search with no rows is marked NotOnFile so callers can tell "none found" from
            // an error.
            return new Result<List<Customer>>
            {
                Value = result.Success ? result.Value : new List<Customer>(),
                Success = result.Success,
                ErrorCode = result.ErrorCode,
                Message = result.Message,
                ValidationFailureType = result.Success && !result.Value.HasData() ? ValidationFailureType.NotOnFile : ValidationFailureType.None
            };
        }

        /// <summary>
        /// Prices inventory through the inventory service and, when a price comes back for the
        /// stored contract's supplier and part, stores it as that contract's ListPrice, rewrites
        /// the customer's contract record and announces the new price. The service result is
        /// returned unchanged whether or not anything was stored.
        /// </summary>
        public async Task<Result<PriceResponse>> PriceContract(PriceRequest request, Guid contractId, Guid customerId)
        {
            Result<PriceResponse> result = await InventoryServiceProxy.PriceTimsInventory(request).ConfigureAwait(false);
            if (result.Success)
            {
                if (result.Value?.Prices != null)
                {
                    CustomerContracts customerContracts = CustomerContractsDataAccess.Select(customerId);
                    // The contract is found by id inside the customer's stored contract record;
                    // the returned prices are then flattened and the first one matching its
                    // supplier and part is taken.
                    PriceContract priceContract = Array.Find(customerContracts.PriceContracts, contract => contract.PriceContractId == contractId);
                    // The contract takes the list price returned for its supplier and part; without
                    // one nothing is stored or sent.
                    Price price = result.Value.Prices.Where(customerPrice => customerPrice?.Prices != null).SelectMany(customerPrice => customerPrice.Prices)
                        .FirstOrDefault(returned => returned.Supplier.Matches(priceContract?.Supplier) && returned.Part.Matches(priceContract?.Part));
                    // Both are required: an unknown contract id or no matching price leaves the
                    // stored record and ListPrice as they were.
                    if (priceContract != null && price != null)
                    {
                        priceContract.ListPrice = price.ListPrice;
                        // Deleted and then saved as one record keyed by customer id, the same way
                        // RetrieveCustomerContracts stores it.
                        CustomerContractsDataAccess.Delete(customerId);
                        CustomerContractsDataAccess.Save(customerContracts);
                        // Sent after the save so listeners that read the store find the new price
                        // already there.
                        MessengerService.Send(new ContractPriceUpdatedMessage { ContractId = contractId, ListPrice = priceContract.ListPrice.Value });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Passes straight through to the service with no local change.
        /// </summary>
        public async Task<Result<BooleanResponse>> RecordCustomerInteraction(CustomerInteractionRequest request)
        {
            return await AccountsServiceProxy.RecordCustomerInteraction(request);
        }

        /// <summary>
        /// AR documents belong to the bill-to customer when one is set; only a null or empty
        /// BillToCustomerCode falls back to CustomerCode. Unlike _GetCylinderBalanceCustomer there
        /// is no trimming, so a code of spaces is returned as it is.
        /// </summary>
        public string ResolveArDocumentCustomerCode(Customer customer)
        {
            if (string.IsNullOrEmpty(customer.BillToCustomerCode))
            {
                return customer.CustomerCode;
            }

            return customer.BillToCustomerCode;
        }

        /// <summary>
        /// Replaces the customer's stored auto pays with the service's list, each tagged with the
        /// customer id, and reports through an AutoPayRefreshMessage. A successful call with no
        /// auto pays still deletes the stored ones and stamps the refresh time, but the returned
        /// result has Success false, so false covers both a failed call and an empty successful
        /// one.
        /// </summary>
        public async Task<Result<List<CustomerAutoPay>>> RetrieveAutoPays(Customer customer)
        {
            var autoPayRefreshMessage = new AutoPayRefreshMessage { IsSuccess = false };
            Result<CustomerAutoPayResponse> result = await AccountsServiceProxy.RetrieveAccountAutoPay(new AutoPayRequest(customer.CustomerId, null, null)).ConfigureAwait(false);
            var autoPays = new List<CustomerAutoPay>();
            if (result.Success)
            {
                // Deleted as soon as the call succeeds, before checking for data, so an empty
                // answer leaves no stored auto pays.
                CustomerAutoPayDataAccess.DeleteByIndex(customer.CustomerId);
                if (result.Value?.AutoPays.HasData() == true)
                {
                    foreach (CustomerAutoPay autoPay in result.Value.AutoPays)
                    {
                        // Each row is tagged so the by-index delete on the next refresh finds it.
                        autoPay.CustomerId = customer.CustomerId;
                    }

                    autoPays = result.Value.AutoPays.ToList();
                    CustomerAutoPayDataAccess.Save(autoPays);
                    autoPayRefreshMessage.Value = autoPays;
                }

                customer.LastRefreshDates[RefreshType.RefreshTypeAutoPays] = DateTime.Now;
                autoPayRefreshMessage.IsSuccess = true;
            }

            // Cleared whether or not the call succeeded.
            customer.RefreshTypes[RefreshType.RefreshTypeAutoPays] = false;
            autoPayRefreshMessage.Message = result.Message;
            autoPayRefreshMessage.IsAuthorizationFailure = result.ErrorCode == ErrorCode.AuthorizationFailure;
            // The stored row is read again and only the auto pay date and flag are copied onto it,
            // so other fields saved in the store meanwhile are not overwritten by the passed
            // object.
            Customer current = CustomerDataAccess.Select(customer.CustomerId);
            if (current != null && current.CustomerId == customer.CustomerId)
            {
                current.LastRefreshDates[RefreshType.RefreshTypeAutoPays] = customer.LastRefreshDates[RefreshType.RefreshTypeAutoPays];
                current.RefreshTypes[RefreshType.RefreshTypeAutoPays] = customer.RefreshTypes[RefreshType.RefreshTypeAutoPays];
                CustomerDataAccess.Save(current);
            }

            // Sent after the stored row is updated, on failure as well as success.
            RefreshDataServiceProxy.LoadData(autoPayRefreshMessage);
            return new Result<List<CustomerAutoPay>>
            {
                ErrorCode = result.ErrorCode,
                Message = result.Message,
                Success = result.Success && result.Value?.AutoPays.HasData() == true,
                Value = autoPays
            };
        }

        /// <summary>
        /// Fetches one page of AR documents, fills in totals when the service leaves either out,
        /// updates the stored customer's totals and refresh state, and hands a paginated message
        /// with delete, key and save callbacks to PaginatedRefreshDataServiceProxy. The documents
        /// themselves are written only when those callbacks run.
        /// </summary>
        public async Task RetrieveCustomerArDocuments(CustomerArDocumentRequest customerArDocumentRequest)
        {
            Result<CustomerAccountsReceivableDocumentResponse> getArDocumentsResult = await AccountsServiceProxy.RetrieveCustomerArDocuments(customerArDocumentRequest).ConfigureAwait(false);

            var arDocumentsRefreshedMessage = new ArDocumentsRefreshedMessage
            {
                IsSuccess = getArDocumentsResult.Success,
                Message = getArDocumentsResult.Message,
                IsAuthorizationFailure = getArDocumentsResult.ErrorCode == ErrorCode.AuthorizationFailure
            };

            // The customer is read from the store by the request's id; its totals and flags are
            // updated on this object and saved below.
            Customer customer = CustomerDataAccess.Select(customerArDocumentRequest.CustomerId);

            if (getArDocumentsResult.Success)
            {
                // If either total is missing, both are recomputed from this page's documents, with
                // DaysPastDue of zero or less counted as current. Example: balances 100 at 0 days,
                // 50 at -3 days and 30 at 15 days give current 150 and past due 30. Only documents
                // in this response are summed.
                if (!getArDocumentsResult.Value.TotalCurrentAmount.HasValue || !getArDocumentsResult.Value.TotalPastDueAmount.HasValue)
                {
                    getArDocumentsResult.Value.TotalCurrentAmount = decimal.Zero;
                    getArDocumentsResult.Value.TotalPastDueAmount = decimal.Zero;
                    foreach (var arDocumentInfo in getArDocumentsResult.Value.AccountsReceivableDocumentInfo)
                    {
                        if (arDocumentInfo.DaysPastDue <= 0)
                        {
                            getArDocumentsResult.Value.TotalCurrentAmount = arDocumentInfo.Balance + getArDocumentsResult.Value.TotalCurrentAmount;
                        }
                        else
                        {
                            getArDocumentsResult.Value.TotalPastDueAmount = arDocumentInfo.Balance + getArDocumentsResult.Value.TotalPastDueAmount;
                        }
                    }
                }

                customer.TotalCurrentAmount = getArDocumentsResult.Value.TotalCurrentAmount.Value;
                customer.TotalPastDueAmount = getArDocumentsResult.Value.TotalPastDueAmount.Value;
                customer.LastRefreshDates[RefreshType.RefreshTypeArDocuments] = DateTime.Now;
                arDocumentsRefreshedMessage.IsSuccess = true;
                // Passed back so the paginated handler can tie this page to the local pagination
                // state that asked for it.
                arDocumentsRefreshedMessage.UniqueLocalPaginationInfoId = customerArDocumentRequest.UniqueLocalPaginationInfoId;
                // The delete callback clears by the request's customer code, the key callback
                // lists each document's Identity as a string, and the save callback writes this
                // page; all three capture this response.
                arDocumentsRefreshedMessage.TimsPaginatedRefreshInfo = new TimsPaginatedRefreshInfo
                {
                    DeleteAllFromDatabaseAction = () => CustomerArDocumentDataAccess.DeleteByIndex(customerArDocumentRequest.CustomerCode),
                    GetPrimaryKeyValues = () => getArDocumentsResult.Value.AccountsReceivableDocumentInfo.Select(arDocumentInfo => arDocumentInfo.Identity.ToString()).ToArray(),
                    SaveNewToDatabaseAction = () => CustomerArDocumentDataAccess.Save(getArDocumentsResult.Value.AccountsReceivableDocumentInfo)
                };
                // PageSize comes from the request, while PageNumber and TotalCount come from the
                // response.
                arDocumentsRefreshedMessage.PaginatedResponse = new PaginatedResponse<CustomerArDocument>
                {
                    Page = getArDocumentsResult.Value.AccountsReceivableDocumentInfo,
                    PageNumber = getArDocumentsResult.Value.PageNumber,
                    PageSize = customerArDocumentRequest.PageSize,
                    TotalCount = getArDocumentsResult.Value.TotalCount
                };
            }

            // Cleared whether or not the call succeeded, and saved together with any new totals.
            customer.RefreshTypes[RefreshType.RefreshTypeArDocuments] = false;
            CustomerDataAccess.Save(customer);    //Must update refresh time on customer so that DataHelpers.GetDataToDisplayAsync doesn't think there is still a background refresh happening
            // Matched by CustomerCode with Matches rather than by id, and replaced with the object
            // just saved.
            if (CurrentCustomer.Instance != null && CurrentCustomer.Instance.CustomerCode.Matches(customerArDocumentRequest.CustomerCode))
            {
                CurrentCustomer.Instance = customer;
            }

            // Handed over last, after the customer row is saved and the current customer replaced.
            PaginatedRefreshDataServiceProxy.HandleTimsRefreshMessage<ArDocumentsRefreshedMessage, CustomerArDocument>(arDocumentsRefreshedMessage);
        }

        /// <summary>
        /// Replaces the customer's stored contract record with the service's, after adding a
        /// price-level lookup to each price contract, then copies the contract refresh date and
        /// flag onto the stored customer row and reports through a
        /// CustomerContractsRefreshedMessage. A successful call with a null value deletes the
        /// stored record and stores nothing new.
        /// </summary>
        public async Task<Result<CustomerContracts>> RetrieveCustomerContracts(Customer customer)
        {
            var refreshMessage = new CustomerContractsRefreshedMessage {IsSuccess = false};
            Result<CustomerContracts> result = await AccountsServiceProxy.RetrieveCustomerContracts(new CustomerContractsRequest {CustomerId = customer.CustomerId}).ConfigureAwait(false);
            if (result.Success)
            {
                CustomerContractsDataAccess.Delete(customer.CustomerId);

                if (result.Value != null)
                {
                    // The id is set so the saved contracts are keyed to the requesting customer.
                    result.Value.CustomerId = customer.CustomerId;
                    if (result.Value.PriceContracts.HasData())
                    {
                        foreach (var priceContract in result.Value.PriceContracts)
                        {
                            // Builds a lookup from price level to price: level 0 maps to 0 and
                            // levels 1 to 10 map to the matching PriceForPriceLevel fields.
                            // Example: PriceForPriceLevel3 of 12.50 becomes entry 3 with value
                            // 12.50. Keys are decimals, so lookups need decimal keys.
                            priceContract.PriceForPriceLevel = new Dictionary<decimal, decimal>
                            {
                                {0, 0},
                                {1, priceContract.PriceForPriceLevel1},
                                {2, priceContract.PriceForPriceLevel2},
                                {3, priceContract.PriceForPriceLevel3},
                                {4, priceContract.PriceForPriceLevel4},
                                {5, priceContract.PriceForPriceLevel5},
                                {6, priceContract.PriceForPriceLevel6},
                                {7, priceContract.PriceForPriceLevel7},
                                {8, priceContract.PriceForPriceLevel8},
                                {9, priceContract.PriceForPriceLevel9},
                                {10, priceContract.PriceForPriceLevel10}
                            };
                        }
                    }

                    // Saved after the lookups are built so the stored record includes them.
                    CustomerContractsDataAccess.Save(result.Value);
                    refreshMessage.Value = new List<CustomerContracts> {result.Value};
                }

                customer.LastRefreshDates[RefreshType.RetrieveCustomerContracts] = DateTime.Now;
                refreshMessage.IsSuccess = true;
            }

            customer.RefreshTypes[RefreshType.RetrieveCustomerContracts] = false;
            // Same pattern as RetrieveAutoPays: the stored row is read again and only the contract
            // date and flag are copied onto it before saving.
            Customer current = CustomerDataAccess.Select(customer.CustomerId);
            if (current != null && current.CustomerId == customer.CustomerId)
            {
                current.LastRefreshDates[RefreshType.RetrieveCustomerContracts] = customer.LastRefreshDates[RefreshType.RetrieveCustomerContracts];
                current.RefreshTypes[RefreshType.RetrieveCustomerContracts] = customer.RefreshTypes[RefreshType.RetrieveCustomerContracts];
                CustomerDataAccess.Save(current);
            }

            refreshMessage.Message = result.Message;
            refreshMessage.IsAuthorizationFailure = result.ErrorCode == ErrorCode.AuthorizationFailure;
            RefreshDataServiceProxy.LoadData(refreshMessage);
            return result;
        }

        /// <summary>
        /// Starts from the first stored location marked IsDefault, which can be null, and swaps in
        /// the customer's branch location when DoUseCustomerBranchAsLocation is on and the customer
        /// has a branch code.
        /// </summary>
        public Location RetrieveCustomersDefaultLocation(Customer customer)
        {
            List<Location> locations = LocationDataAccess.SelectAll();
            Location defaultLocation = locations.Find(location => location.IsDefault);

            if (customer != null && StaticConfiguration.Order.DoUseCustomerBranchAsLocation && !string.IsNullOrEmpty(customer.BranchCode))
            {
                // Leading zeros are stripped before matching, so branch 007 is looked up as 7; a
                // branch of all zeros becomes an empty string.
                string branchAsLocation = customer.BranchCode.TrimStart(new char[] { '0' });

                Location customerBranch = locations.Find(vm => vm.LocationCode.StringsNullTrimMatchIgnoreCase(branchAsLocation));

                // If no location code matches, the IsDefault location stays the answer.
                if (customerBranch != null)
                {
                    defaultLocation = customerBranch;
                }
            }
            return defaultLocation;
        }

        /// <summary>
        /// Refreshes balance summaries every time and serialized cylinders only when the customer's
        /// CylinderTrackingMethod is SerialNumber. Both calls are started before either is awaited
        /// so they run together. Each part has its own success flag in the nested message, while
        /// the returned result and the outer authorization flag reflect the summaries call only.
        /// </summary>
        public async Task<Result<List<CylinderBalanceSummary>>> RetrieveCylinderSummaries(Guid customerId)
        {
            var refreshMessage = new CylinderBalanceSummaryRefreshedMessage
            {
                IsSuccess = false,
                CylindersRefreshMessage = new CylindersRefreshMessage { IsSuccess = false }   //Created here so it can be set later on at the same time as the outer loop
            };
            // The customer must already be stored; its CustomerCode keys the request and every
            // saved row.
            Customer customer = CustomerDataAccess.Select(customerId);

            Task<Result<List<CylinderBalanceSummary>>> getCylSummaryTask = AccountsServiceProxy.RetrieveCustomerCylindersummaries(
                new CylinderBalanceRequest
                {
                    CustomerCode = customer.CustomerCode
                });
            // Left null when the customer does not track by serial number, which decides the await
            // below.
            Task<Result<CylinderResponse>> RetrieveCustomerCylindersTask = null;
            if (customer.CylinderTrackingMethod == CylinderTrackingMethod.SerialNumber)
            {
                RetrieveCustomerCylindersTask = AccountsServiceProxy.RetrieveCustomerCylinders(customerId);
            }

            if (RetrieveCustomerCylindersTask == null)
            {
                await getCylSummaryTask;
            }
            else
            {
                await Task.WhenAll(getCylSummaryTask, RetrieveCustomerCylindersTask);
            }

            Result<List<CylinderBalanceSummary>> result = getCylSummaryTask.Result;
            // Without a cylinder call, a successful result with an empty Cylinders array is used,
            // so the cylinder branch below still stamps RefreshCylinders and reports success
            // without touching stored cylinders.
            Result<CylinderResponse> cylinderResult = RetrieveCustomerCylindersTask == null ? new Result<CylinderResponse> {Success = true, Value = new CylinderResponse() {Cylinders = new Cylinder[0]} } : RetrieveCustomerCylindersTask.Result;

            if (result.Success)
            {
                if (result.Value != null)
                {
                    foreach (CylinderBalanceSummary cylinderBalanceSummary in result.Value)
                    {
                        // Each summary is tagged with the customer code so the by-index delete on
                        // the next refresh and the balance calculations find it.
                        cylinderBalanceSummary.CustomerCode = customer.CustomerCode;
                    }

                    // Replaced only when the service returned a list; a null value keeps the old
                    // summaries but still stamps the refresh date below.
                    CylinderBalanceSummaryDataAccess.DeleteByIndex(customer.CustomerCode);
                    CylinderBalanceSummaryDataAccess.Save(result.Value);
                    refreshMessage.Value = result.Value;
                }

                customer.LastRefreshDates[RefreshType.RefreshTypeCylinderBalanceSummaries] = DateTime.Now;
                refreshMessage.IsSuccess = true;
            }

            if (cylinderResult.Success)
            {
                // Stored cylinders are replaced only when rows came back; an empty result keeps
                // the previous rows while still stamping RefreshCylinders.
                if (cylinderResult.Value != null && cylinderResult.Value.Cylinders.HasData())
                {
                    foreach (Cylinder cylinder in cylinderResult.Value.Cylinders)
                    {
                        cylinder.CustomerCode = customer.CustomerCode;
                    }

                    CylinderDataAccess.DeleteByIndex(customer.CustomerCode);
                    CylinderDataAccess.Save(cylinderResult.Value.Cylinders.ToList());
                    refreshMessage.CylindersRefreshMessage.Value = cylinderResult.Value.Cylinders.ToList();
                }

                customer.LastRefreshDates[RefreshType.RefreshCylinders] = DateTime.Now;
                refreshMessage.CylindersRefreshMessage.IsSuccess = true;
            }

            // Both flags are cleared whether or not either call succeeded.
            customer.RefreshTypes[RefreshType.RefreshTypeCylinderBalanceSummaries] = false;
            customer.RefreshTypes[RefreshType.RefreshCylinders] = false;
            refreshMessage.CylindersRefreshMessage.Message = cylinderResult.Message;
            refreshMessage.Message = result.Message;
            refreshMessage.IsAuthorizationFailure = result.ErrorCode == ErrorCode.AuthorizationFailure;
            // The whole customer object read at the start is saved here, unlike RetrieveAutoPays,
            // which copies fields onto a row read again.
            CustomerDataAccess.Save(customer);
            // Matched by CustomerCode, and the current customer is replaced with the object just
            // saved.
            if (CurrentCustomer.Instance != null && CurrentCustomer.Instance.CustomerCode.Matches(customer.CustomerCode))
            {
                CurrentCustomer.Instance = customer;
            }

            RefreshDataServiceProxy.LoadData(refreshMessage);
            return result;
        }

        /// <summary>
        /// Fetches full records for the given ids but only updates customers already stored;
        /// downloaded records with no stored match are dropped. Each match takes territory, the
        /// three salespersons and the prospect sales fields, gets HasProspectLookupOccurred set
        /// from its own IsProspect, and has its Prospect data marked fresh.
        /// </summary>
        public async Task<Result> RetrieveFullCustomers(List<Guid> customerIds)
        {
            var refreshMessage = new FullCustomerRefreshMessage {IsSuccess = false};
            // Read before the service call; these stored objects are the ones updated and saved.
            var existingCustomers = CustomerDataAccess.SelectAll();

            Result<List<Customer>> searchResult = await AccountsServiceProxy.RetrieveFullCustomers(customerIds).ConfigureAwait(false);

            var customersFound = new List<Customer>();
            if (searchResult.Success && searchResult.Value.HasData())
            {
                foreach (var searchCustomer in searchResult.Value)
                {
                    Customer customerToUpdate = existingCustomers.Find(existingCus => existingCus.CustomerId == searchCustomer.CustomerId);

                    if (customerToUpdate != null)
                    {
                        customerToUpdate.Territory = searchCustomer.Territory;
                        customerToUpdate.Salesperson = searchCustomer.Salesperson;
                        customerToUpdate.Salesperson2 = searchCustomer.Salesperson2;
                        customerToUpdate.Salesperson3 = searchCustomer.Salesperson3;
                        customerToUpdate.CategoryColor = searchCustomer.CategoryColor;
                        customerToUpdate.NextCallDate = searchCustomer.NextCallDate;
                        customerToUpdate.Priority = searchCustomer.Priority;
                        customerToUpdate.SalesProjection = searchCustomer.SalesProjection;
                        customerToUpdate.WorkflowState = searchCustomer.WorkflowState;
                        customerToUpdate.SalesPipelineAccountHistory = searchCustomer.SalesPipelineAccountHistory;
                        customerToUpdate.HasProspectLookupOccurred = customerToUpdate.IsProspect;
                        customerToUpdate.LastRefreshDates[RefreshType.Prospect] = DateTime.Now;
                        customerToUpdate.RefreshTypes[RefreshType.Prospect] = false;
                        if (CurrentCustomer.Instance != null &&
                            CurrentCustomer.Instance.CustomerId == customerToUpdate.CustomerId)
                        {
                            CurrentCustomer.Instance = customerToUpdate;
                        }

                        customersFound.Add(customerToUpdate);
                    }
                }

                // Set when the call worked and returned rows, even if none of them matched a
                // stored customer.
                refreshMessage.IsSuccess = true;
            }
            else
            {
                // On failure or an empty result, the requested customers have their interaction
                // history refresh flag cleared.
                _ResetRefreshCustomerInteractionHistory(customerIds.ToArray());
            }

            // Only the stored customers that matched are saved; untouched rows are not written
            // again.
            if (customersFound.Count > 0)
            {
                CustomerDataAccess.Save(customersFound);
            }

            refreshMessage.Value = customersFound;
            refreshMessage.Message = searchResult.Message;
            refreshMessage.IsAuthorizationFailure = searchResult.ErrorCode == ErrorCode.AuthorizationFailure;
            RefreshDataServiceProxy.LoadData(refreshMessage);
            // Returns the message's success, which is false both for a failed call and for a
            // successful one with no rows.
            return new Result
            {
                Success = refreshMessage.IsSuccess,
                ErrorCode = searchResult.ErrorCode,
                Message = refreshMessage.Message
            };
        }

        /// <summary>
        /// Differs from RetrieveFullCustomers in direction: the downloaded record becomes the saved
        /// row, taking local state from the stored one. When the stored row already had a prospect
        /// lookup, its prospect fields, including id and code, are copied back onto the downloaded
        /// record so they are not lost. Downloaded records with no stored match are dropped.
        /// </summary>
        public async Task<Result> RetrieveFullProspects(Guid[] customerIds)
        {
            var refreshMessage = new FullCustomerRefreshMessage {IsSuccess = false};
            Result<List<Customer>> searchResult = await AccountsServiceProxy.RetrieveFullCustomers(customerIds.ToList()).ConfigureAwait(false);

            var customersFound = new List<Customer>();
            if (searchResult.Success && searchResult.Value.HasData())
            {
                List<Customer> existingCustomers = CustomerDataAccess.SelectAll();
                foreach (var searchCustomer in searchResult.Value)
                {
                    Customer customerToUpdate = existingCustomers.Find(existingCus => existingCus.CustomerId == searchCustomer.CustomerId);

                    if (customerToUpdate != null)
                    {
                        // Gives the downloaded record the stored row's IsMyCustomer, totals and
                        // refresh dictionaries; the dictionaries become shared between the two
                        // objects.
                        _TranslateExistingCustomerInfoToCustomer(searchCustomer, customerToUpdate);

                        if (customerToUpdate.HasProspectLookupOccurred)
                        {
                            // The stored customer is passed as the IProspect source, so the stored
                            // prospect values overwrite the downloaded ones.
                            _TranslateProspectInfoToCustomer(searchCustomer, customerToUpdate);
                        }

                        searchCustomer.LastRefreshDates[RefreshType.Prospect] = DateTime.Now;
                        searchCustomer.RefreshTypes[RefreshType.Prospect] = false;
                        if (CurrentCustomer.Instance != null &&
                            CurrentCustomer.Instance.CustomerId == customerToUpdate.CustomerId)
                        {
                            // The current customer is replaced by the downloaded record, which is
                            // the object being saved.
                            CurrentCustomer.Instance = searchCustomer;
                        }

                        customersFound.Add(searchCustomer);
                    }
                }

                refreshMessage.IsSuccess = true;
            }
            else
            {
                _ResetRefreshCustomerInteractionHistory(customerIds);
            }

            if (customersFound.Count > 0)
            {
                CustomerDataAccess.Save(customersFound);
            }

            refreshMessage.Value = customersFound;
            refreshMessage.Message = searchResult.Message;
            refreshMessage.IsAuthorizationFailure = searchResult.ErrorCode == ErrorCode.AuthorizationFailure;
            RefreshDataServiceProxy.LoadData(refreshMessage);
            return new Result
            {
                Success = refreshMessage.IsSuccess,
                ErrorCode = searchResult.ErrorCode,
                Message = refreshMessage.Message
            };
        }

        /// <summary>
        /// Loads the customer's notes through the request overload, keeps them on the customer with
        /// a null list turned into an empty one, copies notes, date and flag onto the stored row,
        /// and reports through both RefreshDataServiceProxy and MessengerService.
        /// </summary>
        public async Task<Result<List<Note>>> RetrieveNotes(Customer customer)
        {
            var refreshMessage = new NotesRefreshedMessage {IsSuccess = false};

            Result<List<Note>> result = await RetrieveNotes(new CustomerNoteRequest {CustomerId = customer.CustomerId}).ConfigureAwait(false);
            if (result.Success)
            {
                customer.Notes = result.Value ?? new List<Note>();
                // The message carries the raw service value, which can be null even though the
                // customer gets an empty list.
                refreshMessage.Value = result.Value;

                customer.LastRefreshDates[RefreshType.RefreshTypeNotes] = DateTime.Now;
                refreshMessage.IsSuccess = true;
            }

            customer.RefreshTypes[RefreshType.RefreshTypeNotes] = false;
            refreshMessage.Message = result.Message;
            refreshMessage.IsAuthorizationFailure = result.ErrorCode == ErrorCode.AuthorizationFailure;

            // On failure the customer's existing notes are what get copied onto the stored row,
            // together with the cleared flag.
            Customer current = CustomerDataAccess.Select(customer.CustomerId);
            if (current != null && current.CustomerId == customer.CustomerId)
            {
                current.Notes = customer.Notes;
                current.LastRefreshDates[RefreshType.RefreshTypeNotes] = customer.LastRefreshDates[RefreshType.RefreshTypeNotes];
                current.RefreshTypes[RefreshType.RefreshTypeNotes] = customer.RefreshTypes[RefreshType.RefreshTypeNotes];
                CustomerDataAccess.Save(current);
            }

            RefreshDataServiceProxy.LoadData(refreshMessage);
            // The same message object goes to the refresh proxy and to the messenger.
            MessengerService.Send(refreshMessage);

            return result;
        }

        /// <summary>
        /// Used by the customer overload above and callable on its own; only the display flags are
        /// derived and nothing is stored.
        /// </summary>
        public async Task<Result<List<Note>>> RetrieveNotes(CustomerNoteRequest request)
        {
            Result<List<Note>> result = await AccountsServiceProxy.RetrieveNotes(request).ConfigureAwait(false);
            if (result.Success && result.Value.HasData())
            {
                _TranslateNotes(result.Value);
            }

            return result;
        }

        /// <summary>
        /// Same flow as the notes overload, but for tasks, with completed tasks removed from the
        /// customer's list before it is stored.
        /// </summary>
        public async Task<Result<List<Note>>> RetrieveTasks(Customer customer)
        {
            var refreshMessage = new TasksRefreshedMessage {IsSuccess = false};

            Result<List<Note>> result = await RetrieveTasks(new CustomerTaskRequest {CustomerIds = new List<Guid> {customer.CustomerId}}).ConfigureAwait(false);
            if (result.Success)
            {
                customer.Tasks = result.Value ?? new List<Note>();
                refreshMessage.Value = result.Value;

                // When the service returned a list, customer.Tasks, refreshMessage.Value and the
                // returned result all hold that same list object, so completed tasks disappear
                // from all three.
                customer.Tasks.RemoveAll(task => task.TaskStateType == TaskStateTypes.Complete);

                customer.LastRefreshDates[RefreshType.RefreshTypeTasks] = DateTime.Now;
                refreshMessage.IsSuccess = true;
            }

            customer.RefreshTypes[RefreshType.RefreshTypeTasks] = false;
            refreshMessage.Message = result.Message;
            refreshMessage.IsAuthorizationFailure = result.ErrorCode == ErrorCode.AuthorizationFailure;

            Customer current = CustomerDataAccess.Select(customer.CustomerId);
            if (current != null && current.CustomerId == customer.CustomerId)
            {
                current.Tasks = customer.Tasks;
                current.LastRefreshDates[RefreshType.RefreshTypeTasks] = customer.LastRefreshDates[RefreshType.RefreshTypeTasks];
                current.RefreshTypes[RefreshType.RefreshTypeTasks] = customer.RefreshTypes[RefreshType.RefreshTypeTasks];
                CustomerDataAccess.Save(current);
            }

            RefreshDataServiceProxy.LoadData(refreshMessage);
            MessengerService.Send(refreshMessage);

            return result;
        }

        /// <summary>
        /// Used by the customer overload above; only the display flags are derived and nothing is
        /// stored.
        /// </summary>
        public async Task<Result<List<Note>>> RetrieveTasks(CustomerTaskRequest request)
        {
            Result<List<Note>> result = await AccountsServiceProxy.RetrieveTasks(request).ConfigureAwait(false);
            if (result.Success && result.Value.HasData())
            {
                _TranslateNotes(result.Value);
            }

            return result;
        }

        /// <summary>
        /// Fetches one full customer and saves the first returned record as it is, with no merge of
        /// stored local state. If it is the current customer, the current Location is carried onto
        /// the new object before it replaces CurrentCustomer.Instance.
        /// </summary>
        public async Task<Result<List<Customer>>> RetrieveWarehouseCustomer(Guid customerId)
        {
            Result<List<Customer>> result = await AccountsServiceProxy.RetrieveFullCustomers(new List<Guid> {customerId}).ConfigureAwait(false);

            if (result.Success && result.Value.HasData())
            {
                Customer foundCustomer = result.Value[0];
                if (CurrentCustomer.Instance != null &&
                    CurrentCustomer.Instance.CustomerId == customerId)
                {
                    foundCustomer.Location = CurrentCustomer.Instance.Location;
                    CurrentCustomer.Instance = foundCustomer;
                }

                CustomerDataAccess.Save(foundCustomer);
                // The message carries the whole returned list, although only its first record was
                // saved.
                RefreshDataServiceProxy.LoadData(new FullCustomerRefreshMessage {IsSuccess = true, Value = result.Value});
            }
            else
            {
                // On failure or an empty result nothing is saved and only the failure is reported.
                RefreshDataServiceProxy.LoadData(new FullCustomerRefreshMessage {IsSuccess = false, IsAuthorizationFailure = result.ErrorCode == ErrorCode.AuthorizationFailure, Message = result.Message});
            }

            return result;
        }

        /// <summary>
        /// Prospect lookup by id; on failure or no prospects these ids have their interaction
        /// history flag cleared.
        /// </summary>
        public async Task<Result<List<Customer>>> SearchTimsProspects(Guid[] customerIds)
        {
            return await _SearchTimsProspects(new ProspectsListRequest {CustomerIds = customerIds}).ConfigureAwait(false);
        }

        /// <summary>
        /// Prospect lookup by text; a failed or empty search leaves every stored customer
        /// unchanged.
        /// </summary>
        public async Task<Result<List<Customer>>> SearchTimsProspects(string searchQuery, CustomerSearchType customerSearchType)
        {
            return await _SearchTimsProspects(new ProspectsListRequest {SearchText = searchQuery, CustomerSearchType = customerSearchType});
        }

        /// <summary>
        /// Passes straight through to the service with no local change.
        /// </summary>
        public async Task<Result<List<CustomerContact>>> UpdateContact(CustomerContact customerContact)
        {
            return await AccountsServiceProxy.UpdateContact(customerContact);
        }

        /// <summary>
        /// On success with data, each returned note gets its derived display flags; nothing is
        /// stored.
        /// </summary>
        public async Task<Result<List<Note>>> UpdateNote(Note note)
        {
            var result = await AccountsServiceProxy.UpdateNote(note).ConfigureAwait(false);
            if (result.Success && result.Value.HasData())
            {
                _TranslateNotes(result.Value);
            }

            return result;
        }

        /// <summary>
        /// On success, overlays the stored row's refresh dates, contacts, pipeline history, sales
        /// progress, total sales and lookup flag onto the response. The response is returned but
        /// not saved here.
        /// </summary>
        public async Task<Result<Customer>> UpdateProspect(CustomerRequest updateCustomerRequest)
        {
            Result<Customer> response = await AccountsServiceProxy.UpdateProspect(updateCustomerRequest).ConfigureAwait(false);
            if (response.Success && response.Value != null)
            {
                var customer = CustomerDataAccess.Select(response.Value.CustomerId);
                if (customer != null)
                {
                    // Assigned, not copied, so the response and the stored row share one
                    // LastRefreshDates dictionary.
                    response.Value.LastRefreshDates = customer.LastRefreshDates;
                    response.Value.Contacts = customer.Contacts;
                    response.Value.SalesPipelineAccountHistory = customer.SalesPipelineAccountHistory;
                    response.Value.CurrentSalesProgress = customer.CurrentSalesProgress;
                    response.Value.TotalSales = customer.TotalSales;
                    response.Value.HasProspectLookupOccurred = customer.HasProspectLookupOccurred;
                }
            }

            return response;
        }

        /// <summary>
        /// On success with data, each returned task gets its derived display flags; nothing is
        /// stored.
        /// </summary>
        public async Task<Result<List<Note>>> UpdateTask(Note task)
        {
            var result = await AccountsServiceProxy.UpdateTask(task).ConfigureAwait(false);
            if (result.Success && result.Value.HasData())
            {
                _TranslateNotes(result.Value);
            }

            return result;
        }
    }
}
