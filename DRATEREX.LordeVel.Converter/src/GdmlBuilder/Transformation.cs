using System;
using System.Numerics;
using DRATEREX.LordeVel.Geometry;

namespace DRATEREX.GdmlBuilder.Assembly
{
    /// <summary>
    /// A placement: a rotation by an angle about an axis through a center, then an offset.
    /// </summary>
    public class Transformation
    {
        /// <summary>
        /// Each get returns a new instance, whose matrix is the identity.
        /// </summary>
        public static Transformation ZeroTransformation => new Transformation(new XyzVector(0, 0, 0));

        /// <summary>
        /// Offset only. With angle 0 the axis and center have no effect.
        /// </summary>
        public Transformation(XyzVector offset)
            : this(offset, XyzPoint.Origin, new XyzVector(0, 0, 1), 0)
        {
        }

        /// <summary>
        /// rotationAxis must not be zero, since normalizing a zero vector gives NaN. All values are
        /// narrowed to float.
        /// </summary>
        public Transformation(XyzVector offset, XyzPoint center, XyzVector rotationAxis, double angleDegrees)
        {
            // Example: a 90° turn about Z through center (1,0,0) moves point (2,0,0) to (1,1,0),
            // and then the offset is added.
            var centerVector = new Vector3((float)center.X, (float)center.Y, (float)center.Z);
            var axis = Vector3.Normalize(new Vector3((float)rotationAxis.X, (float)rotationAxis.Y, (float)rotationAxis.Z));

            // System.Numerics multiplies row vectors: the leftmost matrix is applied first.
            Matrix = Matrix4x4.CreateTranslation(-centerVector)
                * Matrix4x4.CreateFromAxisAngle(axis, (float)(angleDegrees * Math.PI / 180))
                * Matrix4x4.CreateTranslation(centerVector + new Vector3((float)offset.X, (float)offset.Y, (float)offset.Z));
        }

        public Matrix4x4 Matrix { get; }
    }
}
