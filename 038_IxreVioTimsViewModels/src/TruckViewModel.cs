/*
 * Wraps a Truck for display in a selectable list, copying its fields into trimmed strings once at
 * construction. After that the properties are independent of Truck and are not refreshed from it.
 * The constructor dereferences truck directly, so passing null throws. VehicleIdNumber shows "(not
 * set)" when the value is null, empty or whitespace.
 */
namespace IxreVio.Tims.ViewModels
{
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.Tims.Models;
    using System;
    /// <summary>
    /// Class that holds information for truck selection
    /// </summary>
    public class TruckViewModel : FavoriteViewModel
    {
        #region Constructors

        public TruckViewModel(Truck truck)
        {
            Truck = truck;
            TruckId = truck.TruckId;
            Description = Truck.Description.NullTrim();
            Number = Truck.TruckNumber.ToString();
            VehicleIdNumber = !string.IsNullOrWhiteSpace(truck.VehicleIdNumber)
                                 ? truck.VehicleIdNumber.NullTrim()
                                 : "(not set)";
            GasLocation = truck.GasLocation.NullTrim();
            HardgoodLocation = truck.HardgoodLocation.NullTrim();
            RentalLocation = truck.RentalLocation.NullTrim();
        }

        #endregion

        #region Public Properties
        public string Description { get; set; }

        public string GasLocation { get; set; }

        public string HardgoodLocation { get; set; }

        public string Number { get; set; }

        public string RentalLocation { get; set; }

        public Truck Truck { get; set; }

        public Guid TruckId { get; set; }

        public string VehicleIdNumber { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Uses the base ordering first and compares by Truck.TruckNumber only when the base
        /// reports a tie. On a tie, obj must be a TruckViewModel, or the cast throws.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var clientCompare = base.CompareTo(obj);
            if (clientCompare == 0)
            {
                var other = (TruckViewModel)obj;
                return Truck.TruckNumber.CompareTo(other.Truck.TruckNumber);
            }
            return clientCompare;
        }
        #endregion
    }
}
