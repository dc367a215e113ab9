using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Enums;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.ViewModels
{
    /// <summary>
    /// View model for list of staged cylinder scans
    /// </summary>
    /// <remarks>List item</remarks>
    public class StagedCylinderScanViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StagedCylinderScanViewModel"/> class
        /// </summary>
        /// <param name="scan">The scan</param>
        public StagedCylinderScanViewModel(IStagedCylinderScan scan)
        {
            Update(scan);
        }

        /// <summary>
        /// Gets the barcode
        /// </summary>
        public string Barcode
        {
            // Most members dereference Scan and Cylinder without a null check, so the scan passed
            // in must carry a cylinder.
            get { return Scan.Barcode.NullTrim(); }
        }

        /// <summary>
        /// Gets a value indicating whether can be saved
        /// </summary>
        public bool CanBeSaved
        {
            get
            {
                // The stored integer Type is read as the enum; whether a scan can be saved depends
                // on its state alone.
                return ((StagedCylinderScanStateType)Scan.Type).CanSave();
            }
        }

        /// <summary>
        /// Gets a value indicating whether can edit volume
        /// </summary>
        public bool CanEditVolume
        {
            get
            {
                return Cylinder.IsVariableVolumeGas || Cylinder.IsVolumeInQuantity;
            }
        }

        /// <summary>
        /// Gets the cylinder
        /// </summary>
        public Cylinder Cylinder
        {
            get { return Scan.Cylinder; }
        }

        /// <summary>
        /// Gets the cylinders
        /// </summary>
        public List<Cylinder> Cylinders
        {
            get { return Scan.Cylinders; }
        }

        /// <summary>
        /// Gets the decimals in volume
        /// </summary>
        public decimal DecimalsInVolume
        {
            get { return Cylinder.DecimalsInVolume; }
        }

        /// <summary>
        /// Gets the display lot number
        /// </summary>
        public string DisplayLotNumber
        {
            get
            {
                // A lot number is shown only for shipped cylinders that are lot tracked; in every
                // other case the text is empty.
                if (ShipOrReturn != ShipOrReturn.Ship || !IsLotTracked)
                {
                    return string.Empty;
                }
                return LotNumber;
            }
        }

        /// <summary>
        /// Gets the extended information
        /// </summary>
        public string ExtendedInformation
        {
            get
            {
                var result = string.Empty;
                // Red tag takes priority over the return-full flag; a cylinder with neither gives
                // an empty string.
                if (Cylinder.IsRedTagged)
                {
                    result = @"Cylinder has been flagged as red tag";
                }
                else
                {
                    switch (Cylinder.ReturnFull)
                    {
                        case ReturnFullType.CustomerRequestsCredit:
                            result = @"Cylinder has been flagged as full (credit request)";
                            break;

                        case ReturnFullType.DriverBorrowed:
                            result = @"Cylinder has been flagged as full (borrowed)";
                            break;

                        case ReturnFullType.Other:
                            result = @"Cylinder has been flagged as full (other)";
                            break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the id
        /// </summary>
        public Guid Id
        {
            get { return Scan.Id; }
        }

        /// <summary>
        /// Gets the index
        /// </summary>
        public int Index
        {
            get { return Scan.Index; }
        }

        /// <summary>
        /// Gets a value indicating whether is error matched
        /// </summary>
        public bool IsErrorMatched
        {
            // A duplicate scan can still be matched, but it is not reported as an error match.
            get { return Scan.IsMatched && (Scan.Type != (int)StagedCylinderScanStateType.DuplicateTagId); }
        }

        /// <summary>
        /// Gets a value indicating whether is lot tracked
        /// </summary>
        public bool IsLotTracked
        {
            get
            {
                return Cylinder.IsLotTracked;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is matched
        /// </summary>
        public bool IsMatched
        {
            get { return Scan.IsMatched; }
        }

        /// <summary>
        /// Gets a value indicating whether is match in progress
        /// </summary>
        public bool IsMatchInProgress
        {
            get { return Scan.IsMatchInProgress; }
        }

        /// <summary>
        /// Gets a value indicating whether is scan mfg serial number
        /// </summary>
        public bool IsScanMfgSerialNumber
        {
            get { return Scan.IsScanMfgSerialNumber; }
        }

        /// <summary>
        /// Gets a value indicating whether is ship
        /// </summary>
        public bool IsShip
        {
            get { return ShipOrReturn == ShipOrReturn.Ship; }
        }

        /// <summary>
        /// Gets or sets the list item tapped command
        /// </summary>
        public RelayCommand<object> ListItemTappedCommand { get; set; }

        /// <summary>
        /// Gets or sets the lot number
        /// </summary>
        public string LotNumber
        {
            get { return Cylinder.GasLotNumber.NullTrim(); }
            set { Cylinder.GasLotNumber = value; }
        }

        /// <summary>
        /// Gets the match type
        /// </summary>
        public string MatchType
        {
            get { return Scan.MatchType; }
        }

        /// <summary>
        /// Gets the part
        /// </summary>
        public string Part
        {
            get { return Cylinder == null ? string.Empty : Cylinder.Part; }
        }

        /// <summary>
        /// Gets a value indicating whether requires acknowledgement
        /// </summary>
        public bool RequiresAcknowledgement
        {
            get { return Cylinder.RequiresAcknowledgement; }
        }

        /// <summary>
        /// Gets or sets the type of the saved state
        /// </summary>
        public StagedCylinderScanStateType SavedStateType { get; set; }

        /// <summary>
        /// Gets or sets the scan
        /// </summary>
        public IStagedCylinderScan Scan { get; set; }

        /// <summary>
        /// Gets or sets the type of the ship or return
        /// </summary>
        public ShipOrReturn ShipOrReturn {
            get
            { return Scan.ShipOrReturn; }
            set
            { Scan.ShipOrReturn = value; }
        }

        /// <summary>
        /// Gets the special factor
        /// </summary>
        public string SpecialFactor
        {
            get
            { return Cylinder.SpecialFactor != 0 ? Cylinder.SpecialFactor.ToString(Cylinder.DecimalsInVolume) : "0"; }
        }

        /// <summary>
        /// Gets or sets the type of the state
        /// </summary>
        public StagedCylinderScanStateType StateType
        {
            get { return (StagedCylinderScanStateType)Scan.Type; }
            set
            {
                // Match type and matched flags are derived from the state, so bindings for them
                // are refreshed along with it.
                Scan.Type = (int)value;
                RaisePropertyChanged(() => MatchType);
                RaisePropertyChanged(() => IsErrorMatched);
                RaisePropertyChanged(() => IsMatched);
            }
        }

        /// <summary>
        /// Gets the supplier
        /// </summary>
        public string Supplier
        {
            get { return Cylinder == null ? string.Empty : Cylinder.Supplier; }
        }

        /// <summary>
        /// Gets the supplier part
        /// </summary>
        public string SupplierPart
        {
            get { return DataFormatter.FormatSupplierPart(Cylinder.Supplier, Cylinder.Part); }
        }

        /// <summary>
        /// Gets the tag id
        /// </summary>
        public string TagId
        {
            get { return Cylinder.Barcode; }
        }

        /// <summary>
        /// Gets or sets the volume
        /// </summary>
        public string Volume
        {
            get
            { return Cylinder.CylinderVolume != 0 ? Cylinder.CylinderVolume.ToString(Cylinder.DecimalsInVolume) : "0"; }
            set
            {
                // Text equal to the current display value, ignoring case and surrounding spaces,
                // is not parsed again. This avoids rounding churn and extra notifications while
                // the user types.
                if (!Volume.StringsNullTrimMatchIgnoreCase(value))
                {
                    // The value is parsed to the cylinder's number of volume decimals, which the
                    // shared code stores as a decimal, so it is converted to int here.
                    Cylinder.CylinderVolume = value.ToDecimal(Convert.ToInt32(Cylinder.DecimalsInVolume));
                    RaisePropertyChanged(() => Volume);
                }
            }
        }

        /// <summary>
        /// Updates the scan
        /// </summary>
        public void Update(IStagedCylinderScan scan)
        {
            Scan = scan;
        }
    }
}
