/*
 * Returns the requested positions as a list of TruckLocation entries.
 */
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    public class TruckLocationResponse
    {
        #region Public Members

        public List<TruckLocation> Locations { get; set; }

        #endregion
    }
}
