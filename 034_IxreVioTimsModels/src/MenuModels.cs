/*
 * Defines the menu catalog as three dictionaries: groups keyed by group type, modes keyed by mode
 * type, and sub-modes keyed by sub-mode type. Each group lists the mode types it contains and each
 * mode may list sub-mode types, and those types are the keys for finding the entries in the next
 * dictionary. Group flags decide whether an entry shows on the menu and whether it opens a
 * sub-menu, while group authorizations, mode Authorizations arrays and preset IsAuthorized values
 * carry permission data. The dictionaries are built once by static field initializers, so every
 * caller shares the same instances.
 */
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// The fields are static and not readonly, so any caller can replace a dictionary or change an
    /// entry, and every other caller then sees that change.
    /// </summary>
    public static class MenuModels
    {
        #region Models

        /// <summary>
        /// Seven groups. Only Cylinders and Inventory get an ApplicationGroupAuthorization. None,
        /// Settings and Favorites start with IsAuthorized true and are hidden from the menu, while
        /// Accounts, Cylinders, Inventory and Tasks keep the default false until something sets it.
        /// None and Tasks have no sub-menu. None and Favorites hold empty mode lists, so iterating
        /// their modes yields nothing. Each mode type listed here appears in exactly one group.
        /// </summary>
        public static Dictionary<ApplicationModeGroupType, ApplicationModeGroup> ApplicationModeGroups = new Dictionary<ApplicationModeGroupType, ApplicationModeGroup> {
            {
                ApplicationModeGroupType.None, new ApplicationModeGroup(ApplicationModeGroupType.None, new List<ApplicationModeType>()) {
                    ShowOnMenu = false,
                    HasSubMenu = false,
                    IsAuthorized = true
                }
            },
            {
                ApplicationModeGroupType.Accounts, new ApplicationModeGroup(ApplicationModeGroupType.Accounts, new List<ApplicationModeType> {
                    ApplicationModeType.Contacts,
                    ApplicationModeType.Customers,
                    ApplicationModeType.Prospects,
                    ApplicationModeType.QuickOrder
                }) {
                    // This group has no ApplicationGroupAuthorization: it is authorized through
                    // its modes' own Authorizations.
                    ImageFile = "CustomerWhite.svg"
                }
            },
            {
                ApplicationModeGroupType.Cylinders, new ApplicationModeGroup(ApplicationModeGroupType.Cylinders, new List<ApplicationModeType> {
                    ApplicationModeType.AttachTags,
                    ApplicationModeType.Cylinders,
                    ApplicationModeType.FillCylinders,
                    ApplicationModeType.ReceivingFromVendor,
                    ApplicationModeType.RequalifyCylinders,
                    ApplicationModeType.ShipToVendor,
                    ApplicationModeType.TransferCylinders,
                    ApplicationModeType.TransitionCylinders,
                    ApplicationModeType.VerifyChangeTags
                }) {
                    // Nine modes, the largest group; besides this group authorization, each member
                    // mode carries its own Authorizations entry in ApplicationModes, e.g.
                    // FillCylinders requires Authorizations.FillCylinders.
                    ImageFile = "CylinderWhite.svg",
                    ApplicationGroupAuthorization = ApplicationGroupAuthorization.Cylinder
                }
            },
            {
                ApplicationModeGroupType.Inventory, new ApplicationModeGroup(ApplicationModeGroupType.Inventory, new List<ApplicationModeType> {
                    ApplicationModeType.Inventory,
                    ApplicationModeType.PhysicalInventory,
                    ApplicationModeType.Transfers,
                    ApplicationModeType.Trucks
                }) {
                    // Uses the same image file as the Inventory and PhysicalInventory modes; each
                    // of its four modes also carries its own authorization.
                    ImageFile = "InventoryWhite.svg",
                    ApplicationGroupAuthorization = ApplicationGroupAuthorization.Inventory
                }
            },
            {
                ApplicationModeGroupType.Tasks, new ApplicationModeGroup(ApplicationModeGroupType.Tasks, new List<ApplicationModeType> {
                    ApplicationModeType.Tasks
                }) {
                    // Only Tasks and None clear HasSubMenu; Tasks holds one mode and, like
                    // Accounts, has neither a group authorization nor a preset IsAuthorized.
                    ImageFile = "TaskWhite.svg",
                    HasSubMenu = false
                }
            },
            {
                ApplicationModeGroupType.Settings, new ApplicationModeGroup(ApplicationModeGroupType.Settings, new List<ApplicationModeType> {
                    ApplicationModeType.Settings
                }) {
                    // Hidden and pre-authorized. Its one mode type, Settings, is not among the
                    // keys added to ApplicationModes below, so a lookup there finds no entry.
                    ImageFile = "SettingsWhite.svg",
                    ShowOnMenu = false,
                    IsAuthorized = true
                }
            },
            {
                ApplicationModeGroupType.Favorites, new ApplicationModeGroup(ApplicationModeGroupType.Favorites, new List<ApplicationModeType>()) {
                    ImageFile = "StarWhite.svg",
                    ShowOnMenu = false,
                    IsAuthorized = true
                }
            }
        };

        /// <summary>
        /// Eighteen modes, each with exactly one Authorizations value and an image file. Only
        /// Inventory and Cylinders override ExtendedTitle ("Inventory Inquiry", "Cylinder
        /// Inquiry"); the rest keep it equal to Title. Three modes list sub-modes: AttachTags has
        /// three, and FillCylinders and ReceivingFromVendor have two each; the others leave
        /// ApplicationSubModeTypes null, not empty. Transfers and TransferCylinders share one
        /// image, as do Inventory and PhysicalInventory. Authorization names do not always match
        /// mode names: Prospects uses AddProspects, Transfers uses WarehouseTransfers,
        /// VerifyChangeTags uses VerifyChangeCylinders and Cylinders uses CylinderInquiry.
        /// </summary>
        public static Dictionary<ApplicationModeType, ApplicationMode> ApplicationModes = new Dictionary<ApplicationModeType, ApplicationMode> {
            {
                ApplicationModeType.Customers, new ApplicationMode(ApplicationModeType.Customers) {
                    ImageFile = "CustomerWhite.svg",
                    Authorizations = new [] { Authorizations.Customers }
                }
            },
            {
                ApplicationModeType.Prospects, new ApplicationMode(ApplicationModeType.Prospects) {
                    ImageFile = "ProspectWhite.svg",
                    Authorizations = new [] { Authorizations.AddProspects }
                }
            },
            {
                ApplicationModeType.Contacts, new ApplicationMode(ApplicationModeType.Contacts) {
                    ImageFile = "ContactsWhite.svg",
                    Authorizations = new [] { Authorizations.Contacts }
                }
            },
            {
                ApplicationModeType.Inventory, new ApplicationMode(ApplicationModeType.Inventory) {
                    ExtendedTitle = "Inventory Inquiry",
                    ImageFile = "InventoryWhite.svg",
                    Authorizations = new [] { Authorizations.Inventory }
                }
            },
            {
                ApplicationModeType.Tasks, new ApplicationMode(ApplicationModeType.Tasks) {
                    ImageFile = "TaskWhite.svg",
                    Authorizations = new [] { Authorizations.Tasks }
                }
            },
            {
                ApplicationModeType.QuickOrder, new ApplicationMode(ApplicationModeType.QuickOrder) {
                    ImageFile = "QuickOrderWhite.svg",
                    Authorizations = new [] { Authorizations.QuickOrder }
                }
            },
            {
                ApplicationModeType.Cylinders, new ApplicationMode(ApplicationModeType.Cylinders) {
                    ExtendedTitle = "Cylinder Inquiry",
                    ImageFile = "CylinderWhite.svg",
                    Authorizations = new [] { Authorizations.CylinderInquiry }
                }
            },
            {
                ApplicationModeType.Transfers, new ApplicationMode(ApplicationModeType.Transfers) {
                    ImageFile = "TransferCylindersWhite.svg",
                    Authorizations = new [] { Authorizations.WarehouseTransfers }
                }
            },
            {
                ApplicationModeType.Trucks, new ApplicationMode(ApplicationModeType.Trucks) {
                    ImageFile = "TrucksWhite.svg",
                    Authorizations = new [] { Authorizations.Trucks }
                }
            },
            {
                ApplicationModeType.AttachTags, new ApplicationMode(ApplicationModeType.AttachTags) {
                    ImageFile = "AttachTagsWhite.svg",
                    Authorizations = new [] { Authorizations.AttachTags },
                    ApplicationSubModeTypes = new[] {
                        ApplicationSubModeType.AttachTagsDistributor,
                        ApplicationSubModeType.AttachTagsCustomer,
                        ApplicationSubModeType.AttachTagsVendor
                    }
                }
            },
            {
                ApplicationModeType.VerifyChangeTags, new ApplicationMode(ApplicationModeType.VerifyChangeTags) {
                    ImageFile = "VerifyChangeTagsWhite.svg",
                    Authorizations = new [] { Authorizations.VerifyChangeCylinders }
                }
            },
            {
                ApplicationModeType.FillCylinders, new ApplicationMode(ApplicationModeType.FillCylinders) {
                    ImageFile = "FillCylindersWhite.svg",
                    Authorizations = new [] { Authorizations.FillCylinders },
                    ApplicationSubModeTypes = new[] {
                        ApplicationSubModeType.FillCylindersTagged,
                        ApplicationSubModeType.FillCylindersUntagged
                    }
                }
            },
            {
                ApplicationModeType.TransferCylinders, new ApplicationMode(ApplicationModeType.TransferCylinders) {
                    ImageFile = "TransferCylindersWhite.svg",
                    Authorizations = new [] { Authorizations.TransferCylinders }
                }
            },
            {
                ApplicationModeType.TransitionCylinders, new ApplicationMode(ApplicationModeType.TransitionCylinders) {
                    ImageFile = "TransitionCylindersWhite.svg",
                    Authorizations = new [] { Authorizations.TransitionCylinders }
                }
            },
            {
                ApplicationModeType.RequalifyCylinders, new ApplicationMode(ApplicationModeType.RequalifyCylinders) {
                    ImageFile = "RequalifyCylindersWhite.svg",
                    Authorizations = new [] { Authorizations.RequalifyCylinders }
                }
            },
            {
                ApplicationModeType.ReceivingFromVendor, new ApplicationMode(ApplicationModeType.ReceivingFromVendor) {
                    ImageFile = "ReceiveFromVendorWhite.svg",
                    Authorizations = new [] { Authorizations.ReceiveFromVendor },
                    ApplicationSubModeTypes = new[] {
                        ApplicationSubModeType.ReceivingFromVendorTagged,
                        ApplicationSubModeType.ReceivingFromVendorUntagged
                    }
                }
            },
            {
                ApplicationModeType.ShipToVendor, new ApplicationMode(ApplicationModeType.ShipToVendor) {
                    ImageFile = "ShipToVendorWhite.svg",
                    Authorizations = new [] { Authorizations.ShipToVendor }
                }
            },
            {
                ApplicationModeType.PhysicalInventory, new ApplicationMode(ApplicationModeType.PhysicalInventory) {
                    ImageFile = "InventoryWhite.svg",
                    Authorizations = new [] { Authorizations.PhysicalInventory }
                }
            }
        };

        /// <summary>
        /// Seven sub-modes, exactly the union of the sub-mode arrays above, so every sub-mode type
        /// those modes list has an entry here. Each gets its title from the constructor and only an
        /// image file here; the FillCylinders and ReceivingFromVendor variants share the tagged and
        /// untagged images. The entry order here differs from the AttachTags array (Distributor,
        /// Customer, Vendor), and Dictionary enumeration order is not guaranteed, so that array is
        /// what fixes the order.
        /// </summary>
        public static Dictionary<ApplicationSubModeType, ApplicationSubMode> ApplicationSubModes = new Dictionary<ApplicationSubModeType, ApplicationSubMode> {
            {
                ApplicationSubModeType.AttachTagsCustomer, new ApplicationSubMode(ApplicationSubModeType.AttachTagsCustomer) {
                    ImageFile = "CustomerWhite.svg"
                }
            },
            {
                ApplicationSubModeType.AttachTagsDistributor, new ApplicationSubMode(ApplicationSubModeType.AttachTagsDistributor) {
                    ImageFile = "DistributionWhite.svg"
                }
            },
            {
                ApplicationSubModeType.AttachTagsVendor, new ApplicationSubMode(ApplicationSubModeType.AttachTagsVendor) {
                    ImageFile = "VendorWhite.svg"
                }
            },
            {
                ApplicationSubModeType.ReceivingFromVendorTagged, new ApplicationSubMode(ApplicationSubModeType.ReceivingFromVendorTagged) {
                    ImageFile = "TaggedCylinderWhite.svg"
                }
            },
            {
                ApplicationSubModeType.ReceivingFromVendorUntagged, new ApplicationSubMode(ApplicationSubModeType.ReceivingFromVendorUntagged) {
                    ImageFile = "UntaggedCylinderWhite.svg"
                }
            },
            {
                ApplicationSubModeType.FillCylindersTagged, new ApplicationSubMode(ApplicationSubModeType.FillCylindersTagged) {
                    ImageFile = "TaggedCylinderWhite.svg"
                }
            },
            {
                ApplicationSubModeType.FillCylindersUntagged, new ApplicationSubMode(ApplicationSubModeType.FillCylindersUntagged) {
                    ImageFile = "UntaggedCylinderWhite.svg"
                }
            }
        };

        #endregion
    }
}
