/*
 * Extends the MobileCore local settings with the app's own values. Every member here is a settable
 * property, so whatever one component writes is what the next reader gets.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Settings.Contracts
{
    /// <summary>
    /// The app's stored state: the MobileCore settings plus the session and device values of the app.
    /// </summary>
    public interface ILocalSettings : MobileCore.Interfaces.Settings.ILocalSettings
    {
        AddressType AddressType { get; set; }

        List<ApplicationGroupAuthorization> ApplicationGroupAuthorizations { get; set; }

        ApplicationModeType ApplicationModeType { get; set; }

        ApplicationSubModeType ApplicationSubModeType { get; set; }

        bool AreCustomersLoaded { get; set; }

        List<Authorizations> Authorizations { get; set; }

        FrontCounterSearchType FrontCounterSearchType { get; set; }

        bool IsDeveloperMode { get; set; }

        bool IsJsonLoggingActivated { get; set; }

        bool IsLocationPermissionGranted { get; set; }

        bool IsLocationServicesActivated { get; set; }

        bool IsNewOrderMode { get; set; }

        bool IsUserLevelGeolocationActivated { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so it always holds some value, DateTime.MinValue before
        /// anything else is assigned.
        /// </summary>
        DateTime LastCustomerRefreshTime { get; set; }

        /// <summary>
        /// Has the same Cylinder type as the lastTaggedCylinder argument of
        /// ICylinderManager.FillRetainedValues.
        /// </summary>
        Cylinder LastTaggedCylinder { get; set; }

        /// <summary>
        /// A plain int, so nothing in this interface limits its range.
        /// </summary>
        int PhysicalInventoryPageSize { get; set; }

        Location SessionDefaultLocation { get; set; }
    }
}
