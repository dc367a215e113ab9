/*
 * Wraps one physical inventory header for a list and decides whether it can still be counted. A
 * posted header and a blank location each set a reason, and CanBeCounted is true only when no
 * reason was set. The formatted location, description, count id and creation date text are also
 * the fields that Filter searches, and sort ties fall to the count id.
 */
namespace IxreVio.Tims.ViewModels
{
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Models;
    using System;
    using System.Linq;

    public class PhysicalInventoryViewModel : BaseViewModel
    {
        private string[] mFilterFields;

        public PhysicalInventoryViewModel(PhysicalInventoryHardgood physicalInventoryHardgood)
        {
            PhysicalInventoryHardgood = physicalInventoryHardgood;
            Location = DataFormatter.FormatLocation(physicalInventoryHardgood.Location);

            // A PostDate equal to DateTime.MinValue counts as not posted.
            if (physicalInventoryHardgood.PostDate.HasValue && physicalInventoryHardgood.PostDate.Value != DateTime.MinValue)
            {
                CannotBeCountedReasonShort = "Already posted";
                CannotBeCountedReason = CannotBeCountedReasonShort;
                HasBeenPosted = true;
            }

            // Runs after the posted check, so its reason replaces "Already posted". A posted
            // header with a blank location ends with HasBeenPosted true and the location reason.
            if (string.IsNullOrWhiteSpace(Location))
            {
                Location = "(blank)";
                CannotBeCountedReasonShort = "Specific location required in physical count";
                CannotBeCountedReason = CannotBeCountedReasonShort;
            }

            Description = physicalInventoryHardgood.Description.NullTrim();
            Name = physicalInventoryHardgood.CountId;
            CreationDate = physicalInventoryHardgood.CreateDate.ToString("d");
            var createDate = physicalInventoryHardgood.CreateDate.Date;
            // Gives midnight of the creation day, so 14:30 on a given day becomes 00:00 of that
            // day.
            CreationDateTime = new DateTime(createDate.Year, createDate.Month, physicalInventoryHardgood.CreateDate.Day);

            CanBeCounted = string.IsNullOrEmpty(CannotBeCountedReason);
            // True when the header has no PullDate.
            CostNotUpdated = (physicalInventoryHardgood.PullDate == null);
            // Captured after Location may have become "(blank)", so the filter text "blank" finds
            // such headers.
            mFilterFields = new[] { Location, Description, Name, CreationDate };
        }

        #region Public Properties

        public bool CanBeCounted { get; }
        public string CannotBeCountedReason { get; set; }
        public string CannotBeCountedReasonShort { get; set; }
        public bool CostNotUpdated { get; }
        public string CreationDate { get; set; }
        public DateTime CreationDateTime { get; set; }
        public string Description { get; set; }
        public bool HasBeenPosted { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        public PhysicalInventoryHardgood PhysicalInventoryHardgood { get; set; }
        #endregion

        #region Public Methods
        public override int CompareTo(object obj)
        {
            int comparedValue = base.CompareTo(obj);
            if (comparedValue == 0)
            {
                PhysicalInventoryViewModel model = (PhysicalInventoryViewModel)obj;
                // Name holds the CountId, so base ties are ordered by count id in the current
                // culture.
                comparedValue = string.Compare(Name, model.Name, StringComparison.CurrentCulture);
            }

            return comparedValue;
        }

        public bool Filter(string filterText)
        {
            return mFilterFields.Any(field => field.Contains(filterText, StringComparison.CurrentCultureIgnoreCase));
        }
        #endregion
    }
}
