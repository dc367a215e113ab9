/*
 * Represents a barcode scan that found no inventory match, handing the barcode to
 * BaseInventoryScan.
 */
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    public class UnMatchedScan : BaseInventoryScan
    {
        #region Private Members

        private string mMatchType;

        #endregion

        #region Constructors

        public UnMatchedScan(string barcode) : base(barcode)
        {
        }
        #endregion

        #region Public Members

        public override bool IsMatched => false;
        /// <summary>
        /// Reports a match in progress only while the inherited Type equals 1.
        /// </summary>
        public override bool IsMatchInProgress => Type == 1;

        public override string MatchType
        {
            // An explicit MatchType wins; null or empty falls back to the description of Type cast
            // to UnmatchedScanType, so setting "" restores the fallback.
            get => string.IsNullOrEmpty(mMatchType) ? ((UnmatchedScanType)Type).ToDescription() : mMatchType;
            set => mMatchType = value;
        }

        #endregion
    }
}
