using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.Models
{
    public static class CoreConstants
    {
        #region Reference Fields
        
        public const double LOCATION_ACCURACY_METERS = 15;

        /// <summary>
        /// Global switch read by every length property below; changing it changes all of them at
        /// once, for the whole app.
        /// </summary>
        public static bool AreFieldsExpanded { get; set; }

        /// <summary>
        /// 3
        /// </summary>
        public static int BranchLength => AreFieldsExpanded ? 6 : 3;

        /// <summary>
        /// 3
        /// </summary>
        public static int? BranchLengthNullable => BranchLength;

        /// <summary>
        /// The blank character.
        /// </summary>
        public const char BLANK_CHAR = ' ';

        /// <summary>
        /// The email delimiter character.
        /// </summary>
        public const char EMAIL_DELIMITER_CHAR = ',';

        /// <summary>
        /// The zero character.
        /// </summary>
        public const char ZERO_CHAR = '0';

        /// <summary>
        /// 8
        /// </summary>
        public static int CheckNumberLength => AreFieldsExpanded ? 10 : 8;

        /// <summary>
        /// 8
        /// </summary>
        public static int? CheckNumberLengthNullable => CheckNumberLength;

        /// <summary>
        /// 7
        /// </summary>
        public const int CREDIT_CARD_AUTH_EXPIRED_DAYS = 7;

        /// <summary>
        /// 5
        /// </summary>
        public static int CustomerCodeLength => AreFieldsExpanded ? 10 : 5;

        /// <summary>
        /// 5
        /// </summary>
        public static int? CustomerCodeLengthNullable => CustomerCodeLength;

        /// <summary>
        /// 0
        /// </summary>
        public static char? CustomerPadLeftCharacter => AreFieldsExpanded ? null : (char?) '0';

        /// <summary>
        /// Gets the date picker default date.
        /// </summary>
        /// <value>
        /// The date picker default date.
        /// </value>
        public static DateTime DatePickerDefaultDate => new DateTime(1900, 1, 1);

        /// <summary>
        /// 40
        /// </summary>
        public const int DeleteWidth = 40;

        /// <summary>
        /// 8
        /// </summary>
        public static int DocumentNumberLength => AreFieldsExpanded ? 10 : 8;

        /// <summary>
        /// 8
        /// </summary>
        public static int? DocumentNumberLengthNullable => DocumentNumberLength;

        /// <summary>
        /// The order header comment tie line identifier
        /// </summary>
        public const string ORDER_HEADER_COMMENT_TIE_LINE = "000";

        /// <summary>
        /// The minimum item lengths.
        /// </summary>
        public static int MIN_ITEM_LENGTH = 3;

        /// <summary>
        /// 120
        /// </summary>
        public const int HeaderEntryWidth = 120;

        /// <summary>
        /// 8
        /// </summary>
        public static int InvoiceNumberLength => AreFieldsExpanded ? 10 : 8;

        /// <summary>
        /// 8
        /// </summary>
        public static int? InvoiceNumberLengthNullable => InvoiceNumberLength;

        /// <summary>
        /// 3
        /// </summary>
        public static int LocationLength => AreFieldsExpanded ? 6 : 3;

        /// <summary>
        /// 3
        /// </summary>
        public static int? LocationLengthNullable => LocationLength;

        /// <summary>
        /// 22
        /// </summary>
        public const int RELEASE_NUMBER_LENGTH = 22;
        
        /// <summary>
        /// 25
        /// </summary>
        public static int LotNumberLength => 25;

        /// <summary>
        /// 3
        /// </summary>
        public static int ManufacturersCodeLength => 3;

        /// <summary>
        /// 24
        /// </summary>
        public static int ManufacturersSerialNumberLength => 24;

        /// <summary>
        /// 25
        /// </summary>
        public static int MfgPartNumberLength => AreFieldsExpanded ? 50 : 25;

        /// <summary>
        /// 25
        /// </summary>
        public static int? MfgPartNumberLengthNullable => MfgPartNumberLength;

        /// <summary>
        /// 8
        /// </summary>
        public static int OrderNumberLength => AreFieldsExpanded ? 10 : 8;

        /// <summary>
        /// 8
        /// </summary>
        public static int? OrderNumberLengthNullable => OrderNumberLength;

        /// <summary>
        /// 25
        /// </summary>
        public static int PartNumberLength => AreFieldsExpanded ? 50 : 25;

        /// <summary>
        /// 25
        /// </summary>
        public static int? PartNumberLengthNullable => PartNumberLength;

        /// <summary>
        /// 26
        /// </summary>
        private static char? mPrintingBlankCharacterPlaceHolder;
        public static char PrintingBlankCharacterPlaceHolder
        {
            get
            {
                if (!mPrintingBlankCharacterPlaceHolder.HasValue)
                {
                    // Created on first read and then cached; always the same character, code 26.
                    mPrintingBlankCharacterPlaceHolder = Convert.ToChar(26);
                }
                return mPrintingBlankCharacterPlaceHolder.Value;
            }
        }

        /// <summary>
        /// 22
        /// </summary>
        public static int PurchaseOrderNumberLength => AreFieldsExpanded ? 35 : RELEASE_NUMBER_LENGTH;

        /// <summary>
        /// 22
        /// </summary>
        public static int? PurchaseOrderNumberLengthNullable => PurchaseOrderNumberLength;

        /// <summary>
        /// 22
        /// </summary>
        public static int? ReleaseNumberLengthNullable => RELEASE_NUMBER_LENGTH;

        /// <summary>
        /// 8
        /// </summary>
        public const int RENTAL_NUMBER_LENGTH = 8;

        /// <summary>
        /// The request indicator.
        /// </summary>
        public static string UriRequestIndicator = ";REQ";

        /// <summary>
        /// 3
        /// </summary>
        public static int SalespersonLength => AreFieldsExpanded ? 6 : 3;

        /// <summary>
        /// 3
        /// </summary>
        public static int? SalespersonLengthNullable => SalespersonLength;

        /// <summary>
        /// 2
        /// </summary>
        public const int SEQUENCE_NUMBER_LENGTH = 2;

        /// <summary>
        /// 30
        /// </summary>
        public const int SERIAL_LOT_NUMBER_LENGTH = 30;

        /// <summary>
        /// 80
        /// </summary>
        public const int SubItemEntryWidth = 80;

        /// <summary>
        /// 3
        /// </summary>
        public const int SUPPLIER_LENGTH = 3;

        /// <summary>
        /// 24
        /// </summary>
        public static int TagIdLength => 24;

        /// <summary>
        /// 3
        /// </summary>
        public static int TerritoryLength => AreFieldsExpanded ? 6 : 3;

        /// <summary>
        /// 3
        /// </summary>
        public static int? TerritoryLengthNullable => TerritoryLength;

        /// <summary>
        /// The max length of tag id.
        /// </summary>
        public static int MAX_TAG_ID_LENGTH = 24;

        /// <summary>
        /// 4
        /// </summary>
        public static int VendorLength => AreFieldsExpanded ? 10 : 4;

        /// <summary>
        /// 4
        /// </summary>
        public static int? VendorLengthNullable => VendorLength;
        #endregion

        #region Reference Constants

        /// <summary>
        /// The bulk gas p/o for
        /// </summary>
        public const string BULK_GAS_PO_FOR = "Bulk Gas P/O for: ";

        /// <summary>
        /// The cancel normal case
        /// </summary>
        public const string CANCEL_NORMAL_CASE = "Cancel";

        /// <summary>
        /// The commit button title
        /// </summary>
        public const string COMMIT_BUTTON = "COMMIT";

        /// <summary>
        /// The complete button
        /// </summary>
        public const string COMPLETE_BUTTON = "COMPLETE";

        /// <summary>
        /// The update normal case
        /// </summary>
        public const string UPDATE_BUTTON = "UPDATE";
        #endregion

        #region Shared Constants

        /// <summary>
        /// Gets the allowed search length.
        /// </summary>
        /// <param name="searchType">Type of the search.</param>
        /// <returns>Int.</returns>
        public static int AllowedSearchLength(SearchType searchType)
        {
            var allowedSearchLength = 3;

            // Without expanded fields the default of 3 applies to every search type.
            if (AreFieldsExpanded)
            {
                // Search types not listed keep the default of 3 even when fields are expanded.
                switch (searchType)
                {
                    case SearchType.Prospect:
                    case SearchType.Customer:
                    case SearchType.Vendor:
                        allowedSearchLength = 1;
                        break;
                    case SearchType.Inventory:
                        allowedSearchLength = 2;
                        break;
                }
            }

            return allowedSearchLength;
        }

        /// <summary>
        /// The add button
        /// </summary>
        public const string ADD_BUTTON = "ADD";

        /// <summary>
        /// The adjust button
        /// </summary>
        public const string ADJUST_BUTTON = "ADJUST";

        /// <summary>
        /// The cancel button
        /// </summary>
        public const string CANCEL_BUTTON = "CANCEL";

        /// <summary>
        /// The cancel popup message.
        /// </summary>
        public const string CANCEL_POPUP_MESSAGE = "Cancel and lose any changes?";

        /// <summary>
        /// The cylinder search bar placeholder texts
        /// </summary>
        public static readonly Dictionary<CylinderSearchModeType, string> CylinderSearchBarPlaceholderTexts =
            new Dictionary<CylinderSearchModeType, string>
            {
                {CylinderSearchModeType.MfgSerialNumber, "Enter MFG serial #"},
                {CylinderSearchModeType.TagId, "Enter tag ID"}
            };

        /// <summary>
        /// The cylinder search mode text
        /// </summary>
        public static readonly Dictionary<CylinderSearchModeType, string> CylinderSearchModeText =
            new Dictionary<CylinderSearchModeType, string>
            {
                {CylinderSearchModeType.TagId, CylinderSearchModeType.TagId.ToDescription()},
                {CylinderSearchModeType.MfgSerialNumber, CylinderSearchModeType.MfgSerialNumber.ToDescription()}
            };
        
        /// <summary>
        /// CHANGE
        /// </summary>
        public const string CHANGE_BUTTON = "CHANGE";

        /// <summary>
        /// The choose button
        /// </summary>
        public const string CHOOSE_BUTTON = "CHOOSE";

        /// <summary>
        /// The clear button
        /// </summary>
        public const string CLEAR_BUTTON = "CLEAR";

        /// <summary>
        /// The continue button
        /// </summary>
        public const string CONTINUE_BUTTON = "CONTINUE";

        /// <summary>
        /// The create button
        /// </summary>
        public const string CREATE_BUTTON = "CREATE";

        /// <summary>
        /// The delete button
        /// </summary>
        public const string DELETE_BUTTON = "DELETE";

        /// <summary>
        /// The depart button
        /// </summary>
        public const string DEPART_BUTTON = "DEPART";

        /// <summary>
        /// The all others text
        /// </summary>
        public const string ALL_OTHERS = "ALL OTHERS";

        /// <summary>
        /// The missing pickup reason code
        /// </summary>
        public const string MISSING_PICKUP_REASON_CODE = "Missing pickup reason code";

        /// <summary>
        /// The optional pickup reason code
        /// </summary>
        public const string OPTIONAL_PICKUP_REASON_CODE = "Pickup reason code optional";

        /// <summary>
        /// The invalid date text
        /// </summary>
        public const string INVALID_DATE = "Invalid date";

        /// <summary>
        /// The app data access user config suffix
        /// </summary>
        public const string APP_DATA_ACCESS_USER_CONFIG = "_config!";

        /// <summary>
        /// The cash customer class
        /// </summary>
        public const string CASH_CUSTOMER_CLASS = "C";

        /// <summary>
        /// The current tax code app settings key
        /// </summary>
        public const string CURRENT_TAX_CODE_KEY = "CurrentTaxCode";

        /// <summary>
        /// The default tims relay command name
        /// </summary>
        public const string DEFAULT_TIMS_RELAY_COMMAND_NAME = "DefaultTimsRelayCommandName";

        /// <summary>
        /// The favorites text
        /// </summary>
        public const string FAVORITES = "FAVORITES";

        /// <summary>
        /// The forced invalid quantity moniker
        /// </summary>
        public const string FORCED_INVALID_QTY = "BAD QUANTITY";

        /// <summary>
        /// The item selected action
        /// </summary>
        public const string ITEM_SELECTED_ACTION = "ItemSelectedAction";

        /// <summary>
        /// The log out button
        /// </summary>
        public const string LOGOUT_BUTTON = "LOG OUT";

        /// <summary>
        /// The lot number label
        /// </summary>
        public const string LOT_NUMBER = "Lot #";

        /// <summary>
        /// The no available list view items text
        /// </summary>
        public const string NO_AVAILABLE_LIST_VIEW_ITEMS = "No results";

        /// <summary>
        /// The no button
        /// </summary>
        public const string NO_BUTTON = "NO";

        /// <summary>
        /// The print button
        /// </summary>
        public const string PRINT_BUTTON = "PRINT";

        /// <summary>
        /// The reset button
        /// </summary>
        public const string RESET_BUTTON = "RESET";

        /// <summary>
        /// The resume button
        /// </summary>
        public const string RESUME_BUTTON = "RESUME";

        /// <summary>
        /// The save button
        /// </summary>
        public const string SAVE_BUTTON = "SAVE";

        /// <summary>
        /// The serial number label
        /// </summary>
        public const string SERIAL_NUMBER = "Serial #";

        /// <summary>
        /// The tag id label
        /// </summary>
        public const string TAG_ID = "Tag ID";

        /// <summary>
        /// The searching tims phrase
        /// </summary>
        public const string SEARCHING_TIMS = "Searching TIMS...";

        /// <summary>
        /// The updating delivery charge failure title
        /// </summary>
        public const string UPDATING_DELIVERY_CHARGE_FAILURE_TITLE = "Delivery Charge Update Failure";

        /// <summary>
        /// The shipvia not defined text
        /// </summary>
        public const string SHIPVIA_NOT_DEFINED_TEXT = "Invalid - FR option not defined";

        /// <summary>
        /// 0.0
        /// </summary>
        public const double ZERO_OPACITY = 0;

        /// <summary>
        /// 1.0
        /// </summary>
        public const double FULL_OPACITY = 1;

        /// <summary>
        /// The yes button.
        /// </summary>
        public const string YES_BUTTON = "YES";

        /// <summary>
        /// The last synced text
        /// </summary>
        public const string LAST_SYNCED_TEXT = "Last synced";

        public const string SYNCING_TEXT = "Syncing";

        /// <summary>
        /// The ship via warning title
        /// </summary>
        public const string SHIPVIA_WARNING_TITLE = "Ship Via";

        /// <summary>
        /// The unit of measure acronym
        /// </summary>
        public const string UNIT_OF_MEASURE_ACRONYM = "UOM";

        /// <summary>
        /// The alarm clock sound
        /// </summary>
        public const string ALARM_CLOCK_SOUND = "AnnoyingAlarmClock.mp3";

        /// <summary>
        /// EA (1)
        /// </summary>
        public const string UNIT_OF_MEASURE_EACH_ONE = "EA (1)";

        /// <summary>
        /// The ship via warning message
        /// </summary>
        public const string SHIPVIA_WARNING_MESSAGE = "Selected ship via is not defined.\n\nDo you want to continue?";
        /// <summary>
        /// The update delivery charge failure message format
        /// </summary>
        public const string UPDATING_DELIVERY_CHARGE_FAILURE_MESSAGE = "Delivery charge update failed: {0}\r\n\r\nDelivery charge entry will be reset.";

        /// <summary>
        /// The updating delivery charge phrase
        /// </summary>
        public const string UPDATING_DELIVERY_CHARGE = "Updating delivery charge...";

        /// <summary>
        /// The updating ship via failure title
        /// </summary>
        public const string UPDATING_SHIP_VIA_FAILURE_TITLE = "Ship Via Update Failure";

        /// <summary>
        /// The update ship via failure message format
        /// </summary>
        public const string UPDATING_SHIP_VIA_FAILURE_MESSAGE = "Ship Via update failed: {0}\r\n\r\nShip Via will be reset.";

        /// <summary>
        /// The updating ship via phrase
        /// </summary>
        public const string UPDATING_SHIP_VIA = "Updating ship via...";

        /// <summary>
        /// DISCARD
        /// </summary>
        public const string DISCARD_BUTTON = "DISCARD";

        /// <summary>
        /// Discard scan
        /// </summary>
        public const string DISCARD_SCAN = "Discard scan";

        public const string DONE_BUTTON = "DONE";

        /// <summary>
        /// Item
        /// </summary>
        public const string PAYMENT_ITEM = "Item";

        /// <summary>
        /// Null Entry is Not Permitted
        /// </summary>
        public const string NULL_VALUE_VALIDATION_MESSAGE = "Value cannot be null";

        /// <summary>
        /// The initial value can not be interpreted
        /// </summary>
        public const string UNINTERPRETABLE_VALUE_VALIDATION_MESSAGE = "Value cannot be interpreted";

        /// <summary>
        /// The okay button
        /// </summary>
        /// <value>
        /// The okay button.
        /// </value>
        public const string OKAY_BUTTON = "OK";

        /// <summary><em>Unknown:</em></summary>
        public const string UNKNOWN_BARCODE = "888888";

        /// <summary>
        /// The warehouse customer class
        /// </summary>
        public const string WAREHOUSE_CUSTOMER_CLASS = "W";
        #endregion

        #region .net Specific

        /// <summary>
        /// Ship Or Return Bindings
        /// </summary>
        public static readonly Dictionary<ShipOrReturn, string> ShipReturnBindings =
            new Dictionary<ShipOrReturn, string>
            {
                {ShipOrReturn.Return, "Returns"},
                {ShipOrReturn.Ship, "Ships"}
            };

        /// <summary>
        /// Ship Or Return Bindings
        /// 
        /// </summary>
        /// <value>
        /// The section headers.
        /// </value>
        public static readonly Dictionary<ShipOrReturn, string> ShipReturnSectionHeaders =
            new Dictionary<ShipOrReturn, string>
            {
                {ShipOrReturn.Return, "RETURNS"},
                {ShipOrReturn.Ship, "SHIPS"}
            };

        /// <summary>
        /// The refresh button
        /// </summary>
        public const string REFRESH_BUTTON = "REFRESH";

        /// <summary>
        /// The retry button
        /// </summary>
        public const string RETRY_BUTTON = "RETRY";

        /// <summary>
        /// The Line Items  Section Header
        /// PostcommitHeaderLineItemsSectionHeader
        /// </summary>
        public static readonly Dictionary<ShipOrReturn, string> SectionHeaders =
            new Dictionary<ShipOrReturn, string>
            {
                {ShipOrReturn.Return, "RETURN QTY"},
                {ShipOrReturn.Ship, "ORDER QTY"},
                {ShipOrReturn.Backorder, "SHIP QTY"}
            };

        /// <summary>
        /// The Line Items  Section Header
        /// PostcommitHeaderLineItemsSectionHeader
        /// </summary>
        public static readonly Dictionary<ShipOrReturn, string> TransferSectionHeaders =
            new Dictionary<ShipOrReturn, string>
            {
                {ShipOrReturn.Return, "RETURN QTY"},
                {ShipOrReturn.Ship, "TRANSFER QTY"},
                {ShipOrReturn.Backorder, "SHIP QTY"}
            };

        /// <summary>
        ///     The registration product name
        /// </summary>
        public const string REGISTRATION_PRODUCT_NAME = "TimsMobile";

        /// <summary>
        ///     The registration product name
        /// </summary>
        public const string TIA_REGISTRATION_PRODUCT_NAME = "TimsAssistant";

        /// <summary>
        ///     The registration product name
        /// </summary>
        public const string TED_REGISTRATION_PRODUCT_NAME = "MedicalDelivery";
        #endregion

        #region Custom .net

        /// <summary>
        /// The application location permission not granted message
        /// </summary>
        public const string APPLICATION_LOCATION_PERMISSION_NOT_GRANTED_MESSAGE
            = "Application location services are not granted.";

        /// <summary>
        /// The symbol for the eye "show" password button (\uF06E)
        /// </summary>
        public const string EYE_ICON = "\uF06E";

        /// <summary>
        /// The symbol for the eye "hide" password button (\uF070)
        /// </summary>
        public const string EYE_SLASH_ICON = "\uF070";

        /// <summary>
        /// The device location not enabled
        /// </summary>
        public const string DEVICE_LOCATION_NOT_ENABLED = "Device location services are not enabled.";

        /// <summary>
        /// The internet connection failed
        /// </summary>
        public const string REACH_TIMS = "Unable to connect to the network. Please connect to a wireless network and try again.";
        #endregion
         
    }
}
