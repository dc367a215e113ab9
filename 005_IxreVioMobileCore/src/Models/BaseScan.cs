/*
 * Abstract base for a scan. It holds the barcode, a random Id and an index, and leaves the match
 * state, match type and type to subclasses.
 */
using System;
using IxreVio.MobileCore.Core;

namespace IxreVio.MobileCore.Models
{
    /// <summary>
    /// Base scan.
    /// </summary>
    /// <seealso cref="IScanBase" />
    public abstract class BaseScan : IScanBase
    {
        public string Barcode { get; set; }

        public Guid Id { get; set; }

        public int Index { get; set; }
        public abstract bool IsMatched { get; }

        public abstract bool IsMatchInProgress { get; }

        public abstract string MatchType { get; set; }

        public abstract int Type { get; set; }
        
        protected BaseScan(string barcode)
        {
            Barcode = barcode;
            // A new Guid is made on each construction, so two scans of the same barcode still have
            // distinct Ids.
            Id = Guid.NewGuid();
        }
    }
}
