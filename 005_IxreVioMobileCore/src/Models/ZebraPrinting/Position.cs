/*
 * An integer printer-layout coordinate that also serves as an IPoint by returning its values as
 * doubles. Origin and Copy both go through the constructor, whose defaults are zero, before
 * setting the properties. Origin builds a new instance on each read, so changing one never affects
 * another. Equal compares both coordinates and returns false when either argument is null,
 * including when both are. ToString gives "10,20" for (10, 20).
 */
using Point = IxreVio.MobileCore.Interfaces.Signature.IPoint;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class Position : Point
    {
        public Position(int xPosition = 0, int yPosition = 0) : base()
        {
            XPosition = xPosition;
            YPosition = yPosition;
        }

        public static Position Origin => new Position
        {
            XPosition = 0,
            YPosition = 0
        };

        public int XPosition { get; set; }
        public int YPosition { get; set; }

        public static Position Copy(Position position)
        {
            return new Position
            {
                XPosition = position.XPosition,
                YPosition = position.YPosition
            };
        }

        public static bool Equal(Position pos1, Position pos2)
        {
            var result = false;

            if (pos1 != null && pos2 != null)
            {
                result = pos1.XPosition == pos2.XPosition && pos1.YPosition == pos2.YPosition;
            }

            return result;
        }

        public double GetXPos()
        {
            return XPosition;
        }

        public double GetYPos()
        {
            return YPosition;
        }

        public override string ToString()
        {
            return $"{XPosition},{YPosition}";
        }
    }
}
