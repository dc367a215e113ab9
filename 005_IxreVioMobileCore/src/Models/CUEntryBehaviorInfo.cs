using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class CUEntryBehaviorInfo
    {
        public CUEntryBehaviorType CUEntryBehaviorType { get; set; }

        /// <summary>
        /// Gets or sets the decimal places.
        /// </summary>
        /// <value>
        /// The decimal places.
        /// </value>
        public int? DecimalPlaces { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [disallow negatives].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [disallow negatives]; otherwise, <c>false</c>.
        /// </value>
        public bool DisallowNegatives { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CUEntryBehaviorInfo"/> is resize on focus.
        /// </summary>
        /// <value>
        ///   <c>true</c> if resize on focus; otherwise, <c>false</c>.
        /// </value>
        public bool IsResizeOnFocus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CUEntryBehaviorInfo" /> is uppercase.
        /// </summary>
        /// <value>
        ///   <c>true</c> if uppercase; otherwise, <c>false</c>.
        /// </value>
        public bool IsUppercase { get; set; }

        /// <summary>
        /// Gets or sets the is valid function.
        /// </summary>
        /// <value>
        /// The is valid function.
        /// </value>
        public Func<string, bool> IsValidFunction { get; set; }

        /// <summary>
        /// Gets or sets the maximum characters.
        /// </summary>
        /// <value>
        /// The maximum characters.
        /// </value>
        public int? MaxCharacters { get; set; }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>
        /// The maximum value.
        /// </value>
        public decimal? MaximumValue { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>
        /// The minimum value.
        /// </value>
        public decimal? MinimumValue { get; set; }

        /// <summary>
        /// Gets or sets the on focus command action.
        /// </summary>
        /// <value>
        /// The on focus command action.
        /// </value>
        public Action OnFocusCommandAction { get; set; }

        /// <summary>
        /// Gets or sets the pad left character.
        /// </summary>
        /// <value>
        /// The pad left character.
        /// </value>
        public char? PadLeftCharacter { get; set; }
    }
}
