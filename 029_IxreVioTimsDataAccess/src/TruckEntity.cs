/*
 * Stores a Truck as one keyed row whose key is its TruckId as text, derived the same way on
 * construction and in UpdateModel.
 */
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class TruckEntity : BaseEntity<Truck>
    {
        public TruckEntity() : base() { }

        public TruckEntity(Truck truck)
            : base(truck, truck.TruckId.ToString()) { }

        public void UpdateModel(Truck truck)
        {
            base.ResetModel(truck, truck.TruckId.ToString());
        }
    }
}
