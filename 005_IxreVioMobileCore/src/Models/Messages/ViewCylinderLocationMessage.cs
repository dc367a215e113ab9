/*
 * Wraps one Cylinder passed to the constructor. The property keeps a public setter, so it can be
 * replaced afterward.
 */
using IxreVio.MobileCore.Core;

namespace IxreVio.MobileCore.Models.Messages
{
    public class ViewCylinderLocationMessage
    {
        #region Constructors
        public ViewCylinderLocationMessage(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }
        #endregion Constructors

        #region Properties
        public Cylinder Cylinder { get; set; }
        #endregion Properties
    }
}
