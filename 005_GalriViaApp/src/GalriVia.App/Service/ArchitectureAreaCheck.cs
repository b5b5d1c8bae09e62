/*
 * Takes a building's engine output and works out areas from it: sill outlines inside window
 * families become bay-window rooms, each ordinary room gets an axis polygon traced through the
 * middle of its bounding walls, and each window family's area is scaled by the ratio of summed
 * normal-family axis area to the whole drawing's area. The constructor copies the rooms, families
 * and object-to-semantic map into instance state. Every later step reads and extends that shared
 * state and the room and family objects it holds. start runs the steps in a fixed order. The axis
 * tracing pairs each inner wall face with the opposite face of the same wall, offsets a line by
 * half the wall thickness, and collects the corners where successive offset lines meet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.AppEntity.Architecture;
using GalriVia.Common.DataStructure.EngineOutPut;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.Service
{
    /// <summary>
    /// 建筑面积检查
    /// </summary>
    public class ArchitectureAreaCheck
    {
        
        /// <summary>
        /// Maps drawing objects to their semantic records; lookups in this class match on handle
        /// rather than on the key object itself, so any object with the same handle finds the
        /// entry.
        /// </summary>
        public Dictionary<XZObject, XZSemantic> elementToSemantic = new Dictionary<XZObject, XZSemantic>();
        /// <summary>
        /// Filled once by the constructor, then read and extended by the later steps.
        /// </summary>
        public List<XZAppRoom> allRoomList = new List<XZAppRoom>();
        public List<XZAppFamily> allFamilyList = new List<XZAppFamily>();
        /// <summary>
        /// Area of the Drawing-type room's first path in square metres, rounded to two places;
        /// stays 0 until GetFamilyComArea runs.
        /// </summary>
        public double sigTotalArea;

        /// <summary>
        /// 根据引擎输出数据初始化
        /// </summary>
        /// <param name="engineOutPutData">引擎输出的建筑数据</param>
        public ArchitectureAreaCheck(EngineBaseOutData engineOutPutData)
        {
            // Callers must pass an ArchitectureOutData: the as cast yields null for any other
            // type, and the following lines read from the result directly.
            ArchitectureOutData architecture = engineOutPutData as ArchitectureOutData;
            allFamilyList.AddRange(architecture.AllFamilyList);
            allRoomList.AddRange(architecture.AllRoomList);
            // Entries are copied one by one into this instance's own dictionary; Add throws if the
            // same key appears twice.
            foreach (KeyValuePair<XZObject, XZSemantic> kvp in architecture.ElementToSemanticDic)
            {
                this.elementToSemantic.Add(kvp.Key , kvp.Value);
            }
        }

        /// <summary>
        ///  启动建筑面积检查
        /// </summary>
        public void start()
        {
            // The bay-window rooms made in the first step go only into the families' lists, not
            // allRoomList, so GetAxisArea never gives them an axis path.
            UpdateBayWindowRoom();
            GetAxisArea();
            GetFamilyComArea();
        }

        /// <summary>
        /// 更新飘窗的房间类型
        /// </summary>
        public void UpdateBayWindowRoom()
        {
            // Only window families are scanned; each of their rooms is searched for sill objects,
            // and every sill becomes its own bay-window room.
            List<XZAppFamily> allWindow = allFamilyList.Where(a => a.FamilyCategory == XZ_ERoomCategory.window).ToList();
            Dictionary<string, List<XZAppRoom>> familyInBoundRoomPath = new Dictionary<string, List<XZAppRoom>>();//飘窗包围盒路径
            foreach (XZAppFamily window in allWindow)
            {
                foreach (var room in window.RoomList)
                {
                    // Every object in the room's ObjectList is cast to XZSemantic here, so the
                    // list must hold only XZSemantic instances or the cast throws.
                    List<XZObject> sills = room.ObjectList.Where(a => ((XZSemantic)a).OwnerObject == XZ_EAllObect.sill).ToList();

                    foreach (XZObject sill in sills)
                    {
                        XZAppRoom addPath = new XZAppRoom();
                        addPath.Room_Type = XZ_ERoomType.bayWindow;
                        addPath.RoomTitle = addPath.Room_Type.GetDescription();
                        addPath.Room_Category = XZ_ERoomCategory.window;
                        addPath.Points.AddRange(sill.Points);
                        // The same sill point list is added twice, so both Paths[0] and Paths[1]
                        // of the new room hold the sill outline, and code reading either the outer
                        // path or the second path finds it.
                        addPath.Paths.Add(sill.Points);
                        addPath.Paths.Add(sill.Points);
                        // New rooms are grouped by window handle, so a window with several sill
                        // rooms collects them all under one key.
                        if (familyInBoundRoomPath.Keys.Contains(window.handle))
                        {
                            familyInBoundRoomPath[window.handle].Add(addPath);
                        }
                        else
                        {
                            familyInBoundRoomPath.Add(window.handle, new List<XZAppRoom>());
                            familyInBoundRoomPath[window.handle].Add(addPath);
                        }
                    }
                }
            }

            // Attaching is done after the scan because adding to window.RoomList while the foreach
            // above enumerates it would throw a collection-modified exception.
            foreach (KeyValuePair<string, List<XZAppRoom>> keyValue in familyInBoundRoomPath)
            {
                // Find returns the first family with this handle; its RoomList and WindowList both
                // receive the same new room objects.
                XZAppFamily appWindow = allFamilyList.Find(a => a.handle == keyValue.Key);
                appWindow.RoomList.AddRange(keyValue.Value);
                appWindow.WindowList.AddRange(keyValue.Value);
            }

            // Debug output only: grays the drawing, outlines each room's first path, labels it
            // with its area and saves the result as a DWG file.
            if (Fabric.DebugStatus && Fabric.DebugSaveFileAfterUpdateBayWindowRoom)
            {
                ConSet.DebugMakeAllElementColorGray(Fabric.axMxDrawXCurrent);
                Fabric.axMxDrawXCurrent.DrawCADColorIndex = 1;
                foreach (var room in allRoomList)
                {
                    ConSet.DrawPLArea(room.Paths[0], true, null);
                    // The area is divided by 1,000,000 and rounded to two decimals for a
                    // square-metre label, e.g. a 3000 by 4000 outline gives 12000000 / 1000000 =
                    // 12 m².
                    double area = Math.Round(ConSet.CalculateArea(room.Paths[0]) / 1000000, 2);
                    Fabric.axMxDrawXCurrent.DrawText(room.Centroid.x, room.Centroid.y, area + "m²", 100, 0, 1, 2);
                }

                Fabric.axMxDrawXCurrent.SaveDwgFile("e:/检查飘窗面积.dwg");
            }
        }

        /// <summary>
        /// 根据AppRoom类获取XZPoint图形的大概中心轴线
        /// </summary>
        /// <param name="innerWallLine">内墙线</param>
        /// <param name="vecDistance">间距</param>
        /// <param name="room">房间</param>
        /// <param name="outAxisLine">输出的轴线</param>
        public void GetWallAxisLine(XZObject innerWallLine, double vecDistance,  XZAppRoom room, ref XZObject outAxisLine)
        {
            //根据内开间计算出对应的两条外边线
            XZObject outLine1 = new XZLine();
            XZObject outLine2 = new XZLine();
            double out_start_x1 = 0, out_start_y1 = 0, out_end_x1 = 0, out_end_y1 = 0;
            double out_start_x2 = 0, out_start_y2 = 0, out_end_x2 = 0, out_end_y2 = 0;
            // The inner wall line's MinPoint and MaxPoint are taken as its two ends, and
            // ConSet.GetParallelLine returns two candidate lines offset from it by vecDistance.
            ConSet.GetParallelLine(innerWallLine.MinPoint.x, innerWallLine.MinPoint.y, innerWallLine.MaxPoint.x, innerWallLine.MaxPoint.y, vecDistance,
                ref out_start_x1, ref out_start_y1, ref out_end_x1, ref out_end_y1,
                ref out_start_x2, ref out_start_y2, ref out_end_x2, ref out_end_y2);
            outLine1.MinPoint.x = out_start_x1;
            outLine1.MinPoint.y = out_start_y1;
            outLine1.MaxPoint.x = out_end_x1;
            outLine1.MaxPoint.y = out_end_y1;
            outLine2.MinPoint.x = out_start_x2;
            outLine2.MinPoint.y = out_start_y2;
            outLine2.MaxPoint.x = out_end_x2;
            outLine2.MaxPoint.y = out_end_y2;
            // The midpoint of the first candidate is tested as well, so a candidate whose ends sit
            // on the room outline but whose middle lies inside is still caught.
            XZPoint linePoint = new XZPoint();
            linePoint.x = (outLine1.MinPoint.x + outLine1.MaxPoint.x) / 2;
            linePoint.y = (outLine1.MinPoint.y + outLine1.MaxPoint.y) / 2;
            // If any of the three points lies strictly inside the room outline, outLine1 is on the
            // room side and outLine2 is returned; otherwise outLine1 is. With vecDistance at half
            // the wall thickness, e.g. 100 for a 200 wall, the result is the candidate not found
            // inside the room.
            if (ConSet.IsPointInPolyLineNotOnSide(outLine1.MinPoint.x, outLine1.MinPoint.y, room.Paths[0]) ||
                ConSet.IsPointInPolyLineNotOnSide(outLine1.MaxPoint.x, outLine1.MaxPoint.y, room.Paths[0]) ||
                ConSet.IsPointInPolyLineNotOnSide(linePoint.x, linePoint.y, room.Paths[0]))
            {
                outAxisLine = outLine2;
            }
            else
            {
                outAxisLine = outLine1;
            }
        }

        /// <summary>
        /// 获取房间的内轴线围成的面积
        /// </summary>
        public void GetAxisArea()
        {
            try
            {
                //计算墙体内边线围成的面积
                List<XZObject> roomLineList = new List<XZObject>();
                foreach (XZAppRoom room in allRoomList)
                {
                    // Drawing and Family rooms are skipped; every other room has its component
                    // lines turned into axis corner points, which are appended after its existing
                    // paths.
                    if (room.Room_Type != XZ_ERoomType.Drawing && room.Room_Type != XZ_ERoomType.Family)
                    {
                        //normal房间
                        roomLineList = GetInLineOfRoom(room);
                        List<XZPoint> InnerLine = TranRoomInlineNew(roomLineList, room);
                        room.Paths.Add(InnerLine);//添加内轴线

                        // Paths[1] is the axis path just added only when the room came in with
                        // exactly one path.
                        if (Fabric.DebugStatus)
                        {
                            ConSet.DebugMakeAllElementColorGray(Fabric.axMxDrawXCurrent);
                            ConSet.DrawPLArea(room.Paths[1], true, null);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            
        }


        /// <summary>
        /// 获取公摊面积系数
        /// </summary>
        public void GetFamilyComArea()
        {
            double totalArea = 0;//洋房总面积
            double coeffAxisArea = 0;//洋房内轴线围成的总面积
            // The whole area comes from the first room of type Drawing, and First throws if there
            // is none; its first path is converted to square metres and rounded to two decimals.
            totalArea = Math.Round(ConSet.CalculateArea(allRoomList.Where(a=>a.Room_Type == XZ_ERoomType.Drawing).ToList().First().Paths[0] )/ 1000000,2);
            sigTotalArea = totalArea;
            // AxisArea is summed over normal families as it stands on them; nothing in this class
            // assigns it.
            foreach (var item in allFamilyList)
            {
                if (item.FamilyCategory == XZ_ERoomCategory.normal)
                {
                    coeffAxisArea += item.AxisArea;
                }
            }

            foreach (var item in allFamilyList)
            {
                if (item.FamilyCategory == XZ_ERoomCategory.window)
                {
                    // Each window family's pooled area scales its own Area by the ratio of summed
                    // axis area to total area, e.g. Area 2, axis sum 90 and total 120 give 2 × 90
                    // / 120 = 1.5; a total of 0 makes the double division give infinity or NaN
                    // rather than throw.
                    item.PoolArea = item.Area * coeffAxisArea / totalArea;
                }
            }
        }
        
        

        /// <summary>
        /// 根据房间墙线计算内轴线的交点
        /// </summary>
        /// <param name="roomLineList">房间构件线</param>
        /// <param name="room">房间</param>
        private List<XZPoint> TranRoomInlineNew(List<XZObject> roomLineList, XZAppRoom room)
        {
            // Walks the room's wall, sill and door lines in order and pairs each line with the
            // nearest parallel, overlapping face of the same wall. It builds an axis line half the
            // wall thickness away and records a corner wherever two successive axes meet.
            // Successive parallel axes are reduced to one, and a final corner closes the polygon.
            try
            {
                List<XZObject> hasFoundInnerLineList = new List<XZObject>();//记录已经找到的内墙线
                List<XZObject> innerLineList = new List<XZObject>();//找到的内轴线
                XZObject outWallLine = null;//对应的外墙线
                List<XZPoint> innerLines = new List<XZPoint>();//内轴线交点
                List<XZLine> roomBarLR2 = GetWallLineList(roomLineList);//墙体线集合
                List<XZObject> findAllWall = new List<XZObject>();
                List<XZPoint> outWallPoints = new List<XZPoint>();
                // Each entry stores the full wall thickness, twice the half-distance, keyed by the
                // inner line; these values decide which of two parallel axes survives.
                List<KeyValuePair<XZObject, double>> innerLineAndDistance = new List<KeyValuePair<XZObject, double>>();//内墙到左右两边外墙的距离，找出能围成合理内轴线的墙线

                for (int i = 0; i < roomBarLR2.Count; i++)
                {
                    XZObject item = roomBarLR2[i];
                    // The semantic is found by handle; First throws if no entry shares the item's
                    // handle.
                    XZSemantic wallSemantic = elementToSemantic.Where(a => a.Key.handle == item.handle).First().Value;
                    if (Fabric.ConstrutionClass == "住宅" || wallSemantic.MaxSide > 800)//住宅或墙厚大于800时进行计算
                    {
                        List<XZObject> subObjectLR2 = new List<XZObject>();
                        // Opposite-face candidates come from the wall's own sub-objects or, when
                        // it has only one, from that geometry's sub-objects; in that case the
                        // single sub-object must be an XZGeometryEnity.
                        if (wallSemantic.SubObjectList.Count > 1)//截面具有墙两侧的多段线
                        {
                            subObjectLR2 = wallSemantic.SubObjectList;
                        }
                        else
                        {
                            subObjectLR2 = ((XZGeometryEnity)wallSemantic.SubObjectList[0]).SubObjectList;
                        }
                        // A candidate is kept if it is parallel to the item within 0.01, not on
                        // the same line within 0.001, and overlapping it in projection; the
                        // nearest kept candidate is then taken as the other face of the wall.
                        findAllWall = subObjectLR2.FindAll(a => ConSet.IsParallel(item, a, 0.01) && !ConSet.isTwoLineOnLineXZ(item, a, 0.001) && ConSet.isDisjointLineProjectionRepeatXZ((XZLine)item, (XZLine)a, ref outWallPoints, null));
                        if (findAllWall.Count != 0)//找到外墙线
                        {
                            //获取到外墙线
                            findAllWall = findAllWall.OrderBy(a => ConSet.GetTwoLineMinDistance(item, a)).ToList();
                            outWallLine = findAllWall.First();

                            //判断外墙线存在的情况，是列表中存在的外墙线还是新增的外墙线

                            if (roomLineList.Contains(outWallLine))//在列表中
                            {
                                int findIndex = roomBarLR2.FindIndex(a => a.handle == outWallLine.handle);
                                if (findIndex > i)
                                {
                                    i = findIndex++;

                                }
                                continue;
                            }
                            else if (outWallLine != null)
                            {
                                //计算墙所对应的中轴线
                                double hangingDimension = ConSet.GetCXDistLine(item.MinPoint.x, item.MinPoint.y, outWallLine.MinPoint.x, outWallLine.MinPoint.y, outWallLine.MaxPoint.x, outWallLine.MaxPoint.y) / 2;

                                XZObject outAxisLine = null;
                                GetWallAxisLine(roomBarLR2[i], hangingDimension, room, ref outAxisLine);
                               
                                innerLineAndDistance.Add(new KeyValuePair<XZObject, double>(roomBarLR2[i], hangingDimension*2));//对应内墙与两边外墙的间距，用于求出两内墙线交点与中轴线交点距离较短的那一端交点

                                if (outAxisLine != null)
                                {
                                    innerLineList.Add(outAxisLine);//记录用于围成合理面积的内轴线
                                    hasFoundInnerLineList.Add(roomBarLR2[i]);//记录已经找到的墙线，用来算交点用
                                }

                                // Once two axes exist, each new axis is joined to the previous
                                // one; non-parallel axes give a corner at their intersection.
                                if (innerLineList.Count >= 2)
                                {
                                    if (!ConSet.IsParallel(innerLineList.Last(), innerLineList[innerLineList.Count - 2], 0.01))//两根中轴线不平行
                                    {
                                        XZPoint temp = new XZPoint();//两条内轴线交点
                                        ConSet.GetIntersection(innerLineList[innerLineList.Count - 2].MinPoint, innerLineList[innerLineList.Count - 2].MaxPoint, innerLineList.Last().MinPoint, innerLineList.Last().MaxPoint, ref temp, 1, 0.005);//贴着外墙的中轴线交点
                                        innerLines.Add(temp);
                                    }
                                    else//两根中轴线平行
                                    {
                                        if (innerLineAndDistance.Count >= 2)
                                        {
                                            // For two parallel successive axes, if their recorded
                                            // thicknesses differ by less than
                                            // Fabric.VerticalMaxDistance, the newer axis is
                                            // dropped together with its wall line and thickness
                                            // entry.
                                            if (Math.Abs(innerLineAndDistance.Find(a => a.Key == hasFoundInnerLineList[hasFoundInnerLineList.Count - 2]).Value - innerLineAndDistance.Find(a => a.Key == hasFoundInnerLineList.Last()).Value) < Fabric.VerticalMaxDistance)//平行线之间到左右两边的距离很小，认为此墙线是开间两边的边线
                                            {
                                                innerLineList.Remove(innerLineList.Last());//移除多余墙线
                                                hasFoundInnerLineList.Remove(hasFoundInnerLineList.Last());//移除多余的墙线对
                                                innerLineAndDistance.Remove(innerLineAndDistance.Last());
                                            }
                                            else
                                            {
                                                // Otherwise the axis of the thinner wall is kept: if
                                                // the earlier wall is thinner, the newer entries are
                                                // dropped, e.g. 200 against 400 keeps the 200 wall's
                                                // axis.
                                                if (innerLineAndDistance.Find(a => a.Key == hasFoundInnerLineList[hasFoundInnerLineList.Count - 2]).Value < innerLineAndDistance.Find(a => a.Key == hasFoundInnerLineList.Last()).Value)//内墙到左右两边的外墙线距离，为轴线生成的依据-右边线
                                                {
                                                    innerLineList.Remove(innerLineList.Last());//移除多余墙线
                                                    hasFoundInnerLineList.Remove(hasFoundInnerLineList.Last());//移除多余的墙线对
                                                    innerLineAndDistance.Remove(innerLineAndDistance.Last());
                                                }
                                                else//左边线距离过大,sill会走这个
                                                {
                                                    // Here the earlier wall is at least as thick, so its
                                                    // axis is dropped instead; the corner that was
                                                    // computed with it is removed, and a new corner is
                                                    // made between the axes that are now last and second
                                                    // to last.
                                                    innerLineList.Remove(innerLineList[innerLineList.Count - 2]);//移除多余墙线
                                                    hasFoundInnerLineList.Remove(hasFoundInnerLineList[hasFoundInnerLineList.Count - 2]);//移除多余的墙线对
                                                    innerLineAndDistance.Remove(innerLineAndDistance.ToList()[innerLineAndDistance.Count - 2]);
                                                    if (innerLines.Count > 0)
                                                    {
                                                        innerLines.Remove(innerLines.Last());
                                                    }

                                                    if (innerLineList.Count >= 2)//重新获取贴外墙一侧的交点
                                                    {
                                                        XZPoint temp = new XZPoint();//两条内轴线交点
                                                        ConSet.GetIntersection(innerLineList[innerLineList.Count - 2].MinPoint, innerLineList[innerLineList.Count - 2].MaxPoint, innerLineList.Last().MinPoint, innerLineList.Last().MaxPoint, ref temp, 1, 0.005);//贴着外墙的中轴线交点
                                                        innerLines.Add(temp);
                                                    }
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                }
                            }                            
                        }
                    }
                }

                //添加最后的内轴线的交点，连成一个闭合的轴线多段线图形
                if (innerLineList.Count == 0)
                {
                    return innerLines;
                }
                // Closing step: if the first and last axes are not parallel, their intersection is
                // appended as the final corner. If they are parallel, the thicker wall's axis at
                // either end is dropped along with its corner, and a corner between the new ends
                // is appended. Equal thicknesses add nothing.
                if (!ConSet.IsParallel(innerLineList.Last(), innerLineList.First(), 0.01))
                {
                    XZPoint temp = new XZPoint();//两条内轴线交点
                    ConSet.GetIntersection(innerLineList.First().MinPoint, innerLineList.First().MaxPoint, innerLineList.Last().MinPoint, innerLineList.Last().MaxPoint, ref temp, 1, 0.005);//贴着外墙的中轴线交点
                    innerLines.Add(temp);
                }
                else if (innerLineAndDistance.Find(a => a.Key == hasFoundInnerLineList.First()).Value < innerLineAndDistance.Find(a => a.Key == hasFoundInnerLineList.Last()).Value)//右边的线距离左边的远
                    {
                        innerLineList.Remove(innerLineList.Last());
                        hasFoundInnerLineList.Remove(hasFoundInnerLineList.Last());
                        innerLineAndDistance.Remove(innerLineAndDistance.Last());
                        innerLines.Remove(innerLines.Last());
                        XZPoint temp = new XZPoint();
                        ConSet.GetIntersection(innerLineList.First().MinPoint, innerLineList.First().MaxPoint, innerLineList.Last().MinPoint, innerLineList.Last().MaxPoint, ref temp, 1, 0.005);//贴着外墙的中轴线交点
                        innerLines.Add(temp);
                    }
                else if (innerLineAndDistance.Find(a => a.Key == hasFoundInnerLineList.First()).Value > innerLineAndDistance.Find(a => a.Key == hasFoundInnerLineList.Last()).Value)//左边的线距离右边的远
                {
                    innerLineList.Remove(innerLineList.First());
                    hasFoundInnerLineList.Remove(hasFoundInnerLineList.First());
                    innerLineAndDistance.Remove(innerLineAndDistance.First());
                    // The first corner was computed from the first axis, so it is removed together
                    // with that axis.
                    innerLines.Remove(innerLines.First());
                    XZPoint temp = new XZPoint();
                    ConSet.GetIntersection(innerLineList.First().MinPoint, innerLineList.First().MaxPoint, innerLineList.Last().MinPoint, innerLineList.Last().MaxPoint, ref temp, 1, 0.005);//贴着外墙的中轴线交点
                    innerLines.Add(temp);
                }
                return innerLines;
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        /// <summary>
        /// 获取墙体线集合
        /// </summary>
        /// <param name="roomLineList">房间构件线</param>
        /// <returns>墙、门及窗台的线</returns>
        private List<XZLine> GetWallLineList(List<XZObject> roomLineList)
        {
            List<XZLine> returnWallLine = new List<XZLine>();
            int roomLineListCount = roomLineList.Count;
            for (int i = 0; i < roomLineListCount; i++)
            {
                XZObject item = roomLineList[i];
                // The semantic is found by handle with a linear scan of the map; First throws if
                // no handle matches, and a null semantic just skips the line.
                XZSemantic itemSemantic = elementToSemantic.Where(a => a.Key.handle == item.handle).First().Value;
                if (itemSemantic != null)
                {
                    // Only wall, sill and door lines are kept, and each is cast to XZLine, so
                    // those objects must be XZLine instances.
                    if (itemSemantic.OwnerObject == XZ_EAllObect.wall || itemSemantic.OwnerObject == XZ_EAllObect.sill || itemSemantic.OwnerObject == XZ_EAllObect.door)
                    {
                        returnWallLine.Add((XZLine)item);
                    }
                }
            }
            return returnWallLine;
        }

        /// <summary>
        /// 获取闭合区域内的相应构件
        /// </summary>
        /// <param name="room">闭合区域</param>
        /// <returns>构件列表</returns>
        private List<XZObject> GetInLineOfRoom(XZAppRoom room)
        {
            // Returns a new list holding the room's SubObjectList entries, so adding or removing
            // items in the result leaves the room's list unchanged.
            List<XZObject> returnValue = new List<XZObject>();
            returnValue.AddRange(room.SubObjectList);
            return returnValue;
        }
    }


}
