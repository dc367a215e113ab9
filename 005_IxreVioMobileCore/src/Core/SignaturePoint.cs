using IxreVio.MobileCore.Interfaces.Signature;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// One point of a captured signature as it is stored on an order or receipt. The point at the
    /// origin (PointF.Empty) marks a gap between strokes.
    /// </summary>
    public class SignaturePoint : ISignaturePoint
    {
        #region Constructors
        public SignaturePoint()
        {
        }

        public SignaturePoint(float xPos, float yPos)
        {
            XPos = xPos;
            YPos = yPos;
        }
        #endregion Constructors

        #region Properties
        public float XPos { get; set; }

        public float YPos { get; set; }
        #endregion Properties

        #region Methods
        public double GetXPos()
        {
            return XPos;
        }

        public double GetYPos()
        {
            return YPos;
        }

        public bool IndicatesPointFEmpty()
        {
            return XPos == 0 && YPos == 0;
        }
        #endregion Methods
    }
}
