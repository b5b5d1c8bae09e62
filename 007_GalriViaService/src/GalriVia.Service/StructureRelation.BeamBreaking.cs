/*
 * Splits one merged beam in a beam row into shorter beams wherever a marked break line crosses
 * between two of its consecutive sub-geometries. The method walks the merged beam's ordered
 * sub-geometry list and gathers runs of sub-geometries until a break line or the end of the list
 * closes the run. Each closed run becomes a new XZAppBeam, with top and bottom lines spanning the
 * run's outermost axis points and a new semantic object and centroid. After the walk, the
 * concentrated label text goes to the nearest new beam. The new beams then take the merged beam's
 * slot in rowBeam.BeamList, and the section-link dictionaries that pointed at the merged beam are
 * re-pointed to the new end beams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        private void BreakOneBeamByBreakLineList(ref XZ_BeamRow rowBeam, XZAppBeam mergedBeam, List<XZObject> breakLineList, bool openLocalDebug = false)
        {
            if (openLocalDebug)
            {
                ApplicationLogHelper.Info("Enter function BreakOneBeamByBreakLineList");
            }

            // When Fabric.DebugStatus is set, this check is skipped, so a beam that is not in the
            // row is still processed.
            if (!Fabric.DebugStatus && !rowBeam.BeamList.Contains(mergedBeam))
            {
                ApplicationLogHelper.Englog("########### !rowBeam.BeamList.Contains(mergedBeam)");
                return;
            }
            List<XZObject> subGeomListByMarkMergedBeam = new List<XZObject>();
            // The sub-geometry list is keyed by the handle of the first sub-object of the merged
            // beam's semantic entity, and it is read in order, so its order decides how the
            // segments are formed; the dictionary indexer throws if no entry exists for that
            // handle.
            subGeomListByMarkMergedBeam = beamGeomHandleToSubGeomList[((XZGeometryEnity)(mergedBeam.SemanticsObj)).SubObjectList[0].handle];

            // The merged beam's first top and bottom lines are used later only to decide which
            // rebuilt edge is top and which is bottom.
            XZObject mergedTopLine = mergedBeam.TopLineList.First();
            XZObject mergedBottomLine = mergedBeam.BottomLineList.First();


            //用于记录打断后的多个新梁实体
            List<XZAppBeam> newBeamList = new List<XZAppBeam>();
            //用于记录打断后的一段新梁实体
            XZAppBeam newBeam = new XZAppBeam();
            //用于记录打断后的一段新梁的所有子几何
            List<XZObject> newSubGeomList = new List<XZObject>();


            //用打断线打断这个复合的局部梁几何
            for (int i = 0; i <= subGeomListByMarkMergedBeam.Count - 1; i++)
            {
                // Runs are built by accumulation: for sub-geometries [A,B,C] with a break line
                // only between B and C, i=0 adds A and continues, i=1 adds B and closes segment
                // [A,B], and i=2 adds C and closes segment [C] because it is last.
                XZObject currentSubGeom = subGeomListByMarkMergedBeam[i];

                newSubGeomList.Add(currentSubGeom);


                //如果不是集合中最后一个, 计算前后两两相连的梁之间的连线
                XZPoint outPt = new XZPoint();
                XZObject breakLine = null;
                if (i < subGeomListByMarkMergedBeam.Count - 1)
                {
                    //由相连的梁中心组成的连线
                    XZObject nextSubGeom = subGeomListByMarkMergedBeam[i + 1];
                    // The test line joins the centroids of this sub-geometry and the next, so a
                    // break line counts only if it lies between two neighbouring pieces.
                    XZLine centerLine = new XZLine(((XZGeometryEnity)currentSubGeom).Centroid, ((XZGeometryEnity)nextSubGeom).Centroid);

                    //找到与中心线相交的一个标记打断线
                    breakLine = breakLineList.Find(a => ConSet.GetIntersection(centerLine.StartPoint, centerLine.EndPoint, a.MinPoint, a.MaxPoint, ref outPt, 1d, 0.005));
                }
                //如果识别的两个梁几何之间没有需要打断的打断线，跳出本次循环
                if(breakLine == null && i < subGeomListByMarkMergedBeam.Count - 1)
                {
                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("breakLine == null and index == subParallelineList.Count - 1");
                    }
                    // The current sub-geometry stays in newSubGeomList, so it becomes part of the
                    // segment closed at the next break or at the end.
                    continue;
                }
                else
                {
                    //否则，如果是一段梁的最后一个几何，用几何的两个缩图框组成。
                    //如果合并的子梁组合大于1个梁组合
                    List<XZPoint> pointList1 = new List<XZPoint>();
                    List<XZPoint> pointList2 = new List<XZPoint>();
                    // Both firstSubLine and lastSubLine are taken from the first sub-geometry of
                    // the current run, and they serve as the reference pair for sorting every
                    // later piece into pointList1 or pointList2.
                    XZObject firstSubLine = ((XZGeometryEnity)newSubGeomList.First()).SubObjectList.First();
                    XZObject lastSubLine = ((XZGeometryEnity)newSubGeomList.First()).SubObjectList.Last();


                    //计算两根轴线同分的点（为确定起点和终点确定位置）
                    if (newSubGeomList.Count >= 2)
                    {
                        pointList1.Add(firstSubLine.MinPoint);
                        pointList1.Add(firstSubLine.MaxPoint);
                        pointList2.Add(lastSubLine.MinPoint);
                        pointList2.Add(lastSubLine.MaxPoint);

                        // Each later sub-geometry gives the endpoints of its two axis lines; the
                        // one that ConSet.IsTwoLineParallel matches against firstSubLine within
                        // Fabric.VerticalMaxDistance goes to pointList1, so each list gathers one
                        // side of the beam across the whole run.
                        for (int j = 1; j < newSubGeomList.Count; j++)
                        {
                            XZGeometryEnity subGeomItem = (XZGeometryEnity)newSubGeomList[j];
                            if (openLocalDebug)
                            {
                                ApplicationLogHelper.Info("merged sub currentSubGeom handle = " + subGeomItem.handle);
                            }

                            //计算子几何中与梁轴线距离更近的一条轴线
                            if (ConSet.IsTwoLineParallel(subGeomItem.SubObjectList[0], firstSubLine, Fabric.VerticalMaxDistance))
                            {
                                pointList1.Add(subGeomItem.SubObjectList[0].MinPoint);
                                pointList1.Add(subGeomItem.SubObjectList[0].MaxPoint);
                                pointList2.Add(subGeomItem.SubObjectList[1].MinPoint);
                                pointList2.Add(subGeomItem.SubObjectList[1].MaxPoint);
                            }
                            else
                            {
                                pointList1.Add(subGeomItem.SubObjectList[1].MinPoint);
                                pointList1.Add(subGeomItem.SubObjectList[1].MaxPoint);
                                pointList2.Add(subGeomItem.SubObjectList[0].MinPoint);
                                pointList2.Add(subGeomItem.SubObjectList[0].MaxPoint);
                            }
                        }

                    }
                    else if (newSubGeomList.Count == 1)
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("merged one currentSubGeom handle = " + newSubGeomList.First().handle);
                        }
                        // A single-piece run uses just its own two lines, which gives two points
                        // per side.
                        pointList1.Add(firstSubLine.MinPoint);
                        pointList1.Add(firstSubLine.MaxPoint);
                        pointList2.Add(lastSubLine.MinPoint);
                        pointList2.Add(lastSubLine.MaxPoint);
                    }


                    // Points are sorted along x for a horizontal reference line and along y
                    // otherwise, so the first and last entries are the extreme ends of that side
                    // across the run.
                    if (ConSet.isHorizLineXZ(firstSubLine))
                    {
                        pointList1 = pointList1.OrderBy(a => a.x).ToList();
                        pointList2 = pointList2.OrderBy(a => a.x).ToList();
                    }
                    else
                    {
                        pointList1 = pointList1.OrderBy(a => a.y).ToList();
                        pointList2 = pointList2.OrderBy(a => a.y).ToList();

                    }

                    XZLine newTopLine = new XZLine();
                    XZLine newBottomLine = new XZLine();
                    //计算划分后，哪条梁线离原梁的上边线更近
                    double cxDist1 = ConSet.GetCXDistLine(pointList1[0].x, pointList1[0].y, mergedTopLine.MinPoint.x, mergedTopLine.MinPoint.y, mergedTopLine.MaxPoint.x, mergedTopLine.MaxPoint.y);
                    double cxDist2 = ConSet.GetCXDistLine(pointList1[0].x, pointList1[0].y, mergedBottomLine.MinPoint.x, mergedBottomLine.MinPoint.y, mergedBottomLine.MaxPoint.x, mergedBottomLine.MaxPoint.y);
                    if (cxDist1 < cxDist2)
                    {
                        newTopLine.MinPoint = pointList1.First();
                        newTopLine.MaxPoint = pointList1.Last();
                        newBottomLine.MinPoint = pointList2.First();
                        newBottomLine.MaxPoint = pointList2.Last();
                    }
                    else
                    {
                        newBottomLine.MinPoint = pointList1.First();
                        newBottomLine.MaxPoint = pointList1.Last();
                        newTopLine.MinPoint = pointList2.First();
                        newTopLine.MaxPoint = pointList2.Last();
                    }

                    // Each new beam receives exactly one top line and one bottom line, because a
                    // fresh XZAppBeam is created after every segment is stored.
                    newBeam.TopLineList.Add(newTopLine);
                    newBeam.BottomLineList.Add(newBottomLine);


                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("newBeam handle = " + newBeam.handle + ", newTopLine handle = " + newTopLine.handle + ", newBottomLine handle = " + newBottomLine.handle);
                        // In debug mode, the two new edge lines are drawn in colour index 2, and
                        // the drawing is saved to a DWG file named after their handles.
                        Fabric.axMxDrawX1.DrawCADColorIndex = 2;

                        ConSet.DrawLineDebug(newTopLine.MinPoint, newTopLine.MaxPoint, null, newTopLine.handle);
                        ConSet.DrawLineDebug(newBottomLine.MinPoint, newBottomLine.MaxPoint, null, newBottomLine.handle);
                        Fabric.axMxDrawX1.SaveDwgFile("e:/newTopLineHandle" + newTopLine.handle + "-newBottomLineHandle" + newBottomLine.handle + ".dwg");
                    }


                    //计算打断后的梁的端点
                    newBeam.Points.Add(newTopLine.MinPoint);
                    newBeam.Points.Add(newTopLine.MaxPoint);
                    newBeam.Points.Add(newBottomLine.MaxPoint);
                    newBeam.Points.Add(newBottomLine.MinPoint);

                    //标记为打断后的梁
                    if ((i < subGeomListByMarkMergedBeam.Count - 1)
                        || (i == subGeomListByMarkMergedBeam.Count - 1 && mergedBeam.IsBreakCross))
                    {
                        newBeam.IsBreakCross = true;
                    }

                    //设置打断后， 新梁的语义部分
                    XZSemantic newBeamSemantic = new XZSemantic();
                    newBeamSemantic.GeometryType = ((XZGeometryEnity)(mergedBeam.SemanticsObj)).GeometryType;

                    // The rebuilt entity holds the top lines followed by the bottom lines and
                    // keeps the merged beam's GeometryType, and it is wrapped in a new XZSemantic
                    // that becomes the beam's SemanticsObj.
                    XZGeometryEnity newTopOrBottomLine = new XZGeometryEnity();
                    newTopOrBottomLine.GeometryType = ((XZGeometryEnity)(mergedBeam.SemanticsObj)).GeometryType;

                    newTopOrBottomLine.SubObjectList.AddRange(newBeam.TopLineList);
                    newTopOrBottomLine.SubObjectList.AddRange(newBeam.BottomLineList);

                    newBeamSemantic.SubObjectList.Add(newTopOrBottomLine);

                    newBeam.SemanticsObj = newBeamSemantic;
                    //设置重心
                    newBeam.Centroid = new XZPoint((newTopLine.MinPoint.x + newBottomLine.MaxPoint.x) / 2, (newTopLine.MinPoint.y + newBottomLine.MaxPoint.y) / 2);

                    newBeamList.Add(newBeam);
                    //创建一个新梁实体
                    newBeam = new XZAppBeam();

                    //清除本段梁的子几何
                    newSubGeomList.Clear();
                }
            }

            //给集中标注文字附加到分段后距离集中标注线最近的一段梁
            if (mergedBeam.ConcentratedTexts != null)
            {
                //取出集中标注线对象
                XZObject textLineObj = ((XZGeometryEnity)(mergedBeam.ConcentratedTexts.SemanticsObj)).LineList.Last();

                //存储距离集中标线最短的梁
                XZAppBeam minDistBeam = null;
                // Starting at double.MaxValue guarantees that the first new beam is taken. Because
                // the comparison is strict, the earliest beam wins when distances are equal.
                double minDistMinText = double.MaxValue;
                //取出所有划分的新梁，遍历所有新梁与布置线最近的一个
                foreach (var breakBeam in newBeamList)
                {
                    XZObject topLineObj = breakBeam.TopLineList.First();
                    XZObject bottomLineObj = breakBeam.BottomLineList.First();

                    //计算梁四周到集中标注线的最短距离
                    double dist01 = ConSet.GetNearestDistance(textLineObj.MinPoint, topLineObj.MinPoint, topLineObj.MaxPoint);
                    double dist02 = ConSet.GetNearestDistance(textLineObj.MinPoint, bottomLineObj.MinPoint, bottomLineObj.MaxPoint);
                    double dist03 = ConSet.GetNearestDistance(textLineObj.MaxPoint, topLineObj.MinPoint, topLineObj.MaxPoint);
                    double dist04 = ConSet.GetNearestDistance(textLineObj.MaxPoint, bottomLineObj.MinPoint, bottomLineObj.MaxPoint);

                    // A beam's distance is the smallest of four values: each leader endpoint
                    // measured to its top and bottom lines.
                    double nearDistance = Math.Min(Math.Min(dist01, dist02), Math.Min(dist03, dist04));
                    if (nearDistance < minDistMinText)
                    {
                        minDistMinText = nearDistance;
                        minDistBeam = breakBeam;
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("nearDistance = " + nearDistance + ", minDistBeam handle = " + minDistBeam.handle);
                        }
                    }
                }
                //设置这段新梁的集中标注线
                minDistBeam.ConcentratedTexts = mergedBeam.ConcentratedTexts;
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("Set ConcentratedTexts handle = " + minDistBeam.ConcentratedTexts.SemanticsObj.handle + " to beam handle = " + minDistBeam.handle);
                }
            }

            //子梁删除集合中的合并段梁，并添加打断后的新梁
            if (rowBeam.BeamList.Count == 1)
            {
                //直接替换成打断后的梁
                rowBeam.BeamList.Clear();
                // When the merged beam is the only member of the row, the new beams replace the
                // list wholesale, and no neighbour links need updating.
                rowBeam.BeamList.AddRange(newBeamList);
            }
            else
            {
                //1)要保留排序
                int index = rowBeam.BeamList.FindIndex(a => a.handle == mergedBeam.handle);
                int lastOrFirstIndex = 0;
                //源梁位于容器中间，需要判断打断后新梁列表的顺序
                if (index < rowBeam.BeamList.Count - 1)
                {
                    //取出源梁的后一段梁
                    lastOrFirstIndex = index + 1;
                    XZPoint nextBeamCenter = rowBeam.BeamList[lastOrFirstIndex].Centroid;

                    //打断后两段新梁中，与第一段距离到下一段梁更近
                    double distToNextBeam1 = newBeamList.First().Centroid.DistanceTo(nextBeamCenter);
                    double distToNextBeam2 = newBeamList.Last().Centroid.DistanceTo(nextBeamCenter);
                    if (distToNextBeam1 < distToNextBeam2)
                    {
                        newBeamList.Reverse();
                    }
                }
                else if (index == rowBeam.BeamList.Count - 1)
                {
                    //取出源梁的前一段梁
                    lastOrFirstIndex = index - 1;
                    XZPoint lastBeamCenter = rowBeam.BeamList[lastOrFirstIndex].Centroid;

                    //打断后两段新梁中，与第一段距离到前一段梁更近
                    double distToLastBeam1 = newBeamList.First().Centroid.DistanceTo(lastBeamCenter);
                    double distToLastBeam2 = newBeamList.Last().Centroid.DistanceTo(lastBeamCenter);
                    if (distToLastBeam1 > distToLastBeam2)
                    {
                        newBeamList.Reverse();
                    }
                }

                //存储合并段的前一段的HandleMap字典断点，如果不为null, 需要修改成打断得到的新梁来替换
                string preBeamHandle = null;
                string nextBeamHnalde = null;
                if (index > 0)
                {
                    preBeamHandle = rowBeam.BeamList[index - 1].handle;
                }
                //存储合并段的后一段的HandleMap字典断点，如果不为null, 需要修改成打断得到的新梁来替换
                if (index < rowBeam.BeamList.Count - 1)
                {
                    nextBeamHnalde = rowBeam.BeamList[index + 1].handle;
                }
                
                // Removing the merged beam and then inserting at the same index puts the new
                // segments exactly in its former position, and the row order is preserved.
                rowBeam.BeamList.Remove(mergedBeam);
                rowBeam.BeamList.InsertRange(index, newBeamList);

                //清除全局的，合并的一段梁信息
                beamList.Remove(mergedBeam);

                //打印出最终的梁对象
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("After break by mark, the rowBeam new sub subBeam as follows");
                    foreach (var subBeam in rowBeam.BeamList)
                    {
                        ApplicationLogHelper.Info("After break by mark,the rowBeam new sub subBeam handle = " + subBeam.handle);
                    }
                }

                //分别处理分段字典中的前一段和后一段
                if (preBeamHandle != null)
                {
                    //检测前一段梁是否被添加到分段端点字典
                    if (rowBeam.SeparateSectionHandleByNodeDic.FirstOrDefault(a => a.Key == preBeamHandle && a.Value == mergedBeam.handle).Key != null)
                    {
                        // A Dictionary value cannot be changed through its key alone here, so the
                        // entry is removed and added again, now pointing from the previous beam to
                        // the first new segment.
                        rowBeam.SeparateSectionHandleByNodeDic.Remove(preBeamHandle);
                        rowBeam.SeparateSectionHandleByNodeDic.Add(preBeamHandle, newBeamList.First().handle);
                    }
                    //检测前一段梁是否被添加到分段开洞字典
                    if (rowBeam.SeparateSectionHandleByMarkDic.FirstOrDefault(a => a.Key == preBeamHandle && a.Value == mergedBeam.handle).Key != null)
                    {
                        rowBeam.SeparateSectionHandleByMarkDic.Remove(preBeamHandle);
                        rowBeam.SeparateSectionHandleByMarkDic.Add(preBeamHandle, newBeamList.First().handle);
                    }
                }
                if (nextBeamHnalde != null)
                {
                    // A link from the merged beam to the next beam is rekeyed, so that the last
                    // new segment now points to the next beam.
                    if (rowBeam.SeparateSectionHandleByNodeDic.FirstOrDefault(a => a.Key == mergedBeam.handle && a.Value == nextBeamHnalde).Key != null)
                    {
                        rowBeam.SeparateSectionHandleByNodeDic.Remove(mergedBeam.handle);
                        rowBeam.SeparateSectionHandleByNodeDic.Add(newBeamList.Last().handle, nextBeamHnalde);
                    }
                    // The same rekeying is applied to the mark-based section dictionary, which is
                    // kept in step with the node-based one.
                    if (rowBeam.SeparateSectionHandleByMarkDic.FirstOrDefault(a => a.Key == mergedBeam.handle && a.Value == nextBeamHnalde).Key != null)
                    {
                        rowBeam.SeparateSectionHandleByMarkDic.Remove(mergedBeam.handle);
                        rowBeam.SeparateSectionHandleByMarkDic.Add(newBeamList.Last().handle, nextBeamHnalde);
                    }
                }
            }

            // Debug mode logs the final handle order of the row, for comparison with the order
            // logged inside the multi-beam branch.
            if (openLocalDebug)
            {
                ApplicationLogHelper.Info("Leave BreakOneBeamByBreakLineList the new rowBeam sub Beam as follows:");
                foreach (var subBeam in rowBeam.BeamList)
                {
                    ApplicationLogHelper.Info("subBeam.handle = " + subBeam.handle);
                }
            }
        }
    }
}
