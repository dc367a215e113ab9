/*
 * Presents a ShipVia as a list row with a formatted code and a description; a fixed invalid text
 * replaces the description when the ship via is not defined. Ties from the base comparison are
 * ordered by that description.
 */
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using System;

namespace IxreVio.MobileCore.ViewModels
{
    public class ShipViaViewModel : BaseViewModel
    {
        public ShipViaViewModel(ShipVia shipVia)
        {
            Code = shipVia.Code.ToStringUsingDecimalPlaces();
            Description = shipVia.IsDefined ? shipVia.Description.NullTrim() : "Invalid - FR option not defined";
            IsDefined = shipVia.IsDefined;
            ShipVia = shipVia;
        }
        public string Code { get; }

        public string Description { get; }

        public bool IsDefined { get; }

        public ShipVia ShipVia { get; }

        /// <summary>
        /// obj must be a ShipViaViewModel when the base comparison ties, because the cast is
        /// unchecked and throws otherwise.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);

            if (result == 0)
            {
                var shipViaViewModel = (ShipViaViewModel)obj;
                result = string.Compare(Description, shipViaViewModel.Description, StringComparison.CurrentCulture);
            }

            return result;
        }
    }
}
