/*
 * Geometry tests for layer standardisation that work with both CAD control types and engine
 * points. The CAD-typed helpers copy coordinates into XZPoint and hand off to the XZ versions. The
 * rest compare lines and objects by endpoint distance, projection along a direction and property
 * strings. Default tolerances come from Fabric.RepeatPointMaxDistance, so changing that shared
 * value shifts every test that uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviTia;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Common
{
    /// <summary>
    /// 界面标准化（StandardLayer、CADSSet）用到的几何判断：CAD 点与线、文字宽度、连线与重线
    /// </summary>
    public static partial class ConSet
    {
        /// <summary>CAD 直线是否水平（与 X 轴的锐角不大于 45 度）</summary>
        public static bool isHorizLineMX(MxDrawLine line)
        {
            return isHorizLineXZ(new XZPoint(line.StartPoint.x, line.StartPoint.y), new XZPoint(line.EndPoint.x, line.EndPoint.y));
        }

        /// <summary>从 p 沿 angle（弧度）方向走 length 得到的 CAD 点</summary>
        public static MxDrawPoint getAnotherPt(MxDrawPoint p, double length, double angle)
        {
            XZPoint q = getAnotherPtXZ(new XZPoint(p.x, p.y), length, angle);
            MxDrawPoint result = new MxDrawPoint();
            result.x = q.x;
            result.y = q.y;
            return result;
        }

        /// <summary>
        /// 由旋转角 angle（弧度）和外包框两角求文字宽度：外包框宽 w = W|cos| + H|sin|，高 h = W|sin| + H|cos|
        /// </summary>
        public static double getTextWidthNew(double angle, MxDrawPoint pt, MxDrawPoint pt2)
        {
            double w = Math.Abs(pt2.x - pt.x), h = Math.Abs(pt2.y - pt.y);
            double c = Math.Abs(Math.Cos(angle)), s = Math.Abs(Math.Sin(angle));
            // det is cos² − sin², the divisor left after eliminating the height from the two box
            // equations. Example: angle 30°, W 100, H 20 gives w 96.6 and h 67.32, det 0.5, and
            // (96.6·0.866 − 67.32·0.5)/0.5 = 100.
            double det = c * c - s * s;
            // Near 45° the two equations cannot separate width from height, so the box diagonal is
            // returned instead.
            if (Math.Abs(det) < 1e-3)
                return Math.Sqrt(w * w + h * h);
            double width = (w * c - h * s) / det;
            // A non-positive solution falls back to the longer box side.
            return width > 0 ? width : Math.Max(w, h);
        }

        /// <summary>
        /// 两线是否相交或相接：不平行时交点到两线段的距离都不大于 nearMax；
        /// 平行时垂直间距不大于 verticalMax 且沿线方向的空隙不大于 nearMax（交点取 b 上离 a 最近的端点）
        /// </summary>
        public static bool GetIntersection(XZObject a, XZObject b, ref XZPoint point, double nearMax, double verticalMax)
        {
            if (!IsParallel(a, b))
                return GetIntersection(a.MinPoint, a.MaxPoint, b.MinPoint, b.MaxPoint, ref point, nearMax);
            // For parallel lines, b's start point is measured against a with GetCXDistLine. A
            // result above verticalMax rejects the pair before any overlap test.
            if (GetCXDistLine(b.MinPoint.x, b.MinPoint.y, a.MinPoint.x, a.MinPoint.y, a.MaxPoint.x, a.MaxPoint.y) > verticalMax)
                return false;
            double len = a.MinPoint.DistanceTo(a.MaxPoint);
            // A zero-length a has no direction to project onto, so it is rejected rather than
            // divided by.
            if (len < Eps)
                return false;
            double ux = (a.MaxPoint.x - a.MinPoint.x) / len, uy = (a.MaxPoint.y - a.MinPoint.y) / len;
            double t1 = (b.MinPoint.x - a.MinPoint.x) * ux + (b.MinPoint.y - a.MinPoint.y) * uy;
            double t2 = (b.MaxPoint.x - a.MinPoint.x) * ux + (b.MaxPoint.y - a.MinPoint.y) * uy;
            // t1 and t2 place b's ends along a, running from 0 at a.MinPoint to len at a.MaxPoint.
            // gap is how far b starts past a's end or ends before a's start, and it is negative
            // when the two overlap. Example: len 100 with t values 105 and 200 gives gap 5.
            double gap = Math.Max(Math.Min(t1, t2) - len, -Math.Max(t1, t2));
            if (gap > nearMax)
                return false;
            // The reported point is whichever end of b lies nearer to segment a. When the method
            // returns false, point keeps its incoming value.
            point = GetNearestDistance(b.MinPoint, a.MinPoint, a.MaxPoint) <= GetNearestDistance(b.MaxPoint, a.MinPoint, a.MaxPoint) ? b.MinPoint : b.MaxPoint;
            return true;
        }

        /// <summary>两对象的图层与线型是否相同；compareColor、compareWidth 为真时还比较颜色、线宽</summary>
        public static bool IsSamePropertyXZ(XZObject a, XZObject b, bool compareColor, bool compareWidth)
        {
            // string.Equals treats two null values as equal, so two objects that both lack a layer
            // or line type still match.
            if (!string.Equals(a.Layer, b.Layer) || !string.Equals(a.LineType, b.LineType))
                return false;
            if (compareColor && !string.Equals(a.colorIndex, b.colorIndex))
                return false;
            if (compareWidth && !string.Equals(a.LineWidth, b.LineWidth))
                return false;
            return true;
        }

        /// <summary>线段 a1-a2 是否整段落在线段 b1-b2 上（两端到 b 的距离都不大于点重合容差）</summary>
        public static bool IsLineInLineXZ(XZPoint a1, XZPoint a2, XZPoint b1, XZPoint b2)
        {
            double tol = Fabric.RepeatPointMaxDistance;
            return IsPtInLineNewXZ(a1, b1, b2, tol) && IsPtInLineNewXZ(a2, b1, b2, tol);
        }

        /// <summary>两对象是否首尾相接：某对端点的距离不大于 distance，connectPoint 为该端点</summary>
        public static bool isConnectObjectXZ(XZObject a, XZObject b, ref XZPoint connectPoint, double distance)
        {
            // Pairs are tried in this order: start-start, start-end, end-start, end-end. The first
            // pair within distance wins, and the point stored is a copy of a's endpoint.
            foreach (XZPoint p in new[] { a.MinPoint, a.MaxPoint })
            {
                foreach (XZPoint q in new[] { b.MinPoint, b.MaxPoint })
                {
                    if (p.DistanceTo(q) <= distance)
                    {
                        connectPoint = new XZPoint(p.x, p.y);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>线是否正向：从左到右，竖直时从下到上</summary>
        public static bool IsZhengXiangXZ(XZLine line)
        {
            // A nearly vertical line is judged by y alone. A line whose ends differ in x by less
            // than the tolerance counts as forward if it rises, even when x decreases.
            if (Math.Abs(line.StartPoint.x - line.EndPoint.x) < Fabric.RepeatPointMaxDistance)
                return line.StartPoint.y <= line.EndPoint.y;
            return line.StartPoint.x < line.EndPoint.x;
        }

        /// <summary>
        /// 线是否被填充覆盖：中点在填充轮廓内（含边界），且不与填充自身的边线重合
        /// </summary>
        public static bool IsLineInPolygonNew(XZObject line, List<XZObject> hatchLines, List<XZPoint> polygon)
        {
            XZPoint mid = new XZPoint((line.MinPoint.x + line.MaxPoint.x) / 2, (line.MinPoint.y + line.MaxPoint.y) / 2);
            if (!IsPointInPolyLine(mid.x, mid.y, polygon, Fabric.RepeatPointMaxDistance))
                return false;
            return !hatchLines.Any(a => IsLineInLineXZ(line.MinPoint, line.MaxPoint, a.MinPoint, a.MaxPoint));
        }

        /// <summary>线 (x1,y1)-(x2,y2) 两侧相距 dist 的平行线：左侧 (lx0,ly0)-(lx1,ly1)，右侧 (rx0,ry0)-(rx1,ry1)</summary>
        public static void GetParallelLine(double x1, double y1, double x2, double y2, double dist,
            ref double lx0, ref double ly0, ref double lx1, ref double ly1, ref double rx0, ref double ry0, ref double rx1, ref double ry1)
        {
            double len = LineSpace(x1, y1, x2, y2);
            double nx = 0, ny = 0;
            // For a zero-length input the offset stays zero, so both outputs repeat the input
            // points.
            if (len > Eps)
            {
                // (nx, ny) is the line direction turned 90° anticlockwise and scaled to dist, so
                // the first output lies on the left. Example: (0,0)-(10,0) with dist 5 gives left
                // (0,5)-(10,5) and right (0,-5)-(10,-5).
                nx = -(y2 - y1) / len * dist;
                ny = (x2 - x1) / len * dist;
            }
            lx0 = x1 + nx; ly0 = y1 + ny; lx1 = x2 + nx; ly1 = y2 + ny;
            rx0 = x1 - nx; ry0 = y1 - ny; rx1 = x2 - nx; ry1 = y2 - ny;
        }
    }
}
