using System.Linq;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.Validation
{
    /// <summary>
    /// Validation rule for volume length
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    public class IsValidVolumeLength<T> : IValidationRule<T>
    {
        /// <summary>
        /// The decimals in volume
        /// </summary>
        private readonly decimal mDecimalsInVolume;

        /// <summary>
        /// Initializes a new instance of the <see cref="IsValidVolumeLength{T}"/> class
        /// </summary>
        /// <param name="decimalsInVolume">The decimals in volume</param>
        public IsValidVolumeLength(decimal decimalsInVolume)
        {
            mDecimalsInVolume = decimalsInVolume;
        }

        /// <summary>
        /// Gets or sets the validation message
        /// </summary>
        public virtual string ValidationMessage
        {
            get { return "Invalid volume length"; }
            set { }
        }

        /// <summary>
        /// The check
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>A value indiciating whether response is valid</returns>
        public bool Check(T value)
        {
            var result = true;
            if (null != value)
            {
                // Non-string values are checked through their ToString text.
                var volume = value.ToString().Trim();
                // More than one '.' cannot be a number and fails at once.
                if (volume.Count(vol => vol == '.') > 1)
                {
                    result = false;
                }
                else if ((volume.Length > 0) && volume.Contains(@"."))
                {
                    var vols = volume.Split('.');
                    // At most 9 integer digits are allowed, and the fraction may be no longer than
                    // the cylinder's volume decimals; for example, with 2 decimals "123.456"
                    // fails.
                    if (vols[0].Length > 9)
                    {
                        result = false;
                    }
                    if (vols[1].Length > mDecimalsInVolume)
                    {
                        result = false;
                    }
                }
                else if (volume.Length > 9)
                {
                    result = false;
                }
            }
            else
            {
                // Null fails, but an empty or all-space string passes.
                result = false;
            }
            return result;
        }
    }
}
