using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface;
using IxreVio.MobileCore.UserInterface.Contracts.DataContracts;
using IxreVio.Tims.Pages;

namespace IxreVio.Tims
{
    /// <summary>
    /// Maps each DestinationMappings value to the page shown for it; registration happens once,
    /// when the resolver is constructed. A destination with no Add call here gets no page from this
    /// class, so every new mapping value needs its own line.
    /// </summary>
    public class DestinationResolver : BaseDestinationResolver
    {
        /// <summary>
        /// Each Add pairs one destination with one page type. How a repeated destination is treated
        /// depends on BaseDestinationResolver, so keep each destination to a single Add call.
        /// </summary>
        public DestinationResolver()
        {
            // Entries run roughly alphabetically by destination name but order carries no meaning
            // here; a few later lines fall out of sequence, and new ones can go anywhere.
            Add(DestinationMappings.AccountsReceivable,                       new PageInfo(typeof(AccountsReceivablePage)));
            Add(DestinationMappings.AddComponent,                             new PageInfo(typeof(AddComponentPage)));
            Add(DestinationMappings.AddProspect,                              new PageInfo(typeof(AddProspectPage)));
            Add(DestinationMappings.AttachTagsDetail,                         new PageInfo(typeof(AttachTagsDetailPage)));
            Add(DestinationMappings.AutoPayList,                              new PageInfo(typeof(AutoPayListPage)));
            // Pages qualified with MobileCore.UserInterface.Pages come from the shared core
            // library rather than IxreVio.Tims.Pages. The full name selects that type wherever an
            // unqualified name would resolve elsewhere or not at all.
            Add(DestinationMappings.AutoSelectOverrides,                      new PageInfo(typeof(MobileCore.UserInterface.Pages.AutoSelectOverridesPage)));
            Add(DestinationMappings.BinLocationsList,                         new PageInfo(typeof(BinLocationListPage)));
            Add(DestinationMappings.BranchesList,                             new PageInfo(typeof(BranchesListPage)));
            Add(DestinationMappings.ContactDetails,                           new PageInfo(typeof(ContactDetailsPage)));
            Add(DestinationMappings.ContactEdit,                              new PageInfo(typeof(ContactEditPage)));
            Add(DestinationMappings.Contacts,                                 new PageInfo(typeof(ContactsPage)));
            Add(DestinationMappings.ContractDetails,                          new PageInfo(typeof(ContractDetailsPage)));
            Add(DestinationMappings.ContractsList,                            new PageInfo(typeof(ContractsListPage)));
            // Two destinations open the same CreditCardPage. Any difference between creating a
            // card here and from My Account has to come from what the caller passes along, not
            // from the page type.
            Add(DestinationMappings.CreateCreditCard,                         new PageInfo(typeof(CreditCardPage)));
            // Shares CreditCardPage with CreateCreditCard; changing that page affects both entry
            // points.
            Add(DestinationMappings.CreateCreditCardFromMyAccount,            new PageInfo(typeof(CreditCardPage)));
            Add(DestinationMappings.CustomerDetail,                           new PageInfo(typeof(CustomerDetailPage)));
            // Qualified with Pages.CustomerMasterDetailPages because CustomersPage under that
            // namespace is the page meant for CustomerMasterDetail; the plain name could point
            // elsewhere.
            Add(DestinationMappings.CustomerMasterDetail,                     new PageInfo(typeof(Pages.CustomerMasterDetailPages.CustomersPage)));
            Add(DestinationMappings.CustomersList,                            new PageInfo(typeof(CustomerListPage)));
            Add(DestinationMappings.CylinderDetail,                           new PageInfo(typeof(CylinderDetailPage)));
            Add(DestinationMappings.CylinderGroup,                            new PageInfo(typeof(CylinderGroupPage)));
            // The destination and page names differ here: a quantity inquiry on cylinder groups
            // opens CylindersPage, not CylinderGroupPage, which serves CylinderGroup.
            Add(DestinationMappings.CylinderGroupQuantityInquiry,             new PageInfo(typeof(CylindersPage)));
            Add(DestinationMappings.CylinderInquiry,                          new PageInfo(typeof(MobileCore.UserInterface.Pages.CylinderInquiryPage)));
            Add(DestinationMappings.CylindersList,                            new PageInfo(typeof(CylinderListPage)));
            Add(DestinationMappings.CylinderStagingMaster,                    new PageInfo(typeof(CylinderStagingMasterPage)));
            Add(DestinationMappings.CylinderSummary,                          new PageInfo(typeof(CylinderSummaryPage)));
            Add(DestinationMappings.DataSetsPage,                             new PageInfo(typeof(DataSetsPage)));
            Add(DestinationMappings.QuickOrderScanning,                       new PageInfo(typeof(QuickOrderScanPage)));
            Add(DestinationMappings.EisList,                                  new PageInfo(typeof(EisListPage)));
            Add(DestinationMappings.Eis,                                      new PageInfo(typeof(EisPage)));
            Add(DestinationMappings.Insights,                                 new PageInfo(typeof(InsightsPage)));
            Add(DestinationMappings.InteractionHistory,                       new PageInfo(typeof(InteractionHistoryPage)));
            Add(DestinationMappings.InteractionInquiry,                       new PageInfo(typeof(InteractionInquiryPage)));
            Add(DestinationMappings.InventoryDetail,                          new PageInfo(typeof(InventoryDetailPage)));
            // InventoryHardgoodDetailList opens InventoryLocationListPage, so the hardgood detail
            // list is presented through the location list page.
            Add(DestinationMappings.InventoryHardgoodDetailList,              new PageInfo(typeof(InventoryLocationListPage)));
            Add(DestinationMappings.InventoryOverride,                        new PageInfo(typeof(InventoryOverridePage)));
            Add(DestinationMappings.InventoryPage,                            new PageInfo(typeof(InventoryPage)));
            // InventoryQuantityInquiry opens InventoryListPage; the list page doubles as the
            // quantity inquiry view.
            Add(DestinationMappings.InventoryQuantityInquiry,                 new PageInfo(typeof(InventoryListPage)));
            Add(DestinationMappings.InventoryScanning,                        new PageInfo(typeof(InventoryScanningPage)));
            Add(DestinationMappings.LocationFavoritesList,                    new PageInfo(typeof(LocationFavoritesListPage)));
            Add(DestinationMappings.LocationList,                             new PageInfo(typeof(LocationListPage)));
            // LocationMap opens the truck locations map, so the map shows truck positions under
            // the general location destination.
            Add(DestinationMappings.LocationMap,                              new PageInfo(typeof(TruckLocationsMapPage)));
            Add(DestinationMappings.LoginPage,                                new PageInfo(typeof(LoginPage)));
            // LogPage opens JsonLoggingPage.
            Add(DestinationMappings.LogPage,                                  new PageInfo(typeof(JsonLoggingPage)));
            // MasterDetail resolves to MasterDetailPage; the name matches Xamarin.Forms' own
            // MasterDetailPage, so the imports at the top decide which type is registered.
            Add(DestinationMappings.MasterDetail,                             new PageInfo(typeof(MasterDetailPage)));
            Add(DestinationMappings.MenuPage,                                 new PageInfo(typeof(MenuPage)));
            Add(DestinationMappings.MyContactsPage,                           new PageInfo(typeof(MyContactsPage)));
            Add(DestinationMappings.MyTasks,                                  new PageInfo(typeof(MyTasksPage)));
            Add(DestinationMappings.NoteEntry,                                new PageInfo(typeof(NoteEntryPage)));
            Add(DestinationMappings.Note,                                     new PageInfo(typeof(NotePage)));
            Add(DestinationMappings.NoteTemplate,                             new PageInfo(typeof(NoteTemplatePage)));
            Add(DestinationMappings.OpenOrderDetails,                         new PageInfo(typeof(OpenOrderDetailsPage)));
            Add(DestinationMappings.OpenOrdersPage,                           new PageInfo(typeof(OpenOrdersPage)));
            Add(DestinationMappings.OrderCommentEdit,                         new PageInfo(typeof(OrderCommentEditPage)));
            Add(DestinationMappings.OrderCommentList,                         new PageInfo(typeof(OrderCommentListPage)));
            Add(DestinationMappings.OrderConfirmation,                        new PageInfo(typeof(OrderConfirmationPage)));
            Add(DestinationMappings.OrderHistoryDetail,                       new PageInfo(typeof(OrderHistoryDetailPage)));
            Add(DestinationMappings.OrderHistory,                             new PageInfo(typeof(OrderHistoryPage)));
            Add(DestinationMappings.OrderHistorySummary,                      new PageInfo(typeof(OrderHistorySummaryPage)));
            Add(DestinationMappings.OrderLineItemSearch,                      new PageInfo(typeof(OrderLineItemSearchPage)));
            Add(DestinationMappings.OrderLinePage,                            new PageInfo(typeof(OrderLinePage)));
            Add(DestinationMappings.OrderLineScanning,                        new PageInfo(typeof(OrderLineScanningPage)));
            Add(DestinationMappings.OrderMaster,                              new PageInfo(typeof(OrderMasterPage)));
            Add(DestinationMappings.PermissionsPage,                          new PageInfo(typeof(PermissionsPage)));
            Add(DestinationMappings.PhysicalInventoryCountFileDetail,         new PageInfo(typeof(PhysicalInventoryCountFileDetailPage)));
            Add(DestinationMappings.PhysicalInventoryEntry,                   new PageInfo(typeof(PhysicalInventoryEntryPage)));
            Add(DestinationMappings.PhysicalInventoryHardgoodDetailList,      new PageInfo(typeof(PhysicalInventoryHardgoodDetailListPage)));
            Add(DestinationMappings.PhysicalInventoryInventorySearchList,     new PageInfo(typeof(PhysicalInventoryInventorySearchListPage)));
            Add(DestinationMappings.PhysicalInventoryLocationList,            new PageInfo(typeof(PhysicalInventoryLocationListPage)));
            Add(DestinationMappings.PickupReasonList,                         new PageInfo(typeof(MobileCore.UserInterface.Pages.PickupReasonListPage)));
            Add(DestinationMappings.PrinterList,                              new PageInfo(typeof(PrinterListPage)));
            Add(DestinationMappings.ProspectDetail,                           new PageInfo(typeof(ProspectDetailPage)));
            // ProspectsList opens ProspectsPage; the destination and page names differ.
            Add(DestinationMappings.ProspectsList,                            new PageInfo(typeof(ProspectsPage)));
            Add(DestinationMappings.PurchaseOrderListPage,                    new PageInfo(typeof(MobileCore.UserInterface.Pages.PurchaseOrderListPage)));
            Add(DestinationMappings.RawData,                                  new PageInfo(typeof(RawDataPage)));
            Add(DestinationMappings.RawDataEdit,                              new PageInfo(typeof(RawDataEditPage)));
            Add(DestinationMappings.Registration,                             new PageInfo(typeof(RegistrationPage)));
            Add(DestinationMappings.Salesperson,                              new PageInfo(typeof(SalespersonPage)));
            Add(DestinationMappings.SalespersonList,                          new PageInfo(typeof(SalespersonsListPage)));
            Add(DestinationMappings.Scanning,                                 new PageInfo(typeof(ScanningPage)));
            Add(DestinationMappings.SettingsPage,                             new PageInfo(typeof(SettingsPage)));
            Add(DestinationMappings.ShipViaList,                              new PageInfo(typeof(MobileCore.UserInterface.Pages.ShipViaListPage)));
            // Signature capture has separate destinations for tablet and phone layouts, each a
            // distinct core page; which one is requested is up to the caller.
            Add(DestinationMappings.SignaturePage,                            new PageInfo(typeof(MobileCore.UserInterface.Pages.SignaturePage)));
            Add(DestinationMappings.SignaturePagePhone,                       new PageInfo(typeof(MobileCore.UserInterface.Pages.SignaturePagePhone)));
            Add(DestinationMappings.StatesList,                               new PageInfo(typeof(StatesListPage)));
            Add(DestinationMappings.TagScanningMasterPage,                    new PageInfo(typeof(TagScanningMasterPage)));
            Add(DestinationMappings.TaskEdit,                                 new PageInfo(typeof(TaskEditPage)));
            Add(DestinationMappings.TaskInquiry,                              new PageInfo(typeof(TaskInquiryPage)));
            Add(DestinationMappings.TaskPage,                                 new PageInfo(typeof(TaskPage)));
            Add(DestinationMappings.TaskTemplate,                             new PageInfo(typeof(TaskTemplatePage)));
            Add(DestinationMappings.TaxCodesList,                             new PageInfo(typeof(TaxCodesListPage)));
            Add(DestinationMappings.TerritoriesList,                          new PageInfo(typeof(TerritoriesListPage)));
            Add(DestinationMappings.TransferLocationDetail,                   new PageInfo(typeof(TransferLocationDetailPage)));
            Add(DestinationMappings.TruckBaseStock,                           new PageInfo(typeof(TruckBaseStockPage)));
            Add(DestinationMappings.TruckDetail,                              new PageInfo(typeof(TruckDetailPage)));
            Add(DestinationMappings.TruckInventory,                           new PageInfo(typeof(TruckInventoryPage)));
            Add(DestinationMappings.TruckInventoryItemPage,                   new PageInfo(typeof(TruckInventoryItemPage)));
            Add(DestinationMappings.TrucksList,                               new PageInfo(typeof(TruckListPage)));
            Add(DestinationMappings.TruckOrdersPage,                          new PageInfo(typeof(TruckOrdersPage)));
            Add(DestinationMappings.VendorList,                               new PageInfo(typeof(VendorListPage)));
            // The destination spells Workflow while the page class spells WorkFlow; both names
            // must stay as written to compile.
            Add(DestinationMappings.WorkflowDefinitionStatesListPage,         new PageInfo(typeof(WorkFlowDefinitionStatesListPage)));
            Add(DestinationMappings.WorkflowStates,                           new PageInfo(typeof(WorkflowStatesPage)));
            // Added after the alphabetical run; CustomerInteractionPage opens
            // RecordCustomerInteractionPage.
            Add(DestinationMappings.CustomerInteractionPage,                  new PageInfo(typeof(RecordCustomerInteractionPage)));
    }
}
}
