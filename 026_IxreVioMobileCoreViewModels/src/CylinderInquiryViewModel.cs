/*
 * Wraps a Cylinder, or a CylinderHistory, as one display row of a cylinder inquiry. Either
 * constructor sets Cylinder and then calls _Initialize, which computes the formatted text
 * properties once from the cylinder. A few properties, such as ManufacturerCode, Part and
 * Supplier, read and write the wrapped Cylinder directly instead. CompareTo sorts rows by the base
 * comparison, then current before history, then newest transaction first. ViewLocationCommand
 * sends a ViewCylinderLocationMessage for the cylinder on the main thread.
 */
namespace IxreVio.MobileCore.ViewModels
{
    using Core;
    using Models;
    using Models.Extensions;
    using MessengerService.Contracts;
    using Models.Messages;
    using System;

    public class CylinderInquiryViewModel : BaseViewModel
    {
        private string mDaysInWorkflowState;
        private DateTime mLastTransactionDateTime;
        private TimsRelayCommand mViewLocationCommand;

        public CylinderInquiryViewModel(CylinderHistory cylinderHistory)
        {
            Cylinder = cylinderHistory;
            CylinderHistory = cylinderHistory;
            // IsHistory must be set before _Initialize runs, because CurrentOrHistory and the
            // vendor name both depend on it.
            IsHistory = 1;
            _Initialize();
        }

        public CylinderInquiryViewModel(Cylinder cylinder)
        {
            Cylinder = cylinder;
            // IsHistory keeps its default of 0, so this row is treated as current.
            _Initialize();
        }

        #region Public properties
        public string Barcode { get; set; }

        public string Comments { get; set; }

        public string CurrentOrHistory { get; set; }

        public string CustomerCodeAndName { get; set; }

        public Cylinder Cylinder { get; set; }

        public CylinderHistory CylinderHistory { get; set; }

        public string DaysInWorkflowState
        {
            get
            {
                return mDaysInWorkflowState;
            }
            set
            {
                mDaysInWorkflowState = value;
                // WorkflowDays is kept in step whenever this value changes, for example "12" gives
                // "(12 days)".
                _SetWorkflowDays();
            }
        }

        public bool IsFirstInGrouping { get; set; }

        public int IsHistory { get; set; }

        public string LastTransactionDate { get; set; }

        /// <summary>
        /// Read-only; its value is set only by _SetLastTransactionDateTime during construction.
        /// </summary>
        public DateTime LastTransactionDateTime
        {
            get
            {
                return mLastTransactionDateTime;
            }
        }

        public string LastTransactionTime { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string ManufacturerCode
        {
            get
            {
                // Reads and writes pass through to the wrapped Cylinder, with NullTrim applied
                // both ways.
                return Cylinder.ManufacturerCode.NullTrim();
            }
            set
            {
                Cylinder.ManufacturerCode = value.NullTrim();
            }
        }

        public string ManufacturerSerialNumber
        {
            get
            {
                return Cylinder.ManufacturerSerialNumber.NullTrim();
            }
            set
            {
                Cylinder.ManufacturerSerialNumber = value.NullTrim();
            }
        }

        public string Part
        {
            get
            {
                return Cylinder.Part;
            }
            set
            {
                Cylinder.Part = value;
            }
        }

        public string SourceType
        {
            get
            {
                // For maintenance-program cylinders the ChangeSource description is shown; every
                // other cylinder shows its source type description.
                return Cylinder.CylinderSourceType == CylinderSourceType.CylinderMaintenanceProgram ?
                        Cylinder.ChangeSource.ToDescription() :
                        Cylinder.CylinderSourceType.ToDescription();
            }
        }

        public string Supplier
        {
            get
            {
                return Cylinder.Supplier;
            }
            set
            {
                Cylinder.Supplier = value;
            }
        }

        public string SupplierPart { get; set; }

        public string SupplierPartLocation { get; set; }

        public CylinderInquiryViewModel This
        {
            get
            {
                return this;
            }
        }

        public string UsernameAndInitials { get; set; }

        public string VendorNumberAndName { get; set; }

        public TimsRelayCommand ViewLocationCommand
        {
            get
            {
                // The command is created on first access and then reused; each run sends a message
                // carrying the current Cylinder.
                return mViewLocationCommand ??
                    (mViewLocationCommand = new TimsRelayCommand(() =>
                    {
                        ThreadCoordinator.BeginInvokeOnMainThread(() => MessengerService.Send(
                                                                        new ViewCylinderLocationMessage(Cylinder)));
                    }));
            }
        }

        public string WorkflowDays { get; set; }

        public string WorkflowState
        {
            get
            {
                return Cylinder.WorkflowState.ToString();
            }
        }
        #endregion

        #region Public methods
        public override int CompareTo(object obj)
        {
            var rval = base.CompareTo(obj);

            if (rval == 0)
            {
                // The cast is reached only when the base comparison ties, and it throws if obj is
                // not a CylinderInquiryViewModel.
                var compareTo = (CylinderInquiryViewModel)obj;

                // Current rows (0) sort before history rows (1).
                rval = IsHistory.CompareTo(compareTo.IsHistory);

                if (rval == 0)
                {
                    // The operands are reversed, so later transactions sort first.
                    rval = compareTo.LastTransactionDateTime.CompareTo(LastTransactionDateTime);
                }
            }

            return rval;
        }
        #endregion

        #region Private methods
        private void _Initialize()
        {
            // This must run first, because LastTransactionDate and LastTransactionTime below
            // format the value it sets.
            _SetLastTransactionDateTime();

            Barcode = Cylinder.Barcode;

            var comments = (Cylinder.Description1.NullTrim() + " " + Cylinder.Description2.NullTrim()).NullTrim();

            // A result that is only whitespace becomes an empty string.
            Comments = !string.IsNullOrWhiteSpace(comments) ? comments : string.Empty;

            CurrentOrHistory = IsHistory == 1 ? "HISTORY" : "CURRENT";

            CustomerCodeAndName = !string.IsNullOrWhiteSpace(Cylinder.CustomerCode.NullTrim()) ?
                DataFormatter.FormatCustomerCode(Cylinder.CustomerCode) + " - " +
                Cylinder.ShippingFirstName.NullTrim() + " " +
                Cylinder.ShippingLastName.NullTrim() :
                string.Empty;

            // "d" is the short date pattern and "T" the long time pattern of the current culture.
            LastTransactionDate = mLastTransactionDateTime.ToString("d");

            LastTransactionTime = mLastTransactionDateTime.ToString("T");

            // A missing coordinate is shown as an empty string.
            Latitude = Cylinder.Latitude.HasValue ? Cylinder.Latitude.ToString() : string.Empty;

            Longitude = Cylinder.Longitude.HasValue ? Cylinder.Longitude.ToString() : string.Empty;

            SupplierPart = Cylinder.Supplier + " " + Cylinder.Part;

            SupplierPartLocation = SupplierPart + " " + DataFormatter.FormatLocation(Cylinder.Location);

            // For example, username "abc" with initials "AB" gives "ABC (AB)".
            UsernameAndInitials = Cylinder.ModifiedByUsername.NullTrim().ToUpper() + " (" + Cylinder.UserInitials.NullTrim() + ")";

            _SetVendorNumberAndName();

            // At construction DaysInWorkflowState has not been assigned yet, so this yields an
            // empty string until the property is set.
            WorkflowDays = !string.IsNullOrWhiteSpace(DaysInWorkflowState) ? "(" + DaysInWorkflowState + " days)" : string.Empty;
        }

        private void _SetLastTransactionDateTime()
        {
            // ModifiedTime holds a time as an HHMMSS number, so it is left-padded to six digits.
            // For example, 93015 becomes "093015", which gives 09:30:15. Only the first six
            // characters are read, and an hour above 23 or a minute or second above 59 makes the
            // DateTime constructor throw.
            var day = Convert.ToInt32(Cylinder.ModifiedTime);
            var modifiedTime = day.ToString().PadLeft(6, '0');

            int hour, minute, second;
            hour = Convert.ToInt32(modifiedTime.Substring(0, 2));
            minute = Convert.ToInt32(modifiedTime.Substring(2, 2));
            second = Convert.ToInt32(modifiedTime.Substring(4, 2));

            // The date 2000-01-01 only carries the time parts, and only its hour, minute and
            // second are used below.
            var modTime = new DateTime(2000, 1, 1, hour, minute, second);

            // If no transaction date exists, the date part falls back to 0001-01-01.
            mLastTransactionDateTime = Cylinder.LastTransactionDate ?? DateTime.MinValue;

            // This combines the calendar date from LastTransactionDate with the time from
            // ModifiedTime, dropping any time that LastTransactionDate held.
            mLastTransactionDateTime = new DateTime(mLastTransactionDateTime.Year, mLastTransactionDateTime.Month,
                                                    mLastTransactionDateTime.Day, modTime.Hour, modTime.Minute, modTime.Second);
        }

        private void _SetVendorNumberAndName()
        {
            var vendorNumberAndName = string.Empty;

            // Only filled-inventory cylinders get vendor text, and all other statuses leave it
            // empty.
            if (Cylinder.CylinderStatus == Models.Enums.CylinderStatusType.FilledInventory)
            {
                // Current rows use the shipping last name and history rows use the owner last
                // name. A vendor number, when present, is formatted and put in front with " - ".
                if (IsHistory == 0)
                {
                    vendorNumberAndName = !string.IsNullOrWhiteSpace(Cylinder.LastFilledByVendorNumber) ?
                        DataFormatter.FormatVendor(Cylinder.LastFilledByVendorNumber) + " - " + Cylinder.ShippingLastName.NullTrim() :
                        Cylinder.ShippingLastName.NullTrim();
                }
                else
                {
                    vendorNumberAndName = !string.IsNullOrWhiteSpace(Cylinder.LastFilledByVendorNumber) ?
                        DataFormatter.FormatVendor(Cylinder.LastFilledByVendorNumber) + " - " + Cylinder.OwnerLastName.NullTrim() :
                        Cylinder.OwnerLastName.NullTrim();
                }
            }

            VendorNumberAndName = vendorNumberAndName.NullTrim();
        }

        private void _SetWorkflowDays()
        {
            // This uses the same format that _Initialize applies.
            WorkflowDays = !string.IsNullOrWhiteSpace(DaysInWorkflowState) ? "(" + DaysInWorkflowState + " days)" : string.Empty;
        }
        #endregion
    }
}
