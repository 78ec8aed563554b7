/*
 * An immutable 2D point; Translate returns a new point moved by a vector and leaves this one
 * unchanged.
 */
namespace DRATEREX.LordeVel.Geometry
{
    public class XyPoint
    {
        public XyPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public XyPoint Translate(XyVector vector)
        {
            return new XyPoint(X + vector.X, Y + vector.Y);
        }
    }
}
