// Stand-in for the ESPRIT API: the COM geometry classes of EspritGeometry that the project calls.
using System;
using EspritGeometryBase;

namespace EspritGeometry
{
    public class ComPoint : IComPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public void SetXyz(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public class ComPointClass : ComPoint
    {
    }

    public class ComVector : ComPoint, IComVector
    {
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public void Normalize()
        {
            var length = Length;
            SetXyz(X / length, Y / length, Z / length);
        }

        public object Clone()
        {
            return new ComVector { X = X, Y = Y, Z = Z };
        }

        public bool IsSameTolerance(IComVector other, double tolerance)
        {
            return Math.Abs(X - other.X) <= tolerance && Math.Abs(Y - other.Y) <= tolerance && Math.Abs(Z - other.Z) <= tolerance;
        }

        public bool IsZero()
        {
            return Length <= 1e-9;
        }
    }

    public class ComLine : IComLine
    {
        public IComPoint Point { get; set; } = new ComPoint();
        public IComVector Vector { get; set; } = new ComVector();
    }

    public class ComMatrix : IComMatrix
    {
        public IComPoint P { get; set; } = new ComPoint();
        public IComVector W { get; set; } = new ComVector();
    }

    public interface ComSegment : IComSegment, ComGeoBase, ComGeoBounded
    {
    }

    public class ComSegmentClass : ComSegment
    {
        public IComPoint StartPoint { get; } = new ComPoint();
        public IComPoint EndPoint { get; } = new ComPoint();
        public geoElementType Type => geoElementType.geoSegment;

        public IComVector GetVector()
        {
            return new ComVector { X = EndPoint.X - StartPoint.X, Y = EndPoint.Y - StartPoint.Y, Z = EndPoint.Z - StartPoint.Z };
        }

        public void Box(ref IComPoint min, ref IComPoint max)
        {
            min = new ComPoint { X = Math.Min(StartPoint.X, EndPoint.X), Y = Math.Min(StartPoint.Y, EndPoint.Y), Z = Math.Min(StartPoint.Z, EndPoint.Z) };
            max = new ComPoint { X = Math.Max(StartPoint.X, EndPoint.X), Y = Math.Max(StartPoint.Y, EndPoint.Y), Z = Math.Max(StartPoint.Z, EndPoint.Z) };
        }
    }

    public interface ComArc : ComGeoBase, ComGeoBounded
    {
        IComPoint CenterPoint { get; }
        double Radius { get; set; }
        double StartAngle { get; set; }
        double EndAngle { get; set; }
        IComVector U { get; }
        IComVector V { get; }
    }

    public class ComArcClass : ComArc
    {
        public IComPoint CenterPoint { get; } = new ComPoint();
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public IComVector U { get; } = new ComVector();
        public IComVector V { get; } = new ComVector();
        public geoElementType Type => geoElementType.geoArc;

        /// <summary>
        /// The box of the arc: its ends and, on each axis, the angles of the arc where that coordinate is extreme.
        /// </summary>
        public void Box(ref IComPoint min, ref IComPoint max)
        {
            var end = EndAngle < StartAngle ? EndAngle + 2 * Math.PI : EndAngle;
            var angles = new System.Collections.Generic.List<double> { StartAngle, end };
            foreach (var axis in new[] { Math.Atan2(V.X, U.X), Math.Atan2(V.Y, U.Y), Math.Atan2(V.Z, U.Z) })
            {
                for (var angle = axis - 4 * Math.PI; angle <= end; angle += Math.PI)
                {
                    if (angle >= StartAngle)
                    {
                        angles.Add(angle);
                    }
                }
            }

            min = new ComPoint { X = double.MaxValue, Y = double.MaxValue, Z = double.MaxValue };
            max = new ComPoint { X = double.MinValue, Y = double.MinValue, Z = double.MinValue };
            foreach (var angle in angles)
            {
                var cos = Radius * Math.Cos(angle);
                var sin = Radius * Math.Sin(angle);
                var x = CenterPoint.X + cos * U.X + sin * V.X;
                var y = CenterPoint.Y + cos * U.Y + sin * V.Y;
                var z = CenterPoint.Z + cos * U.Z + sin * V.Z;
                min.SetXyz(Math.Min(min.X, x), Math.Min(min.Y, y), Math.Min(min.Z, z));
                max.SetXyz(Math.Max(max.X, x), Math.Max(max.Y, y), Math.Max(max.Z, z));
            }
        }
    }
}
