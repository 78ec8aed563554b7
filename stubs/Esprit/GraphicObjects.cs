// Stand-in for the ESPRIT API: the graphic objects of Esprit (features and geometry) that the project calls, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using EspritConstants;
using EspritFeatures;

namespace Esprit
{
    public class GraphicObject
    {
        public GraphicObject(espGraphicObjectType graphicObjectType)
        {
            GraphicObjectType = graphicObjectType;
        }

        public espGraphicObjectType GraphicObjectType { get; }
        public string Key { get; set; }
        public string Name { get; set; }
        public Layer Layer { get; set; } = new Layer();
        public object ComGraphicObject { get; set; }
        public Document Document { get; set; }
    }

    public class Layer
    {
        public string Name { get; set; }
    }

    public class Point
    {
        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public class Segment : GraphicObject
    {
        public Segment(Point start, Point end) : base(espGraphicObjectType.espSegment)
        {
            XStart = start.X;
            YStart = start.Y;
            ZStart = start.Z;
            XEnd = end.X;
            YEnd = end.Y;
            ZEnd = end.Z;
        }

        public double XStart { get; }
        public double YStart { get; }
        public double ZStart { get; }
        public double XEnd { get; }
        public double YEnd { get; }
        public double ZEnd { get; }
        public double Length => Math.Sqrt(Math.Pow(XEnd - XStart, 2) + Math.Pow(YEnd - YStart, 2) + Math.Pow(ZEnd - ZStart, 2));

        public Point Extremity(espExtremityType extremity)
        {
            return extremity == espExtremityType.espExtremityStart ? new Point(XStart, YStart, ZStart) : new Point(XEnd, YEnd, ZEnd);
        }
    }

    /// <summary>
    /// An arc in a plane parallel to XY, counterclockwise from its start angle to its end angle (radians).
    /// </summary>
    public class Arc : GraphicObject
    {
        public Arc(Point center, double radius, double startAngle, double endAngle) : base(espGraphicObjectType.espArc)
        {
            X = center.X;
            Y = center.Y;
            Z = center.Z;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double Radius { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }
        public double Ux => 1;
        public double Uy => 0;
        public double Uz => 0;
        public double Vx => 0;
        public double Vy => 1;
        public double Vz => 0;
        public Point CenterPoint => new Point(X, Y, Z);
        public double Length => Radius * (EndAngle > StartAngle ? EndAngle - StartAngle : EndAngle - StartAngle + 2 * Math.PI);

        public Point Extremity(espExtremityType extremity)
        {
            var angle = extremity == espExtremityType.espExtremityStart ? StartAngle : EndAngle;
            return new Point(X + Radius * Math.Cos(angle), Y + Radius * Math.Sin(angle), Z);
        }
    }

    /// <summary>
    /// A milling feature chain: its elements (segments and arcs, 1-based) and its ComFeature with one element each.
    /// </summary>
    public class FeatureChain : GraphicObject
    {
        private readonly List<GraphicObject> _elements = new List<GraphicObject>();

        public FeatureChain() : base(espGraphicObjectType.espFeatureChain)
        {
            ComGraphicObject = new ComFeature();
        }

        public int Count => _elements.Count;
        public GraphicObject this[int index] => _elements[index - 1];
        public espMaterialRemoval MaterialRemoval { get; set; }
        public double Depth { get; set; }
        public double SmallestRadius => _elements.OfType<Arc>().Select(a => a.Radius).DefaultIfEmpty(0).Min();

        public bool IsClosed
        {
            get
            {
                var start = Extremity(_elements.First(), espExtremityType.espExtremityStart);
                var end = Extremity(_elements.Last(), espExtremityType.espExtremityEnd);
                return Math.Abs(start.X - end.X) < 1e-6 && Math.Abs(start.Y - end.Y) < 1e-6 && Math.Abs(start.Z - end.Z) < 1e-6;
            }
        }

        public void Add(GraphicObject element)
        {
            _elements.Add(element);
            ((ComFeature)ComGraphicObject).Elements.Add(new ComFeatureElement(element));
        }

        private static Point Extremity(GraphicObject element, espExtremityType extremity)
        {
            return element is Arc arc ? arc.Extremity(extremity) : ((Segment)element).Extremity(extremity);
        }
    }

    public class FeatureSet : GraphicObject
    {
        public FeatureSet() : base(espGraphicObjectType.espFeatureSet)
        {
        }
    }

    public class FeaturePtop : GraphicObject
    {
        public FeaturePtop() : base(espGraphicObjectType.espFeaturePtop)
        {
        }

        public bool Through { get; set; }
        public double Diameter { get; set; }
        public double Depth { get; set; }
        public double CounterBoreDiameter { get; set; }
        public double CounterBoreDepth { get; set; }
        public double ChamferDiameter { get; set; }
        public double BottomAngle { get; set; }
        public double ChamferAngle { get; set; }
    }

    public class HolesFeature : GraphicObject
    {
        public HolesFeature() : base(espGraphicObjectType.espHolesFeature)
        {
            ComGraphicObject = new ComFeatureHoles();
        }
    }

    public class TurningFeatureChain : GraphicObject
    {
        public TurningFeatureChain() : base(espGraphicObjectType.espTurningFeatureChain)
        {
            ComGraphicObject = new ComTurningChainFeature();
        }
    }
}
