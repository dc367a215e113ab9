/*
 * Presents a Cylinder model to the UI. Most properties pass straight through to the wrapped
 * cylinder. Others format dates, ownership, volume, workflow state and the truck number into
 * display strings. ResetCylinder swaps in a different cylinder and keeps a JSON snapshot of it.
 * SetItem copies an inventory item's supplier, part, location and gas attributes onto the current
 * cylinder. Instances sort by the base comparison and then by barcode, and IsNewItem reports
 * whether a supplier, part and location triple differs from the cylinder's current one.
 */
using System;
using System.ComponentModel;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using Newtonsoft.Json;

namespace IxreVio.Tims.ViewModels
{
    public class CylinderViewModel : BaseViewModel
    {
        public CylinderViewModel(Cylinder cylinder)
        {
            // Every setter below writes to this stored cylinder rather than keeping its own copy
            // of the value.
            mCylinder = cylinder;
        }

        public string Barcode => mCylinder.Barcode;

        public string CustomerCode
        {
            get
            {
                // The getter trims through NullTrim, but the setter stores the raw value and
                // mirrors it into OwningCustomerCode. After a set, both codes hold the same
                // untrimmed text.
                return mCylinder.CustomerCode.NullTrim();
            }
            set
            {
                mCylinder.CustomerCode = value;
                mCylinder.OwningCustomerCode = mCylinder.CustomerCode;
            }
        }

        public Cylinder Cylinder => mCylinder;

        /// <summary>
        /// Read from the wrapped cylinder on every access; the two IsCylinderAt flags below compare
        /// this same status.
        /// </summary>
        public CylinderStatusType CylinderStatus => Cylinder.CylinderStatus;

        public CylinderState CylinderTaggingState
        {
            get
            {
                return mCylinder.CylinderState;
            }
            set
            {
                mCylinder.CylinderState = value;
            }
        }

        public decimal CylinderVolume
        {
            get
            {
                return mCylinder.CylinderVolume;
            }
            set
            {
                mCylinder.CylinderVolume = value;
            }
        }

        public decimal DecimalsInVolume => mCylinder.DecimalsInVolume;

        public string Description
        {
            get
            {
                return mCylinder.ItemDescription;
            }
            set
            {
                mCylinder.ItemDescription = value;
            }
        }

        public string DotNumber
        {
            get
            {
                return mCylinder.DotNumber;
            }
            set
            {
                mCylinder.DotNumber = value;
            }
        }

        public string GasLotNumber
        {
            get
            {
                return mCylinder.GasLotNumber;
            }
            set
            {
                mCylinder.GasLotNumber = value;
            }
        }

        public bool IsCylinderAtCustomerSite => Cylinder.CylinderStatus == CylinderStatusType.CustomerSite;

        public bool IsCylinderAtVendorSite => Cylinder.CylinderStatus == CylinderStatusType.AtVendor;

        public bool IsExchange
        {
            get
            {
                return Cylinder.IsExchange;
            }
            set
            {
                Cylinder.IsExchange = value;
            }
        }

        public bool IsLotTracked
        {
            get
            {
                return mCylinder.IsLotTracked;
            }
            set
            {
                mCylinder.IsLotTracked = value;
            }
        }

        public bool IsPlus
        {
            get
            {
                return Cylinder.IsPlus;
            }
            set
            {
                Cylinder.IsPlus = value;
            }
        }

        public bool IsShelfLifeRequired => mCylinder.IsShelfLifeRequired;

        public bool IsStar
        {
            get
            {
                return Cylinder.IsStar;
            }
            set
            {
                Cylinder.IsStar = value;
            }
        }

        public bool IsVariableVolumeGas
        {
            get
            {
                return mCylinder.IsVariableVolumeGas;
            }
            set
            {
                mCylinder.IsVariableVolumeGas = value;
            }
        }

        public bool IsVolumeRequired
        {
            get
            {
                return mCylinder.IsVolumeRequired;
            }
            set
            {
                mCylinder.IsVolumeRequired = value;
            }
        }

        public string LastFilledVendorNumber => Cylinder.LastFilledByVendorNumber;

        public string Location
        {
            get
            {
                return mCylinder.Location;
            }
            set
            {
                mCylinder.Location = value;
            }
        }

        public Guid? LockId
        {
            get
            {
                return mCylinder.LockId;
            }
            set
            {
                mCylinder.LockId = value;
            }
        }

        public string LotNumberExpirationDate
        {
            get
            {
                // Empty unless the cylinder is lot tracked and has an expiration date. The date
                // uses the current culture's short date pattern.
                return (Cylinder.IsLotTracked && Cylinder.LotExpirationDate != null)
                    ? Cylinder.LotExpirationDate.Value.ToString("d")
                    : string.Empty;
            }
        }

        public string ManufacturerCode
        {
            get
            {
                return mCylinder.ManufacturerCode.NullTrim();
            }
            set
            {
                // Trims on both read and write, so a manufacturer code set through this property
                // is stored without surrounding spaces.
                mCylinder.ManufacturerCode = value.NullTrim();
            }
        }

        public string ManufacturersDate
        {
            get
            {
                // Month and year with no zero padding: March 2015 gives "3/2015". Empty when no
                // date is set.
                return (Cylinder.OriginalManufactureDate != null)
                    ? $"{Cylinder.OriginalManufactureDate.Value.Month}/{Cylinder.OriginalManufactureDate.Value.Year}"
                    : string.Empty;
            }
        }

        public string ManufacturerSerialNumber
        {
            get
            {
                return mCylinder.ManufacturerSerialNumber.NullTrim();
            }
            set
            {
                mCylinder.ManufacturerSerialNumber = value.NullTrim();
            }
        }

        public string NewTagId
        {
            get
            {
                // Outside the Requesting state the barcode is returned. The stored NewTagId is
                // shown only while requesting, even though the setter always writes NewTagId.
                return (mCylinder.CylinderState != CylinderState.Requesting)
                    ? mCylinder.Barcode
                    : mCylinder.NewTagId;
            }
            set
            {
                mCylinder.NewTagId = value;
            }
        }

        public string OwnerName => DataFormatter.FormatName(mCylinder.OwnerFirstName, mCylinder.OwnerLastName);

        public string Ownership
        {
            get
            {
                // Ownership types not handled below fall through and yield an empty string.
                var ownership = string.Empty;

                switch (Cylinder.OwnershipType)
                {
                    case CylinderOwnershipTypes.ExchangeOwned:
                        ownership = "Exchange";
                        break;
                    case CylinderOwnershipTypes.DistributorOwned:
                        ownership = "Distributor";
                        break;
                    case CylinderOwnershipTypes.CustomerOwned:
                        // Customer ownership gives three lines: the label, the owning customer
                        // code, and the formatted owner name.
                        ownership = "Customer" + Environment.NewLine + Cylinder.OwningCustomerCode.NullTrim() + Environment.NewLine + DataFormatter.FormatName(Cylinder.OwnerFirstName.NullTrim(), Cylinder.OwnerLastName.NullTrim());
                        break;
                    case CylinderOwnershipTypes.VendorOwned:
                        // Prefers OwningVendorNumber and falls back to VendorNumber when it is
                        // null, empty or whitespace.
                        var vendorNumber = (String.IsNullOrWhiteSpace(Cylinder.OwningVendorNumber) == false) ? Cylinder.OwningVendorNumber.NullTrim() : Cylinder.VendorNumber.NullTrim();

                        ownership = "Vendor" + Environment.NewLine + vendorNumber + Environment.NewLine + DataFormatter.FormatName(Cylinder.OwnerFirstName.NullTrim(), Cylinder.OwnerLastName.NullTrim());
                        break;
                }

                return (ownership);
            }
        }

        public CylinderOwnershipTypes OwnershipType
        {
            get
            {
                return mCylinder.OwnershipType;
            }
            set
            {
                mCylinder.OwnershipType = value;
            }
        }

        public string Part
        {
            get
            {
                return mCylinder.Part;
            }
            set
            {
                mCylinder.Part = value;
            }
        }

        public string RetestDate
        {
            get
            {
                // Empty when no retest date is set; otherwise formatted with the culture's short
                // date pattern.
                return (Cylinder.RetestDate != null)
                    ? Cylinder.RetestDate.Value.ToString("d")
                    : string.Empty;
            }
        }

        public string ShelfLifeExpirationDate
        {
            get
            {
                // DateTime.MinValue counts as unset, the same as null. Any other value, including
                // the MaxValue written by SetItem, is formatted.
                return (Cylinder.ShelfLifeExpirationDate != null && Cylinder.ShelfLifeExpirationDate != DateTime.MinValue)
                    ? Cylinder.ShelfLifeExpirationDate.Value.ToString("d")
                    : string.Empty;
            }
        }

        public string ShippingName => DataFormatter.FormatName(Cylinder.ShippingFirstName, Cylinder.ShippingLastName);

        public decimal SpecialFactor => mCylinder.SpecialFactor;

        public string Supplier
        {
            get
            {
                return mCylinder.Supplier;
            }
            set
            {
                mCylinder.Supplier = value;
            }
        }

        public string SupplierPart => DataFormatter.FormatSupplierPart(mCylinder.Supplier, mCylinder.Part);

        /// <summary>
        /// Joins the values with one space and then four spaces, without trimming; in C#
        /// concatenation a null part renders as empty.
        /// </summary>
        public string SupplierPartLocation => Cylinder.Supplier + " " + Cylinder.Part + "    " + Cylinder.Location;

        public Truck Truck
        {
            get
            {
                // When no Truck has been assigned, a new one is built from the cylinder's truck
                // number on every read. This getter therefore never returns null.
                var result = mTruck ?? new Truck
                {
                    TruckNumber = (int) Cylinder.TruckNumber,
                };

                return (result);
            }
            set
            {
                // Setting null stores truck number 0, which TruckNumberString then shows as an
                // empty string.
                Cylinder.TruckNumber = (value == null) ? 0 : value.TruckNumber;
                mTruck = value;
            }
        }

        public string TruckNumberString
        {
            get
            {
                // Because the Truck getter never returns null, truck number 0 is the only case
                // here that produces an empty string.
                return (Truck == null || Truck.TruckNumber == 0)
                    ? string.Empty
                    : Truck.ToString();
            }
        }

        public Vendor Vendor
        {
            get
            {
                return Cylinder.Vendor;
            }
            set
            {
                Cylinder.Vendor = value;
            }
        }

        /// <summary>
        /// Formats the volume using the cylinder's DecimalsInVolume as the number of decimals.
        /// </summary>
        public string Volume => DecimalExtensions.ToString(Cylinder.CylinderVolume, Cylinder.DecimalsInVolume, "", "");

        public CylinderWorkflowState WorkflowState
        {
            get
            {
                return mCylinder.WorkflowState;
            }
            set
            {
                mCylinder.WorkflowState = value;
            }
        }

        public string WorkFlowStateWithDescription
        {
            get
            {
                // State "A" and description "B" give "A - B", each trimmed. The result is empty
                // when the cylinder has no workflow state.
                return (Cylinder.WorkflowState == null)
                    ? string.Empty
                    : Cylinder.WorkflowState.State.NullTrim() + " - " + Cylinder.WorkflowState.Description.NullTrim();
            }
        }

        public void ClearOwnerName()
        {
            mCylinder.OwnerFirstName = string.Empty;
            mCylinder.OwnerLastName = string.Empty;
        }

        public void ClearShippingName()
        {
            mCylinder.ShippingFirstName = string.Empty;
            mCylinder.ShippingLastName = string.Empty;
        }

        public override int CompareTo(object obj)
        {
            // A barcode comparison under the current culture is used only when the base comparison
            // ties. The cast throws for any object that is not a CylinderViewModel.
            var returnValue = base.CompareTo(obj);

            if (returnValue == 0)
            {
                var viewModel = (CylinderViewModel) obj;

                returnValue = String.Compare(Barcode, viewModel.Barcode, StringComparison.CurrentCulture);
            }

            return returnValue;
        }

        public bool IsNewItem(string supplier, string part, string location)
        {
            // True when any of the three values fails StringsNullTrimMatchIgnoreCase against the
            // cylinder's current value. Only a match on all three counts as the same item.
            return supplier.StringsNullTrimMatchIgnoreCase(Supplier) == false
                   || part.StringsNullTrimMatchIgnoreCase(Part) == false
                   || location.StringsNullTrimMatchIgnoreCase(Location) == false;
        }

        public void ResetCylinder(Cylinder cylinder)
        {
            // The snapshot is of the incoming cylinder. mTruck is not cleared here, so a truck
            // assigned earlier still overrides the new cylinder's truck number in the Truck
            // getter.
            mSavedCylinder = JsonConvert.SerializeObject(cylinder);
            mCylinder = cylinder;
        }

        public void SetItem(Inventory item)
        {
            // item.Locations must hold at least one entry, or First throws. Both the location and
            // the workflow come from that first entry.
            mCylinder.IsShelfLifeRequired = item.IsShelfLifeRequired;
            mCylinder.Supplier = item.Supplier;
            mCylinder.Part = item.Part;
            mCylinder.ItemDescription = item.Description;
            mCylinder.IsLotTracked = item.IsLotTracked;
            mCylinder.Location = item.Locations.First().Location;
            mCylinder.IsVariableVolumeGas = item.IsVariableVolumeGas;
            mCylinder.DecimalsInVolume = item.DecimalsInVolume;
            mCylinder.IsVolumeInQuantity = item.IsVolumeInQuantity;
            // The volume is reset to the item's special factor, replacing any volume entered
            // earlier.
            mCylinder.CylinderVolume = item.SpecialFactor;
            mCylinder.SpecialFactor = item.SpecialFactor;
            mCylinder.Workflow = item.Locations.First().CylinderWorkflow;

            // A lot number only applies to lot-tracked items, so any previous lot number is
            // cleared.
            if (mCylinder.IsLotTracked == false)
            {
                mCylinder.GasLotNumber = string.Empty;
            }

            if (mCylinder.IsShelfLifeRequired == false)
            {
                // Items without shelf life get DateTime.MaxValue as their expiration date instead
                // of null.
                SetShelfLifeDate(DateTime.MaxValue);
            }
        }

        public void SetLotExpirationDate(DateTime? date)
        {
            mCylinder.LotExpirationDate = date;
        }

        public void SetManufacturersDate(DateTime? date)
        {
            mCylinder.OriginalManufactureDate = date;
        }

        public void SetOwnerName(string firstName, string lastName)
        {
            mCylinder.OwnerFirstName = firstName;
            mCylinder.OwnerLastName = lastName;
        }
        
        public void SetRetestDate(DateTime? date)
        {
            mCylinder.RetestDate = date;
        }

        public void SetShelfLifeDate(DateTime date)
        {
            mCylinder.ShelfLifeExpirationDate = date;
        }

        public void SetShippingName(string firstName, string lastName)
        {
            mCylinder.ShippingFirstName = firstName;
            mCylinder.ShippingLastName = lastName;
        }

        /// <summary>
        /// Replaced by ResetCylinder, so every property reads whichever cylinder was assigned last.
        /// </summary>
        Cylinder mCylinder;
        /// <summary>
        /// Assigned only through the Truck setter; while it is null, the getter derives a Truck
        /// from the cylinder's number.
        /// </summary>
        Truck mTruck;
        /// <summary>
        /// JSON of the cylinder most recently passed to ResetCylinder.
        /// </summary>
        string mSavedCylinder;
    }
}
