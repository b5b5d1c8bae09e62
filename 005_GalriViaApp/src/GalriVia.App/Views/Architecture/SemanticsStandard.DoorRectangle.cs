/*
 * Rebuilds a semantic object as a closed four-sided rectangle, in two stages. The first stage runs
 * only for door, window and railing owners and uses the object's own two outermost lines. The
 * second stage runs for any owner when a related wall, column, window, railing or arc wall
 * qualifies: it picks the nearest such neighbour, keeps that neighbour's edges that lie near the
 * object's bounding box, finds the closest parallel or overlapping pair of edges, and shapes the
 * sides from that pair by length-dependent projection or through SetRectangleSides. Relations are
 * read from the shared Fabric.semantic_RelationDic, and empty relations are removed from that
 * shared list. Results are written back in place: replaced lines and points go to UnusedSubObject
 * and UnusedPoints, and SubObjectList, Points and the bounding box are rebuilt. Several early
 * returns leave the first stage's result as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.Relation;

namespace GalriVia.App.Views.Architecture
{
    public partial class SemanticsStandard
    {
        /// <summary>
        /// 门矩形化
        /// </summary>
        /// <param name="subSemantic"></param>
        public void SemanticRectangle(XZObject subSemantic)
        {
            // subSemantic must be a SemanticsNew, because the cast throws otherwise. semanNein and
            // doorOrRailing refer to the same object as subSemantic.
            SemanticsNew semanNein = (SemanticsNew)subSemantic;
            XZObject doorOrRailing = subSemantic;
            // nearLine1 and nearLine2 stay null unless a parallel or overlapping edge pair is
            // found on a neighbour. The shaping step further down runs only when both are set.
            XZObject nearLine1 = null, nearLine2 = null;
            // These four lines are written to SubObjectList in the order left, first, right,
            // second. If neither the first stage nor a shaping branch fills them, the final
            // rewrite stores them as freshly constructed lines.
            XZLine firstLine = new XZLine(), secondLine = new XZLine();
            XZLine leftLine = new XZLine(), rightLine = new XZLine();
            // The list comes straight from the shared dictionary entry for this object, so the
            // RemoveAll below also removes relations with an empty REntityPValueDict from that
            // entry, not from a copy.
            var REntityTypes = GalriVia.Common.Fabric.semantic_RelationDic[subSemantic];
            REntityTypes.RemoveAll(a => a.REntityPValueDict.Count == 0);
            // A relation is kept only when the entity GetREntity returns for this object is owned
            // by a wall, column, window, railing or arc wall. ToList makes a new list, so this and
            // every later filter leave the shared entry alone.
            REntityTypes = REntityTypes.Where(a => ((SemanticsNew)a.GetREntity(doorOrRailing)).OwnerObject == XZ_EAllObect.Wall ||
                        ((SemanticsNew)a.GetREntity(doorOrRailing)).OwnerObject == XZ_EAllObect.Column ||
                        ((SemanticsNew)a.GetREntity(doorOrRailing)).OwnerObject == XZ_EAllObect.Window ||
                        ((SemanticsNew)a.GetREntity(doorOrRailing)).OwnerObject == XZ_EAllObect.Railing ||
                        ((SemanticsNew)a.GetREntity(doorOrRailing)).OwnerObject == XZ_EAllObect.ArcWall).ToList();
            #region 根据线求门矩形
            // The object's two outermost lines become firstLine and secondLine, and their
            // endpoints are joined into leftLine and rightLine.
            if (semanNein.OwnerObject == XZ_EAllObect.Door || semanNein.OwnerObject == XZ_EAllObect.Window || semanNein.OwnerObject == XZ_EAllObect.Railing)
            {
                var combineLineList = new List<XZObject>();
                combineLineList.AddRange(semanNein.GetSubObjectItemList());
                // Reverse changes which line First() tests for horizontality below. Because
                // OrderBy is stable, it also decides which of two lines with an equal coordinate
                // comes first.
                combineLineList.Reverse();
                // Horizontal lines are ranked by their lower y and all others by their lower x, so
                // First() and Last() are the two extreme lines. For example, horizontal lines at y
                // = 0, 3 and 8 give firstLine at y = 0 and secondLine at y = 8.
                if (combineLineList.First().isHorizLineXZ())
                {
                    combineLineList = combineLineList.OrderBy(a => Math.Min(a.MinPoint.y, a.MaxPoint.y)).ToList();
                }
                else
                {
                    combineLineList = combineLineList.OrderBy(a => Math.Min(a.MinPoint.x, a.MaxPoint.x)).ToList();
                }
                // The sub object list must not be empty and its two end entries must be XZLine.
                // Otherwise First() or the casts throw.
                firstLine = (XZLine)combineLineList.First();
                secondLine = (XZLine)combineLineList.Last();
                // When the two GetLength2 values differ by more than 10, the shorter line's ends
                // are replaced by the points CalPfoot gives for the longer line's start and end
                // against the shorter line. Lengths 100 and 80 differ by 20, so secondLine is
                // replaced from firstLine's ends; lengths 100 and 95 are left as they are.
                if (Math.Abs(firstLine.GetLength2() - secondLine.GetLength2()) > 10)
                {
                    if (firstLine.GetLength2() > secondLine.GetLength2())
                    {
                        double orthX = 0, orthY = 0, orthX1 = 0, orthY1 = 0;
                        ConSet.CalPfoot(firstLine.StartPoint.x, firstLine.StartPoint.y,
                            secondLine.StartPoint.x, secondLine.StartPoint.y, secondLine.EndPoint.x, secondLine.EndPoint.y,
                            out orthX, out orthY);
                        ConSet.CalPfoot(firstLine.EndPoint.x, firstLine.EndPoint.y,
                            secondLine.StartPoint.x, secondLine.StartPoint.y, secondLine.EndPoint.x, secondLine.EndPoint.y,
                            out orthX1, out orthY1);
                        secondLine.StartPoint.x = orthX;
                        secondLine.StartPoint.y = orthY;
                        secondLine.EndPoint.x = orthX1;
                        secondLine.EndPoint.y = orthY1;
                    }
                    else
                    {
                        double orthX = 0, orthY = 0, orthX1 = 0, orthY1 = 0;
                        ConSet.CalPfoot(secondLine.StartPoint.x, secondLine.StartPoint.y, firstLine.StartPoint.x, firstLine.StartPoint.y,
                            firstLine.EndPoint.x, firstLine.EndPoint.y, out orthX, out orthY);
                        ConSet.CalPfoot(secondLine.EndPoint.x, secondLine.EndPoint.y, firstLine.StartPoint.x, firstLine.StartPoint.y,
                            firstLine.EndPoint.x, firstLine.EndPoint.y, out orthX1, out orthY1);
                        firstLine.StartPoint.x = orthX;
                        firstLine.StartPoint.y = orthY;
                        firstLine.EndPoint.x = orthX1;
                        firstLine.EndPoint.y = orthY1;
                    }
                }
                // leftLine joins the two MinPoints and rightLine the two MaxPoints. The
                // coordinates are copied into the side lines' own points one value at a time.
                leftLine.MinPoint.x = firstLine.MinPoint.x;
                leftLine.MinPoint.y = firstLine.MinPoint.y;
                leftLine.MaxPoint.x = secondLine.MinPoint.x;
                leftLine.MaxPoint.y = secondLine.MinPoint.y;
                rightLine.MinPoint.x = firstLine.MaxPoint.x;
                rightLine.MinPoint.y = firstLine.MaxPoint.y;
                rightLine.MaxPoint.x = secondLine.MaxPoint.x;
                rightLine.MaxPoint.y = secondLine.MaxPoint.y;
                ((SemanticsNew)subSemantic).UnusedSubObject.AddRange(combineLineList);
                ((SemanticsNew)subSemantic).UnusedPoints.AddRange(subSemantic.Points);
                ((SemanticsNew)subSemantic).SubObjectList.Clear();
                ((SemanticsNew)subSemantic).SubObjectList.Add(leftLine);
                ((SemanticsNew)subSemantic).SubObjectList.Add(firstLine);
                ((SemanticsNew)subSemantic).SubObjectList.Add(rightLine);
                ((SemanticsNew)subSemantic).SubObjectList.Add(secondLine);
                ((SemanticsNew)subSemantic).GeometryType = XZ_GeometryType.Rectangle;
                ((SemanticsNew)subSemantic).IsClosed = true;
                // The previous sub lines and points have just been kept in UnusedSubObject and
                // UnusedPoints, so Points can be cleared and refilled with the four corners.
                subSemantic.Points.Clear();
                var pt = new XZPoint();
                // The corner order depends on whether the segment firstLine.Min–secondLine.Min
                // crosses the segment firstLine.Max–secondLine.Max. Crossing means the two lines
                // run in opposite directions, so secondLine is added Min then Max; otherwise it is
                // added Max then Min, so that consecutive points follow the outline. For example,
                // (0,0)-(10,0) with (0,5)-(10,5) does not cross and gives (0,0), (10,0), (10,5),
                // (0,5).
                if (ConSet.GetIntersection(firstLine.MinPoint, secondLine.MinPoint, firstLine.MaxPoint, secondLine.MaxPoint, ref pt))
                {
                    subSemantic.Points.Add(firstLine.MinPoint);
                    subSemantic.Points.Add(firstLine.MaxPoint);
                    subSemantic.Points.Add(secondLine.MinPoint);
                    subSemantic.Points.Add(secondLine.MaxPoint);
                }
                else
                {
                    subSemantic.Points.Add(firstLine.MinPoint);
                    subSemantic.Points.Add(firstLine.MaxPoint);
                    subSemantic.Points.Add(secondLine.MaxPoint);
                    subSemantic.Points.Add(secondLine.MinPoint);
                }
                // The bounding box is recomputed from the four corners by sorting once on x and
                // once on y. The corners above give MinPoint (0,0) and MaxPoint (10,5). The
                // neighbour stage builds its search box from these values.
                var points = new List<XZPoint>();
                points.AddRange(subSemantic.Points);
                points = points.OrderBy(a => a.x).ToList();
                subSemantic.MinPoint.x = points[0].x;
                subSemantic.MaxPoint.x = points[points.Count - 1].x;
                points = points.OrderBy(a => a.y).ToList();
                subSemantic.MinPoint.y = points[0].y;
                subSemantic.MaxPoint.y = points[points.Count - 1].y;
            }
            #endregion 
            //平行两线距离的最小值
            XZPoint pt1 = new XZPoint();
            // When no relation qualified, the neighbour stage is skipped and control goes straight
            // to the final rewrite at the end.
            if (REntityTypes.Count >= 1)
            {
                // A neighbour stays a candidate when its relation is undefined or non-overlapping.
                // It also stays when the relation is collinear with at least two points in the
                // first intersection group, or when it is an inside, crossing or identical overlap
                // with NearDistance below Fabric.WallSearchNearDistance.
                REntityTypes = REntityTypes.Where(a => a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.EntityEntityUndefined)
                || a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.EntityNoneOverlap)
                || (a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.EntityCollinear)
                && a.IntersectionPointsGroupList.Count > 0 && a.IntersectionPointsGroupList[0].Count > 1)
                || ((a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.EntityEntityOverlapIn)
                || a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.EntityEntityOverlapCross)
                || a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.EntityEntityOverlapSame))
                && a.NearDistance < Fabric.WallSearchNearDistance)).ToList();
                if (REntityTypes.Count == 0)
                {
                    // Returning here skips the final rewrite. The object keeps the first stage's
                    // rectangle, or its original geometry for other owners.
                    return;
                }
                // The nearest candidate, wall_window, supplies the edges matched against the
                // object. When there are several candidates, the others are tried as partners in
                // ascending NearDistance.
                REntityTypes = REntityTypes.OrderBy(a => a.NearDistance).ToList();
                XZObject wall_window = REntityTypes[0].REntity;
                XZObject refEntity = null;
                //枚举并设置包围线，然后判断最接近哪个包围线
                var minPoint = subSemantic.MinPoint;
                // The bounding-box sides are built from the current MinPoint and MaxPoint. For a
                // box (0,0)-(10,5), leftLine1 is (0,0)-(0,5), upLine is (0,5)-(10,5), rightLine1
                // is (10,5)-(10,0) and downLine is (0,0)-(10,0).
                var maxPoint = subSemantic.MaxPoint;
                var point1 = new XZPoint();
                var point2 = new XZPoint();
                point1.x = minPoint.x;
                point1.y = maxPoint.y;
                point2.x = maxPoint.x;
                point2.y = minPoint.y;
                var leftLine1 = new XZLine(minPoint, point1);
                var upLine = new XZLine(point1, maxPoint);
                var rightLine1 = new XZLine(maxPoint, point2);
                var downLine = new XZLine(minPoint, point2);
                List<XZObject> lineCombine = new List<XZObject>();
                // A wall keeps its edge lines one level down, inside the geometry entity that is
                // its first sub object. Other owners hold their edge lines directly in
                // SubObjectList.
                if (((SemanticsNew)wall_window).OwnerObject == XZ_EAllObect.Wall)
                {
                    var geometry = (XZ_GeometryEnity)((SemanticsNew)wall_window).SubObjectList.First();
                    lineCombine.AddRange(geometry.SubObjectList);
                } else
                {
                    lineCombine.AddRange(((SemanticsNew)wall_window).SubObjectList);
                }
                // Each key is a new two-element list [box side, edge], and List compares by
                // reference, so later lookups filter with Contains on the key rather than looking
                // up a key.
                var oneLineDis = new Dictionary<List<XZObject>, double>();
                var combLineList = new List<XZObject>();
                combLineList.AddRange(lineCombine);
                // The loop runs over the copy combLineList so that far edges can be removed from
                // lineCombine while iterating. Removing items from the list being enumerated would
                // throw.
                foreach (var a in combLineList)
                {
                    var d1 = ConSet.GetTwoLineMinDistance(a, leftLine1);
                    var d2 = ConSet.GetTwoLineMinDistance(a, rightLine1);
                    var d3 = ConSet.GetTwoLineMinDistance(a, upLine);
                    var d4 = ConSet.GetTwoLineMinDistance(a, downLine);
                    // Pairs are recorded only when there is a single candidate. They are recorded
                    // for every edge, including edges that the distance test just below removes
                    // from lineCombine.
                    if (REntityTypes.Count == 1)
                    {
                        List<XZObject> l1 = new List<XZObject>(), l2 = new List<XZObject>(), l3 = new List<XZObject>(), l4 = new List<XZObject>();
                        l1.Add(leftLine1); l1.Add(a);
                        l2.Add(rightLine1); l2.Add(a);
                        l3.Add(upLine); l3.Add(a);
                        l4.Add(downLine); l4.Add(a);
                        oneLineDis.Add(l1, d1);
                        oneLineDis.Add(l2, d2);
                        oneLineDis.Add(l3, d3);
                        oneLineDis.Add(l4, d4);
                    }
                    // An edge stays in lineCombine only if the closest of its four distances to
                    // the box sides is within Fabric.GeometrySearchNearDistance.
                    var min = Math.Min(Math.Min(d1, d2), Math.Min(d3, d4));
                    if (float.Parse(min.ToString()) > Fabric.GeometrySearchNearDistance)
                    {
                        lineCombine.Remove(a);
                    }
                }
                // Exactly one remaining edge ends the method without the final rewrite. Zero
                // remaining edges does not stop here.
                if (lineCombine.Count == 1) return;
                // With one candidate, both matching edges come from that neighbour. With several,
                // an edge of wall_window is paired with an edge of a farther candidate.
                if (REntityTypes.Count == 1)
                {
                    XZObject refLine1 = null, refLine2 = null;
                    //离围线最近的线依次连线，根据Dic的最小值返回相应列表
                    var leftLineDis = oneLineDis.Where(a => a.Key.Contains(leftLine1)).ToDictionary(p => p.Key, q => q.Value);
                    var rightLineDis = oneLineDis.Where(a => a.Key.Contains(rightLine1)).ToDictionary(p => p.Key, q => q.Value);
                    var upLineDis = oneLineDis.Where(a => a.Key.Contains(upLine)).ToDictionary(p => p.Key, q => q.Value);
                    var downLineDis = oneLineDis.Where(a => a.Key.Contains(downLine)).ToDictionary(p => p.Key, q => q.Value);
                    var ascLeftLineDis = leftLineDis.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                    var ascRightLineDis = rightLineDis.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                    var ascUpLineDis = upLineDis.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                    var ascDownLineDis = downLineDis.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                    // The axis whose opposite box sides both lie close to the neighbour wins. Each
                    // side's nearest distance is First() of its ascending dictionary, and the
                    // left-plus-right sum is compared with the up-plus-down sum. For example, left
                    // 5 and right 8 (13) against up 20 and down 30 (50) picks leftLine1 and
                    // rightLine1, and a tie picks upLine and downLine.
                    if (ascLeftLineDis.First().Value + ascRightLineDis.First().Value
                        < ascUpLineDis.First().Value + ascDownLineDis.First().Value)
                    {
                        refLine1 = leftLine1;
                        refLine2 = rightLine1;
                    }
                    else
                    {
                        refLine1 = upLine;
                        refLine2 = downLine;
                    }
                    var oneLineList = new List<XZObject>();
                    var twoLineList = new List<XZObject>();
                    var leftDisRank = oneLineDis.Where(a => a.Key.Contains(refLine1)).ToDictionary(p => p.Key, q => q.Value);
                    var rightDisRank = oneLineDis.Where(a => a.Key.Contains(refLine2)).ToDictionary(p => p.Key, q => q.Value);
                    leftDisRank = leftDisRank.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                    rightDisRank = rightDisRank.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                    // Up to three edges closest to refLine1 are collected, nearest first. Find
                    // returns the key entry that is not the box side, which is the neighbour's
                    // edge.
                    foreach (var a in leftDisRank)
                    {
                        var b = a.Key.Find(c => c != refLine1);
                        if (b != null)
                        {
                            oneLineList.Add(b);
                        }
                        if (oneLineList.Count == 3)
                            break;
                    }
                    // The same is done for refLine2, so an edge close to both reference sides can
                    // appear in both lists.
                    foreach (var a in rightDisRank)
                    {
                        var b = a.Key.Find(c => c != refLine2);
                        if (b != null)
                        {
                            twoLineList.Add(b);
                        }
                        if (twoLineList.Count == 3)
                            break;
                    }
                    var findLineStatus = false;
                    var lineCombinaDis = new Dictionary<List<XZObject>, double>();
                    var lineCombinaNearDis = new Dictionary<List<XZObject>, double>();
                    var lineCombina = new Dictionary<List<XZObject>, XZ_RelationEntity>();
                    // Each pairing across the two lists is tested with LineToLineRelation, at most
                    // nine pairs. Only parallel or overlapping pairs are stored, with their
                    // vertical distance, near distance and full relation under the same key list.
                    foreach (var a in oneLineList)
                    {
                        foreach (var b in twoLineList)
                        {
                            var entityNearDis = new XZ_RelationEntity();
                            RelationMethod.LineToLineRelation((XZLine)a, (XZLine)b, ref entityNearDis, Fabric.NearMaxDistance, Fabric.VerticalMaxDistance);
                            if (entityNearDis.PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.LineOverlap)
                                || entityNearDis.PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.LineParallel))
                            {
                                var list1 = new List<XZObject>();
                                list1.Add(a); list1.Add(b);
                                lineCombinaDis.Add(list1, entityNearDis.VerticalDistance);
                                lineCombinaNearDis.Add(list1, entityNearDis.NearDistance);
                                lineCombina.Add(list1, entityNearDis);
                            }
                        }
                    }
                    // After sorting by near distance, the first stored pair is taken, so the
                    // chosen edges are the closest parallel or overlapping pair. In this branch
                    // refEntity is wall_window itself.
                    lineCombinaNearDis = lineCombinaNearDis.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                    foreach (var a in lineCombinaNearDis)
                    {
                        var list1 = a.Key;
                        if (lineCombina[list1].PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.LineOverlap)
                            || lineCombina[list1].PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.LineParallel))
                        {
                            nearLine1 = list1[0];
                            nearLine2 = list1[1];
                            refEntity = wall_window;
                            findLineStatus = true;
                            break;
                        }
                    }
                    // Without such a pair, the method returns before the final rewrite.
                    if (!findLineStatus) return;
                } else
                {
                    // Starting at index 1 skips wall_window. Each further candidate, nearest
                    // first, has its edges filtered against the box as above. The first candidate
                    // that yields a parallel or overlapping pair with wall_window's remaining
                    // edges becomes refEntity and ends the loop.
                    for (int i = 1; i < REntityTypes.Count; i++)
                    {
                        var WallEntity = REntityTypes[i].REntity;
                        var geometryNoeNew = new List<XZObject>();
                        if (((SemanticsNew)WallEntity).OwnerObject == XZ_EAllObect.Wall)
                        {
                            var geometry = (XZ_GeometryEnity)((SemanticsNew)WallEntity).SubObjectList.First();
                            geometryNoeNew.AddRange(geometry.SubObjectList);
                        }
                        else
                        {
                            geometryNoeNew.AddRange(((SemanticsNew)WallEntity).SubObjectList);
                        }
                        var combineList = new List<XZObject>();
                        combineList.AddRange(geometryNoeNew);
                        // The copy again allows far edges to be removed from geometryNoeNew during
                        // the loop.
                        foreach (var a in combineList)
                        {
                            var d1 = ConSet.GetTwoLineMinDistance(a, leftLine1);
                            var d2 = ConSet.GetTwoLineMinDistance(a, rightLine1);
                            var d3 = ConSet.GetTwoLineMinDistance(a, upLine);
                            var d4 = ConSet.GetTwoLineMinDistance(a, downLine);
                            var min = Math.Min(Math.Min(d1, d2), Math.Min(d3, d4));
                            if (float.Parse(min.ToString()) > Fabric.GeometrySearchNearDistance)
                            {
                                geometryNoeNew.Remove(a);
                            }
                        }
                        // A candidate left with exactly one near edge is passed over. With none
                        // left, the nested loops find nothing and the next candidate is tried.
                        if (geometryNoeNew.Count != 1)
                        {
                            var findLineStatus = false;
                            var lineCombinaDis = new Dictionary<List<XZObject>, double>();
                            var lineCombinaNearDis = new Dictionary<List<XZObject>, double>();
                            var lineCombina = new Dictionary<List<XZObject>, XZ_RelationEntity>();
                            // Pairs are formed as [wall_window edge, candidate edge], so in this
                            // branch nearLine1 comes from wall_window and nearLine2 from
                            // refEntity.
                            foreach (XZObject a in lineCombine)
                            {
                                foreach (XZObject b in geometryNoeNew)
                                {
                                    var entityNearDis = new XZ_RelationEntity();
                                    RelationMethod.LineToLineRelation((XZLine)a, (XZLine)b, ref entityNearDis, Fabric.NearMaxDistance, Fabric.VerticalMaxDistance);
                                    if (entityNearDis.PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.LineOverlap)
                                        || entityNearDis.PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.LineParallel))
                                    {
                                        var list1 = new List<XZObject>();
                                        list1.Add(a); list1.Add(b);
                                        lineCombinaDis.Add(list1, entityNearDis.VerticalDistance);
                                        lineCombinaNearDis.Add(list1, entityNearDis.NearDistance);
                                        lineCombina.Add(list1, entityNearDis);
                                    }
                                }
                            }
                            lineCombinaNearDis = lineCombinaNearDis.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                            foreach (var a in lineCombinaNearDis)
                            {
                                var list1 = a.Key;
                                if (lineCombina[list1].PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.LineOverlap)
                                    || lineCombina[list1].PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.LineParallel))
                                {
                                    nearLine1 = list1[0];
                                    nearLine2 = list1[1];
                                    refEntity = WallEntity;
                                    findLineStatus = true;
                                    break;
                                }
                            }
                            if (findLineStatus)
                            {
                                break;
                            }
                        }
                    }
                }
                // If no pair was found, both near lines are null. The final rewrite then stores
                // the first stage's sides, or the freshly constructed lines for other owners.
                if (nearLine1 != null && nearLine2 != null)
                {
                    // When both entities are walls, the branch depends on which near edges have a
                    // GetLength2 of at most 240.
                    if (((SemanticsNew)wall_window).OwnerObject == XZ_EAllObect.Wall && ((SemanticsNew)refEntity).OwnerObject == XZ_EAllObect.Wall)
                    {
                        var length1 = nearLine1.GetLength2();
                        var length2 = nearLine2.GetLength2();
                        if (length1 <= 240 && length2 <= 240)
                        {
                            // Two short edges whose lengths differ by less than
                            // Fabric.CompareMaxLength become leftLine and rightLine unchanged, and
                            // SetRectangleSides joins their ends into firstLine and secondLine.
                            if (Math.Abs(length1 - length2) < Fabric.CompareMaxLength)
                            {
                                leftLine.MinPoint = nearLine1.MinPoint;
                                leftLine.MaxPoint = nearLine1.MaxPoint;
                                rightLine.MinPoint = nearLine2.MinPoint;
                                rightLine.MaxPoint = nearLine2.MaxPoint;
                                SetRectangleSides(leftLine, rightLine, firstLine, secondLine, ref pt1);
                            }
                            else
                            {
                                // Two short edges of clearly different length: the shorter becomes
                                // leftLine, and rightLine runs between the points CalPfoot gives
                                // for its ends on the longer edge. For example, lengths 200 and
                                // 120 make the 120 edge shortLine.
                                var shortLine = length1 < length2 ? nearLine1 : nearLine2;
                                var longLine = length1 < length2 ? nearLine2 : nearLine1;
                                var footLine = new XZLine();
                                double footX1 = 0, footY1 = 0, footX2 = 0, footY2 = 0;
                                ConSet.CalPfoot(shortLine.MinPoint.x, shortLine.MinPoint.y, longLine.MinPoint.x, longLine.MinPoint.y,
                                    longLine.MaxPoint.x, longLine.MaxPoint.y, out footX1, out footY1);
                                ConSet.CalPfoot(shortLine.MaxPoint.x, shortLine.MaxPoint.y, longLine.MinPoint.x, longLine.MinPoint.y,
                                    longLine.MaxPoint.x, longLine.MaxPoint.y, out footX2, out footY2);
                                footLine.MinPoint = new XZPoint(footX1, footY1);
                                footLine.MaxPoint = new XZPoint(footX2, footY2);
                                leftLine.MinPoint = shortLine.MinPoint;
                                leftLine.MaxPoint = shortLine.MaxPoint;
                                rightLine.MinPoint = footLine.MinPoint;
                                rightLine.MaxPoint = footLine.MaxPoint;
                                SetRectangleSides(leftLine, rightLine, firstLine, secondLine, ref pt1);
                            }
                        }
                        else if (length1 <= 240 || length2 <= 240)
                        {
                            // Only one edge has a length of at most 240. That edge becomes
                            // shortLine whatever the other's length, and rightLine is again its
                            // ends projected by CalPfoot onto the other edge. For example, lengths
                            // 180 and 900 make the 180 edge shortLine.
                            var shortLine = length1 <= 240 ? nearLine1 : nearLine2;
                            var longLine = length1 <= 240 ? nearLine2 : nearLine1;
                            var footLine = new XZLine();
                            double footX1 = 0, footY1 = 0, footX2 = 0, footY2 = 0;
                            ConSet.CalPfoot(shortLine.MinPoint.x, shortLine.MinPoint.y, longLine.MinPoint.x, longLine.MinPoint.y,
                                longLine.MaxPoint.x, longLine.MaxPoint.y, out footX1, out footY1);
                            ConSet.CalPfoot(shortLine.MaxPoint.x, shortLine.MaxPoint.y, longLine.MinPoint.x, longLine.MinPoint.y,
                                longLine.MaxPoint.x, longLine.MaxPoint.y, out footX2, out footY2);
                            footLine.MinPoint = new XZPoint(footX1, footY1);
                            footLine.MaxPoint = new XZPoint(footX2, footY2);
                            leftLine.MinPoint = shortLine.MinPoint;
                            leftLine.MaxPoint = shortLine.MaxPoint;
                            rightLine.MinPoint = footLine.MinPoint;
                            rightLine.MaxPoint = footLine.MaxPoint;
                            SetRectangleSides(leftLine, rightLine, firstLine, secondLine, ref pt1);
                        }
                        else
                        {
                            // Both edges are longer than 240. For a door, the nearest window or
                            // railing relation within Fabric.WallSearchNearDistance being an
                            // inside overlap ends the method without the final rewrite.
                            if (semanNein.OwnerObject == XZ_EAllObect.Door)
                            {
                                REntityTypes = REntityTypes.Where(a => (((SemanticsNew)a.REntity).OwnerObject == XZ_EAllObect.Window
                                    || ((SemanticsNew)a.REntity).OwnerObject == XZ_EAllObect.Railing)
                                    && a.NearDistance < Fabric.WallSearchNearDistance).ToList();
                                REntityTypes = REntityTypes.OrderBy(a => a.NearDistance).ToList();
                                if (REntityTypes.Count >= 1 && REntityTypes.First().PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.EntityEntityOverlapIn))
                                {
                                    return;
                                }
                            }
                            // Otherwise the object's bounding box gives horizLine, from MinPoint
                            // to (max.x, min.y), and vertLine, from MinPoint to (min.x, max.y).
                            var doorMinPoint = semanNein.MinPoint;
                            var doorMaxPoint = semanNein.MaxPoint;
                            var cornerPoint1 = new XZPoint();
                            var cornerPoint2 = new XZPoint();
                            cornerPoint1.x = doorMinPoint.x;
                            cornerPoint1.y = doorMaxPoint.y;
                            cornerPoint2.x = doorMaxPoint.x;
                            cornerPoint2.y = doorMinPoint.y;
                            var horizLine = new XZLine();
                            var vertLine = new XZLine();
                            horizLine.MinPoint = doorMinPoint;
                            horizLine.MaxPoint = cornerPoint2;
                            vertLine.MinPoint = doorMinPoint;
                            vertLine.MaxPoint = cornerPoint1;
                            var lineRelation = new XZ_RelationEntity();
                            RelationMethod.LineToLineRelation(horizLine, (XZLine)nearLine1, ref lineRelation, Fabric.NearMaxDistance, Fabric.VerticalMaxDistance);
                            // The angle between horizLine and nearLine1, taken modulo 3.14,
                            // selects the box line. A reported angle of 1.57 gives 1.57 ≥ 0.785
                            // and picks horizLine, while 0.3 picks vertLine.
                            if (lineRelation.Angle % 3.14 >= Math.PI / 4)
                            {
                                firstLine = horizLine;
                            }
                            else
                            {
                                firstLine = vertLine;
                            }
                            // breakWallLine, from LongerLineXZ(firstLine, 1000, 1000), is tested
                            // against every edge of wall_window's geometry entity, and the Where
                            // predicate writes each intersection into pt1 as it goes. Fewer than
                            // two crossing edges end the method without the final rewrite.
                            XZLine breakWallLine = ConSet.LongerLineXZ(firstLine, 1000, 1000);
                            var crossLines = ((XZ_GeometryEnity)((SemanticsNew)wall_window).SubObjectList.First()).SubObjectList.Where(a => ConSet.GetIntersection(a.MinPoint, a.MaxPoint,
                                breakWallLine.MinPoint, breakWallLine.MaxPoint, ref pt1)).ToList();
                            if (crossLines == null || crossLines.Count <= 1)
                            {
                                return;
                            }
                            // wallThickness is GetCXDistLine from the first crossing edge's
                            // MinPoint to the second crossing edge. firstLine is reset to run
                            // between breakWallLine's intersections with those two edges, and only
                            // the first two crossing edges are used.
                            double wallThickness = ConSet.GetCXDistLine(crossLines[0].MinPoint.x, crossLines[0].MinPoint.y,
                                crossLines[1].MinPoint.x, crossLines[1].MinPoint.y, crossLines[1].MaxPoint.x, crossLines[1].MaxPoint.y);
                            var crossPoint1 = new XZPoint();
                            var crossPoint2 = new XZPoint();
                            ConSet.GetIntersection(crossLines[0].MinPoint, crossLines[0].MaxPoint, breakWallLine.MinPoint, breakWallLine.MaxPoint, ref crossPoint1);
                            ConSet.GetIntersection(crossLines[1].MinPoint, crossLines[1].MaxPoint, breakWallLine.MinPoint, breakWallLine.MaxPoint, ref crossPoint2);
                            firstLine.MinPoint = crossPoint1;
                            firstLine.MaxPoint = crossPoint2;
                            var parallelLine = new XZLine();
                            double parallelX1 = 0, parallelY1 = 0, parallelX2 = 0, parallelY2 = 0;
                            double parallelX3 = 0, parallelY3 = 0, parallelX4 = 0, parallelY4 = 0;
                            // GetParallelLine returns two candidate lines at wallThickness from
                            // firstLine, one in points 1–2 and one in points 3–4. The candidate
                            // nearer to the object's centroid becomes secondLine; centroid
                            // distances 40 and 160 pick the first.
                            ConSet.GetParallelLine(firstLine.MinPoint.x, firstLine.MinPoint.y, firstLine.MaxPoint.x, firstLine.MaxPoint.y, wallThickness,
                                ref parallelX1, ref parallelY1, ref parallelX2, ref parallelY2,
                                ref parallelX3, ref parallelY3, ref parallelX4, ref parallelY4);
                            var centroid = semanNein.Centroid;
                            double centroidDis1 = ConSet.GetCXDistLine(centroid.x, centroid.y, parallelX1, parallelY1, parallelX2, parallelY2);
                            double centroidDis2 = ConSet.GetCXDistLine(centroid.x, centroid.y, parallelX3, parallelY3, parallelX4, parallelY4);
                            if (centroidDis1 < centroidDis2)
                            {
                                parallelLine.MinPoint.x = parallelX1;
                                parallelLine.MinPoint.y = parallelY1;
                                parallelLine.MaxPoint.x = parallelX2;
                                parallelLine.MaxPoint.y = parallelY2;
                            }
                            else
                            {
                                parallelLine.MinPoint.x = parallelX3;
                                parallelLine.MinPoint.y = parallelY3;
                                parallelLine.MaxPoint.x = parallelX4;
                                parallelLine.MaxPoint.y = parallelY4;
                            }
                            secondLine = parallelLine;
                            SetRectangleSides(leftLine, rightLine, firstLine, secondLine, ref pt1);
                        }
                    }
                    else if ((((SemanticsNew)wall_window).OwnerObject == XZ_EAllObect.Wall && ((SemanticsNew)refEntity).OwnerObject != XZ_EAllObect.Wall)
                        || (((SemanticsNew)wall_window).OwnerObject != XZ_EAllObect.Wall && ((SemanticsNew)refEntity).OwnerObject == XZ_EAllObect.Wall))
                    {
                        // Exactly one of wall_window and refEntity is a wall. Both near lines
                        // first become leftLine and rightLine, then the edge belonging to the wall
                        // is identified.
                        leftLine.MinPoint = nearLine1.MinPoint;
                        leftLine.MaxPoint = nearLine1.MaxPoint;
                        rightLine.MinPoint = nearLine2.MinPoint;
                        rightLine.MaxPoint = nearLine2.MaxPoint;
                        XZObject wallLine, otherLine;
                        if (((SemanticsNew)wall_window).OwnerObject == XZ_EAllObect.Wall)
                        {
                            // When wall_window is the wall, membership is checked in its geometry
                            // entity's edge list. Otherwise refEntity's own SubObjectList is
                            // checked, and when nearLine1 is not found there, nearLine2 is taken
                            // as the wall edge.
                            if (((XZ_GeometryEnity)((SemanticsNew)wall_window).SubObjectList.First()).SubObjectList.Contains(nearLine1))
                            {
                                wallLine = nearLine1;
                                otherLine = nearLine2;
                            }
                            else
                            {
                                wallLine = nearLine2;
                                otherLine = nearLine1;
                            }
                        }
                        else if (((SemanticsNew)refEntity).SubObjectList.Contains(nearLine1))
                        {
                            wallLine = nearLine1;
                            otherLine = nearLine2;
                        }
                        else
                        {
                            wallLine = nearLine2;
                            otherLine = nearLine1;
                        }
                        // A wall edge with a GetLength2 of at most 240 lets SetRectangleSides join
                        // the two near lines' ends directly.
                        if (wallLine.GetLength2() <= 240)
                        {
                            SetRectangleSides(nearLine1, nearLine2, firstLine, secondLine, ref pt1);
                        }
                        else
                        {
                            // For a longer wall edge, otherLine's ends are projected onto it with
                            // CalPfoot. otherLine and the segment between the two feet become
                            // leftLine and rightLine, and firstLine and secondLine each join one
                            // end of otherLine to its own foot point.
                            double footX1 = 0, footY1 = 0, footX2 = 0, footY2 = 0;
                            ConSet.CalPfoot(otherLine.MinPoint.x, otherLine.MinPoint.y, wallLine.MinPoint.x, wallLine.MinPoint.y,
                                wallLine.MaxPoint.x, wallLine.MaxPoint.y, out footX1, out footY1);
                            ConSet.CalPfoot(otherLine.MaxPoint.x, otherLine.MaxPoint.y, wallLine.MinPoint.x, wallLine.MinPoint.y,
                                wallLine.MaxPoint.x, wallLine.MaxPoint.y, out footX2, out footY2);
                            var footPoint1 = new XZPoint(footX1, footY1);
                            var footPoint2 = new XZPoint(footX2, footY2);
                            firstLine.MinPoint = otherLine.MinPoint;
                            firstLine.MaxPoint = footPoint1;
                            secondLine.MinPoint = otherLine.MaxPoint;
                            secondLine.MaxPoint = footPoint2;
                            leftLine.MinPoint = otherLine.MinPoint;
                            leftLine.MaxPoint = otherLine.MaxPoint;
                            rightLine.MinPoint = footPoint1;
                            rightLine.MaxPoint = footPoint2;
                        }
                    }
                    else
                    {
                        // When neither entity is a wall, the near lines are used as leftLine and
                        // rightLine and SetRectangleSides joins their ends.
                        leftLine.MinPoint = nearLine1.MinPoint;
                        leftLine.MaxPoint = nearLine1.MaxPoint;
                        rightLine.MinPoint = nearLine2.MinPoint;
                        rightLine.MaxPoint = nearLine2.MaxPoint;
                        SetRectangleSides(nearLine1, nearLine2, firstLine, secondLine, ref pt1);
                    }
                }
            }
            // The final rewrite runs whenever no return was hit, including when no relation
            // qualified at all. The current SubObjectList, which after the first stage is that
            // stage's rectangle, moves to UnusedSubObject, and the four sides replace it in the
            // order left, first, right, second.
            var pt2 = new XZPoint();
            ((SemanticsNew)subSemantic).UnusedSubObject.AddRange(((SemanticsNew)subSemantic).SubObjectList);
            ((SemanticsNew)subSemantic).UnusedPoints.AddRange(subSemantic.Points);
            ((SemanticsNew)subSemantic).SubObjectList.Clear();
            ((SemanticsNew)subSemantic).SubObjectList.Add(leftLine);
            ((SemanticsNew)subSemantic).SubObjectList.Add(firstLine);
            ((SemanticsNew)subSemantic).SubObjectList.Add(rightLine);
            ((SemanticsNew)subSemantic).SubObjectList.Add(secondLine);
            subSemantic.Points.Clear();
            // Points and the bounding box are rebuilt with the same crossing test and sorting as
            // in the first stage, now from the final firstLine and secondLine.
            if (ConSet.GetIntersection(firstLine.MinPoint, secondLine.MinPoint, firstLine.MaxPoint, secondLine.MaxPoint, ref pt2))
            {
                subSemantic.Points.Add(firstLine.MinPoint);
                subSemantic.Points.Add(firstLine.MaxPoint);
                subSemantic.Points.Add(secondLine.MinPoint);
                subSemantic.Points.Add(secondLine.MaxPoint);
            }
            else
            {
                subSemantic.Points.Add(firstLine.MinPoint);
                subSemantic.Points.Add(firstLine.MaxPoint);
                subSemantic.Points.Add(secondLine.MaxPoint);
                subSemantic.Points.Add(secondLine.MinPoint);
            }
            var rectPoints = new List<XZPoint>();
            rectPoints.AddRange(subSemantic.Points);
            rectPoints = rectPoints.OrderBy(a => a.x).ToList();
            subSemantic.MinPoint.x = rectPoints[0].x;
            subSemantic.MaxPoint.x = rectPoints[rectPoints.Count - 1].x;
            rectPoints = rectPoints.OrderBy(a => a.y).ToList();
            subSemantic.MinPoint.y = rectPoints[0].y;
            subSemantic.MaxPoint.y = rectPoints[rectPoints.Count - 1].y;
            ((SemanticsNew)subSemantic).GeometryType = XZ_GeometryType.Rectangle;
            ((SemanticsNew)subSemantic).IsClosed = true;
        }

        /// <summary>
        /// 由两条边线的端点连出矩形的另外两条边
        /// </summary>
        private static void SetRectangleSides(XZObject line1, XZObject line2, XZLine firstLine, XZLine secondLine, ref XZPoint pt)
        {
            // Whether segment line1.Min–line2.Min crosses segment line1.Max–line2.Max decides how
            // the ends are paired, and pt is passed by ref into GetIntersection. For example,
            // line1 (0,0)-(0,10) and line2 (5,10)-(5,0) give crossing segments, so firstLine
            // becomes (0,0)-(5,0) and secondLine (0,10)-(5,10).
            if (ConSet.GetIntersection(line1.MinPoint, line2.MinPoint, line1.MaxPoint, line2.MaxPoint, ref pt))
            {
                // Coordinates are written into the points firstLine and secondLine already hold,
                // so callers see the result through the line objects they passed in and nothing is
                // returned.
                firstLine.MinPoint.x = line1.MinPoint.x;
                firstLine.MinPoint.y = line1.MinPoint.y;
                firstLine.MaxPoint.x = line2.MaxPoint.x;
                firstLine.MaxPoint.y = line2.MaxPoint.y;
                secondLine.MinPoint.x = line1.MaxPoint.x;
                secondLine.MinPoint.y = line1.MaxPoint.y;
                secondLine.MaxPoint.x = line2.MinPoint.x;
                secondLine.MaxPoint.y = line2.MinPoint.y;
            }
            else
            {
                // When the segments do not cross, Min joins Min and Max joins Max. For example,
                // line1 (0,0)-(0,10) and line2 (5,0)-(5,10) give firstLine (0,0)-(5,0) and
                // secondLine (0,10)-(5,10).
                firstLine.MinPoint.x = line1.MinPoint.x;
                firstLine.MinPoint.y = line1.MinPoint.y;
                firstLine.MaxPoint.x = line2.MinPoint.x;
                firstLine.MaxPoint.y = line2.MinPoint.y;
                secondLine.MinPoint.x = line1.MaxPoint.x;
                secondLine.MinPoint.y = line1.MaxPoint.y;
                secondLine.MaxPoint.x = line2.MaxPoint.x;
                secondLine.MaxPoint.y = line2.MaxPoint.y;
            }
        }
    }
}
