/*
 * Derives two fire-safety measures for residence layouts from the engine's architecture output.
 * The constructor copies the families into familyList. It then runs FindFrontRoomShortLine once
 * over all of them. That step writes a FrontRoomShortLine onto each kitchen, parlor or bedroom
 * from the doors it shares with elevator halls or stairwells. Next, GetTheFamilyEvacuationDist
 * runs per family: it walks each room path toward the entrance room, merges room outlines through
 * shared openings found by GetDoorPoint and placed by AddDoorPointToRoom, and measures routes with
 * linesLength. Results are written back onto the family and room objects rather than returned.
 */
using System.Collections.Generic;
using GalriVia.Common;
using GalriVia.Common.DataStructure.EngineOutPut;
using GalriVia.Common.AppEntity.Architecture;
using GalriVia.Common.PublicEntity;
using System;
using System.Linq;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.App.Service
{
    public class ArchitectureFireCheck
    {
        /// <summary>
        /// Filled once in the constructor; both analyses read it and mutate the family and room
        /// objects it references.
        /// </summary>
        public List<XZAppFamily> familyList = new List<XZAppFamily>();
        
        /// <summary>
        /// The input must be an ArchitectureOutData, since its AllFamilyList is read right after
        /// the as-cast. Short lines are computed across all families first, then evacuation
        /// distances family by family.
        /// </summary>
        public ArchitectureFireCheck(EngineBaseOutData engineOutPutData)
        {
            ArchitectureOutData structureInPutData = engineOutPutData as ArchitectureOutData;
            this.familyList.AddRange(structureInPutData.AllFamilyList);
            this.FindFrontRoomShortLine();
            foreach (var Famliy in this.familyList)
            {
                // Each call stores its result on the family itself; a family without an entry door
                // is skipped with a console message and keeps its earlier values.
                this.GetTheFamilyEvacuationDist(Famliy);
            }
        }

        /// <summary>
        /// 计算短边线
        /// </summary>
        public void FindFrontRoomShortLine()
        {
            // Collects every door object of elevator halls and stairwells in residence families; a
            // room door counts below only when the same object is found here by Contains.
            List<XZObject> allStairAndElevatorDoorList = new List<XZObject>();

            //住宅遍历
            List<XZAppFamily> zzList = familyList.Where(a => a.FamilyCategory == XZ_ERoomCategory.RC_RESIDENCE).ToList();
            foreach (XZAppFamily xZAppFamily in zzList)
            {
                // Only residence families are scanned here, and the same filter is applied again
                // below for the rooms that receive short lines.
                foreach (var item2 in xZAppFamily.RoomList.Where(a => a.Room_Type == XZ_ERoomType.RT_ELEVATORHALL || a.Room_Type == XZ_ERoomType.RT_STAIRWELL).ToList())
                {
                    List<XZObject> doorEntityList = item2.ObjectList.Where(a => ((XZSemantic)a).OwnerObject == XZ_EAllObect.DOOR).ToList();
                    allStairAndElevatorDoorList.AddRange(doorEntityList);
                }
            }

            //遍历房间
            List<XZAppFamily> famList = familyList.Where(a => a.FamilyCategory == XZ_ERoomCategory.RC_RESIDENCE).ToList();
            foreach (XZAppFamily item in famList)
            {
                // Only kitchens, parlors and bedrooms get a FrontRoomShortLine, and only doors
                // they share with a stairwell or elevator hall feed it.
                List<XZAppRoom> roomList = item.RoomList.Where(a => a.Room_Type == XZ_ERoomType.RT_KITCHEN || a.Room_Type == XZ_ERoomType.RT_PARLOR || a.Room_Type == XZ_ERoomType.RT_BEDROOM).ToList();
                foreach (var item2 in roomList)
                {
                    //查找所有关联的门,且为楼梯或电梯厅的门
                    List<XZObject> doorEntityList = item2.ObjectList.Where(a => ((XZSemantic)a).OwnerObject == XZ_EAllObect.DOOR && allStairAndElevatorDoorList.Contains(a)).ToList();

                    //前室个数大于1如何处理
                    List<XZObject> BreakLines = new List<XZObject>();

                    //原始前室线线，通过前室弧包络柱子生成短边线时的原始线
                    List<XZPoint> wallLines = item2.Paths[0];

                    // Merges the room's first outline ring into wall segments. A point closer than
                    // Fabric.CompareMaxLength to the previous segment (by ConSet.GetCXDistLine)
                    // stretches that segment's MaxPoint; otherwise a new segment starts at the
                    // previous point. Paths[0] needs at least two points, as i == 0 reads
                    // wallLines[1]. E.g. (0,0),(100,0),(200,0),(200,100) with a tolerance well
                    // under 100 gives (0,0)-(200,0), (200,0)-(200,100) and, on closing,
                    // (200,100)-(0,0).
                    List<XZObject> mWallLines = new List<XZObject>();
                    for (int i = 0; i < wallLines.Count; i++)
                    {
                        if (i == 0)
                        {
                            XZLine line = new XZLine(wallLines[i], wallLines[i + 1]);
                            mWallLines.Add(line);
                        }
                        else
                        {
                            XZObject lastTempObject = mWallLines.Last();
                            if (ConSet.GetCXDistLine(wallLines[i].x, wallLines[i].y,
                                    lastTempObject.MinPoint.x, lastTempObject.MinPoint.y, lastTempObject.MaxPoint.x,
                                    lastTempObject.MaxPoint.y) < Fabric.CompareMaxLength)
                            {
                                // MinPoint stays fixed, so a run of collinear points collapses
                                // into one segment from its first point to its latest.
                                lastTempObject.MaxPoint = wallLines[i];
                            }
                            else
                            {
                                XZLine line = new XZLine(wallLines[i - 1], wallLines[i]);
                                mWallLines.Add(line);
                            }
                        }

                        // At the last point the ring is closed: point 0 is tested against the last
                        // segment, so a closing edge in line with it extends that segment instead
                        // of adding one.
                        if (i == wallLines.Count - 1)
                        {
                            XZObject lastTempObject = mWallLines.Last();
                            if (ConSet.GetCXDistLine(wallLines[0].x, wallLines[0].y, lastTempObject.MinPoint.x,
                                    lastTempObject.MinPoint.y, lastTempObject.MaxPoint.x, lastTempObject.MaxPoint.y) <
                                Fabric.CompareMaxLength)
                            {
                                lastTempObject.MaxPoint = wallLines[0];
                            }
                            else
                            {
                                XZLine line = new XZLine(wallLines[i], wallLines[0]);
                                mWallLines.Add(line);
                            }
                        }
                    }

                    ///对每一个门
                    foreach (var item3 in doorEntityList)
                    {
                        //临时WallLine
                        //计算门到相邻最近边的距离=》靠近门的一条边
                        //临时线长给一个足够长度
                        double tempLineLength = 5000;

                        // firstRefLine becomes the wall segment nearest the door's inner face and
                        // refInPoint that face's first endpoint; lines are lengthened by
                        // tempLineLength (5000) at each end when intersections are sought.
                        XZObject firstRefLine = null;
                        XZPoint refInPoint = null;

                        //最近线和短边线交点距离长线线较近的点在墙内交点，交点线为短边线
                        XZSemantic sMegEdoorEntity = (XZSemantic)item3;
                        List<XZPoint> MegEpointList = item3.Points;

                        // Endpoints of each door sub-line that meets the room's own geometry form
                        // the face on this room's side; the door is expected to carry two
                        // sub-lines, one per face.
                        List<XZPoint> inSidePoints = new List<XZPoint>();
                        //获取门的进入室内方向
                        for (int i = 0; i < sMegEdoorEntity.SubObjectList.Count; i++)
                        {
                            if (ConSet.IsLineIntersectionWithGeometry(sMegEdoorEntity.SubObjectList[i], item2.SubObjectList))
                            {
                                inSidePoints.Add(sMegEdoorEntity.SubObjectList[i].MinPoint);
                                inSidePoints.Add(sMegEdoorEntity.SubObjectList[i].MaxPoint);
                            }
                        }

                        // For each face touching the room, the other sub-line's endpoints are
                        // taken as the outer face. Index 0 pairs with 1, and any other index pairs
                        // with 0.
                        List<XZPoint> outDoorPointList = new List<XZPoint>();
                        //计算门外的门点
                        for (int i = 0; i < sMegEdoorEntity.SubObjectList.Count; i++)
                        {
                            //若不是住宅的外门，补充判定和墙没交点
                            if (ConSet.IsLineIntersectionWithGeometry(sMegEdoorEntity.SubObjectList[i],
                                    item2.SubObjectList))
                            {
                                if (i == 0)
                                {
                                    outDoorPointList.Add(sMegEdoorEntity.SubObjectList[1].MinPoint);
                                    outDoorPointList.Add(sMegEdoorEntity.SubObjectList[1].MaxPoint);
                                }
                                else
                                {
                                    outDoorPointList.Add(sMegEdoorEntity.SubObjectList[0].MinPoint);
                                    outDoorPointList.Add(sMegEdoorEntity.SubObjectList[0].MaxPoint);
                                }
                            }
                        }

                        //设置的参照墙门点生成新的延长线
                        outDoorPointList = outDoorPointList.OrderBy(a => a.DistanceTo(inSidePoints.First())).ToList();
                        //生成新的线
                        if (inSidePoints.Count >= 1 && outDoorPointList.Count >= 1)
                        {
                            // Outer points were sorted by distance to inSidePoints[0], so this
                            // line joins the inner point to the nearest outer-face point and
                            // crosses the door's thickness; its lengthened copy is intersected
                            // with the walls further down.
                            var lastRefLineDoorInnerPt = new XZLine(inSidePoints[0], outDoorPointList[0]);
                            refInPoint = inSidePoints[0];
                            var refOutPoint = outDoorPointList[0];

                            //临时线累计
                            List<XZObject> tempLines = new List<XZObject>();
                            tempLines.AddRange(mWallLines);
                            // Segments are ranked by ConSet.GetNearestDistance from refInPoint to
                            // each segment's end points, and the first one becomes firstRefLine.
                            tempLines = tempLines.OrderBy(a => ConSet.GetNearestDistance(refInPoint, a.MinPoint, a.MaxPoint)).ToList();

                            firstRefLine = tempLines.First();
                            XZPoint interPoint = new XZPoint();
                            // The Find below looks for another segment crossing this lengthened
                            // copy at a point that is not on firstRefLine itself (tolerances 1 and
                            // 0.005). Find stops at the first match, so interPoint is left holding
                            // that match's crossing.
                            var firstLongLine = ConSet.LongerLineXZ((XZLine)firstRefLine, tempLineLength, tempLineLength);
                            //最近线和此线相交，且交点不在门 /2
                            if (tempLines.Find(a =>
                                    a.handle != firstRefLine.handle &&
                                    ConSet.GetIntersection(a.MinPoint, a.MaxPoint, firstLongLine.MinPoint, firstLongLine.MaxPoint, ref interPoint, 1d, 0.005) &&
                                    !ConSet.IsPtInLineNewXZ4BreakLine(interPoint, firstRefLine.MinPoint, firstRefLine.MaxPoint, 1d, 0.005)) == null)
                            {
                                // No such crossing: the whole nearest wall segment becomes a
                                // candidate short line.
                                BreakLines.Add(firstRefLine);
                            }
                            else
                            {
                                // Otherwise the candidate runs from the firstRefLine end farther
                                // from the crossing to the crossing. E.g. firstRefLine
                                // (0,0)-(100,0) crossed at (300,0): the Min end is 300 away and
                                // the Max end 200, so the candidate is (0,0)-(300,0), covering the
                                // segment plus the gap to the other wall.
                                XZObject breaLine = new XZObject();
                                var distFirstMinDoorPoint = ConSet.LineSpace(firstRefLine.MinPoint, interPoint);
                                var distFirstMaxDoorPoint = ConSet.LineSpace(firstRefLine.MaxPoint, interPoint);
                                if (distFirstMinDoorPoint > distFirstMaxDoorPoint)
                                {
                                    breaLine.MinPoint = firstRefLine.MinPoint;
                                    breaLine.MaxPoint = interPoint;
                                    BreakLines.Add(breaLine);
                                }
                                else
                                {
                                    breaLine.MinPoint = firstRefLine.MaxPoint;
                                    breaLine.MaxPoint = interPoint;
                                    BreakLines.Add(breaLine);
                                }
                            }

                            // A second candidate follows the door's crossing direction. The
                            // lengthened inner-to-outer line is intersected with segments other
                            // than firstRefLine, and only the crossing written into jcPt is used;
                            // Find's return value is dropped.
                            XZPoint jcPt = new XZPoint();
                            XZObject longLine = ConSet.LongerLineXZ(lastRefLineDoorInnerPt, tempLineLength, tempLineLength);
                            tempLines.Find(a =>
                                a.handle != firstRefLine.handle &&
                                ConSet.GetIntersection(a.MinPoint, a.MaxPoint, longLine.MinPoint, longLine.MaxPoint, ref jcPt, 1d, 0.005));

                            // This candidate runs from the door's inner point to that crossing.
                            XZLine line = new XZLine(refInPoint, jcPt);
                            BreakLines.Add(line);
                        }
                    }

                    // Candidates from every qualifying door of the room are pooled and ranked
                    // ascending by GetLength2, and the first is kept. FirstOrDefault leaves
                    // FrontRoomShortLine null when no door produced a candidate.
                    BreakLines = BreakLines.OrderBy(a => a.GetLength2()).ToList();
                    item2.FrontRoomShortLine = BreakLines.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Sums ConSet.LineSpace over consecutive point pairs to give an open polyline's length. n
        /// points contribute n - 1 terms, so null, empty or single-point input yields 0. E.g.
        /// (0,0),(3,4),(3,10) gives 5 + 6 = 11.
        /// </summary>
        public double linesLength(List<XZPoint> pointList)
        {
            if (pointList == null)
            {
                return 0;
            }

            double length = 0;
            for (int i = 0; i < pointList.Count - 1; i++)
            {
                length += ConSet.LineSpace(pointList[i].x, pointList[i].y, pointList[i + 1].x, pointList[i + 1].y);
            }

            return length;
        }

        /// <summary>
        /// 计算防火疏散
        /// </summary>
        /// <param name="Family"></param>
        public void GetTheFamilyEvacuationDist(XZAppFamily Family)
        {
            //存储当前线路长度和线路图面list
            Dictionary<List<XZPoint>, double> dict = new Dictionary<List<XZPoint>, double>();
            //初始疏散距离
            double DoorGuideMaxDis = 0;
            //得到当前统计过的户型，入户门的走向关联点

            XZSemantic EntryDoor = new XZSemantic();

            // Every route must end at this door; without it nothing can be measured.
            EntryDoor = Family.EntryDoor;
            if (EntryDoor == null)
            {
                Console.WriteLine("没有找到入户门，停止搜索路径");
                return;
            }
            //得到当前户型内的所有动线，
            List<List<XZAppRoom>> TraceLineList = new List<List<XZAppRoom>>();
            //比如动线内有，1 2 3 5 ，1 3 5 ，3 5 ，那么为了求最近的路线点，只保留，1 2 3 5 和 3 5
            //动线内房间点集

            //将动线照旧打散为所有可能性的动线
            foreach (List<XZAppRoom> RoomMemery in Family.RoomPathList)
            {
                // Each recorded room path is expanded into its suffixes of two or more rooms, so
                // every room on a path is tried as a route start. E.g. [A,B,C,D] yields [A,B,C,D],
                // [B,C,D] and [C,D]. A one-room path yields none.
                for (int i = 0; i < RoomMemery.Count - 1; i++)
                {
                    //所有动线，包括当前疏散动线，最终返回当前动线
                    List<XZAppRoom> item = new List<XZAppRoom>();

                    item.Add(RoomMemery[i]);
                    for (int j = i + 1; j < RoomMemery.Count; j++)
                    {
                        item.Add(RoomMemery[j]);
                    }
                    TraceLineList.Add(item);
                }
            }

            foreach (List<XZAppRoom> RoomMemery in TraceLineList)
            {
                //动线内最后的房间
                //长度计算的轮询至第二项的房间

                XZAppRoom tempRoom = RoomMemery.Find(a => a.Room_Type == XZ_ERoomType.RT_ENTRANCE);
                //判断是否为入户门房间
                if (tempRoom == null)
                {
                    // Routes that never reach an entrance-type room are not measured, and only the
                    // first entrance room in a route counts.
                    continue;
                }
                // Set when an opening between two consecutive rooms cannot be resolved to two face
                // points on each side; the whole route is then skipped.
                bool doorPointMissing = false;

                XZAppRoom PreOperateRoom = new XZAppRoom();
                XZAppRoom NextOperateRoom = new XZAppRoom();

                //临时点的集合，用于保存拓扑到的点，修改房间的值，不然数据会变
                List<XZPoint> TempPointList = new List<XZPoint>();

                //逐个连接门，动线中检查到疏散口，若没检查到动线
                for (int i = 0; i < RoomMemery.Count; i++)
                {
                    // tuoPuPointList holds the outline merged so far (the start room's outline on
                    // the first step) and tempTuoPuPointList the next room's outline. Both are
                    // fresh lists, so the inserts below never change a room's Paths[0] list.
                    List<XZPoint> tempTuoPuPointList = new List<XZPoint>();
                    List<XZPoint> tuoPuPointList = new List<XZPoint>();
                    if (RoomMemery[i] == tempRoom)
                    {
                        // The walk stops on reaching the entrance room, so the last merge has it
                        // as NextOperateRoom, and i + 1 stays in range because tempRoom is in the
                        // list. A route that starts at the entrance room merges nothing and leaves
                        // TempPointList empty.
                        break;
                    }

                    PreOperateRoom = RoomMemery[i];
                    NextOperateRoom = RoomMemery[i + 1];

                    //门的接近指向点
                    List<XZPoint> tempPreDoorPointList = new List<XZPoint>();
                    List<XZPoint> tempNextDoorPointList = new List<XZPoint>();

                    // Pre points are the opening's face touching PreOperateRoom and next points
                    // its other face; each side needs two points to form a door line.
                    GetDoorPoint(PreOperateRoom, NextOperateRoom, ref tempPreDoorPointList, ref tempNextDoorPointList);
                    if (tempPreDoorPointList.Count < 2 || tempNextDoorPointList.Count < 2)
                    {
                        doorPointMissing = true;
                        break;
                    }

                    var tempNextDoorLine = new XZLine(tempNextDoorPointList[0], tempNextDoorPointList[1]);
                    var tempPreDoorLine = new XZLine(tempPreDoorPointList[0], tempPreDoorPointList[1]);
                    //最长门线
                    var longTempNextDoorLine = ConSet.LongerLineXZ(tempNextDoorLine, 5000, 5000);
                    // Both door lines are lengthened by 5000 each way so AddDoorPointToRoom can
                    // find the outline corners lying on the door's wall.
                    var longTempPreDoorLine = ConSet.LongerLineXZ(tempPreDoorLine, 5000, 5000);
                    if (TempPointList.Count == 0)
                    {
                        tuoPuPointList.AddRange(PreOperateRoom.Paths[0]);
                    }
                    else
                    {
                        tuoPuPointList.AddRange(TempPointList);
                    }

                    tempTuoPuPointList.AddRange(NextOperateRoom.Paths[0]);

                    //添加门的处理方法
                    AddDoorPointToRoom(ref tuoPuPointList, tempPreDoorPointList, longTempPreDoorLine);
                    // After these inserts both door points sit in each outline, which the IndexOf
                    // lookups below depend on.
                    AddDoorPointToRoom(ref tempTuoPuPointList, tempNextDoorPointList, longTempNextDoorLine);

                    //两拓扑图均只包含一个区域,只要查一个区域，则只有一个坐标值，两个拓扑重合
                    int nextDoorIndex1 = tempTuoPuPointList.IndexOf(tempNextDoorPointList[0]);
                    int nextDoorIndex2 = tempTuoPuPointList.IndexOf(tempNextDoorPointList[1]);
                    int preDoorIndex1 = tuoPuPointList.IndexOf(tempPreDoorPointList[0]);
                    int preDoorIndex2 = tuoPuPointList.IndexOf(tempPreDoorPointList[1]);
                    //下一房间中靠前的门点位置
                    int nextDoorIndex = nextDoorIndex1 < nextDoorIndex2 ? nextDoorIndex1 : nextDoorIndex2;
                    //上一拓扑中离该门点较近的门点作为起点
                    int startIndex = ConSet.LineSpace(tempTuoPuPointList[nextDoorIndex], tempPreDoorPointList[0]) <
                                     ConSet.LineSpace(tempTuoPuPointList[nextDoorIndex], tempPreDoorPointList[1])
                        ? preDoorIndex1
                        : preDoorIndex2;
                    // The whole previous outline is spliced into the next room's outline right
                    // after nextDoorIndex. The walk starts at startIndex and moves away from the
                    // other door point, so for adjacent door points it ends on that point. With 5
                    // points and door points at 2 and 3: start 2 inserts 2,1,0,4,3, and start 3
                    // inserts 3,4,0,1,2. Each branch inserts all preCount points once.
                    int preCount = tuoPuPointList.Count;
                    int insertIndex = nextDoorIndex + 1;
                    // The first insert lands at nextDoorIndex + 1; the later branches reach the
                    // same slot by pre-incrementing from nextDoorIndex.
                    if (startIndex == 0)
                    {
                        tempTuoPuPointList.Insert(insertIndex, tuoPuPointList[startIndex]);
                        for (int j = preCount - 1; j > 0; j--)
                        {
                            insertIndex++;
                            tempTuoPuPointList.Insert(insertIndex, tuoPuPointList[j]);
                        }
                    }
                    else if (startIndex == preCount - 1)
                    {
                        tempTuoPuPointList.Insert(insertIndex, tuoPuPointList[startIndex]);
                        for (int j = 0; j < preCount - 1; j++)
                        {
                            insertIndex++;
                            tempTuoPuPointList.Insert(insertIndex, tuoPuPointList[j]);
                        }
                    }
                    else if (startIndex == Math.Min(preDoorIndex1, preDoorIndex2))
                    {
                        insertIndex = nextDoorIndex;
                        for (int j = startIndex; j >= 0; j--)
                        {
                            insertIndex++;
                            tempTuoPuPointList.Insert(insertIndex, tuoPuPointList[j]);
                        }
                        for (int j = preCount - 1; j > startIndex; j--)
                        {
                            insertIndex++;
                            tempTuoPuPointList.Insert(insertIndex, tuoPuPointList[j]);
                        }
                    }
                    else
                    {
                        insertIndex = nextDoorIndex;
                        for (int j = startIndex; j < preCount; j++)
                        {
                            insertIndex++;
                            tempTuoPuPointList.Insert(insertIndex, tuoPuPointList[j]);
                        }
                        for (int j = 0; j < startIndex; j++)
                        {
                            insertIndex++;
                            tempTuoPuPointList.Insert(insertIndex, tuoPuPointList[j]);
                        }
                    }

                    // The merged outline becomes the source for the next step, so after the loop
                    // TempPointList spans every room from the route start through the entrance
                    // room.
                    TempPointList = tempTuoPuPointList;
                }
                if (doorPointMissing)
                {
                    continue;
                }

                ///当前房间和最终疏散门的二个交点
                //取出入户门的二个点
                List<XZPoint> homeDoorPointList = new List<XZPoint>();
                // Entry door points come from the door sub-lines that meet the entrance room's
                // geometry; only the first two, one face's endpoints, are used.
                for (int i = 0; i < EntryDoor.SubObjectList.Count; i++)
                {
                    //若不是住宅的外门，补充判定和墙没交点
                    if (ConSet.IsLineIntersectionWithGeometry(EntryDoor.SubObjectList[i], tempRoom.SubObjectList))
                    {
                        homeDoorPointList.Add(EntryDoor.SubObjectList[i].MinPoint);
                        homeDoorPointList.Add(EntryDoor.SubObjectList[i].MaxPoint);
                    }
                }

                if (homeDoorPointList.Count < 2)
                {
                    continue;
                }
                XZPoint centurePt1 = homeDoorPointList[0];
                XZPoint centurePt2 = homeDoorPointList[1];

                XZPoint homeDoorPoint = null;

                // For each entry door point, ConSet.getTheMostDistantPoint picks an outline point
                // and reports a distance. The point with the larger distance becomes
                // homeDoorPoint, and a tie chooses pt_2.
                double dist1 = 0;
                double dist2 = 0;
                //取出入户门到拓扑图距离最近二个点
                XZPoint pt_1 = ConSet.getTheMostDistantPoint(centurePt1, TempPointList, out dist1);
                XZPoint pt_2 = ConSet.getTheMostDistantPoint(centurePt2, TempPointList, out dist2);
                //得到入户门的离拓扑图最近的交点

                if (dist1 > dist2)
                {
                    homeDoorPoint = pt_1;
                }
                else
                {
                    homeDoorPoint = pt_2;
                }

                //入户门门点
                List<XZPoint> tempHomePoint1 = new List<XZPoint>();
                List<XZPoint> tempHomePoint2 = new List<XZPoint>();

                // ConSet.getTwoPointsDistance yields, per entry door point, a point list taken
                // from TempPointList starting at homeDoorPoint. linesLength measures each list,
                // and the shorter is recorded for this route (the first on a tie).
                ConSet.getTwoPointsDistance(TempPointList, homeDoorPoint, centurePt1, out tempHomePoint1);
                ConSet.getTwoPointsDistance(TempPointList, homeDoorPoint, centurePt2, out tempHomePoint2);

                //计算当前疏散距离
                double DoorGuideMaxDis1 = linesLength(tempHomePoint1);
                double DoorGuideMaxDis2 = linesLength(tempHomePoint2);

                if (DoorGuideMaxDis1 > DoorGuideMaxDis2)
                {
                    dict.Add(tempHomePoint2, DoorGuideMaxDis2);
                }
                else
                {
                    dict.Add(tempHomePoint1, DoorGuideMaxDis1);
                }
            }

            // Across all measured routes the largest recorded length is written as
            // MinEscapeDistance with its path. The running maximum starts at 0, so a family with
            // no measured route or only zero lengths keeps its previous values. E.g. route lengths
            // 8000 and 12000 store 12000.
            foreach (KeyValuePair<List<XZPoint>, double> item in dict)
            {
                if (item.Value > DoorGuideMaxDis)
                {
                    DoorGuideMaxDis = item.Value;
                    //存储最大距离
                    Family.MinEscapeDistance = item.Value;
                    //存储最小疏散路线
                    Family.MinEscapePath = item.Key;
                }
            }
        }

        //推拉门/平开门外插门点
        public void AddDoorPointToRoom(ref List<XZPoint> MegPointList, List<XZPoint> DoorPointList, XZLine line)
        {
            // Finds the two outline corners flanking the door among points that IsPtInLineNewXZ
            // places on the lengthened door line (tolerance 0.1). point1 is the one nearest
            // DoorPointList[0] for which DoorPointList[1] does not test as lying between it and
            // DoorPointList[0]; point2 mirrors this for DoorPointList[1].
            XZPoint point1 = MegPointList.FindAll(a => ConSet.IsPtInLineNewXZ(a, line.MinPoint, line.MaxPoint, 0.1))
                .OrderBy(a => ConSet.LineSpace(a, DoorPointList[0])).ToList()
                .Find(a => ConSet.IsPtInLineNewXZ(DoorPointList[1], a, DoorPointList[0], 0.1) == false);
            XZPoint point2 = MegPointList.FindAll(a => ConSet.IsPtInLineNewXZ(a, line.MinPoint, line.MaxPoint, 0.1))
                .OrderBy(a => ConSet.LineSpace(a, DoorPointList[1])).ToList()
                .Find(a => ConSet.IsPtInLineNewXZ(DoorPointList[0], a, DoorPointList[1], 0.1) == false);

            // The corner positions are swapped so first <= second. The door points then go between
            // them, with the one nearer MegPointList[first] placed on its side.
            int first = MegPointList.IndexOf(point1);
            int second = MegPointList.IndexOf(point2);

            if (first > second)
            {
                int temp = first;
                first = second;
                second = temp;
            }

            // Here second == 1 is the opening edge of the list. Any other second is the closing
            // edge from the last point back to index 0, so the door points go after second,
            // farther one first, keeping the nearer one next to index 0 across the wrap.
            if (first == 0)
            {
                if (second == 1)
                {
                    // E.g. outline (0,0),(100,0),(100,100),(0,100) with door points (30,0),(60,0):
                    // the corners found are indices 0 and 1. (30,0) is 30 from index 0 and (60,0)
                    // is 60, so the list becomes (0,0),(30,0),(60,0),(100,0),...
                    if (ConSet.LineSpace(MegPointList[first], DoorPointList[0]) >
                        ConSet.LineSpace(MegPointList[first], DoorPointList[1]))
                    {
                        MegPointList.Insert(first + 1, DoorPointList[1]);
                        MegPointList.Insert(first + 2, DoorPointList[0]);
                    }
                    else
                    {
                        MegPointList.Insert(first + 1, DoorPointList[0]);
                        MegPointList.Insert(first + 2, DoorPointList[1]);
                    }
                }
                else
                {
                    if (ConSet.LineSpace(MegPointList[first], DoorPointList[0]) >
                        ConSet.LineSpace(MegPointList[first], DoorPointList[1]))
                    {
                        MegPointList.Insert(second + 1, DoorPointList[0]);
                        MegPointList.Insert(second + 2, DoorPointList[1]);
                    }
                    else
                    {
                        MegPointList.Insert(second + 1, DoorPointList[1]);
                        MegPointList.Insert(second + 2, DoorPointList[0]);
                    }
                }
            }
            else
            {
                // Any other first marks an interior edge from first to first + 1, and the same
                // nearer-first order applies.
                if (ConSet.LineSpace(MegPointList[first], DoorPointList[0]) >
                    ConSet.LineSpace(MegPointList[first], DoorPointList[1]))
                {
                    MegPointList.Insert(first + 1, DoorPointList[1]);
                    MegPointList.Insert(first + 2, DoorPointList[0]);
                }
                else
                {
                    MegPointList.Insert(first + 1, DoorPointList[0]);
                    MegPointList.Insert(first + 2, DoorPointList[1]);
                }
            }
        }

        //得到1门和2门及其朝向某个房间的门点，和目标房间的门点
        public void GetDoorPoint(XZAppRoom startRoom, XZAppRoom endRoom, ref List<XZPoint> roomDoorInsidePointList
            , ref List<XZPoint> roomDoorOutPointList)
        {
            //得到房间1的门
            XZObject valueDoor = startRoom.ObjectList.Find(a =>
                (((XZSemantic)a).OwnerObject == XZ_EAllObect.DOOR || ((XZSemantic)a).OwnerObject == XZ_EAllObect.WINDOW) &&
                endRoom.ObjectList.Contains(a));

            // The opening is the first door or window object found in both rooms' ObjectList.
            // Without one, both lists stay empty and the caller's count check drops the route.
            if (valueDoor == null)
            {
                Console.WriteLine("没找到起始房间门");
                return;
            }

            //dpd端点描述,将此ObjectEntity转成门
            XZSemantic p1DoorEntity = null;
            p1DoorEntity = (XZSemantic)valueDoor;
            List<XZPoint> p1pointList = startRoom.Points;
            List<XZPoint> mEPointList = valueDoor.Points;

            // For each opening sub-line meeting startRoom's geometry, its endpoints go to
            // roomDoorInsidePointList and the other sub-line's to roomDoorOutPointList. If both
            // sub-lines meet the room, each list gets four points and the caller reads only the
            // first two.
            for (int i = 0; i < p1DoorEntity.SubObjectList.Count; i++)
            {
                if (ConSet.IsLineIntersectionWithGeometry(p1DoorEntity.SubObjectList[i], startRoom.SubObjectList))
                {
                    roomDoorInsidePointList.Add(p1DoorEntity.SubObjectList[i].MinPoint);
                    roomDoorInsidePointList.Add(p1DoorEntity.SubObjectList[i].MaxPoint);

                    //若不是住宅的外门，补充判定和墙没交点
                    if (i == 0)
                    {
                        roomDoorOutPointList.Add(p1DoorEntity.SubObjectList[1].MinPoint);
                        roomDoorOutPointList.Add(p1DoorEntity.SubObjectList[1].MaxPoint);
                    }
                    else
                    {
                        roomDoorOutPointList.Add(p1DoorEntity.SubObjectList[0].MinPoint);
                        roomDoorOutPointList.Add(p1DoorEntity.SubObjectList[0].MaxPoint);
                    }
                }
            }
        }
    }
}
