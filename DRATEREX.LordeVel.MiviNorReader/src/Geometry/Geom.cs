using System;
using System.Collections.Generic;
using System.Linq;

namespace DRATEREX.LordeVel.Geometry
{
    public static class Geom
    {
        public static double GetDistance(XyPoint p1, XyPoint p2)
        {
            return Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
        }

        /// <summary>
        /// 1 when the closed polyline runs counter-clockwise, -1 when clockwise, 0 when it encloses no area.
        /// </summary>
        public static int PolylineDirection(IEnumerable<XyPoint> points)
        {
            // Shoelace sum. The modulo joins the last point back to the first, so the polyline is
            // treated as closed. With an empty list the loop never runs and the result is 0.
            var list = points.ToList();
            double area = 0;
            for (int i = 0; i < list.Count; i++)
            {
                var next = list[(i + 1) % list.Count];
                area += list[i].X * next.Y - next.X * list[i].Y;
            }

            // Example: (0,0), (1,0), (1,1), (0,1) sums to 2 and gives 1.
            return Math.Sign(area);
        }

        /// <summary>
        /// The same angle in the range [0, 2 pi).
        /// </summary>
        public static double AdjustAngleTo2Pi(double angle)
        {
            // C# % keeps the sign of the dividend, so -pi/2 stays -pi/2 here. Adding 2 pi then
            // gives 3 pi/2.
            angle %= 2 * Math.PI;
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }
    }
}
