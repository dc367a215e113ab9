/*
 * Records how often and how recently a location, truck or workflow state was picked, keyed by the
 * object's identifying string and its FavoriteType. Every factory funnels into _FromObject, which
 * starts the count at one and stamps the local current time.
 */
using System;
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    public class Favorite
    {
        public string Key { get; set; }
        public DateTime LastSelectedDateTime { get; set; }
        public int SelectedCount { get; set; }
        public FavoriteType Type { get; set; }

        public static Favorite FromLocation(Location location)
        {
            // A null location throws NullReferenceException when LocationCode is read.
            return _FromObject(FavoriteType.Location, location.LocationCode);
        }

        public static Favorite FromTruck(Truck truck)
        {
            // TruckNumber is converted to text so that every favorite key is a string.
            return _FromObject(FavoriteType.Truck, truck.TruckNumber.ToString());
        }

        public static Favorite FromTruck(CylinderWorkflowState cylinderWorkflowState)
        {
            return _FromObject(FavoriteType.WorkflowState, cylinderWorkflowState.State);
        }

        public static Favorite FromWorkflowState(CylinderWorkflowState cylinderWorkflowState)
        {
            return _FromObject(FavoriteType.WorkflowState, cylinderWorkflowState.State);
        }

        private static Favorite _FromObject(FavoriteType type, string key)
        {
            return new Favorite
            {
                SelectedCount = 1,
                Key = key,
                Type = type,
                LastSelectedDateTime = DateTime.Now,
            };
        }
    }
}
