using System.Collections.Generic;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using Xunit;

namespace GalriVia.Tests
{
    /// <summary>ConSet 的几何规则：引擎的梁、跨、标注判断都建立在这几条上</summary>
    public class EngineGeometryTests
    {
        /// <summary>
        /// Third row: the lines cross at x = 6, past the first segment's 0..4, so the result is
        /// false and p goes unchecked.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 10, 10, 0, 10, 10, 0, true, 5, 5)]      // 两线段相交于中点
        [InlineData(0, 0, 10, 0, 0, 5, 10, 5, false, 0, 0)]       // 平行
        [InlineData(0, 0, 4, 0, 6, -5, 6, 5, false, 0, 0)]        // 交点在第一条线段之外
        public void GetIntersection(double a1x, double a1y, double a2x, double a2y, double b1x, double b1y, double b2x, double b2y, bool hit, double x, double y)
        {
            XZPoint p = new XZPoint();
            bool found = ConSet.GetIntersection(new XZPoint(a1x, a1y), new XZPoint(a2x, a2y), new XZPoint(b1x, b1y), new XZPoint(b2x, b2y), ref p);
            Assert.Equal(hit, found);
            if (hit)
            {
                Assert.Equal(x, p.x, 6);
                Assert.Equal(y, p.y, 6);
            }
        }

        [Theory]
        [InlineData(20, 1, 0, 0, 10, 0, 20, 0)]   // 垂足可在线段的延长线上
        public void CalPfoot(double px, double py, double x1, double y1, double x2, double y2, double fx, double fy)
        {
            // The foot from (20, 1) on the line through (0, 0)-(10, 0) is (20, 0), past the
            // segment end at 10.
            ConSet.CalPfoot(px, py, x1, y1, x2, y2, out double x, out double y);
            Assert.Equal(fx, x, 6);
            Assert.Equal(fy, y, 6);
        }

        [Theory]
        [InlineData(5, 5, 0, true)]
        [InlineData(15, 5, 0, false)]
        [InlineData(10.5, 5, 0, false)]  // 边外 0.5，无容差
        [InlineData(10.5, 5, 1, true)]   // 容差 1 内算在内
        [InlineData(2, 8, 0, false)]     // 凹角的缺口里
        public void IsPointInPolyLine(double x, double y, double res, bool inside)
        {
            // L 形：左上角缺一块
            List<XZPoint> l = new List<XZPoint> { new XZPoint(0, 0), new XZPoint(10, 0), new XZPoint(10, 10), new XZPoint(4, 10), new XZPoint(4, 6), new XZPoint(0, 6) };
            // The notch is x 0..4, y 6..10, so (2, 8) is outside. (10.5, 5) is 0.5 beyond the
            // right edge and counts only when res ≥ 0.5.
            Assert.Equal(inside, ConSet.IsPointInPolyLine(x, y, l, res));
        }

        [Theory]
        [InlineData(20, -4, 0, 0, 10, 0, 4)]    // 到直线（非线段）的距离
        public void GetCXDistLine(double px, double py, double x1, double y1, double x2, double y2, double d)
        {
            // (20, -4) lies past the segment's end, yet the result is its distance 4 to the
            // infinite line y = 0.
            Assert.Equal(d, ConSet.GetCXDistLine(px, py, x1, y1, x2, y2), 6);
        }
    }
}
