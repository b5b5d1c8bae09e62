/*
 * Links each in-place mark text box to the pillar, wall or beam crossing beside it on each of its
 * two sides. Pillar and wall lines, plus one synthetic line along each crossing's top edge, are
 * pooled and mapped back to the object that owns them. Each box then probes that pool with three
 * extended lines, keeps hits roughly parallel to its Points[1]–Points[2] edge, and scores them by
 * signed distance. One winner per side goes into the mark's toTopObjectDist or toBottomObjectDist,
 * and the two sides are reconciled. A winning pillar or wall is swapped for a nearby two-beam
 * crossing, or dropped if none qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.AppEntity;
using Newtonsoft.Json;
namespace GalriVia.Service
{
    public partial class StructurePuteBookRelation
    {
        /// <summary>
        /// 建立构件原位标注与相邻对象管理关系
        /// </summary>
        private void BuildBookCommonMarkNearbyRelation()
        {
            // Entry and exit are logged only when Fabric.DebugStatus is on. The matching logic
            // never reads anything the debug blocks in this method produce.
            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info("......................Enter BuildBookCommonMarkNearbyRelation......................");
            }
            //1 建立图元与对象之间的管理关系  
            //点柱 梁 墙都以此为基础
            Dictionary<XZObject, XZAppObject> elementToObjectDic = new Dictionary<XZObject, XZAppObject>();
            // This list becomes the single pool of candidate lines: pillar lines, wall lines and
            // the synthetic crossing lines all go into it, and it is the only list searched for
            // each mark. elementToObjectDic maps each pooled line back to the pillar, wall or
            // crossing that owns it.
            List<XZObject> allPillarLineList = new List<XZObject>();
            //1.1 识别所有的构件清单
            foreach (XZAppPillar pillar in pillarList)
            {
                // Every line is pooled even if an earlier pillar already listed it, so the pool
                // can hold the same line more than once while the lookup keeps one owner.
                allPillarLineList.AddRange(pillar.LineList);
                foreach (XZObject pillarElement in pillar.LineList)
                {
                    // The first pillar that lists a line owns it in the lookup. A later claim is
                    // ignored and only logged under debug, so a shared line resolves to the
                    // earliest pillar in pillarList order.
                    if (!elementToObjectDic.ContainsKey(pillarElement))
                    {
                        elementToObjectDic.Add(pillarElement, pillar);
                    }
                    else 
                    {
                        if (Fabric.DebugStatus)
                        {
                            // The cast holds here because only pillars have been stored in the
                            // lookup so far.
                            XZAppPillar usedPillar = (XZAppPillar)elementToObjectDic[pillarElement];
                            ApplicationLogHelper.Info("The pillarElement handle = " + pillarElement.handle + ", the usedPillar handle = " + usedPillar.handle + " and current pillar handle = " + pillar.handle);
                        }
                    }
                }
            }
            List<XZObject> allWallLineList = new List<XZObject>();
            foreach (XZAppWall wall in wallList)
            {
                // Wall lines join the same pool as pillar lines, so the later search treats both
                // kinds alike.
                allPillarLineList.AddRange(wall.LineList);
                foreach (XZObject wallElement in wall.LineList)
                {
                    // Walls are processed after pillars, so a line already owned by a pillar stays
                    // with that pillar.
                    if (!elementToObjectDic.ContainsKey(wallElement))
                    {
                        elementToObjectDic.Add(wallElement, wall);
                    }
                    else
                    {
                        if (Fabric.DebugStatus)
                        {
                            XZAppWall usedWall = (XZAppWall)elementToObjectDic[wallElement];
                            ApplicationLogHelper.Info("The wallElement handle = " + wallElement.handle + ", the usedWall handle = " + usedWall.handle + " and current wall handle = " + wall.handle);
                        }
                    }
                }
            }
            //1.2 构造交叉处连接线
            List<string> newCrossLineHandleList = new List<string>();
            // Each beam crossing contributes one synthetic line from TopMinPoint to TopMaxPoint,
            // so crossings can be hit by the same probes as pillar and wall edges.
            foreach (XZ_BeamCross beamCross in allCrossList)
            {
                XZLine crossLine = new XZLine(beamCross.TopMinPoint, beamCross.TopMaxPoint);
                // The handle is kept only so the debug drawing can colour crossing lines apart
                // from pillar and wall lines.
                newCrossLineHandleList.Add(crossLine.handle);
                if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                {
                    // This debug hook logs the first beam of any crossing whose top edge passes
                    // through the origin within Fabric.RepeatPointMaxDistance.
                    if (ConSet.IsPtInLineNewXZ(new XZPoint(0, 0), beamCross.TopMinPoint, beamCross.TopMaxPoint, Fabric.RepeatPointMaxDistance))
                    {
                        ApplicationLogHelper.Info("****************************Check cross.BeamList.First() handle = " + beamCross.BeamList.First().handle);
                    }
                }
                // The crossing line joins the candidate pool and must still pass the angle filter.
                // A crossing whose top edge is not roughly parallel to a mark's
                // Points[1]–Points[2] edge is never picked up as a direct hit.
                allPillarLineList.Add(crossLine);
                // The synthetic line maps back to its crossing, so a hit on it resolves to the
                // XZ_BeamCross itself.
                elementToObjectDic.Add(crossLine, beamCross);
            }
            //2 绘制备选区域图元 
            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
            {
                // In debug mode the drawing is greyed, crossing lines are drawn in colour index 2
                // and all other pooled lines in index 5, and the result is saved as a DWG file.
                ConSet.DebugMakeAllElementColorGray();
                foreach (XZObject findElement in allPillarLineList)
                {
                    if (newCrossLineHandleList.Contains(findElement.handle))
                    {
                        Fabric.axMxDrawX1.DrawCADColorIndex = 2;
                        ConSet.DrawLineDebug(findElement.MinPoint, findElement.MaxPoint, null, findElement.handle, "", "", "", 0);
                    }
                    else 
                    {
                        Fabric.axMxDrawX1.DrawCADColorIndex = 5;
                        ConSet.DrawLineDebug(findElement.MinPoint, findElement.MaxPoint, null, findElement.handle, "", "", "", 0);
                    }
                }
                Fabric.axMxDrawX1.SaveDwgFile("e:/调试显示计算书应用对象图元图.dwg");
            }
            //2.0 恢复成灰色
            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
            {
                // The drawing is greyed again so that the per-mark debug output drawn later starts
                // from a neutral background.
                ConSet.DebugMakeAllElementColorGray();
            }
            //2.1 识别所有的标注对象
            foreach (XZAppTextGroup textGroup in allTextGroupList)
            {
                //先用文字组合对象
                XZAppCommonMark commonMark = (XZAppCommonMark)textGroup;
                // isCheck turns on verbose logging for one mark only. It is true only when both
                // debug flags are on and the configured check point lies inside this mark's box,
                // so every other mark stays silent.
                bool isCheck = false;
                if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionBuildBookCommonMarkNearbyRelationCheckPoint.x, Fabric.functionBuildBookCommonMarkNearbyRelationCheckPoint.y, textGroup.SemanticsObj.Points))
                {
                    ApplicationLogHelper.Info("****************************Check subTextGroup handle = " + textGroup.SemanticsObj.handle);
                    isCheck = true;
                }
                //下文字组合对象边 上面为 正下方文字组合的一边 逆时针方向
                XZPoint topMidWordPoint = new XZPoint((commonMark.SemanticsObj.Points[1].x + commonMark.SemanticsObj.Points[2].x) / 2, (commonMark.SemanticsObj.Points[1].y + commonMark.SemanticsObj.Points[2].y) / 2);
                XZPoint bottomMidWordPoint = new XZPoint((commonMark.SemanticsObj.Points[0].x + commonMark.SemanticsObj.Points[3].x) / 2, (commonMark.SemanticsObj.Points[0].y + commonMark.SemanticsObj.Points[3].y) / 2);
                // topLine runs along the Points[0]–Points[1] edge and bottomLine along
                // Points[2]–Points[3]. Both are passed through ConSet.LongerLineXZ with 1500 for
                // each end, so they can reach elements beside the box and not only elements
                // touching it.
                XZLine topLine = new XZLine(commonMark.SemanticsObj.Points[0], commonMark.SemanticsObj.Points[1]);
                topLine = ConSet.LongerLineXZ(topLine, 1500, 1500);
                XZLine bottomLine = new XZLine(commonMark.SemanticsObj.Points[2], commonMark.SemanticsObj.Points[3]);
                bottomLine = ConSet.LongerLineXZ(bottomLine, 1500, 1500);
                // midLine joins the two edge midpoints and crosses the box between its top and
                // bottom sides. It is lengthened the same way and is the first probe tried for
                // each candidate.
                XZLine midLine = new XZLine(topMidWordPoint, bottomMidWordPoint);
                midLine = ConSet.LongerLineXZ(midLine, 1500, 1500);
                // leftLine is not lengthened because it only sets the reference direction for the
                // angle filter.
                XZLine leftLine = new XZLine(commonMark.SemanticsObj.Points[1], commonMark.SemanticsObj.Points[2]);
                List<XZObject> allIntersectObject = new List<XZObject>();
                // The search rectangle is the axis-aligned bounds of the lengthened topLine and
                // bottomLine endpoints, padded by 100 on every side. Example: endpoints spanning x
                // 0..1000 and y -1500..1700 give a rectangle from (-100,-1600) to (1100,1800).
                List<XZPoint> rectPoints = new List<XZPoint>();
                rectPoints.Add(topLine.MinPoint);
                rectPoints.Add(topLine.MaxPoint);
                rectPoints.Add(bottomLine.MinPoint);
                rectPoints.Add(bottomLine.MaxPoint);
                XZPoint rectMinPoint = new XZPoint();
                XZPoint rectMaxPoint = new XZPoint();
                // Sorting by x and then by y is only a way to read the minimum and maximum of the
                // four points on each axis.
                rectPoints = rectPoints.OrderBy(a => a.x).ToList();
                rectMinPoint.x = rectPoints.First().x - 100;
                rectMaxPoint.x = rectPoints.Last().x + 100;
                rectPoints = rectPoints.OrderBy(a => a.y).ToList();
                rectMinPoint.y = rectPoints.First().y - 100;
                rectMaxPoint.y = rectPoints.Last().y + 100;
                //获取设计测试区域内的对象
                ConSet.GetRECIntersectObject<XZObject>(rectMinPoint, rectMaxPoint, allPillarLineList, ref allIntersectObject, false);
                //2.2 识别相邻测试区域内直线对象范围内直线对象 若在区域内直线无对象则算是顶部即可
                List<XZObject> topIntersectLine = new List<XZObject>();
                // Hits are split into two sides. Top-side hits lie nearer the Points[1]/Points[2]
                // end of the box and bottom-side hits nearer the Points[0]/Points[3] end. Each
                // side has its own signed-distance map keyed by the candidate line object.
                List<XZObject> bottomIntersectLine = new List<XZObject>();
                Dictionary<XZObject, double> topInterPointToNearbyLineDist = new Dictionary<XZObject, double>();
                Dictionary<XZObject, double> bottomInterPointToNearbyLineDist = new Dictionary<XZObject, double>();
                // For debug drawing only, this holds a segment from each hit point to the box
                // reference point it was measured against. Bottom-side segments are stored here
                // too.
                Dictionary<XZObject, XZObject> topToCheckLineDic = new Dictionary<XZObject, XZObject>();
                // Entries are keyed by the owning pillar, wall or crossing, so several segments
                // can collect under one object for the final drawing.
                Dictionary<XZAppObject, List<XZObject>> subObjectToCheckLineListDic = new Dictionary<XZAppObject, List<XZObject>>();//调试用途
                foreach (XZObject subLinee in allIntersectObject)
                {
                    if (isCheck)
                    {
                        ApplicationLogHelper.Info("subLinee handle = " + subLinee.handle);
                    }
                    // Only candidates roughly parallel to leftLine are kept. After
                    // ConSet.TransferAngle the angle must be within 0.175 of 0 or of π, so a line
                    // running either way along that edge passes and a line crossing it is skipped.
                    double angle = ConSet.TwoLineAngleXZNew(leftLine.MinPoint, leftLine.MaxPoint, subLinee.MinPoint, subLinee.MaxPoint);
                    angle = ConSet.TransferAngle(angle);
                    if (angle < 0.175 || Math.Abs(angle - Math.PI) < 0.175)
                    {
                        //角度ok
                    }
                    else
                    {
                        if (isCheck)
                        {
                            ApplicationLogHelper.Info("×××××××××Nearby subLine don't matched the angle and remove it, Math.Abs(angle) = " + Math.Abs(angle));
                        }
                        continue;
                    }
                    // intersectFlag and topInterect record whether a probe hit and which side it
                    // landed on. intersectDist is the signed distance, and it is negative when the
                    // hit point lies inside the mark box.
                    bool intersectFlag = false;
                    bool topInterect = false;
                    //计算交点 注意！弧形只相当于一个顶点
                    double intersectDist = 0;
                    XZPoint intersectPoint = new XZPoint();
                    // Probes are tried in the order midLine, topLine, bottomLine, and only the
                    // first one that intersects counts. A line crossing midLine is therefore
                    // measured against the edge midpoints even if it also crosses an edge line.
                    if (ConSet.GetIntersection(midLine.MinPoint, midLine.MaxPoint, subLinee.MinPoint, subLinee.MaxPoint, ref intersectPoint, 1, 0.005))
                    {
                        intersectFlag = true;
                        //判断交点和那个对象周边对象比较近
                        double toTopLineDist = intersectPoint.DistanceTo(topMidWordPoint);
                        double toBottomLineDist = intersectPoint.DistanceTo(bottomMidWordPoint);
                        // The comparison is strict, so a hit exactly halfway between the two
                        // reference points goes to the bottom side.
                        if (toTopLineDist < toBottomLineDist)
                        {
                            //判断是否在标注文字框里面
                            if (ConSet.IsPointInPolyLine(intersectPoint.x, intersectPoint.y, textGroup.SemanticsObj.Points))
                            {
                                // The negative sign means the later ascending sort ranks lines
                                // running through the text box ahead of any line outside it.
                                intersectDist = -toTopLineDist;
                            }
                            else 
                            {
                                intersectDist = toTopLineDist;
                            }
                            topInterect = true;
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("It on text mid top and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine mark2IntersectPointLine = new XZLine(intersectPoint, topMidWordPoint);
                                topToCheckLineDic.Add(subLinee, mark2IntersectPointLine);
                            }
                        }
                        else
                        {
                            //判断是否在标注文字框里面
                            if (ConSet.IsPointInPolyLine(intersectPoint.x, intersectPoint.y, textGroup.SemanticsObj.Points))
                            {
                                intersectDist = -toBottomLineDist;
                            }
                            else
                            {
                                intersectDist = toBottomLineDist;
                            }
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("It on text mid bottom and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine mark2IntersectPointLine = new XZLine(intersectPoint, bottomMidWordPoint);
                                topToCheckLineDic.Add(subLinee, mark2IntersectPointLine);
                            }
                        }
                    }
                    else if (ConSet.GetIntersection(topLine.MinPoint, topLine.MaxPoint, subLinee.MinPoint, subLinee.MaxPoint, ref intersectPoint, 1, 0.005))
                    {
                        // A line that misses midLine but crosses the lengthened
                        // Points[0]–Points[1] edge is measured to the nearer of those two corners.
                        // If it is nearer Points[1], it counts as top; ties go to the bottom side.
                        intersectFlag = true;
                        //判断交点和那个对象周边对象比较近
                        double toTopLineDist = intersectPoint.DistanceTo(commonMark.SemanticsObj.Points[1]);
                        double toBottomLineDist = intersectPoint.DistanceTo(commonMark.SemanticsObj.Points[0]);
                        if (toTopLineDist < toBottomLineDist)
                        {
                            //判断是否在标注文字框里面
                            if (ConSet.IsPointInPolyLine(intersectPoint.x, intersectPoint.y, textGroup.SemanticsObj.Points))
                            {
                                intersectDist = -toTopLineDist;
                            }
                            else
                            {
                                intersectDist = toTopLineDist;
                            }
                            topInterect = true;
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("It on text left top and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine mark2IntersectPointLine = new XZLine(intersectPoint, commonMark.SemanticsObj.Points[1]);
                                topToCheckLineDic.Add(subLinee, mark2IntersectPointLine);
                            }
                        }
                        else
                        {
                            //判断是否在标注文字框里面
                            if (ConSet.IsPointInPolyLine(intersectPoint.x, intersectPoint.y, textGroup.SemanticsObj.Points))
                            {
                                intersectDist = -toBottomLineDist;
                            }
                            else
                            {
                                intersectDist = toBottomLineDist;
                            }
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("It on text left bottom and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine mark2IntersectPointLine = new XZLine(intersectPoint, commonMark.SemanticsObj.Points[0]);
                                topToCheckLineDic.Add(subLinee, mark2IntersectPointLine);
                            }
                        }
                    }
                    else if (ConSet.GetIntersection(bottomLine.MinPoint, bottomLine.MaxPoint, subLinee.MinPoint, subLinee.MaxPoint, ref intersectPoint, 1, 0.005))
                    {
                        // The same rule applies on the lengthened Points[2]–Points[3] edge: a hit
                        // nearer Points[2] counts as top and a hit nearer Points[3] counts as
                        // bottom.
                        intersectFlag = true;
                        //判断交点和那个对象周边对象比较近
                        double toTopLineDist = intersectPoint.DistanceTo(commonMark.SemanticsObj.Points[2]);
                        double toBottomLineDist = intersectPoint.DistanceTo(commonMark.SemanticsObj.Points[3]);
                        if (toTopLineDist < toBottomLineDist)
                        {
                            //判断是否在标注文字框里面
                            if (ConSet.IsPointInPolyLine(intersectPoint.x, intersectPoint.y, textGroup.SemanticsObj.Points))
                            {
                                intersectDist = -toTopLineDist;
                            }
                            else
                            {
                                intersectDist = toTopLineDist;
                            }
                            topInterect = true;
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("It on text right top and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine mark2IntersectPointLine = new XZLine(intersectPoint, commonMark.SemanticsObj.Points[2]);
                                topToCheckLineDic.Add(subLinee, mark2IntersectPointLine);
                            }
                        }
                        else
                        {
                            //判断是否在标注文字框里面
                            if (ConSet.IsPointInPolyLine(intersectPoint.x, intersectPoint.y, textGroup.SemanticsObj.Points))
                            {
                                intersectDist = -toBottomLineDist;
                            }
                            else
                            {
                                intersectDist = toBottomLineDist;
                            }
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("It on text right bottom and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine mark2IntersectPointLine = new XZLine(intersectPoint, commonMark.SemanticsObj.Points[3]);
                                topToCheckLineDic.Add(subLinee, mark2IntersectPointLine);
                            }
                        }
                    }
                    else
                    {
                        // A candidate that meets none of the three probes is dropped, even though
                        // it lay inside the search rectangle.
                        if (isCheck)
                        {
                            ApplicationLogHelper.Info("××××××××××××Don't intersect");
                        }
                        continue;
                    }
                    // The line joins its side's list, and its signed distance goes into that
                    // side's map under the same line object. Both are read back when that side's
                    // winner is chosen.
                    if (intersectFlag)
                    {
                        if (topInterect)
                        {
                            topIntersectLine.Add(subLinee);
                            topInterPointToNearbyLineDist.Add(subLinee, intersectDist);
                        }
                        else
                        {
                            bottomIntersectLine.Add(subLinee);
                            bottomInterPointToNearbyLineDist.Add(subLinee, intersectDist);
                        }
                    }
                }
                //底边用于标注 穿过底边的对象 直线直接用头部尾部两个点计算 墙、点柱都采用中线计算 （墙的中线计算）
                XZLine labelBottomLine = new XZLine(textGroup.SemanticsObj.Points[0], textGroup.SemanticsObj.Points[3]);
                // These flags record whether the object chosen for a side is a pillar or a wall.
                // They decide later whether that side is redirected to a beam crossing.
                bool findTopWallOrPillar = false;
                bool findBottomWallOrPillar = false;
                //根据投影长度排序，长度最长的就第一差
                if (topIntersectLine.Count >= 1 && topIntersectLine.Exists(a => a.Type != XZ_ECadItem.DimLine))
                {
                    if (topIntersectLine.Find(a => a.Type == XZ_ECadItem.DimLine) != null)
                    {
                        topIntersectLine = topIntersectLine.FindAll(a => a.Type != XZ_ECadItem.DimLine);
                    }
                    if (isCheck)
                    {
                        foreach (XZObject sub in topIntersectLine)
                        {
                            ApplicationLogHelper.Info("After cross prior intersectLine handle = " + sub.handle);
                        }
                    }
                    //挑选为重叠构建的四个点再根据距离进行排序
                    if (topIntersectLine.Count >= 2)
                    {
                        // With two or more lines, only those whose signed distance is less than
                        // 200 above the smallest are kept. Example: distances -50, 120 and 400
                        // give minDist -50, so the lines at -50 and 120 remain and 400 is dropped.
                        topIntersectLine = topIntersectLine.OrderBy(a => topInterPointToNearbyLineDist[a]).ToList();
                        double minDist = topInterPointToNearbyLineDist[topIntersectLine.First()];
                        topIntersectLine = topIntersectLine.FindAll(a => topInterPointToNearbyLineDist[a] < minDist + 200);
                    }
                    if (isCheck)
                    {
                        foreach (XZObject sub in topIntersectLine)
                        {
                            ApplicationLogHelper.Info("After vec dist prior intersectLine handle = " + sub.handle);
                        }
                    }
                    //挑选与标注点反向延长线最近的一条直线
                    XZObject intersectLine = null;
                    // If two or more lines still remain, the one with the longest overlap when
                    // projected onto labelBottomLine wins. A single survivor is taken directly.
                    if (topIntersectLine.Count >= 2)
                    {
                        //把对象按到标注点的反向延长线直线排序
                        Dictionary<XZObject, double> nearbyLineProjectLengthDic = new Dictionary<XZObject, double>();
                        foreach (XZObject subObject in topIntersectLine)
                        {
                            double projectLength = 0;
                            List<XZPoint> inter_ps = new List<XZPoint>();
                            List<XZPoint> result_ps = new List<XZPoint>();
                            XZLine checkLine = null;
                            // A plain line is used as it is, and a wall is used through its
                            // MinPoint–MaxPoint span.
                            if (subObject.Type == XZ_ECadItem.Line)
                            {
                                checkLine = (XZLine)subObject;
                            }
                            else if (subObject.Type == XZ_ECadItem.Wall)
                            {
                                checkLine = new XZLine(subObject.MinPoint, subObject.MaxPoint);
                            }
                            // projectLength stays 0 unless ConSet.isDisjointLineProjectionRepeatXZ
                            // yields exactly four points and exactly two of them lie on the
                            // candidate line within Fabric.RepeatPointMaxDistance. Those two
                            // points bound the overlap, and the distance between them is the
                            // length. Example: surviving points (100,0) and (700,0) give 600.
                            ConSet.isDisjointLineProjectionRepeatXZ(checkLine, labelBottomLine, ref inter_ps, result_ps);
                            if (result_ps.Count == 4)
                            {
                                result_ps = result_ps.FindAll(a => ConSet.IsPtInLineNewXZ(a, checkLine.MinPoint, checkLine.MaxPoint, Fabric.RepeatPointMaxDistance));
                                if (result_ps.Count == 2)
                                {
                                    projectLength = result_ps[0].DistanceTo(result_ps[1]);
                                }
                            }
                            // A candidate that appears twice keeps its first projection length;
                            // the repeat is only logged.
                            if (!nearbyLineProjectLengthDic.ContainsKey(subObject))
                            {
                                nearbyLineProjectLengthDic.Add(subObject, projectLength);
                            }
                            else if(isCheck)
                            {
                                ApplicationLogHelper.Info("××××××××××××nearbyLineProjectLengthDic.ContainsKey(subObject)");
                            }
                        }
                        // The entries are sorted ascending by projection length, so Last() picks
                        // the candidate with the longest projection.
                        nearbyLineProjectLengthDic = nearbyLineProjectLengthDic.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                        intersectLine = nearbyLineProjectLengthDic.Last().Key;
                    }
                    else
                    {
                        intersectLine = topIntersectLine.First();
                    }
                    // The winning line is mapped back to its owning pillar, wall or crossing, and
                    // that object is stored with the line's signed distance.
                    XZAppObject appObject = elementToObjectDic[intersectLine];
                    double intersectDist = topInterPointToNearbyLineDist[intersectLine];
                    commonMark.toTopObjectDist.Add(appObject, intersectDist);
                    // Only a pillar or wall raises the flag. A crossing winner leaves it false, so
                    // that side is not redirected later.
                    if (appObject is XZAppWall || appObject is XZAppPillar)
                    {
                        findTopWallOrPillar = true;
                    }
                    if (isCheck)
                    {
                        ApplicationLogHelper.Info("After projection length prior selectElement handle = " + intersectLine.handle + ", topFoundWallOrPillar = " + findTopWallOrPillar);
                    }
                    if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                    {
                        // In debug mode the winner's hit-to-reference segment is filed under its
                        // owner for the drawing pass at the end of the loop.
                        XZObject mark2IntersectPointLine = topToCheckLineDic[intersectLine];
                        if (subObjectToCheckLineListDic.ContainsKey(appObject))
                        {
                            subObjectToCheckLineListDic[appObject].Add(mark2IntersectPointLine);
                        }
                        else 
                        {
                            List<XZObject> checkLineList = new List<XZObject>();
                            checkLineList.Add(mark2IntersectPointLine);
                            subObjectToCheckLineListDic.Add(appObject, checkLineList);
                        }
                    }
                }
                //底边用于标注 穿过底边的对象 直线直接用头部尾部两个点计算 墙、点柱都采用中线计算 （墙的中线计算）
                if (bottomIntersectLine.Count >= 1 && bottomIntersectLine.Exists(a => a.Type != XZ_ECadItem.DimLine))
                {
                    // The bottom side goes through the same steps as the top side. DimLine items
                    // are removed when real lines exist, lines within 200 of the smallest signed
                    // distance are kept, and then the longest projection onto labelBottomLine
                    // wins.
                    if (bottomIntersectLine.Find(a => a.Type == XZ_ECadItem.DimLine) != null)
                    {
                        bottomIntersectLine = bottomIntersectLine.FindAll(a => a.Type != XZ_ECadItem.DimLine);
                    }
                    if (isCheck)
                    {
                        foreach (XZObject sub in bottomIntersectLine)
                        {
                            ApplicationLogHelper.Info("After cross prior intersectLine handle = " + sub.handle);
                        }
                    }
                    //挑选为重叠构建的四个点再根据距离进行排序
                    if (bottomIntersectLine.Count >= 2)
                    {
                        // Example: bottom distances 100 and 320 give minDist 100. Since 320 is not
                        // below 300, only the line at 100 remains.
                        bottomIntersectLine = bottomIntersectLine.OrderBy(a => bottomInterPointToNearbyLineDist[a]).ToList();
                        double minDist = bottomInterPointToNearbyLineDist[bottomIntersectLine.First()];
                        bottomIntersectLine = bottomIntersectLine.FindAll(a => bottomInterPointToNearbyLineDist[a] < minDist + 200);
                    }
                    if (isCheck)
                    {
                        foreach (XZObject sub in bottomIntersectLine)
                        {
                            ApplicationLogHelper.Info("After vec dist prior intersectLine handle = " + sub.handle);
                        }
                    }
                    //挑选与标注点反向延长线最近的一条直线
                    XZObject intersectLine = null;
                    if (bottomIntersectLine.Count >= 2)
                    {
                        //把对象按到标注点的反向延长线直线排序
                        Dictionary<XZObject, double> nearbyLineProjectLengthDic = new Dictionary<XZObject, double>();
                        foreach (XZObject subObject in bottomIntersectLine)
                        {
                            double projectLength = 0;
                            List<XZPoint> inter_ps = new List<XZPoint>();
                            List<XZPoint> result_ps = new List<XZPoint>();
                            XZLine checkLine = null;
                            if (subObject.Type == XZ_ECadItem.Line)
                            {
                                checkLine = (XZLine)subObject;
                            }
                            else if (subObject.Type == XZ_ECadItem.Wall)
                            {
                                checkLine = new XZLine(subObject.MinPoint, subObject.MaxPoint);
                            }
                            ConSet.isDisjointLineProjectionRepeatXZ(checkLine, labelBottomLine, ref inter_ps, result_ps);
                            if (result_ps.Count == 4)
                            {
                                result_ps = result_ps.FindAll(a => ConSet.IsPtInLineNewXZ(a, checkLine.MinPoint, checkLine.MaxPoint, Fabric.RepeatPointMaxDistance));
                                if (result_ps.Count == 2)
                                {
                                    projectLength = result_ps[0].DistanceTo(result_ps[1]);
                                }
                            }
                            if (!nearbyLineProjectLengthDic.ContainsKey(subObject))
                            {
                                nearbyLineProjectLengthDic.Add(subObject, projectLength);
                            }
                            else if (isCheck)
                            {
                                ApplicationLogHelper.Info("××××××××××××nearbyLineProjectLengthDic.ContainsKey(subObject)");
                            }
                        }
                        nearbyLineProjectLengthDic = nearbyLineProjectLengthDic.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                        // As on the top side, Last() after the ascending sort is the candidate
                        // with the longest projection.
                        intersectLine = nearbyLineProjectLengthDic.Last().Key;
                    }
                    else
                    {
                        intersectLine = bottomIntersectLine.First();
                    }
                    // The bottom winner is resolved to its owner and recorded with its signed
                    // distance in toBottomObjectDist.
                    XZAppObject appObject = elementToObjectDic[intersectLine];
                    double intersectDist = bottomInterPointToNearbyLineDist[intersectLine];
                    commonMark.toBottomObjectDist.Add(appObject, intersectDist);
                    if (appObject is XZAppWall || appObject is XZAppPillar)
                    {
                        findBottomWallOrPillar = true;
                    }
                    if (isCheck)
                    {
                        ApplicationLogHelper.Info("After projection length prior selectElement handle = " + intersectLine.handle + ", bottomFoundWallOrPillar = " + findBottomWallOrPillar);
                    }
                    if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                    {
                        // Bottom-side debug segments were also stored in topToCheckLineDic, so
                        // this lookup works for either side.
                        XZObject mark2IntersectPointLine = topToCheckLineDic[intersectLine];
                        if (subObjectToCheckLineListDic.ContainsKey(appObject))
                        {
                            subObjectToCheckLineListDic[appObject].Add(mark2IntersectPointLine);
                        }
                        else
                        {
                            List<XZObject> checkLineList = new List<XZObject>();
                            checkLineList.Add(mark2IntersectPointLine);
                            subObjectToCheckLineListDic.Add(appObject, checkLineList);
                        }
                    }
                }
                // When each side holds exactly one object and both share a handle, the mark would
                // be tied to the same object twice. The branches below clear one of the two sides.
                if (commonMark.toTopObjectDist.Count == 1 && commonMark.toBottomObjectDist.Count == 1 && commonMark.toTopObjectDist.First().Key.handle == commonMark.toBottomObjectDist.First().Key.handle)
                {
                    if (isCheck)
                    {
                        ApplicationLogHelper.Info("Mark distribute to same object handle = " + commonMark.toTopObjectDist.First().Key.handle);
                    }
                    // When both hits lie outside the box, the nearer side is kept. Example: top
                    // 300 and bottom 120 clears the top. On equal distances the bottom is cleared.
                    if (commonMark.toTopObjectDist.First().Value > 0 && commonMark.toBottomObjectDist.First().Value > 0)
                    {
                        if (commonMark.toTopObjectDist.First().Value > commonMark.toBottomObjectDist.First().Value)
                        {
                            commonMark.toTopObjectDist.Clear();
                        }
                        else
                        {
                            commonMark.toBottomObjectDist.Clear();
                        }
                    }
                    else if (commonMark.toTopObjectDist.First().Value <= 0 && commonMark.toBottomObjectDist.First().Value > 0)
                    {
                        // If the top distance is zero or negative and the bottom is positive, the
                        // top side is cleared and the bottom side kept.
                        commonMark.toTopObjectDist.Clear();
                    }
                    else if (commonMark.toTopObjectDist.First().Value > 0 && commonMark.toBottomObjectDist.First().Value <= 0)
                    {
                        // In the mirror case the positive top side is kept and the bottom side is
                        // cleared.
                        commonMark.toBottomObjectDist.Clear();
                    }
                    else if (commonMark.toTopObjectDist.First().Value <= 0 && commonMark.toBottomObjectDist.First().Value <= 0)
                    {
                        // When both distances are zero or negative, the side with the larger
                        // absolute distance is cleared. Example: top -30 and bottom -80 clears the
                        // bottom. Equal magnitudes also clear the bottom.
                        if (Math.Abs(commonMark.toTopObjectDist.First().Value) > Math.Abs(commonMark.toBottomObjectDist.First().Value))
                        {
                            commonMark.toTopObjectDist.Clear();
                        }
                        else
                        {
                            commonMark.toBottomObjectDist.Clear();
                        }
                    }
                    // A cleared side can no longer count as a pillar or wall side, so its flag is
                    // reset before the redirection step reads it.
                    if (commonMark.toTopObjectDist.Count == 0)
                    {
                        if (findTopWallOrPillar)
                        {
                            findTopWallOrPillar = false;
                        }
                        if (isCheck)
                        {
                            ApplicationLogHelper.Info("Remove top object");
                        }
                    }
                    else if (commonMark.toBottomObjectDist.Count == 0)
                    {
                        if (findBottomWallOrPillar)
                        {
                            findBottomWallOrPillar = false;
                        }
                        if (isCheck)
                        {
                            ApplicationLogHelper.Info("Remove bottom object");
                        }
                    }
                }
                //处理 点柱 墙 到交叉口 交线此过程破坏了标注与构建的关系
                bool topCheckPillarOrWall = false;
                // checkPillarOrWall holds the pillar or wall to redirect, and topCheckPillarOrWall
                // records which side it sits on. When neither side has one, both stay unset and
                // the redirection step is skipped.
                XZAppObject checkPillarOrWall = null;
                // If only one side has a pillar or wall, that side is chosen and the other side's
                // entry is left untouched.
                if (findTopWallOrPillar && !findBottomWallOrPillar)
                {
                    topCheckPillarOrWall = true;
                    checkPillarOrWall = commonMark.toTopObjectDist.First().Key;
                }
                else if (!findTopWallOrPillar && findBottomWallOrPillar)
                {
                    checkPillarOrWall = commonMark.toBottomObjectDist.First().Key;
                }
                else if (findTopWallOrPillar && findBottomWallOrPillar)
                {
                    // If both sides have one, the smaller signed distance wins and the other side
                    // is cleared. Example: top -20 and bottom 40 keeps the top. On equal values
                    // the bottom is kept and the top is cleared.
                    if (commonMark.toTopObjectDist.First().Value < commonMark.toBottomObjectDist.First().Value)
                    {
                        topCheckPillarOrWall = true;
                        checkPillarOrWall = commonMark.toTopObjectDist.First().Key;
                        commonMark.toBottomObjectDist.Clear();                       
                    }
                    else
                    {
                        checkPillarOrWall = commonMark.toBottomObjectDist.First().Key;
                        commonMark.toTopObjectDist.Clear();
                    }
                }
                if (isCheck)
                {
                    if (checkPillarOrWall == null)
                    {
                        ApplicationLogHelper.Info("checkPillarOrWall == null");
                    }
                }
                //处理 点柱 墙 到交叉口
                if (checkPillarOrWall != null)
                {
                    if (isCheck)
                    {
                        if (topCheckPillarOrWall)
                        {
                            ApplicationLogHelper.Info("Check pillar or wall on top");
                        }
                        else 
                        {
                            ApplicationLogHelper.Info("Check pillar or wall on bottom");
                        }
                    }
                    // Only crossings with exactly two beams are candidates for the redirection.
                    List<XZ_BeamCross> crossLIst = allCrossList.FindAll(a => a.BeamList.Count == 2);
                    // markLineElement is the box edge on the chosen side: Points[1]–Points[2] for
                    // the top and Points[0]–Points[3] for the bottom. Its two ends are the points
                    // measured against each crossing.
                    XZObject markLineElement = new XZObject();
                    XZPoint leftPoint = null;
                    XZPoint rightPoint = null;
                    if (topCheckPillarOrWall)
                    {
                        leftPoint = textGroup.SemanticsObj.Points[1];
                        rightPoint = textGroup.SemanticsObj.Points[2];
                        markLineElement.MinPoint = leftPoint;
                        markLineElement.MaxPoint = rightPoint;
                    }
                    else 
                    {
                        leftPoint = textGroup.SemanticsObj.Points[0];
                        rightPoint = textGroup.SemanticsObj.Points[3];
                        markLineElement.MinPoint = leftPoint;
                        markLineElement.MaxPoint = rightPoint;
                    }
                    // Each accepted crossing maps to the distance from the nearer end of the mark
                    // edge to that crossing's top line.
                    Dictionary<XZ_BeamCross, double> findCrossLeftPointToCrossBottomLineDist = new Dictionary<XZ_BeamCross, double>();

                    foreach (XZ_BeamCross subCross in crossLIst)
                    {
                        XZLine crossTopLine = new XZLine(subCross.TopMinPoint, subCross.TopMaxPoint);
                        if (isCheck)
                        {
                            ApplicationLogHelper.Info("Check subCross.BeamList.First().handle = " + subCross.BeamList.First().handle);
                        }
                        // A crossing whose top edge is not within 0.175 of parallel to the mark
                        // edge (angle near 0 or π) is skipped, using the same test as the
                        // candidate filter above.
                        double angle = ConSet.TwoLineAngleXZNew(crossTopLine.MinPoint, crossTopLine.MaxPoint, markLineElement.MinPoint, markLineElement.MaxPoint);
                        angle = ConSet.TransferAngle(angle);
                        if (angle < 0.175 || Math.Abs(angle - Math.PI) < 0.175)
                        {
                            //角度ok
                        }
                        else
                        {
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("×××××××××Don't matched the angle and remove it, Math.Abs(angle) = " + Math.Abs(angle));
                            }
                            continue;
                        }
                        double leftPointToCrossTopLineDist = ConSet.GetNearestDistance(leftPoint, crossTopLine.MinPoint, crossTopLine.MaxPoint);
                        double rightPointToCrossTopLineDist = ConSet.GetNearestDistance(rightPoint, crossTopLine.MinPoint, crossTopLine.MaxPoint);
                        // The left end is used when it is strictly nearer and under 500. Otherwise
                        // the right end is used if it is under 500. Example: left 80 and right 900
                        // records 80; left 600 and right 300 records 300; left 700 and right 650
                        // records nothing.
                        if (leftPointToCrossTopLineDist < rightPointToCrossTopLineDist && leftPointToCrossTopLineDist < 500)
                        {
                            findCrossLeftPointToCrossBottomLineDist.Add(subCross, leftPointToCrossTopLineDist);
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("Add cross to left and subCross.BeamList.First().handle = " + subCross.BeamList.First().handle);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                            {
                                // In debug mode a segment from the measured edge end to the edge
                                // midpoint is filed under the crossing for the final drawing.
                                XZPoint subCrossCenterPoint = new XZPoint((markLineElement.MinPoint.x + markLineElement.MaxPoint.x) / 2, (markLineElement.MinPoint.y + markLineElement.MaxPoint.y) / 2);
                                XZLine center2Mark = new XZLine(leftPoint, subCrossCenterPoint);
                                if (subObjectToCheckLineListDic.ContainsKey(subCross))
                                {
                                    subObjectToCheckLineListDic[subCross].Add(center2Mark);
                                }
                                else
                                {
                                    List<XZObject> checkLineList = new List<XZObject>();
                                    checkLineList.Add(center2Mark);
                                    subObjectToCheckLineListDic.Add(subCross, checkLineList);
                                }
                            }
                        }
                        else if (rightPointToCrossTopLineDist < 500)
                        {
                            findCrossLeftPointToCrossBottomLineDist.Add(subCross, rightPointToCrossTopLineDist);
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("Add cross to right and subCross.BeamList.First().handle = " + subCross.BeamList.First().handle);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                            {
                                XZPoint subCrossCenterPoint = new XZPoint((markLineElement.MinPoint.x + markLineElement.MaxPoint.x) / 2, (markLineElement.MinPoint.y + markLineElement.MaxPoint.y) / 2);
                                XZLine center2Mark = new XZLine(rightPoint, subCrossCenterPoint);
                                if (subObjectToCheckLineListDic.ContainsKey(subCross))
                                {
                                    subObjectToCheckLineListDic[subCross].Add(center2Mark);
                                }
                                else
                                {
                                    List<XZObject> checkLineList = new List<XZObject>();
                                    checkLineList.Add(center2Mark);
                                    subObjectToCheckLineListDic.Add(subCross, checkLineList);
                                }
                            }
                        }
                        else
                        {
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("×××××××××Don't matched the dist and rightPointToCrossBottomLineDist = " + rightPointToCrossTopLineDist);
                            }
                        }
                    }
                    //找线
                    if (findCrossLeftPointToCrossBottomLineDist.Count >= 1)
                    {
                        // The crossing with the smallest recorded distance replaces the pillar or
                        // wall on the chosen side. The side is cleared first so that it ends up
                        // holding only the crossing. Unlike the earlier entries, this stored
                        // distance is never negative.
                        findCrossLeftPointToCrossBottomLineDist = findCrossLeftPointToCrossBottomLineDist.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                        KeyValuePair<XZ_BeamCross, double> findCross = findCrossLeftPointToCrossBottomLineDist.First();
                        if (topCheckPillarOrWall)
                        {
                            commonMark.toTopObjectDist.Clear();
                            commonMark.toTopObjectDist.Add(findCross.Key, findCross.Value);
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ Add cross to Mark top and subCross.BeamList.First().handle = " + findCross.Key.BeamList.First().handle);
                            }
                        }
                        else
                        {
                            commonMark.toBottomObjectDist.Clear();
                            commonMark.toBottomObjectDist.Add(findCross.Key, findCross.Value);
                            if (isCheck)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ Add cross to Mark bottom and subCross.BeamList.First().handle = " + findCross.Key.BeamList.First().handle);
                            }
                        }
                    }
                    else 
                    {
                        if (isCheck)
                        {
                            ApplicationLogHelper.Info("×××××××××Don't found pillar or wall connect cross match the rule");
                        }
                        //按规则没有找到按点柱 墙挑对象 则把之前的点柱墙直接清除
                        if (topCheckPillarOrWall)
                        {
                            commonMark.toTopObjectDist.Clear();
                        }
                        else 
                        {
                            commonMark.toBottomObjectDist.Clear();
                        }
                    }
                }

                //绘制
                if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
                {
                    // In debug mode, each side left with exactly one object is drawn: the mark box
                    // in colour 7, its debug segments labelled with the distance in colour 5, and
                    // the object itself. A pillar or wall outline is drawn in colour 5 and a
                    // crossing's top and bottom edges in colour 2.
                    if (commonMark.toTopObjectDist.Count == 1)
                    {
                        XZAppObject appObject = commonMark.toTopObjectDist.First().Key;
                        double intserctDist = commonMark.toTopObjectDist.First().Value;
                        List<XZObject> checkLineList = subObjectToCheckLineListDic[appObject];
                        Fabric.axMxDrawX1.DrawCADColorIndex = 7;
                        ConSet.DrawPLArea(commonMark.SemanticsObj.Points, true);
                        Fabric.axMxDrawX1.DrawCADColorIndex = 5;
                        foreach (XZObject sub in checkLineList)
                        {
                            ConSet.DrawLineDebug(sub.MinPoint, sub.MaxPoint, null, intserctDist.ToString());
                        }
                        if (appObject is XZAppPillar || appObject is XZAppWall)
                        {
                            Fabric.axMxDrawX1.DrawCADColorIndex = 5;
                            ConSet.DrawPLArea(appObject.Points, true);
                        }
                        else if (appObject is XZ_BeamCross)
                        {
                            Fabric.axMxDrawX1.DrawCADColorIndex = 2;
                            XZ_BeamCross beamCross = (XZ_BeamCross)appObject;
                            ConSet.DrawLineDebug(beamCross.TopMinPoint, beamCross.TopMaxPoint, null);
                            ConSet.DrawLineDebug(beamCross.BottomMinPoint, beamCross.BottomMaxPoint, null);
                        }
                    }
                    if (commonMark.toBottomObjectDist.Count == 1)
                    {
                        XZAppObject appObject = commonMark.toBottomObjectDist.First().Key;
                        double intserctDist = commonMark.toBottomObjectDist.First().Value;
                        List<XZObject> checkLineList = subObjectToCheckLineListDic[appObject];
                        Fabric.axMxDrawX1.DrawCADColorIndex = 7;
                        ConSet.DrawPLArea(commonMark.SemanticsObj.Points, true);
                        Fabric.axMxDrawX1.DrawCADColorIndex = 5;
                        foreach (XZObject sub in checkLineList)
                        {
                            ConSet.DrawLineDebug(sub.MinPoint, sub.MaxPoint, null, intserctDist.ToString());
                        }
                        if (appObject is XZAppPillar || appObject is XZAppWall)
                        {
                            Fabric.axMxDrawX1.DrawCADColorIndex = 5;
                            ConSet.DrawPLArea(appObject.Points, true);
                        }
                        else if (appObject is XZ_BeamCross)
                        {
                            Fabric.axMxDrawX1.DrawCADColorIndex = 2;
                            XZ_BeamCross beamCross = (XZ_BeamCross)appObject;
                            ConSet.DrawLineDebug(beamCross.TopMinPoint, beamCross.TopMaxPoint, null);
                            ConSet.DrawLineDebug(beamCross.BottomMinPoint, beamCross.BottomMaxPoint, null);
                        }

                    }
                }
            }
            // After every mark has been processed, the accumulated debug drawing is saved once as
            // a DWG file.
            if (Fabric.DebugStatus && Fabric.functionBuildBookCommonMarkNearbyRelationOpenDebug)
            {
                Fabric.axMxDrawX1.SaveDwgFile("e:/调试计算书原位标注与周边对象关系图.dwg");
            }
            if(Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info("......................Leave BuildBookCommonMarkNearbyRelation......................");
            }
        }
    }
}
