using System.Collections.Generic;
using DRATEREX.LordeVel.Utilities;
using Esprit;
using EspritGeometry;
using EspritGeometryBase;

namespace DRATEREX.MiviNorExtension.Features
{
    /// <summary>
    /// Helper methods for ESPRIT COM geometry object creation and conversion.
    /// Provides factory methods for creating ESPRIT geometry objects and
    /// conversion utilities between DRATEREX.LordeVel.Geometry types and ESPRIT COM types.
    /// </summary>
    public static class ComGeoHelper
    {
        /// <summary>
        /// Converts an ESPRIT Arc geometry object to an ESPRIT COM Arc.
        /// </summary>
        /// <param name="arcObj">The Arc object to convert.</param>
        /// <param name="zOffset">Optional Z-axis offset to apply to the arc center (default: 0).</param>
        /// <returns>An ESPRIT COM Arc object with the specified geometry properties.</returns>
        /// <remarks>
        /// Copies the center point, radius, angles, and orientation vectors.
        /// </remarks>
        public static ComArc ArcToComArc(Arc arcObj, double zOffset = 0.0)
        {
            // Only the center point gets zOffset. U and V are orientation vectors and are copied
            // unchanged, so the arc moves along Z but is never tilted.
            ComArc comArc = new ComArcClass();
            comArc.CenterPoint.SetXyz(arcObj.X, arcObj.Y, arcObj.Z + zOffset);
            comArc.Radius = arcObj.Radius;
            comArc.StartAngle = arcObj.StartAngle;
            comArc.EndAngle = arcObj.EndAngle;
            comArc.U.SetXyz(arcObj.Ux, arcObj.Uy, arcObj.Uz);
            comArc.V.SetXyz(arcObj.Vx, arcObj.Vy, arcObj.Vz);
            return comArc;
        }

        /// <summary>
        /// Converts an ESPRIT Segment geometry object to an ESPRIT COM Segment.
        /// </summary>
        /// <param name="segmentObj">The Segment object to convert.</param>
        /// <param name="zOffset">Optional Z-axis offset to apply to both start and end points (default: 0).</param>
        /// <returns>An ESPRIT COM Segment object with the specified geometry properties.</returns>
        /// <remarks>
        /// Preserves start and end point coordinates with optional vertical translation.
        /// </remarks>
        public static ComSegment SegmentToComSegment(Segment segmentObj, double zOffset = 0.0)
        {
            // Both ends get the same zOffset, so the segment is shifted and keeps its direction.
            ComSegment comSeg = new ComSegmentClass();
            comSeg.StartPoint.SetXyz(segmentObj.XStart, segmentObj.YStart, segmentObj.ZStart + zOffset);
            comSeg.EndPoint.SetXyz(segmentObj.XEnd, segmentObj.YEnd, segmentObj.ZEnd + zOffset);
            return comSeg;
        }

        /// <summary>
        /// Converts an XyPoint to an ESPRIT COM Point.
        /// </summary>
        /// <param name="point">The XyPoint to convert.</param>
        /// <returns>An ESPRIT COM Point geometry object with matching X and Y coordinates.</returns>
        /// <remarks>
        /// This is a direct coordinate conversion that preserves X and Y values as-is.
        /// For unit conversion, use the overload with convertMetricToInches parameter.
        /// </remarks>
        public static ComPoint ToComPoint(this DRATEREX.LordeVel.Geometry.XyPoint point)
        {
            // Z is left unset because the source point has only X and Y.
            var comPoint = new ComPointClass
            {
                X = point.X,
                Y = point.Y
            };

            return comPoint;
        }

        /// <summary>
        /// Converts an XyPoint to an ESPRIT COM Point with optional unit conversion.
        /// </summary>
        /// <param name="point">The XyPoint to convert.</param>
        /// <param name="convertMetricToInches">
        /// If true, converts coordinates from millimeters to units.
        /// If false, preserves coordinates as-is without conversion.
        /// </param>
        /// <returns>An ESPRIT COM Point geometry object with converted or unconverted coordinates.</returns>
        public static ComPoint ToComPoint(this DRATEREX.LordeVel.Geometry.XyPoint point, bool convertMetricToInches)
        {
            // When no conversion is asked for, this returns the same point the single-argument
            // overload builds.
            if (!convertMetricToInches)
            {
                return point.ToComPoint();
            }

            // Z is left unset here too. Only X and Y go through MmToUnits.
            var convertedXyPoint = new ComPointClass
            {
                X = point.X.MmToUnits(false),
                Y = point.Y.MmToUnits(false)
            };

            return convertedXyPoint;
        }

        /// <summary>
        /// Calculates the bounding box (axis-aligned box) for a collection of ESPRIT COM geometry elements.
        /// </summary>
        /// <param name="elements">Collection of ESPRIT COM geometry objects to find the bounding box for.</param>
        /// <returns>A tuple containing the minimum and maximum XYZ coordinates of the bounding box.</returns>
        /// <remarks>
        /// Iterates through all geometry elements that support bounding box computation (ComGeoBounded types),
        /// calculates their individual bounding boxes, and returns the encompassing volume containing all elements.
        /// </remarks>
        public static System.Tuple<DRATEREX.LordeVel.Geometry.XyzPoint, DRATEREX.LordeVel.Geometry.XyzPoint> GetBoundingBox(IEnumerable<ComGeoBase> elements)
        {
            // These zeros are placeholders. The first usable box overwrites all six values,
            // guarded by isFirst. If no element yields a box, the result is (0,0,0)-(0,0,0), which
            // cannot be told apart from a real box at the origin.
            double minX = 0.0;
            double minY = 0.0;
            double minZ = 0.0;
            double maxX = 0.0;
            double maxY = 0.0;
            double maxZ = 0.0;
            bool isFirst = true;
            foreach (ComGeoBase element in elements)
            {
                // Elements that are not ComGeoBounded are skipped, and so are bounded ones whose
                // box comes back null. Neither kind widens the result.
                if (element is ComGeoBounded comGeoBounded)
                {
                    var box = GetBox(comGeoBounded);
                    if (box != null)
                    {
                        if (isFirst)
                        {
                            isFirst = false;
                            minX = box.Item1.X;
                            minY = box.Item1.Y;
                            minZ = box.Item1.Z;
                            maxX = box.Item2.X;
                            maxY = box.Item2.Y;
                            maxZ = box.Item2.Z;
                        }
                        else
                        {
                            // Each axis is widened on its own, so the result is the smallest
                            // axis-aligned box that holds every element box. For example, boxes
                            // (0,0,0)-(1,1,1) and (-2,0.5,0)-(0,3,1) give (-2,0,0)-(1,3,1).
                            if (box.Item1.X < minX)
                            {
                                minX = box.Item1.X;
                            }

                            if (box.Item1.Y < minY)
                            {
                                minY = box.Item1.Y;
                            }

                            if (box.Item1.Z < minZ)
                            {
                                minZ = box.Item1.Z;
                            }

                            if (box.Item2.X > maxX)
                            {
                                maxX = box.Item2.X;
                            }

                            if (box.Item2.Y > maxY)
                            {
                                maxY = box.Item2.Y;
                            }

                            if (box.Item2.Z > maxZ)
                            {
                                maxZ = box.Item2.Z;
                            }
                        }
                    }
                }
            }

            return new System.Tuple<DRATEREX.LordeVel.Geometry.XyzPoint, DRATEREX.LordeVel.Geometry.XyzPoint>(new DRATEREX.LordeVel.Geometry.XyzPoint(minX, minY, minZ), new DRATEREX.LordeVel.Geometry.XyzPoint(maxX, maxY, maxZ));
        }

        /// <summary>
        /// Extracts the bounding box for a single bounded geometry element.
        /// </summary>
        /// <param name="element">The ESPRIT COM geometry element that supports bounding box computation.</param>
        /// <returns>A tuple of minimum and maximum XYZ points, or null if the box cannot be computed.</returns>
        private static System.Tuple<DRATEREX.LordeVel.Geometry.XyzPoint, DRATEREX.LordeVel.Geometry.XyzPoint> GetBox(ComGeoBounded element)
        {
            IComPoint min = null;
            IComPoint max = null;
            // Box returns the corners through the ref parameters. Starting both at null lets the
            // check below spot a call that filled neither.
            element.Box(ref min, ref max);
            // A missing corner means the element has no usable box. The caller then skips it.
            if (min == null || max == null)
            {
                return null;
            }

            return new System.Tuple<DRATEREX.LordeVel.Geometry.XyzPoint, DRATEREX.LordeVel.Geometry.XyzPoint>(new DRATEREX.LordeVel.Geometry.XyzPoint(min.X, min.Y, min.Z), new DRATEREX.LordeVel.Geometry.XyzPoint(max.X, max.Y, max.Z));
        }

    }
}
