/*
 * Carries an array of truck ids whose locations are requested together.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class TruckLocationRequest
    {
        #region Public Members

        public Guid[] TruckIds { get; set; }

        #endregion
    }
}
