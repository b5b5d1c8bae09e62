/*
 * Splits each spline parallel-line geometry wherever solid closed shapes that touch it cut across
 * its centerline, and drops the stretch that lies over each such shape. BreakParalleLineGeometry
 * walks the shared relation map Fabric.geometry_RelationDic. For each stretch it keeps, it builds
 * two new sublines and a new geometry, relates that piece to the previous piece and to every
 * entity the original line was related to, and registers it in the caller's Geometry_ID
 * dictionary. New relations and the originals to delete are collected during the walk and written
 * to the Fabric collections only after it ends, because a Dictionary cannot be changed while it is
 * being enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;

namespace GalriVia.Service
{
    public partial class Build
    {
        #region 打断平行线

        /// <summary>
        /// Breaks qualifying parallel lines into pieces, adds each piece to geometryIDListDic under
        /// its Geometry_ID, merges the pieces' relations into Fabric.geometry_RelationDic and
        /// Fabric.geometryLayerAllObjectList, then removes each broken original from both. Handle
        /// suffixes come from the shared counter Fabric.maxHandleCount.
        /// </summary>
        public static void BreakParalleLineGeometry(Dictionary<string, List<XZObject>> geometryIDListDic)
        {
            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info("......................Enter BreakParalleLineGeometry......................");
            }

            // Only switches on the extra per-line logging below; it does not change the result.
            bool debugFlag = false;
            // Originals that were broken; they are removed only after the loop over
            // geometry_RelationDic, so that dictionary is not changed while it is enumerated.
            List<XZObject> removeXZLineList = new List<XZObject>();
            // Relations gathered per object, both for new pieces and for existing entities. They
            // are merged into Fabric.geometry_RelationDic after the enumeration ends for the same
            // reason.
            Dictionary<XZObject, List<XZ_RelationEntity>> tempDic = new Dictionary<XZObject, List<XZ_RelationEntity>>();
            foreach (var item in Fabric.geometry_RelationDic)
            {
                if (item.Key.Type == XZ_ECadItem.ParalleLine)
                {
                    XZGeometryEnity parallelLineEntity = item.Key as XZGeometryEnity;

                    if (parallelLineEntity.GeometryType == XZ_GeometryType.Spline)
                    {
                        // The code treats the first and last sub-objects as the two sides of the
                        // parallel line and casts both to XZLine.
                        List<XZObject> subList = ConSet.GetSubObjectItemList(parallelLineEntity);
                        if (Fabric.DebugStatus)
                        {
                            XZPoint debugPoint = new XZPoint();
                            debugPoint.x = 369708.938;
                            debugPoint.y = 174187.107;
                            // Debug-only check that picks out one line for detailed logging.
                            if (ConSet.IsPointInPolyLine(debugPoint.x, debugPoint.y, parallelLineEntity.Points, 10) || parallelLineEntity.handle == "XZ9250")

                            {
                                debugFlag = true;
                                ApplicationLogHelper.Info("Debug paralleLine handle = " + parallelLineEntity.handle);
                            }
                        }
                        // Keeps only relations whose related entity is a solid, closed
                        // XZGeometryEnity at NearDistance 0; only these shapes can cut the line.
                        List<XZ_RelationEntity> nearbyCloseList = Fabric.geometry_RelationDic[parallelLineEntity].Where(a => a.GetREntity(parallelLineEntity) != null && a.GetREntity(parallelLineEntity) is XZGeometryEnity && ((XZGeometryEnity)a.GetREntity(parallelLineEntity)).IsSolidGeometry && ((XZGeometryEnity)a.GetREntity(parallelLineEntity)).IsClosed && a.NearDistance == 0).ToList();
                        if (nearbyCloseList.Count == 0)
                        {
                            continue;
                        }
                        bool isXGeometry = false;

                        // The orientation of the first side decides the axis used below, x for
                        // horizontal and y otherwise, both for ordering the cuts and for choosing
                        // which end is the start.
                        if (ConSet.isHorizLineXZ(subList.First()))
                        {
                            isXGeometry = true;
                        }
                        else
                        {
                            isXGeometry = false;
                        }
                        XZLine lineYSegment = new XZLine();

                        XZPoint minPoint = new XZPoint();
                        XZPoint maxPoint = new XZPoint();
                        // The centerline runs midway between the two sides, e.g. sides
                        // (0,0)-(100,0) and (0,10)-(100,10) give (0,5)-(100,5).
                        minPoint.x = (((XZLine)subList.First()).MinPoint.x + ((XZLine)subList.Last()).MinPoint.x) / 2;
                        minPoint.y = (((XZLine)subList.First()).MinPoint.y + ((XZLine)subList.Last()).MinPoint.y) / 2;

                        maxPoint.x = (((XZLine)subList.First()).MaxPoint.x + ((XZLine)subList.Last()).MaxPoint.x) / 2;
                        maxPoint.y = (((XZLine)subList.First()).MaxPoint.y + ((XZLine)subList.Last()).MaxPoint.y) / 2;

                        lineYSegment.MinPoint = minPoint;
                        lineYSegment.MaxPoint = maxPoint;

                        //X向的点，交点在subline的x范围内
                        Dictionary<XZPoint, XZObject> xIntersectionPointSublineDic = new Dictionary<XZPoint, XZObject>();
                        foreach (XZ_RelationEntity nearbyClose in nearbyCloseList)
                        {
                            if (debugFlag)
                            {
                                ApplicationLogHelper.Info("nearbyClose handle = " + nearbyClose.REntity.handle + ", nearbyRelation.PRelationValue = " + nearbyClose.PRelationValue);
                            }
                            XZGeometryEnity closeEntity = nearbyClose.REntity as XZGeometryEnity;

                            List<XZObject> nearbySubOEntityList = ConSet.GetSubObjectItemList(closeEntity);

                            //判断交点在平行线的子线段附近
                            XZPoint checkIntersectionPoint = new XZPoint();
                            // Only the count of crossing edges is used here;
                            // checkIntersectionPoint is overwritten on each call and then
                            // discarded.
                            List<XZObject> intersectionLineList = nearbySubOEntityList.FindAll(a =>
                            {
                                return ConSet.GetIntersection(a.MinPoint, a.MaxPoint, lineYSegment.MinPoint, lineYSegment.MaxPoint, ref checkIntersectionPoint, 1, 0.005);
                            });
                            // A shape counts as a cut only if exactly two of its edges cross the
                            // centerline, both centerline ends lie outside it (tolerance 10), and
                            // no vertex of the parallel line is within 50 of either crossed edge,
                            // so the shape sits across the middle of the line.
                            if (intersectionLineList.Count == 2 && !ConSet.IsPointInPolyLine(lineYSegment.MinPoint.x, lineYSegment.MinPoint.y, closeEntity.Points, 10) && !ConSet.IsPointInPolyLine(lineYSegment.MaxPoint.x, lineYSegment.MaxPoint.y, closeEntity.Points, 10)
                                && parallelLineEntity.Points.Find(a => ConSet.GetNearestDistance(a, intersectionLineList.First().MinPoint, intersectionLineList.First().MaxPoint) < 50) == null
                                && parallelLineEntity.Points.Find(a => ConSet.GetNearestDistance(a, intersectionLineList.Last().MinPoint, intersectionLineList.Last().MaxPoint) < 50) == null)
                            {
                                foreach (XZObject oEntity in intersectionLineList)
                                {
                                    if (debugFlag)
                                    {
                                        ApplicationLogHelper.Info("close subline handle = " + oEntity.handle);
                                    }
                                    XZPoint intersectionPoint = new XZPoint();
                                    // The intersection is computed again so that each crossed edge
                                    // has its own crossing point.
                                    if (ConSet.GetIntersection(oEntity.MinPoint, oEntity.MaxPoint, lineYSegment.MinPoint, lineYSegment.MaxPoint, ref intersectionPoint, 1, 0.005))
                                    {
                                        // Keyed by crossing point; Dictionary.Add throws if an
                                        // equal key is already present.
                                        xIntersectionPointSublineDic.Add(intersectionPoint, oEntity);
                                    }
                                }
                            }
                        }

                        if (isXGeometry)
                        {
                            // Orders the crossed edges along the line's axis, so consecutive edges
                            // bound either a kept stretch or a covered stretch. The code relies on
                            // Values later coming back in this order.
                            xIntersectionPointSublineDic = xIntersectionPointSublineDic.OrderBy(a => a.Key.x).ToDictionary(p => p.Key, q => q.Value);
                        }
                        else
                        {
                            xIntersectionPointSublineDic = xIntersectionPointSublineDic.OrderBy(a => a.Key.y).ToDictionary(p => p.Key, q => q.Value);
                        }

                        // No shape crosses the line, so it stays whole.
                        if (xIntersectionPointSublineDic.Count == 0)
                        {
                            continue;
                        }
                        bool isSubLineOperation = false;
                        List<XZObject> newSubLineList = new List<XZObject>();
                        List<List<XZPoint>> newSubLinePointsList = new List<List<XZPoint>>();
                        List<XZObject> closeintersectionLineList = xIntersectionPointSublineDic.Values.ToList();

                        // For each crossed edge, finds where it meets each side, which gives one
                        // pair of cut points. The booleans returned by GetIntersection are
                        // ignored, so a missed crossing leaves a default new XZPoint in the pair.
                        for (int closeNumber = 0; closeNumber < closeintersectionLineList.Count; closeNumber++)
                        {
                            XZLine closeSubLine = (XZLine)closeintersectionLineList[closeNumber];

                            XZPoint checkIntersectionPoint = new XZPoint();
                            XZPoint checkIntersectionP = new XZPoint();
                            // First element of the pair lies on the first side and second element
                            // on the last side; the segment building below depends on this order.
                            ConSet.GetIntersection(closeSubLine.MinPoint, closeSubLine.MaxPoint, subList.First().MinPoint, subList.First().MaxPoint, ref checkIntersectionPoint, 1, 0.005);
                            ConSet.GetIntersection(closeSubLine.MinPoint, closeSubLine.MaxPoint, subList.Last().MinPoint, subList.Last().MaxPoint, ref checkIntersectionP, 1, 0.005);

                            List<XZPoint> linePointList = new List<XZPoint>();
                            linePointList.Add(checkIntersectionPoint);
                            linePointList.Add(checkIntersectionP);
                            newSubLinePointsList.Add(linePointList);
                        }


                        List<XZPoint> firstPointList = new List<XZPoint>();
                        List<XZPoint> lastPointList = new List<XZPoint>();
                        XZPoint firstSubFirstPoint = null;
                        XZPoint firstSubSecondPoint = null;
                        XZPoint lastSubFirstPoint = null;
                        XZPoint lastSubSecondPoint = null;
                        // Picks the endpoint of each side with the smaller x (or y) as the start
                        // and the other endpoint as the end, so the start pair and end pair match
                        // the sorted cut order.
                        if (isXGeometry)
                        {
                            //找到xy 水平方向最小的点，跟着最小的点，排序从小到大
                            firstSubFirstPoint = subList.First().MinPoint.x < subList.First().MaxPoint.x ? subList.First().MinPoint : subList.First().MaxPoint;
                            firstSubSecondPoint = subList.Last().MinPoint.x < subList.Last().MaxPoint.x ? subList.Last().MinPoint : subList.Last().MaxPoint;

                            lastSubFirstPoint = subList.First().MinPoint.x < subList.First().MaxPoint.x ? subList.First().MaxPoint : subList.First().MinPoint;
                            lastSubSecondPoint = subList.Last().MinPoint.x < subList.Last().MaxPoint.x ? subList.Last().MaxPoint : subList.Last().MinPoint;
                        }
                        else
                        {
                            firstSubFirstPoint = subList.First().MinPoint.y < subList.First().MaxPoint.y ? subList.First().MinPoint : subList.First().MaxPoint;
                            firstSubSecondPoint = subList.Last().MinPoint.y < subList.Last().MaxPoint.y ? subList.Last().MinPoint : subList.Last().MaxPoint;

                            lastSubFirstPoint = subList.First().MinPoint.y < subList.First().MaxPoint.y ? subList.First().MaxPoint : subList.First().MinPoint;
                            lastSubSecondPoint = subList.Last().MinPoint.y < subList.Last().MaxPoint.y ? subList.Last().MaxPoint : subList.Last().MinPoint;
                        }
                        firstPointList.Add(firstSubFirstPoint);
                        firstPointList.Add(firstSubSecondPoint);
                        lastPointList.Add(lastSubFirstPoint);
                        lastPointList.Add(lastSubSecondPoint);
                        // The list now reads [start pair, cut pairs in order, end pair]. Pairs i
                        // and i+1 for even i bound one kept stretch. With one shape, [start, e1,
                        // e2, end] gives start–e1 and e2–end, and the e1–e2 stretch over the shape
                        // is dropped. Two shapes give three stretches.
                        newSubLinePointsList.Insert(0, firstPointList);
                        newSubLinePointsList.Add(lastPointList);
                        XZGeometryEnity nowXZuniteGeometry = null;
                        // The bound Count - 1 keeps i + 1 in range. If the count were odd, the
                        // last pair would go unused.
                        for (int i = 0; i < newSubLinePointsList.Count - 1; i = i + 2)
                        {
                            List<XZPoint> firstNewPointList = newSubLinePointsList[i];
                            List<XZPoint> lastNewPointList = newSubLinePointsList[i + 1];
                            // Each stretch gets one new line along the first side and one along
                            // the last side, each copying solid-line flag, layer and color from
                            // its source side and flagged IsNewCreat.
                            XZLine firstXZSubline = new XZLine();
                            firstXZSubline.MinPoint = firstNewPointList.First();
                            firstXZSubline.IsSolidLine = subList.First().IsSolidLine;
                            firstXZSubline.Layer = subList.First().Layer;
                            firstXZSubline.colorIndex = subList.First().colorIndex;
                            firstXZSubline.MaxPoint = lastNewPointList.First();
                            firstXZSubline.IsNewCreat = true;

                            XZLine lastXZSubline = new XZLine();
                            lastXZSubline.IsSolidLine = subList.Last().IsSolidLine;
                            lastXZSubline.Layer = subList.Last().Layer;
                            lastXZSubline.colorIndex = subList.Last().colorIndex;
                            lastXZSubline.MinPoint = firstNewPointList.Last();
                            lastXZSubline.MaxPoint = lastNewPointList.Last();
                            lastXZSubline.IsNewCreat = true;

                            // The new sublines get handles only outside debug mode; each handle is
                            // the source side's handle followed by the next value of the shared
                            // counter, which is incremented on every use.
                            if (!Fabric.DebugStatus)
                            {
                                firstXZSubline.handle = subList.First().handle + Fabric.maxHandleCount++;
                                lastXZSubline.handle = subList.Last().handle + Fabric.maxHandleCount++;
                            }
                            // Set on the first stretch; because the point list always has at least
                            // the start and end pairs, the loop body runs at least once.
                            isSubLineOperation = true;
                            XZGeometryEnity nowLineGeometry = new XZGeometryEnity();
                            List<XZPoint> tempXZGeometryPointList = new List<XZPoint>();

                            // The piece's handle is always assigned: the parallel line's handle
                            // plus the next counter value.
                            nowLineGeometry.handle = parallelLineEntity.handle + Fabric.maxHandleCount++;
                            nowLineGeometry.SubObjectList.Add(firstXZSubline);
                            nowLineGeometry.SubObjectList.Add(lastXZSubline);
                            nowLineGeometry.GeometryType = parallelLineEntity.GeometryType;
                            nowLineGeometry.Geometry_ID = parallelLineEntity.Geometry_ID;
                            nowLineGeometry.IsClosed = parallelLineEntity.IsClosed;
                            nowLineGeometry.IsSolidGeometry = parallelLineEntity.IsSolidGeometry;
                            nowLineGeometry.Type = parallelLineEntity.Type;
                            // Points run along the first side and then back along the last side,
                            // outlining the stretch as a four-point loop.
                            nowLineGeometry.Points.Add(firstXZSubline.MinPoint);
                            nowLineGeometry.Points.Add(firstXZSubline.MaxPoint);
                            nowLineGeometry.Points.Add(lastXZSubline.MaxPoint);
                            nowLineGeometry.Points.Add(lastXZSubline.MinPoint);
                            nowLineGeometry.colorIndex = parallelLineEntity.colorIndex;
                            nowLineGeometry.LineWidthList = parallelLineEntity.LineWidthList;
                            nowLineGeometry.LayerList = parallelLineEntity.LayerList;
                            nowLineGeometry.Geometry_ID = parallelLineEntity.Geometry_ID;
                            tempXZGeometryPointList.AddRange(nowLineGeometry.Points);
                            XZPoint smallPoint = new XZPoint();
                            XZPoint maxPoint1 = new XZPoint();
                            // Bounding box from the four points: sorting by x gives min and max x,
                            // and sorting by y gives min and max y.
                            tempXZGeometryPointList = tempXZGeometryPointList.OrderBy(a => a.x).ToList();
                            smallPoint.x = tempXZGeometryPointList.First().x;
                            maxPoint1.x = tempXZGeometryPointList.Last().x;

                            tempXZGeometryPointList = tempXZGeometryPointList.OrderBy(a => a.y).ToList();
                            smallPoint.y = tempXZGeometryPointList.First().y;
                            maxPoint1.y = tempXZGeometryPointList.Last().y;

                            nowLineGeometry.MinPoint = smallPoint;
                            nowLineGeometry.MaxPoint = maxPoint1;


                            List<XZ_RelationEntity> nowLineRelationList = new List<XZ_RelationEntity>();
                            List<XZObject> removeOEntityList = new List<XZObject>();

                            // Registers the piece under the original's Geometry_ID, creating the
                            // list on first use.
                            if (geometryIDListDic.Keys.Contains(nowLineGeometry.Geometry_ID))
                            {
                                geometryIDListDic[nowLineGeometry.Geometry_ID].Add(nowLineGeometry);
                            }
                            else
                            {
                                List<XZObject> templist = new List<XZObject>();
                                templist.Add(nowLineGeometry);
                                geometryIDListDic.Add(nowLineGeometry.Geometry_ID, templist);
                            }

                            // The previous piece of the same line is related to this one, which
                            // chains consecutive pieces together.
                            if (nowXZuniteGeometry != null)
                            {
                                removeOEntityList.Add(nowXZuniteGeometry);
                            }
                            // Every entity related to the original line is also related to each
                            // new piece, so the pieces inherit the original's neighbours.
                            foreach (XZ_RelationEntity realteionEntity in item.Value)
                            {
                                removeOEntityList.Add(realteionEntity.REntity);
                            }
                            foreach (XZObject rEntity in removeOEntityList)
                            {
                                
                                XZ_RelationEntity interSectionLineNewRelation = new XZ_RelationEntity();
                                XZObject geometryEntity = nowLineGeometry;
                                XZObject rEntityValue = rEntity;
                                // Builds a fresh relation between the new piece and the entity,
                                // then records its value and angle from both sides.
                                RelationMethod.BuildTwoObjectRelation(geometryEntity, rEntityValue, ref interSectionLineNewRelation, false);
                                interSectionLineNewRelation.GetREntity(geometryEntity);
                                interSectionLineNewRelation.AddValueAndAngleToDict(nowLineGeometry, interSectionLineNewRelation.PRelationValue, interSectionLineNewRelation.Angle);
                                interSectionLineNewRelation.AddValueAndAngleToDict(rEntity, interSectionLineNewRelation.GetPRelationValue(rEntityValue), interSectionLineNewRelation.Angle);

                                List<XZ_RelationEntity> rEntityRelationList = new List<XZ_RelationEntity>();
                                rEntityRelationList.Add(interSectionLineNewRelation);
                                // Relations for an existing entity accumulate across pieces and
                                // across parallel lines before the merge.
                                if (tempDic.ContainsKey(rEntity))
                                {
                                    tempDic[rEntity].AddRange(rEntityRelationList);
                                }
                                else
                                {
                                    tempDic.Add(rEntity, rEntityRelationList);
                                }
                                nowLineRelationList.Add(interSectionLineNewRelation);
                            }

                            newSubLineList.Add(nowLineGeometry);
                            // The piece is a new object, so Add cannot meet an existing key here.
                            // If the piece itself is passed as rEntity in the next iteration, its
                            // entry is extended through the ContainsKey branch above.
                            tempDic.Add(nowLineGeometry, nowLineRelationList);
                            nowXZuniteGeometry = nowLineGeometry;
                        }
                        // The original is queued for removal only when at least one piece replaced
                        // it.
                        if (newSubLineList.Count != 0)
                        {
                            if (isSubLineOperation)
                            {
                                removeXZLineList.Add(item.Key);
                            }
                        }
                    }
                }
            }

            // Merges the collected relations into the shared map, appending to existing lists, and
            // adds each collected object to geometryLayerAllObjectList.
            foreach (var item in tempDic)
            {
                if (Fabric.DebugStatus && Fabric.debugObjectHandleToFirstLine.ContainsKey(item.Key.handle))
                {
                    string str = Fabric.debugObjectHandleToFirstLine[item.Key.handle].handle.ToString();
                }
                if (Fabric.geometry_RelationDic.ContainsKey(item.Key))
                {
                    Fabric.geometry_RelationDic[item.Key].AddRange(item.Value);
                }
                else
                {
                    Fabric.geometry_RelationDic.Add(item.Key, item.Value);
                }
                Fabric.geometryLayerAllObjectList.Add(item.Key);
            }

            // Takes each broken original out of the shared collections once the pieces are in
            // place.
            foreach (XZObject removeEntity in removeXZLineList)
            {
                XZGeometryEnity xZGeometry = removeEntity as XZGeometryEnity;
                if (Fabric.DebugStatus && Fabric.debugObjectHandleToFirstLine.ContainsKey(removeEntity.handle))
                {
                    string str = Fabric.debugObjectHandleToFirstLine[removeEntity.handle].handle.ToString();
                }
                List<XZObject> removeFabricList = ConSet.GetSubObjectItemList(xZGeometry);
                if (Fabric.DebugStatus)
                {
                    if (removeFabricList.Find(a => a.handle == "7934" || a.handle == "7935") != null)
                    {
                        removeFabricList.ToString();
                    }
                }
                //平行线是多因子关系的，打断之后，应该把以前的关系都清除
                foreach (KeyValuePair<XZObject, List<XZ_RelationEntity>> item in Fabric.geometry_RelationDic)
                {
                    // Removes back-references to the original from every other object's relation
                    // list before its own entry is deleted.
                    item.Value.RemoveAll(a => a.REntity == removeEntity);
                }
                Fabric.geometry_RelationDic.Remove(removeEntity);
                Fabric.geometryLayerAllObjectList.Remove(removeEntity);
            }
            // End-of-method debug logging only.
            if (Fabric.DebugStatus)
            {
                foreach (var item in Fabric.geometry_RelationDic)
                {
                    if (Fabric.DebugStatus && Fabric.debugObjectHandleToFirstLine.ContainsKey(item.Key.handle))
                    {
                        string str = Fabric.debugObjectHandleToFirstLine[item.Key.handle].handle.ToString();
                    }
                }
                debugFlag = true;
                ApplicationLogHelper.Info("......................Leave SpecializationBeam......................");
            }
        }
        #endregion
    }
}
