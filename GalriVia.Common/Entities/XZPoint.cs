/*
 * Holds a point with settable coordinates. DistanceTo measures only in the x–y plane and ignores
 * z, so (0,0,5) to (3,4,0) gives 5, and it throws NullReferenceException when other is null.
 */
using System;

namespace GalriVia.Common.PublicEntity
{
    /// <summary>
    /// 平面上的点（z 一般为 0）
    /// </summary>
    public class XZPoint
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public XZPoint() { }

        public XZPoint(double x, double y) : this(x, y, 0) { }

        public XZPoint(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>两点的平面距离</summary>
        public double DistanceTo(XZPoint other)
        {
            double dx = other.x - x, dy = other.y - y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Prints x and y only; z is left out.
        /// </summary>
        public override string ToString() => "(" + x + "," + y + ")";
    }
}
