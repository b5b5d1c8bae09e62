/*
 * Static geometry helpers for polygons, points and line pairs, plus a reflection tool that
 * detaches event handlers and an enum extension that reads Description text. Most helpers first
 * return a default (0, false, or an empty list) for null or short input, then delegate to other
 * ConSet helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Common
{
    /// <summary>建筑审查（面积、门窗标准化、疏散）用的几何方法</summary>
    public static partial class ConSet
    {
        /// <summary>去掉对象某个事件上挂的所有处理方法（如控件的 ImplementCommandEvent，重新打开图纸前）</summary>
        public static void ClearAllEvents(object target, string eventName)
        {
            if (target == null)
                return;
            // GetField does not return private fields declared on base types, so the loop walks
            // from the runtime type up through each BaseType.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                // Only a delegate field with exactly this name is affected. If no type in the
                // chain has one, the target is left unchanged.
                if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    // Setting the field to null detaches every handler at once. The loop stops at
                    // the first match.
                    field.SetValue(target, null);
                    return;
                }
            }
        }

        /// <summary>多边形面积（顶点顺序不限，取绝对值）</summary>
        public static double CalculateArea(List<XZPoint> points)
        {
            // With fewer than three points there is no area, so the result is 0.
            if (points == null || points.Count < 3)
                return 0;
            double sum = 0;
            for (int i = 0; i < points.Count; i++)
            {
                // The modulo wraps the last vertex back to the first, closing the polygon.
                XZPoint a = points[i], b = points[(i + 1) % points.Count];
                // This is the shoelace sum. For the square (0,0),(2,0),(2,2),(0,2) the terms are
                // 0, 4, 4 and 0, giving 8; half of that is an area of 4.
                sum += a.x * b.y - b.x * a.y;
            }
            // The absolute value makes clockwise and counter-clockwise orders give the same area.
            return Math.Abs(sum) / 2;
        }

        /// <summary>点在多边形内且不在其边上</summary>
        public static bool IsPointInPolyLineNotOnSide(double x, double y, List<XZPoint> points)
        {
            if (points == null || points.Count < 3)
                return false;
            XZPoint p = new XZPoint(x, y);
            for (int i = 0; i < points.Count; i++)
            {
                // Each edge, including the closing one, is checked. A distance of 1e-3 or less
                // counts as lying on that side and rejects the point.
                if (GetNearestDistance(p, points[i], points[(i + 1) % points.Count]) <= 1e-3)
                    return false;
            }
            // The inside test runs only after every edge has been ruled out.
            return IsPointInPolyLine(x, y, points);
        }

        /// <summary>两线段的最近距离</summary>
        public static double GetTwoLineMinDistance(XZObject line1, XZObject line2)
        {
            // Each object is treated as the segment from its MinPoint to its MaxPoint.
            return SegmentDistance(line1.MinPoint, line1.MaxPoint, line2.MinPoint, line2.MaxPoint);
        }

        /// <summary>
        /// 两线平行、间距不大于 maxDistance 且投影重叠（重复）：outPoints 得到重叠段在两线上的端点
        /// </summary>
        public static bool isLineJXLineRepeatXZ(XZLine line1, XZLine line2, ref List<XZPoint> outPoints, double maxDistance)
        {
            // When the caller passes null, a new list is created and handed back through ref.
            if (outPoints == null)
                outPoints = new List<XZPoint>();
            if (!IsParallel(line1, line2))
                return false;
            // Only the distance from line2's MinPoint to line1 is measured against maxDistance.
            if (GetCXDistLine(line2.MinPoint.x, line2.MinPoint.y, line1.MinPoint.x, line1.MinPoint.y, line1.MaxPoint.x, line1.MaxPoint.y) > maxDistance)
                return false;
            // This step runs only for parallel, near lines, and fills outPoints with the
            // overlapping ends.
            return isTwoLineDisjointProjectionRepeatXZ(line1, line2, outPoints);
        }

        /// <summary>点是否可作为线段 a-b 的打断点：离线段不大于 tolerance（或线长的 relativeTolerance 倍），且不与两端点重合</summary>
        public static bool IsPtInLineNewXZ4BreakLine(XZPoint p, XZPoint a, XZPoint b, double tolerance, double relativeTolerance)
        {
            if (p == null || a == null || b == null)
                return false;
            // The larger of the two tolerances applies near the line. For example, with tolerance
            // 1, relativeTolerance 0.01 and a 500-long segment, tol is 5.
            double tol = Math.Max(tolerance, relativeTolerance * a.DistanceTo(b));
            if (!IsPtInLineNewXZ(p, a, b, tol))
                return false;
            // The end-point test uses the absolute tolerance, not tol. In the example above, a
            // point 3 off the line passes, but it must also be more than 1 from each end.
            return p.DistanceTo(a) > tolerance && p.DistanceTo(b) > tolerance;
        }
    }

    public static class EnumDescriptionExtension
    {
        /// <summary>枚举值的 [Description] 文字（同值的别名中取有说明的一个），没有时为其名字</summary>
        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();
            // Enum members are public static fields. Aliases that share a value are all visited in
            // turn.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Equals on the boxed value compares both type and value, so only fields with
                // exactly this value are considered.
                if (!field.GetValue(null).Equals(value))
                    continue;
                DescriptionAttribute attribute = field.GetCustomAttribute<DescriptionAttribute>();
                if (attribute != null)
                    return attribute.Description;
            }
            // Falls back to the name when no matching field carries a Description, including
            // values that match no member at all.
            return value.ToString();
        }
    }
}
