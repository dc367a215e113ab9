/*
 * Key-value storage for application data. Entries are keyed by a string or by
 * ApplicationDataAccessKeyType, and typed selectors read back printers, reasons, overrides and
 * location results.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Location;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.MobileCore.Models.ZebraPrinting;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Interfaces.Sqlite
{
    public interface IApplicationDataAccess
    {
        /// <summary>
        /// Returns a string key that fits the string-keyed Insert and Select overloads.
        /// </summary>
        string BuildUserConfigKey(string username);

        void Delete(ApplicationDataAccessKeyType key);

        void DeleteAll();

        void DeleteAllBySecondaryId(string secondaryId);

        void Insert<TValue>(string key, TValue value);

        void Insert(string key, string value);

        /// <summary>
        /// Accepts both a string key and an enum key type for one entry.
        /// </summary>
        void Insert(string key, ApplicationDataAccessKeyType applicationDataAccessKeyType, string value);

        void Insert<TValue>(ApplicationDataAccessKeyType key, TValue value);

        void InsertLocationResult(LocationResult locationResult);

        /// <summary>
        /// The class and new() constraints require a reference type with a parameterless
        /// constructor.
        /// </summary>
        TValue Select<TValue>(string key) where TValue : class, new();

        TValue Select<TValue>(ApplicationDataAccessKeyType key) where TValue : class, new();

        List<ApplicationDataEntity> SelectAllEntities();

        List<AutoSelectOverride> SelectAutoSelectOverrides();

        /// <summary>
        /// The secondary-id read counterpart of DeleteAllBySecondaryId.
        /// </summary>
        List<TValue> SelectBySecondaryId<TValue>(string secondaryId) where TValue : class, new();

        LocationResult SelectLocationResult();

        List<PrinterModel> SelectMobilePrinters();

        List<PickupReason> SelectPickupReasons();

        List<ShipVia> SelectShipVias();

        /// <summary>
        /// Uses the fully qualified Printer type from the PickingTicket models, separate from
        /// PrinterModel above.
        /// </summary>
        List<IxreVio.MobileCore.Models.PickingTicket.Printer> SelectTimsPrinters();
    }
}
