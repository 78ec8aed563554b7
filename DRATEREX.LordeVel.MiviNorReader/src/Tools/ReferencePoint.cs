/*
 * Holds a named reference point that keeps one origin in metric and one in imperial coordinates,
 * and picks between them by unit. FromItem builds an instance from an XML item's attributes. It
 * returns a CoordinateSystem, which is assignable to ReferencePoint, when both u-axis and v-axis
 * attributes are present. Copy duplicates both origins into new XyzPoint objects, so moving a
 * copy's origin does not touch the source.
 */
using DRATEREX.LordeVel.Geometry;
using DRATEREX.LordeVel.MiviNorReader.Output;
using static DRATEREX.LordeVel.MiviNorReader.Output.ToolAssembly;
using DRATEREX.LordeVel.MiviNorReader.Properties;
using DRATEREX.LordeVel.MiviNorReader.Xml;
using System;
using System.Numerics;

namespace DRATEREX.LordeVel.MiviNorReader.Tools
{
    public class ReferencePoint
    {
        public ReferencePoint()
        {
            Name = string.Empty;
        }

        public ReferencePoint(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public CoordinateSystemType Type { get; set; }

        public string Description { get; set; }

        public string EditDimensions { get; set; }

        /// <summary>
        /// Both origins start at zero, so GetOrigin and SameOrigin have a point to read on a
        /// freshly built instance.
        /// </summary>
        public XyzPoint Origin { get; set; } = new XyzPoint(0, 0, 0);

        public XyzPoint ImperialOrigin { get; set; } = new XyzPoint(0, 0, 0);

        public virtual ReferencePoint Copy()
        {
            return new ReferencePoint(Name)
            {
                Type = this.Type,
                Description = this.Description,
                EditDimensions = this.EditDimensions,
                Origin = new XyzPoint(Origin.X, Origin.Y, Origin.Z),
                ImperialOrigin = new XyzPoint(ImperialOrigin.X, ImperialOrigin.Y, ImperialOrigin.Z)
            };
        }

        /// <summary>
        /// Any unit value other than the metric one, including out-of-range integers, selects
        /// ImperialOrigin. W is 1 to mark a position, so a 4x4 transform's translation applies. The
        /// casts from double to float can drop precision.
        /// </summary>
        public Vector4 GetOrigin(int unit)
        {
            if (unit == (int)UnitType.Metric)
            {
                return new Vector4((float)Origin.X, (float)Origin.Y, (float)Origin.Z, 1);
            }
            else
            {
                return new Vector4((float)ImperialOrigin.X, (float)ImperialOrigin.Y, (float)ImperialOrigin.Z, 1);
            }
        }

        /// <summary>
        /// Compares only the origin for the chosen unit. The default tolerances differ tenfold,
        /// 0.001 for metric and 0.0001 for imperial. other must not be null, because its origin is
        /// read directly.
        /// </summary>
        public bool SameOrigin(ReferencePoint other, UnitType unit = UnitType.Metric,
            double metricTolerance = 0.001, double imperialTolerance = 0.0001)
        {
            if (unit == UnitType.Metric)
            {
                return Origin.Equals(other.Origin, metricTolerance);
            }
            else
            {
                return ImperialOrigin.Equals(other.ImperialOrigin, imperialTolerance);
            }
        }

        public static ReferencePoint FromItem(Item item)
        {
            var name = item.FindAttribute("name");
            var type = item.FindAttribute("type");
            var description = item.FindAttribute("description");
            var origin = item.FindAttribute("origin");
            var imperialOrigin = item.FindAttribute("imperialValue");
            // All five attributes are mandatory. If any one is absent, the method throws a plain
            // Exception with the resource message rather than returning null.
            if (name == null || type == null || description == null || origin == null || imperialOrigin == null)
            {
                throw new Exception(Resources.InvalidCoordinateSystemXmlAttribute);
            }

            // The match is case-insensitive. A type string that does not parse falls back to
            // Unknown instead of failing.
            if (!Enum.TryParse(type.Item2, true, out CoordinateSystemType t))
            {
                t = CoordinateSystemType.Unknown;
            }

            var u = item.FindAttribute("u-axis");
            var v = item.FindAttribute("v-axis");
            ReferencePoint r;
            // The result becomes a CoordinateSystem only when both axes exist. With just one axis,
            // it is a plain ReferencePoint and that axis is ignored.
            if (u != null && v != null)
            {
                var c = new CoordinateSystem(name.Item2)
                {
                    U = XyzVector.ParseXyzVector(u.Item2),
                    V = XyzVector.ParseXyzVector(v.Item2)
                };
                // The parsed axes are scaled to unit length, so (2,0,0) is stored as (1,0,0).
                c.U = c.U.Normalize();
                c.V = c.V.Normalize();
                r = c;
            }
            else
            {
                r = new ReferencePoint(name.Item2);
            }

            // These are set after the branch, so both result kinds get them. EditDimensions is not
            // read from the item and stays null.
            r.Type = t;
            r.Description = description.Item2;
            r.Origin = XyzPoint.ParseXyzPoint(origin.Item2);
            r.ImperialOrigin = XyzPoint.ParseXyzPoint(imperialOrigin.Item2);

            return r;
        }
    }
}
