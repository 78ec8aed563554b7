/*
 * Wraps a turning chain feature so that its sizes can be read as rounded values, its machining
 * type can be worked out, and its axial distance from the workpiece stock can be measured. The
 * constructor reads the chain's straight segments once. Then the private Is… checks test each
 * segment against the turning axis, and the MachiningType property calls those checks through the
 * work-type and profile-type switches. The distance properties take the corners of the stock
 * bounding boxes, project them onto the feature plane and then onto the axis, and compare their
 * signed positions with the chain's projected start and end points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRATEREX.MiviNorExtension;
using DRATEREX.LordeVel.MiviNorReader.Features;
using DRATEREX.LordeVel.Utilities;
using EspritConstants;
using EspritFeatures;
using EspritGeometryBase;
using EspritGeometryRoutines;
using ESPRIT.Utechno;

namespace Esprit.MiviNor.TNG.Features
{
    public class TurningFeature : EspritFeature
    {
        public TurningFeature(GraphicObject feature, bool isMetric) : base(feature, isMetric)
        {
            // The chain is indexed from 1 to Count. Each element object is cast to ComGeoBase only
            // to read its Type, and any element that is not a geoSegment is dropped, so Segments
            // holds only straight segments, in chain order. The checks that call First or Last on
            // it need at least one segment.
            Segments = (from i in Enumerable.Range(1, FeatureChain.Count)
                    select (ComGeoBase) ((IComFeatureElement) FeatureChain[i]).ElementObject
                    into x where x.Type == geoElementType.geoSegment
                    select (IComSegment) x).ToArray();
        }

        /// <summary>
        /// All classification checks read this array and never read the chain elements again, so
        /// replacing it changes how the feature is classified.
        /// </summary>
        protected IComSegment[] Segments { get; set; }

        /// <summary>
        /// The cast runs on every access. If the wrapped object is not a turning chain feature,
        /// each member that reads the chain throws InvalidCastException.
        /// </summary>
        private IComTurningChainFeature FeatureChain => (IComTurningChainFeature) Feature.ComGraphicObject;

        public override string Name
        {
            get
            {
                // If reading the chain's own name throws any exception, the name from the base
                // class is used instead.
                try
                {
                    return FeatureChain.Name;
                }
                catch
                {
                    return base.Name;
                }
            }
        }

        public override MachiningFeature.EnumFeatureType MachiningType
        {
            get
            {
                // A type that the base class already resolved wins. The segment-based
                // classification runs only when the base class returns None.
                var machiningType = base.MachiningType;
                return machiningType != MachiningFeature.EnumFeatureType.None ? machiningType : GetMachiningType();
            }
        }

        /// <summary>
        /// This has the same value as MinimumDiameter. It is also the inner bound for RadialStock.
        /// </summary>
        public double InnerDiameter => Round(FeatureChain.MinimumDiameter);
        
        public double ProfileLength => Round(FeatureChain.BoundingBoxLength);

        /// <summary>
        /// The chain gives flank angles in radians. They are converted to degrees before rounding,
        /// so VGrooveAngle can subtract them from 180.
        /// </summary>
        public double RisingFlankAngle => Round((FeatureChain.MaximumRisingFlankAngle).RadiansToDegrees());

        public double FallingFlankAngle => Round((FeatureChain.MaximumFallingFlankAngle).RadiansToDegrees());

        #region SmallestRadius

        public override double SmallestRadius => Round(FeatureChain.SmallestRadius);

        #endregion

        public double MaximumDiameter => Round(FeatureChain.MaximumDiameter);
        public double MinimumDiameter => Round(FeatureChain.MinimumDiameter);
        public double MinimumCylindricalLength => Round(FeatureChain.MinimumCylindricalLength);
        public double MaximumDepth => Round(FeatureChain.MaximumDepth);
        /// <summary>
        /// This is half the difference between the stock and inner diameters. For example, stock 50
        /// and inner 30 give 10. With no workpiece the stock diameter is 0, so inner 30 gives -15.
        /// </summary>
        public double RadialStock => Round((GetStockDiameter() - InnerDiameter) / 2.0);
        public double StockDiameter => Round(GetStockDiameter());
        /// <summary>
        /// The same tolerance is used for the perpendicular test, the solid-versus-tube face test
        /// and the direction match in GetVectorDirectedLength. Its size follows the document units.
        /// </summary>
        public double Tolerance => IsMetric ? 0.001 : 0.0001;

        /// <summary>
        /// This uses the flank angles after they are rounded. For example, flanks of 30 and 30
        /// degrees give 120.
        /// </summary>
        public double VGrooveAngle => 180.0 - RisingFlankAngle - FallingFlankAngle;
        /// <summary>
        /// Each read repeats the whole stock-corner projection. Read both values once when you need
        /// them together.
        /// </summary>
        public double MinimumDistanceFromWorkpiece => GetMinimumDistanceFromWorkpiece();
        public double MaximumDistanceFromWorkpiece => GetMaximumDistanceFromWorkpiece();

        public bool HasWorkpiece => Feature.Document.Parts[this.FeatureChain.PartID].Workpiece.Stocks.Count > 0;

        private MachiningFeature.EnumFeatureType GetMachiningType()
        {
            // Outer, inner and face work types each get their own rules. Any other work type gives
            // None.
            switch (FeatureChain.WorkType)
            {
                case espTurningFeatureWorkType.espTurningFeatureWorkOuter: return GetMachiningTypeOuter();
                case espTurningFeatureWorkType.espTurningFeatureWorkInner: return GetMachiningTypeInner();
                case espTurningFeatureWorkType.espTurningFeatureWorkFace: return GetMachiningTypeFace();
                default: return MachiningFeature.EnumFeatureType.None;
            }
        }

        private MachiningFeature.EnumFeatureType GetMachiningTypeInner()
        {
            switch (FeatureChain.ProfileType)
            {
                // Inner features are classified only by profile type. Their segments are not
                // inspected.
                case espTurningFeatureProfileType.espTurningFeatureProfileContour: return MachiningFeature.EnumFeatureType.ID_Taper_Profile;
                case espTurningFeatureProfileType.espTurningFeatureProfileGroove: return MachiningFeature.EnumFeatureType.ID_Rectangular_Groove;
                default: return MachiningFeature.EnumFeatureType.None;
            }
        }

        private MachiningFeature.EnumFeatureType GetMachiningTypeOuter()
        {
            switch (FeatureChain.ProfileType)
            {
                case espTurningFeatureProfileType.espTurningFeatureProfileContour:
                {
                    // The checks run in order: profile, then cylindrical surface, then simple
                    // cylinder. Each failed check sets mcId to None, and the next check overwrites
                    // it. IsODProfile fails only when every segment is axis-parallel or
                    // perpendicular and either fewer than two are parallel or no inner segment is
                    // perpendicular. Only those cases reach the later checks.
                    if (!IsODProfile(out var mcId) &&
                        !IsODCylindricalSurface(out mcId))
                        IsODCylinder(out mcId);

                    return mcId;
                }
                case espTurningFeatureProfileType.espTurningFeatureProfileGroove:
                {
                    // The profile type was already found to be groove, so this check always
                    // succeeds here.
                    IsODGroove(out var mcId);

                    return mcId;
                }
            }

            // Any outer profile type other than contour or groove throws here instead of returning
            // None.
            throw new ArgumentOutOfRangeException();
        }

        private MachiningFeature.EnumFeatureType GetMachiningTypeFace()
        {
            // The first check that succeeds decides the type. Planar surface comes before
            // cylinder, and face groove is tried last.
            if (IsODPlanarSurface(out var mcId) ||
                IsODCylinder(out mcId) ||
                IsODFaceGroove(out mcId)) return mcId;

            return MachiningFeature.EnumFeatureType.None;
        }

        private bool IsODProfile(out MachiningFeature.EnumFeatureType featureType)
        {
            // The structural checks apply only when the chain is made up entirely of axis-parallel
            // and perpendicular segments. If any segment is slanted, those checks are skipped and
            // the chain is always classified as a profile.
            if (Segments.All(e => IsParallelToTurningAxis(e) || IsPerpendicularToTurningAxis(e)))
            {
                if (Segments.Count(IsParallelToTurningAxis) < 2)
                {
                    featureType = MachiningFeature.EnumFeatureType.None;
                    return false;
                }

                // Only the inner segments count here, because the first and last are skipped. A
                // chain of two segments has no inner segments, so it always fails this test. For
                // example, the chain parallel, perpendicular, parallel passes.
                if (Segments.Skip(1).Take(Segments.Length - 2).Count(IsPerpendicularToTurningAxis) < 1)
                {
                    featureType = MachiningFeature.EnumFeatureType.None;
                    return false;
                }
            }

            var line = FeatureChain.Axis;
            var startDistance = GetDistanceFromPointToLine(Segments.First().StartPoint, line);

            // The profile is increasing when no segment ends closer to the axis than the first
            // start point. For example, a start radius of 10 with end radii 10, 15, 15 gives
            // Increasing. If any end radius is 8, the result is General.
            featureType = Segments.All(segment => GetDistanceFromPointToLine(segment.EndPoint, line) >= startDistance)
                ? MachiningFeature.EnumFeatureType.OD_Increasing_Profile
                : MachiningFeature.EnumFeatureType.OD_General_Profile;

            return true;
        }

        private bool IsODCylindricalSurface(out MachiningFeature.EnumFeatureType featureType)
        {
            if (Segments.All(IsParallelToTurningAxis))
            {
                featureType = MachiningFeature.EnumFeatureType.OD_Simple_Cylindrical_Surface;
                return true;
            }

            // A chain of axis-parallel segments that ends with one perpendicular segment is a
            // shoulder. IsODCylinder tests the mirror case, where the perpendicular segment comes
            // first.
            if (IsPerpendicularToTurningAxis(Segments.Last()) &&
                Segments.Take(Segments.Length - 1).All(IsParallelToTurningAxis))
            {
                featureType = MachiningFeature.EnumFeatureType.OD_Cylindrical_Surface_with_Shoulder;
                return true;
            }

            featureType = MachiningFeature.EnumFeatureType.None;

            return false;
        }

        private bool IsODCylinder(out MachiningFeature.EnumFeatureType featureType)
        {
            if (IsPerpendicularToTurningAxis(Segments.First()) && Segments.Skip(1).All(IsParallelToTurningAxis))
            {
                featureType = MachiningFeature.EnumFeatureType.OD_Simple_Cylinder;
                return true;
            }

            featureType = MachiningFeature.EnumFeatureType.None;

            return false;
        }

        private bool IsODGroove(out MachiningFeature.EnumFeatureType featureType)
        {
            if (FeatureChain.ProfileType == espTurningFeatureProfileType.espTurningFeatureProfileGroove)
            {
                // Any perpendicular wall makes the groove rectangular. Without one, the walls must
                // all be slanted, so the groove is a V.
                if (Segments.Any(IsPerpendicularToTurningAxis))
                    featureType = MachiningFeature.EnumFeatureType.OD_Rectangular_Groove;
                else
                    featureType = MachiningFeature.EnumFeatureType.OD_VGroove;

                return true;
            }

            featureType = MachiningFeature.EnumFeatureType.None;

            return false;
        }

        private bool IsODPlanarSurface(out MachiningFeature.EnumFeatureType featureType)
        {
            if (Segments.All(IsPerpendicularToTurningAxis))
            {
                // A minimum diameter of zero, within tolerance, means the face reaches the axis,
                // so it is treated as cut from solid rather than from tube.
                featureType = FeatureChain.MinimumDiameter.IsCloseTo(0, Tolerance) 
                    ? MachiningFeature.EnumFeatureType.OD_Planar_Face_From_Solid 
                    : MachiningFeature.EnumFeatureType.OD_Planar_Face_From_Tube;
                return true;
            }

            featureType = MachiningFeature.EnumFeatureType.None;

            return false;
        }

        private bool IsODFaceGroove(out MachiningFeature.EnumFeatureType featureType)
        {
            if (FeatureChain.ProfileType == espTurningFeatureProfileType.espTurningFeatureProfileGroove)
            {
                featureType = MachiningFeature.EnumFeatureType.OD_Rectangular_Face_Groove;
                return true;
            }

            featureType = MachiningFeature.EnumFeatureType.None;

            return false;
        }

        private bool IsPerpendicularToTurningAxis(IComSegment segment)
        {
            var segmentVector = segment.GetVector();
            // The raw dot product of the two vectors is compared against Tolerance.
            var dotProduct = (new GeoUtility() as IGeoUtility).DotProduct(FeatureChain.Axis.Vector, segmentVector);

            return dotProduct.IsCloseTo(0, Tolerance);
        }

        private bool IsParallelToTurningAxis(IComSegment segment)
        {
            var segmentVector = segment.GetVector();
            var crossProduct = (new GeoUtility() as IGeoUtility).CrossProduct(FeatureChain.Axis.Vector, segmentVector);

            // The vectors count as parallel when their cross product is zero according to the
            // IsZero extension.
            return crossProduct.IsZero();
        }

        private double GetDistanceFromPointToLine(IComPoint point, IComLine line)
        {
            var vector =
                new EspritGeometry.ComVector() as IComVector;
            vector.SetXyz(point.X - line.Point.X, point.Y - line.Point.Y, point.Z - line.Point.Z);
            var directionVector = line.Vector;
            var utility = new GeoUtility() as IGeoUtility;

            // The distance is |(P − L0) × d| / |d|. For example, a line through the origin along
            // (0,0,1) and the point (3,4,7) give the cross product (4,-3,0), so the distance is 5.
            return GetVectorLength(utility.CrossProduct(vector, directionVector)) / GetVectorLength(directionVector);
        }

        private double GetVectorLength(IComVector vector)
        {
            return Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z);
        }

        private double GetVectorDirectedLength(IComVector vector, IComVector direction)
        {
            var length = GetVectorLength(vector);

            // A zero-length vector is returned as it is, because normalizing it has no direction.
            if (length.IsCloseTo(0, Tolerance)) return length;

            // The vector is normalized on a clone, so the caller's vector keeps its length.
            vector = (IComVector) vector.Clone();
            vector.Normalize();
            // The length becomes negative whenever the unit vector does not match the direction
            // within Tolerance. For example, (0,0,-5) against the direction (0,0,1) gives -5.
            if (!vector.IsSameTolerance(direction, Tolerance)) length *= -1.0;

            return length;
        }

        private double GetVectorAngle(IComVector v1, IComVector v2)
        {
            var v1Length = GetVectorLength(v1);
            var v2Length = GetVectorLength(v2);

            // This is the arccosine of the dot product divided by both lengths, so the result is
            // in radians, from 0 to π.
            return Math.Acos((v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z) / v1Length / v2Length);
        }

        private double GetMinimumDistanceFromWorkpiece()
        {
            double minDist, maxDist;
            // The arguments are passed in signature order (max, min), so minDist receives the
            // minimum.
            GetMinAndMaxDistancesFromWorkpiece(out maxDist, out minDist);
            return minDist;
        }

        private double GetMaximumDistanceFromWorkpiece()
        {
            double minDist, maxDist;
            GetMinAndMaxDistancesFromWorkpiece(out maxDist, out minDist);
            return maxDist;
        }

        private void GetMinAndMaxDistancesFromWorkpiece(out double max, out double min)
        {
            // Without stock, both distances are 0.
            if (!HasWorkpiece)
            {
                max = 0;
                min = 0;
                return;
            }

            // On the minus side, the reference is the largest signed axial position of the stock
            // corners. On any other side it is the smallest. The sentinel value makes sure the
            // first corner replaces it.
            var bbMinus = FeatureChain.SideType == espTurningFeaturePartSideType.espTurningFeatureSideMinus;

            var minmaxZ = bbMinus ? Double.MinValue : double.MaxValue;

            // There are two corners for each stock, and HasWorkpiece has already made sure at
            // least one stock exists.
            var corners =
                GetStocksBoundingBoxPoints()
                    .Select(point => ProjectPointOnLine(point, FeatureChain.Axis))
                    .ToArray();

            foreach (var cornerPt in corners)
            {
                var boxDirectedLength = GetVectorDirectedLength(AsVector(cornerPt), FeatureChain.Axis.Vector);

                if (bbMinus)
                {
                    if (boxDirectedLength > minmaxZ)
                        minmaxZ = boxDirectedLength;
                }
                else
                {
                    if (boxDirectedLength < minmaxZ)
                        minmaxZ = boxDirectedLength;
                }
            }

            var pt1 = FeatureChain.ExtremityPoint(geoExtremityType.geoExtremityStart);
            var pt2 = FeatureChain.ExtremityPoint(geoExtremityType.geoExtremityEnd);

            pt1 = ProjectPointOnLine(pt1, FeatureChain.Axis);
            pt2 = ProjectPointOnLine(pt2, FeatureChain.Axis);

            var mindim = GetVectorDirectedLength(AsVector(pt1), FeatureChain.Axis.Vector);
            var maxdim = GetVectorDirectedLength(AsVector(pt2), FeatureChain.Axis.Vector);
            // The distances are measured from the stock extreme to the chain's projected start and
            // end. For example, on the plus side, corners at 0 and 100 give the reference 0, and
            // chain ends at 20 and 45 give min 20 and max 45.
            max = Math.Max(Math.Abs(minmaxZ - mindim), Math.Abs(minmaxZ - maxdim));
            min = Math.Min(Math.Abs(minmaxZ - mindim), Math.Abs(minmaxZ - maxdim));
        }

        private IEnumerable<IComPoint> GetStocksBoundingBoxPoints()
        {
            // Each stock is read through dynamic binding. A stock without BoundingBox or its
            // Min/Max coordinate members fails only at run time.
            var part = Feature.Document.Parts[FeatureChain.PartID];
            var stocks = part.Workpiece.Stocks;
            // ReSharper disable once RedundantEnumerableCastCall
            return stocks
                .Cast<object>()
                .Select(s => s)
                .Select(s => ((dynamic) s).BoundingBox)
                .SelectMany(bBox => new EspritGeometry.ComPoint[]
                {
                    new EspritGeometry.ComPoint()
                    {
                        // Each bounding box adds its min and max corners, converted from metric
                        // into document units and then flattened onto the feature plane.
                        X = ConvertUnitsFromMetric(((dynamic) bBox).MinPointx),
                        Y = ConvertUnitsFromMetric(((dynamic) bBox).MinPointy),
                        Z = ConvertUnitsFromMetric(((dynamic) bBox).MinPointz)
                    },
                    new EspritGeometry.ComPoint()
                    {
                        X = ConvertUnitsFromMetric(((dynamic) bBox).MaxPointx),
                        Y = ConvertUnitsFromMetric(((dynamic) bBox).MaxPointy),
                        Z = ConvertUnitsFromMetric(((dynamic) bBox).MaxPointz)
                    }
                })
                .Select(point => ProjectPointOnPlane(point, FeatureChain.FeaturePlane));
        }

        private double ConvertUnitsFromMetric(double value)
        {
            // The source unit is always metric. For metric documents the value comes back in the
            // same unit, and for inch documents it is converted to inches.
            return UnitsHelper.ConvertUnits(value,
                espUnitType.espUNITMETRIC,
                IsMetric ? espUnitType.espUNITMETRIC : espUnitType.espUNITINCH);
        }

        private IComPoint ProjectPointOnLine(IComPoint pt, IComLine line)
        {
            var lineVector = line.Vector;
            // The direction is normalized so that the dot product below is a length along the
            // line.
            lineVector.Normalize();

            var utility = new GeoUtilityClass();
            var vectorBetweenPointAndLinePoint = new EspritGeometry.ComVector() as IComVector;
            vectorBetweenPointAndLinePoint.SetXyz(pt.X - line.Point.X, pt.Y - line.Point.Y, pt.Z - line.Point.Z);

            // The result is L0 + ((P − L0)·u)u. For example, a line through the origin along
            // (0,0,2) and the point (3,4,7) give u = (0,0,1), a scalar of 7 and the result
            // (0,0,7).
            var projectionScalarValue = utility.DotProduct(vectorBetweenPointAndLinePoint, lineVector);

            // Create the projection dot as the point along the line and one that is perpendicular to the dot
            return utility.PointByAddition(line.Point,
                new EspritGeometry.ComPoint()
                {
                    X = lineVector.X * projectionScalarValue,
                    Y = lineVector.Y * projectionScalarValue,
                    Z = lineVector.Z * projectionScalarValue
                } as IComPoint);
        }

        private IComPoint ProjectPointOnPlane(IComPoint pt, IComMatrix plane)
        {
            var utility = new GeoUtilityClass();
            // Create Distance (origin to extent)
            var dist = utility.PointBySubtraction(pt, plane.P);
            // Get the projection warp, based on the view direction
            var projectionScalarValue = utility.DotProduct(AsVector(dist), plane.W);

            // Create the projection dot as the point perpendicular to the extent.
            return utility.PointBySubtraction(pt,
                new EspritGeometry.ComPoint()
                {
                    X = plane.W.X * projectionScalarValue,
                    Y = plane.W.Y * projectionScalarValue,
                    Z = plane.W.Z * projectionScalarValue
                } as IComPoint);
        }

        // ReSharper disable once InconsistentNaming
        private IComVector AsVector(IComPoint point)
        {
            // The point's coordinates are used as a vector from the origin, so directed lengths
            // depend on where the axis lies relative to that origin.
            return new EspritGeometry.ComVector()
            {
                X = point.X,
                Y = point.Y,
                Z = point.Z,
            } as EspritGeometry.ComVector;
        }

        private double GetStockDiameter()
        {
            // With no stock, the diameter is 0. RadialStock then becomes negative.
            if (!HasWorkpiece) return 0;

            // Only stocks whose runtime type name is "stock" or "Stock" are counted. The largest
            // bounding-box Height among them is taken as the diameter before unit conversion.
            double stockBBoxHeight =
                (from object s in Feature.Document.Parts[FeatureChain.PartID].Workpiece.Stocks
                    where s.GetType().Name == "stock" || s.GetType().Name == "Stock"
                    select s
                    into id
                    select ((dynamic) id).BoundingBox.Height).Max();

            return ConvertUnitsFromMetric(stockBBoxHeight);
        }
    }
}
