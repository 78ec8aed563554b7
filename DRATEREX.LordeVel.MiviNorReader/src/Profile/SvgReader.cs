/*
 * Reads one named group of an SVG drawing into a list of profile elements: lines and path commands
 * become straight segments, and elliptical arcs become circular arcs. Every coordinate is scaled
 * for the requested unit and shifted vertically before it reaches a ProfileBuilder. Path commands
 * are walked in order while the current point and the figure start are tracked, because each
 * element runs from the previous end point to its own resolved end. Once all children are added,
 * the builder can drop the closing element on the Y axis, and it is reversed when its direction is
 * negative. ProfileArc stores an arc by its end points, radius and SVG flags and recovers its
 * center and angles on demand.
 */
using DRATEREX.LordeVel.Geometry;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.Utilities;

using Svg;
using Svg.Pathing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
namespace DRATEREX.LordeVel.MiviNorReader.Profile
{
    public class SvgReader
    {
        private const int UnitMetric = (int)ToolAssembly.UnitType.Metric;
        private const int UnitImperial = (int)ToolAssembly.UnitType.Inch;
        private const double MillimetersPerInch = 25.4;

        /// <summary>
        /// Only used to decide whether an arc's two radii count as equal; at or above it they are
        /// averaged.
        /// </summary>
        public double SegmentTolerance { get; set; } = 0.00001;

        /// <summary>
        /// from svg file to profile items.
        /// vertical offset should be 0 when reading MCS info from a shank profile.
        /// </summary>
        public List<ProfileElement> ImportSvg(string filename, string groupName, double verticalOffsetMm = 0, bool removeClosingElementOnYAxis = false, int unit = UnitMetric)
        {
            // Coordinates are multiplied by this factor: 1 unless inch is requested, then 1/25.4,
            // so a coordinate of 25.4 becomes 1.0.
            double conversionFactor = 1;

            if (unit == UnitImperial)
                conversionFactor = 1.0 / MillimetersPerInch;


            var svg = SvgDocument.Open(filename);
            // Only direct children of the document root are searched, the name must match exactly,
            // and the first matching group wins.
            var group = svg.Children.OfType<SvgGroup>().FirstOrDefault(g => g.TryGetAttribute("name", out string name) && name == groupName);

            if (group == null)
                throw new Exception($"{groupName} section not found in svg profile");

            // The flag goes to the builder's constructor and also triggers the explicit removal
            // call after every element has been added.
            var profileBuilder = new ProfileBuilder(removeClosingElementOnYAxis);

            // Only SvgLine and SvgPath children are read; other elements and nested groups are
            // skipped.
            foreach (var item in group.Children)
            {
                if (item is SvgLine line)
                {
                    // The offset is added after scaling, so it reaches Y unchanged whatever the
                    // unit.
                    profileBuilder.AddSegment(new XyPoint(line.StartX.Value * conversionFactor, line.StartY.Value * conversionFactor + verticalOffsetMm), new XyPoint(line.EndX.Value * conversionFactor, line.EndY.Value * conversionFactor + verticalOffsetMm));
                }
                else if (item is SvgPath path)
                {
                    // Svg 3.4.7 gives no segment start and relative end points: keep the current point here.
                    var current = PointF.Empty;
                    // Remembered at each move-to so that a close-path command can return to it.
                    var figureStart = PointF.Empty;
                    foreach (var c in path.PathData)
                    {
                        // start is the previous command's end; before any command it is (0,0).
                        var start = current;
                        // Close-path ends at the figure start; a relative end is added to start,
                        // e.g. start (10,0) with relative end (5,0) gives (15,0); an absolute end
                        // is used as is.
                        current = c is SvgClosePathSegment ? figureStart
                            : c.IsRelative ? new PointF(start.X + c.End.X, start.Y + c.End.Y) : c.End;
                        // A move-to only updates the current point and the figure start and emits
                        // no element.
                        if (c is SvgMoveToSegment)
                        {
                            figureStart = current;
                            continue;
                        }

                        if (c is SvgArcSegment)
                        {
                            // Only circular arcs are built: RadiusX is used, unless the two radii
                            // differ by at least SegmentTolerance, in which case their mean is
                            // used, e.g. 2 and 4 give 3.
                            double radius = (c as SvgArcSegment).RadiusX;
                            if (Math.Abs((c as SvgArcSegment).RadiusX - (c as SvgArcSegment).RadiusY) >= SegmentTolerance)
                                radius = ((c as SvgArcSegment).RadiusX + (c as SvgArcSegment).RadiusY) / 2;
                            // The large-arc flag and a negative sweep become the builder's two
                            // booleans; the ellipse rotation is not passed on.
                            profileBuilder.AddArc(
                                new XyPoint(start.X * conversionFactor, start.Y * conversionFactor + verticalOffsetMm),
                                new XyPoint(current.X * conversionFactor, current.Y * conversionFactor + verticalOffsetMm),
                                radius * conversionFactor, (c as SvgArcSegment).Size == SvgArcSize.Large,
                                (c as SvgArcSegment).Sweep == SvgArcSweep.Negative);
                        }
                        else
                        {
                            // Every other command, including close-path and any curve, becomes a
                            // straight segment from start to the resolved end point.
                            profileBuilder.AddSegment(
                                new XyPoint(start.X * conversionFactor, start.Y * conversionFactor + verticalOffsetMm),
                                new XyPoint(current.X * conversionFactor, current.Y * conversionFactor + verticalOffsetMm));
                        }
                    }
                }
            }

            if (removeClosingElementOnYAxis)
                profileBuilder.RemoveClosingSegmentOnYAxis();

            // After this step the returned items never have a negative direction as the builder
            // measures it.
            if (profileBuilder.GetDirection() < 0)
                profileBuilder.Reverse();

            return profileBuilder.GetItems().ToList();
        }
    }
    /// <summary>
    /// A circular arc given by its end points, radius and two SVG flags; its center is not stored
    /// but derived in GetParameters.
    /// </summary>
    public class ProfileArc : ProfileElement
    {
        public double Radius { get; set; }
        public bool IsLargeArc { get; set; }
        public bool IsSweep { get; set; }

        /// <summary>
        /// The center lies on the chord's perpendicular bisector at distance sqrt(R² − (c/2)²) from
        /// the midpoint, on the side chosen by IsSweep; a chord of 6 with radius 5 gives 4. If the
        /// radius is shorter than half the chord, Math.Sqrt returns NaN and so do the center and
        /// angles.
        /// </summary>
        public void GetParameters(out XyPoint center, out double startAngle, out double endAngle)
        {
            var direction = new XyVector(StartPoint, EndPoint).Normalize();
            var mid = new XyPoint((StartPoint.X + EndPoint.X) / 2, (StartPoint.Y + EndPoint.Y) / 2);

            var height = Math.Sqrt(NumericExtensions.Squared(Radius) - NumericExtensions.Squared(Geom.GetDistance(StartPoint, mid)));
            var heightXy = direction.Rotate90(!IsSweep) * height;
            center = mid.Translate(heightXy);

            var v1 = new XyVector(center, StartPoint);
            var v2 = new XyVector(center, EndPoint);
            var start = v1.Angle;
            // The span from start to end is brought into Geom.AdjustAngleTo2Pi's range before it
            // is checked against the large-arc flag.
            var end = Geom.AdjustAngleTo2Pi(v2.Angle - start);

            startAngle = start;
            endAngle = start + end;
            // When the span disagrees with IsLargeArc, the arc goes the other way round by
            // subtracting 2π; e.g. start 0 and span π/2 with IsLargeArc set give endAngle −3π/2.
            if (end < Math.PI && IsLargeArc || (end >= Math.PI && !IsLargeArc))
                endAngle -= 2 * Math.PI;


        }

        /// <summary>
        /// IsSweep is flipped along with the swap because GetParameters picks the center's side
        /// from both the chord direction and IsSweep; swapping the points alone would move the
        /// center across the chord.
        /// </summary>
        public override void Reverse()
        {
            IsSweep = !IsSweep;
            var p = StartPoint;
            StartPoint = EndPoint;
            EndPoint = p;


        }

    }
}
