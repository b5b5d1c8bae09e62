/*
 * Classifies how two rectangular components relate by comparing their bounding boxes with a
 * tolerance. Contact segments and touching lines are recorded only when the boxes touch along a
 * side. Results are stored as integers for each side, with containment mirrored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Common.Relation
{
    /// <summary>建筑审查：门窗、墙等矩形构件之间的关系</summary>
    public static partial class RelationMethod
    {
        /// <summary>
        /// 两个几何（构件）的关系，即 BuildTwoObjectRelation；两方各自的关系值由调用者记入字典
        /// </summary>
        public static void TwoGeometrySpecificlRelation(XZObject pEntity, XZObject rEntity, ref XZ_RelationEntity relation)
        {
            // The final false is passed unchanged to BuildTwoObjectRelation.
            BuildTwoObjectRelation(pEntity, rEntity, ref relation, false);
        }

        /// <summary>
        /// 两矩形（外包框）的关系：相同为相等；一方包含另一方为 LeftContain（p 包含 r）/ RightContain；
        /// 内部重叠为相交；只贴着一条边时为相切（IntersectionObjects 得到两方贴着的边线，IntersectionPointsGroupList 得到贴合段两端）；
        /// 分开但最近距离不大于 nearMaxDistance 为 EntityNoneOverlap，否则 EntityEntityUndefined
        /// </summary>
        public static void RecToRecRelation(XZGeometryEnity pEntity, XZGeometryEnity rEntity, ref XZ_RelationEntity relation, double nearMaxDistance, double verticalMaxDistance)
        {
            // A null relation is replaced, and the caller receives the new object through ref.
            if (relation == null)
                relation = new XZ_RelationEntity();
            // FillMeasures runs before classification; relation.NearDistance is read afterwards
            // for separated boxes.
            FillMeasures(pEntity, rEntity, relation);
            // The contact lists are cleared so a reused relation keeps nothing from an earlier
            // pair. Only the touching branch fills them again.
            relation.IntersectionObjects.Clear();
            relation.IntersectionPointsGroupList.Clear();

            double[] p = Box(pEntity), r = Box(rEntity);
            // The tolerance is at least 1e-3, even when the configured repeat distance is smaller
            // or zero.
            double tol = Math.Max(Fabric.RepeatPointMaxDistance, 1e-3);
            // ox and oy are the overlap widths: positive when the boxes overlap, about 0 when they
            // touch, negative when there is a gap. For p=[0,0,10,10] and r=[10,2,20,8], ox is 0
            // and oy is 6.
            double ox = Math.Min(p[2], r[2]) - Math.Max(p[0], r[0]);
            double oy = Math.Min(p[3], r[3]) - Math.Max(p[1], r[1]);
            XZ_RelationRecToRec value;
            // Order matters here. Equal boxes also pass both containment tests, and contained
            // boxes also have positive overlap, so equality is tested first, then containment,
            // then intersection.
            if (Enumerable.Range(0, 4).All(i => Math.Abs(p[i] - r[i]) <= tol))
                value = XZ_RelationRecToRec.相等;
            else if (p[0] <= r[0] + tol && p[1] <= r[1] + tol && p[2] >= r[2] - tol && p[3] >= r[3] - tol)
                value = XZ_RelationRecToRec.LeftContain;
            else if (r[0] <= p[0] + tol && r[1] <= p[1] + tol && r[2] >= p[2] - tol && r[3] >= p[3] - tol)
                value = XZ_RelationRecToRec.RightContain;
            else if (ox > tol && oy > tol)
                value = XZ_RelationRecToRec.相交;
            else if (Math.Abs(ox) <= tol && oy > tol || Math.Abs(oy) <= tol && ox > tol)
            {
                // This branch is reached only when one width is about 0 and the other is positive.
                // Corner-only contact has both widths about 0 and falls through to the distance
                // test.
                value = XZ_RelationRecToRec.相切;
                XZPoint a, b;
                if (Math.Abs(ox) <= tol)
                {
                    // In the example, x=(10+10)/2=10, so the contact runs from (10,2) to (10,8).
                    double x = (Math.Min(p[2], r[2]) + Math.Max(p[0], r[0])) / 2;
                    a = new XZPoint(x, Math.Max(p[1], r[1]));
                    b = new XZPoint(x, Math.Min(p[3], r[3]));
                }
                else
                {
                    double y = (Math.Min(p[3], r[3]) + Math.Max(p[1], r[1])) / 2;
                    a = new XZPoint(Math.Max(p[0], r[0]), y);
                    b = new XZPoint(Math.Min(p[2], r[2]), y);
                }
                relation.IntersectionPointsGroupList.Add(new List<XZPoint> { a, b });
                XZLine contact = new XZLine(a, b);
                // Keeps those sub-lines of either entity that are collinear with the contact
                // segment within tol and whose projection overlaps it.
                foreach (XZObject line in ConSet.GetSubObjectItemList(pEntity).Concat(ConSet.GetSubObjectItemList(rEntity)))
                {
                    if (line is XZLine && ConSet.isTwoLineOnLineXZ(line, contact, tol) && ConSet.isTwoLineDisjointProjectionRepeatXZ(line, contact))
                        relation.IntersectionObjects.Add(line);
                }
            }
            else if (relation.NearDistance <= nearMaxDistance)
                value = XZ_RelationRecToRec.EntityNoneOverlap;
            else
                value = XZ_RelationRecToRec.EntityEntityUndefined;

            // Boxes that are neither touching nor overlapping become EntityNoneOverlap when
            // NearDistance is at most nearMaxDistance. The r side gets the mirrored containment
            // value; all other values are the same for both sides.
            relation.PRelationValue = (int)value;
            relation.RRelationValue = (int)(value == XZ_RelationRecToRec.LeftContain ? XZ_RelationRecToRec.RightContain
                : value == XZ_RelationRecToRec.RightContain ? XZ_RelationRecToRec.LeftContain : value);
        }

        /// <summary>外包框：minX, minY, maxX, maxY</summary>
        private static double[] Box(XZObject obj)
        {
            // Uses the outline points when there are any; otherwise it falls back to MinPoint and
            // MaxPoint.
            List<XZPoint> points = obj.Points != null && obj.Points.Count > 0 ? obj.Points : new List<XZPoint> { obj.MinPoint, obj.MaxPoint };
            // Each bound is taken over all points. For example, (3,1),(0,4),(2,2) gives [0,1,3,4].
            return new[] { points.Min(a => a.x), points.Min(a => a.y), points.Max(a => a.x), points.Max(a => a.y) };
        }
    }
}
