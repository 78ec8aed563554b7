/*
 * Treats two coordinate systems as equal when their origins and U axes match within a tolerance,
 * which defaults to 0.005.
 */
using System.Collections.Generic;
using DRATEREX.LordeVel.Geometry;
using DRATEREX.LordeVel.MiviNorReader.Tools;

namespace DRATEREX.LordeVel.Converter.Gdml
{
    /// <summary>
    /// Equality comparer for CoordinateSystems.
    /// </summary>
    public class IgnoreRotationAxisEqualityComparer : IEqualityComparer<CoordinateSystem>
    {
        private readonly double _coordinateSystemEqualityThreshold;

        public IgnoreRotationAxisEqualityComparer(double coordinateSystemEqualityThreshold = 0.005)
        {
            _coordinateSystemEqualityThreshold = coordinateSystemEqualityThreshold;
        }
        
        public bool Equals(CoordinateSystem x, CoordinateSystem y)
        {
            // Any null argument gives false, even when both arguments are null.
            if (x is null || y is null)
            {
                return false;
            }
            
            if (!x.Origin.Equals(y.Origin, _coordinateSystemEqualityThreshold))
            {
                return false;
            }

            // Only Origin and U are compared, and no other member of the coordinate system is
            // checked.
            if (!x.U.Equals(y.U, _coordinateSystemEqualityThreshold))
            {
                return false;
            }

            return true;
        }

        public int GetHashCode(CoordinateSystem obj)
        {
            // A constant hash puts every instance in one bucket, so hashed collections settle
            // matches through Equals alone, because tolerance-based matches have no consistent
            // hash codes.
            return 0;
        }
    }
}
