/*
 * Builds, for each room of a floor plan, an outline that runs along the middle of its walls, and
 * then works out the building area and the shared area given to each family. Callers first fill
 * the room list, the family list and the element-to-semantics map through the setters and public
 * fields. They then call start, which runs three steps in order. It adds a bay-window room for
 * every window object in families of category unsecurity. It appends to each room a vertex path
 * made by shifting its wall lines halfway through the wall and intersecting neighbouring shifted
 * lines. It then derives the area figures. Rooms and families are changed in place, so results are
 * read back from the same objects the caller passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.App.Views.Architecture
{
    /// <summary>
    /// Holds the plan data by reference. Each setter stores the caller's collection itself, so
    /// later changes made by either side are visible to both.
    /// </summary>
    public class ApplicationModel
    {
        private Dictionary<XZObject, List<XZ_RelationEntity>> semanticLineRelationDic = new Dictionary<XZObject, List<XZ_RelationEntity>>();
        /// <summary>
        /// Lookups into this map go by handle through First, not by key identity, so every wall
        /// line handed to the outline code needs an entry with the same handle or First throws.
        /// </summary>
        public Dictionary<XZObject, SemanticsNew> elementToSemantic = new Dictionary<XZObject, SemanticsNew>();
        public List<XZ_Room> allRoomList = new List<XZ_Room>();
        /// <summary>
        /// Written only by GetFamilyComArea, which sets it to the rounded building area.
        /// </summary>
        public double sigTotalArea;
        private Dictionary<XZObject, List<XZObject>> allSemanticLinesDic = new Dictionary<XZObject, List<XZObject>>();
        public List<XZ_Family> allFamilyList = new List<XZ_Family>();


        public Dictionary<XZObject, List<XZObject>> AllSemanticLinesDic
        {
            set { allSemanticLinesDic = value; }
        }


        /// <summary>
        /// Read by UpdateBayWindowRoom and GetFamilyComArea, so it must be set before start runs.
        /// </summary>
        public List<XZ_Family> FamilyList
        {
            set { allFamilyList = value; }
        }


        /// <summary>
        /// GetFamilyComArea takes the first room of type _BUILDING from this list, so the list must
        /// contain at least one.
        /// </summary>
        public List<XZ_Room> RoomList
        {
            set { allRoomList = value; }
        }
        public Dictionary<XZObject, List<XZ_RelationEntity>> SemanticsRelationMap
        {
            set { semanticLineRelationDic = value; }
        }

        /// <summary>
        ///  初始化方法
        /// </summary>
        public void start()
        {
            //更新飘窗空间
            UpdateBayWindowRoom();
            // Runs after the bay-window step so the new bay rooms already sit in their families.
            // The area step comes last because it reads the paths and areas that the earlier steps
            // leave on the rooms and families.
            GetAxisArea();
            GetFamilyComArea();
        }




        /// <summary>
        /// 更新飘窗空间  增加window可以再window下承载某个构件，因此给每个飘窗添加一个room
        /// </summary>
        public void UpdateBayWindowRoom()
        {
            //获取所有飘窗类型的户型 每个飘窗空间增加一个飘窗构件空间
            var bayWindowFamilyList = allFamilyList.Where(a => a.FamilyCategory == XZ_ERoomCategory.unsecurity).ToList();
            // New rooms are gathered here per family handle and only added after the loops end,
            // because adding to fam.RoomList while it is being enumerated would throw.
            Dictionary<string, List<XZ_Room>> bayWindowFamilyRoomDic = new Dictionary<string, List<XZ_Room>>();
            foreach (XZ_Family fam in bayWindowFamilyList)
            {
                foreach (XZ_Room sRoom in fam.RoomList)
                {
                    // Every object in a room's ObjectList is cast to SemanticsNew, so an object of
                    // any other type makes the cast throw.
                    foreach (XZObject bayWindowRoom in sRoom.ObjectList.Where(a => ((SemanticsNew)a).OwnerObject == XZ_EAllObect._WINDOWOBJ).ToList())
                    {
                        XZ_Room bayRoom = new XZ_Room();
                        bayRoom.Room_Type = XZ_ERoomType._BAYWINDOW;
                        bayRoom.RoomTitle = bayRoom.Room_Type.GetDescription();
                        bayRoom.Room_Category = XZ_ERoomCategory.unsecurity;
                        bayRoom.Points.AddRange(bayWindowRoom.Points);
                        //这里也需要区分轴线和墙线  设为一致
                        bayRoom.Paths.Add(bayWindowRoom.Points);
                        // The same point list is added twice, so Paths[0] and Paths[1] are one
                        // shared list. A bay room therefore already has an axis path equal to its
                        // outline.
                        bayRoom.Paths.Add(bayWindowRoom.Points);
                        // Groups rooms by family handle. A family with several window objects gets
                        // one entry holding all of its bay rooms.
                        if (bayWindowFamilyRoomDic.Keys.Contains(fam.handle))
                        {
                            bayWindowFamilyRoomDic[fam.handle].Add(bayRoom);
                        }
                        else
                        {
                            bayWindowFamilyRoomDic.Add(fam.handle, new List<XZ_Room>());
                            bayWindowFamilyRoomDic[fam.handle].Add(bayRoom);
                        }
                    }
                }
            }

            foreach (var keyValue in bayWindowFamilyRoomDic)
            {
                // Find returns the first family with the handle, so if families share a handle,
                // only the first one receives the rooms. Each bay room goes into both RoomList and
                // WindowList.
                XZ_Family fam = allFamilyList.Find(a => a.handle == keyValue.Key);
                fam.RoomList.AddRange(keyValue.Value);
                fam.WindowList.AddRange(keyValue.Value);
            }
        }


        /// <summary>
        /// Picks the axis line of a wall from one of its faces. ConSet.GetParallelLine gives two
        /// lines, each shifted by vecDistance to one side of innerWallLine. The one lying outside
        /// the room is kept through outAxisLine. room.Paths[0] must exist because it is the outline
        /// tested against.
        /// </summary>
        public void GetWallAxisLine(XZObject innerWallLine, double vecDistance, XZ_Room room, ref XZObject outAxisLine)
        {
            XZObject minAxisLine = new XZLine();
            XZObject maxAxisLine = new XZLine();
            double mMinX = 0;
            double mMinY = 0;
            double mMaxX = 0;
            double mMaxY = 0;
            double oMinX = 0;
            double oMinY = 0;
            double oMaxX = 0;
            double oMaxY = 0;
            //根据缩放量计算出一根轴线可能的两条平行线的的坐标
            ConSet.GetParallelLine(innerWallLine.MinPoint.x, innerWallLine.MinPoint.y, innerWallLine.MaxPoint.x,
                innerWallLine.MaxPoint.y, vecDistance, ref mMinX, ref mMinY, ref mMaxX, ref mMaxY, ref oMinX, ref oMinY, ref oMaxX, ref oMaxY);
            // The first coordinate set becomes the first candidate and the second set the other.
            // Which side each lies on depends on GetParallelLine.
            minAxisLine.MinPoint.x = mMinX;
            minAxisLine.MinPoint.y = mMinY;
            minAxisLine.MaxPoint.x = mMaxX;
            minAxisLine.MaxPoint.y = mMaxY;
            maxAxisLine.MinPoint.x = oMinX;
            maxAxisLine.MinPoint.y = oMinY;
            maxAxisLine.MaxPoint.x = oMaxX;
            maxAxisLine.MaxPoint.y = oMaxY;

            XZPoint centPoint = new XZPoint();
            centPoint.x = (minAxisLine.MinPoint.x + minAxisLine.MaxPoint.x) / 2;
            centPoint.y = (minAxisLine.MinPoint.y + minAxisLine.MaxPoint.y) / 2;
            // If either end or the midpoint of the first candidate is strictly inside the room
            // outline, that candidate went into the room, so the other one is taken. For a face
            // from (0,0) to (1000,0), a room above it and vecDistance 100, a candidate at y=100
            // has its midpoint (500,100) inside, so the line at y=-100 is chosen.
            if (ConSet.IsPointInPolyLineNotOnSide(minAxisLine.MinPoint.x, minAxisLine.MinPoint.y, room.Paths[0]) ||
                 ConSet.IsPointInPolyLineNotOnSide(minAxisLine.MaxPoint.x, minAxisLine.MaxPoint.y, room.Paths[0]) ||
                ConSet.IsPointInPolyLineNotOnSide(centPoint.x, centPoint.y, room.Paths[0]))
            {
                outAxisLine = maxAxisLine;
            }
            else
            {
                outAxisLine = minAxisLine;
            }
        }

        /// <summary>
        /// 得到某个区域的分摊面积
        /// </summary>
        public void GetAxisArea()
        {
            try
            {
                List<XZObject> innerLineList = new List<XZObject>();
                // Each room except the whole-building room and sunrooms gets one more path. The
                // area itself is not computed here.
                foreach (XZ_Room fanRoom in allRoomList)
                {
                    if (fanRoom.Room_Type == XZ_ERoomType._BUILDING || fanRoom.Room_Type == XZ_ERoomType._SUNROOM)
                    {
                        //整栋建筑空间不参与分摊
                        continue;
                    }
                    if (Fabric.DebugStatus)
                    {
                        XZPoint point = new XZPoint();
                        point.x = 1662110.727;
                        point.y = -725142.7;

                        if (ConSet.IsPointInPolyLine(point.x, point.y, fanRoom.Points, 10f))
                        {
                            string tt = fanRoom.handle.ToString();
                        }
                    }
                    // Gets a fresh list holding the room's sub-objects. The vertex builder below
                    // filters this list down to wall, window and curtain-wall lines.
                    innerLineList = GetInLineOfRoom(fanRoom); //所有内线
                    List<XZPoint> outArea = TranRoomInlineNew(innerLineList, fanRoom);
                    outArea.OrderBy(a => a.x).ThenBy(a => a.y);
                    // The outline is appended after the existing paths. The debug drawing reads
                    // Paths[1], which assumes the room held exactly one path before this call.
                    fanRoom.Paths.Add(outArea);

                    //debug
                    if (Fabric.DebugStatus)
                    {
                        ConSet.DebugMakeAllElementColorGray(Fabric.axMxDrawX1);
                        ConSet.DrawPLArea(fanRoom.Paths[1], true, null);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public  void GetFamilyComArea()
        {
            double buildArea =0;
            double familyArea =0;
            // The building area is the polygon area of the first _BUILDING room, divided by
            // 1,000,000 and rounded to two decimals, so 120,456,000 becomes 120.46. First throws
            // if there is no building room.
            buildArea = Math.Round(ConSet.CalculateArea(allRoomList.Where(a => a.Room_Type == XZ_ERoomType._BUILDING).ToList().First().Paths[0]) / 1000000.00, 2);
            sigTotalArea = buildArea;//户型总面积
            // familyArea is the sum of AxisArea over families of category security. The value is
            // read as stored and is not computed in this class.
            foreach (XZ_Family fil in allFamilyList)
            {
                if (fil.FamilyCategory == XZ_ERoomCategory.security)
                {
                    familyArea += ((XZ_Room)fil).AxisArea;
                }
            }
            foreach (XZ_Family fil in allFamilyList)
            {
                // Each unsecurity family's PoolArea is its Area scaled by familyArea/buildArea.
                // For example, Area 10, familyArea 90 and buildArea 120 give 7.5. A buildArea of 0
                // makes the double division give infinity or NaN.
                if (fil.FamilyCategory == XZ_ERoomCategory.unsecurity)
                {
                    //单个公摊面积 = 单个户型面积 * 户型轴线总面积 / 建筑总面积
                    fil.PoolArea = ((XZ_Room)fil).Area * (familyArea) / buildArea;
                }
            }
        }
      

        #region 函数

        /// <summary>
        /// 第二版算法 根据构件内线 得到构件轮廓线 
        /// </summary>
        /// <param name="roomLineList"></param>
        /// <param name="room"></param>
        /// <returns></returns>
        private List<XZPoint> TranRoomInlineNew(List<XZObject> roomLineList, XZ_Room room)
        {
            try
            {
                // hasFoundInnerLineList, axisLineList and axisDic grow and shrink together, one
                // entry per accepted wall. vertexXZ holds the corners between consecutive accepted
                // axis lines.
                List<XZObject> hasFoundInnerLineList = new List<XZObject>();
                List<XZObject> axisLineList = new List<XZObject>();
                XZObject outWallLine = null;
                List<XZPoint> vertexXZ = new List<XZPoint>(); //返回的顶点
                // Only wall-type lines take part, so the outline follows bearing walls, windows
                // and curtain walls only.
                List<XZLine> wallLineList = GetWallLineList(roomLineList); //内线 去掉until线
                List<XZObject> parallelLines = new List<XZObject>();
                try
                {
                    List<XZPoint> outWallPoints = new List<XZPoint>();
                    List<KeyValuePair<XZObject, double>> axisDic = new List<KeyValuePair<XZObject, double>>();
                    for (int i = 0; i < wallLineList.Count; i++)
                    {
                        XZObject roomLine = wallLineList[i];
                        // First throws when no semantics entry has this line's handle.
                        SemanticsNew semantic = elementToSemantic.First(a => a.Key.handle == roomLine.handle).Value;

                        if (Fabric.DebugStatus && semantic.handle == "XZ1177")
                        {
                            string temp = semantic.handle.ToString();
                        }

                        // Outside the 住宅 construction class, walls whose MaxSide is at most 800
                        // are skipped and add no axis line.
                        if (Fabric.ConstrutionClass != "住宅" && semantic.MaxSide <= 800)
                        {
                            continue;
                        }
                        List<XZObject> allInnerLines;
                        // A semantic with more than one sub-object uses them directly. Otherwise
                        // its single child is cast to XZ_GeometryEnity and that child's
                        // sub-objects are searched. An empty SubObjectList makes the index throw.
                        if (semantic.SubObjectList.Count > 1)
                        { allInnerLines = semantic.SubObjectList; }
                        else
                        { allInnerLines = ((XZ_GeometryEnity)semantic.SubObjectList[0]).SubObjectList; }
                        // Candidates for the wall's other face must be parallel to this face
                        // within 0.01, not on the same line, and must pass the projection check,
                        // which also writes into outWallPoints.
                        parallelLines = allInnerLines.FindAll(a =>
                            ConSet.IsParallel(roomLine, a, 0.01)
                            && !ConSet.isTwoLineOnLineXZ(roomLine, a, 0.001) //也不可能在一条直线上
                            && ConSet.isDisjointLineProjectionRepeatXZ((XZLine)roomLine, (XZLine)a, ref outWallPoints, null)).ToList();

                        if (parallelLines.Count == 0)
                            continue;
                        // The candidate closest to the face is taken as the opposite face of the
                        // same wall.
                        parallelLines = parallelLines.OrderBy(a => ConSet.GetTwoLineMinDistance(roomLine, a)).ToList();
                        outWallLine = parallelLines.First();

                        // If the opposite face is itself one of the room's lines, the wall lies
                        // inside the room and gives no axis. The loop then jumps to that line's
                        // position when it comes later, so that line and any lines between are
                        // skipped.
                        if (roomLineList.Contains(outWallLine))
                        {
                            int index = wallLineList.FindIndex(a => a.handle == outWallLine.handle);
                            if (index > i)
                            {
                                i = index;
                            }
                            continue;
                        }
                        if ((object)outWallLine == null)
                            continue;
                        // The distance from one end of this face to the opposite face, halved, is
                        // how far the axis sits from the face. A 240-thick wall gives 120.
                        double vecDistance = (ConSet.GetCXDistLine(roomLine.MinPoint.x, roomLine.MinPoint.y,
                                                                 outWallLine.MinPoint.x, outWallLine.MinPoint.y,
                                                                 outWallLine.MaxPoint.x, outWallLine.MaxPoint.y)) / 2;

                        XZObject axisLine = null;
                        GetWallAxisLine(wallLineList[i], vecDistance, room, ref axisLine);//找到轴线
                        // The full wall thickness is stored here, because thicknesses are compared
                        // later when parallel axis lines compete.
                        axisDic.Add(new KeyValuePair<XZObject, double>(wallLineList[i], vecDistance * 2));

                        if ((object)axisLine != null)
                        {
                            axisLineList.Add(axisLine);
                            hasFoundInnerLineList.Add(wallLineList[i]);
                        }

                        if (axisLineList.Count >= 2)
                        {
                            // When the two newest axis lines are not parallel, their intersection
                            // is the next corner of the outline. When they are parallel, only one
                            // of them is kept.
                            if (!ConSet.IsParallel(axisLineList.Last(), axisLineList[axisLineList.Count - 2], 0.01))
                            {
                                XZPoint intersection = new XZPoint();
                                ConSet.GetIntersection(axisLineList[axisLineList.Count - 2].MinPoint,
                                                         axisLineList[axisLineList.Count - 2].MaxPoint,
                                                         axisLineList.Last().MinPoint,
                                                         axisLineList.Last().MaxPoint,
                                                         ref intersection, 1, 0.005);
                                vertexXZ.Add(intersection);
                            }
                            else if (axisDic.Count >= 2)
                            {
                                //比较两者的distance 保留距离最小的
                                if (Math.Abs(axisDic.Find(a =>
                                        (object)a.Key == (object)hasFoundInnerLineList[hasFoundInnerLineList.Count - 2]).Value -
                                    axisDic.Find(a => (object)a.Key == (object)hasFoundInnerLineList.Last()).Value) < Fabric.VerticalMaxDistance)
                                {
                                    //两个轴线判断 ，选择离两边框最近的轴线 另一个去除
                                    axisLineList.Remove(axisLineList.Last());
                                    hasFoundInnerLineList.Remove(hasFoundInnerLineList.Last());
                                    axisDic.Remove(axisDic.Last());
                                    continue;
                                }

                                // If the thicknesses differ by at least
                                // Fabric.VerticalMaxDistance, the thinner wall's axis wins. If the
                                // earlier wall is thinner, the newest entry is dropped from all
                                // three lists.
                                if (axisDic.Find(a => (object)a.Key == (object)hasFoundInnerLineList[hasFoundInnerLineList.Count - 2]).Value <
                                axisDic.Find(a => (object)a.Key == (object)hasFoundInnerLineList.Last()).Value)
                                {
                                    //两个轴线判断 ，选择离两边框最近的轴线 另一个去除
                                    axisLineList.Remove(axisLineList.Last());
                                    hasFoundInnerLineList.Remove(hasFoundInnerLineList.Last());
                                    axisDic.Remove(axisDic.Last());
                                    continue;
                                }

                                //两个平行轴线离得很近，去掉之前得轴线
                                axisLineList.Remove(axisLineList[axisLineList.Count - 2]);
                                // Otherwise the earlier, thicker wall's axis is dropped. The
                                // corner it formed with the line before it is removed, and a new
                                // corner is computed between the line that is now second-to-last
                                // and the newest one.
                                hasFoundInnerLineList.Remove(hasFoundInnerLineList[hasFoundInnerLineList.Count - 2]);
                                axisDic.Remove(axisDic.ToList()[axisDic.Count - 2]);
                                //把前面得交点删了再新建交点
                                if (vertexXZ.Count > 0)
                                {
                                    vertexXZ.Remove(vertexXZ.Last());
                                }
                                if (axisLineList.Count >= 2)
                                {
                                    XZPoint intersection = new XZPoint();
                                    ConSet.GetIntersection(axisLineList[axisLineList.Count - 2].MinPoint,
                                                             axisLineList[axisLineList.Count - 2].MaxPoint,
                                                             axisLineList.Last().MinPoint,
                                                             axisLineList.Last().MaxPoint,
                                                             ref intersection, 1, 0.005);
                                    vertexXZ.Add(intersection);
                                }
                            }
                        }
                    }
                    //最后还剩两根线 ，判断是否平行

                    if (axisLineList.Count > 0 && !ConSet.IsParallel(axisLineList.Last(), axisLineList.First(), 0.01))
                    {
                        // Closes the outline with the corner between the last and the first axis
                        // line, appended as the final vertex.
                        XZPoint intersection = new XZPoint();
                        ConSet.GetIntersection(axisLineList.First().MinPoint,
                                                 axisLineList.First().MaxPoint,
                                                 axisLineList.Last().MinPoint,
                                                 axisLineList.Last().MaxPoint,
                                                 ref intersection, 1, 0.005);
                        vertexXZ.Add(intersection);
                    }
                    else if (axisLineList.Count > 0)
                    {
                        //比较两者的distance 保留距离最小的
                        if (axisDic.Find(a =>
                            (object)a.Key == (object)hasFoundInnerLineList.First()).Value <
                        axisDic.Find(a => (object)a.Key == (object)hasFoundInnerLineList.Last()).Value)
                        {
                            // First and last axis lines are parallel and the first wall is
                            // thinner, so the last line and the most recent corner are removed.
                            // The new last line is then intersected with the first. Equal
                            // thicknesses leave the lists unchanged.
                            axisLineList.Remove(axisLineList.Last());
                            hasFoundInnerLineList.Remove(hasFoundInnerLineList.Last());
                            axisDic.Remove(axisDic.Last());
                            if (vertexXZ.Count > 0) vertexXZ.Remove(vertexXZ.Last());

                            XZPoint intersection = new XZPoint();
                            ConSet.GetIntersection(axisLineList.First().MinPoint,
                                                   axisLineList.First().MaxPoint,
                                                   axisLineList.Last().MinPoint,
                                                   axisLineList.Last().MaxPoint,
                                                   ref intersection, 1, 0.005);

                            vertexXZ.Add(intersection);

                        }
                        else if (axisDic.Find(a =>
                            (object)a.Key == (object)hasFoundInnerLineList.First()).Value >
                        axisDic.Find(a => (object)a.Key == (object)hasFoundInnerLineList.Last()).Value)
                        {
                            // The first wall is thicker, so the first line and the first corner
                            // are removed. The new first line is then intersected with the last,
                            // and the corner is appended at the end.
                            axisLineList.Remove(axisLineList.First());
                            hasFoundInnerLineList.Remove(hasFoundInnerLineList.First());
                            axisDic.Remove(axisDic.First());
                            if (vertexXZ.Count > 0) vertexXZ.Remove(vertexXZ.First());

                            XZPoint intersection = new XZPoint();
                            ConSet.GetIntersection(axisLineList.First().MinPoint,
                                                   axisLineList.First().MaxPoint,
                                                   axisLineList.Last().MinPoint,
                                                   axisLineList.Last().MaxPoint,
                                                   ref intersection, 1, 0.005);

                            vertexXZ.Add(intersection);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                // The vertices come in wall-line order, with closing corners at the end. The list
                // is empty when no wall found an opposite face.
                return vertexXZ;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //得到描述户型的模型墙线（不包括begin 和until）
        private List<XZLine> GetWallLineList(List<XZObject> roomLineList)
        {
            // Keeps only lines whose semantics owner is a single bearing wall, a window or a
            // curtain wall, and casts each one to XZLine, so a kept line of another type throws.
            var temp = new List<XZLine>();
            for (int i = 0, j = roomLineList.Count; i < j; i++)
            {
                XZObject roomLine = roomLineList[i];
                // First throws when no entry has this handle. The null check only covers an entry
                // whose value is null.
                SemanticsNew mWall = elementToSemantic.First(a => a.Key.handle == roomLine.handle).Value;
                if (mWall == null) continue;
                if (mWall.OwnerObject == XZ_EAllObect._SINGLEBEARINGWALL ||
                    mWall.OwnerObject == XZ_EAllObect._WINDOWOBJ ||
                    mWall.OwnerObject == XZ_EAllObect._CURTAINWALL)

                {
                    temp.Add((XZLine)roomLine);
                }
            }
            return temp;

        }

        /// <summary>
        /// 根据构件类型区分轴线 目前定制为分摊面积计算的区分提供内墙面积和块间墙面积计算
        /// </summary>
        /// <param name="room"></param>
        /// <returns></returns>
        private List<XZObject> GetInLineOfRoom(XZ_Room room)
        {
            // Returns a new list, so callers can add to or remove from it without changing
            // room.SubObjectList. The elements themselves are the room's own objects.
            List<XZObject> InlineBefor = new List<XZObject>();
            InlineBefor.AddRange((List<XZObject>)room.SubObjectList);
            return InlineBefor;
        }
        #endregion


    }
}
