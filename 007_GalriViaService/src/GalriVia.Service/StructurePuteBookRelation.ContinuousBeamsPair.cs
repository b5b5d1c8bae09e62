/*
 * Matches every span of each continuous beam from the beam chart with beam top lines in the
 * calculation-book drawing, then serializes one unit per continuous beam into postData. Each span
 * is reduced to a centerline shifted into book coordinates, and the top lines near it are filtered
 * by angle, distance and projection overlap. The closest candidate, or a merged run of collinear
 * pieces, becomes the span's book cross. Matches that only reuse lines already claimed by a closer
 * match are dropped. Matched spans take the beam-chart handle, unmatched ones get an offset copy,
 * and BuildPostData turns each beam into the posted JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.AppEntity;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.AppEntity.Structure;
using Newtonsoft.Json;
 
namespace GalriVia.Service
{
    public partial class StructurePuteBookRelation
    {
        /// <summary>
        /// Reads the fields continuousBeams, beamList, pillarList and wallList, and the shared
        /// Fabric settings. Writes allCrossList, emptyCrossHandleList, postData and, when
        /// debugging, debugBookContinuousBeams. Pairing runs in three passes: candidate search per
        /// span centerline, conflict removal between near and secondary matches, and output
        /// assembly in the original span order.
        /// </summary>
        private void BuildContinuousBeamsPair()
        {
            //Step 1:找到所有与之最近的线
            if (Fabric.DebugStatus) ApplicationLogHelper.Info("......................Enter BuildContinuousBeamsPair......................");
            //key = 梁图中的梁跨
            Dictionary<XZ_BeamCross, XZ_BeamCross> crossToBeamChartCrossDic = new Dictionary<XZ_BeamCross, XZ_BeamCross>();
            List<XZ_BeamCross> toSearchCrossList = new List<XZ_BeamCross>();
            List<XZLine> crossMidLineList = new List<XZLine>();
            // Lets each centerline be traced back to its span. Every centerline is a new object,
            // so each span gets its own key.
            Dictionary<XZLine, XZ_BeamCross> crossMidLineToCrossDic = new Dictionary<XZLine, XZ_BeamCross>();
            foreach (XZ_ContinuousBeam continuousBeam in continuousBeams)
            {
                toSearchCrossList.AddRange(continuousBeam.CrossList);
                foreach (XZ_BeamCross eachCross in continuousBeam.CrossList)
                {
                    // Averaging top and bottom edge points gives the span's centerline end. For
                    // example, top (0,300) and bottom (0,0) give (0,150).
                    XZPoint midPointMin = new XZPoint((eachCross.TopMinPoint.x + eachCross.BottomMinPoint.x) / 2, (eachCross.TopMinPoint.y + eachCross.BottomMinPoint.y) / 2);
                    XZPoint midPointMax = new XZPoint((eachCross.TopMaxPoint.x + eachCross.BottomMaxPoint.x) / 2, (eachCross.TopMaxPoint.y + eachCross.BottomMaxPoint.y) / 2);
                    // The realOffsetPoint shift moves the centerline into the book drawing's
                    // frame. With offset (1000,0), (0,150) becomes (1000,150).
                    midPointMin.x = midPointMin.x + Fabric.realOffsetPoint.x;
                    midPointMin.y = midPointMin.y + Fabric.realOffsetPoint.y;
                    midPointMax.x = midPointMax.x + Fabric.realOffsetPoint.x;
                    midPointMax.y = midPointMax.y + Fabric.realOffsetPoint.y;
                    XZLine crossMidLine = new XZLine(midPointMin, midPointMax);
                    crossMidLineList.Add(crossMidLine);
                    crossMidLineToCrossDic.Add(crossMidLine, eachCross);
                }
            }
 
            //对应设计图的梁顶线
            List<XZObject> toSearchTopLineList = new List<XZObject>();
            foreach (XZAppBeam beam in beamList)
            {
                // Every beam's top lines go into one candidate pool, so a span can match a line
                // from any beam.
                toSearchTopLineList.AddRange(beam.TopLineList);
            }
            //一起梁跨线输出到cad去(需要对应图中的颜色)
            if (Fabric.DebugStatus && Fabric.functionBuildContinuousBeamsPairOpenDebug)
            {
                List<XZObject> debugCrossLines = new List<XZObject>();
                // Debug output: columns and walls in color 5, book top lines in color 2 and span
                // centerlines in color 7, saved to a DWG file for visual checking.
                ConSet.DebugMakeAllElementColorGray(Fabric.axMxDrawXBook);
                //输出柱集合
                foreach (XZAppPillar pillar in pillarList)
                {
                    debugCrossLines.AddRange(pillar.LineList);
                }
                //输出墙集合
                foreach (XZAppWall oneWall in wallList)
                {
                    debugCrossLines.AddRange(oneWall.LineList);
                }
                Fabric.axMxDrawXBook.DrawCADColorIndex = 5;
                foreach (XZObject oneBeam in debugCrossLines)
                {
                    ConSet.DrawLineDebug(oneBeam.MinPoint, oneBeam.MaxPoint, Fabric.axMxDrawXBook, oneBeam.handle);
                }
                Fabric.axMxDrawXBook.DrawCADColorIndex = 2;
                foreach (XZObject oneBeam in toSearchTopLineList)
                {
                    ConSet.DrawLineDebug(oneBeam.MinPoint, oneBeam.MaxPoint, Fabric.axMxDrawXBook, oneBeam.handle);
                }
                Fabric.axMxDrawXBook.DrawCADColorIndex = 7;
                foreach (XZLine oneMidLine in crossMidLineList)
                {
                    ConSet.DrawLineDebug(oneMidLine.MinPoint, oneMidLine.MaxPoint, Fabric.axMxDrawXBook, oneMidLine.handle);
                }
                Fabric.axMxDrawXBook.SaveDwgFile("e:/梁图梁跨中线投影到计算书图中.dwg");
            }
            //扩展左右两边一定范围进行判断
            Dictionary<XZObject, List<XZObject>> crossMidLineToCrossDistLine = new Dictionary<XZObject, List<XZObject>>();
            Dictionary<XZObject, List<XZObject>> midLineToVicDistLineList = new Dictionary<XZObject, List<XZObject>>();
            foreach (var crossMidLine in crossMidLineList)
            {
                //调试开关
                bool debugStatus = false;
                // The debug flag is set only for the span whose beam polygon contains the
                // configured check point, so the detailed log follows a single span.
                if (Fabric.DebugStatus && Fabric.functionBuildContinuousBeamsPairOpenDebug)
                {
                    if (crossMidLineToCrossDic[crossMidLine].BeamList.Find(a => ConSet.IsPointInPolyLine(Fabric.functionBuildContinuousBeamsPairCheckPoint.x, Fabric.functionBuildContinuousBeamsPairCheckPoint.y, a.Points, Fabric.RepeatPointMaxDistance)) != null)
                    {
                        ApplicationLogHelper.Info("****************************crossMidLine handle = " + crossMidLine.handle);
                        debugStatus = true;
                    }
                }
                //首先确定自己外围的最大边框
                XZPoint expandMinPoint = new XZPoint();
                XZPoint expandMaxPoint = new XZPoint();
                // Grows the centerline's bounding box by 1200 on every side. A centerline from
                // (0,0) to (6000,0) gives the box (-1200,-1200) to (7200,1200).
                expandMinPoint.x = Math.Min(crossMidLine.MinPoint.x, crossMidLine.MaxPoint.x) - 1200;
                expandMaxPoint.x = Math.Max(crossMidLine.MinPoint.x, crossMidLine.MaxPoint.x) + 1200;
                expandMinPoint.y = Math.Min(crossMidLine.MinPoint.y, crossMidLine.MaxPoint.y) - 1200;
                expandMaxPoint.y = Math.Max(crossMidLine.MinPoint.y, crossMidLine.MaxPoint.y) + 1200;
                //在该矩形区域内搜寻碰撞到的所有梁顶线
                List<XZObject> searchLines = new List<XZObject>();
                // GetRECIntersectObject fills searchLines with the top lines it selects for this
                // box. Only these are tested further.
                ConSet.GetRECIntersectObject(expandMinPoint, expandMaxPoint, toSearchTopLineList, ref searchLines);
                //搜寻到的线，进行过滤筛选
                Dictionary<XZObject, double> lineRotaryDistanceDic = new Dictionary<XZObject, double>();
                List<XZObject> isNotAcordList = new List<XZObject>();
                foreach (var nearbyLine in searchLines)
                {
                    if (debugStatus)
                    {
                        ApplicationLogHelper.Info("nearbyLine.handle = " + nearbyLine.handle);
                    }

                    // TransferAngle normalizes the angle between the two lines. A line is kept
                    // only if this angle is within 0.175 rad of 0 or of π, so it runs roughly
                    // parallel to the centerline in either direction.
                    double collinearAngle = ConSet.TwoLineAngleXZNew(nearbyLine.MinPoint, nearbyLine.MaxPoint, crossMidLine.MinPoint, crossMidLine.MaxPoint);
                    //角度判断
                    collinearAngle = ConSet.TransferAngle(collinearAngle);
                    if (!(collinearAngle < 0.175) && !(Math.Abs(collinearAngle - Math.PI) < 0.175))
                    {
                        isNotAcordList.Add(nearbyLine);
                        if (debugStatus)
                        {
                            ApplicationLogHelper.Info("×××××××××Don't matched the angle and remove it, Math.Abs(angle) = " + Math.Abs(collinearAngle));
                        }
                    }
                    else
                    {
                        // The distance from each end of the candidate to the centerline is
                        // measured by GetCXDistLine.
                        double minDist = ConSet.GetCXDistLine(nearbyLine.MinPoint.x, nearbyLine.MinPoint.y, crossMidLine.MinPoint.x, crossMidLine.MinPoint.y, crossMidLine.MaxPoint.x, crossMidLine.MaxPoint.y);
                        double maxDist = ConSet.GetCXDistLine(nearbyLine.MaxPoint.x, nearbyLine.MaxPoint.y, crossMidLine.MinPoint.x, crossMidLine.MinPoint.y, crossMidLine.MaxPoint.x, crossMidLine.MaxPoint.y);
                        //线两端点到中心线的最小距离大于2000的过滤掉
                        if (Math.Min(minDist, maxDist) > 2000)
                        {
                            if (debugStatus)
                            {
                                ApplicationLogHelper.Info("×××××××××Vec dist more than 2000");
                            }
                            continue;
                        }
                        //下一步投影
                        List<XZPoint> interectPoints = new List<XZPoint>();
                        // Projects the candidate and the centerline onto each other. Fewer than
                        // two resulting points means they do not overlap along their length.
                        ConSet.isDisjointLineProjectionRepeatXZNew(new XZLine(nearbyLine.MinPoint, nearbyLine.MaxPoint), crossMidLine, interectPoints, null);
                        if (interectPoints.Count < 2)
                        {
                            isNotAcordList.Add(nearbyLine);
                            if (debugStatus)
                            {
                                ApplicationLogHelper.Info("×××××××××Don't have projection repeat");
                            }
                            continue;
                        }
                        //只保留落在nearbyLine上的投影点
                        List<XZPoint> countPoints = interectPoints.FindAll(a => ConSet.IsPtInLineNewXZ(a, nearbyLine.MinPoint, nearbyLine.MaxPoint, Fabric.RepeatPointMaxDistance));
                        // Exactly two of the projected points must lie on the candidate itself,
                        // within RepeatPointMaxDistance. These two points bound the overlap on it.
                        if (countPoints.Count != 2)
                        {
                            isNotAcordList.Add(nearbyLine);
                            if (debugStatus)
                            {
                                ApplicationLogHelper.Info("×××××××××Don't have projection repeat");
                            }
                            continue;
                        }
                        //投影重叠长度占nearbyLine长度的比例过小的过滤掉
                        if (countPoints.First().DistanceTo(countPoints.Last()) / nearbyLine.GetLength2() < 0.34)
                        {
                            isNotAcordList.Add(nearbyLine);
                            if (debugStatus)
                            {
                                ApplicationLogHelper.Info("×××××××××rate < 2 / 3");
                            }
                            continue;
                        }
                        //获得最大最小与
                        double l1839 = 0;
                        // With four projection points, the smaller of the two pair distances
                        // becomes the sort key. With two points the key is 0. Other counts never
                        // enter lineRotaryDistanceDic, so such lines can't be matched directly,
                        // although they remain in searchLines.
                        if (interectPoints.Count == 4)
                        {
                            double l124 = interectPoints[0].DistanceTo(interectPoints[1]);
                            double l348 = interectPoints[2].DistanceTo(interectPoints[3]);
                            l1839 = Math.Min(l124, l348);
                            lineRotaryDistanceDic.Add(nearbyLine, l1839);
                        }
                        else if (interectPoints.Count == 2)
                        {
                            lineRotaryDistanceDic.Add(nearbyLine, 0);
                        }
                    }
                }
                //排除那些不匹配的
                searchLines = searchLines.Except(isNotAcordList).ToList();
                //剩下的进行进一步排除,距离小的线排在第一位
                lineRotaryDistanceDic = lineRotaryDistanceDic.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                double crossMidLineLength = crossMidLine.GetLength2();
                //保存的找过的线
                List<XZObject> hasSearchedLineList = new List<XZObject>();
                // The loop stops at the first accepted match, so each centerline gets at most one
                // entry in crossToBeamChartCrossDic and in only one of the two match dictionaries.
                // This keeps the Add calls from repeating a key.
                foreach (var item in lineRotaryDistanceDic)
                {
                    //还是先用线的中点到中线的距离，一个最近，另两个差不多的时候用梁跨最接近来判断
                    //随后再次找没找过，拿到下一个判断
                    var nearbyLine = item.Key;
                    double distance = item.Value;
                    if (debugStatus)
                    {
                        ApplicationLogHelper.Info("nearbyLine.handle = " + nearbyLine.handle + ", distance = " + distance);
                    }
                    // Lines already used in an earlier merge attempt for this centerline are
                    // skipped, even if that merge was rejected.
                    if (hasSearchedLineList.Contains(nearbyLine))
                    {
                        if (debugStatus)
                        {
                            ApplicationLogHelper.Info("×××××××××hasSearchedLineList contain it");
                        }
                        continue;
                    }
                    double nearbyLineLength = nearbyLine.GetLength2();
                    //如果偏差在0.9米内的肯定认为是这条线
                    if (Math.Abs(crossMidLineLength - nearbyLineLength) <= 900)
                    {
                        hasSearchedLineList.Add(nearbyLine);
                        //找到一个后，NEW一个key-value，存到本方法私有变量crossToBeamChartCrossDic中，存下本线对应的跨
                        XZ_BeamCross newBeamChartCross = new XZ_BeamCross();
                        XZPoint pt1 = new XZPoint();
                        XZPoint pt2 = new XZPoint();
                        // Endpoints are ordered along the line's main axis, by x when horizontal
                        // and by y otherwise, so TopMinPoint is always the lower end. Top and
                        // bottom are both set from this one line.
                        if (ConSet.isHorizLineXZ(nearbyLine))
                        {
                            pt1 = (nearbyLine.MinPoint.x < nearbyLine.MaxPoint.x) ? nearbyLine.MinPoint : nearbyLine.MaxPoint;
                            pt2 = (nearbyLine.MinPoint.x > nearbyLine.MaxPoint.x) ? nearbyLine.MinPoint : nearbyLine.MaxPoint;
                        }
                        else
                        {
                            pt1 = (nearbyLine.MinPoint.y < nearbyLine.MaxPoint.y) ? nearbyLine.MinPoint : nearbyLine.MaxPoint;
                            pt2 = (nearbyLine.MinPoint.y > nearbyLine.MaxPoint.y) ? nearbyLine.MinPoint : nearbyLine.MaxPoint;
                        }
                        newBeamChartCross.TopMinPoint = pt1;
                        newBeamChartCross.TopMaxPoint = pt2;
                        newBeamChartCross.BottomMinPoint = pt1;
                        newBeamChartCross.BottomMaxPoint = pt2;
                        //马上把这个线换成数据文件的, 马上把这个跨中线送到计算书跨去
                        if (distance < 300)
                        { 
                            if (debugStatus)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@@ One object length difference <= 200 and add nearbyLine handle = " + nearbyLine.handle + " to crossMidLine handle = " + crossMidLine.handle + " for crossMidLineToCrossDic");
                            }
                            //一定近的直接放进去
                            List<XZObject> t = new List<XZObject>();
                            t.Add(nearbyLine);
                            crossMidLineToCrossDistLine.Add(crossMidLine, t);
                        }
                        else
                        {
                            if (debugStatus)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@@ One object length difference <= 200 and add nearbyLine handle = " + nearbyLine.handle + " to crossMidLine handle = " + crossMidLine.handle + " for midLineToVicDistLineList");
                            }
                            List<XZObject> t = new List<XZObject>();
                            t.Add(nearbyLine);
                            midLineToVicDistLineList.Add(crossMidLine, t);
                        }

                        // The key is the original beam-chart span, not the centerline, so the
                        // output loop can look it up by span.
                        crossToBeamChartCrossDic.Add(crossMidLineToCrossDic[crossMidLine], newBeamChartCross);
                        break;
                    }
                    else
                    {
                        if (debugStatus)
                        {
                            ApplicationLogHelper.Info("One object length difference > 900 and still search");
                        }
                        // The candidate is too short or too long on its own. The code gathers
                        // every remaining searchLines entry that isTwoLineOnLineXZ treats as on
                        // the same line as the candidate, within CompareMaxLength, and measures
                        // their combined extent.
                        List<XZObject> submergedLines = new List<XZObject>();
                        List<XZObject> linesWillBeMerged = new List<XZObject>();
                        linesWillBeMerged.Add(nearbyLine);
                        submergedLines.Add(nearbyLine);
                        List<XZObject> rescue = searchLines.FindAll(a => a.handle != nearbyLine.handle 
                                && ConSet.isTwoLineOnLineXZ(a, nearbyLine, Fabric.CompareMaxLength));
                        submergedLines.AddRange(rescue);
                        List<XZPoint> allLinesPoints = new List<XZPoint>();
                        foreach (var msLine in submergedLines)
                        {
                            allLinesPoints.Add(msLine.MinPoint);
                            allLinesPoints.Add(msLine.MaxPoint);
                        }
                        // Sorting all endpoints along the first line's main axis makes the first
                        // and last points the outer ends. The resulting span includes any gaps
                        // between the pieces.
                        if (ConSet.isHorizLineXZ(submergedLines.First()))
                        {
                            allLinesPoints = allLinesPoints.OrderBy(a => a.x).ToList();
                        }
                        else
                        {
                            allLinesPoints = allLinesPoints.OrderBy(a => a.y).ToList();
                        }
                        XZLine newLine = new XZLine(allLinesPoints.First(), allLinesPoints.Last());
                        //查重及合进去
                        hasSearchedLineList.AddRange(submergedLines);
                        if (debugStatus)
                        {
                            foreach (var item1 in submergedLines)
                            {
                                ApplicationLogHelper.Info("Found subMergedLine handle = " + item1.handle);
                            }
                        }
                        //判断合并线
                        if (newLine.GetLength2() / crossMidLineLength > 0.67)
                        {
                            XZ_BeamCross mergedBeamChartCross = new XZ_BeamCross();
                            mergedBeamChartCross.TopMinPoint = newLine.MinPoint;
                            mergedBeamChartCross.TopMaxPoint = newLine.MaxPoint;
                            mergedBeamChartCross.BottomMinPoint = newLine.MinPoint;
                            mergedBeamChartCross.BottomMaxPoint = newLine.MaxPoint;
                            List<XZObject> dobj = new List<XZObject>();
                            dobj.AddRange(submergedLines);
                            if (distance < 300)
                            {
                                if (debugStatus)
                                {
                                    ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@@ Add to midLineToMinDistLineList");
                                }
                                crossMidLineToCrossDistLine.Add(crossMidLine, dobj);
                            }
                            else
                            {
                                if (debugStatus)
                                {
                                    ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@@ Add to midLineToVicDistLineList");
                                }
                                midLineToVicDistLineList.Add(crossMidLine, dobj);
                            }
                            crossToBeamChartCrossDic.Add(crossMidLineToCrossDic[crossMidLine], mergedBeamChartCross);
                            break;
                        }
                        else
                        {
                            if (debugStatus)
                            {
                                ApplicationLogHelper.Info("×××××××crossMidLineLength - newLine = " + Math.Abs(crossMidLineLength - newLine.GetLength2()) + " > 600");
                            }
                            continue;
                        }
                    }
                }
            }
            //检查看看线是否被占用
            List<XZObject> usedLineList = new List<XZObject>();
            List<XZ_BeamCross> removeCrossList = new List<XZ_BeamCross>();
            // Only secondary matches are checked. A secondary match loses if some near match's
            // line list contains every one of its lines, compared by handle. Near matches are
            // never removed, and two secondary matches sharing lines are both kept.
            foreach (var item in midLineToVicDistLineList)
            {
                XZObject crossMidLine = item.Key;
                List<XZObject> vicLineList = item.Value;
                //调试开关
                bool debugStatus = false;
                if (Fabric.DebugStatus && Fabric.functionBuildContinuousBeamsPairOpenDebug 
                    && ConSet.IsPtInLineNewXZ(Fabric.functionBuildContinuousBeamsPairCheckPoint, crossMidLine.MinPoint, crossMidLine.MaxPoint, Fabric.RepeatPointMaxDistance))
                {
                    ApplicationLogHelper.Info("****************************crossMidLine handle = " + crossMidLine.handle);
                    debugStatus = true;
                }
                // When nothing matches, FirstOrDefault returns a default KeyValuePair whose Key is
                // null. That null is what the check below tests.
                var rsItem = crossMidLineToCrossDistLine.FirstOrDefault(a => vicLineList.All(t => a.Value.Any(b => b.handle == t.handle)));
                if (rsItem.Key != null)
                {
                    if (debugStatus)
                    {
                        ApplicationLogHelper.Info("×××××××××vicLineList has be used for other crossMidLine handle = " + rsItem.Key.handle);
                    }
                    //记录被占用的线
                    usedLineList.Add(item.Key);
                    //移除被占用的线
                    removeCrossList.Add(crossMidLineToCrossDic[(XZLine)item.Key]);
                }
            }
            //这里删除的beam是为了输出到计算书板中去
            crossToBeamChartCrossDic = crossToBeamChartCrossDic.Where(a => !removeCrossList.Contains(a.Key)).ToDictionary(p => p.Key, q => q.Value);
            //最终返回，移除重用的线，保留所有跨中线的底线
            //通过BeamChartCross记录下来前后的handle的线，在计算书的relation进行handle值替换
            allCrossList.AddRange(crossToBeamChartCrossDic.Values.ToList());
            //调试开关
            if (Fabric.DebugStatus && Fabric.functionBuildContinuousBeamsPairOpenDebug)
            {
                // Debug output: each pair is drawn with its centerline in color 7, the book line
                // in color 2, and a color-5 link between their midpoints labelled with the book
                // cross handle.
                ConSet.DebugMakeAllElementColorGray(Fabric.axMxDrawXBook);
                //先找到跨中线
                foreach (var debugLine in crossToBeamChartCrossDic)
                {
                    XZ_BeamCross beamChartCross = debugLine.Key;
                    XZ_BeamCross bookCross = debugLine.Value;
                    // Finds the centerline by matching the span's handle. This runs before the
                    // handle rewrite below, so it compares beam-chart handles.
                    var item = crossMidLineToCrossDic.FirstOrDefault(a => a.Value.handle == beamChartCross.handle);
                    XZLine crossLine = item.Key;
                    //画上
                    XZLine debugLine2 = new XZLine(bookCross.TopMinPoint, bookCross.TopMaxPoint);
                    Fabric.axMxDrawXBook.DrawCADColorIndex = 7;
                    ConSet.DrawLineDebug(crossLine.MinPoint, crossLine.MaxPoint, Fabric.axMxDrawXBook, crossLine.handle);
                    Fabric.axMxDrawXBook.DrawCADColorIndex = 2;
                    ConSet.DrawLineDebug(debugLine2.MinPoint, debugLine2.MaxPoint, Fabric.axMxDrawXBook);
                    //画下
                    XZPoint p1 = new XZPoint((crossLine.MinPoint.x + crossLine.MaxPoint.x) / 2, (crossLine.MinPoint.y + crossLine.MaxPoint.y) / 2);
                    XZPoint p2 = new XZPoint((debugLine2.MinPoint.x + debugLine2.MaxPoint.x) / 2, (debugLine2.MinPoint.y + debugLine2.MaxPoint.y) / 2);
                    XZLine debugLine3 = new XZLine(p1, p2);
                    Fabric.axMxDrawXBook.DrawCADColorIndex = 5;
                    ConSet.DrawLineDebug(debugLine3.MinPoint, debugLine3.MaxPoint, Fabric.axMxDrawXBook);
                    XZPoint midPoint = debugLine3.GetMidPoint();
                    Fabric.axMxDrawXBook.DrawText(midPoint.x, midPoint.y, bookCross.handle, 180, 0, 1, 2);
                }
                Fabric.axMxDrawXBook.SaveDwgFile(@"e:/调试梁跨线关联.dwg");
            }
            //设置标注号
            SetBookTextMarkToBeam();
            //将没有合并的梁跨线放置在另外的空表里
            List<XZ_BeamCross> emptyCrossLineList = new List<XZ_BeamCross>();
            //封装
            Root root = new GalriVia.Common.AppEntity.Structure.Root();
            root.unit = new List<UnitItem>();
            // Builds one UnitItem per continuous beam. Crosses are added in the beam's own
            // CrossList order, so output order follows the beam chart.
            foreach (var crossToSearch in continuousBeams)
            {
                bool debugStatus = false;
                if (Fabric.DebugStatus && Fabric.functionBuildContinuousBeamsPairOpenDebug 
                    && crossToSearch.BeamList.Find(a => ConSet.IsPointInPolyLine(Fabric.functionBuildContinuousBeamsPairCheckPoint.x, Fabric.functionBuildContinuousBeamsPairCheckPoint.y, a.Points, 10)) != null)
                {
                    ApplicationLogHelper.Info("*************** BeamChart beamContinuous found BookChart beamContinuous and BeamChart first cross handle = " + crossToSearch.CrossList.First().handle);
                    debugStatus = true;
                }
                //BookChart板的数据封装
                XZ_ContinuousBeam debugBookContinuousBeam = new XZ_ContinuousBeam();
                UnitItem debugBookContinuousBeam2 = new UnitItem();
                //关联所有的跨
                //临时数据块中的跨
                foreach (var item in crossToSearch.CrossList)
                {
                    if (debugStatus)
                    {
                        ApplicationLogHelper.Info("check cross handle = " + item.handle);
                    }
                    if (crossToBeamChartCrossDic.ContainsKey(item))
                    {
                        if (debugStatus)
                        {
                            ApplicationLogHelper.Info("@@@@@@@@@@ Found book cross beam handle = " + crossToBeamChartCrossDic[item].handle );
                        }
                        //找到的替换到数据文件中去,要将临时变量added的数据放进去
                        crossToBeamChartCrossDic[item].handle = item.handle;
                        debugBookContinuousBeam.CrossList.Add(crossToBeamChartCrossDic[item]);
                    }
                    else
                    {
                        if (debugStatus)
                        {
                            ApplicationLogHelper.Info("××××××××× Don't found book cross beam");
                        }
                        //新建跨，设置新的位置
                        XZ_BeamCross newCross = new XZ_BeamCross();
                        newCross.TopMinPoint = new XZPoint(item.TopMinPoint.x + Fabric.realOffsetPoint.x, item.TopMinPoint.y + Fabric.realOffsetPoint.y);
                        newCross.TopMaxPoint = new XZPoint(item.TopMaxPoint.x + Fabric.realOffsetPoint.x, item.TopMaxPoint.y + Fabric.realOffsetPoint.y);
                        newCross.handle = item.handle;
                        debugBookContinuousBeam.CrossList.Add(newCross);
                        emptyCrossLineList.Add(item);
                        emptyCrossHandleList.Add(newCross.handle);
                    }
                }
                // Kept only when debug result saving is on. It is not needed for postData.
                if (Fabric.DebugStatus && Fabric.DebugSaveFileResult)
                {
                    debugBookContinuousBeams.Add(debugBookContinuousBeam);
                }
                //BuildPostData生成处理后的json数据
                debugBookContinuousBeam2 = BuildPostData(debugBookContinuousBeam, crossToSearch, debugStatus);
                root.unit.Add(debugBookContinuousBeam2);
            }
            // Json.NET serializes the whole root, one unit per continuous beam, into the postData
            // field.
            postData = JsonConvert.SerializeObject(root);
            if (Fabric.DebugStatus) ApplicationLogHelper.Info("......................Leave BuildContinuousBeamsPair......................");
        }
    }
}
