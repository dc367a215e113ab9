/*
 * Builds the app's navigation table by pairing each DestinationMappings value with a PageInfo that
 * names the page type to show for that destination. Every pair is registered through the inherited
 * Add inside the constructor, so a resolver holds its full set of entries as soon as it is
 * constructed and needs no further setup call. Entries carry page types obtained with typeof, not
 * page instances. Most keys point to a page of the same name in IxreVio.Tims.Pages. Some keys
 * share one type, some point to a differently named type, and two are told apart only by an
 * argument array in their PageInfo.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface;
using IxreVio.MobileCore.UserInterface.Contracts.DataContracts;
using IxreVio.Tims.Pages;

namespace IxreVio.Tims
{
    /// <summary>
    /// All this class adds over BaseDestinationResolver is the set of entries registered in its
    /// constructor; it declares no fields or other members of its own.
    /// </summary>
    public class DestinationResolver : BaseDestinationResolver
    {
        /// <summary>
        /// Adding a destination means adding one Add line here with its DestinationMappings key.
        /// The lines mostly run alphabetically by key for reading, but several sit out of that
        /// order, so search the whole list before adding a key.
        /// </summary>
        public DestinationResolver()
        {
            // Unqualified page types such as this one resolve through the using IxreVio.Tims.Pages
            // directive at the top of the file.
            Add(DestinationMappings.AccountsReceivablePage,                       new PageInfo(typeof(AccountsReceivablePage)));
            Add(DestinationMappings.AddComponentPage,                             new PageInfo(typeof(AddComponentPage)));
            Add(DestinationMappings.AddProspectPage,                              new PageInfo(typeof(AddProspectPage)));
            Add(DestinationMappings.AttachTagsDetailPage,                         new PageInfo(typeof(AttachTagsDetailPage)));
            Add(DestinationMappings.AutoPayListPage,                              new PageInfo(typeof(AutoPayListPage)));
            // Pages qualified with MobileCore.UserInterface.Pages come from the shared core
            // library rather than IxreVio.Tims.Pages. The full name selects that type wherever an
            // unqualified name would resolve elsewhere or not at all.
            Add(DestinationMappings.AutoSelectOverridesPage,                      new PageInfo(typeof(MobileCore.UserInterface.Pages.AutoSelectOverridesPage)));
            Add(DestinationMappings.BinLocationListPage,                         new PageInfo(typeof(BinLocationListPage)));
            Add(DestinationMappings.BranchesListPage,                             new PageInfo(typeof(BranchesListPage)));
            Add(DestinationMappings.ContactDetailsPage,                           new PageInfo(typeof(ContactDetailsPage)));
            Add(DestinationMappings.ContactEditPage,                              new PageInfo(typeof(ContactEditPage)));
            Add(DestinationMappings.ContactsPage,                                 new PageInfo(typeof(ContactsPage)));
            Add(DestinationMappings.ContractDetailsPage,                          new PageInfo(typeof(ContractDetailsPage)));
            Add(DestinationMappings.ContractsListPage,                            new PageInfo(typeof(ContractsListPage)));
            // CreditCardPage and CreateCreditCardFromMyAccount on the next line both map to
            // CreditCardPage with no argument array, so their two PageInfo entries are built the
            // same way and this table gives the two destinations no difference.
            Add(DestinationMappings.CreditCardPage,                         new PageInfo(typeof(CreditCardPage)));
            Add(DestinationMappings.CreateCreditCardFromMyAccount,            new PageInfo(typeof(CreditCardPage)));
            Add(DestinationMappings.CustomerDetailPage,                           new PageInfo(typeof(CustomerDetailPage)));
            // Pages.CustomerMasterDetailPages is resolved relative to the enclosing IxreVio.Tims
            // namespace, so this selects
            // IxreVio.Tims.Pages.CustomerMasterDetailPages.CustomersPage. The partial
            // qualification is what picks that nested namespace over the plain IxreVio.Tims.Pages
            // import.
            Add(DestinationMappings.CustomersPage,                     new PageInfo(typeof(Pages.CustomerMasterDetailPages.CustomersPage)));
            Add(DestinationMappings.CustomerListPage,                            new PageInfo(typeof(CustomerListPage)));
            Add(DestinationMappings.CylinderDetailPage,                           new PageInfo(typeof(CylinderDetailPage)));
            Add(DestinationMappings.CylinderGroupPage,                            new PageInfo(typeof(CylinderGroupPage)));
            Add(DestinationMappings.CylindersPage,             new PageInfo(typeof(CylindersPage)));
            Add(DestinationMappings.CylinderInquiryPage,                          new PageInfo(typeof(MobileCore.UserInterface.Pages.CylinderInquiryPage)));
            Add(DestinationMappings.CylinderListPage,                            new PageInfo(typeof(CylinderListPage)));
            // The CylinderStagingPage key opens CylinderStagingMasterPage, a page type whose name
            // differs from its key. Look up the type, not the key, when tracing what this
            // destination shows.
            Add(DestinationMappings.CylinderStagingPage,                    new PageInfo(typeof(CylinderStagingMasterPage)));
            Add(DestinationMappings.CylinderSummaryPage,                          new PageInfo(typeof(CylinderSummaryPage)));
            Add(DestinationMappings.DataSetsPage,                             new PageInfo(typeof(DataSetsPage)));
            // QuickOrderScanPage is also the target of GeneralScanningPage a few lines below.
            // Edits to that page's type therefore reach both destinations.
            Add(DestinationMappings.QuickOrderScanPage,                       new PageInfo(typeof(QuickOrderScanPage)));
            // Lot number scanning (cylinder staging) and quick order scanning share the scanning
            // page; its view model titles itself by the GeneralScanningModel it is given.
            Add(DestinationMappings.GeneralScanningPage,                      new PageInfo(typeof(QuickOrderScanPage)));
            Add(DestinationMappings.EisListPage,                                  new PageInfo(typeof(EisListPage)));
            Add(DestinationMappings.EisPage,                                      new PageInfo(typeof(EisPage)));
            Add(DestinationMappings.InsightsPage,                                 new PageInfo(typeof(InsightsPage)));
            Add(DestinationMappings.InteractionHistoryPage,                       new PageInfo(typeof(InteractionHistoryPage)));
            Add(DestinationMappings.InteractionInquiryPage,                       new PageInfo(typeof(InteractionInquiryPage)));
            Add(DestinationMappings.InventoryDetailPage,                          new PageInfo(typeof(InventoryDetailPage)));
            Add(DestinationMappings.InventoryLocationListPage,              new PageInfo(typeof(InventoryLocationListPage)));
            Add(DestinationMappings.InventoryOverridePage,                        new PageInfo(typeof(InventoryOverridePage)));
            // The CustomerInventoryPage key opens InventoryPage, while InventoryListPage on the
            // next line keeps matching key and type names. Keep the two apart when changing
            // inventory navigation.
            Add(DestinationMappings.CustomerInventoryPage,                            new PageInfo(typeof(InventoryPage)));
            Add(DestinationMappings.InventoryListPage,                 new PageInfo(typeof(InventoryListPage)));
            Add(DestinationMappings.InventoryScanningPage,                        new PageInfo(typeof(InventoryScanningPage)));
            Add(DestinationMappings.LocationFavoritesListPage,                    new PageInfo(typeof(LocationFavoritesListPage)));
            Add(DestinationMappings.LocationListPage,                             new PageInfo(typeof(LocationListPage)));
            // The LocationMapPage key opens TruckLocationsMapPage, not a page named after the key.
            Add(DestinationMappings.LocationMapPage,                              new PageInfo(typeof(TruckLocationsMapPage)));
            Add(DestinationMappings.LoginPage,                                new PageInfo(typeof(LoginPage)));
            // JsonLoggingPage sits after LoginPage rather than in its alphabetical place. Its
            // position carries nothing for this constructor.
            Add(DestinationMappings.JsonLoggingPage,                                  new PageInfo(typeof(JsonLoggingPage)));
            Add(DestinationMappings.MasterDetailPage,                             new PageInfo(typeof(MasterDetailPage)));
            Add(DestinationMappings.MenuPage,                                 new PageInfo(typeof(MenuPage)));
            Add(DestinationMappings.MyContactsPage,                           new PageInfo(typeof(MyContactsPage)));
            Add(DestinationMappings.MyTasksPage,                                  new PageInfo(typeof(MyTasksPage)));
            Add(DestinationMappings.NoteEntryPage,                                new PageInfo(typeof(NoteEntryPage)));
            Add(DestinationMappings.NotePage,                                     new PageInfo(typeof(NotePage)));
            Add(DestinationMappings.NoteTemplatePage,                             new PageInfo(typeof(NoteTemplatePage)));
            Add(DestinationMappings.OpenOrderDetailsPage,                         new PageInfo(typeof(OpenOrderDetailsPage)));
            Add(DestinationMappings.OpenOrdersPage,                           new PageInfo(typeof(OpenOrdersPage)));
            Add(DestinationMappings.OrderCommentEditPage,                         new PageInfo(typeof(OrderCommentEditPage)));
            Add(DestinationMappings.OrderCommentListPage,                         new PageInfo(typeof(OrderCommentListPage)));
            Add(DestinationMappings.OrderConfirmationPage,                        new PageInfo(typeof(OrderConfirmationPage)));
            Add(DestinationMappings.OrderHistoryDetailPage,                       new PageInfo(typeof(OrderHistoryDetailPage)));
            Add(DestinationMappings.OrderHistoryPage,                             new PageInfo(typeof(OrderHistoryPage)));
            Add(DestinationMappings.OrderHistorySummaryPage,                      new PageInfo(typeof(OrderHistorySummaryPage)));
            Add(DestinationMappings.OrderLineItemSearchPage,                      new PageInfo(typeof(OrderLineItemSearchPage)));
            Add(DestinationMappings.OrderLinePage,                            new PageInfo(typeof(OrderLinePage)));
            Add(DestinationMappings.OrderLineScanningPage,                        new PageInfo(typeof(OrderLineScanningPage)));
            // The OrderPage key opens OrderMasterPage. The order line, comment, history and
            // confirmation destinations around it each open their own page types.
            Add(DestinationMappings.OrderPage,                              new PageInfo(typeof(OrderMasterPage)));
            Add(DestinationMappings.PermissionsPage,                          new PageInfo(typeof(PermissionsPage)));
            Add(DestinationMappings.PhysicalInventoryCountFileDetailPage,         new PageInfo(typeof(PhysicalInventoryCountFileDetailPage)));
            Add(DestinationMappings.PhysicalInventoryEntryPage,                   new PageInfo(typeof(PhysicalInventoryEntryPage)));
            Add(DestinationMappings.PhysicalInventoryHardgoodDetailListPage,      new PageInfo(typeof(PhysicalInventoryHardgoodDetailListPage)));
            Add(DestinationMappings.PhysicalInventoryInventorySearchListPage,     new PageInfo(typeof(PhysicalInventoryInventorySearchListPage)));
            Add(DestinationMappings.PhysicalInventoryLocationListPage,            new PageInfo(typeof(PhysicalInventoryLocationListPage)));
            Add(DestinationMappings.PickupReasonListPage,                         new PageInfo(typeof(MobileCore.UserInterface.Pages.PickupReasonListPage)));
            Add(DestinationMappings.PrinterListPage,                              new PageInfo(typeof(PrinterListPage)));
            Add(DestinationMappings.ProspectDetailPage,                           new PageInfo(typeof(ProspectDetailPage)));
            Add(DestinationMappings.ProspectsPage,                            new PageInfo(typeof(ProspectsPage)));
            Add(DestinationMappings.PurchaseOrderListPage,                    new PageInfo(typeof(MobileCore.UserInterface.Pages.PurchaseOrderListPage)));
            Add(DestinationMappings.RawDataPage,                                  new PageInfo(typeof(RawDataPage)));
            Add(DestinationMappings.RawDataEditPage,                              new PageInfo(typeof(RawDataEditPage)));
            Add(DestinationMappings.RegistrationPage,                             new PageInfo(typeof(RegistrationPage)));
            Add(DestinationMappings.SalespersonPage,                              new PageInfo(typeof(SalespersonPage)));
            Add(DestinationMappings.SalespersonsListPage,                          new PageInfo(typeof(SalespersonsListPage)));
            // ScanningPage is a destination and page type of its own, separate from
            // GeneralScanningPage (which opens QuickOrderScanPage) and from the inventory and
            // order line scanning pages above.
            Add(DestinationMappings.ScanningPage,                                 new PageInfo(typeof(ScanningPage)));
            Add(DestinationMappings.SettingsPage,                             new PageInfo(typeof(SettingsPage)));
            Add(DestinationMappings.ShipViaListPage,                              new PageInfo(typeof(MobileCore.UserInterface.Pages.ShipViaListPage)));
            // The signature destination comes as two keys, SignaturePage and SignaturePagePhone,
            // each with its own core page type. Nothing in this table chooses between them, so the
            // caller picks which key to navigate to.
            Add(DestinationMappings.SignaturePage,                            new PageInfo(typeof(MobileCore.UserInterface.Pages.SignaturePage)));
            Add(DestinationMappings.SignaturePagePhone,                       new PageInfo(typeof(MobileCore.UserInterface.Pages.SignaturePagePhone)));
            Add(DestinationMappings.StatesListPage,                               new PageInfo(typeof(StatesListPage)));
            Add(DestinationMappings.TagScanningMasterPage,                    new PageInfo(typeof(TagScanningMasterPage)));
            Add(DestinationMappings.TaskEditPage,                                 new PageInfo(typeof(TaskEditPage)));
            Add(DestinationMappings.TaskInquiryPage,                              new PageInfo(typeof(TaskInquiryPage)));
            Add(DestinationMappings.TaskPage,                                 new PageInfo(typeof(TaskPage)));
            Add(DestinationMappings.TaskTemplatePage,                             new PageInfo(typeof(TaskTemplatePage)));
            Add(DestinationMappings.TaxCodesListPage,                             new PageInfo(typeof(TaxCodesListPage)));
            Add(DestinationMappings.TerritoriesListPage,                          new PageInfo(typeof(TerritoriesListPage)));
            Add(DestinationMappings.TransferLocationDetailPage,                   new PageInfo(typeof(TransferLocationDetailPage)));
            // TruckBaseStock here and TruckInventory two lines down are keys without the Page
            // suffix that their page types carry. Use these exact key names when navigating to
            // them.
            Add(DestinationMappings.TruckBaseStock,                           new PageInfo(typeof(TruckBaseStockPage)));
            Add(DestinationMappings.TruckDetailPage,                              new PageInfo(typeof(TruckDetailPage)));
            Add(DestinationMappings.TruckInventory,                           new PageInfo(typeof(TruckInventoryPage)));
            Add(DestinationMappings.TruckInventoryItemPage,                   new PageInfo(typeof(TruckInventoryItemPage)));
            Add(DestinationMappings.TruckLoadInventoryItemPage,               new PageInfo(typeof(TruckLoadInventoryItemPage)));
            Add(DestinationMappings.TruckLoadInventorySearchPage,             new PageInfo(typeof(TruckLoadInventorySearchPage)));
            // Loading and unloading open the reconcile master page, which holds the load or the
            // unload page as its detail.
            Add(DestinationMappings.TruckLoadPage,                            new PageInfo(typeof(TruckReconcileMasterPage), new object[] { true }));
            // Scanning for both loading and unloading goes through this single key to
            // TruckLoadUnloadScanMasterPage, which carries no flag in its PageInfo.
            Add(DestinationMappings.TruckLoadUnloadScanPage,                  new PageInfo(typeof(TruckLoadUnloadScanMasterPage)));
            Add(DestinationMappings.TruckUnloadInventoryItemPage,             new PageInfo(typeof(TruckUnloadInventoryItemPage)));
            // The false flag pairs with the true flag on TruckLoadPage. These two are the only
            // entries in this constructor that pass an argument array.
            Add(DestinationMappings.TruckUnloadPage,                          new PageInfo(typeof(TruckReconcileMasterPage), new object[] { false }));
            Add(DestinationMappings.TruckListPage,                               new PageInfo(typeof(TruckListPage)));
            Add(DestinationMappings.TruckOrdersPage,                          new PageInfo(typeof(TruckOrdersPage)));
            Add(DestinationMappings.VendorListPage,                               new PageInfo(typeof(VendorListPage)));
            Add(DestinationMappings.WorkFlowDefinitionStatesListPage,         new PageInfo(typeof(WorkFlowDefinitionStatesListPage)));
            Add(DestinationMappings.WorkflowStatesPage,                           new PageInfo(typeof(WorkflowStatesPage)));
            // RecordCustomerInteractionPage sits after the W entries instead of among the R
            // entries. This is another reason to search the whole list for a key before
            // registering it again.
            Add(DestinationMappings.RecordCustomerInteractionPage,                  new PageInfo(typeof(RecordCustomerInteractionPage)));
    }
}
}
