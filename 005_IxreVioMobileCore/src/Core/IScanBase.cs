using System;
using JetBrains.Annotations;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Shared shape of a single barcode scan. Id and the match flags are read-only to consumers of
    /// the interface.
    /// </summary>
    public interface IScanBase
    {
        /// <summary>
        /// The barcode for this staged scan
        /// </summary>
        [PublicAPI]
        string Barcode { get; set; }

        /// <summary>
        /// The scan ID (usually a Guid)
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The order (index) in which this scan was done (i.e. 1 for the first scan , 2 for the second, etc.)
        /// </summary>
        [PublicAPI]
        int Index { get; set; }

        /// <summary>
        /// True if the cylinder has been found on our system, false otherwise
        /// </summary>
        bool IsMatched { get; }

        /// <summary>
        /// True for while we're in the process of matching the cylinder, false otherwise.
        /// </summary>
        bool IsMatchInProgress { get; }

        /// <summary>
        /// (For debugging) a string representation of the type of object we matched.
        /// </summary>
        [PublicAPI]
        string MatchType { get; set; }

        /// <summary>
        /// The barcode type
        /// </summary>
        [PublicAPI]
        int Type { get; set; }
    }
}
