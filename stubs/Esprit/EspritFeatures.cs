// Stand-in for the ESPRIT API: the COM feature objects of EspritFeatures that the project calls.
using System.Collections;
using System.Collections.Generic;
using EspritConstants;
using EspritGeometry;
using EspritGeometryBase;
using EspritProperties;

namespace EspritFeatures
{
    public interface IComFeatureElement
    {
        object ElementObject { get; }
        object CustomProperties { get; }
    }

    public class ComFeatureElement : IComFeatureElement
    {
        public ComFeatureElement(object elementObject)
        {
            ElementObject = elementObject;
        }

        public object ElementObject { get; }
        public object CustomProperties { get; } = new CustomProperties();
    }

    /// <summary>
    /// A feature with its elements, 1-based.
    /// </summary>
    public class ComFeature
    {
        public List<IComFeatureElement> Elements { get; } = new List<IComFeatureElement>();
        public object CustomProperties { get; } = new CustomProperties();
        public IComFeatureElement this[int index] => Elements[index - 1];
    }

    public class ComFeatureHole
    {
        public espFeatureHoleType Type { get; set; }
        public bool ThroughAll { get; set; }
        public double HoleDepth { get; set; }
        public double HoleDiameter { get; set; }
        public double BottomAngleDeg { get; set; }
        public double ChamferDiameter { get; set; }
        public double ChamferAngleDeg { get; set; }
        public double BoreDiameter { get; set; }
        public double BoreDepth { get; set; }
        public double ThreadDepth { get; set; }
        public double ThreadDiameter { get; set; }
        public double ThreadPitch { get; set; }
    }

    public class ComFeatureHoles
    {
        public List<ComFeatureHole> Holes { get; } = new List<ComFeatureHole>();

        public IEnumerable GetHoles()
        {
            return Holes;
        }
    }

    public interface IComTurningChainFeature
    {
        int Count { get; }
        object this[int index] { get; }
        string Name { get; }
        double MinimumDiameter { get; }
        double MaximumDiameter { get; }
        double BoundingBoxLength { get; }
        double MaximumRisingFlankAngle { get; }
        double MaximumFallingFlankAngle { get; }
        double SmallestRadius { get; }
        double MinimumCylindricalLength { get; }
        double MaximumDepth { get; }
        int PartID { get; }
        espTurningFeatureWorkType WorkType { get; }
        espTurningFeatureProfileType ProfileType { get; }
        espTurningFeaturePartSideType SideType { get; }
        IComLine Axis { get; }
        IComMatrix FeaturePlane { get; }
        IComPoint ExtremityPoint(geoExtremityType extremity);
    }

    /// <summary>
    /// A turning chain: its segments, 1-based, and the values that ESPRIT measures on it.
    /// </summary>
    public class ComTurningChainFeature : IComTurningChainFeature
    {
        public List<IComFeatureElement> Elements { get; } = new List<IComFeatureElement>();
        public int Count => Elements.Count;
        public object this[int index] => Elements[index - 1];
        public string Name { get; set; }
        public double MinimumDiameter { get; set; }
        public double MaximumDiameter { get; set; }
        public double BoundingBoxLength { get; set; }
        public double MaximumRisingFlankAngle { get; set; }
        public double MaximumFallingFlankAngle { get; set; }
        public double SmallestRadius { get; set; }
        public double MinimumCylindricalLength { get; set; }
        public double MaximumDepth { get; set; }
        public int PartID { get; set; }
        public espTurningFeatureWorkType WorkType { get; set; }
        public espTurningFeatureProfileType ProfileType { get; set; }
        public espTurningFeaturePartSideType SideType { get; set; }
        public IComLine Axis { get; set; } = new ComLine();
        public IComMatrix FeaturePlane { get; set; } = new ComMatrix();

        public IComPoint ExtremityPoint(geoExtremityType extremity)
        {
            return extremity == geoExtremityType.geoExtremityStart
                ? ((IComSegment)Elements[0].ElementObject).StartPoint
                : ((IComSegment)Elements[Count - 1].ElementObject).EndPoint;
        }
    }
}
