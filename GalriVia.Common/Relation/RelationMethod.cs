/*
 * Classifies how two drawing objects relate and records the result in an XZ_RelationEntity. Both
 * public entry points first run FillMeasures, which stores the angle, distances and direction on
 * the relation, and the classifiers then read those stored measures, so FillMeasures must run
 * first on the same relation. Pairs where neither object has three or more points go through
 * ClassifyLines. Rectangle pairs go through RecToRec, a rectangle with a parallel-line geometry
 * through a projection-overlap test, and every other pair through ComGeometryToOther. All
 * projection tests rest on AxisParams, which gives signed lengths of the other object's points
 * along the first object's MinPoint→MaxPoint axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Common.Relation
{
    /// <summary>
    /// 建立两个对象之间的关系（关系值、夹角、距离、方位）
    /// </summary>
    public static partial class RelationMethod
    {
        /// <summary>
        /// 两线的关系：相交 Intersect；平行且间距不大于 verticalMaxDistance、投影重叠时，
        /// 一线投影包含另一线为 SubSense，否则为 OverLap；最近距离大于 nearMaxDistance 时无关系
        /// </summary>
        public static void LineToLineRelation(XZLine line1, XZLine line2, ref XZ_RelationEntity relation, double nearMaxDistance, double verticalMaxDistance)
        {
            // A null relation is replaced by a new one that the ref parameter hands back; an
            // existing relation is overwritten in place.
            if (relation == null)
                relation = new XZ_RelationEntity();
            FillMeasures(line1, line2, relation);
            // One classification, measured from line1's side, is written as both PRelationValue
            // and RRelationValue.
            relation.PRelationValue = relation.RRelationValue = (int)ClassifyLines(line1, line2, relation, nearMaxDistance, verticalMaxDistance);
        }

        /// <summary>
        /// 建立 pEntity 与 rEntity 的关系；addToDict 为真时同时记下从两方看的关系值与夹角
        /// </summary>
        public static void BuildTwoObjectRelation(XZObject pEntity, XZObject rEntity, ref XZ_RelationEntity relation, bool addToDict)
        {
            if (relation == null)
                relation = new XZ_RelationEntity();
            FillMeasures(pEntity, rEntity, relation);

            // These casts give null for objects that are not geometries, which sends such a pair
            // to ComGeometryToOther unless neither object is an area.
            XZGeometryEnity pGeometry = pEntity as XZGeometryEnity;
            XZGeometryEnity rGeometry = rEntity as XZGeometryEnity;
            bool pClosed = IsArea(pEntity), rClosed = IsArea(rEntity);
            if (!pClosed && !rClosed)
            {
                int value = (int)ClassifyLines(pEntity, rEntity, relation, Fabric.NearMaxDistance, Fabric.VerticalMaxDistance);
                relation.PRelationValue = relation.RRelationValue = value;
            }
            else if (pGeometry != null && rGeometry != null
                && pGeometry.GeometryType == XZ_GeometryType.RECTANGLE && rGeometry.GeometryType == XZ_GeometryType.RECTANGLE)
            {
                // RecToRec is directional, so it runs once from each side. A short rectangle over
                // the start of a long one gives TopProjected from the long one's side. From the
                // short one's side, the long one extends past its start, which also gives
                // TopProjected, because the start is checked first.
                relation.PRelationValue = (int)RecToRec(pEntity, rEntity);
                relation.RRelationValue = (int)RecToRec(rEntity, pEntity);
            }
            else if (pGeometry != null && rGeometry != null
                && ((pGeometry.GeometryType == XZ_GeometryType.RECTANGLE && rGeometry.GeometryType == XZ_GeometryType.PARALLELLINE)
                 || (pGeometry.GeometryType == XZ_GeometryType.PARALLELLINE && rGeometry.GeometryType == XZ_GeometryType.RECTANGLE)))
            {
                XZ_RelationRecToParallel value = ProjectionOverlap(pEntity, rEntity) > 0 ? XZ_RelationRecToParallel.IsProjected : XZ_RelationRecToParallel.None;
                relation.PRelationValue = relation.RRelationValue = (int)value;
            }
            else
            {
                // Both calls read the same VerticalDistance, which was measured from rEntity's
                // centre to pEntity's line, so the reverse call does not re-measure from the other
                // side.
                relation.PRelationValue = (int)ComGeometryToOther(pEntity, rEntity, relation);
                relation.RRelationValue = (int)ComGeometryToOther(rEntity, pEntity, relation);
            }

            if (addToDict)
            {
                relation.AddValueAndAngleToDict(pEntity, relation.PRelationValue, relation.Angle);
                // The reverse angle is 2π minus the angle: 0.5 rad seen from p becomes about 5.78
                // rad seen from r. Zero stays zero rather than becoming 2π.
                float back = relation.Angle == 0 ? 0 : (float)(2 * Math.PI - relation.Angle);
                relation.AddValueAndAngleToDict(rEntity, relation.RRelationValue, back);
            }
        }

        /// <summary>夹角、距离、垂直距离、方位</summary>
        private static void FillMeasures(XZObject pEntity, XZObject rEntity, XZ_RelationEntity relation)
        {
            relation.PEntity = pEntity;
            relation.REntity = rEntity;
            // The angle is r's MinPoint→MaxPoint direction minus p's, passed through
            // TransferAngleToPositive. For example, p along +x and r along +y give π/2 before that
            // call.
            relation.Angle = (float)ConSet.TransferAngleToPositive(
                Math.Atan2(rEntity.MaxPoint.y - rEntity.MinPoint.y, rEntity.MaxPoint.x - rEntity.MinPoint.x)
                - Math.Atan2(pEntity.MaxPoint.y - pEntity.MinPoint.y, pEntity.MaxPoint.x - pEntity.MinPoint.x));

            List<XZPoint[]> pEdges = Edges(pEntity), rEdges = Edges(rEntity);
            double near = double.MaxValue;
            foreach (XZPoint[] a in pEdges)
                foreach (XZPoint[] b in rEdges)
                    near = Math.Min(near, ConSet.SegmentDistance(a[0], a[1], b[0], b[1]));
            XZPoint pCenter = Center(pEntity), rCenter = Center(rEntity);
            // A centre lying inside the other object's outline forces the nearest distance to 0,
            // so containment without touching edges still counts as contact. Each && pair binds
            // before the ||.
            if (IsArea(pEntity) && ConSet.IsPointInPolyLine(rCenter.x, rCenter.y, pEntity.Points)
                || IsArea(rEntity) && ConSet.IsPointInPolyLine(pCenter.x, pCenter.y, rEntity.Points))
                near = 0;
            relation.NearDistance = near;
            relation.Distance = pCenter.DistanceTo(rCenter);
            // Measured from r's centre against the line through p's MinPoint and MaxPoint, so
            // swapping the two objects changes this value.
            relation.VerticalDistance = ConSet.GetCXDistLine(rCenter.x, rCenter.y, pEntity.MinPoint.x, pEntity.MinPoint.y, pEntity.MaxPoint.x, pEntity.MaxPoint.y);

            double dx = rCenter.x - pCenter.x, dy = rCenter.y - pCenter.y;
            // The direction follows the larger component of the centre offset, with ties going to
            // x. For example, dx = 500, dy = −200 gives XI, and dx = −100, dy = 300 gives YU. Any
            // contact (near ≤ 0) overrides this with Intersection_XZWithLine.
            if (near <= 0)
                relation.Direction = XZ_RelationDirection.Intersection_XZWithLine;
            else if (Math.Abs(dx) >= Math.Abs(dy))
                relation.Direction = dx >= 0 ? XZ_RelationDirection.XI : XZ_RelationDirection.IX;
            else
                relation.Direction = dy >= 0 ? XZ_RelationDirection.YU : XZ_RelationDirection.UY;
        }

        /// <summary>
        /// The checks run in a fixed order and the first one that fails decides the result: nearest
        /// distance, then parallelism (non-parallel lines intersect only on contact), then
        /// perpendicular offset, then projection overlap.
        /// </summary>
        private static XZ_RelationLineToLine ClassifyLines(XZObject line1, XZObject line2, XZ_RelationEntity relation, double nearMaxDistance, double verticalMaxDistance)
        {
            if (relation.NearDistance > nearMaxDistance)
                return XZ_RelationLineToLine.None;
            if (!ConSet.IsParallel(line1, line2))
                return relation.NearDistance <= 0 ? XZ_RelationLineToLine.Intersect : XZ_RelationLineToLine.None;
            if (relation.VerticalDistance > verticalMaxDistance)
                return XZ_RelationLineToLine.None;
            double overlap = ProjectionOverlap(line1, line2);
            if (overlap <= 0)
                return XZ_RelationLineToLine.None;
            double length1 = line1.GetLength2(), length2 = line2.GetLength2();
            double tol = Math.Max(Fabric.RepeatPointMaxDistance, 1e-3);
            // The result is SubSense when the overlap covers the shorter GetLength2 value within
            // the tolerance. With values 1000 and 400 and a tolerance of 0.001, an overlap of
            // 399.9995 gives SubSense and an overlap of 300 gives OverLap.
            return overlap >= Math.Min(length1, length2) - tol ? XZ_RelationLineToLine.SubSense : XZ_RelationLineToLine.OverLap;
        }

        /// <summary>r 在 p 的轴向上的投影位置：覆盖 p 的起端、终端或落在中部</summary>
        private static XZ_RelationRecToRec RecToRec(XZObject p, XZObject r)
        {
            if (ProjectionOverlap(p, r) <= 0)
                return XZ_RelationRecToRec.None;
            double length = p.GetLength2();
            List<double> along = AxisParams(p, r);
            double lo = along.Min(), hi = along.Max();
            double tol = Math.Max(Fabric.RepeatPointMaxDistance, 1e-3);
            // The start is checked before the end, so an r that spans all of p reports
            // TopProjected. For p of length 1000, r over −50..1200 gives TopProjected, 200..1000
            // gives BottomProjected, and 200..600 gives MiddleProjected.
            if (lo <= tol)
                return XZ_RelationRecToRec.TopProjected;
            if (hi >= length - tol)
                return XZ_RelationRecToRec.BottomProjected;
            return XZ_RelationRecToRec.MiddleProjected;
        }

        /// <summary>
        /// Projection overlap takes priority. Without overlap, r is still matched when the stored
        /// pEntity→rEntity perpendicular distance is within Fabric.VerticalMaxDistance.
        /// </summary>
        private static XZ_RelationComGeometryToOther ComGeometryToOther(XZObject p, XZObject r, XZ_RelationEntity relation)
        {
            if (ProjectionOverlap(p, r) > 0)
                return XZ_RelationComGeometryToOther.IsProjected;
            if (relation.VerticalDistance <= Fabric.VerticalMaxDistance)
                return XZ_RelationComGeometryToOther.VerticalMaxDistanceMatched;
            return XZ_RelationComGeometryToOther.None;
        }

        /// <summary>r 的各点在 p 的轴（MinPoint→MaxPoint）上的位置（长度）</summary>
        private static List<double> AxisParams(XZObject p, XZObject r)
        {
            double length = p.GetLength2();
            List<XZPoint> points = IsArea(r) ? r.Points : new List<XZPoint> { r.MinPoint, r.MaxPoint };
            List<double> result = new List<double>();
            foreach (XZPoint pt in points)
            {
                ConSet.CalPfoot(pt.x, pt.y, p.MinPoint.x, p.MinPoint.y, p.MaxPoint.x, p.MaxPoint.y, out double fx, out double fy);
                double d = p.MinPoint.DistanceTo(new XZPoint(fx, fy));
                // The sign comes from the dot product of (foot − MinPoint) with the axis, so a
                // foot before MinPoint gives a negative length. On an axis (0,0)→(1000,0), a foot
                // at (−200,0) gives −200 and a foot at (300,0) gives 300.
                double sign = (fx - p.MinPoint.x) * (p.MaxPoint.x - p.MinPoint.x) + (fy - p.MinPoint.y) * (p.MaxPoint.y - p.MinPoint.y) < 0 ? -1 : 1;
                result.Add(sign * d);
            }
            return result;
        }

        /// <summary>r 在 p 的轴上的投影与 p 重叠的长度</summary>
        private static double ProjectionOverlap(XZObject p, XZObject r)
        {
            double length = p.GetLength2();
            if (length <= 0)
                return 0;
            List<double> along = AxisParams(p, r);
            // r's span is clipped to [0, length]. For length 1000, r over 800..1500 gives 1000 −
            // 800 = 200, while 1200..1500 gives −200, which callers treat as no overlap.
            return Math.Min(length, along.Max()) - Math.Max(0, along.Min());
        }

        private static bool IsArea(XZObject obj)
        {
            return obj.Points != null && obj.Points.Count >= 3;
        }

        private static List<XZPoint[]> Edges(XZObject obj)
        {
            List<XZPoint[]> edges = new List<XZPoint[]>();
            if (IsArea(obj))
            {
                for (int i = 0; i < obj.Points.Count; i++)
                    edges.Add(new[] { obj.Points[i], obj.Points[(i + 1) % obj.Points.Count] });
            }
            else
            {
                edges.Add(new[] { obj.MinPoint, obj.MaxPoint });
            }
            return edges;
        }

        private static XZPoint Center(XZObject obj)
        {
            if (obj is XZGeometryEnity geometry && geometry.Centroid != null)
                return geometry.Centroid;
            if (IsArea(obj))
                return new XZPoint(obj.Points.Average(a => a.x), obj.Points.Average(a => a.y));
            return new XZPoint((obj.MinPoint.x + obj.MaxPoint.x) / 2, (obj.MinPoint.y + obj.MaxPoint.y) / 2);
        }
    }
}
