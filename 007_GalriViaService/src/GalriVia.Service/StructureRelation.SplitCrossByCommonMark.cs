/*
 * Decides where a row of beams should be split, using the reinforcement annotation texts found
 * above and below each beam. First it fetches mark info once per beam named in
 * rowBeam.SeparateSectionHandleByNodeDic and chains linked node pairs into runs of consecutive
 * spans. It then counts the matching top and bottom texts of each run. A run with no matching text
 * on a side, or with one that sits in the middle of the run, is excluded from that side's
 * comparison. Next it walks the node pairs again, building up beams and texts, and asks
 * BreakBeamSectionByTextMark whether to split; each accepted split is written to
 * SeparateSectionHandleByMarkDic. Last, it tests each break line inside single beams from
 * SeparateOneBeamHandleByNodeToBreakLineDic the same way and records the accepted ones in
 * SeparateOneBeamHandleByMarkToBreakLineDic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.EngineModel;
using GalriVia.Common.AppEntity.Structure;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using GalriVia.Common.AppEntity;

namespace GalriVia.Service
{
    /// <summary>
    /// 梁各种关系得到完整梁实体
    /// </summary>
    public partial class StructureRelation
    {
        /// <summary>
        /// 根据标注信息判断梁断开
        /// </summary>
        /// <param name="rowBeam"></param>
        private void GetSplitCrossNodeByCommonMark(ref XZ_BeamRow rowBeam, List<string> checkedBeamMarkHandleList, bool openLocalDebug = false)
        {
            // Logging is gated by openLocalDebug throughout the method and never changes the
            // results.
            if (openLocalDebug)
            {
                ApplicationLogHelper.Info(".................................Enter GetSplitCrossNodeByCommonMark .................................");
            }

            // 临时总梁列表
            List<XZAppBeam> totalBeamList = new List<XZAppBeam>();

            // 临时总梁标注列表
            List<XZText> tempTopCheckedTexts = new List<XZText>();
            // These two lists collect the top and bottom texts of the current run of beams for
            // BreakBeamSectionByTextMark; they are cleared whenever a split is accepted or a run
            // ends.
            List<XZText> tempBottomCheckedTexts = new List<XZText>();

            // 记录并行梁
            List<string> checkedTwoFixHandleList = new List<string>();

            // 记录连续跨
            List<List<string>> checkedSubcontinueList = new List<List<string>>();

            // 记录对应梁上下没标注的连续梁
            List<List<string>> connectBeamHandlesNotCheckUpMark = new List<List<string>>();
            // Each inner list is one run of linked beam handles whose top (or bottom) marks are
            // left out of the comparison; both lists are filled by the run analysis below.
            List<List<string>> connectBeamHandlesNotCheckDownMark = new List<List<string>>();

            // 根据节点拆分，但一个梁拆分后两个梁之间有一个跨，根据标注在拆分
            foreach (var keyValue in rowBeam.SeparateSectionHandleByNodeDic)
            {
                // 当前断梁
                XZAppBeam currentBeam = rowBeam.BeamList.Find(a => a.handle == keyValue.Key);

                // 下一个断梁
                XZAppBeam nextBeam = rowBeam.BeamList.Find(a => a.handle == keyValue.Value);

                // 如果这些梁没有定梁配筋判断标注模式，则定梁标识
                if (!checkedTwoFixHandleList.Contains(currentBeam.handle))
                {
                    // The handle is recorded before the mark lookup so a beam that is the value of
                    // one pair and the key of the next gets GetCommonMarkInfoForSplitCrossByMark
                    // only once in this call.
                    checkedTwoFixHandleList.Add(currentBeam.handle); // 已处理梁的记录

                    // 获取梁上下标注字符信息
                    GetCommonMarkInfoForSplitCrossByMark(ref currentBeam, openLocalDebug);
                }

                if (!checkedTwoFixHandleList.Contains(nextBeam.handle))
                {
                    checkedTwoFixHandleList.Add(nextBeam.handle); // 已处理梁的记录

                    // 获取梁上下标注字符信息
                    GetCommonMarkInfoForSplitCrossByMark(ref nextBeam, openLocalDebug);
                }

                // 临时连续跨梁手柄列表
                List<string> connectBeamHandles = checkedSubcontinueList.Find(a => a.Contains(currentBeam.handle));
                // Pairs are chained through shared handles: visiting A→B and then B→C finds the
                // group [A,B] holding B and appends C, giving [A,B,C]. This depends on the pairs
                // being enumerated in chain order.
                if (connectBeamHandles != null)
                {
                    connectBeamHandles.Add(nextBeam.handle);
                }
                else
                {
                    // 是否有
                    List<string> anotherConnectBeamHandles = checkedSubcontinueList.Find(a => a.Contains(currentBeam.handle) && a.Contains(nextBeam.handle));
                    // No group holds currentBeam yet, so a new two-handle group is started from
                    // this pair.
                    if (anotherConnectBeamHandles == null)
                    {
                        List<string> list = new List<string>();
                        list.Add(currentBeam.handle);
                        list.Add(nextBeam.handle);
                        checkedSubcontinueList.Add(list);
                    }
                }
            }

            // 如果只有上方没有标注，则只在下方这样用，下方意思相同
            connectBeamHandlesNotCheckUpMark = new List<List<string>>();
            // Both lists are set to fresh empty lists here, so they hold only the results of the
            // run loop below.
            connectBeamHandlesNotCheckDownMark = new List<List<string>>();
            
            // Each run is judged as a whole: the texts of all its beams are pooled before
            // counting.
            foreach (List<string> subconnectBeamHandles in checkedSubcontinueList)
            {
                // 上
                List<XZText> topTexts = new List<XZText>();
                List<XZText> bottomTexts = new List<XZText>();

                // Each beam adds the two endpoints of its first top line (and first bottom line
                // below), so after sorting the first and last points span the whole run.
                List<XZPoint> topCenCenList = new List<XZPoint>(); // 保存连续断梁上方梁中心线与断梁相交的点
                List<XZPoint> bottomCenCenList = new List<XZPoint>();

                if (openLocalDebug)
                {
                    foreach (string subBeamHandle in subconnectBeamHandles)
                    {
                        ApplicationLogHelper.Info("subBeamHandle = " + subBeamHandle);
                    }
                }

                for (int i = 0; i < subconnectBeamHandles.Count; i++ )
                {
                    // Every handle in a group came from a beam found in BeamList in the first
                    // loop, so this lookup finds it again. First() on TopLineList or
                    // BottomLineList throws if a beam has no lines.
                    XZAppBeam subNextBeam = rowBeam.BeamList.Find(a => a.handle == subconnectBeamHandles[i]);
                    topTexts.AddRange(subNextBeam.ALLTopTexts);
                    bottomTexts.AddRange(subNextBeam.ALLBottomTexts);

                    topCenCenList.Add(subNextBeam.TopLineList.First().MinPoint);
                    topCenCenList.Add(subNextBeam.TopLineList.First().MaxPoint);

                    bottomCenCenList.Add(subNextBeam.BottomLineList.First().MinPoint);
                    bottomCenCenList.Add(subNextBeam.BottomLineList.First().MaxPoint);
                }

                // These count the pooled texts that match the reinforcement patterns, per side of
                // the run.
                int connectBeamUpCheckTextNumber = 0; // 上
                int connectBeamDownCheckTextNumber = 0; // 下

                // Only the last matching text is kept, so the later position check is meaningful
                // only when exactly one text matched.
                XZText upCheckText = new XZText();
                XZText downCheckText = new XZText();

                // 定位点
                XZLine locationLine = new XZLine();

                foreach (XZText text in topTexts)
                {
                    // A text counts when it matches any of the six patterns: a digits@digits form,
                    // or one of the forms built around %%13 with an optional N, G or D prefix or a
                    // short leading part.
                    if (Regex.IsMatch(text.TextString, @"([0-9]\d*)@([0-9]\d*)") ||
                        Regex.IsMatch(text.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)") ||
                        Regex.IsMatch(text.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)") ||
                        Regex.IsMatch(text.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)") ||
                        Regex.IsMatch(text.TextString, @"^D([1-9]\d*)%%13([0-9]\d+)") ||
                        Regex.IsMatch(text.TextString, @"^([1-9]\d*)%%13([0-9]\d+)"))
                    {
                        connectBeamUpCheckTextNumber++;
                        upCheckText = text;
                    }
                }

                foreach (XZText text in bottomTexts)
                {
                    if (Regex.IsMatch(text.TextString, @"([0-9]\d*)@([0-9]\d*)") ||
                        Regex.IsMatch(text.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)") ||
                        Regex.IsMatch(text.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)") ||
                        Regex.IsMatch(text.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)") ||
                        Regex.IsMatch(text.TextString, @"^D([1-9]\d*)%%13([0-9]\d+)") ||
                        Regex.IsMatch(text.TextString, @"^([1-9]\d*)%%13([0-9]\d+)"))
                    {
                        connectBeamDownCheckTextNumber++;
                        downCheckText = text;
                    }
                }

                // 1.判断标注数目。
                if (connectBeamUpCheckTextNumber <= 1) // 0跨梁上方无标注 包含判断中间时
                {
                    // Zero matches puts the run straight into the not-check list. One match is
                    // tested for position. Two or more leave the run out of the list, so its top
                    // texts join the comparison.
                    if (connectBeamUpCheckTextNumber == 0)
                    {
                        connectBeamHandlesNotCheckUpMark.Add(subconnectBeamHandles);
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("××××××××upCheckTextNumber == 0 and add to connectBeamHandlesNotCheckUpMark");
                        }
                    }
                    else // = 1 存在标注
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("upCheckTextNumber = " + connectBeamUpCheckTextNumber);
                        }

                        // 根据标注左右上下判断,现在做法只根据标注所在梁中心线左右判断
                        if (ConSet.isHorizLineXZ(topCenCenList[0], topCenCenList[1]))
                        {
                            // Points are sorted along the run's direction, by x when horizontal
                            // and by y otherwise. Example: spans 0–3000 and 3000–6000 give 0,
                            // 3000, 3000, 6000, and the location line runs 0→6000.
                            topCenCenList = topCenCenList.OrderBy(a => a.x).ToList();
                        }
                        else
                        {
                            topCenCenList = topCenCenList.OrderBy(a => a.y).ToList();
                        }

                        locationLine.MinPoint = topCenCenList.First();
                        locationLine.MaxPoint = topCenCenList.Last();

                        // SetTextLMRAttNewXZ classifies the single text against the run's location
                        // line. A result of "M" (middle) excludes the run, just as having no top
                        // mark does; "L" or "R" leaves it checked. The out flag is not read.
                        bool isTopTextOut = false;
                        // 两跨梁且跨梁上方标注在中间
                        if (connectBeamUpCheckTextNumber == 1 && SetTextLMRAttNewXZ(locationLine, upCheckText, out isTopTextOut, false) == "M")
                        {
                            connectBeamHandlesNotCheckUpMark.Add(subconnectBeamHandles);
                            if (openLocalDebug)
                            {
                                ApplicationLogHelper.Info("××××××××currentBeam up text location == M and add to connectBeamHandlesNotCheckUpMark");
                            }
                        }
                    }
                }

                // 2.判断标注数目。
                if (connectBeamDownCheckTextNumber <= 1) // 0跨梁下方无标注 包含判断中间时
                {
                    // Mirrors the top-side rules for the bottom texts: zero matches, or one
                    // centred match, puts the run in the bottom not-check list.
                    if (connectBeamDownCheckTextNumber == 0)
                    {
                        connectBeamHandlesNotCheckDownMark.Add(subconnectBeamHandles);
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("××××××××downCheckTextNumber == 0 and add to connectBeamHandlesNotCheckDownMark");
                        }
                    }
                    else // = 1 存在标注
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("downCheckTextNumber = " + connectBeamDownCheckTextNumber);
                        }

                        // 根据标注左右上下判断,现在做法只根据标注所在梁中心线左右判断
                        if (ConSet.isHorizLineXZ(bottomCenCenList[0], bottomCenCenList[1]))
                        {
                            // The same run-spanning line is rebuilt from the bottom line
                            // endpoints, sorted by x or y by the same horizontal test.
                            bottomCenCenList = bottomCenCenList.OrderBy(a => a.x).ToList();
                        }
                        else
                        {
                            bottomCenCenList = bottomCenCenList.OrderBy(a => a.y).ToList();
                        }

                        locationLine.MinPoint = bottomCenCenList.First();
                        locationLine.MaxPoint = bottomCenCenList.Last();

                        // As on the top side, only an "M" classification of the single bottom text
                        // excludes the run.
                        bool isTopTextOut = false;
                        // 两跨梁且跨梁下方标注在中间
                        if (connectBeamDownCheckTextNumber == 1 && SetTextLMRAttNewXZ(locationLine, downCheckText, out isTopTextOut, false) == "M")
                        {
                            connectBeamHandlesNotCheckDownMark.Add(subconnectBeamHandles);
                            if (openLocalDebug)
                            {
                                ApplicationLogHelper.Info("××××××××currentBeam down text location == M and add to connectBeamHandlesNotCheckDownMark");
                            }
                        }
                    }
                }
            }

            // 开始破梁
            // 根据节点进行断梁
            foreach (var keyValue in rowBeam.SeparateSectionHandleByNodeDic)
            {
                // 当前断梁
                XZAppBeam currentBeam = rowBeam.BeamList.Find(a => a.handle == keyValue.Key);

                // 下一个断梁
                XZAppBeam nextBeam = rowBeam.BeamList.Find(a => a.handle == keyValue.Value);

                // Second walk over the node pairs: beams and their texts are gathered into the
                // current run until a split is accepted or the chain ends.
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("Check mark break section currentBeam handle = " + currentBeam.handle + " and nextBeam handle = " + nextBeam.handle);
                }

                // 添加临时总梁以便连续判断当前梁是否为左端梁
                totalBeamList.Add(currentBeam);

                // 如果两梁所在连续跨不在上方不检查列表中,则存入'总梁标注汇总Top列表'
                if (connectBeamHandlesNotCheckUpMark.Find(a => a.Contains(currentBeam.handle) && a.Contains(nextBeam.handle)) == null)
                {
                    // Texts are added only when this pair's run is not excluded on the top side. A
                    // beam that is next in one pair and current in the following pair adds its
                    // texts again unless the list was cleared in between.
                    if (currentBeam.ALLTopTexts != null && currentBeam.ALLTopTexts.Count > 0)
                    {
                        tempTopCheckedTexts.AddRange(currentBeam.ALLTopTexts);
                    }

                    if (nextBeam.ALLTopTexts != null && nextBeam.ALLTopTexts.Count > 0)
                    {
                        tempTopCheckedTexts.AddRange(nextBeam.ALLTopTexts);
                    }
                }

                // 如果两梁所在连续跨不在下方不检查列表中,则存入'总梁标注汇总Bottom列表'
                if (connectBeamHandlesNotCheckDownMark.Find(a => a.Contains(currentBeam.handle) && a.Contains(nextBeam.handle)) == null)
                {
                    // The same inclusion rule is applied to the bottom texts, using the bottom
                    // not-check list.
                    if (currentBeam.ALLBottomTexts != null && currentBeam.ALLBottomTexts.Count > 0)
                    {
                        tempBottomCheckedTexts.AddRange(currentBeam.ALLBottomTexts);
                    }

                    if (nextBeam.ALLBottomTexts != null && nextBeam.ALLBottomTexts.Count > 0)
                    {
                        tempBottomCheckedTexts.AddRange(nextBeam.ALLBottomTexts);
                    }
                }

                // 开始判断,当梁是最后一跨时
                if (BreakBeamSectionByTextMark(totalBeamList, nextBeam, tempTopCheckedTexts, tempBottomCheckedTexts, openLocalDebug))
                {
                    // totalBeamList.Last() is currentBeam, added above, so the split is recorded
                    // between currentBeam and nextBeam.
                    rowBeam.SeparateSectionHandleByMarkDic.Add(totalBeamList.Last().handle, nextBeam.handle);

                    // 这个梁需要破掉,执行破坏
                    totalBeamList.Clear();
                    tempTopCheckedTexts.Clear();
                    tempBottomCheckedTexts.Clear();

                    // After a split, nextBeam starts the next run: its texts seed the lists, and
                    // it is added to totalBeamList when it comes up as currentBeam in the next
                    // pair.
                    if (nextBeam.ALLTopTexts != null && nextBeam.ALLTopTexts.Count > 0)
                    {
                        tempTopCheckedTexts.AddRange(nextBeam.ALLTopTexts);
                    }

                    if (nextBeam.ALLBottomTexts != null && nextBeam.ALLBottomTexts.Count > 0)
                    {
                        tempBottomCheckedTexts.AddRange(nextBeam.ALLBottomTexts);
                    }
                }
                else // 如果没有下一个key的话，直接清理临时总梁列表，否则不清理临时总梁列表，方便下一个
                {
                    // FirstOrDefault over KeyValuePair<string,string> returns the default pair,
                    // whose Key is null, when no pair starts at nextBeam. That means the chain
                    // ends here, so the run is reset; otherwise it keeps building across pairs.
                    if (rowBeam.SeparateSectionHandleByNodeDic.FirstOrDefault(a => a.Key == nextBeam.handle).Key == null) // 并不存在这个key
                    {
                        // 准备下一个时清理
                        totalBeamList.Clear();
                        tempTopCheckedTexts.Clear();
                        tempBottomCheckedTexts.Clear();
                    }
                }
            }

            // 通过节点破梁结束后，第二轮通过标注破梁
            // 清空总梁列表
            totalBeamList.Clear();

            // 添加已处理梁
            foreach (var breakBeam in rowBeam.SeparateOneBeamHandleByNodeToBreakLineDic)
            {
                // Third stage: beams already cut internally by break lines are checked break line
                // by break line, using the same text rules on the single original beam.
                string beamHandle = breakBeam.Key;
                List<XZObject> breakLineList = breakBeam.Value;

                // The beam is looked up in the class-level beamList, not in rowBeam.BeamList; the
                // first top and bottom lines serve as references for telling sub-lines apart.
                XZAppBeam beam = beamList.Find(a => a.handle == beamHandle);
                XZObject beamTopLine = beam.TopLineList.First();
                XZObject beamBottomLine = beam.BottomLineList.First();

                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("Check mark break section mergedBeam handle = " + beam.handle);
                }
                
                // geomList stays empty when the beam's first sub-object handle has no entry, so
                // the loop below does nothing for that beam.
                List<XZObject> geomList = new List<XZObject>();
                if (beamGeomHandleToSubGeomList.ContainsKey(((XZGeometryEnity)beam.SemanticsObj).SubObjectList[0].handle))
                {
                    geomList = beamGeomHandleToSubGeomList[((XZGeometryEnity)beam.SemanticsObj).SubObjectList[0].handle];
                }

                // 逐个判断中心线和折断线是否相交
                for (int i = 0; i < geomList.Count - 1; i++)
                {
                    // Consecutive sub-geometries are paired: three pieces give the pairs (0,1) and
                    // (1,2), so Count - 1 candidate cuts are tested.
                    XZGeometryEnity currentObject = (XZGeometryEnity)geomList[i];
                    XZGeometryEnity nextObject = (XZGeometryEnity)geomList[i + 1];

                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("currentObject handle = " + currentObject.handle + ", nextObject handle = " + nextObject.handle);
                    }

                    XZPoint outPt = new XZPoint();
                    // The segment between the two centroids crosses whatever break line separates
                    // the pieces.
                    XZLine centerLine = new XZLine(currentObject.Centroid, nextObject.Centroid);

                    // The first break line that ConSet.GetIntersection reports as crossing the
                    // centroid segment is taken; outPt receives the crossing point and is not used
                    // further.
                    XZObject breakLine = breakLineList.Find(a => ConSet.GetIntersection(centerLine.StartPoint, centerLine.EndPoint, a.MinPoint, a.MaxPoint, ref outPt, 1, 0.005));

                    if (breakLine == null)
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("Don't found break line");
                        }

                        // Pieces with no break line between them are skipped without touching
                        // totalBeamList.
                        continue;
                    }
                    else
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("found breakLine handle = " + breakLine.handle);
                        }

                        // 获取新的上下线
                        XZLine newTopLine1 = new XZLine();
                        XZLine newBottomLine1 = new XZLine();
                        XZLine newTopLine2 = new XZLine();
                        XZLine newBottomLine2 = new XZLine();

                        // 第一个线段
                        double firstTopDist = ConSet.GetCXDistLine(currentObject.SubObjectList[0].MinPoint.x, currentObject.SubObjectList[0].MinPoint.y, beamTopLine.MinPoint.x, beamTopLine.MinPoint.y, beamTopLine.MaxPoint.x, beamTopLine.MaxPoint.y);
                        double firstBottomDist = ConSet.GetCXDistLine(currentObject.SubObjectList[0].MinPoint.x, currentObject.SubObjectList[0].MinPoint.y, beamBottomLine.MinPoint.x, beamBottomLine.MinPoint.y, beamBottomLine.MaxPoint.x, beamBottomLine.MaxPoint.y);

                        if (firstTopDist < firstBottomDist)
                        {
                            newTopLine1 = (XZLine)currentObject.SubObjectList[0];
                            newBottomLine1 = (XZLine)currentObject.SubObjectList[1];
                        }
                        else
                        {
                            newBottomLine1 = (XZLine)currentObject.SubObjectList[0];
                            newTopLine1 = (XZLine)currentObject.SubObjectList[1];
                        }

                        // 第二个线段
                        double secondTopDist = ConSet.GetCXDistLine(nextObject.SubObjectList[0].MinPoint.x, nextObject.SubObjectList[0].MinPoint.y, beamTopLine.MinPoint.x, beamTopLine.MinPoint.y, beamTopLine.MaxPoint.x, beamTopLine.MaxPoint.y);
                        // The same nearest-line test splits the second piece into its top and
                        // bottom lines.
                        double secondBottomDist = ConSet.GetCXDistLine(nextObject.SubObjectList[0].MinPoint.x, nextObject.SubObjectList[0].MinPoint.y, beamBottomLine.MinPoint.x, beamBottomLine.MinPoint.y, beamBottomLine.MaxPoint.x, beamBottomLine.MaxPoint.y);

                        if (secondTopDist < secondBottomDist)
                        {
                            newTopLine2 = (XZLine)nextObject.SubObjectList[0];
                            newBottomLine2 = (XZLine)nextObject.SubObjectList[1];
                        }
                        else
                        {
                            newTopLine2 = (XZLine)nextObject.SubObjectList[1];
                            newBottomLine2 = (XZLine)nextObject.SubObjectList[0];
                        }

                        // 组装XZAppBeam梁
                        XZAppBeam splitBeam1 = new XZAppBeam();
                        // The two temporary beams carry only a top and a bottom line; nothing else
                        // is set on them before they go to BreakBeamSectionByTextMark.
                        XZAppBeam splitBeam2 = new XZAppBeam();

                        splitBeam1.TopLineList.Add(newTopLine1);
                        splitBeam1.BottomLineList.Add(newBottomLine1);

                        splitBeam2.TopLineList.Add(newTopLine2);
                        splitBeam2.BottomLineList.Add(newBottomLine2);

                        // 形成一个临时的XZAppBeam列表，用于检查标注是否能定梁
                        List<XZAppBeam> checkBeamList = new List<XZAppBeam>();
                        checkBeamList.Add(splitBeam1);
                        checkBeamList.Add(splitBeam2);

                        // 添加断梁标注
                        if (!checkedBeamMarkHandleList.Contains(beam.handle))
                        {
                            // 获取原始梁上下标注字符信息，新梁就不用取了
                            GetCommonMarkInfoForSplitCrossByMark(ref beam, openLocalDebug);
                            // checkedBeamMarkHandleList belongs to the caller, so an original
                            // beam's marks are fetched once across every call that shares the
                            // list, not once per break line.
                            checkedBeamMarkHandleList.Add(beam.handle); // 已拷贝的梁比标注
                        }

                        // The text lists are emptied for each break line; they are refilled only
                        // from the original beam's texts below.
                        tempTopCheckedTexts.Clear();
                        tempBottomCheckedTexts.Clear();

                        // 判断标注是不是符合断梁要求，根据定梁判断来
                        if (beam != null)
                        {
                            // 上下梁检查标注数量
                            int upCheckTextNumber = 0;
                            int downCheckTextNumber = 0;


                            XZText upCheckText = new XZText();
                            XZText downCheckText = new XZText();

                            #region 断梁拷贝新梁时取上下标注值

                            // The same six-pattern count as the run analysis, applied to the whole
                            // original beam.
                            foreach (XZText text in beam.ALLTopTexts)
                            {
                                if (Regex.IsMatch(text.TextString, @"([0-9]\d*)@([0-9]\d*)") ||
                                    Regex.IsMatch(text.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)") ||
                                    Regex.IsMatch(text.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)") ||
                                    Regex.IsMatch(text.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)") ||
                                    Regex.IsMatch(text.TextString, @"^D([1-9]\d*)%%13([0-9]\d+)") ||
                                    Regex.IsMatch(text.TextString, @"^([1-9]\d*)%%13([0-9]\d+)"))
                                {
                                    upCheckTextNumber++;
                                    upCheckText = text;
                                }
                            }

                            foreach (XZText text in beam.ALLBottomTexts)
                            {
                                if (Regex.IsMatch(text.TextString, @"([0-9]\d*)@([0-9]\d*)") ||
                                    Regex.IsMatch(text.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)") ||
                                    Regex.IsMatch(text.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)") ||
                                    Regex.IsMatch(text.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)") ||
                                    Regex.IsMatch(text.TextString, @"^D([1-9]\d*)%%13([0-9]\d+)") ||
                                    Regex.IsMatch(text.TextString, @"^([1-9]\d*)%%13([0-9]\d+)"))
                                {
                                    downCheckTextNumber++;
                                    downCheckText = text;
                                }
                            }

                            // 上方标注多判断.
                            if (upCheckTextNumber <= 1)
                            {
                                // Zero matches adds nothing. One match is added unless it is
                                // centred on the beam. More than one adds all the top texts.
                                if (upCheckTextNumber == 0)
                                {
                                    if (openLocalDebug)
                                    {
                                        ApplicationLogHelper.Info("××××××××upCheckTextNumber == 0");
                                    }
                                }
                                else // = 1 存在标注
                                {
                                    // 判断是否在中间，若不在则添加
                                    bool isTopTextOut = false;
                                    // The location line here is the original beam's own first top
                                    // line, not a line spanning a run.
                                    XZLine line = new XZLine(beam.TopLineList.First().MinPoint, beam.TopLineList.First().MaxPoint);

                                    string rulesXZ = SetTextLMRAttNewXZ(line, upCheckText, out isTopTextOut, false);
                                    // Only a text that is off-centre ("L" or "R") makes the beam's
                                    // top texts count toward this split.
                                    if (rulesXZ != "M") // 不在中间，则添加
                                    {
                                        if (beam.ALLTopTexts != null && beam.ALLTopTexts.Count > 0)
                                        {
                                            tempTopCheckedTexts.AddRange(beam.ALLTopTexts);
                                        }
                                    }
                                    else
                                    {
                                        if (openLocalDebug)
                                        {
                                            ApplicationLogHelper.Info("××××××××upCheckTextNumber == 1 and currentBeam up text location == M");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With several matching top texts, all of them are passed on
                                // without a position check.
                                if (beam.ALLTopTexts != null && beam.ALLTopTexts.Count > 0)
                                {
                                    tempTopCheckedTexts.AddRange(beam.ALLTopTexts);
                                }
                            }

                            // 下方标注多判断
                            if (downCheckTextNumber <= 1)
                            {
                                // The bottom side follows the same zero, one and many rules as the
                                // top.
                                if (downCheckTextNumber == 0)
                                {
                                    if (openLocalDebug)
                                    {
                                        ApplicationLogHelper.Info("××××××××downCheckTextNumber == 0");
                                    }
                                }
                                else // = 1 存在标注
                                {
                                    // 判断是否在中间，若不在则添加
                                    bool isTopTextOut = false;
                                    XZLine line = new XZLine(beam.BottomLineList.First().MinPoint, beam.BottomLineList.First().MaxPoint);

                                    string rulesXZ = SetTextLMRAttNewXZ(line, downCheckText, out isTopTextOut, false);
                                    // An off-centre single bottom text lets the beam's bottom
                                    // texts take part in the split check.
                                    if (rulesXZ != "M") // 不在中间，则添加
                                    {
                                        if (beam.ALLBottomTexts != null && beam.ALLBottomTexts.Count > 0)
                                        {
                                            tempBottomCheckedTexts.AddRange(beam.ALLBottomTexts);
                                        }
                                    }
                                    else
                                    {
                                        if (openLocalDebug)
                                        {
                                            ApplicationLogHelper.Info("××××××××downCheckTextNumber == 1 and currentBeam down text location == M");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (beam.ALLBottomTexts != null && beam.ALLBottomTexts.Count > 0)
                                {
                                    tempBottomCheckedTexts.AddRange(beam.ALLBottomTexts);
                                }
                            }
                            #endregion
                        }

                        // 如果梁没有添加，则清空列表
                        if (totalBeamList.Count >= 1 && totalBeamList.Last().handle != splitBeam1.handle)
                        {
                            // The run is kept only when its last entry has the same handle as
                            // splitBeam1; otherwise it restarts before splitBeam1 is added.
                            totalBeamList.Clear();
                        }

                        // 添加梁，当梁是最后一跨时
                        totalBeamList.Add(splitBeam1);
                        // splitBeam2 is the candidate span after the run; a true result means the
                        // marks support cutting at this break line.
                        if (BreakBeamSectionByTextMark(totalBeamList, splitBeam2, tempTopCheckedTexts, tempBottomCheckedTexts, openLocalDebug))
                        {
                            // 添加记录
                            if (rowBeam.SeparateOneBeamHandleByMarkToBreakLineDic.ContainsKey(beamHandle))
                            {
                                // Accepted break lines are grouped by the original beam's handle,
                                // so one beam can collect several cuts.
                                rowBeam.SeparateOneBeamHandleByMarkToBreakLineDic[beamHandle].Add(breakLine);
                            }
                            else
                            {
                                List<XZObject> breakLines = new List<XZObject>();
                                breakLines.Add(breakLine);
                                rowBeam.SeparateOneBeamHandleByMarkToBreakLineDic.Add(beamHandle, breakLines);
                            }

                            // After logging, the run is cleared so the next cut on this beam is
                            // judged from a fresh run.
                            if (openLocalDebug)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@@@ By Mark set breakLine handle = " + breakLine.handle + " to beamHandle = " + beamHandle);
                            }

                            // 计算下一个梁时清除开始这个梁
                            totalBeamList.Clear();
                        }
                    }
                }
            }            
            
            // Marks the end of the method in the debug log.
            if (openLocalDebug)
            {
                ApplicationLogHelper.Info(".................................Leave GetSplitCrossNodeByCommonMark .................................");
            }
        }
    }
}
