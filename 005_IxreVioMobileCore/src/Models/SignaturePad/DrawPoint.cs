/*
 * A signature pad point with float X and Y, plus extension methods that convert to and from
 * SignatureDrawPoint by copying the coordinates.
 */
using IxreVio.MobileCore.Core;

namespace IxreVio.MobileCore.Models.SignaturePad
{
    public class DrawPoint
    {
        #region Public Constructors

        /// <summary>
        /// Leaves X and Y at zero, so coordinates must be set through the properties afterwards.
        /// </summary>
        public DrawPoint()
        {
            //default.
        }

        public DrawPoint(float xValue, float yValue)
        {
            X = xValue;
            Y = yValue;
        }

        #endregion Public Constructors

        #region Public Properties

        public float X { get; set; }

        public float Y { get; set; }

        #endregion Public Properties
    }

    public static class DrawPointExtensions
    {
        #region Public Methods

        public static DrawPoint ToDrawPoint(this SignatureDrawPoint signatureDrawPoint)
        {
            // Maps XPos to X and YPos to Y. ToSignatureDrawPoint passes X and Y back in that same
            // order.
            return new DrawPoint(signatureDrawPoint.XPos, signatureDrawPoint.YPos);
        }

        public static SignatureDrawPoint ToSignatureDrawPoint(this DrawPoint drawPoint)
        {
            return new SignatureDrawPoint(drawPoint.X, drawPoint.Y);
        }

        #endregion Public Methods
    }
}
