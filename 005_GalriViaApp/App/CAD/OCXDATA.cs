/*
 * Geometry helpers for the interface, working on CAD entities and XZEL elements. Most methods pass
 * their arguments straight to ConSet, or to CADSSet for line weight, and turn XZELLine or
 * MxDrawLine into XZLine where ConSet expects one. Only isRepeatLine, findCentroid and
 * getMidPointOnCircle compute anything here. isRepeatLine uses Fabric.RepeatPointMaxDistance as
 * its collinearity tolerance, findCentroid uses the shoelace sums, and getMidPointOnCircle works
 * from atan2 angles. The class keeps no state, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using ElviTia;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.CAD
{
    /// <summary>
    /// 界面的几何计算（对 CAD 图元和交给引擎的 XZEL 图元）；与引擎相同的计算即 ConSet 的同名方法
    /// </summary>
    public static class OCXDATA
    {
        public static void calPfoot(double px, double py, double x1, double y1, double x2, double y2, out double footX, out double footY)
        {
            ConSet.CalPfoot(px, py, x1, y1, x2, y2, out footX, out footY);
        }

        public static double getCXDistLine(double px, double py, double x1, double y1, double x2, double y2)
        {
            return ConSet.GetCXDistLine(px, py, x1, y1, x2, y2);
        }

        public static double lineDistance(double x1, double y1, double x2, double y2)
        {
            return ConSet.LineSpace(x1, y1, x2, y2);
        }

        public static MxDrawPoint getAnotherPoint(MxDrawPoint p, double length, double angle)
        {
            return ConSet.getAnotherPt(p, length, angle);
        }

        public static bool getIntersection(XZPoint a1, XZPoint a2, XZPoint b1, XZPoint b2, ref XZPoint point, double tolerance, double parallelTolerance)
        {
            return ConSet.GetIntersection(a1, a2, b1, b2, ref point, tolerance, parallelTolerance);
        }

        public static void getParallelLine(double x1, double y1, double x2, double y2, double dist,
            out double lx0, out double ly0, out double lx1, out double ly1, out double rx0, out double ry0, out double rx1, out double ry1)
        {
            // C# requires the out parameters to be assigned before they can be passed by ref to
            // ConSet, so all eight start at 0; any that ConSet does not set stay 0.
            lx0 = ly0 = lx1 = ly1 = rx0 = ry0 = rx1 = ry1 = 0;
            ConSet.GetParallelLine(x1, y1, x2, y2, dist, ref lx0, ref ly0, ref lx1, ref ly1, ref rx0, ref ry0, ref rx1, ref ry1);
        }

        public static bool isHorizLineXZ(XZPoint a, XZPoint b)
        {
            return ConSet.isHorizLineXZ(a, b);
        }

        public static bool isPointInPolyLine(double x, double y, List<XZPoint> points, float res)
        {
            return ConSet.IsPointInPolyLine(x, y, points, res);
        }

        public static string replaceGJ(string text)
        {
            return ConSet.ReplaceGJ(text);
        }

        public static MCAD_LWEIGHT getWidth(MxDrawEntity entity, MxDrawDatabase db)
        {
            return CADSSet.getWidth(entity, db);
        }

        public static bool isPtInLineNewXZ4BreakLine(XZPoint p, XZPoint a, XZPoint b, double tolerance, double relativeTolerance)
        {
            return ConSet.IsPtInLineNewXZ4BreakLine(p, a, b, tolerance, relativeTolerance);
        }

        public static bool isTwoLineParallel(XZELLine a, XZELLine b, double angleTolerance)
        {
            // Both XZELLine arguments are rebuilt as XZLine from their start and end points before
            // ConSet compares them.
            return ConSet.IsParallel(ToXZLine(a), ToXZLine(b), angleTolerance);
        }

        public static bool isTwoLineOnLineXZ(XZELLine a, XZELLine b, double tolerance)
        {
            return ConSet.isTwoLineOnLineXZ(ToXZLine(a), ToXZLine(b), tolerance);
        }

        /// <summary>
        /// 两条 CAD 直线的重复关系：0 不共线；1 共线但不互相包含；2 line 整段在 other 上；3 other 整段在 line 上
        /// </summary>
        public static int isRepeatLine(MxDrawLine line, MxDrawLine other)
        {
            XZLine a = ToXZLine(line), b = ToXZLine(other);
            double tol = Fabric.RepeatPointMaxDistance;
            // The collinearity test runs with the pair in both orders, and the result is 0 only
            // when neither order passes.
            if (!ConSet.isTwoLineOnLineXZ(a, b, tol) && !ConSet.isTwoLineOnLineXZ(b, a, tol))
                return 0;
            // Containment is tested with line first, so if IsLineInLineXZ holds both ways, as it
            // may for identical segments, the result is 2 rather than 3.
            if (ConSet.IsLineInLineXZ(a.MinPoint, a.MaxPoint, b.MinPoint, b.MaxPoint))
                return 2;
            if (ConSet.IsLineInLineXZ(b.MinPoint, b.MaxPoint, a.MinPoint, a.MaxPoint))
                return 3;
            return 1;
        }

        /// <summary>多边形的形心（面积为 0 时取各点的平均）；没有点时为 null</summary>
        public static XZPoint findCentroid(List<XZPoint> points)
        {
            if (points == null || points.Count == 0)
                return null;
            // area collects the sum of cross products of consecutive vertices, which is twice the
            // signed area; the modulo wraps the last vertex back to the first, and cx and cy
            // collect the centroid numerators.
            double area = 0, cx = 0, cy = 0;
            for (int i = 0; i < points.Count; i++)
            {
                XZPoint p = points[i], q = points[(i + 1) % points.Count];
                double cross = p.x * q.y - q.x * p.y;
                area += cross;
                cx += (p.x + q.x) * cross;
                cy += (p.y + q.y) * cross;
            }
            // A near-zero sum means a degenerate outline, such as one point, two points or
            // collinear points, where dividing by 3*area would blow up, so the plain mean of the
            // vertices is used instead.
            if (Math.Abs(area) < 1e-9)
            {
                double sx = 0, sy = 0;
                foreach (XZPoint p in points)
                {
                    sx += p.x;
                    sy += p.y;
                }
                return new XZPoint(sx / points.Count, sy / points.Count);
            }
            // Because area is twice the signed area, 3*area gives the usual 6A divisor, and the
            // sign of the winding cancels; for the square (0,0),(2,0),(2,2),(0,2), area = 8 and cx
            // = cy = 24, so the result is (1,1).
            return new XZPoint(cx / (3 * area), cy / (3 * area));
        }

        /// <summary>圆弧（从 start 逆时针到 end）的中点</summary>
        public static XZPoint getMidPointOnCircle(XZPoint start, XZPoint end, XZPoint center, double radius)
        {
            // Atan2 gives angles in (-π, π], measured from center.
            double a1 = Math.Atan2(start.y - center.y, start.x - center.x);
            double a2 = Math.Atan2(end.y - center.y, end.x - center.x);
            // If end's angle is smaller, the arc crosses the ±π cut, and adding 2π keeps the sweep
            // counter-clockwise; start at 170° and end at -170° becomes 170°→190°, so mid = 180°.
            // Equal angles give the start point itself.
            if (a2 < a1)
                a2 += 2 * Math.PI;
            double mid = (a1 + a2) / 2;
            // radius is taken as given and not measured from start or end, so the returned point
            // lies on that radius even if the end points do not.
            return new XZPoint(center.x + radius * Math.Cos(mid), center.y + radius * Math.Sin(mid));
        }

        private static XZLine ToXZLine(XZELLine line)
        {
            return new XZLine(line.StartPoint, line.EndPoint);
        }

        /// <summary>
        /// Only x and y of each CAD end point are copied into the XZLine.
        /// </summary>
        private static XZLine ToXZLine(MxDrawLine line)
        {
            return new XZLine(new XZPoint(line.StartPoint.x, line.StartPoint.y), new XZPoint(line.EndPoint.x, line.EndPoint.y));
        }
    }
}
