/*
 * Holds one process-wide Truck in a static field that stays null until Instance is set; each
 * assignment replaces it for every reader.
 */
namespace IxreVio.Tims.Models
{
    public static class CurrentTruck
    {
        #region Private Members

        private static Truck mInstance;
        private static readonly object mPadlock = new object();

        #endregion

        #region Public Members

        public static Truck Instance
        {
            get { return mInstance; }
            set
            {
                // Assignments take mPadlock one at a time, while the getter reads the field
                // directly.
                lock (mPadlock)
                {
                    mInstance = value;
                }
            }
        }

        #endregion
    }
}
