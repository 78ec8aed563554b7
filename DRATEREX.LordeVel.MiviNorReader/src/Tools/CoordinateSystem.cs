/*
 * Models a named reference frame with an origin, an imperial origin and two axes U and V, from
 * which a third axis W = U × V is computed. Frames are built from an XML item's attributes, from a
 * pair of 4×4 matrices, or by copying. They convert back to matrices in two layouts: GetMatrix
 * puts U, V, W and the origin in rows, while GetMatrixUVW puts V, W, U and the chosen origin in
 * columns. CalculateRotation builds the row matrices of two frames and reduces their relative
 * rotation to an angle and axis through a quaternion.
 */
using System;
using static DRATEREX.LordeVel.MiviNorReader.Output.ToolAssembly;
using DRATEREX.LordeVel.MiviNorReader.Xml;
using System.Resources;
using DRATEREX.LordeVel.Geometry;
using System.Xml.Linq;
using System.Numerics;

namespace DRATEREX.LordeVel.MiviNorReader.Tools
{
    public class CoordinateSystem : ReferencePoint
    {
        private const int UnitMetric = (int)UnitType.Metric;

        public CoordinateSystem(string name)
            : base(name)
        {
            // Property initializers run before this body, so a frame made from a name alone has U
            // = (0,0,1) and V = (1,0,0), giving W = (0,1,0), rather than the initializer values.
            U = new XyzVector(0, 0, 1);
            V = new XyzVector(1, 0, 0);

        }



        public XyzVector U { get; set; } = new XyzVector(1, 0, 0);
        public XyzVector V { get; set; } = new XyzVector(0, 1, 0);

        public CoordinateSystem(string name, XyzVector u, XyzVector v)
            : base(name)
        {
            U = u;
            V = v;
        }

        /// <summary>
        /// All five attributes must be present, or the localized invalid-attribute message is
        /// thrown; Item2 of each found attribute holds its text.
        /// </summary>
        public static CoordinateSystem FromItem(Item item)
        {
            var nameAttribute = item.FindAttribute("name");
            var type = item.FindAttribute("type");
            var description = item.FindAttribute("description");
            var origin = item.FindAttribute("origin");
            var imperialOrigin = item.FindAttribute("imperialValue");

            if (nameAttribute == null || type == null || description == null || origin == null
                 || imperialOrigin == null)
            {
                throw new System.Exception(Properties.Resources.InvalidCoordinateSystemXmlAttribute);
            }

            CoordinateSystem coordinate = new CoordinateSystem(nameAttribute.Item2);
            // Parsing ignores case, and an unrecognized type becomes Unknown instead of failing.
            var parsed = Enum.TryParse<CoordinateSystemType>(type.Item2, true, out CoordinateSystemType csType);
            if (!parsed)
            {
                csType = CoordinateSystemType.Unknown;
            }
            coordinate.Type = csType;
            coordinate.Description = description.Item2;
            coordinate.Origin = Geometry.XyzPoint.ParseXyzPoint(origin.Item2);
            coordinate.ImperialOrigin = Geometry.XyzPoint.ParseXyzPoint(imperialOrigin.Item2);

            // A missing axis keeps the name-only constructor's default.
            var uAxisAttribute = item.FindAttribute("u-axis");
            if (uAxisAttribute != null)
            {
                coordinate.U = Geometry.XyzVector.ParseXyzVector(uAxisAttribute.Item2);
            }

            var vAxisAttribute = item.FindAttribute("v-axis");
            if (vAxisAttribute != null)
            {
                coordinate.V = Geometry.XyzVector.ParseXyzVector(vAxisAttribute.Item2);
            }

            // Both axes are normalized, so the item may give them at any length.
            coordinate.U = coordinate.U.Normalize();
            coordinate.V = coordinate.V.Normalize();

            return coordinate;
        }

        /// <summary>
        /// Reverses the GetMatrixUVW layout: origin from the fourth column, U from the third, V
        /// from the first, so GetMatrixUVW's metric and inch results rebuild the frame up to float
        /// precision. Only the origin is read from the inch matrix.
        /// </summary>
        public static CoordinateSystem FromMatrix4x4(System.Numerics.Matrix4x4 metricMatrix, System.Numerics.Matrix4x4 inchMatrix, string name, string description, CoordinateSystemType coordinateSystemType)
        {
            CoordinateSystem coordinate = new CoordinateSystem(name)
            {
                Description = description,
                Type = coordinateSystemType,
                Origin = new XyzPoint(metricMatrix.M14, metricMatrix.M24, metricMatrix.M34),
                ImperialOrigin = new XyzPoint(inchMatrix.M14, inchMatrix.M24, inchMatrix.M34),
                U = new XyzVector(metricMatrix.M13, metricMatrix.M23, metricMatrix.M33),
                V = new XyzVector(metricMatrix.M11, metricMatrix.M21, metricMatrix.M31)
            };

            return coordinate;
        }


        /// <summary>
        /// New point and vector objects are built for every field, so changing the copy's axes or
        /// origins leaves this instance alone.
        /// </summary>
        public override ReferencePoint Copy()
        {
            return new CoordinateSystem(Name)
            {
                Type = Type,
                Description = Description,
                Origin = new XyzPoint(Origin.X, Origin.Y, Origin.Z),
                ImperialOrigin = new XyzPoint(ImperialOrigin.X, ImperialOrigin.Y, ImperialOrigin.Z),
                U = new XyzVector(U.X, U.Y, U.Z),
                V = new XyzVector(V.X, V.Y, V.Z)
            };
        }

        /// <summary>
        /// Not stored; recomputed from the current U and V on every access.
        /// </summary>
        public XyzVector W => XyzVector.CrossProduct(U, V);

        /// <summary>
        /// Only Origin, U and V are compared; name, type, description and ImperialOrigin are
        /// ignored.
        /// </summary>
        public bool Equals(CoordinateSystem other, double tolerance)
        {
            return Origin.Equals(other.Origin, tolerance) && U.Equals(other.U, tolerance) && V.Equals(other.V, tolerance);
        }

        /// <summary>
        /// Valid means both axes have unit length and their dot product counts as zero for
        /// NumericExtensions.IsZero.
        /// </summary>
        public bool IsValid()
        {
            if (!U.IsNormalized || !V.IsNormalized)
                return false;
            return Utilities.NumericExtensions.IsZero(XyzVector.DotProduct(U, V));
        }

        /// <summary>
        /// Rows 1 to 3 hold U, V and W, and row 4 holds the origin, the System.Numerics row-vector
        /// form with translation in M41 to M43; every value is narrowed to float.
        /// </summary>
        public System.Numerics.Matrix4x4 GetMatrix()
        {
            return new System.Numerics.Matrix4x4((float)U.X, (float)U.Y, (float)U.Z, 0,
                                                 (float)V.X, (float)V.Y, (float)V.Z, 0,
                                                 (float)W.X, (float)W.Y, (float)W.Z, 0,
                                                 (float)Origin.X, (float)Origin.Y, (float)Origin.Z, 1);
        }

        /// <summary>
        /// Columns 1 to 3 hold V, W and U and column 4 the origin; any unit other than metric
        /// selects ImperialOrigin.
        /// </summary>
        public System.Numerics.Matrix4x4 GetMatrixUVW(int unit)
        {
            if (unit == UnitMetric)
                return new System.Numerics.Matrix4x4((float)V.X, (float)W.X, (float)U.X, (float)Origin.X,
                                                     (float)V.Y, (float)W.Y, (float)U.Y, (float)Origin.Y,
                                                     (float)V.Z, (float)W.Z, (float)U.Z, (float)Origin.Z,
                                                     0, 0, 0, 1);

            return new System.Numerics.Matrix4x4((float)V.X, (float)W.X, (float)U.X, (float)ImperialOrigin.X,
                                                 (float)V.Y, (float)W.Y, (float)U.Y, (float)ImperialOrigin.Y,
                                                 (float)V.Z, (float)W.Z, (float)U.Z, (float)ImperialOrigin.Z,
                                                 0, 0, 0, 1);
        }

        /// <summary>
        /// sqrt(1 − w²) is sin(angle/2), so dividing by it yields the unit axis; for 90° about Z, w
        /// ≈ 0.7071 gives angle π/2 and axis (0,0,1). A zero sine means no rotation, and the raw
        /// components are returned to avoid dividing by zero.
        /// </summary>
        static private void GetAngleAndVectorFromQuat(System.Numerics.Quaternion q, out double angle, out XyzVector axis)
        {
            var y = System.Math.Sqrt(1 - q.W * q.W);
            angle = 2 * System.Math.Acos(q.W);

            axis = Utilities.NumericExtensions.IsZero(y)
                ? new XyzVector(q.X, q.Y, q.Z)
                : new XyzVector(q.X / y, q.Y / y, q.Z / y);
        }

        public static void CalculateRotation(CoordinateSystem cs1, CoordinateSystem cs2, out double angle, out XyzVector axis)
        {
            // Frames whose axes match within the threshold return a zero angle about Z without any
            // matrix work; origins are not compared.
            if (cs1.U.Equals(cs2.U, XyzVector.DistanceThreshold) && cs1.V.Equals(cs2.V, XyzVector.DistanceThreshold))
            {
                axis = new XyzVector(0, 0, 1);
                angle = 0;

                return;
            }

            var m1 = cs1.GetMatrix();
            var m2 = cs2.GetMatrix();

            // Inversion fails for a singular matrix, for instance when U is parallel to V and W is
            // zero.
            if (!System.Numerics.Matrix4x4.Invert(m1, out System.Numerics.Matrix4x4 m1Inv))
            {
                throw new Exception(Properties.Resources.CantInvertMatrix);
            }

            // Quaternion.CreateFromRotationMatrix reads only the upper 3×3 block, and with both
            // fourth columns (0,0,0,1) that block is the product of the two rotations, so the
            // origins do not affect the result.
            GetAngleAndVectorFromQuat(System.Numerics.Quaternion.CreateFromRotationMatrix(System.Numerics.Matrix4x4.Multiply(m1Inv, m2)), out angle, out axis);
        }

    }
}
