// Stand-in for the ESPRIT API: the geometry routines of EspritGeometryRoutines that the project calls.
using EspritGeometry;
using EspritGeometryBase;

namespace EspritGeometryRoutines
{
    public interface IGeoUtility
    {
        double DotProduct(IComVector v1, IComVector v2);
        IComVector CrossProduct(IComVector v1, IComVector v2);
    }

    public class GeoUtility : IGeoUtility
    {
        public double DotProduct(IComVector v1, IComVector v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
        }

        public IComVector CrossProduct(IComVector v1, IComVector v2)
        {
            return new ComVector { X = v1.Y * v2.Z - v1.Z * v2.Y, Y = v1.Z * v2.X - v1.X * v2.Z, Z = v1.X * v2.Y - v1.Y * v2.X };
        }

        /// <summary>
        /// The direction of a segment at one of its ends (the same at both).
        /// </summary>
        public IComVector ExtremityTangent(ComSegment segment, geoExtremityType extremity)
        {
            return segment.GetVector();
        }

        public IComPoint PointByAddition(IComPoint p1, IComPoint p2)
        {
            return new ComPoint { X = p1.X + p2.X, Y = p1.Y + p2.Y, Z = p1.Z + p2.Z };
        }

        public IComPoint PointBySubtraction(IComPoint p1, IComPoint p2)
        {
            return new ComPoint { X = p1.X - p2.X, Y = p1.Y - p2.Y, Z = p1.Z - p2.Z };
        }
    }

    public class GeoUtilityClass : GeoUtility
    {
    }
}
