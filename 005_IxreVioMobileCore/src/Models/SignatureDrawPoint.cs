/*
 * One point of a signature stroke as float X and Y coordinates. The constructor sets them, but
 * they can still be changed afterwards.
 */
namespace IxreVio.MobileCore.Models
{
    public class SignatureDrawPoint
    {
        #region Constructors
        public SignatureDrawPoint(float xPos, float yPos)
        {
            XPos = xPos;
            YPos = yPos;
        }
        #endregion

        #region Property Definitions
        public float XPos { get; set; }
        public float YPos { get; set; }
        #endregion
    }
}
