/*
 * Two private helpers of StructureRelation that attach nearby annotations to beams and record
 * where row beams cross other beams. GetCommonMarkInfoForSplitCrossByMark reads the shared
 * tmpSemantic_RelationDic to find text marks close to a merged beam. Each accepted mark's texts go
 * into the beam's ALLTopTexts or ALLBottomTexts, and the two lists are swapped if IsRevertLiangXZ
 * says so. GetSplitCrossNodeByIntersect walks a row beam's midlines and finds connecting midlines
 * that intersect them. It writes the results into the row beam's separation dictionaries, the
 * IsBreakCross flag and the caller's break-line list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.Relation;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common;
using GalriVia.Common.AppEntity;
using GalriVia.Common.AppEntity.Structure;

namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        /// <summary>
        /// 梁拆分后借助梁标注作为中间者判断是否和梁是十字
        /// </summary>
        /// <param name="mergedBeam"></param>
        private void GetCommonMarkInfoForSplitCrossByMark(ref XZAppBeam mergedBeam, bool openLocalDebug = false)
        {
            XZSemantic beamSemantic = mergedBeam.SemanticsObj;
            // Indexing the dictionary throws if the beam's semantic has no entry. The filter keeps
            // only relations whose other entity is a TEXT object within a near distance of 200.
            List<XZ_RelationEntity> markList = this.tmpSemantic_RelationDic[beamSemantic].FindAll(a => ((XZSemantic)a.GetREntity(beamSemantic)).OwnerObject == XZ_EAllObect.TEXT && a.NearDistance <= 200);
            // With no qualifying marks, the method goes straight to the revert check below, so an
            // existing top/bottom split can still be swapped.
            if (markList.Count >= 1)
            {
                // Marks are not de-duplicated, so the same text could be added more than once if
                // it appears through several relations.
                foreach (var greatRelat in markList)
                {
                    XZSemantic commonMarkSemantic = (XZSemantic)greatRelat.GetREntity(beamSemantic);
                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("Check commonMarkSemantic handle = " + commonMarkSemantic.handle);
                    }
                    //跳转另一个梁的文字组成的扩展包围框是否在该梁的垂线内
                    if (commonMarkSemantic.TextGroupRecLineList.Count == 4)
                    {
                        // Only marks whose grouped rectangle has exactly four edges are tested.
                        // The fourth edge is compared with the beam. The beam edges come from the
                        // first segment of the top and bottom line lists, and First() throws if
                        // either list is empty.
                        XZLine beamVLine = new XZLine(mergedBeam.TopLineList.First().MinPoint, mergedBeam.TopLineList.First().MaxPoint);
                        XZLine beamYLine = new XZLine(mergedBeam.BottomLineList.First().MinPoint, mergedBeam.BottomLineList.First().MaxPoint);
                        var recLine = commonMarkSemantic.TextGroupRecLineList[3];
                        // The normalised angle is compared with 0.26 rad on both ends. For
                        // example, an angle of 3.0 gives |3.0 − π| ≈ 0.14, so it counts as
                        // parallel. An angle of 1.0 fails both tests and the mark is skipped.
                        double angle = ConSet.TwoLineAngleXZNew(beamVLine.MinPoint, beamVLine.MaxPoint, recLine.MinPoint, recLine.MaxPoint);
                        angle = ConSet.TransferAngle(angle);
                        if (!(angle < 0.26) && !(Math.Abs(angle - Math.PI) < 0.26))
                        {
                            if (openLocalDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××Don't matched the angle and continue");
                            }
                        }
                        else if (ConSet.isTwoLineDisjointProjectionRepeatXZ(beamVLine, (XZLine)recLine, null) || ConSet.isTwoLineDisjointProjectionRepeatXZ(beamYLine, (XZLine)recLine, null))
                        {
                            //文字居中点
                            XZPoint centroidPoint = commonMarkSemantic.Centroid;
                            // The mark defaults to the bottom side. Because the comparison is
                            // strict, a centroid equally far from both edges also goes to the
                            // bottom.
                            bool isInTopBorder = false;
                            //1. 距离梁顶边界近
                            if (ConSet.GetCXDistLine(centroidPoint.x, centroidPoint.y, beamVLine.MinPoint.x, beamVLine.MinPoint.y, beamVLine.MaxPoint.x, beamVLine.MaxPoint.y)
                               < ConSet.GetCXDistLine(centroidPoint.x, centroidPoint.y, beamYLine.MinPoint.x, beamYLine.MinPoint.y, beamYLine.MaxPoint.x, beamYLine.MaxPoint.y))
                            {
                                isInTopBorder = true;
                                if (openLocalDebug)
                                {
                                    ApplicationLogHelper.Info("Meet the projection restriction and set to top");
                                }
                            }
                            else
                            {
                                if (openLocalDebug)
                                {
                                    ApplicationLogHelper.Info("Meet the projection restriction and set to bottom");
                                }
                            }
                            // Each sub object is cast to a geometry entity whose first child must
                            // be an XZText. Any other shape throws an InvalidCastException.
                            foreach (var subObj in commonMarkSemantic.SubObjectList)
                            {
                                XZText markSubText = (XZText)((XZGeometryEnity)subObj).SubObjectList.First();
                                if (isInTopBorder)
                                {
                                    mergedBeam.ALLTopTexts.Add(markSubText);
                                    if (openLocalDebug)
                                    {
                                        ApplicationLogHelper.Info("Add to top markSubText handle = " + markSubText.handle);
                                    }
                                }
                                else
                                {
                                    mergedBeam.ALLBottomTexts.Add(markSubText);
                                    if (openLocalDebug)
                                    {
                                        ApplicationLogHelper.Info("Add to bottom markSubText handle = " + markSubText.handle);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (openLocalDebug)
                            {
                                ApplicationLogHelper.Info("××××××××Don't meet the projection restriction");
                            }
                        }
                    }
                }
            }
            // The swap runs on the combined lists, so texts added earlier by other code are
            // swapped together with the ones added here.
            if (IsRevertLiangXZ(mergedBeam.ALLTopTexts, mergedBeam))
            {
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("Revert beam text direction");
                }
                // The temporary list keeps the old top texts so the two lists can be exchanged in
                // place without creating new list instances on the beam.
                List<XZText> tmpALLBottomlTexts = new List<XZText>();
                tmpALLBottomlTexts.AddRange(mergedBeam.ALLTopTexts);
                mergedBeam.ALLTopTexts.Clear();
                mergedBeam.ALLTopTexts.AddRange(mergedBeam.ALLBottomTexts);
                mergedBeam.ALLBottomTexts.Clear();
                mergedBeam.ALLBottomTexts.AddRange(tmpALLBottomlTexts);
            }
        }

        /// <summary>
        /// 扫描与相交的线
        /// </summary>
        /// <param name="rowBeam">行梁</param>
        /// <param name="rowBeamMidLineList">该梁下的所有中线，包含拆分的线（理论添加都是一一对应的）</param>
        /// <param name="midLineHandleToBeamListDic">所有梁中线下的所有中线句柄串与梁List字典</param>
        /// <param name="allRowBeamConnectMidLineList">行梁上额外添加的中线字典</param>
        private void GetSplitCrossNodeByIntersect(ref XZ_BeamRow rowBeam, List<XZLine> rowBeamMidLineList, Dictionary<string, List<XZAppBeam>> midLineHandleToBeamListDic, List<XZObject> allRowBeamConnectMidLineList, List<XZObject> allMainRowBeamMidLineList = null, List<XZLine> rowBeamHasBreakLineList = null, bool openLocalDebug = false)
        {
            // Each midline is processed on its own. Results accumulate in rowBeam and
            // rowBeamHasBreakLineList across all midlines and all nearby lines.
            foreach (XZLine currentMidLineLine in rowBeamMidLineList)
            {
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("current midLine handle = " + currentMidLineLine.handle + " and it belong the beam as follows:");
                    foreach (var beam in midLineHandleToBeamListDic[currentMidLineLine.handle])
                    {
                        ApplicationLogHelper.Info("subBeam handle = " + beam.handle);
                    }
                }
                //框选+2N米的外扩范围查找附近的相交梁边界，修正（之所以外扩，是因为行梁与原相交线在拆分前没有距离，拆分后出现轻微间隙导致问题commontest.dwg中id=A2:032的38,41）
                List<XZObject> rowBeamNearyEdgeLineList = new List<XZObject>();
                // The search box is the midline's bounding box grown by 50 on every side. For
                // example, a midline from (0,0) to (1000,0) searches the box (−50,−50) to
                // (1050,50).
                XZPoint xMin = new XZPoint();
                XZPoint xMax = new XZPoint();
                xMin.x = Math.Min(currentMidLineLine.MinPoint.x, currentMidLineLine.MaxPoint.x) - 50;
                xMin.y = Math.Min(currentMidLineLine.MinPoint.y, currentMidLineLine.MaxPoint.y) - 50;
                xMax.x = Math.Max(currentMidLineLine.MinPoint.x, currentMidLineLine.MaxPoint.x) + 50;
                xMax.y = Math.Max(currentMidLineLine.MinPoint.y, currentMidLineLine.MaxPoint.y) + 50;
                ConSet.GetRECIntersectObject(xMin, xMax, allRowBeamConnectMidLineList, ref rowBeamNearyEdgeLineList, false);
                //处理附近梁边界的线段求交
                foreach (XZObject nb in rowBeamNearyEdgeLineList)
                {
                    XZPoint ihPoint = new XZPoint();
                    // Candidates from the box search are only near the midline. A real segment
                    // intersection is still required before any beam bookkeeping happens.
                    if (!ConSet.GetIntersection(currentMidLineLine.StartPoint, currentMidLineLine.EndPoint, nb.MinPoint, nb.MaxPoint, ref ihPoint, 1, 0.005))
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("Don't intersection with nearby line handle = " + nb.handle);
                        }
                        continue;
                    }
                    // The lookup uses the current midline's handle, not the nearby line's.
                    // Midlines with no beam mapping are skipped for every candidate.
                    if (!midLineHandleToBeamListDic.ContainsKey(currentMidLineLine.handle))
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("mainMidLineHandleToBeamListDic don't contain nearby line handle = " + nb.handle);
                        }
                        continue;
                    }
                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("Intersection with line handle = " + nb.handle);
                    }

                    //修正需要考虑，行梁处于主梁上方断开，下方行梁未断开
                    if (allMainRowBeamMidLineList != null && allMainRowBeamMidLineList.Contains(nb))
                    {
                        // A crossing with a main row beam's midline only matters when the midline
                        // maps to exactly two beams. Then the first beam is flagged IsBreakCross
                        // and the midline is recorded. A caller that passes
                        // allMainRowBeamMidLineList must also pass a non-null
                        // rowBeamHasBreakLineList, because Add is called on it.
                        List<XZAppBeam> tmpBeamList = midLineHandleToBeamListDic[currentMidLineLine.handle];
                        if (tmpBeamList.Count == 2)
                        {
                            tmpBeamList.First().IsBreakCross = true;
                            rowBeamHasBreakLineList.Add(currentMidLineLine);
                            if (openLocalDebug)
                            {
                                ApplicationLogHelper.Info("Break by main beam for currentBeamList handle = " + tmpBeamList.First().handle + " and nextBeamList handle = " + tmpBeamList.Last().handle);
                            }
                        }
                    }
                    else
                    {
                        //设置
                        List<XZAppBeam> tmpBeamList = midLineHandleToBeamListDic[currentMidLineLine.handle];
                        // When one beam owns the midline, every crossing line is collected under
                        // that beam's handle, so several intersections give a list with several
                        // entries. Counts other than one or two are ignored.
                        if (tmpBeamList.Count == 1)
                        {
                            XZAppBeam currentBeam = tmpBeamList.First();
                            if (rowBeam.SeparateOneBeamHandleByNodeToBreakLineDic.ContainsKey(currentBeam.handle))
                            {
                                rowBeam.SeparateOneBeamHandleByNodeToBreakLineDic[currentBeam.handle].Add(nb);
                            }
                            else
                            {
                                List<XZObject> tmp = new List<XZObject>();
                                tmp.Add(nb);
                                rowBeam.SeparateOneBeamHandleByNodeToBreakLineDic.Add(currentBeam.handle, tmp);

                            }
                            if (openLocalDebug)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@@@ By node set nearby line handle = " + nb.handle + " to currentBeam handle = " + tmpBeamList.First().handle);
                            }
                        }
                        else if (tmpBeamList.Count == 2)
                        {
                            // With two beams, the first and last entries are treated as the
                            // segments before and after the crossing node.
                            XZAppBeam currentBeam = tmpBeamList.First();
                            XZAppBeam nextBeam = tmpBeamList.Last();
                            // Only the first crossing found for a given current beam is kept.
                            // Later crossings for the same handle leave the stored partner
                            // unchanged.
                            if (!rowBeam.SeparateSectionHandleByNodeDic.ContainsKey(currentBeam.handle))
                            {
                                rowBeam.SeparateSectionHandleByNodeDic.Add(currentBeam.handle, nextBeam.handle);
                                if (openLocalDebug)
                                {
                                    ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@@@ By node set nearby line handle = " + nb.handle + " to currentBeam handle = " + currentBeam.handle + " and nextBeam handle = " + nextBeam.handle);
                                }
                            }
                            else
                            {
                                // This conflict message is logged whether or not openLocalDebug is
                                // set.
                                ApplicationLogHelper.Info("×××××××Want set break currentBeam.handle = " + currentBeam.handle + " with nextBeam.handle = " + nextBeam.handle + " but currentBeam.handle have break with beam handle = " + rowBeam.SeparateSectionHandleByNodeDic[currentBeam.handle]);
                            }
                        }
                    }
                }
            }

        }
    }
}
