// Stand-in for the ESPRIT API: the geometry interfaces of EspritGeometryBase that the project calls.
namespace EspritGeometryBase
{
    public enum geoElementType
    {
        geoSegment,
        geoArc
    }

    public enum geoExtremityType
    {
        geoExtremityStart,
        geoExtremityEnd
    }

    public interface ComGeoBase
    {
        geoElementType Type { get; }
    }

    public interface ComGeoBounded
    {
        void Box(ref IComPoint min, ref IComPoint max);
    }

    public interface IComPoint
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        void SetXyz(double x, double y, double z);
    }

    public interface IComVector
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        void SetXyz(double x, double y, double z);
        void Normalize();
        object Clone();
        bool IsSameTolerance(IComVector other, double tolerance);
        bool IsZero();
    }

    public interface IComSegment
    {
        IComPoint StartPoint { get; }
        IComPoint EndPoint { get; }
        IComVector GetVector();
    }

    public interface IComLine
    {
        IComPoint Point { get; }
        IComVector Vector { get; }
    }

    public interface IComMatrix
    {
        IComPoint P { get; }
        IComVector W { get; }
    }
}
