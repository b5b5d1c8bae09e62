/*
 * Attaches drawing text marks to beam crosses by filling each cross's top and bottom left, centre
 * and right text lists. First, any beam that carries a concentrated text group passes its texts to
 * its cross's top_group_texts. Common marks are then placed in four passes: one-sided marks from
 * their distance dictionaries; marks with mark lines by a 20% nearer-cross test; marks too close
 * to call, which try the upper cross and then the lower one; and leftover marks with a negative
 * distance, by plain nearness. Each common-mark placement asks SetTextLMRAttNewXZ for an L, M or R
 * slot, and the later passes reject a slot that already holds text from one of the mark's geometry
 * entities. Marks that get no slot, or that clash on both crosses tried, are added to
 * remainMarkList, and debug mode draws the result and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.AppEntity;
using GalriVia.Common.AppEntity.Structure;
using static GalriVia.Common.EnumRelation;
using AxMxDrawXLib;
using GalriVia.EngineModel;

namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        /// <summary>
        /// Changes shared state: the cross text lists, remainMarkList, debugMarkToBeamCrossDic and
        /// hasSearchedTextGroupList. Keys of toTopObjectDist and toBottomObjectDist are cast
        /// straight to XZ_BeamCross, so every key must be a cross. The lists are only ever appended
        /// to, so a second call on the same data adds the same texts again.
        /// </summary>
        private void SetTextMarkToBeamCross()
        {
            // Entry and exit are logged only when DebugStatus is set.
            if (Fabric.DebugStatus)
                ApplicationLogHelper.Info("......................Enter SetTextMarkToBeam......................");

            // Runs before any mark is sorted, because every pass below reads each common mark's
            // toTopObjectDist and toBottomObjectDist and uses only the first entry of each.
            BuildCommonMarkNearbyRelation();
            var concentratedMarkList = allTextGroupList.FindAll(a => a is XZAppConcentratedMark);
            var allCommonMarkList = allTextGroupList.FindAll(a => a is XZAppCommonMark);
            // Marks with at least one mark line go to the 20% nearness pass. Marks with none go to
            // the one-sided pass and then to the final fallback pass.
            var commonOneBeamList = allCommonMarkList.FindAll(a => ((XZAppCommonMark)a).MarkLineList.Count >= 1);
            var commonOneOrZeroBeamList = allCommonMarkList.Except(commonOneBeamList).ToList();
            // Concentrated texts need no geometry test: each beam that carries a ConcentratedTexts
            // group adds the group's texts to its own cross, in beam order.
            foreach (var crossObject in allCrossList)
            {
                bool debug = false;
                // Per-item debug tracing is switched on only when the configured check point lies
                // inside the item's polygon, so logs stay limited to one spot of the drawing.
                if (Fabric.DebugStatus && Fabric.functionSetTextMarkToBeamOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionSetTextMarkToBeamCheckPoint.x, Fabric.functionSetTextMarkToBeamCheckPoint.y, crossObject.Points))
                {
                    ApplicationLogHelper.Info(@"****************************Check subCross.BeamList.First().SemanticsObj handle = " + crossObject.BeamList.First().SemanticsObj.handle);
                    debug = true;
                }
                foreach (var beamInCross in crossObject.BeamList)
                {
                    if (beamInCross.ConcentratedTexts != null)
                    {
                        crossObject.top_group_texts.AddRange(beamInCross.ConcentratedTexts.TextList);
                        if (debug) ApplicationLogHelper.Info(@"@@@@@@@@@@@@@@@@ Set concentratedMark handle = " + beamInCross.ConcentratedTexts.SemanticsObj.handle + " to cross and the cross first beam handle = " + crossObject.BeamList.First().handle);
                        // This Add runs whatever the debug flags are. Dictionary.Add throws on a
                        // repeated key, so one ConcentratedTexts group must not sit on two beams.
                        debugMarkToBeamCrossDic.Add(beamInCross.ConcentratedTexts, crossObject);
                    }
                }
            }
            //公共符号处理，共有3种情况：1.符号上方紧邻一根梁且下方也紧邻一根梁，2.符号上方紧邻一根梁，3.符号下方紧邻一根梁
            var cannotSetList = new List<XZAppTextGroup>();
            // cannotSetList, declared just above, gathers the marks that did get placed, so the
            // later Except calls drop them from the fallback list.
            foreach (var mark in commonOneOrZeroBeamList)
            {
                bool debug = false;
                if (Fabric.DebugStatus && Fabric.functionSetTextMarkToBeamOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionSetTextMarkToBeamCheckPoint.x, Fabric.functionSetTextMarkToBeamCheckPoint.y, mark.SemanticsObj.Points))
                {
                    ApplicationLogHelper.Info(@"****************************Check commonMark handle = " + mark.SemanticsObj.handle + " has one beam");
                    debug = true;
                }
                var curCommon = (XZAppCommonMark)mark;
                // && binds tighter than ||, so the test reads: only a lower cross is known, or
                // there is one of each with distTop above zero and distBottom below zero. For
                // example, top 4 and bottom -2 take this branch; top 4 and bottom 3 do not, and
                // they are also skipped by the final pass because neither value is negative.
                if (curCommon.toTopObjectDist.Count == 0 && curCommon.toBottomObjectDist.Count == 1
                    || curCommon.toTopObjectDist.Count == 1 && curCommon.toBottomObjectDist.Count == 1 && curCommon.toTopObjectDist.First().Value > 0 && curCommon.toBottomObjectDist.First().Value < 0)
                {
                    if (debug) ApplicationLogHelper.Info(@"Set text to bottom beam handle = " + curCommon.toBottomObjectDist.First().Key.handle);
                    // The lower cross takes the mark. Its span is measured on its top edge and the
                    // texts go to its top lists, the side facing the mark.
                    var crossObject = (XZ_BeamCross)curCommon.toBottomObjectDist.First().Key;
                    var line = new XZLine(crossObject.TopMinPoint, crossObject.TopMaxPoint);
                    bool cannotSet = false;
                    List<XZText> target = null;
                    var curText = mark.TextList.First();
                    // Only the group's first text decides the slot, and the whole group follows
                    // it. On cannotSet the mark goes to remainMarkList, but since it is not in
                    // cannotSetList it also stays in commonOneOrZeroBeamList for the final pass.
                    var location = SetTextLMRAttNewXZ(line, curText, out cannotSet);
                    if (cannotSet)
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"Text don't on cross");
                        remainMarkList.Add(mark);
                        continue;
                    }
                    // The returned slot picks one of the three top lists of the lower cross.
                    if (location == @"L")
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"Text on cross location == L");
                        target = crossObject.top_left_texts;
                    }
                    else if (location == @"M")
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"Text on cross location == M");
                        target = crossObject.top_center_texts;
                    }
                    else if (location == @"R")
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"Text on cross location == R");
                        target = crossObject.top_right_texts;
                    }
                    target.AddRange(mark.TextList);
                    // Recording the mark in cannotSetList is what removes it from the fallback
                    // pass after this loop.
                    cannotSetList.Add(mark);
                    if (debug) ApplicationLogHelper.Info(@"@@@@@@@@@@@@@@@@ Set commonMark handle = " + mark.SemanticsObj.handle + " to cross and the cross first beam handle = " + crossObject.BeamList.First().handle);
                    // Debug bookkeeping only; it does not change where the texts go.
                    if (Fabric.DebugStatus)
                    {
                        if (Fabric.functionSetTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult)
                            debugMarkToBeamCrossDic.Add(mark, crossObject);
                    }
                    // Marks are recorded as searched only when text debugging is on.
                    if (Fabric.DebugStatusText)
                        hasSearchedTextGroupList.Add(mark);
                    continue;
                }
                // Mirror of the branch above: only an upper cross is known, or there is one of
                // each with distTop below zero and distBottom above zero, for example top -3 and
                // bottom 5. The mark then joins the upper cross's bottom lists.
                if (curCommon.toTopObjectDist.Count == 1 && curCommon.toBottomObjectDist.Count == 0
                    || curCommon.toTopObjectDist.Count == 1 && curCommon.toBottomObjectDist.Count == 1 && curCommon.toTopObjectDist.First().Value < 0 && curCommon.toBottomObjectDist.First().Value > 0)
                {
                    if (debug) ApplicationLogHelper.Info(@"Set text to top beam handle = " + curCommon.toTopObjectDist.First().Key.handle);
                    var crossObject = (XZ_BeamCross)curCommon.toTopObjectDist.First().Key;
                    // The slot is still measured on the upper cross's top edge (TopMinPoint to
                    // TopMaxPoint), even though the texts land in its bottom lists.
                    var line = new XZLine(crossObject.TopMinPoint, crossObject.TopMaxPoint);
                    bool cannotSet = false;
                    List<XZText> target = null;
                    var curText = mark.TextList.First();
                    var location = SetTextLMRAttNewXZ(line, curText, out cannotSet);
                    if (cannotSet)
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"Text don't on cross");
                        // Same as the branch above: a mark with no slot is sent to remainMarkList
                        // and also stays in the list for the final pass.
                        remainMarkList.Add(mark);
                        continue;
                    }
                    if (location == @"L")
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"Text on cross location == L");
                        target = crossObject.bottom_left_texts;
                    }
                    else if (location == @"M")
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"Text on cross location == M");
                        target = crossObject.bottom_center_texts;
                    }
                    else if (location == @"R")
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"Text on cross location == R");
                        target = crossObject.bottom_right_texts;
                    }
                    target.AddRange(mark.TextList);
                    cannotSetList.Add(mark);
                    if (debug) ApplicationLogHelper.Info(@"@@@@@@@@@@@@@@@@ Set commonMark handle = " + mark.SemanticsObj.handle + " to cross and the cross first beam handle = " + crossObject.BeamList.First().handle);
                    if (Fabric.DebugStatus)
                    {
                        if (Fabric.functionSetTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult)
                            debugMarkToBeamCrossDic.Add(mark, crossObject);
                    }
                    if (Fabric.DebugStatusText)
                        hasSearchedTextGroupList.Add(mark);
                    continue;
                }
            }
            // Drops the placed marks. Marks that matched neither branch, or that got no slot, stay
            // for the final pass.
            commonOneOrZeroBeamList = commonOneOrZeroBeamList.Except(cannotSetList).ToList();
            // Holds marks whose two distances are too close to call. They are handled only after
            // all clear-cut marks are placed, so their same-entity checks already see those
            // placements.
            var allTmpTextGroupForThirdTime = new List<XZAppTextGroup>();
            foreach (var common in commonOneBeamList)
            {
                bool debug = false;
                if (Fabric.DebugStatus && Fabric.functionSetTextMarkToBeamOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionSetTextMarkToBeamCheckPoint.x, Fabric.functionSetTextMarkToBeamCheckPoint.y, common.SemanticsObj.Points))
                {
                    ApplicationLogHelper.Info(@"****************************Check commonMark handle = " + common.SemanticsObj.handle + " has one beam");
                    debug = true;
                }

                var xzCommonMark = (XZAppCommonMark)common;
                // Both an upper and a lower cross are needed here. A mark missing either one is
                // skipped without going to remainMarkList.
                if (xzCommonMark.toTopObjectDist.Count == 0)
                {
                    if (debug)
                        ApplicationLogHelper.Info(@"commonMark don't find two beam");
                    continue;
                }
                if (xzCommonMark.toBottomObjectDist.Count == 0)
                {
                    if (debug)
                        ApplicationLogHelper.Info(@"commonMark don't find two beam");
                    continue;
                }
                // proportion is a relative margin: the gap between the two distances must be at
                // least 20% of distBottom for one cross to count as nearer.
                double proportion = 0.20;
                // Both ratios below divide by distBottom. Top 10 and bottom 13 give 3/13 ≈ 0.23,
                // so the top cross is nearer. Top 12 and bottom 10 give 2/10 = 0.2, so the bottom
                // one is. Top 11 and bottom 10 give 0.1, so the mark is deferred.
                double distTop = xzCommonMark.toTopObjectDist.First().Value;
                // Bottom 0 with top 5 divides by zero, which in double arithmetic gives positive
                // infinity and marks the bottom cross as nearer. If both are zero, neither test
                // passes and the mark is deferred. A negative distance on either side skips the
                // whole block, leaving the mark unplaced and outside remainMarkList.
                double distBottom = xzCommonMark.toBottomObjectDist.First().Value;
                //标注上下如果到两根梁等距时设置到梁跨内
                if (distTop >= 0 && distBottom >= 0)
                {
                    //上方梁较近
                    bool distTopCloser = false;
                    //下方梁较近
                    bool distBottomCloser = false;
                    //如果下方梁较近且两根梁的距离差不小于proportion（20%）
                    if (distTop > distBottom && (distTop - distBottom) / distBottom >= proportion)
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"First check bottom");
                        distBottomCloser = true;
                    }
                    //如果上方梁较近且两根梁的距离差不小于proportion（20%）
                    if (distTop < distBottom && (distBottom - distTop) / distBottom >= proportion)
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"First check top");
                        distTopCloser = true;
                    }
                    //如果上下两梁都没有被判定为近距离梁
                    if (!distTopCloser && !distBottomCloser)
                    {
                        // Deferred marks are retried after this loop, starting with the upper
                        // cross.
                        allTmpTextGroupForThirdTime.Add(common);
                        if (debug) ApplicationLogHelper.Info(@"Equal distance to two beams and set to third time distribution and continue");
                        continue;
                    }
                    XZAppObject beamObj = null;
                    XZ_BeamCross crossObject = null;
                    XZLine line = null;
                    //将标注的集中标注添加到双向近距离的梁中
                    if (distTopCloser)
                    {
                        // Nearer upper cross: the slot is measured on its top edge and the texts
                        // go to its bottom lists.
                        beamObj = xzCommonMark.toTopObjectDist.First().Key;
                        crossObject = (XZ_BeamCross)beamObj;
                        line = new XZLine(crossObject.TopMinPoint, crossObject.TopMaxPoint);
                    }
                    else if (distBottomCloser)
                    {
                        // Nearer lower cross: the slot is measured on its bottom edge and the
                        // texts go to its top lists.
                        beamObj = xzCommonMark.toBottomObjectDist.First().Key;
                        crossObject = (XZ_BeamCross)beamObj;
                        line = new XZLine(crossObject.BottomMinPoint, crossObject.BottomMaxPoint);
                    }
                    bool cannotSet = false;
                    List<XZText> target = null;
                    var curText = common.TextList.First();
                    // The first text alone picks the slot. If no slot is found, the mark goes to
                    // remainMarkList and is not retried in this method.
                    var location = SetTextLMRAttNewXZ(line, curText, out cannotSet);
                    if (cannotSet)
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"Text don't on cross");
                        remainMarkList.Add(common);
                        continue;
                    }
                    if (location == @"L")
                    {
                        if (distTopCloser)
                        {
                            target = crossObject.bottom_left_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross bottom location == L");
                        }
                        else
                        {
                            target = crossObject.top_left_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross top location == L");
                        }
                    }
                    else if (location == @"M")
                    {
                        if (distTopCloser)
                        {

                            target = crossObject.bottom_center_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross bottom location == M");
                        }
                        else
                        {
                            target = crossObject.top_center_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross top location == M");
                        }
                    }
                    else if (location == @"R")
                    {
                        if (distTopCloser)
                        {
                            target = crossObject.bottom_right_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross bottom location == R");
                        }
                        else
                        {
                            target = crossObject.top_right_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross top location == R");
                        }
                    }
                    //判断目标梁上是否已存在同类型的标注 判断标注中的文本几何ID是否已存在于目标梁中的文本中
                    bool hasSameTypeText = false;
                    //同一个梁构件的文本的几何ID列表
                    List<string> geoIdList = new List<string>();
                    // Maps each text of the mark to the Geometry_ID of the entity in
                    // tmpGeometryLayerAllObjectList whose SubObjectList holds it. Each lookup is a
                    // linear Find over the whole layer list, and its result is used directly, so
                    // every text must belong to such an entity.
                    var textList = common.TextList;
                    foreach (var subText in textList)
                    {
                        var dbEntObjText = tmpGeometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                        geoIdList.Add(((XZGeometryEnity)dbEntObjText).Geometry_ID);
                    }
                    // Scans the texts already in the chosen slot. One shared Geometry_ID is enough
                    // to treat the slot as taken by the same entity.
                    foreach (var subText in target)
                    {
                        var dbEntObjText = tmpGeometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                        if (geoIdList.Contains(((XZGeometryEnity)dbEntObjText).Geometry_ID))
                        {
                            hasSameTypeText = true;
                            break;
                        }
                    }
                    if (!hasSameTypeText)
                    {
                        // No clash: the whole group joins the slot and the mark is recorded as
                        // placed.
                        target.AddRange(textList);
                        cannotSetList.Add(common);
                        if (debug) ApplicationLogHelper.Info(@"@@@@@@@@@@@@@@@@ hasSameTypeText = false and Set commonMark handle = " + ((XZAppCommonMark)common).SemanticsObj.handle + " to cross and the cross first beam handle = " + crossObject.BeamList.First().handle + ", set the location = " + location);
                        if (Fabric.DebugStatus)
                        {
                            if (Fabric.functionSetTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult)
                                debugMarkToBeamCrossDic.Add(common, crossObject);
                        }
                        if (Fabric.DebugStatusText)
                            hasSearchedTextGroupList.Add(common);
                    }
                    else
                    {
                        //集中标注图元与目标梁上的标注图元类型有重合
                        //目标梁上的标注附近不应找到已经存在类型的标注
                        //因此回到原始location指向的梁上
                        XZ_BeamCross anotherCross = null;
                        // On a clash the mark stays on the same cross (anotherCross is beamObj
                        // again) but moves to the opposite side at the same slot, top for bottom
                        // and bottom for top. The opposite list is not checked for a clash.
                        if (distTopCloser)
                        {
                            anotherCross = (XZ_BeamCross)beamObj;

                            if (location == @"L")
                                anotherCross.top_left_texts.AddRange(textList);
                            else if (location == @"M")
                                anotherCross.top_center_texts.AddRange(textList);
                            else if (location == @"R")
                                anotherCross.top_right_texts.AddRange(textList);
                            cannotSetList.Add(common);
                        }
                        else
                        {
                            anotherCross = (XZ_BeamCross)beamObj;

                            if (location == @"L")
                                anotherCross.bottom_left_texts.AddRange(textList);
                            else if (location == @"M")
                                anotherCross.bottom_center_texts.AddRange(textList);
                            else if (location == @"R")
                                anotherCross.bottom_right_texts.AddRange(textList);
                            cannotSetList.Add(common);
                        }
                        if (debug) ApplicationLogHelper.Info(@"@@@@@@@@@@@@@@@@ hasSameTypeText = true and Set commonMark handle = " + ((XZAppCommonMark)common).SemanticsObj.handle + " to anotherCross and the anotherCross first beam handle = " + anotherCross.BeamList.First().handle + ", set the location = " + location);
                        if (Fabric.DebugStatus)
                        {
                            if (Fabric.functionSetTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult)
                                debugMarkToBeamCrossDic.Add(common, crossObject);
                        }
                        if (Fabric.DebugStatusText)
                            hasSearchedTextGroupList.Add(common);
                    }
                    continue;
                }

            }

            // Deferred marks: the upper cross is tried first, on its bottom edge and bottom lists.
            // If that slot already holds text from one of the mark's entities, the lower cross's
            // top list at the same slot is tried. If both clash, the mark goes to remainMarkList.
            foreach (var common in allTmpTextGroupForThirdTime)
            {
                bool debug = false;
                if (Fabric.DebugStatus && Fabric.functionSetTextMarkToBeamOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionSetTextMarkToBeamCheckPoint.x, Fabric.functionSetTextMarkToBeamCheckPoint.y, common.SemanticsObj.Points))
                {
                    ApplicationLogHelper.Info(@"****************************Check commonMark handle = " + common.SemanticsObj.handle + " has one beam");
                    debug = true;
                }
                //与两根梁等距的公共标注先尝试上方梁，再尝试下方梁
                var xzCommonMark = (XZAppCommonMark)common;
                var distTop = xzCommonMark.toTopObjectDist.First().Value;
                var distBottom = xzCommonMark.toBottomObjectDist.First().Value;
                // Loop three defers only marks whose distances are both zero or more, so this
                // guard does not skip any of them.
                if (distTop < 0 || distBottom < 0)
                    continue;
                //与公共标注相邻的梁
                var crossObject = (XZ_BeamCross)xzCommonMark.toTopObjectDist.First().Key;
                // The slot is measured once, on the upper cross's bottom edge, and reused
                // unchanged for the lower cross below.
                var line = new XZLine(crossObject.BottomMinPoint, crossObject.BottomMaxPoint);
                var target = crossObject.bottom_left_texts;
                var target2 = crossObject.bottom_center_texts;
                var target3 = crossObject.bottom_right_texts;
                bool cannotSet = false;
                List<XZText> target500 = null;
                var curText = common.TextList.First();
                // A mark that gets no slot here goes straight to remainMarkList; the lower cross
                // is not tried.
                var location = SetTextLMRAttNewXZ(line, curText, out cannotSet);
                if (cannotSet)
                {
                    if (debug)
                        ApplicationLogHelper.Info(@"Text don't on cross");
                    remainMarkList.Add(common);
                    continue;
                }
                if (location == @"L")
                {
                    if (debug)
                        ApplicationLogHelper.Info(@"Text on cross location == L");
                    target500 = target;
                }
                else if (location == @"M")
                {
                    if (debug)
                        ApplicationLogHelper.Info(@"Text on cross location == M");
                    target500 = target2;
                }
                else if (location == @"R")
                {
                    if (debug)
                        ApplicationLogHelper.Info(@"Text on cross location == R");
                    target500 = target3;
                }
                //判断目标梁上是否已存在同类型的标注 判断标注中的文本几何ID是否已存在于目标梁中的文本中
                bool hasSameTypeText = false;
                //同一个梁构件的文本的几何ID列表
                List<string> geoIdList = new List<string>();
                // The entity IDs are built once and reused for the checks on both crosses.
                var textList = common.TextList;
                foreach (var subText in textList)
                {
                    var dbEntObjText = tmpGeometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                    geoIdList.Add(((XZGeometryEnity)dbEntObjText).Geometry_ID);
                }
                foreach (var subText in target500)
                {
                    var dbEntObjText = tmpGeometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                    if (geoIdList.Contains(((XZGeometryEnity)dbEntObjText).Geometry_ID))
                    {
                        hasSameTypeText = true;
                        break;
                    }
                }
                // The upper cross's bottom slot is free of the mark's entities, so the group is
                // placed there.
                if (!hasSameTypeText)
                {
                    target500.AddRange(textList);
                    cannotSetList.Add(common);
                    if (debug) ApplicationLogHelper.Info(@"@@@@@@@@@@@@@@@@ topCrosshHasSameTypeText = false and Set commonMark handle = " + ((XZAppCommonMark)common).SemanticsObj.handle + " to cross and the cross first beam handle = " + crossObject.BeamList.First().handle + ", set the location = " + location);
                    if (Fabric.DebugStatus)
                    {
                        if (Fabric.functionSetTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult)
                            debugMarkToBeamCrossDic.Add(common, crossObject);
                    }
                    if (Fabric.DebugStatusText)
                        hasSearchedTextGroupList.Add(common);
                }
                else
                {
                    //集中标注图元与目标梁上的标注图元类型有重合
                    //目标梁上的标注附近不应找到已经存在类型的标注
                    //因此改为尝试下方的梁
                    var target4 = ((XZAppCommonMark)common).toBottomObjectDist.First().Key;
                    // Fallback: the lower cross's top list at the same slot, checked against the
                    // same geoIdList.
                    var anotherCross = (XZ_BeamCross)target4;
                    List<XZText> target5 = null;
                    if (location == @"L")
                        target5 = anotherCross.top_left_texts;
                    else if (location == @"M")
                        target5 = anotherCross.top_center_texts;
                    else if (location == @"R")
                        target5 = anotherCross.top_right_texts;
                    bool hasSameTypeText5 = false;
                    foreach (var subText in target5)
                    {
                        var dbEntObjText = tmpGeometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                        if (geoIdList.Contains(((XZGeometryEnity)dbEntObjText).Geometry_ID))
                        {
                            hasSameTypeText5 = true;
                            break;
                        }
                    }
                    // The mark is placed on the lower cross only if that slot has no text from the
                    // same entities; otherwise it is given up to remainMarkList.
                    if (!hasSameTypeText5)
                    {
                        target5.AddRange(textList);
                        cannotSetList.Add(common);
                        if (debug) ApplicationLogHelper.Info(@"@@@@@@@@@@@@@@@@ bottomCrossHasSameTypeText = false and Set commonMark handle = " + ((XZAppCommonMark)common).SemanticsObj.handle + " to cross and the cross first beam handle = " + anotherCross.BeamList.First().handle + ", set the location = " + location);
                        if (Fabric.DebugStatus)
                        {
                            if (Fabric.functionSetTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult)
                                debugMarkToBeamCrossDic.Add(common, anotherCross);
                        }
                        if (Fabric.DebugStatusText)
                            hasSearchedTextGroupList.Add(common);
                    }
                    else
                    {
                        //此类标注不该归于梁
                        remainMarkList.Add(common);
                        if (debug) ApplicationLogHelper.Info(@"××××××× Set the mark to remainMarkList");
                    }
                }
            }
            //剩余的公共标注按上下两根梁中较近的一根设置
            commonOneOrZeroBeamList = commonOneOrZeroBeamList.Except(cannotSetList).ToList();
            // Final pass over the common marks without mark lines that were not placed earlier.
            // Marks without exactly one upper and one lower cross go to remainMarkList. Only marks
            // with a negative distance on at least one side are placed; marks with both distances
            // at zero or more fall through untouched.
            foreach (var common in commonOneOrZeroBeamList)
            {
                bool debug = false;
                if (Fabric.DebugStatus && Fabric.functionSetTextMarkToBeamOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionSetTextMarkToBeamCheckPoint.x, Fabric.functionSetTextMarkToBeamCheckPoint.y, common.SemanticsObj.Points))
                {
                    ApplicationLogHelper.Info(@"****************************Check commonMark handle = " + common.SemanticsObj.handle + " has one beam");
                    debug = true;
                }
                var xzCommonMark = (XZAppCommonMark)common;
                if (xzCommonMark.toTopObjectDist.Count != 1 || xzCommonMark.toBottomObjectDist.Count != 1)
                {
                    remainMarkList.Add(common);
                    if (debug)
                        ApplicationLogHelper.Info(@"××××××× Set the mark to remainMarkList");
                    continue;
                }
                var distTop = xzCommonMark.toTopObjectDist.First().Value;
                var distBottom = xzCommonMark.toBottomObjectDist.First().Value;
                // Example: top 0 and bottom -2 matched neither one-sided branch, since those need
                // top strictly above or below zero. Here the absolute values 0 and 2 pick the
                // upper cross. Both negative, for example -3 and -5, also picks the upper cross.
                if (distTop < 0 || distBottom < 0)
                {
                    distTop = Math.Abs(distTop);
                    distBottom = Math.Abs(distBottom);
                    XZ_BeamCross crossObject = null;
                    XZLine line = null;
                    //针对这部分该类型的图元标注就设置离他更近的一个梁到其中
                    bool shortTop = false;
                    XZAppObject beamObj = null;
                    // <= sends ties to the upper cross. The upper cross is measured on its top
                    // edge and fills its bottom lists; the lower cross is measured on its bottom
                    // edge and fills its top lists.
                    if (distTop <= distBottom)
                    {
                        shortTop = true;
                        beamObj = xzCommonMark.toTopObjectDist.First().Key;
                        crossObject = (XZ_BeamCross)beamObj;
                        line = new XZLine(crossObject.TopMinPoint, crossObject.TopMaxPoint);
                    }
                    else
                    {
                        beamObj = xzCommonMark.toBottomObjectDist.First().Key;
                        crossObject = (XZ_BeamCross)beamObj;
                        line = new XZLine(crossObject.BottomMinPoint, crossObject.BottomMaxPoint);
                    }
                    bool cannotSet = false;
                    List<XZText> target = null;
                    var curText = common.TextList.First();
                    // The slot comes from the first text only. If none is found, the mark goes to
                    // remainMarkList.
                    var location = SetTextLMRAttNewXZ(line, curText, out cannotSet);
                    if (cannotSet)
                    {
                        if (debug)
                            ApplicationLogHelper.Info(@"Text don't on cross");
                        remainMarkList.Add(common);
                        continue;
                    }
                    //设置图元标注到梁的同方向上
                    if (location == @"L")
                    {
                        if (shortTop)
                        {
                            target = crossObject.bottom_left_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross bottom location == L");
                        }
                        else
                        {
                            target = crossObject.top_left_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross top location == L");
                        }
                    }
                    else if (location == @"M")
                    {
                        if (shortTop)
                        {
                            target = crossObject.bottom_center_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross bottom location == M");
                        }
                        else
                        {
                            target = crossObject.top_center_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross top location == M"); ;
                        }
                    }
                    else if (location == @"R")
                    {
                        if (shortTop)
                        {
                            target = crossObject.bottom_right_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross bottom location == R"); ;
                        }
                        else
                        {
                            target = crossObject.top_right_texts;
                            if (debug)
                                ApplicationLogHelper.Info(@"Text on cross top location == R");
                        }
                    }
                    //判断目标梁上是否已存在同类型的标注 判断标注中的文本几何ID是否已存在于目标梁中的文本中
                    bool hasSameTypeText = false;
                    //同一个梁构件的文本的几何ID列表
                    List<string> geoIdList = new List<string>();
                    // Same entity check as the earlier passes: the mark's Geometry_IDs are
                    // compared against the texts already in the chosen slot.
                    var textList = common.TextList;
                    foreach (var subText in textList)
                    {
                        var dbEntObjText = tmpGeometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                        geoIdList.Add(((XZGeometryEnity)dbEntObjText).Geometry_ID);
                    }
                    foreach (var subText in target)
                    {
                        var dbEntObjText = tmpGeometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                        if (geoIdList.Contains(((XZGeometryEnity)dbEntObjText).Geometry_ID))
                        {
                            hasSameTypeText = true;
                            break;
                        }
                    }
                    if (!hasSameTypeText)
                    {
                        target.AddRange(textList);
                        if (debug)
                            ApplicationLogHelper.Info(@"@@@@@@@@@@@@@@@@ hasSameTypeText = false and Set commonMark handle = " + ((XZAppCommonMark)common).SemanticsObj.handle + " to cross and the cross first beam handle = " + crossObject.BeamList.First().handle + ", set the location = " + location);
                        if (Fabric.DebugStatus)
                        {
                            if (Fabric.functionSetTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult)
                                debugMarkToBeamCrossDic.Add(common, crossObject);
                        }
                        if (Fabric.DebugStatusText)
                            hasSearchedTextGroupList.Add(common);
                    }
                    else
                    {
                        //集中标注图元与目标梁上的标注图元类型有重合
                        //目标梁上的标注附近不应找到已经存在类型的标注
                        //因此回到原始location指向的梁上                        
                        XZ_BeamCross anotherCross = null;
                        // On a clash the group moves to the opposite side of the same cross at the
                        // same slot, with no second check.
                        if (shortTop)
                        {
                            anotherCross = (XZ_BeamCross)beamObj;
                            if (location == @"L")
                                anotherCross.top_left_texts.AddRange(textList);
                            else if (location == @"M")
                                anotherCross.top_center_texts.AddRange(textList);
                            else if (location == @"R")
                                anotherCross.top_right_texts.AddRange(textList);
                            cannotSetList.Add(common);
                        }
                        else
                        {
                            anotherCross = (XZ_BeamCross)beamObj;
                            if (location == @"L")
                                anotherCross.bottom_left_texts.AddRange(textList);
                            else if (location == @"M")
                                anotherCross.bottom_center_texts.AddRange(textList);
                            else if (location == @"R")
                                anotherCross.bottom_right_texts.AddRange(textList);
                            cannotSetList.Add(common);
                        }
                        if (debug)
                            ApplicationLogHelper.Info(@"@@@@@@@@@@@@@@@@ hasSameTypeText = true and Set commonMark handle = " + ((XZAppCommonMark)common).SemanticsObj.handle + " to anotherCross and the anotherCross first beam handle = " + anotherCross.BeamList.First().handle + ", set the location = " + location);
                        if (Fabric.DebugStatus)
                        {
                            if (Fabric.functionSetTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult)
                                debugMarkToBeamCrossDic.Add(common, anotherCross);
                        }
                        if (Fabric.DebugStatusText)
                            hasSearchedTextGroupList.Add(common);
                    }
                    continue;
                }//endif

            }//endforeach


            // Debug view: greys the drawing, then draws each cross's top and bottom edges in
            // yellow and pillar and wall lines in cyan. For every recorded mark it draws the
            // mark's outline and a white line from its centroid to the first beam of its cross,
            // then saves the drawing to a fixed file.
            if (Fabric.DebugStatus && Fabric.functionSetTextMarkToBeamOpenDebug)
            {
                var axMxDrawX = Fabric.axMxDrawX1;
                // The beam drawing control is used when the current node is the beam-cross
                // relation step; otherwise the main control is used.
                if (Fabric.CurNode == XZ_ENodes.BeamCrossRelation)
                    axMxDrawX = Fabric.axMxDrawXBeam;
                ConSet.DebugMakeAllElementColorGray(axMxDrawX);
                foreach (var cross in allCrossList)
                {
                    axMxDrawX.DrawCADColorIndex = (short)MxDrawColor.Yellow;
                    ConSet.DrawLineDebug(cross.TopMinPoint, cross.TopMaxPoint, axMxDrawX);
                    ConSet.DrawLineDebug(cross.BottomMinPoint, cross.BottomMaxPoint, axMxDrawX);
                }
                foreach (var pillar in pillarList)
                {
                    foreach (var pillarLine in pillar.LineList)
                    {
                        axMxDrawX.DrawCADColorIndex = (short)MxDrawColor.Cyan;
                        ConSet.DrawLineDebug(pillarLine.MinPoint, pillarLine.MaxPoint, axMxDrawX);
                    }
                }
                foreach (var wall in wallList)
                {
                    foreach (var wallLine in wall.LineList)
                    {
                        axMxDrawX.DrawCADColorIndex = (short)MxDrawColor.Cyan;
                        ConSet.DrawLineDebug(wallLine.MinPoint, wallLine.MaxPoint, axMxDrawX);
                    }
                }
                // debugMarkToBeamCrossDic also holds the concentrated groups added in the first
                // loop, so they appear here too, with their mark lines drawn.
                foreach (var pairObj in debugMarkToBeamCrossDic)
                {
                    axMxDrawX.DrawCADColorIndex = (short)MxDrawColor.White;
                    var firstObj = pairObj.Key;
                    var secondObj = pairObj.Value;
                    ConSet.DrawPLArea(firstObj.SemanticsObj.Points, true, axMxDrawX);
                    if (firstObj is XZAppCommonMark)
                    {
                        ConSet.DrawLineDebug(firstObj.SemanticsObj.Centroid, secondObj.BeamList.First().Centroid, axMxDrawX);
                    }
                    else if (firstObj is XZAppConcentratedMark)
                    {
                        foreach (var subObj in firstObj.MarkLineList)
                        {
                            ConSet.DrawLineDebug(subObj.MinPoint, subObj.MaxPoint, axMxDrawX);
                        }
                        ConSet.DrawLineDebug(firstObj.SemanticsObj.Centroid, secondObj.BeamList.First().Centroid, axMxDrawX);
                    }
                }
                axMxDrawX.SaveDwgFile(@"e:/体系标注图.dwg");
            }
            if (Fabric.DebugStatus)
                ApplicationLogHelper.Info(@"......................Leave SetTextMarkToBeam......................");
        }//end func



    }
}
