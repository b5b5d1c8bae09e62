/*
 * Links each in-place annotation (a common-mark text rectangle with no leader lines) to the
 * drawing object just above or below it. BuildCommonMarkNearbyRelation first pools the lines of
 * the pillars, walls and beam spans held in the class's lists. A dictionary leads each pooled line
 * back to its owning object, and every span is appended to allCrossList. For each mark it gathers
 * parallel lines in a padded box around the text and measures a signed distance to each. It then
 * adds at most one object per side to toTopObjectDist and toBottomObjectDist. When the chosen
 * object is a pillar or wall, that side is swapped for a nearby span that
 * CheckPillarOrWallBuildCrossMayExist accepts, or emptied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.AppEntity;
using GalriVia.Common.AppEntity.Structure;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;
using GalriVia.EngineModel;
using System.Security;
using AxMxDrawXLib;
using Newtonsoft.Json.Linq;

namespace GalriVia.Service
{
    /// <summary>
    /// 图纸中原位标注与梁、板、墙等建立关系
    /// 原位标注要建立关系，因为我们的标注必须要用标注的信息，我们如果建立了文字与对象的关系，那么可以利用对象动态获取种类，不用再进行判断了，已知标注就是梁的那么只要标注中获取信息就行
    /// </summary>
    public partial class StructureRelation
    {
        /// <summary>
        /// 图纸中原位标注构件建立前方图元的关系
        /// </summary>
        private void BuildCommonMarkNearbyRelation()
        {
            //debug start
            if (Fabric.DebugStatus)
            {
                // The work runs in dependent stages: pool pillar and wall lines with an owner
                // lookup, register span edge lines and allCrossList, resolve each mark's top and
                // bottom neighbours, then replace pillar or wall neighbours with spans. The
                // per-mark stage needs the lookup complete, because every chosen line is resolved
                // through elementToObjectDic with the indexer, which throws KeyNotFoundException
                // for a key it does not hold.
                ApplicationLogHelper.Info("......................Enter BuildCommonMarkNearbyRelation......................");
            }
            //debug end
            //构建周边可能构成构建关系字典 --> key PillarTopLine or wallLine and value XZAppPillar or XZAppWall
            Dictionary<XZObject, XZAppObject> elementToObjectDic = new Dictionary<XZObject, XZAppObject>();
            // allSubElementList is the search pool given to GetRECIntersectObject for every mark
            // and receives every line, even a repeated one. elementToObjectDic keeps only the
            // first owner seen for a line, so a pooled line can resolve to a different object than
            // the one it was added for.
            List<XZObject> allSubElementList = new List<XZObject>();//后面检索会舍弃一部分对象将舍弃对象去掉
            // Pillars are processed before walls, so a line object shared by a pillar and a wall
            // resolves to the pillar in elementToObjectDic.
            foreach (XZAppPillar item in pillarList)
            {
                allSubElementList.AddRange(item.LineList);
                foreach (XZObject temp in item.LineList)
                {
                    // First registration wins: a later owner of the same key is never stored, only
                    // logged in debug mode, so Add is never called with a key already present.
                    if (!elementToObjectDic.ContainsKey(temp))
                    {
                        elementToObjectDic.Add(temp, item);
                    }
                    else
                    {
                        if (Fabric.DebugStatus)
                        {
                            XZAppPillar usedPillar = (XZAppPillar)elementToObjectDic[temp];
                            ApplicationLogHelper.Info("The pillarElement handle = " + temp.handle + ", the usedPillar handle = " + usedPillar.handle + " and current pillar handle = " + item.handle);
                        }
                    }
                }
            }
            // Walls follow the same first-owner rule, registered after all pillars.
            foreach (XZAppWall item in wallList)
            {
                allSubElementList.AddRange(item.LineList);
                foreach (XZObject temp in item.LineList)
                {
                    if (!elementToObjectDic.ContainsKey(temp))
                    {
                        elementToObjectDic.Add(temp, item);
                    }
                    else
                    {
                        if (Fabric.DebugStatus)
                        {
                            XZAppWall usedWall = (XZAppWall)elementToObjectDic[temp];
                            ApplicationLogHelper.Info("The wallElement handle = " + temp.handle + ", the usedWall handle = " + usedWall.handle + " and current wall handle = " + item.handle);
                        }

                    }
                }
            }
            // Handles of the span edge lines built below; read only by the debug drawing, which
            // paints them in a different colour from pillar and wall lines.
            List<string> topBottomCrossList = new List<string>();
            // Each span (XZ_BeamCross) of each beam row contributes two edge lines to the pool, so
            // a mark can be matched to a span by geometry even though the span itself is not a
            // line.
            foreach (XZ_BeamRow item in allRowBeamList)
            {
                foreach (XZ_BeamCross cross in item.CrossList)
                {
                    //debug start
                    if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                    {
                        // Debug only: logs the first beam handle of any span that has a beam whose
                        // outline contains the origin.
                        XZPoint checkPoint = new XZPoint(0, 0);
                        if (cross.BeamList.Find(a => ConSet.IsPointInPolyLine(checkPoint.x, checkPoint.y, a.Points)) != null)
                        {
                            ApplicationLogHelper.Info("***************cross.BeamList.First().handle = " + cross.BeamList.First().handle);
                        }
                    }
                    //debug end
                    XZLine toptLine = new XZLine(cross.TopMinPoint, cross.TopMaxPoint);
                    // The top and bottom lines are new XZLine objects built from the span's stored
                    // end points. These instances are what go into the pool and the lookup, so a
                    // later match on either of them resolves to this span.
                    XZLine bottomLine = new XZLine(cross.BottomMinPoint, cross.BottomMaxPoint);
                    topBottomCrossList.Add(toptLine.handle);
                    topBottomCrossList.Add(bottomLine.handle);
                    allSubElementList.Add(toptLine);
                    allSubElementList.Add(bottomLine);
                    if (!elementToObjectDic.ContainsKey(toptLine))
                    {
                        elementToObjectDic.Add(toptLine, cross);
                    }
                    else
                    {
                        if (Fabric.DebugStatus)
                        {
                            XZ_BeamCross usedCross = (XZ_BeamCross)elementToObjectDic[toptLine];
                            ApplicationLogHelper.Info("The topObject handle = " + toptLine.handle + ", the usedCross handle = " + usedCross.handle + "and current cross handle = " + cross.handle);
                        }
                    }
                    if (!elementToObjectDic.ContainsKey(bottomLine))
                    {
                        elementToObjectDic.Add(bottomLine, cross);
                    }
                    else
                    {
                        if (Fabric.DebugStatus)
                        {
                            XZ_BeamCross usedCross = (XZ_BeamCross)elementToObjectDic[bottomLine];
                            ApplicationLogHelper.Info("The bottomObject handle = " + bottomLine.handle + ", the usedCross handle = " + usedCross.handle + "and current cross handle = " + cross.handle);
                        }
                    }
                    // allCrossList is a field; each span is appended as it is visited here and the
                    // list is searched later for spans attached to a pillar or wall.
                    allCrossList.Add(cross);
                }
            }
            //debug start
            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
            {
                // Debug only: pick the drawing control for the current node, grey out the drawing,
                // repaint the pool with span edges in colour index 2 and pillar or wall lines in
                // 5, then save it.
                AxMxDrawX ax = Fabric.axMxDrawX1;
                if (Fabric.CurNode == XZ_ENodes.BeamCross)
                {
                    ax = Fabric.axMxDrawXBeam;
                }
                ConSet.DebugMakeAllElementColorGray(ax);
                foreach (var line in allSubElementList)
                {
                    if (topBottomCrossList.Contains(line.handle))
                    {
                        ax.DrawCADColorIndex = 2;
                    }
                    else
                    {
                        ax.DrawCADColorIndex = 5;
                    }
                    ConSet.DrawLineDebug(line.MinPoint, line.MaxPoint, ax, line.handle);
                }
                ax.SaveDwgFile("e:/调试显示应用对象图元图.dwg");
            }
            // Debug only: grey the drawing again so that the per-mark results drawn later stand
            // out against a uniform background.
            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
            {
                AxMxDrawX ax = Fabric.axMxDrawX1;
                if (Fabric.CurNode == XZ_ENodes.BeamCross)
                {
                    ax = Fabric.axMxDrawXBeam;
                }
                ConSet.DebugMakeAllElementColorGray(ax);
            }
            //debug end
            //后面需要用到temp中的方向信息，原位标注方向设置（考虑非正交情况）
            foreach (XZAppTextGroup subTextGroup in allTextGroupList.FindAll(a => a is XZAppCommonMark && a.MarkLineList.Count == 0))
            {
                // Only XZAppCommonMark groups with an empty MarkLineList are resolved here. The
                // text rectangle is read from SemanticsObj.Points, which must hold at least four
                // corners. The code indexes them so that 0 and 3 form the bottom edge, 1 and 2 the
                // top edge, 0–1 the left side and 2–3 the right side.
                bool checkInformation = false;
                //debug start
                if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionBuildCommonMarkNearbyRelationCheckPoint.x, Fabric.functionBuildCommonMarkNearbyRelationCheckPoint.y, subTextGroup.SemanticsObj.Points, 10))
                {
                    ApplicationLogHelper.Info("****************************Check subTextGroup handle = " + subTextGroup.SemanticsObj.handle);
                    // checkInformation turns on detailed per-mark logging only for the mark whose
                    // rectangle contains the configured check point, within a tolerance of 10.
                    checkInformation = true;
                }
                //debug end
                XZAppCommonMark subCommonMark = (XZAppCommonMark)subTextGroup;
                // Midpoints of the top and bottom edges. Example: corners (0,0), (0,300),
                // (1000,300), (1000,0) give a top midpoint of (500,300) and a bottom midpoint of
                // (500,0).
                XZPoint textMiddleTopPoint = new XZPoint((subCommonMark.SemanticsObj.Points[1].x + subCommonMark.SemanticsObj.Points[2].x) / 2, (subCommonMark.SemanticsObj.Points[1].y + subCommonMark.SemanticsObj.Points[2].y) / 2);
                XZPoint textMiddleBottomPoint = new XZPoint((subCommonMark.SemanticsObj.Points[0].x + subCommonMark.SemanticsObj.Points[3].x) / 2, (subCommonMark.SemanticsObj.Points[0].y + subCommonMark.SemanticsObj.Points[3].y) / 2);
                XZLine leftTextLine = new XZLine(subCommonMark.SemanticsObj.Points[0], subCommonMark.SemanticsObj.Points[1]);
                // The left side, right side and mid line are each passed to LongerLineXZ with 1500
                // for both ends. This lets them reach lines lying well above and below the text;
                // their intersections decide which side a nearby line is on.
                leftTextLine = ConSet.LongerLineXZ(leftTextLine, 1500, 1500);
                XZLine rightTextLine = new XZLine(subCommonMark.SemanticsObj.Points[2], subCommonMark.SemanticsObj.Points[3]);
                rightTextLine = ConSet.LongerLineXZ(rightTextLine, 1500, 1500);
                XZLine textMidLine = new XZLine(textMiddleTopPoint, textMiddleBottomPoint);
                // The mid line joins the two midpoints and so crosses the text from top to bottom;
                // it is the first line tried for intersections.
                textMidLine = ConSet.LongerLineXZ(textMidLine, 1500, 1500);
                // The top edge keeps its true length and serves only as the direction reference in
                // the parallel test below.
                XZLine topBottomTextLine = new XZLine(subCommonMark.SemanticsObj.Points[1], subCommonMark.SemanticsObj.Points[2]);
                List<XZObject> nearbyLineList = new List<XZObject>();
                //原位标注矩形是变化的方向根据原位标注的方向变化
                List<XZPoint> allMarkPointTempList = new List<XZPoint>();
                // The search box is the axis-aligned bounds of the four end points of the
                // lengthened left and right sides, padded by 100 on every side, so it also covers
                // a rotated mark. Example: end points with x in {0, 1000} and y in {-1500, 1800}
                // give corners (-100,-1600) and (1100,1900).
                allMarkPointTempList.Add(leftTextLine.MinPoint);
                allMarkPointTempList.Add(leftTextLine.MaxPoint);
                allMarkPointTempList.Add(rightTextLine.MinPoint);
                allMarkPointTempList.Add(rightTextLine.MaxPoint);
                allMarkPointTempList = allMarkPointTempList.OrderBy(a => a.x).ToList();
                XZPoint leftX = new XZPoint();
                XZPoint rightX = new XZPoint();
                leftX.x = allMarkPointTempList.First().x - 100;
                rightX.x = allMarkPointTempList.Last().x + 100;
                allMarkPointTempList = allMarkPointTempList.OrderBy(a => a.y).ToList();
                leftX.y = allMarkPointTempList.First().y - 100;
                rightX.y = allMarkPointTempList.Last().y + 100;
                // GetRECIntersectObject fills nearbyLineList with pool lines related to that box.
                // These are only candidates, filtered next by angle and then by intersection.
                ConSet.GetRECIntersectObject(leftX, rightX, allSubElementList, ref nearbyLineList);
                // Candidates are split by side. The dictionaries hold the signed distance from
                // each line's intersection point to the mark, keyed by line.
                List<XZObject> topIntersectLineList = new List<XZObject>();
                List<XZObject> bottomIntersectLineList = new List<XZObject>();
                Dictionary<XZObject, double> topInterPointToNearbyLineDist = new Dictionary<XZObject, double>();
                Dictionary<XZObject, double> bottomInterPointToNearbyLineDist = new Dictionary<XZObject, double>();
                //debug start
                Dictionary<XZObject, XZObject> debugJustForMakeTextToNearbyObjectLineDrawForCheck = new Dictionary<XZObject, XZObject>();
                // Debug only: the connector line from each candidate to the mark, and those
                // connectors grouped by the object finally chosen, used for the coloured debug
                // output.
                Dictionary<XZAppObject, List<XZObject>> debugJustForMakeColorLineDic = new Dictionary<XZAppObject, List<XZObject>>();
                //debug end
                foreach (XZObject subLine in nearbyLineList)
                {
                    //debug start
                    if (checkInformation)
                    {
                        ApplicationLogHelper.Info("subLinee handle = " + subLine.handle);
                    }
                    //debug end
                    //错误记录判断直线不用规范化端点方向，会影响两线之间的夹角结果
                    double angle = ConSet.TwoLineAngleXZNew(topBottomTextLine.MinPoint, topBottomTextLine.MaxPoint, subLine.MinPoint, subLine.MaxPoint);
                    angle = ConSet.TransferAngle(angle);//为计算相交距离方便规范
                    // A candidate survives only when its normalised angle to the top edge is below
                    // 0.175 radians or within 0.175 of π. That means it runs along the text in
                    // either direction; lines crossing the text at a larger angle are not
                    // considered.
                    if (angle >= 0.175 && Math.Abs(angle - Math.PI) >= 0.175)//非平行的情况都返回
                    {
                        //debug start
                        if (checkInformation)
                        {
                            ApplicationLogHelper.Info("×××××××××Nearby subLine don't matched the angle and remove it, Math.Abs(angle) = " + Math.Abs(angle));
                        }
                        //debug end
                        continue;//舍弃角度不平行的对象
                    }
                    bool cutLineSucceed = false;
                    bool onMarkTopMiddle = false;
                    double intersectDist = 0;
                    XZPoint temIntersectPoint = new XZPoint();
                    // Intersection is tried with the lengthened mid line first, then the left
                    // side, then the right side. The first that succeeds decides the side and the
                    // distance; a line meeting none of them is dropped. The side lines act as
                    // fallbacks for a line that misses the mid line.
                    if (ConSet.GetIntersection(textMidLine.MinPoint, textMidLine.MaxPoint, subLine.MinPoint, subLine.MaxPoint, ref temIntersectPoint))
                    {
                        cutLineSucceed = true;
                        // The intersection belongs to the top side when it is strictly nearer the
                        // top midpoint than the bottom one; a tie goes to the bottom.
                        if (temIntersectPoint.DistanceTo(textMiddleTopPoint) < temIntersectPoint.DistanceTo(textMiddleBottomPoint))
                        {
                            // Distances are signed: negative when the intersection lies inside the
                            // text rectangle, positive outside. Example with the rectangle above:
                            // a parallel line at y = 450 meets the mid line at (500,450), 150 from
                            // the top midpoint and outside, giving +150 on the top side. A line at
                            // y = 250 meets it at (500,250), inside, giving -50.
                            if (ConSet.IsPointInPolyLine(temIntersectPoint.x, temIntersectPoint.y, subCommonMark.SemanticsObj.Points))
                            {
                                intersectDist = -(temIntersectPoint.DistanceTo(textMiddleTopPoint));
                            }
                            else
                            {
                                intersectDist = temIntersectPoint.DistanceTo(textMiddleTopPoint);
                            }
                            onMarkTopMiddle = true;
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("It on text mid top and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine debugLine = new XZLine(temIntersectPoint, textMiddleTopPoint);
                                debugJustForMakeTextToNearbyObjectLineDrawForCheck.Add(subLine, debugLine);
                            }
                            //debug end
                        }
                        else
                        {
                            if (ConSet.IsPointInPolyLine(temIntersectPoint.x, temIntersectPoint.y, subCommonMark.SemanticsObj.Points))
                            {
                                intersectDist = -(temIntersectPoint.DistanceTo(textMiddleBottomPoint));
                            }
                            else
                            {
                                intersectDist = temIntersectPoint.DistanceTo(textMiddleBottomPoint);
                            }
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("It on text mid bottom and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine debugLine = new XZLine(temIntersectPoint, textMiddleBottomPoint);
                                debugJustForMakeTextToNearbyObjectLineDrawForCheck.Add(subLine, debugLine);
                            }
                            //debug end
                        }
                    }
                    else if (ConSet.GetIntersection(leftTextLine.MinPoint, leftTextLine.MaxPoint, subLine.MinPoint, subLine.MaxPoint, ref temIntersectPoint))
                    {
                        cutLineSucceed = true;
                        // On the left side the corners stand in for the midpoints: Points[1] is
                        // the top end and Points[0] the bottom end. The same nearer-end and sign
                        // rules apply.
                        if (temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[1]) < temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[0]))
                        {
                            if (ConSet.IsPointInPolyLine(temIntersectPoint.x, temIntersectPoint.y, subCommonMark.SemanticsObj.Points))
                            {
                                intersectDist = -(temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[1]));
                            }
                            else
                            {
                                intersectDist = temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[1]);
                            }
                            onMarkTopMiddle = true;
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("It on text left top and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine debugLine = new XZLine(temIntersectPoint, subCommonMark.SemanticsObj.Points[1]);
                                debugJustForMakeTextToNearbyObjectLineDrawForCheck.Add(subLine, debugLine);
                            }
                            //debug end
                        }
                        else
                        {
                            if (ConSet.IsPointInPolyLine(temIntersectPoint.x, temIntersectPoint.y, subCommonMark.SemanticsObj.Points))
                            {
                                intersectDist = -(temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[0]));
                            }
                            else
                            {
                                intersectDist = temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[0]);
                            }
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("It on text left bottom and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine debugLine = new XZLine(temIntersectPoint, subCommonMark.SemanticsObj.Points[0]);
                                debugJustForMakeTextToNearbyObjectLineDrawForCheck.Add(subLine, debugLine);
                            }
                            //debug end

                        }
                    }
                    else if (ConSet.GetIntersection(rightTextLine.MinPoint, rightTextLine.MaxPoint, subLine.MinPoint, subLine.MaxPoint, ref temIntersectPoint))
                    {
                        cutLineSucceed = true;
                        // On the right side Points[2] is the top end and Points[3] the bottom end,
                        // with the same nearer-end and sign rules.
                        if (temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[2]) < temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[3]))
                        {
                            if (ConSet.IsPointInPolyLine(temIntersectPoint.x, temIntersectPoint.y, subCommonMark.SemanticsObj.Points))
                            {
                                intersectDist = -(temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[2]));
                            }
                            else
                            {
                                intersectDist = temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[2]);
                            }
                            onMarkTopMiddle = true;
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("It on text right top and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine debugLine = new XZLine(temIntersectPoint, subCommonMark.SemanticsObj.Points[2]);
                                debugJustForMakeTextToNearbyObjectLineDrawForCheck.Add(subLine, debugLine);
                            }
                            //debug end
                        }
                        else
                        {
                            if (ConSet.IsPointInPolyLine(temIntersectPoint.x, temIntersectPoint.y, subCommonMark.SemanticsObj.Points))
                            {
                                intersectDist = -(temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[3]));
                            }
                            else
                            {
                                intersectDist = temIntersectPoint.DistanceTo(subCommonMark.SemanticsObj.Points[3]);
                            }
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("It on text right bottom and intersectDist = " + intersectDist);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                            {
                                XZLine debugLine = new XZLine(temIntersectPoint, subCommonMark.SemanticsObj.Points[3]);
                                debugJustForMakeTextToNearbyObjectLineDrawForCheck.Add(subLine, debugLine);
                            }
                            //debug end
                        }
                    }
                    else
                    {
                        //debug start
                        if (checkInformation)
                        {
                            ApplicationLogHelper.Info("××××××××××××Don't intersect");
                        }
                        //debug end
                        continue;
                    }
                    if (cutLineSucceed)
                    {
                        // The onMarkTopMiddle value set by the matching branch routes the line to
                        // the top or the bottom list along with its signed distance.
                        if (onMarkTopMiddle)
                        {
                            topIntersectLineList.Add(subLine);
                            // A line appearing twice in nearbyLineList is listed twice but keeps
                            // the distance from its first occurrence.
                            if (!topInterPointToNearbyLineDist.ContainsKey(subLine))
                            {
                                topInterPointToNearbyLineDist.Add(subLine, intersectDist);
                            }
                            else
                            {
                                //debug start
                                if (checkInformation)
                                {
                                    ApplicationLogHelper.Info("××××××××××××topInterPointToNearbyLineDist.ContainsKey(subLine)");
                                }
                                //debug end
                            }
                        }
                        else
                        {
                            bottomIntersectLineList.Add(subLine);
                            if (!bottomInterPointToNearbyLineDist.ContainsKey(subLine))
                            {
                                bottomInterPointToNearbyLineDist.Add(subLine, intersectDist);
                            }
                            else
                            {
                                //debug start
                                if (checkInformation)
                                {
                                    ApplicationLogHelper.Info("××××××××××××bottomInterPointToNearbyLineDist.ContainsKey(subLine)");
                                }
                                //debug end
                            }
                        }
                    }
                }
                //投影在左右线查找最靠近的构件
                XZLine temLine = new XZLine(subCommonMark.SemanticsObj.Points[0], subCommonMark.SemanticsObj.Points[3]);
                // temLine, the bottom edge from Points[0] to Points[3], is the baseline onto which
                // candidates are projected when a side has several. The two flags record whether
                // each side's chosen owner is a pillar or wall.
                bool topFoundWallOrPillar = false;
                bool bottomFoundWallOrPillar = false;
                if (topIntersectLineList.Count >= 1)
                {
                    // If any top candidate has type Cross, all candidates of that type are
                    // removed. When two or more remain, only those whose signed distance is below
                    // the smallest plus RepeatPointMaxDistance are kept. This narrowing runs only
                    // when a Cross-typed candidate was present.
                    if (topIntersectLineList.Find(a => a.Type == XZ_ECadItem.Cross) != null)
                    {
                        topIntersectLineList = topIntersectLineList.FindAll(a => a.Type != XZ_ECadItem.Cross);
                        if (checkInformation)
                        {
                            foreach (var a in topIntersectLineList)
                            {
                                ApplicationLogHelper.Info("After cross prior intersectLine handle = " + a.handle);
                            }
                        }
                        if (topIntersectLineList.Count >= 2)
                        {
                            // Sorting by signed distance puts intersections inside the text
                            // (negative) ahead of any outside. Example: distances 40, 45 and 300
                            // with a tolerance of 10 give a limit of 50, keeping 40 and 45.
                            topIntersectLineList = topIntersectLineList.OrderBy(a => topInterPointToNearbyLineDist[a]).ToList();
                            double minDist = topInterPointToNearbyLineDist[topIntersectLineList.First()];
                            topIntersectLineList = topIntersectLineList.FindAll(a => topInterPointToNearbyLineDist[a] < minDist + Fabric.RepeatPointMaxDistance);
                        }
                        if (checkInformation)
                        {
                            foreach (var a in topIntersectLineList)
                            {
                                ApplicationLogHelper.Info("After vec dist prior intersectLine handle = " + a.handle);
                            }
                        }
                    }
                    XZObject selectElement = null;
                    // With two or more candidates left, each one's overlap length along the bottom
                    // edge is measured, and that overlap rather than distance decides the winner.
                    if (topIntersectLineList.Count >= 2)
                    {
                        Dictionary<XZObject, double> nearbyLineProjectLengthDic = new Dictionary<XZObject, double>();
                        foreach (var subObject in topIntersectLineList)
                        {
                            double projectLength = 0;
                            List<XZPoint> projectPointList = new List<XZPoint>();
                            List<XZPoint> disjointPointList = new List<XZPoint>();
                            XZLine checkLine = null; //避免两侧点超出线段导致投影距离增大，只截取线落在两点直接的投影
                            // Plain lines are used as they are, and wall candidates are reduced to
                            // the segment between their MinPoint and MaxPoint; only these two
                            // types get a segment here.
                            if (subObject.Type == XZ_ECadItem.Line)
                            {
                                checkLine = (XZLine)subObject;
                            }
                            else if (subObject.Type == XZ_ECadItem.Wall)
                            {
                                checkLine = new XZLine(subObject.MinPoint, subObject.MaxPoint);
                            }
                            ConSet.isDisjointLineProjectionRepeatXZ(checkLine, temLine, ref projectPointList, disjointPointList);
                            // An overlap is counted only when isDisjointLineProjectionRepeatXZ
                            // yields exactly four points and exactly two of them lie on the
                            // candidate within RepeatPointMaxDistance. The overlap is the distance
                            // between those two points; any other outcome leaves the length at 0.
                            if (disjointPointList.Count == 4)
                            {
                                disjointPointList = disjointPointList.FindAll(a => ConSet.IsPtInLineNewXZ(a, checkLine.MinPoint, checkLine.MaxPoint, Fabric.RepeatPointMaxDistance));//判断投影长度不超出线
                                if (disjointPointList.Count == 2)
                                {
                                    projectLength = disjointPointList[0].DistanceTo(disjointPointList[1]);
                                }
                            }
                            // A candidate listed twice keeps the overlap from its first
                            // occurrence.
                            if (!nearbyLineProjectLengthDic.ContainsKey(subObject))
                            {
                                nearbyLineProjectLengthDic.Add(subObject, projectLength);
                            }
                            else
                            {
                                //debug start
                                if (checkInformation)
                                {
                                    ApplicationLogHelper.Info("××××××××××××nearbyLineProjectLengthDic.ContainsKey(subObject)");
                                }
                                //debug end
                            }
                        }
                        // Sorting ascending and taking the last entry selects the largest overlap.
                        // A candidate with no measurable overlap keeps 0 and can win only when no
                        // other candidate overlaps more.
                        nearbyLineProjectLengthDic = nearbyLineProjectLengthDic.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                        selectElement = nearbyLineProjectLengthDic.Last().Key; //不能用最近距离首先可能存在虽然距离比较近但是投影不重叠的情况
                    }
                    else
                    {
                        // A single remaining candidate is taken directly without measuring
                        // overlap.
                        selectElement = topIntersectLineList.First();
                    }
                    // The chosen line is mapped back to its owning pillar, wall or span. That
                    // owner, with the line's signed distance, becomes the mark's top neighbour.
                    XZAppObject selectAppElement = elementToObjectDic[selectElement];
                    double topIntersectDist = topInterPointToNearbyLineDist[selectElement];
                    subCommonMark.toTopObjectDist.Add(selectAppElement, topIntersectDist);
                    // topFoundWallOrPillar records that the neighbour is a pillar or wall, which
                    // later triggers the search for a span attached to it.
                    if (selectAppElement is XZAppWall || selectAppElement is XZAppPillar)
                    {
                        topFoundWallOrPillar = true;
                    }
                    //debug start
                    if (checkInformation)
                    {
                        ApplicationLogHelper.Info("After projection length prior selectElement handle = " + selectElement.handle + ", topFoundWallOrPillar = " + topFoundWallOrPillar.ToString());
                    }
                    // Debug only: file the chosen candidate's connector line under its owner so it
                    // is drawn with that owner at the end of the mark.
                    if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                    {
                        XZObject debugLine = debugJustForMakeTextToNearbyObjectLineDrawForCheck[selectElement];
                        if (debugJustForMakeColorLineDic.ContainsKey(selectAppElement))
                        {
                            debugJustForMakeColorLineDic[selectAppElement].Add(debugLine);
                        }
                        else
                        {
                            List<XZObject> temList = new List<XZObject>();
                            temList.Add(debugLine);
                            debugJustForMakeColorLineDic.Add(selectAppElement, temList);
                        }
                    }
                    //debug end
                }
                // The bottom side is resolved by the same steps as the top side, using the bottom
                // list, the bottom distances and toBottomObjectDist.
                if (bottomIntersectLineList.Count >= 1)
                {
                    if (bottomIntersectLineList.Find(a => a.Type == XZ_ECadItem.Cross) != null)
                    {
                        bottomIntersectLineList = bottomIntersectLineList.FindAll(a => a.Type != XZ_ECadItem.Cross);
                        //debug start
                        if (checkInformation)
                        {
                            foreach (var a in bottomIntersectLineList)
                            {
                                ApplicationLogHelper.Info("After cross prior intersectLine handle = " + a.handle);
                            }
                        }
                        //debug end
                        if (bottomIntersectLineList.Count >= 2)
                        {
                            bottomIntersectLineList = bottomIntersectLineList.OrderBy(a => bottomInterPointToNearbyLineDist[a]).ToList();
                            double minDist = bottomInterPointToNearbyLineDist[bottomIntersectLineList.First()];
                            bottomIntersectLineList = bottomIntersectLineList.FindAll(a => bottomInterPointToNearbyLineDist[a] < minDist + Fabric.RepeatPointMaxDistance);
                        }
                        if (checkInformation)
                        {
                            foreach (var a in bottomIntersectLineList)
                            {
                                ApplicationLogHelper.Info("After vec dist prior intersectLine handle = " + a.handle);
                            }
                        }
                    }
                    XZObject selectElement = null;
                    if (bottomIntersectLineList.Count >= 2)
                    {
                        Dictionary<XZObject, double> nearbyLineProjectLengthDic = new Dictionary<XZObject, double>();
                        foreach (var subObject in bottomIntersectLineList)
                        {
                            double projectLength = 0;
                            List<XZPoint> projectPointList = new List<XZPoint>();
                            List<XZPoint> disjointPointList = new List<XZPoint>();
                            XZLine checkLine = null; //避免两侧点超出线段导致投影距离增大，只截取线落在两点直接的投影
                            if (subObject.Type == XZ_ECadItem.Line)
                            {
                                checkLine = (XZLine)subObject;
                            }
                            else if (subObject.Type == XZ_ECadItem.Wall)
                            {
                                checkLine = new XZLine(subObject.MinPoint, subObject.MaxPoint);
                            }
                            ConSet.isDisjointLineProjectionRepeatXZ(checkLine, temLine, ref projectPointList, disjointPointList);
                            if (disjointPointList.Count == 4)
                            {
                                disjointPointList = disjointPointList.FindAll(a => ConSet.IsPtInLineNewXZ(a, checkLine.MinPoint, checkLine.MaxPoint, Fabric.RepeatPointMaxDistance));
                                if (disjointPointList.Count == 2)
                                {
                                    projectLength = disjointPointList[0].DistanceTo(disjointPointList[1]);
                                }
                            }
                            if (!nearbyLineProjectLengthDic.ContainsKey(subObject))
                            {
                                nearbyLineProjectLengthDic.Add(subObject, projectLength);
                            }
                            else
                            {
                                //debug start
                                if (checkInformation)
                                {
                                    ApplicationLogHelper.Info("××××××××××××nearbyLineProjectLengthDic.ContainsKey(subObject)");
                                }
                                //debug end
                            }
                        }
                        nearbyLineProjectLengthDic = nearbyLineProjectLengthDic.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                        selectElement = nearbyLineProjectLengthDic.Last().Key;
                    }
                    else
                    {
                        selectElement = bottomIntersectLineList.First();
                    }
                    // As on the top side, the chosen line is resolved to its owner through
                    // elementToObjectDic and recorded with its signed distance.
                    XZAppObject selectAppElement = elementToObjectDic[selectElement];
                    double bottomIntersectDist = bottomInterPointToNearbyLineDist[selectElement];
                    subCommonMark.toBottomObjectDist.Add(selectAppElement, bottomIntersectDist);
                    if (selectAppElement is XZAppWall || selectAppElement is XZAppPillar)
                    {
                        bottomFoundWallOrPillar = true;
                    }

                    //debug start
                    if (checkInformation)
                    {
                        ApplicationLogHelper.Info("After projection length prior selectElement handle = " + selectElement.handle + ", bottomFoundWallOrPillar = " + bottomFoundWallOrPillar.ToString());
                    }
                    if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                    {
                        XZObject debugLine = debugJustForMakeTextToNearbyObjectLineDrawForCheck[selectElement];
                        if (debugJustForMakeColorLineDic.ContainsKey(selectAppElement))
                        {
                            debugJustForMakeColorLineDic[selectAppElement].Add(debugLine);
                        }
                        else
                        {
                            List<XZObject> temList = new List<XZObject>();
                            temList.Add(debugLine);
                            debugJustForMakeColorLineDic.Add(selectAppElement, temList);
                        }
                    }
                    //debug end
                }

                // When both sides resolved to exactly one object and it is the same object
                // (compared by handle), the mark is kept on one side only and the other entry is
                // removed.
                if (subCommonMark.toTopObjectDist.Count == 1 && subCommonMark.toBottomObjectDist.Count == 1)
                {
                    var topObject = subCommonMark.toTopObjectDist.First();
                    var bottomObject = subCommonMark.toBottomObjectDist.First();
                    if (topObject.Key.handle == bottomObject.Key.handle)
                    {
                        //debug start
                        if (checkInformation)
                        {
                            ApplicationLogHelper.Info("Mark distribute to same object handle = " + topObject.Key.handle);
                        }
                        //debug end
                        if (topObject.Value > 0 && bottomObject.Value > 0)
                        {
                            // Both distances positive (both intersections outside the text): the
                            // farther side is dropped. Example: top 120 and bottom 80 clear the
                            // top and keep the bottom; equal values clear the bottom.
                            if (topObject.Value > bottomObject.Value)
                            {
                                subCommonMark.toTopObjectDist.Clear();
                            }
                            else
                            {
                                subCommonMark.toBottomObjectDist.Clear();
                            }
                        }
                        else if (topObject.Value <= 0 && bottomObject.Value > 0)
                        {
                            // Top intersection inside the text and bottom outside: the top entry
                            // is dropped. The next branch is the mirror case and drops the bottom.
                            subCommonMark.toTopObjectDist.Clear();
                        }
                        else if (topObject.Value > 0 && bottomObject.Value <= 0)
                        {
                            subCommonMark.toBottomObjectDist.Clear();
                        }
                        else if (topObject.Value <= 0 && bottomObject.Value <= 0)
                        {
                            // Both intersections inside the text: the side with the larger
                            // absolute distance is dropped. Example: top -30 and bottom -60 test
                            // 30 > 60, which fails, so the bottom is cleared and the top kept.
                            if (Math.Abs(topObject.Value) > Math.Abs(bottomObject.Value))
                            {
                                subCommonMark.toTopObjectDist.Clear();
                            }
                            else
                            {
                                subCommonMark.toBottomObjectDist.Clear();
                            }
                        }
                        // The flag of the side just emptied is reset, so the pillar or wall step
                        // below cannot pick a cleared entry.
                        if (subCommonMark.toTopObjectDist.Count == 0)
                        {
                            if (topFoundWallOrPillar)
                            {
                                topFoundWallOrPillar = false;
                            }
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("Remove top object");
                            }
                            //debug end
                        }
                        else if (subCommonMark.toBottomObjectDist.Count == 0)
                        {
                            if (bottomFoundWallOrPillar)
                            {
                                bottomFoundWallOrPillar = false;
                            }
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("Remove bottom object");
                            }
                            //debug end
                        }
                    }
                }
                //选择跟标注最靠近的对象关系
                bool onTopOrBottom = false;//正好修复一个重点就是左右相交的线与构件的关系需要进一步判断是构件还是梁等
                // checkPillarOrWall receives the pillar or wall to be replaced by a span, and
                // onTopOrBottom records its side: true for top, false for bottom. If neither flag
                // is set, the mark keeps whatever neighbours it has.
                XZAppObject checkPillarOrWall = null;
                if (topFoundWallOrPillar && !bottomFoundWallOrPillar)
                {
                    onTopOrBottom = true;
                    checkPillarOrWall = subCommonMark.toTopObjectDist.First().Key;
                }
                else if (!topFoundWallOrPillar && bottomFoundWallOrPillar)
                {
                    checkPillarOrWall = subCommonMark.toBottomObjectDist.First().Key;
                }
                else if (topFoundWallOrPillar && bottomFoundWallOrPillar)
                {
                    // Both sides hold a pillar or wall: the side with the smaller signed distance
                    // is kept and the other side's entry removed. Example: top -20 and bottom 50
                    // keep the top; equal values keep the bottom.
                    if (subCommonMark.toTopObjectDist.First().Value < subCommonMark.toBottomObjectDist.First().Value)
                    {
                        onTopOrBottom = true;
                        checkPillarOrWall = subCommonMark.toTopObjectDist.First().Key;
                        subCommonMark.toBottomObjectDist.Clear();
                    }
                    else
                    {
                        checkPillarOrWall = subCommonMark.toBottomObjectDist.First().Key;
                        subCommonMark.toTopObjectDist.Clear();
                    }
                }
                //debug start
                if (checkInformation && checkPillarOrWall == null)
                {
                    ApplicationLogHelper.Info("checkPillarOrWall == null");
                }
                //debug end
                if (checkPillarOrWall != null)
                {
                    //debug start
                    if (checkInformation)
                    {
                        if (onTopOrBottom)
                        {
                            ApplicationLogHelper.Info("Check pillar or wall on top");
                        }
                        else
                        {
                            ApplicationLogHelper.Info("Check pillar or wall on bottom");
                        }
                    }
                    //debug end
                    List<XZ_BeamCross> allMaybeCrossList = allCrossList.FindAll(a => CheckPillarOrWallBuildCrossMayExist(a, checkPillarOrWall));
                    // allMaybeCrossList holds the spans from allCrossList that
                    // CheckPillarOrWallBuildCrossMayExist links to the pillar or wall. checkP
                    // carries the mark edge on the chosen side: top edge Points[1]–Points[2], or
                    // bottom edge Points[0]–Points[3]. Its two ends are measured against each
                    // span.
                    XZObject checkP = new XZObject();
                    XZPoint leftSubCommonMark = null;
                    XZPoint rightSubCommonMark = null;
                    if (onTopOrBottom)
                    {
                        leftSubCommonMark = subCommonMark.SemanticsObj.Points[1];
                        rightSubCommonMark = subCommonMark.SemanticsObj.Points[2];
                        checkP.MinPoint= leftSubCommonMark;
                        checkP.MaxPoint = rightSubCommonMark;
                    }
                    else
                    {
                        leftSubCommonMark = subCommonMark.SemanticsObj.Points[0];
                        rightSubCommonMark = subCommonMark.SemanticsObj.Points[3];
                        checkP.MinPoint = leftSubCommonMark;
                        checkP.MaxPoint = rightSubCommonMark;
                    }
                    // Spans accepted for this mark, each with the distance from the qualifying end
                    // of the mark edge.
                    Dictionary<XZ_BeamCross, double> vecCloseSubCommonMarkCrossDic = new Dictionary<XZ_BeamCross, double>();
                    foreach (var subCross in allMaybeCrossList)
                    {
                        XZLine subCrossTopLine = new XZLine(subCross.TopMinPoint, subCross.TopMaxPoint);
                        //debug start
                        if (checkInformation)
                        {
                            ApplicationLogHelper.Info("Check subCross.BeamList.First().handle = " + subCross.BeamList.First().handle);
                        }
                        //debug end
                        double angle = ConSet.TwoLineAngleXZNew(subCrossTopLine.MinPoint, subCrossTopLine.MaxPoint, checkP.MinPoint, checkP.MaxPoint);
                        angle = ConSet.TransferAngle(angle);//为计算相交距离方便规范
                        // A span's top line must be parallel to the chosen mark edge under the
                        // same 0.175 radian rule used for candidate lines.
                        if (angle >= 0.175 && Math.Abs(angle - Math.PI) >= 0.175)//非平行的情况都返回
                        {
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("×××××××××Don't matched the angle and remove it, Math.Abs(angle) = " + Math.Abs(angle));
                            }
                            //debug end
                            continue;//舍弃角度不平行的对象
                        }
                        // Both ends of the mark edge are measured to the span's top line with
                        // GetNearestDistance.
                        double leftPointToCrossTopLineDist = ConSet.GetNearestDistance(leftSubCommonMark, subCrossTopLine.MinPoint, subCrossTopLine.MaxPoint);
                        double rightPointToCrossBottomLineDist = ConSet.GetNearestDistance(rightSubCommonMark, subCrossTopLine.MinPoint, subCrossTopLine.MaxPoint);
                        // The left end counts when it is strictly nearer and under 500; otherwise
                        // the right end counts if under 500; otherwise the span is skipped.
                        // Examples: left 120 and right 900 record 120; left 700 and right 300
                        // record 300; left 600 and right 700 record nothing.
                        if (leftPointToCrossTopLineDist < rightPointToCrossBottomLineDist && leftPointToCrossTopLineDist < 500)
                        {
                            vecCloseSubCommonMarkCrossDic.Add(subCross, leftPointToCrossTopLineDist);
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("Add cross to left and subCross.BeamList.First().handle = " + subCross.BeamList.First().handle);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                            {
                                XZPoint subCrossMidle = new XZPoint((checkP.MinPoint.x + checkP.MaxPoint.x) / 2, (checkP.MinPoint.y + checkP.MaxPoint.y) / 2);
                                XZLine debugLine = new XZLine(leftSubCommonMark, subCrossMidle);
                                if (debugJustForMakeColorLineDic.ContainsKey(subCross))
                                {
                                    debugJustForMakeColorLineDic[subCross].Add(debugLine);
                                }
                                else
                                {
                                    List<XZObject> temList = new List<XZObject>();
                                    temList.Add(debugLine);
                                    debugJustForMakeColorLineDic.Add(subCross, temList);
                                }
                            }
                            //debug end
                        }
                        else if (rightPointToCrossBottomLineDist < 500)
                        {
                            vecCloseSubCommonMarkCrossDic.Add(subCross, rightPointToCrossBottomLineDist);
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("Add cross to right and subCross.BeamList.First().handle = " + subCross.BeamList.First().handle);
                            }
                            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                            {
                                XZPoint subCrossMidle = new XZPoint((checkP.MinPoint.x + checkP.MaxPoint.x) / 2, (checkP.MinPoint.y + checkP.MaxPoint.y) / 2);
                                XZLine debugLine = new XZLine(rightSubCommonMark, subCrossMidle);
                                if (debugJustForMakeColorLineDic.ContainsKey(subCross))
                                {
                                    debugJustForMakeColorLineDic[subCross].Add(debugLine);
                                }
                                else
                                {
                                    List<XZObject> temList = new List<XZObject>();
                                    temList.Add(debugLine);
                                    debugJustForMakeColorLineDic.Add(subCross, temList);
                                }
                            }
                            //debug end
                        }
                        //debug start
                        else if (checkInformation)
                        {
                            ApplicationLogHelper.Info("×××××××××Don't matched the dist and rightPointToCrossBottomLineDist = " + rightPointToCrossBottomLineDist);
                        }
                        //debug end
                    }
                    // Among the accepted spans, the one with the smallest distance is chosen.
                    if (vecCloseSubCommonMarkCrossDic.Count >= 1)
                    {
                        vecCloseSubCommonMarkCrossDic = vecCloseSubCommonMarkCrossDic.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                        var tempCross = vecCloseSubCommonMarkCrossDic.First();
                        // The chosen span and its distance replace the pillar or wall on the side
                        // it occupied, after that side is cleared.
                        if (onTopOrBottom)
                        {
                            subCommonMark.toTopObjectDist.Clear();
                            subCommonMark.toTopObjectDist.Add(tempCross.Key, tempCross.Value);
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ Add cross to Mark top and subCross.BeamList.First().handle = " + tempCross.Key.BeamList.First().handle);
                            }
                            //debug end
                        }
                        else
                        {
                            subCommonMark.toBottomObjectDist.Clear();
                            subCommonMark.toBottomObjectDist.Add(tempCross.Key, tempCross.Value);
                            //debug start
                            if (checkInformation)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ Add cross to Mark bottom and subCross.BeamList.First().handle = " + tempCross.Key.BeamList.First().handle);
                            }
                            //debug end
                        }
                    }
                    else
                    {
                        //debug start
                        //梁与梁线之间以后可能手动编辑其他图层可能使得距离离的远，此时应该重新自动编辑梁与构件的关系（因为此时只是手动编辑，没有去自动编辑，所以编辑后的关系可能就不属于系统编辑的关系）
                        if (checkInformation)
                        {
                            ApplicationLogHelper.Info("×××××××××Don't found pillar or wall connect cross match the rule");
                        }
                        //debug end
                        if (onTopOrBottom)
                        {
                            // No span qualified, so the pillar or wall entry on the chosen side is
                            // removed and the mark has no neighbour on that side.
                            subCommonMark.toTopObjectDist.Clear();
                        }
                        else
                        {
                            subCommonMark.toBottomObjectDist.Clear();
                        }
                    }
                }
                //debug start
                if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
                {
                    // Debug only: for each side holding one neighbour, outline the mark in colour
                    // 7 and draw its connector lines labelled with the distance. Then outline a
                    // pillar or wall in colour 5, or draw a span's two edge lines in colour 2.
                    AxMxDrawX ax = Fabric.axMxDrawX1;
                    if (Fabric.CurNode == XZ_ENodes.BeamCross)
                    {
                        ax = Fabric.axMxDrawXBeam;
                    }
                    if (subCommonMark.toTopObjectDist.Count == 1)
                    {
                        var temObject = subCommonMark.toTopObjectDist.First().Key;
                        var temDist = subCommonMark.toTopObjectDist.First().Value;
                        // The lookup expects connector lines filed under the chosen neighbour; a
                        // span that replaced a pillar or wall received them in the span step
                        // above.
                        var temObjectList = debugJustForMakeColorLineDic[temObject];
                        ax.DrawCADColorIndex = 7;//原位标注矩形线用白色表示
                        ConSet.DrawPLArea(subCommonMark.SemanticsObj.Points, true,ax);
                        foreach (var subObject in temObjectList)
                        {
                            ConSet.DrawLineDebug(subObject.MinPoint, subObject.MaxPoint, ax, temDist.ToString());
                        }
                        if (temObject is XZAppPillar || temObject is XZAppWall)
                        {
                            ax.DrawCADColorIndex = 5;//符合条件构件用蓝色表示清楚建立关系的构件
                            ConSet.DrawPLArea(temObject.Points,true,ax);
                        }
                        else if (temObject is XZ_BeamCross)
                        {
                            ax.DrawCADColorIndex = 2;//符合条件梁用黄色表示清楚建立关系的梁
                            XZ_BeamCross tempCross = (XZ_BeamCross)temObject;
                            ConSet.DrawLineDebug(tempCross.TopMinPoint, tempCross.TopMaxPoint, ax);
                            ConSet.DrawLineDebug(tempCross.BottomMinPoint, tempCross.BottomMaxPoint, ax);
                        }
                    }
                    if (subCommonMark.toBottomObjectDist.Count == 1)
                    {
                        var temObject = subCommonMark.toBottomObjectDist.First().Key;
                        var temDist = subCommonMark.toBottomObjectDist.First().Value;
                        var temObjectList = debugJustForMakeColorLineDic[temObject];
                        ax.DrawCADColorIndex = 7;//原位标注矩形线用白色表示
                        ConSet.DrawPLArea(subCommonMark.SemanticsObj.Points,true,ax);
                        foreach (var subObject in temObjectList)
                        {
                            ConSet.DrawLineDebug(subObject.MinPoint, subObject.MaxPoint, ax, temDist.ToString());
                        }
                        if (temObject is XZAppPillar || temObject is XZAppWall)
                        {
                            ax.DrawCADColorIndex = 5;//符合条件构件用蓝色表示清楚建立关系的构件
                            ConSet.DrawPLArea(temObject.Points, true, ax);
                        }
                        else if (temObject is XZ_BeamCross)
                        {
                            ax.DrawCADColorIndex = 2;//符合条件梁用黄色表示清楚建立关系的梁
                            XZ_BeamCross tempCross = (XZ_BeamCross)temObject;
                            ConSet.DrawLineDebug(tempCross.TopMinPoint, tempCross.TopMaxPoint, ax);
                            ConSet.DrawLineDebug(tempCross.BottomMinPoint, tempCross.BottomMaxPoint, ax);
                        }
                    }
                }
                //debug end
            }
            //debug start
            if (Fabric.DebugStatus && Fabric.functionBuildCommonMarkNearbyRelationOpenDebug)
            {
                // Debug only: after all marks, the main drawing control holding the accumulated
                // per-mark results is saved.
                Fabric.axMxDrawX1.SaveDwgFile("e:/调试原位标注与周边对象关系图.dwg");
            }
            //debug end
            //debug start
            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info("......................Leave BuildCommonMarkNearbyRelation......................");
            }
            //debug end
        }

        /// <summary>
        /// 柱或墙是否可能与该跨构成关系：跨内的梁以其为支座，或跨的端点落在其范围内（含容差）
        /// </summary>
        private bool CheckPillarOrWallBuildCrossMayExist(XZ_BeamCross cross, XZAppObject pillarOrWall)
        {
            // A span qualifies directly when any of its beams names this pillar or wall as a
            // support: IsStartZhu with a matching StartZhuHandle, or IsEndZhu with a matching
            // EndZhuHandle.
            if (cross.BeamList.Exists(a => (a.IsStartZhu && a.StartZhuHandle == pillarOrWall.handle) || (a.IsEndZhu && a.EndZhuHandle == pillarOrWall.handle)))
                return true;
            // Otherwise the span's four edge end points are tested against the element's outline.
            // Null points are skipped, and one point inside the outline with a tolerance of 10 is
            // enough to return true.
            XZPoint[] crossEndPoints = { cross.TopMinPoint, cross.TopMaxPoint, cross.BottomMinPoint, cross.BottomMaxPoint };
            return crossEndPoints.Any(a => a != null && ConSet.IsPointInPolyLine(a.x, a.y, pillarOrWall.Points, 10f));
        }

    }
}
