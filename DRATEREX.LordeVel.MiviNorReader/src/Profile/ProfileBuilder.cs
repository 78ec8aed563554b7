/*
 * Builds an ordered chain of 2D profile elements, straight segments and arcs, in which each new
 * element starts where the previous one ended. Adds that take an explicit start point close any
 * gap to the last end with a straight bridging segment, or reuse the last end when the gap is
 * within SegmentTolerance. Elements shorter than that tolerance are dropped. Points near X = 0 can
 * be snapped onto the Y axis. The finished chain can be reversed, read back as a vertex sequence
 * for a direction test, or trimmed of a final segment lying on the Y axis.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRATEREX.LordeVel.Geometry;
using DRATEREX.LordeVel.Utilities;

namespace DRATEREX.LordeVel.MiviNorReader.Profile
{
    public class ProfileBuilder
    {
        /// <summary>
        /// The Add methods keep this list continuous, so each element's StartPoint is the previous
        /// element's EndPoint.
        /// </summary>
        private readonly List<ProfileElement> _items = new List<ProfileElement>();

        /// <summary>
        /// CreateCylindricalProfile passes 0 for both tolerances, so only exactly coincident points
        /// are merged there.
        /// </summary>
        public ProfileBuilder(bool snapToYAxis, double segmentTolerance = 0.001, double snapToYAxisTolerance = 0.001)
        {
            SnapToYAxis = snapToYAxis;
            SegmentTolerance = segmentTolerance;
            SnapToYAxisTolerance = snapToYAxisTolerance;
        }

        public double SegmentTolerance { get; }

        public double SnapToYAxisTolerance { get; }

        public bool SnapToYAxis  { get; }

        public IEnumerable<ProfileElement> GetItems()
        {
            return _items;
        }

        /// <summary>
        /// Example with tolerance 0.001 and last end (5, 0): a start of (5.0005, 0) is replaced by
        /// (5, 0), but a start of (6, 0) first adds a bridge from (5, 0) to (6, 0).
        /// </summary>
        public void AddSegment(XyPoint startPoint, XyPoint endPoint)
        {
            // Read before anything is added, because a bridging segment would move LastPoint.
            XyPoint lastPoint = LastPoint;

            // this is used for snap to the Y axis concept
            startPoint = GetSnappedPoint(startPoint);
            endPoint = GetSnappedPoint(endPoint);

            if (lastPoint != null)
            {
                if (Geom.GetDistance(startPoint, lastPoint) > SegmentTolerance)
                {
                    _items.Add(new ProfileSegment
                    {
                        StartPoint = lastPoint,
                        EndPoint = startPoint
                    });
                }
                else
                {
                    // Reusing the existing end absorbs small gaps so the chain joins exactly.
                    startPoint = lastPoint;
                }
            }

            // We test the distance here to ensure no segments get added that are less than Segment Tolerance.
            if (Geom.GetDistance(startPoint, endPoint) > SegmentTolerance)
            {
                _items.Add(new ProfileSegment
                {
                    StartPoint = startPoint,
                    EndPoint = endPoint
                });
            }
        }

        /// <summary>
        /// Unlike the two-point overload this applies no length check, so a zero-length segment can
        /// be added.
        /// </summary>
        public void AddSegment(XyPoint endPoint)
        {
            XyPoint lastPoint = LastPoint;

            // this is used for snap to the Y axis concept
            endPoint = GetSnappedPoint(endPoint);

            if (lastPoint == null)
            {
                throw new InvalidDataException("The item list is empty");
            }

            _items.Add(new ProfileSegment
            {
                StartPoint = lastPoint!,
                EndPoint = endPoint
            });
        }

        /// <summary>
        /// Joins to the chain exactly like the two-point AddSegment; the bridge is always a
        /// straight ProfileSegment, and the radius and flags are stored unchecked.
        /// </summary>
        public void AddArc(XyPoint startPoint, XyPoint endPoint, double radius, bool isLargeArc, bool sweep)
        {
            XyPoint lastPoint = LastPoint;

            // this is used for snap to the Y axis concept
            startPoint = GetSnappedPoint(startPoint);
            endPoint = GetSnappedPoint(endPoint);

            if (lastPoint != null)
            {
                if (Geom.GetDistance(startPoint, lastPoint) > SegmentTolerance)
                {
                    _items.Add(new ProfileSegment
                    {
                        StartPoint = lastPoint,
                        EndPoint = startPoint
                    });
                }
                else
                {
                    startPoint = lastPoint;
                }
            }

            // We test the distance here to ensure no segments get added that are less than Segment Tolerance.
            if (Geom.GetDistance(startPoint, endPoint) > SegmentTolerance)
            {
                _items.Add(new ProfileArc
                {
                    StartPoint = startPoint,
                    EndPoint = endPoint,
                    Radius = radius,
                    IsLargeArc = isLargeArc,
                    IsSweep = sweep
                });
            }
        }

        /// <summary>
        /// Looks only at the final element and tests its X values with IsZero's own tolerance, not
        /// SnapToYAxisTolerance; one call removes at most one element.
        /// </summary>
        public bool RemoveClosingSegmentOnYAxis()
        {
            if (!_items.Any())
            {
                return false;
            }

            ProfileElement item = _items.Last();

            if (item.StartPoint.X.IsZero() && item.EndPoint.X.IsZero())
            {
                _items.RemoveAt(_items.Count - 1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null result tells the Add methods there is nothing to join to.
        /// </summary>
        public XyPoint? LastPoint
        {
            get
            {
                if (_items.Any())
                {
                    return _items.Last().EndPoint;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Each element swaps its ends and then the order is reversed, so A→B, B→C becomes C→B, B→A
        /// and stays continuous.
        /// </summary>
        public void Reverse()
        {
            foreach (ProfileElement item in _items)
            {
                item.Reverse();
            }

            _items.Reverse();
        }

        public int GetDirection()
        {
            return Geom.PolylineDirection(GetPoints());
        }

        /// <summary>
        /// Yields n+1 points for n elements and nothing when empty; being an iterator, it reads the
        /// list only when enumerated.
        /// </summary>
        public IEnumerable<XyPoint> GetPoints()
        {
            if (_items.Any())
            {
                yield return _items[0].StartPoint;
                
                foreach (ProfileElement item in _items)
                {
                    yield return item.EndPoint;
                }
            }
            else
            {
                yield break;
            }
        }

        /// <summary>
        /// Example with radius 10, y0 0 and y1 50: (0,0)→(10,0)→(10,50)→(0,50), and (0,50)→(0,0) is
        /// added when the flag is false. With radius 0 the first segment is dropped, so the next
        /// call throws.
        /// </summary>
        public static ProfileBuilder CreateCylindricalProfile(double radius, double y0, double y1, bool removeClosingSegmentOnYAxis = true)
        {
            ProfileBuilder profile = new ProfileBuilder(false, 0, 0);
            
            profile.AddSegment(new XyPoint(0, y0), new XyPoint(radius, y0));
            profile.AddSegment(new XyPoint(radius, y1));
            profile.AddSegment(new XyPoint(0, y1));

            // The closing segment is removed simply by never adding it.
            if (!removeClosingSegmentOnYAxis)
            {
                profile.AddSegment(new XyPoint(0, y0));
            }

            return profile;
        }

        /// <summary>
        /// With the default 0.001 tolerance, (0.0004, 7) becomes (0, 7). A point is returned
        /// unchanged when snapping is off.
        /// </summary>
        private XyPoint GetSnappedPoint(XyPoint point)
        {
            // if a point has a X value within SnapToYAxisTolerance of 0,
            // force it to the Y axis.

            if (SnapToYAxis  && point.X.IsZero(SnapToYAxisTolerance))
            {
                return new XyPoint(0, point.Y);
            }
            else
            {
                return point;
            }
        }
    }

    /// <summary>
    /// Base type for chain elements. Both ends default to (0, 0), and Reverse must swap them so
    /// that ProfileBuilder.Reverse keeps the chain continuous.
    /// </summary>
    public abstract class ProfileElement
    {
        public virtual XyPoint StartPoint { get; set; } = new XyPoint(0, 0);

        public virtual XyPoint EndPoint { get; set; } = new XyPoint(0, 0);

        public abstract void Reverse();
    }

    public class ProfileSegment : ProfileElement
    {
        public override void Reverse()
        {
            XyPoint startPoint = StartPoint;
            StartPoint = EndPoint;
            EndPoint = startPoint;
        }
    }
}
