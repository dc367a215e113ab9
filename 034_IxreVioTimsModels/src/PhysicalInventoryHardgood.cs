/*
 * Holds one physical inventory count: header data, range filters on part, supplier, noun and bin
 * location, paging state for downloading its detail lines, and the lock ID. When ResourceLock
 * builds a lock or unlock for a count, CountId becomes the resource name and LockId is copied into
 * the unlock request.
 */
using System;
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    public class PhysicalInventoryHardgood
    {
        public decimal CorrectPrevious { get; set; }
        public int CountedQuantity { get; set; }
        public string CountId { get; set; }
        public int CountOfDetailsDownloaded { get; set; }
        public DateTime CreateDate { get; set; }
        public string Description { get; set; }
        public bool DoObtainLock { get; set; }
        public bool DoPromptForBinLocations { get; set; }
        public bool DoPromptForRecounts { get; set; }
        public string EndBinLocation { get; set; }
        public string EndNoun { get; set; }
        public string EndPart { get; set; }
        public string EndSupplier { get; set; }
        public bool ExcludePostedCounts { get; set; }
        public Byte FilterNonStockSpecial { get; set; }
        public decimal IncludeBlankBin { get; set; }
        public decimal IncludeItemType { get; set; }
        public bool IsGuidedTour { get; set; }
        public bool IsHeaderRecord { get; set; }
        public DateTime? LastDetailsRefresh { get; set; }
        /// <summary>
        /// A Guid, the same type as a detail's PhysicalInventoryDetailId.
        /// </summary>
        public Guid? LastGuidedTourDetailRecord { get; set; }
        public DateTime LastRefreshDate { get; set; }
        public string Location { get; set; }
        public string[] Locations { get; set; }
        /// <summary>
        /// Nullable; ToPhysicalInventoryUnlock copies it as is, so an unlock built before a lock ID
        /// is stored carries null.
        /// </summary>
        public Guid? LockId { get; set; }
        public string MaxABCD { get; set; }
        public decimal MaxClass { get; set; }
        public decimal MaxPresentationIndex { get; set; }
        /// <summary>
        /// Paging fields are nullable, so a missing value is distinct from page 0 or size 0.
        /// </summary>
        public int? PageNumber { get; set; }
        public int? PageSize { get; set; }
        public decimal? PagesLeftToDownload { get; set; }
        /// <summary>
        /// Detail lines of this count, each with its own CountId property.
        /// </summary>
        public List<PhysicalInventoryHardgoodDetail> PhysicalInventoryHardgoodDetails { get; set; }
        public DateTime? PostDate { get; set; }
        public decimal PrintQuantity { get; set; }
        public DateTime? PullDate { get; set; }
        public decimal SortOrder { get; set; }
        public string StartBinLocation { get; set; }
        public string StartNoun { get; set; }
        public string StartPart { get; set; }
        public string StartSupplier { get; set; }
        public decimal SubtractComShip { get; set; }
        public int? TotalCount { get; set; }
        public decimal? ZeroMonths { get; set; }
        public decimal ZeroQuantityOnHand { get; set; }
    }
}
