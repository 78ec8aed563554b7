/*
 * Maps profile arcs and segments to the fifteen-value arrays written into the tool geometry block.
 * Any other element type throws ArgumentOutOfRangeException.
 */
using System;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.LordeVel.MiviNorReader.Profile;

namespace DRATEREX.EspritTool.Etl
{
    public class ProfileElementConverter
    {
        public EtlToolGeometryElement ConvertToEtlElement(ProfileElement element)
        {
            if (element is ProfileArc arc)
            {
                return new EtlToolGeometryElement(ElementType.Arc, GetElements(arc));
            }

            if (element is ProfileSegment segment)
            {
                return new EtlToolGeometryElement(ElementType.Segment, GetElements(segment));
            }

            throw new ArgumentOutOfRangeException(nameof(element));
        }

        /// <summary>
        /// The values come in groups of three with z fixed at 0: start point, start-to-end vector,
        /// end point, then two zero groups. From (1,2) to (4,6) this gives 1,2,0, 3,4,0, 4,6,0 and
        /// six zeros.
        /// </summary>
        private double[] GetElements(ProfileSegment segment)
        {
            return new double[]
            {
                segment.StartPoint.X, segment.StartPoint.Y, 0,
                segment.EndPoint.X - segment.StartPoint.X, segment.EndPoint.Y - segment.StartPoint.Y, 0,
                segment.EndPoint.X, segment.EndPoint.Y, 0,
                0, 0, 0,
                0, 0, 0
            };
        }

        /// <summary>
        /// Holds the center with z 0, the radius, then 1,0,0 and 0,1,0, and the start and end
        /// angles in slots 10 and 11. The last three slots stay zero from the array's
        /// initialization.
        /// </summary>
        private double[] GetElements(ProfileArc arc)
        {
            var result = new double[15];
            //get parameters of arc
            arc.GetParameters(out var center, out var startAngle, out var endAngle);

            result[0] = center.X;
            result[1] = center.Y;
            result[2] = 0;
            result[3] = arc.Radius;
            result[4] = 1;
            result[5] = 0;
            result[6] = 0;
            result[7] = 0;
            result[8] = 1;
            result[9] = 0;
            result[10] = startAngle;
            result[11] = endAngle;

            return result;
        }
    }
}
