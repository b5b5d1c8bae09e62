/*
 * Computes evacuation routes and front-room reference lines for the residential units of a floor
 * plan, and writes the results back onto the unit and room objects it receives. The constructor
 * stores the units. Only for the XZ_EN_LayoutReasonableness_2_3_4 node does it run
 * FindFrontRoomShortLine over residential front rooms and then GetTheFamilyEvacuationDis on each
 * unit. GetTheFamilyEvacuationDis follows each room sequence of a unit as far as its living room.
 * It uses GetDoorPoint and AddDoorPointToRoom to join the room outlines into one ring through the
 * shared doors, then measures along that ring to the entry door. GetTheFamilyEvacuationDistance is
 * a separate per-room-pair variant built on GetTwoRoomEvacuationDistance and
 * InsertDoorPointsToRoom. Geometry helpers come from ConSet, and drawing and debug switches come
 * from Fabric.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalriVia.Common;
using GalriVia.Common.AppEntity;
using GalriVia.Common.AppEntity.Architecture;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;
using Newtonsoft.Json;
namespace GalriVia.Service
{
    public class ArchitectureRelation
    {
        public List<XZGeometryEnity> doorList = new List<XZGeometryEnity>();
        public List<XZGeometryEnity> windowList = new List<XZGeometryEnity>();
        public List<XZGeometryEnity> wallList = new List<XZGeometryEnity>();
        public List<XZGeometryEnity> pillarList = new List<XZGeometryEnity>();
        public List<XZGeometryEnity> otherList = new List<XZGeometryEnity>();
        public List<XZAppRoom> roomList = new List<XZAppRoom>();
        public List<XZAppElevatorRoom> elevatorList = new List<XZAppElevatorRoom>();
        public List<XZAppStairRoom> stairList = new List<XZAppStairRoom>();
        public Dictionary<XZAppRoom, List<XZAppRoom>> m_roomRelationDic = new Dictionary<XZAppRoom, List<XZAppRoom>>();
        public Dictionary<string, List<XZAppRoom>> semanticHandle2Room = new Dictionary<string, List<XZAppRoom>>();
        public Dictionary<string, XZAppRoom> window2Room = new Dictionary<string, XZAppRoom>();
        public List<XZAppFamily> familyList = new List<XZAppFamily>();
        public List<XZAppRoom> publicAreaList = new List<XZAppRoom>();
        public List<string> usedWallLineHandleList = new List<string>();
        public Dictionary<string, int> usedWindowHandleTimesDic = new Dictionary<string, int>();

        public string postData = "";
        /// <summary>
        /// Keyword lists read by MarkRoomType. A room text matches a list when it contains any of
        /// the list's entries as a substring.
        /// </summary>
        List<string> Room_Living = new List<string> { "客厅", "餐厅", "起居室" };
        List<string> Room_Bed = new List<string> { "卧室", "主卧室", "次卧室", "卧" };
        List<string> Room_Kitchen = new List<string> { "厨房", "厨" };
        List<string> Room_Balcony = new List<string> { "阳台" };
        List<string> Room_Bathroom = new List<string> { "卫", "洗手间", "洗衣房", "洗衣间" };
        List<string> Room_Book = new List<string> { "书", "会客" };
        List<string> Room_Well = new List<string> { "井", "电", "水", "风" };
        List<string> Room_Storage = new List<string> { "储藏" };
        List<string> Room_Aisle = new List<string> { "过道", "走道" };
        List<string> Room_ElevatorFront = new List<string> { "电梯" };
        List<string> Room_StairFront = new List<string> { "楼梯" };
        List<string> Room_Garden = new List<string> { "花园" };
        /// <summary>
        /// checkResult is stored as the same list reference, so this pass changes the caller's unit
        /// and room objects. For any other node value the constructor computes nothing.
        /// </summary>
        public ArchitectureRelation(XZ_ENodes node, List<XZAppFamily> checkResult)
        {
            familyList = checkResult;
            if (node == XZ_ENodes.XZ_EN_LayoutReasonableness_2_3_4)
            {
                //这里要开始寻找离当前房间户门最近的内部下部出口线
                FindFrontRoomShortLine();
                // Units are processed one at a time. A unit without an entry door is skipped
                // inside GetTheFamilyEvacuationDis.
                foreach (var family in familyList)
                {
                    GetTheFamilyEvacuationDis(family);
                }
            }

        }
        //找离当前房间户门最近的内部下部出口线
        public void FindFrontRoomShortLine()
        {
            // Only residential units take part, both as the source of stair and elevator doors and
            // as the owners of front rooms.
            List<XZAppFamily> ResidentList = familyList.Where(a => a.FamilyCategory == XZ_ERoomCategory.XZ_ERC_Residential).ToList();
            // Doors of every stair and elevator room in all residential units are pooled first, so
            // a front room can match a stair or elevator door listed under any residential unit.
            List<XZObject> allStairAndElevatorDoorList = new List<XZObject>();
            foreach (var family in ResidentList)
            {
                List<XZAppRoom> StairAndElevatorList = family.RoomList.Where(a => a.Room_Type == XZ_ERoomType.XZ_ERT_ELEVATOR || a.Room_Type == XZ_ERoomType.XZ_ERT_STAIR).ToList();
                foreach (var room in StairAndElevatorList)
                {
                    //找到当前房间中的门
                    List<XZObject> allDoorList = room.ObjectList.Where(a => ((XZSemantic)a).OwnerObject == XZ_EAllObect.XZ_EAO_Door).ToList();

                    allStairAndElevatorDoorList.AddRange(allDoorList);
                }
            }
            foreach (var family in ResidentList)
            {
                // Holds the stair, elevator and combined front rooms of this unit, despite its
                // name.
                List<XZAppRoom> bedList = family.RoomList.Where(a => a.Room_Type == XZ_ERoomType.XZ_ERT_STAIR_FRONT_ROOM || a.Room_Type == XZ_ERoomType.XZ_ERT_ELEVATOR_FRONT_ROOM || a.Room_Type == XZ_ERoomType.XZ_ERT_COMBINED_FRONT_ROOM).ToList();
                foreach (var room in bedList)
                {

                    //找到当前房间中的户门
                    List<XZObject> doorEndPoint = room.ObjectList.Where(a => ((XZSemantic)a).OwnerObject == XZ_EAllObect.XZ_EAO_Door && allStairAndElevatorDoorList.Contains(a)).ToList();
                    List<XZObject> shortLineList = new List<XZObject>();

                    // Only the first outline of the room is used. It needs at least two points,
                    // because the first step reads index i + 1.
                    List<XZPoint> refInRoomPoints = room.Paths[0];


                    //刷除多余的点，只保留拐点
                    List<XZObject> allList = new List<XZObject>();
                    // Builds a list of straight edges from the outline, merging runs of collinear
                    // vertices. Example: for (0,0),(5,0),(10,0),(10,8), and assuming an offset of
                    // 8 exceeds CompareMaxLength, the first edge grows to (0,0)-(10,0). The point
                    // (10,8) then starts the edge (10,0)-(10,8), and the closing step adds
                    // (10,8)-(0,0).
                    for (int i = 0; i < refInRoomPoints.Count; i++)
                    {
                        if (i == 0)
                        {
                            XZLine line = new XZLine();
                            line.MinPoint = refInRoomPoints[i];
                            line.MaxPoint = refInRoomPoints[i + 1];
                            allList.Add(line);
                        }
                        else
                        {
                            XZObject line = allList.Last();
                            double Dis = ConSet.GetCXDistLine(refInRoomPoints[i].x, refInRoomPoints[i].y, line.MinPoint.x, line.MinPoint.y, line.MaxPoint.x, line.MaxPoint.y);
                            if (Dis < Fabric.CompareMaxLength)
                            {
                                // The point lies within tolerance of the current edge, so the edge
                                // is stretched to end at it instead of adding a vertex.
                                line.MaxPoint = refInRoomPoints[i];
                            }
                            else
                            {
                                // A new edge starts at the previous vertex, where the last edge
                                // already ends, so the edges stay connected.
                                XZLine Line = new XZLine();
                                Line.MinPoint = refInRoomPoints[i - 1];
                                Line.MaxPoint = refInRoomPoints[i];
                                allList.Add(Line);
                            }

                        }
                        // After the last vertex, the ring is closed back to vertex 0. Only the
                        // last edge can absorb this closing span; the first edge is never merged
                        // with it, so a straight run through vertex 0 stays split in two.
                        if (i == refInRoomPoints.Count - 1)
                        {
                            XZObject line = allList.Last();
                            double Dis = ConSet.GetCXDistLine(refInRoomPoints[0].x, refInRoomPoints[0].y, line.MinPoint.x, line.MinPoint.y, line.MaxPoint.x, line.MaxPoint.y);
                            if (Dis < Fabric.CompareMaxLength)
                            {
                                line.MaxPoint = refInRoomPoints[0];
                            }
                            else
                            {
                                XZLine Line = new XZLine();
                                Line.MinPoint = refInRoomPoints[i];
                                Line.MaxPoint = refInRoomPoints[0];
                                allList.Add(Line);
                            }

                        }


                    }
                    foreach (var door in doorEndPoint)
                    {
                        // Distance added at each end when lines are extended below to search for
                        // intersections.
                        double longLength = 5000;
                        //首先求出对应两点所对应的室内和室外的线段
                        XZObject firstRefLine = null;
                        XZPoint refInPoint = null;
                        XZPoint refOutPoint = null;

                        XZSemantic phy = (XZSemantic)door;
                        List<XZPoint> inSidePoints = new List<XZPoint>();


                        List<XZPoint> outSdePoints = new List<XZPoint>();
                        // The door sub-object that crosses the room geometry gives the inside
                        // points. The other sub-object, at index 1 or 0, gives the outside points.
                        // This assumes the door's two sides sit at indices 0 and 1.
                        for (int i = 0; i < phy.SubObjectList.Count; i++)
                        {
                            if (ConSet.IsLineIntersectionWithGeometry(phy.SubObjectList[i], room.SubObjectList))
                            {
                                inSidePoints.Add(phy.SubObjectList[i].MinPoint);
                                inSidePoints.Add(phy.SubObjectList[i].MaxPoint);
                                if (i == 0)
                                {
                                    outSdePoints.Add(phy.SubObjectList[1].MinPoint);
                                    outSdePoints.Add(phy.SubObjectList[1].MaxPoint);
                                }
                                else
                                {
                                    outSdePoints.Add(phy.SubObjectList[0].MinPoint);
                                    outSdePoints.Add(phy.SubObjectList[0].MaxPoint);
                                }
                            }
                        }



                        // Sorting puts the outside point nearest the first inside point at index
                        // 0. Inside and outside points are always added together, so if no side
                        // matched, both lists are empty and the sort key is never evaluated.
                        outSdePoints = outSdePoints.OrderBy(a => a.DistanceTo(inSidePoints.First())).ToList();
                        if (inSidePoints.Count >= 1 && outSdePoints.Count >= 1)
                        {
                            // The line from an inside point to its nearest outside point spans the
                            // opening across the wall.
                            XZLine Door = new XZLine();
                            refInPoint = inSidePoints[0];
                            refOutPoint = outSdePoints[0];
                            Door.MinPoint = refInPoint;
                            Door.MaxPoint = refOutPoint;

                            List<XZObject> TempAllList = new List<XZObject>();
                            TempAllList.AddRange(allList);
                            // The simplified edge nearest the inside door point becomes the
                            // reference edge.
                            TempAllList = TempAllList.OrderBy(a => ConSet.GetNearestDistance(refInPoint, a.MinPoint, a.MaxPoint)).ToList();
                            firstRefLine = TempAllList.First();
                            XZPoint interPoint = new XZPoint();

                            // The reference edge is extended both ways and tested against the
                            // other edges. Find stops at the first edge that crosses it at a point
                            // off the reference edge itself, and the captured interPoint then
                            // holds that crossing.
                            XZLine firstLongLine = ConSet.LongerLineXZ((XZLine)firstRefLine, longLength, longLength);
                            if (TempAllList.Find(a => a.handle != firstRefLine.handle && ConSet.GetIntersection(a.MinPoint, a.MaxPoint, firstLongLine.MinPoint, firstLongLine.MaxPoint, out interPoint) && ConSet.IsPtInLineNewXZ4BreakLine(interPoint, firstRefLine.MinPoint, firstRefLine.MaxPoint) == false) == null)
                            {
                                //说明是直接相连的  所以将门之前的线段全部保留
                                shortLineList.Add(firstRefLine);
                            }
                            else
                            {
                                // When the extended edge meets another edge, the candidate runs
                                // from whichever end of the reference edge is farther from the
                                // crossing to the crossing. Example: with LineSpace giving 9 from
                                // MinPoint and 5 from MaxPoint, the candidate is MinPoint to
                                // interPoint.
                                XZObject insertLine = new XZObject();

                                double DisMin = ConSet.LineSpace(firstRefLine.MinPoint, interPoint);
                                double DisMax = ConSet.LineSpace(firstRefLine.MaxPoint, interPoint);
                                if (DisMin > DisMax)
                                {
                                    insertLine.MinPoint = firstRefLine.MinPoint;
                                    insertLine.MaxPoint = interPoint;
                                    shortLineList.Add(insertLine);
                                }
                                else
                                {
                                    insertLine.MinPoint = firstRefLine.MaxPoint;
                                    insertLine.MaxPoint = interPoint;
                                    shortLineList.Add(insertLine);
                                }


                            }


                            // The door line is extended in the same way. The first other edge it
                            // crosses gives jcPt, and the candidate from the inside door point to
                            // jcPt spans the room in the door's direction.
                            XZPoint jcPt = new XZPoint();
                            XZObject longLine = ConSet.LongerLineXZ(Door, longLength, longLength);
                            TempAllList.Find(a => a.handle != firstRefLine.handle && ConSet.GetIntersection(a.MinPoint, a.MaxPoint, longLine.MinPoint, longLine.MaxPoint, out jcPt));
                            XZLine jcLine = new XZLine();
                            jcLine.MinPoint = refInPoint;
                            jcLine.MaxPoint = jcPt;
                            shortLineList.Add(jcLine);



                        }


                    }
                    //室内线
                    shortLineList = shortLineList.OrderBy(a => a.GetLength2()).ToList();
                    // The shortest candidate across all matching doors, by GetLength2, becomes
                    // FrontRoomShortLine. A room with no matching door leaves that property as it
                    // was.
                    if (shortLineList.Count > 0)
                        room.FrontRoomShortLine = shortLineList.First();

                }
            }
        }
        /// <summary>
        /// 标记含有关键字的房间
        /// </summary>
        /// <param name="room"></param>
        /// <param name="textString"></param>
        /// <returns></returns>
        private bool MarkRoomType(XZAppRoom room, string textString)
        {
            // The tests run in a fixed order and the first matching list wins. A text containing
            // both a Room_ElevatorFront keyword and a Room_Well keyword is therefore classed as an
            // elevator front room. Some branches also set the category to residential; the others
            // leave the category alone.
            bool result = true;
            if (Room_Living.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                room.Room_Type = XZ_ERoomType.XZ_ERT_LIVING;
            }
            else if (Room_Bed.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                room.Room_Type = XZ_ERoomType.XZ_ERT_BEDROOM;
            }
            else if (Room_Kitchen.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                room.Room_Type = XZ_ERoomType.XZ_ERT_KITCHEN;
            }
            else if (Room_ElevatorFront.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                room.Room_Type = XZ_ERoomType.XZ_ERT_ELEVATOR_FRONT_ROOM;
                room.Room_Category = XZ_ERoomCategory.XZ_ERC_Residential;
            }
            else if (Room_StairFront.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                room.Room_Type = XZ_ERoomType.XZ_ERT_STAIR_FRONT_ROOM;
                room.Room_Category = XZ_ERoomCategory.XZ_ERC_Residential;
            }
            else if (Room_Balcony.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                room.Room_Type = XZ_ERoomType.XZ_ERT_BALCONY;
            }
            else if (Room_Bathroom.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                room.Room_Type = XZ_ERoomType.XZ_ERT_BATHROOM;
            }
            else if (Room_Book.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                room.Room_Type = XZ_ERoomType.XZ_ERT_READING_ROOM;
            }
            else if (Room_Well.FindIndex(a => textString.IndexOf(a) >= 0) >= 0 && room.Area < 20)
            {
                room.Room_Category = XZ_ERoomCategory.XZ_ERC_Residential;
                room.Room_Type = XZ_ERoomType.XZ_ERT_SHAFT_OF_PIPE;
            }
            else if (Room_Aisle.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                room.Room_Category = XZ_ERoomCategory.XZ_ERC_Residential;
                room.Room_Type = XZ_ERoomType.XZ_ERT_CORRIDOR;
            }
            else if (Room_Garden.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                // Garden keywords give the balcony type, the same as Room_Balcony.
                room.Room_Type = XZ_ERoomType.XZ_ERT_BALCONY;
            }
            else if (Room_Storage.FindIndex(a => textString.IndexOf(a) >= 0) >= 0)
            {
                room.Room_Type = XZ_ERoomType.XZ_ERT_STORAGE_ROOM;
            }
            else
            {
                // With no keyword match, the room is left unchanged and false is returned.
                result = false;
            }

            return result;
        }
        /// <summary>
        /// 绘图检查画出图形
        /// </summary>
        /// <param name="pointList"></param>
        public void drawOutline(List<XZPoint> pointList)
        {
            // Needs at least one point. The points are traced as a path and turned into a polyline
            // by DrawPathToPolyline.
            Fabric.axMxDrawX1.PathMoveTo(pointList[0].x, pointList[0].y);
            for (int i = 1; i < pointList.Count; i++)
            {
                Fabric.axMxDrawX1.PathLineTo(pointList[i].x, pointList[i].y);
            }
            if (Fabric.DebugStatus)
            {

                // Colour index 1 is set only in debug mode, before the path is turned into a
                // polyline.
                Fabric.axMxDrawX1.DrawCADColorIndex = 1;
            }
            Fabric.axMxDrawX1.DrawPathToPolyline();

            // Width and line type are reset after drawing, so later drawing starts from these
            // values.
            Fabric.axMxDrawX1.LineWidth = 0;
            Fabric.axMxDrawX1.LineType = "Continuous";
        }
        /// <summary>
        /// 求多段首尾相连线的总长度
        /// </summary>
        /// <param name="pointlist"></param>
        /// <returns></returns>
        public double linesLength(List<XZPoint> pointList)
        {

            // Treats the list as an open polyline and sums LineSpace over consecutive pairs. Three
            // points give two spans, first to second and second to third, with no span back to the
            // first. Null, empty or single-point input gives 0.
            double lengthResult = 0;
            if (pointList == null)
            {

                return 0;

            }
            else
            {

                for (int i = 0; i < pointList.Count - 1; i++)
                {

                    lengthResult = lengthResult + ConSet.LineSpace(pointList[i].x, pointList[i].y, pointList[i + 1].x, pointList[i + 1].y);
                }
            }
            return lengthResult;

        }
        /// <summary>
        /// 在一个套型内寻门最大的逃生路径
        /// </summary>
        /// <param name="Family"></param>
        public bool GetTheFamilyEvacuationDistance(XZAppFamily Family)
        {
            //一、算出最大的逃生线路
            Dictionary<List<XZPoint>, double> garthResult = new Dictionary<List<XZPoint>, double>();
            double maxEvacutionDistance = 0;
            XZSemantic FamilyInPort = new XZSemantic();
            FamilyInPort = Family.EntryDoor;
            // Without an entry door, the unit is left unchanged and false is returned.
            if (FamilyInPort == null)
            {

                Console.WriteLine("没有找到入户门，停止搜索路径");
                return false;
            }

            // Expands every room path into all its suffixes of two or more rooms. Example:
            // [A,B,C,D] yields [A,B,C,D], [B,C,D] and [C,D].
            List<List<XZAppRoom>> garhList = new List<List<XZAppRoom>>();
            foreach (var path in Family.RoomPathList)
            {
                for (int i = 0; i < path.Count - 1; i++)
                {
                    List<XZAppRoom> newList = new List<XZAppRoom>();
                    newList.Add(path[i]);
                    for (int j = (i + 1); j < path.Count; j++)
                    {
                        newList.Add(path[j]);
                    }
                    garhList.Add(newList);
                }
            }

            foreach (var aPath in garhList)
            {
                // The first living room in the suffix ends the walk. A suffix without a living
                // room is skipped.
                XZAppRoom liveRoom = aPath.Find(a => a.Room_Type == XZ_ERoomType.XZ_ERT_LIVING);

                if (liveRoom == null)
                {
                    Console.WriteLine("没有找到客厅，停止搜索路径");
                    continue;
                }
                XZAppRoom roomForward = new XZAppRoom();
                XZAppRoom roomBehind = new XZAppRoom();
                XZPoint BedroomDoorOutSideP3 = new XZPoint();
                List<XZPoint> IntebPointList = new List<XZPoint>();
                double Evacutiondistance = 0;
                // The loop breaks on reaching the living room. The living room exists in the
                // suffix, so aPath[i + 1] is always in range here.
                for (int i = 0; i < aPath.Count; i++)
                {
                    if (aPath[i] == liveRoom)
                    {
                        break;
                    }
                    else
                    {
                        roomForward = aPath[i];
                        roomBehind = aPath[i + 1];
                        List<XZPoint> TempResult = new List<XZPoint>();
                        // A two-room suffix is a single pair: the start point is searched inside
                        // the first room and the entry door is used as the second room's exit.
                        if (aPath.Count == 2)
                        {
                            Evacutiondistance = Evacutiondistance + (GetTwoRoomEvacuationDistance(roomForward, roomBehind, ref TempResult, ref BedroomDoorOutSideP3, null, FamilyInPort));
                            IntebPointList.AddRange(TempResult);
                        }

                        else
                        {
                            // For the first pair of a longer suffix, no start point is given and
                            // the second room's exit door is searched for.
                            if (i == 0)
                            {
                                Evacutiondistance = Evacutiondistance + (GetTwoRoomEvacuationDistance(roomForward, roomBehind, ref TempResult, ref BedroomDoorOutSideP3));
                                IntebPointList.AddRange(TempResult);
                            }
                            else
                            {
                                // Middle pairs start from BedroomDoorOutSideP3, the exit point the
                                // previous pair returned through its ref argument, so the route
                                // stays continuous.
                                if (i < aPath.Count - 2)
                                {
                                    Evacutiondistance = Evacutiondistance + (GetTwoRoomEvacuationDistance(roomForward, roomBehind, ref TempResult, ref BedroomDoorOutSideP3, BedroomDoorOutSideP3));
                                    IntebPointList.AddRange(TempResult);
                                }
                                else
                                {
                                    // Only the pair ending at the last room uses the entry door.
                                    // If the living room comes earlier in the suffix, this branch
                                    // is never reached.
                                    if (i == aPath.Count - 2)
                                    {
                                        Evacutiondistance = Evacutiondistance + (GetTwoRoomEvacuationDistance(roomForward, roomBehind, ref TempResult, ref BedroomDoorOutSideP3, BedroomDoorOutSideP3, FamilyInPort));
                                        IntebPointList.AddRange(TempResult);
                                    }
                                }


                            }

                        }

                    }



                }

                // Each suffix is keyed by its own new point list, so keys never collide even when
                // two routes have equal points.
                garthResult.Add(IntebPointList, Evacutiondistance);
            }
            foreach (var ate in garthResult)
            {
                // Keeps the largest total. Because the test is strict and starts from 0, ties keep
                // the earlier route, and all-zero totals leave the unit's properties unchanged.
                if (ate.Value > maxEvacutionDistance)
                {
                    maxEvacutionDistance = ate.Value;
                    Family.MinEscapeDistance = ate.Value;
                    Family.MinEscapePath = ate.Key;
                }
            }
            if (Fabric.DebugStatus)
            {

                drawOutline(Family.MinEscapePath);
            }
            return true;
        }
        /// <summary>
        /// 在一个套型内寻门最大的逃生路径，两个out点直接相连的部分
        /// </summary>
        /// <param name="Family"></param>
        public void GetTheFamilyEvacuationDis(XZAppFamily Family)
        {
            //一、算出最大的逃生线路
            Dictionary<List<XZPoint>, double> garthResult = new Dictionary<List<XZPoint>, double>();
            double maxEvacutionDistance = 0;
            XZSemantic FamilyInPort = new XZSemantic();
            FamilyInPort = Family.EntryDoor;
            // Without an entry door, the unit is left unchanged.
            if (FamilyInPort == null)
            {

                Console.WriteLine("没有找到入户门，停止搜索路径");
                return;
            }

            // Same suffix expansion as in GetTheFamilyEvacuationDistance.
            List<List<XZAppRoom>> garhList = new List<List<XZAppRoom>>();
            foreach (var path in Family.RoomPathList)
            {
                for (int i = 0; i < path.Count - 1; i++)
                {
                    List<XZAppRoom> newList = new List<XZAppRoom>();
                    newList.Add(path[i]);
                    for (int j = (i + 1); j < path.Count; j++)
                    {
                        newList.Add(path[j]);
                    }
                    garhList.Add(newList);
                }
            }

            foreach (var aPath in garhList)
            {
                XZAppRoom liveRoom = aPath.Find(a => a.Room_Type == XZ_ERoomType.XZ_ERT_LIVING);
                if (liveRoom == null)
                {
                    Console.WriteLine("没有找到客厅，停止搜索路径");
                    continue;
                }
                // Set when a pair's shared door gives fewer than two points on either side. The
                // whole suffix is then dropped.
                bool doorPointMissing = false;

                XZAppRoom roomForward = new XZAppRoom();
                XZAppRoom roomBehind = new XZAppRoom();
                //找到寻找   流动节点最初的位置点集合
                List<XZPoint> EvacutionDistance = new List<XZPoint>();
                for (int i = 0; i < aPath.Count; i++)
                {
                    List<XZPoint> InPoint = new List<XZPoint>();
                    List<XZPoint> OutPoint = new List<XZPoint>();
                    if (aPath[i] == liveRoom)
                    {
                        break;
                    }
                    else
                    {
                        roomForward = aPath[i];
                        roomBehind = aPath[i + 1];
                        List<XZPoint> ingList = new List<XZPoint>();
                        List<XZPoint> outList = new List<XZPoint>();
                        // ingList receives the points of the door side that crosses roomForward;
                        // outList receives the points of the opposite side.
                        GetDoorPoint(roomForward, roomBehind, ref ingList, ref outList);
                        if (ingList.Count < 2 || outList.Count < 2)
                        {
                            doorPointMissing = true;
                            break;
                        }

                        // The names are crossed: Ingline is built from outList and Outline from
                        // ingList. Each is extended 5000 at both ends so AddDoorPointToRoom can
                        // find outline vertices collinear with that door side.
                        XZLine Ingline = new XZLine(); XZLine Outline = new XZLine();
                        Ingline.MinPoint = outList[0];
                        Ingline.MaxPoint = outList[1];
                        Outline.MinPoint = ingList[0];
                        Outline.MaxPoint = ingList[1];
                        XZLine longGList1 = ConSet.LongerLineXZ(Ingline, 5000, 5000);
                        XZLine longGList2 = ConSet.LongerLineXZ(Outline, 5000, 5000);


                        // The first pair starts from roomForward's own outline. Later pairs start
                        // from the ring merged so far, so rooms accumulate along the path.
                        if (EvacutionDistance.Count == 0)
                        {
                            OutPoint.AddRange(roomForward.Paths[0]);
                        }
                        else
                        {

                            OutPoint.AddRange(EvacutionDistance);  //这里的OutPoint指的是出口位置，InPoint指的是初始位置 
                        }

                        InPoint.AddRange(roomBehind.Paths[0]);
                        // Inserts the door-side points into both outlines, so each ring has an
                        // opening where the door is.
                        AddDoorPointToRoom(ref OutPoint, ingList, longGList2);
                        AddDoorPointToRoom(ref InPoint, outList, longGList1);
                        // inTamp is the lower index of the two inserted outList points in the
                        // second room's ring. The first room's ring is spliced in right after it.
                        int inTempPointIndex1 = InPoint.IndexOf(outList[0]);
                        int inTempPointIndex2 = InPoint.IndexOf(outList[1]);
                        int inTamp = inTempPointIndex1 < inTempPointIndex2 ? inTempPointIndex1 : inTempPointIndex2;
                        // outTampindex is the index, in the first ring, of whichever ingList point
                        // is nearer InPoint[inTamp]. The splice starts from that point.
                        int outTampindex = ConSet.LineSpace(InPoint[inTamp], ingList[0]) < ConSet.LineSpace(InPoint[inTamp], ingList[1]) ? OutPoint.IndexOf(ingList[0]) : OutPoint.IndexOf(ingList[1]);
                        int outTampCount = OutPoint.Count;

                        int InsertPointIndex = inTamp + 1;
                        // Every point of the first ring is inserted once, walking from
                        // outTampindex with wrap-around. Here the walk starts at index 0 and
                        // continues from the last index downward to 1.
                        if (outTampindex == 0)
                        {
                            InPoint.Insert(InsertPointIndex, OutPoint[outTampindex]);
                            for (int j = outTampCount - 1; j > 0; j--)
                            {
                                InsertPointIndex = InsertPointIndex + 1;
                                InPoint.Insert(InsertPointIndex, OutPoint[j]);
                            }
                        }
                        else
                        {
                            // Here the start is the last index, and the walk continues from 0
                            // upward to the second-to-last index.
                            if (outTampindex == outTampCount - 1)
                            {
                                InPoint.Insert(InsertPointIndex, OutPoint[outTampindex]);
                                for (int j = 0; j < outTampCount - 1; j++)
                                {
                                    InsertPointIndex = InsertPointIndex + 1;
                                    InPoint.Insert(InsertPointIndex, OutPoint[j]);
                                }
                            }
                            else
                            {
                                int tempIndexX = OutPoint.IndexOf(ingList[0]);
                                int tempIndexy = OutPoint.IndexOf(ingList[1]);

                                // When the start is the lower of the two door-point indices, the
                                // walk goes backward to 0 and then down from the end. Example:
                                // with 6 points and door points at 2 and 3, starting at 2 inserts
                                // 2,1,0,5,4,3, ending at the other door point.
                                if (outTampindex == Math.Min(tempIndexX, tempIndexy))
                                {
                                    InsertPointIndex = inTamp;
                                    for (int j = outTampindex; j >= 0; j--)
                                    {
                                        InsertPointIndex = InsertPointIndex + 1;
                                        InPoint.Insert(InsertPointIndex, OutPoint[j]);
                                    }
                                    for (int j = (outTampCount - 1); j > outTampindex; j--)
                                    {
                                        InsertPointIndex = InsertPointIndex + 1;
                                        InPoint.Insert(InsertPointIndex, OutPoint[j]);
                                    }
                                }
                                else
                                {
                                    // Otherwise the walk goes forward and wraps. Example: with 6
                                    // points and starting at 3, it inserts 3,4,5,0,1,2.
                                    InsertPointIndex = inTamp;
                                    for (int j = outTampindex; j < outTampCount; j++)
                                    {
                                        InsertPointIndex = InsertPointIndex + 1;
                                        InPoint.Insert(InsertPointIndex, OutPoint[j]);
                                    }
                                    for (int j = 0; j < outTampindex; j++)
                                    {
                                        InsertPointIndex = InsertPointIndex + 1;
                                        InPoint.Insert(InsertPointIndex, OutPoint[j]);
                                    }

                                }
                            }
                        }
                        // The combined ring becomes the starting outline for the next pair.
                        EvacutionDistance = InPoint;
                    }
                }
                if (doorPointMissing)
                {
                    continue;
                }
                //第三步求出跨越两个外侧门洞的两条线，哪个最短，加入结果，就形成了贯穿
                List<XZPoint> roomDoorList = new List<XZPoint>();
                // The entry door's sides that cross the living room geometry give the target door
                // points. With fewer than two, the suffix is skipped.
                for (int i = 0; i < FamilyInPort.SubObjectList.Count; i++)
                {
                    if (ConSet.IsLineIntersectionWithGeometry(FamilyInPort.SubObjectList[i], liveRoom.SubObjectList))
                    {
                        roomDoorList.Add(FamilyInPort.SubObjectList[i].MinPoint);
                        roomDoorList.Add(FamilyInPort.SubObjectList[i].MaxPoint);

                    }
                }
                if (roomDoorList.Count < 2)
                {
                    continue;
                }
                XZPoint interPoint1 = roomDoorList[0];
                XZPoint interPoint2 = roomDoorList[1];
                //交点选取类型一：直接数学计算法
                XZPoint roomInPort = new XZPoint();
                double disMin = 0; double disMax = 0;
                // Each target door point is passed to ConSet.getTheMostDistantPoint over the
                // merged ring. The returned point with the larger reported distance becomes the
                // route's start.
                XZPoint interPoint3 = ConSet.getTheMostDistantPoint(interPoint1, EvacutionDistance, out disMin);
                XZPoint interPoint4 = ConSet.getTheMostDistantPoint(interPoint2, EvacutionDistance, out disMax);
                if (disMin > disMax)
                {
                    roomInPort = interPoint3;
                }
                else
                {
                    roomInPort = interPoint4;
                }
                //第五部，创建最终的结果

                List<XZPoint> resultPath1 = new List<XZPoint>(); List<XZPoint> resultPath2 = new List<XZPoint>();
                // Both candidate routes run along the merged ring from the chosen start to one of
                // the two entry door points.
                ConSet.getTwoPointsDistance(EvacutionDistance, roomInPort, interPoint1, out resultPath1);
                ConSet.getTwoPointsDistance(EvacutionDistance, roomInPort, interPoint2, out resultPath2);
                double resultLength1 = linesLength(resultPath1);
                double resultLength2 = linesLength(resultPath2);
                // Of the two routes through the entry door, the shorter is recorded for this
                // suffix.
                if (resultLength1 > resultLength2)
                {
                    garthResult.Add(resultPath2, resultLength2);
                }
                else
                {
                    garthResult.Add(resultPath1, resultLength1);
                }
            }
            foreach (var ate in garthResult)
            {
                // Across suffixes, the largest recorded length and its path are stored in
                // MinEscapeDistance and MinEscapePath. Ties keep the earlier suffix, and all-zero
                // results change nothing.
                if (ate.Value > maxEvacutionDistance)
                {
                    maxEvacutionDistance = ate.Value;
                    Family.MinEscapeDistance = ate.Value;
                    Family.MinEscapePath = ate.Key;
                }
            }
        }
        /// <summary>
        /// 将交点插入对应的房间中
        /// </summary>
        /// <param name="MegPointList"></param>
        /// <param name="DoorPointList"></param>
        /// <param name="line"></param>
        public void AddDoorPointToRoom(ref List<XZPoint> MegPointList, List<XZPoint> DoorPointList, XZLine line)
        {
            // Among outline points lying on the extended door line within 0.1, IngPoint1 is the
            // one nearest DoorPointList[0] whose segment to DoorPointList[0] does not contain
            // DoorPointList[1]. That is the vertex beyond DoorPointList[0] on the side away from
            // DoorPointList[1]. OutPoint1 is found the same way beyond DoorPointList[1].
            XZPoint IngPoint1 = MegPointList.FindAll(a => ConSet.IsPtInLineNewXZ(a, line.MinPoint, line.MaxPoint, 0.1)).OrderBy(a => ConSet.LineSpace(a, DoorPointList[0])).ToList().Find(a => !ConSet.IsPtInLineNewXZ(DoorPointList[1], a, DoorPointList[0], 0.1));
            XZPoint OutPoint1 = MegPointList.FindAll(a => ConSet.IsPtInLineNewXZ(a, line.MinPoint, line.MaxPoint, 0.1)).OrderBy(a => ConSet.LineSpace(a, DoorPointList[1])).ToList().Find(a => !ConSet.IsPtInLineNewXZ(DoorPointList[0], a, DoorPointList[1], 0.1));
            
            int index1 = MegPointList.IndexOf(IngPoint1);
            int index2 = MegPointList.IndexOf(OutPoint1);
            // After the swap, index1 is the lower of the two vertex indices that bracket the
            // opening.
            if (index1 > index2) { int indexexp = index1; index1 = index2; index2 = indexexp; }//调换位置

            // When vertex 0 is one of the bracketing vertices, the opening can lie on the edge
            // from 0 to 1 or on the edge that closes back to vertex 0.
            if (index1 == 0)
            {
                // On the edge from 0 to 1, the door point nearer vertex 0 is inserted first,
                // directly after it.
                if (index2 == 1)
                {
                    if (ConSet.LineSpace(MegPointList[index1], DoorPointList[0]) > ConSet.LineSpace(MegPointList[index1], DoorPointList[1]))
                    {
                        MegPointList.Insert(index1 + 1, DoorPointList[1]);
                        MegPointList.Insert(index1 + 2, DoorPointList[0]);

                    }
                    else
                    {
                        MegPointList.Insert(index1 + 1, DoorPointList[0]);
                        MegPointList.Insert(index1 + 2, DoorPointList[1]);
                    }
                }
                else
                {
                    // Otherwise the points go after index2, with the door point nearer vertex 0
                    // inserted second, so it sits next to vertex 0 when the ring wraps around.
                    if (ConSet.LineSpace(MegPointList[index1], DoorPointList[0]) > ConSet.LineSpace(MegPointList[index1], DoorPointList[1]))
                    {
                        MegPointList.Insert(index2 + 1, DoorPointList[0]);
                        MegPointList.Insert(index2 + 2, DoorPointList[1]);
                    }
                    else
                    {
                        MegPointList.Insert(index2 + 1, DoorPointList[1]);
                        MegPointList.Insert(index2 + 2, DoorPointList[0]);
                    }
                }
            }
            else
            {
                // In the general case, both points go right after index1, nearer point first,
                // keeping the outline order along the edge.
                if (ConSet.LineSpace(MegPointList[index1], DoorPointList[0]) > ConSet.LineSpace(MegPointList[index1], DoorPointList[1]))
                {
                    MegPointList.Insert(index1 + 1, DoorPointList[1]);
                    MegPointList.Insert(index1 + 2, DoorPointList[0]);
                }
                else
                {
                    MegPointList.Insert(index1 + 1, DoorPointList[0]);
                    MegPointList.Insert(index1 + 2, DoorPointList[1]);
                }
            }

        }
        /// <summary>
        /// 获取两个房间之间的门点和过渡点
        /// </summary>
        /// <param name="startRoom"></param>
        /// <param name="endRoom"></param>
        /// <param name="roomDoorInsidePointList"></param>
        /// <param name="roomDoorOutPointList"></param>
        public void GetDoorPoint(XZAppRoom startRoom, XZAppRoom endRoom, ref List<XZPoint> roomDoorInsidePointList, ref List<XZPoint> roomDoorOutPointList)
        {
            //找到两个房间之间的门
            XZObject roomDoorObj = startRoom.ObjectList.Find(a => (((XZSemantic)a).OwnerObject == XZ_EAllObect.XZ_EAO_Door || ((XZSemantic)a).OwnerObject == XZ_EAllObect.XZ_EAO_AirwellDoor) && endRoom.ObjectList.Contains(a));

            // The door must be a Door or AirwellDoor present in both rooms' object lists. Without
            // one, both lists stay as passed, and the caller's count check handles that.
            if (roomDoorObj == null)
            {
                Console.WriteLine("没找到起始房间门");
                return;
            }

            XZSemantic roomDoor = null;
            roomDoor = (XZSemantic)roomDoorObj;
            //分别与本房间的两边相交，求得内部的线

            for (int i = 0; i < roomDoor.SubObjectList.Count; i++)
            {
                // A side crossing the start room gives the inside points, and the opposite side
                // gives the outside points. If both sides cross, each list grows to four points
                // and callers read only the first two.
                if (ConSet.IsLineIntersectionWithGeometry(roomDoor.SubObjectList[i], startRoom.SubObjectList))
                {
                    roomDoorInsidePointList.Add(roomDoor.SubObjectList[i].MinPoint);
                    roomDoorInsidePointList.Add(roomDoor.SubObjectList[i].MaxPoint);
                    if (i == 0)
                    {
                        roomDoorOutPointList.Add(roomDoor.SubObjectList[1].MinPoint);
                        roomDoorOutPointList.Add(roomDoor.SubObjectList[1].MaxPoint);
                    }
                    else
                    {
                        roomDoorOutPointList.Add(roomDoor.SubObjectList[0].MinPoint);
                        roomDoorOutPointList.Add(roomDoor.SubObjectList[0].MaxPoint);
                    }
                }
            }

        }

        public bool InsertDoorPointsToRoom(List<XZPoint> RoomPathsAfterInsert, XZSemantic RoomDoor, XZPoint BedroomDoorInSideP1, XZPoint BedroomDoorInSideP2, XZPoint BedroomDoorOutSideP1, XZPoint BedroomDoorOutSideP2)
        {

            // Returns false when no outline vertex lies within distance 2 of either inside door
            // point.
            bool result = false;
            //将卧室上的门洞插入房间轮廓线中
            foreach (var aPoint in RoomPathsAfterInsert)
            {
                // The loop stops at the first vertex near either inside point. Because it breaks
                // right after inserting, the enumerator is never advanced over the changed list,
                // which would otherwise throw.
                if (aPoint.DistanceTo(BedroomDoorInSideP1) < 2)
                {
                    //找到起始线点
                    XZPoint januaryP1 = RoomPathsAfterInsert.Find(a => a.DistanceTo(BedroomDoorInSideP1) < 2);
                    if (januaryP1 == null)
                        continue;
                    XZPoint januaryP2 = new XZPoint();
                    XZPoint postP2 = new XZPoint();
                    XZPoint inteP0 = new XZPoint();
                    // If the segments joining each inside point to its matching outside point
                    // cross each other, the outside points are swapped. januaryP2 is then the
                    // outside point that pairs with januaryP1 without crossing.
                    if (ConSet.GetIntersection(BedroomDoorInSideP1, BedroomDoorOutSideP1, BedroomDoorInSideP2, BedroomDoorOutSideP2, out inteP0))
                    {
                        //外侧房间靠近门洞线的点
                        januaryP2 = BedroomDoorOutSideP2; postP2 = BedroomDoorOutSideP1;
                    }
                    else
                    {
                        //外侧房间靠近门洞线的点
                        januaryP2 = BedroomDoorOutSideP1; postP2 = BedroomDoorOutSideP2;
                    }
                    int januaryIndex = RoomPathsAfterInsert.IndexOf(januaryP1);
                    double disMin = RoomPathsAfterInsert[1].DistanceTo(BedroomDoorInSideP2);
                    // If the matched vertex is index 0 and vertex 1 is not the other inside point,
                    // the opening wraps past the end of the list. The outside points are appended
                    // in reverse, so januaryP2 ends up just before vertex 0 around the ring.
                    if (januaryIndex == 0 && disMin > 2)
                    {
                        RoomPathsAfterInsert.Add(postP2);
                        RoomPathsAfterInsert.Add(januaryP2);
                    }
                    else
                    {
                        // Otherwise both outside points go right after the matched vertex.
                        RoomPathsAfterInsert.Insert(januaryIndex + 1, januaryP2);
                        RoomPathsAfterInsert.Insert(januaryIndex + 2, postP2);
                    }
                    result = true;
                    break;
                }
                else if (aPoint.DistanceTo(BedroomDoorInSideP2) < 2)
                {
                    //找到起始线点
                    XZPoint januaryP1 = RoomPathsAfterInsert.Find(a => a.DistanceTo(BedroomDoorInSideP2) < 2);
                    if (januaryP1 != null)
                    {
                        XZPoint januaryP2 = new XZPoint();
                        XZPoint postP2 = new XZPoint();
                        XZPoint inteP0 = new XZPoint();
                        if (ConSet.GetIntersection(BedroomDoorInSideP2, BedroomDoorOutSideP2, BedroomDoorInSideP1, BedroomDoorOutSideP1, out inteP0))
                        {
                            //外侧房间靠近门洞线的点
                            januaryP2 = BedroomDoorOutSideP1; postP2 = BedroomDoorOutSideP2;
                        }
                        else
                        {
                            //外侧房间靠近门洞线的点
                            januaryP2 = BedroomDoorOutSideP2; postP2 = BedroomDoorOutSideP1;
                        }
                        int januaryIndex = RoomPathsAfterInsert.IndexOf(januaryP1);
                        // Same wrap-around test as above, with the roles of the two inside points
                        // swapped.
                        double disMin = RoomPathsAfterInsert[1].DistanceTo(BedroomDoorInSideP1);
                        if (januaryIndex == 0 && disMin > 2)
                        {
                            RoomPathsAfterInsert.Add(postP2);
                            RoomPathsAfterInsert.Add(januaryP2);
                        }
                        else
                        {
                            RoomPathsAfterInsert.Insert(januaryIndex + 1, januaryP2);
                            RoomPathsAfterInsert.Insert(januaryIndex + 2, postP2);
                        }
                        result = true; break;
                    }

                }
            }
            return result;
        }
       /// <summary>
        /// 求两个房间之间的疏散距离
        /// </summary>
        /// <param name="StartRoom"></param>
        /// <param name="EndRoom"></param>
        /// <param name="PointList"></param>
        /// <param name="EndPoint">endPoint为第二个房间的进口</param>
        /// <param name="StartPoint">startPoint为第一个房间的出口</param>
        /// <param name="EndRoomOutDoor"></param>
        /// <returns></returns>
        public double GetTwoRoomEvacuationDistance(XZAppRoom StartRoom, XZAppRoom EndRoom, ref List<XZPoint> PointList, ref XZPoint EndPoint, XZPoint StartPoint = null, XZSemantic EndRoomOutDoor = null)
        {
            // Local switch that, together with Fabric.DebugStatus, enables the labelling and
            // drawing steps below.
            bool DeBug = true;
            // Every failure path returns 0. Callers add that to their running total without
            // telling it apart from a real distance.
            if (StartRoom == null || EndRoom == null || PointList == null)
            {
                return 0;
            }

            double minDis = double.MaxValue;
            XZSemantic StartRoomDoor = null;
            XZSemantic endRoomOutDoor = new XZSemantic();
            List<List<XZPoint>> allGarthPath = new List<List<XZPoint>>();
            List<List<XZPoint>> allGarthPath2 = new List<List<XZPoint>>();
            allGarthPath.Clear(); allGarthPath2.Clear();
            //本房间的出口门
            XZObject StartRoomDoorObj = StartRoom.ObjectList.Find(a => ((XZSemantic)a).OwnerObject == XZ_EAllObect.XZ_EAO_Door && EndRoom.ObjectList.Contains(a));
            // Only a plain Door shared by both rooms counts here; airwell doors are not matched.
            if (StartRoomDoorObj == null)
            {
                Console.WriteLine("没找到起始房间门");
                return 0;
            }

            StartRoomDoor = (XZSemantic)StartRoomDoorObj;
            List<XZPoint> doorPointList1 = new List<XZPoint>();
            List<XZPoint> doorPointList2 = new List<XZPoint>();
            List<XZPoint> pathPoints = StartRoom.Points;

            //将本房间门出口线分成室内和室外
            foreach (XZPoint aPoint in StartRoomDoor.Points)
            {
                // Door points within the start room's outline, with tolerance 10, are inside
                // points; the rest are outside points. Two of each are required.
                if (ConSet.IsPointInPolyLine(aPoint.x, aPoint.y, pathPoints, 10))
                {
                    doorPointList1.Add(aPoint);
                }
                else
                {
                    doorPointList2.Add(aPoint);
                }
            }
            if (doorPointList1.Count < 2 || doorPointList2.Count < 2)
            {
                Console.WriteLine("找门与两侧对象的相切点失败，门当中的线句柄=" + StartRoomDoor.UnusedSubObject[0].handle);
                return 0;
            }

            XZPoint inPoint1 = doorPointList1[0]; XZPoint inPoint2 = doorPointList1[1];
            XZPoint inPoint3 = doorPointList2[0]; XZPoint inPoint4 = doorPointList2[1];
            // Without an explicit exit door, the first Door of the end room that the start room
            // does not also hold is used.
            if (EndRoomOutDoor == null)
            {
                endRoomOutDoor = (XZSemantic)EndRoom.ObjectList.Find(a => ((XZSemantic)a).OwnerObject == XZ_EAllObect.XZ_EAO_Door && StartRoom.ObjectList.Find(b => b == a) == null);
            }
            else
            {
                endRoomOutDoor = EndRoomOutDoor;
            }
            if (endRoomOutDoor == null)
            {
                
                Console.WriteLine("没有找到下一封闭区域的出口，停止搜索路径");
                return 0;
            }
            List<XZPoint> doorPointList3 = new List<XZPoint>();
            List<XZPoint> doorPointList4 = new List<XZPoint>();
            List<XZPoint> pathPoints2 = EndRoom.Points;

            foreach (XZPoint aPoint in endRoomOutDoor.Points)
            {
                if (ConSet.IsPointInPolyLine(aPoint.x, aPoint.y, pathPoints2, 10))
                {
                    doorPointList3.Add(aPoint);
                }
                else
                {
                    doorPointList4.Add(aPoint);
                }
            }
            if (doorPointList3.Count < 2 || doorPointList4.Count < 2)
            {
                Console.WriteLine("找门与两侧对象的相切点失败");
                return 0;
            }
            XZPoint inPoint5 = doorPointList3[0];
            XZPoint inPoint6 = doorPointList3[1];
            XZPoint inPoint7 = doorPointList4[0];
            XZPoint inPoint8 = doorPointList4[1];
            // Without a given start point, each inside door point of the start room is passed to
            // getTheMostDistantPoint over that room's outline. The returned point with the larger
            // reported distance is used.
            XZPoint tempStartPoint = null; //起始点
            if (StartPoint == null)
            {
                double dismin = 0;
                double dismax = 0;
                XZPoint nowTempStartPoint1 = ConSet.getTheMostDistantPoint(inPoint1, StartRoom.Paths[0], out dismin);

                XZPoint nowTempStartPoint2 = ConSet.getTheMostDistantPoint(inPoint2, StartRoom.Paths[0], out dismax);
                tempStartPoint = dismin > dismax ? nowTempStartPoint1 : nowTempStartPoint2;
            }
            else
            {
                tempStartPoint = StartPoint;
            }

            // The outlines are copied, so inserting door points does not change the rooms' own
            // Paths.
            List<XZPoint> pathPoints3 = new List<XZPoint>();
            List<XZPoint> pathPoints4 = new List<XZPoint>();

            pathPoints3.AddRange(StartRoom.Paths[0]);
            pathPoints4.AddRange(EndRoom.Paths[0]);

            InsertDoorPointsToRoom(pathPoints3, StartRoomDoor, inPoint1, inPoint2, inPoint3, inPoint4);
            InsertDoorPointsToRoom(pathPoints4, endRoomOutDoor, inPoint5, inPoint6, inPoint7, inPoint8);

            // Debug mode writes each vertex index as text beside it on both outlines, then saves
            // the drawing.
            if (Fabric.DebugStatus && DeBug)
            {
                for (int i = 0; i < pathPoints3.Count; i++)
                {
                    Fabric.axMxDrawX1.DrawText(pathPoints3[i].x, pathPoints3[i].y, $"{i}", 50, 0, 1, 2);
                }
                for (int i = 0; i < pathPoints4.Count; i++)
                {
                    Fabric.axMxDrawX1.DrawText(pathPoints4[i].x, pathPoints4[i].y, $"{i}", 50, 0, 1, 2);
                }
                Fabric.axMxDrawX1.SaveDwgFile("e:/debugFucntion-GetTwoRoomEvacuationDistance.dwg");
            }

            // The start room gives two routes, to each outside point of its door. The end room
            // gives four, from each of those points to each outside point of its exit door.
            List<XZPoint> pointList1 = new List<XZPoint>();  //存放房间1的起始点到房间1出口第一个外侧点的路径
            List<XZPoint> pointList2 = new List<XZPoint>();  //存放房间1的起始点到房间1出口第二个外侧点的路径
            List<XZPoint> pointList3 = new List<XZPoint>();  //存放房间1出口第一个外侧点到房间2出口第一个外侧点的路径
            List<XZPoint> pointList4 = new List<XZPoint>();  //存放房间1出口第一个外侧点到房间2出口第二个外侧点的路径
            List<XZPoint> pointList5 = new List<XZPoint>();  //存放房间1出口第二个外侧点到房间2出口第一个外侧点的路径
            List<XZPoint> pointList6 = new List<XZPoint>();  //存放房间1出口第二个外侧点到房间2出口第二个外侧点的路径

            /*  线路一 房间1的第一个外侧点，房间2的第一个外侧点 */
            ConSet.getTwoPointsDistance(pathPoints3, tempStartPoint, inPoint3, out pointList1);
            // allGarthPath and allGarthPath2 are paired by index: 0 is pointList1 with pointList3,
            // 1 is pointList1 with pointList4, 2 is pointList2 with pointList5, and 3 is
            // pointList2 with pointList6.
            allGarthPath.Add(pointList1);
            if (Fabric.DebugStatus && DeBug)
            {
                drawOutline(pointList1);
                Fabric.axMxDrawX1.SaveDwgFile("e:/debugFucntion-GetTwoRoomEvacuationDistance.dwg");
            }
            ConSet.getTwoPointsDistance(pathPoints4, inPoint3, inPoint7, out pointList3);
            allGarthPath2.Add(pointList3);
            if (Fabric.DebugStatus && DeBug)
            {
                drawOutline(pointList3);
                Fabric.axMxDrawX1.SaveDwgFile("e:/debugFucntion-GetTwoRoomEvacuationDistance.dwg");
            }
            /*  线路二 房间1的第一个外侧点，房间2的第二个外侧点 */
            allGarthPath.Add(pointList1);
            ConSet.getTwoPointsDistance(pathPoints4, inPoint3, inPoint8, out pointList4);
            allGarthPath2.Add(pointList4);
            if (Fabric.DebugStatus && DeBug)
            {
                drawOutline(pointList4);
                Fabric.axMxDrawX1.SaveDwgFile("e:/debugFucntion-GetTwoRoomEvacuationDistance.dwg");
            }
            /*  线路三 房间1的第二个外侧点，房间2的第一个外侧点 */
            ConSet.getTwoPointsDistance(pathPoints3, tempStartPoint, inPoint4, out pointList2);
            allGarthPath.Add(pointList2);
            if (Fabric.DebugStatus && DeBug)
            {
                drawOutline(pointList2);
                Fabric.axMxDrawX1.SaveDwgFile("e:/debugFucntion-GetTwoRoomEvacuationDistance.dwg");
            }
            ConSet.getTwoPointsDistance(pathPoints4, inPoint4, inPoint7, out pointList5);
            allGarthPath2.Add(pointList5);
            if (Fabric.DebugStatus && DeBug)
            {
                drawOutline(pointList5);
                Fabric.axMxDrawX1.SaveDwgFile("e:/debugFucntion-GetTwoRoomEvacuationDistance.dwg");
            }
            /*  线路四 房间1的第二个外侧点，房间2的第二个外侧点 */
            allGarthPath.Add(pointList2);
            ConSet.getTwoPointsDistance(pathPoints4, inPoint4, inPoint8, out pointList6);
            allGarthPath2.Add(pointList6);
            if (Fabric.DebugStatus && DeBug)
            {
                drawOutline(pointList6);
                Fabric.axMxDrawX1.SaveDwgFile("e:/debugFucntion-GetTwoRoomEvacuationDistance.dwg");
            }
            int minPointIndex = 0;
            double disResult = 0;
            // Picks the pair with the smallest combined length. Example: totals 30, 25, 21 and 42
            // select index 2.
            for (int i = 0; i < allGarthPath.Count; i++)
            {
                disResult = linesLength(allGarthPath[i]) + linesLength(allGarthPath2[i]);
                if (disResult < minDis)
                {
                    minDis = disResult;
                    minPointIndex = i;
                }
            }
            // Indices 0 and 2 end at inPoint7, and indices 1 and 3 end at inPoint8. The chosen end
            // point is returned through the ref argument as the next pair's start.
            if (minPointIndex == 0 || minPointIndex == 2)
            {
                EndPoint = inPoint7;
            }
            else
            {
                EndPoint = inPoint8;
            }
          

            // The route is appended to the caller's list, first the start room part, then the end
            // room part.
            PointList.AddRange(allGarthPath[minPointIndex]);
            PointList.AddRange(allGarthPath2[minPointIndex]);
            if (Fabric.DebugStatus && DeBug)
            {

                if (PointList.Count > 0)
                {
                    drawOutline(PointList);
                }
                Fabric.axMxDrawX1.SaveDwgFile("e:/debugFucntion-GetTwoRoomEvacuationDistance.dwg");
            }
            // The four totals are finite, so the returned value is always the chosen sum, never
            // double.MaxValue.
            return minDis;
        }
    }
}
