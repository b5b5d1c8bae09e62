/*
 * Groups the crosses of one row beam into XZ_ContinuousBeam objects added to the class's
 * allContinuousBeamList, and records which end of each beam rests on a pillar, wall or other beam.
 * GetContinuousBeamsByRowBeam counts the crosses that carry concentrated group texts and the empty
 * crosses at each end of the row. It then either merges the crosses into one continuous beam, or
 * trims empty end crosses and hands the rest to SetRowBeamToContinuousBeams, which cuts groups by
 * the span count that GetCrossNumber reads. In its last case it searches from the left, then from
 * the right on a reversed copy, and recurses on the middle crosses with the spans still
 * unassigned. FindBeamEndBear sets the IsStartZhu and IsEndZhu flags that the grouping reads for
 * HasPillar, so it has to run first for HasPillar to reflect supports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.EngineModel;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.AppEntity.Structure;

namespace GalriVia.Service
{
    /// <summary>
    /// 构件关系类，用于处理构件信息与构件的关系构建
    /// </summary>
    public partial class StructureRelation
    {
        // 根据横向梁构建连续梁
        private void GetContinuousBeamsByRowBeam(List<XZ_BeamCross> beamCrossList, bool flag, int concontrateAllKuaNumber, bool openLocalDebug = false)
        {
            // The annotated span total concontrateAllKuaNumber is compared with the number of
            // crosses in the row. Every result is added to allContinuousBeamList rather than
            // returned. flag lets a single concentrated annotation take the whole row, and the
            // recursive call below turns it off.
            if (openLocalDebug)
            {
                ApplicationLogHelper.Info(".......................Enter Function BuildContinuousBeams.......................");
            }
            //统计包含集中标注文本的框数
            int concontrateAllNumber = 0;
            // These count the empty crosses at the start (Min) and at the end (Max) of the row;
            // each run stops at the first cross with any text.
            int rowBeamBlankKuaNumberMin = 0;
            int rowBeamBlankKuaNumberMax = 0;
            // Each cross counts as one span, so a row of 5 crosses is compared with the annotated
            // span total as 5.
            int rowBeamAllKuaNumber = beamCrossList.Count;
            // startIsFunction stays true only while the leading run of empty crosses is unbroken;
            // endIsFunction does the same for the trailing run.
            bool startIsFunction = false;
            bool endIsFunction = false;
            //统计最左端的空框数
            List<XZ_BeamCross> startValidEmptyCrossList = new List<XZ_BeamCross>();
            // One pass counts the crosses with top or bottom group texts over the whole row. The
            // leading-empty count stops growing at the first non-empty cross, but the loop keeps
            // running so the concentrated count covers every cross.
            for (int i = 0; i < beamCrossList.Count; i++)
            {
                XZ_BeamCross beamCross = beamCrossList[i];
                if (beamCross.top_group_texts.Count >= 1 || beamCross.bottom_group_texts.Count >= 1)
                {
                    concontrateAllNumber += 1;
                }

                // The leading run can only begin at index 0; if the first cross has text,
                // startIsFunction stays false and Min stays 0.
                if (i == 0 && isEmptyCross(beamCross))
                {
                    startIsFunction = true;
                    rowBeamBlankKuaNumberMin++;
                    startValidEmptyCrossList.Add(beamCross);
                }
                // Once a non-empty cross clears startIsFunction, later empty crosses are no longer
                // counted as leading.
                if (i >= 1 & startIsFunction)
                {
                    if (isEmptyCross(beamCross))
                    {
                        rowBeamBlankKuaNumberMin++;
                        startValidEmptyCrossList.Add(beamCross);
                        continue;
                    }
                    startIsFunction = false;
                }
            }
            //统计最右端的空框数
            for (int i = beamCrossList.Count - 1; i >= 0; i--)
            {
                XZ_BeamCross beamCross = beamCrossList[i];
                // Stopping at a cross already counted as leading keeps an all-empty row from being
                // counted twice: for 4 empty crosses Min is 4 and Max stays 0.
                if (startValidEmptyCrossList.Contains(beamCross))
                {
                    break;
                }
                // If the last cross has text there is no trailing run, and Max stays 0.
                if (i == beamCrossList.Count - 1)
                {
                    if (!isEmptyCross(beamCross))
                    {
                        break;
                    }
                    endIsFunction = true;
                    rowBeamBlankKuaNumberMax++;
                }
                // Example: crosses E, X, E, E (E empty) give Min 1 and Max 2, and the scan from
                // the right stops at X.
                if ((i < beamCrossList.Count - 1) && endIsFunction)
                {
                    if (isEmptyCross(beamCross))
                    {
                        rowBeamBlankKuaNumberMax++;
                        continue;
                    }
                    else//遇到非空框，则跳出循环
                    {
                        endIsFunction = false;
                        break;
                    }
                }
            }
            if (openLocalDebug)
            {
                ApplicationLogHelper.Info("**************concontrateAllNumber = " + concontrateAllNumber + ", concontrateAllKuaNumber = " + concontrateAllKuaNumber);
                ApplicationLogHelper.Info("**************rowBeamAllKuaNumber = " + rowBeamAllKuaNumber + ", rowBeamBlankKuaNumberMin = " + rowBeamBlankKuaNumberMin
                    + ", rowBeamBlankKuaNumberMax = " + rowBeamBlankKuaNumberMax);
                for (int i = 0; i < beamCrossList.Count; i++)
                {
                    ApplicationLogHelper.Info("******current cross index = " + i);
                    foreach (XZAppBeam tempLine in beamCrossList[i].BeamList)
                    {
                        ApplicationLogHelper.Info("current cross sub beam.handle = " + tempLine.handle);
                    }
                }
            }
            //比例内，没有功能区域
            if (concontrateAllNumber == 0)
            {
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("concontrateAllNumber == 0");
                }
                // With no concentrated annotation, every cross that carries in-situ texts is
                // merged into one continuous beam in row order, even where empty crosses lay
                // between them. The empty crosses are only counted.
                XZ_ContinuousBeam tempBeamWithoutKua = new XZ_ContinuousBeam();
                int count = 0;
                foreach (XZ_BeamCross tempBeamCross in beamCrossList)
                {
                    if (isEmptyCross(tempBeamCross))
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("×××××××××cross is empty");
                            foreach (XZAppBeam subBeam in tempBeamCross.BeamList)
                            {
                                ApplicationLogHelper.Info("subBeam.handle = " + subBeam.handle);
                            }
                        }
                        count += 1;
                        continue;
                    }
                    tempBeamWithoutKua.CrossList.Add(tempBeamCross);
                    tempBeamWithoutKua.BeamList.AddRange(tempBeamCross.BeamList);
                }
                //仍然都是空框，不进行处理
                if (count == beamCrossList.Count)
                {
                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("all is empty kua == 0");
                    }
                }
                else if (tempBeamWithoutKua.CrossList.Count > 0)//设置非空框的顶面底面Min/Max坐标点，用于描述梁的位置，以及作为梁连续性的判断依据
                {
                    // The ends come from the first beam's first top and bottom lines and from the
                    // last beam's last lines. BeamList must be in row order, and each beam needs
                    // at least one top and one bottom line or First and Last throw. HasPillar
                    // looks only at the first beam's support flags.
                    tempBeamWithoutKua.TopMinPoint = tempBeamWithoutKua.BeamList.First().TopLineList.First().MinPoint;
                    tempBeamWithoutKua.TopMaxPoint = tempBeamWithoutKua.BeamList.Last().TopLineList.Last().MaxPoint;
                    tempBeamWithoutKua.BottomMinPoint = tempBeamWithoutKua.BeamList.First().BottomLineList.First().MinPoint;
                    tempBeamWithoutKua.BottomMaxPoint = tempBeamWithoutKua.BeamList.Last().BottomLineList.Last().MaxPoint;
                    tempBeamWithoutKua.IsHorizontalLiang = tempBeamWithoutKua.BeamList.First().IsHorizontal;
                    if (tempBeamWithoutKua.BeamList[0].IsStartZhu || tempBeamWithoutKua.BeamList[0].IsEndZhu)
                    {
                        tempBeamWithoutKua.HasPillar = true;
                    }
                    // An all-empty row adds nothing, because count then equals the list length.
                    allContinuousBeamList.Add(tempBeamWithoutKua);
                }
            }
            //比例内只有一个功能区，且flag为true时，从该区域开始取值
            else if (concontrateAllNumber == 1 && flag)
            {
                // This branch handles a single concentrated annotation when flag is set. Recursive
                // calls pass flag false, so they fall through to the span-count comparisons below.
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("concontrateAllNumber == 1 && flag");
                }
                //区域前或者区域后的空框，不要，只要功能性的空框，如果前面或者后面跟随着空框，则将空框去除
                if (Fabric.CurNode == Common.EnumRelation.XZ_ENodes.ScanningLayout || Fabric.CurNode == Common.EnumRelation.XZ_ENodes.BeamLayoutUpdate && rowBeamAllKuaNumber > concontrateAllKuaNumber)
                {
                    // The guard reads as ScanningLayout, or BeamLayoutUpdate with more crosses
                    // than annotated spans, because && binds tighter than ||. When the guard is
                    // false, the empty end crosses stay in the beam.
                    List<XZ_BeamCross> minDirectionEmptyCrossList = new List<XZ_BeamCross>();
                    List<XZ_BeamCross> maxDirectionEmptyCrossList = new List<XZ_BeamCross>();
                    //左边往右为最小坐标方向压缩
                    foreach (XZ_BeamCross tempBeamCross in beamCrossList)
                    {
                        if (isEmptyCross(tempBeamCross))
                        {
                            if (openLocalDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××cross is empty");
                                foreach (XZAppBeam subBeam in tempBeamCross.BeamList)
                                {
                                    ApplicationLogHelper.Info("subBeam.handle = " + subBeam.handle);
                                }
                            }
                            minDirectionEmptyCrossList.Add(tempBeamCross);
                        }
                        else
                        {
                            if (!openLocalDebug)
                            {
                                break;
                            }
                            ApplicationLogHelper.Info("Front break for the cross isn't empty");
                            foreach (XZAppBeam subBeam in tempBeamCross.BeamList)
                            {
                                ApplicationLogHelper.Info("subBeam.handle = " + subBeam.handle);
                            }
                            break;
                        }
                    }

                    //右边往左为最大坐标压缩
                    for (int i = beamCrossList.Count - 1; i >= 0; i--)
                    {
                        // Walking back from the end stops at a cross already trimmed from the
                        // start, so in an all-empty row each cross is trimmed once.
                        XZ_BeamCross tempBeamCross = beamCrossList[i];
                        //如果已经设置为最小方向的空框，则不进行查找
                        if (minDirectionEmptyCrossList.Contains(tempBeamCross))
                        {
                            if (!openLocalDebug)
                            {
                                break;
                            }
                            ApplicationLogHelper.Info("minDirectionEmptyCrossList contain cross as follows:");
                            foreach (XZAppBeam subBeam in tempBeamCross.BeamList)
                            {
                                ApplicationLogHelper.Info("subBeam.handle = " + subBeam.handle);
                            }
                            break;
                        }

                        if (isEmptyCross(tempBeamCross))
                        {
                            if (openLocalDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××cross is empty");
                                foreach (XZAppBeam subBeam in tempBeamCross.BeamList)
                                {
                                    ApplicationLogHelper.Info("subBeam.handle = " + subBeam.handle);
                                }
                            }
                            maxDirectionEmptyCrossList.Add(tempBeamCross);
                        }
                        else
                        {
                            if (!openLocalDebug)
                            {
                                break;
                            }
                            ApplicationLogHelper.Info("End break for the cross isn't empty");
                            foreach (XZAppBeam subBeam in tempBeamCross.BeamList)
                            {
                                ApplicationLogHelper.Info("subBeam.handle = " + subBeam.handle);
                            }
                            break;
                        }
                    }
                    // Except returns new lists, so only this local list shrinks and the caller's
                    // list is unchanged. The annotated cross is never empty, so it always survives
                    // the trim.
                    beamCrossList = beamCrossList.Except(minDirectionEmptyCrossList).ToList();
                    beamCrossList = beamCrossList.Except(maxDirectionEmptyCrossList).ToList();
                }
                if (beamCrossList.Count >= 1)
                {
                    XZ_ContinuousBeam tempBeamWithKua = new XZ_ContinuousBeam();

                    //取出集中标注文本，用于统计区内跨数
                    int concontrateKuaNumber = 0;
                    foreach (XZ_BeamCross tempBeamCross in beamCrossList)
                    {
                        for (int j = 0; j < tempBeamCross.BeamList.Count; j++)
                        {
                            // If several beams carry ConcentratedTexts, the last one read sets the
                            // span count; the count stays 0 when none does.
                            if (tempBeamCross.BeamList[j].ConcentratedTexts != null)
                            {
                                concontrateKuaNumber = GetCrossNumber(tempBeamCross.BeamList[j].ConcentratedTexts);
                            }
                        }

                        tempBeamWithKua.CrossList.Add(tempBeamCross);
                        tempBeamWithKua.BeamList.AddRange(tempBeamCross.BeamList);
                    }

                    if (tempBeamWithKua.CrossList.Count > 0)
                    {
                        tempBeamWithKua.TopMinPoint = tempBeamWithKua.BeamList.First().TopLineList.First().MinPoint;
                        tempBeamWithKua.TopMaxPoint = tempBeamWithKua.BeamList.Last().TopLineList.Last().MaxPoint;
                        tempBeamWithKua.BottomMinPoint = tempBeamWithKua.BeamList.First().BottomLineList.First().MinPoint;
                        tempBeamWithKua.BottomMaxPoint = tempBeamWithKua.BeamList.Last().BottomLineList.Last().MaxPoint;
                        tempBeamWithKua.IsHorizontalLiang = tempBeamWithKua.BeamList.First().IsHorizontal;
                        if (tempBeamWithKua.BeamList[0].IsStartZhu || tempBeamWithKua.BeamList[0].IsEndZhu)
                        {
                            tempBeamWithKua.HasPillar = true;
                        }
                    }
                    // The span count is stored as read, without being compared with the number of
                    // crosses kept.
                    tempBeamWithKua.ConcentratedNumber = concontrateKuaNumber;
                    allContinuousBeamList.Add(tempBeamWithKua);
                }
            }
            //比例内描述的跨数与实际查到的梁数相同
            else if (rowBeamAllKuaNumber == concontrateAllKuaNumber)
            {
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("rowBeamAllKuaNumber == concontrateAllKuaNumber");
                }
                // When the row has exactly as many crosses as annotated spans, all crosses go to
                // grouping and no empty end crosses are removed.
                SetRowBeamToContinuousBeams(beamCrossList, concontrateAllKuaNumber, false, false, null, openLocalDebug);
            }
            //比例内描述跨数大于实际查到的梁数
            else if (rowBeamAllKuaNumber < concontrateAllKuaNumber)
            {
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("rowBeamAllKuaNumber < concontrateAllKuaNumber");
                }
                // With fewer crosses than annotated spans nothing can be trimmed. Grouping stops
                // when the crosses run out, so some annotated spans stay unassigned.
                SetRowBeamToContinuousBeams(beamCrossList, concontrateAllKuaNumber, false, false, null, openLocalDebug);
            }
            //比例内跨数小于实际查到的梁数，需要去除两端的空框
            else
            {
                // Here the row has more crosses than annotated spans, and the excess is taken from
                // the empty crosses at the ends where they are enough.
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("rowBeamAllKuaNumber > concontrateAllKuaNumber");
                }
                //多出的框数
                int blankKuaNumberRemove = rowBeamAllKuaNumber - concontrateAllKuaNumber;
                //两个方向的空框总数
                int allBlankKuaNumber = rowBeamBlankKuaNumberMin + rowBeamBlankKuaNumberMax;
                //多出的框数等于所有空框数
                if (blankKuaNumberRemove == allBlankKuaNumber)
                {
                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("blankKuaNumberRemove == allBlankKuaNumber");
                    }
                    // Example: 8 crosses, 5 spans, Min 2, Max 1. The excess of 3 equals all the
                    // empty end crosses, so GetRange(2, 5) keeps crosses 2 to 6.
                    List<XZ_BeamCross> tempBeamCrossList = beamCrossList.GetRange(rowBeamBlankKuaNumberMin, concontrateAllKuaNumber).ToList();
                    SetRowBeamToContinuousBeams(tempBeamCrossList, concontrateAllKuaNumber, false, false, null, openLocalDebug);

                }
                //多出的框数小于空框数，根据情况进行行梁处理
                else if (blankKuaNumberRemove < allBlankKuaNumber)
                {
                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("blankKuaNumberRemove < allBlankKuaNumber");
                    }
                    //多出的框数不大于右侧空框数，从右侧去除
                    if (blankKuaNumberRemove <= rowBeamBlankKuaNumberMax)
                    {
                        // The excess fits in the trailing empty run, so the first spans-many
                        // crosses are kept. Example: 7 crosses, 5 spans, Min 1, Max 2. The excess
                        // of 2 drops crosses 5 and 6 and keeps the leading empty cross 0.
                        List<XZ_BeamCross> tempBeamCrossList = beamCrossList.GetRange(0, concontrateAllKuaNumber).ToList();
                        SetRowBeamToContinuousBeams(tempBeamCrossList, concontrateAllKuaNumber, false, false, null, openLocalDebug);
                    }
                    //多出的框数不大于左侧空框数，从左侧去除
                    else if (blankKuaNumberRemove <= rowBeamBlankKuaNumberMin)
                    {
                        // The excess fits only in the leading run. Example: 7 crosses, 5 spans,
                        // Min 2, Max 1. The excess of 2 skips crosses 0 and 1 and keeps crosses 2
                        // to 6.
                        List<XZ_BeamCross> tempBeamCrossList = beamCrossList.GetRange(blankKuaNumberRemove, concontrateAllKuaNumber).ToList();
                        SetRowBeamToContinuousBeams(tempBeamCrossList, concontrateAllKuaNumber, false, false, null, openLocalDebug);
                    }
                    //多出的框数大于两侧各自的空框数
                    else
                    {
                        // Neither run alone holds the excess, so all leading empty crosses go and
                        // the rest comes off the end. Because the excess is below Min + Max, that
                        // cut stays within the trailing run. Example: 10 crosses, 6 spans, Min 3,
                        // Max 2. GetRange(3, 6) keeps crosses 3 to 8 and drops only cross 9 at the
                        // end.
                        List<XZ_BeamCross> tempBeamCrossList = beamCrossList.GetRange(rowBeamBlankKuaNumberMin, concontrateAllKuaNumber).ToList();
                        SetRowBeamToContinuousBeams(tempBeamCrossList, concontrateAllKuaNumber, false, false, null, openLocalDebug);
                    }
                }
                //多出的框数大于两侧空框数，需要过滤无用的行梁数，而不是让所有的空框全部出现
                else
                {
                    // Removing every empty end cross is not enough to reach the span count here,
                    // so the middle is split by searching from both sides.
                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("blankKuaNumberRemove > blankKuaNumberLR");
                    }
                    // goalCount is the row without its empty end runs. For example, 12 crosses
                    // with Min 2 and Max 1 leave crosses 2 to 10, 9 in all.
                    int goalCount = beamCrossList.Count - allBlankKuaNumber;
                    List<XZ_BeamCross> tempBeamCrossList = beamCrossList.GetRange(rowBeamBlankKuaNumberMin, goalCount).ToList();
                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("@@@@@@@@@ After Remvoe left and right blank kua = ");
                        //输出剩余的框
                        for (int i = 0; i < tempBeamCrossList.Count; i++)
                        {
                            ApplicationLogHelper.Info("remain cross index = " + i);
                            foreach (XZAppBeam tempLine in tempBeamCrossList[i].BeamList)
                            {
                                ApplicationLogHelper.Info("remain cross sub beam.handle = " + tempLine.handle);
                            }
                        }
                    }
                    // The left search records the crosses it grouped, keyed by the number of spans
                    // it assigned. The dictionary stays empty when the first remaining cross has
                    // no group text.
                    Dictionary<int, List<XZ_BeamCross>> outLeftRelaseKuaAndCrossDic = new Dictionary<int, List<XZ_BeamCross>>();
                    {
                        //布局细化可能会出现两个方向有两组空框，在向左侧搜索连续区域，从最左接开始向右，当出现其后所有梁全部分组
                        //向右侧搜索连续区域，从最右接开始向左，当出现其后所有梁全部分组，再合并区域
                        SetRowBeamToContinuousBeams(tempBeamCrossList, concontrateAllKuaNumber, true, false, outLeftRelaseKuaAndCrossDic, openLocalDebug);
                        // This tracks the annotated spans still unassigned after each search. For
                        // example, 8 spans with 3 taken on the left leave 5 for the right search.
                        int leftRelaseKuaNumber = concontrateAllKuaNumber;
                        if (outLeftRelaseKuaAndCrossDic.Count > 0)
                        {
                            if (openLocalDebug)
                            {
                                int foundLeftConcontrateKuaNumber = outLeftRelaseKuaAndCrossDic.First().Key;
                                List<XZ_BeamCross> foundLeftConcetrateCrossList = outLeftRelaseKuaAndCrossDic.First().Value;
                                ApplicationLogHelper.Info("@@@@@@@@@ foundLeftConcontrateKuaNumber = " + foundLeftConcontrateKuaNumber);
                                for (int i = 0; i < foundLeftConcetrateCrossList.Count; i++)
                                {
                                    ApplicationLogHelper.Info("found left cross index = " + i);
                                    foreach (XZAppBeam tempLine in foundLeftConcetrateCrossList[i].BeamList)
                                    {
                                        ApplicationLogHelper.Info("found left cross sub beam.handle = " + tempLine.handle);
                                    }
                                }
                            }
                            // Crosses already grouped are dropped, so the right search and the
                            // recursion see only unassigned crosses.
                            tempBeamCrossList = tempBeamCrossList.Except(outLeftRelaseKuaAndCrossDic.First().Value.ToList()).ToList();
                            leftRelaseKuaNumber -= outLeftRelaseKuaAndCrossDic.First().Key;
                        }

                        Dictionary<int, List<XZ_BeamCross>> outRightRelaseKuaAndCrossDic = new Dictionary<int, List<XZ_BeamCross>>();
                        {
                            //反向复制一份剩余的框，保留原有的方向不变
                            List<XZ_BeamCross> tempReversedBeamCrossList = new List<XZ_BeamCross>();
                            // A reversed copy lets the right search walk from the last cross,
                            // while tempBeamCrossList keeps row order for the Except and for the
                            // recursion.
                            tempReversedBeamCrossList.AddRange(tempBeamCrossList);
                            tempReversedBeamCrossList.Reverse();
                            // In reverse order each annotation sits at the end of its group. The
                            // right search therefore needs an annotated cross within its span
                            // count of the current start, or it stops.
                            SetRowBeamToContinuousBeams(tempReversedBeamCrossList, leftRelaseKuaNumber, false, true, outRightRelaseKuaAndCrossDic, openLocalDebug);
                            if (outRightRelaseKuaAndCrossDic.Count > 0)
                            {
                                if (openLocalDebug)
                                {
                                    int foundRightConcontrateKuaNumber = outRightRelaseKuaAndCrossDic.First().Key;
                                    List<XZ_BeamCross> foundRightConcetrateCrossList = outRightRelaseKuaAndCrossDic.First().Value;
                                    ApplicationLogHelper.Info("@@@@@@@@@ foundRightConcontrateKuaNumber = " + foundRightConcontrateKuaNumber);
                                    for (int i = 0; i < foundRightConcetrateCrossList.Count; i++)
                                    {
                                        ApplicationLogHelper.Info("found right cross index = " + i);
                                        foreach (XZAppBeam tempLine in foundRightConcetrateCrossList[i].BeamList)
                                        {
                                            ApplicationLogHelper.Info("found right cross sub beam.handle = " + tempLine.handle);
                                        }
                                    }
                                }
                                tempBeamCrossList = tempBeamCrossList.Except(outRightRelaseKuaAndCrossDic.First().Value.ToList()).ToList();
                                leftRelaseKuaNumber -= outRightRelaseKuaAndCrossDic.First().Key;
                            }
                        }
                        // The middle is grouped by a recursive call only when one side took
                        // something, so each level works on a shorter list. If neither search
                        // grouped any cross, the middle crosses produce no continuous beam.
                        // Passing flag false keeps the recursion out of the single-annotation
                        // branch.
                        if (tempBeamCrossList.Count > 0
                            && (outLeftRelaseKuaAndCrossDic.Count > 0 || outRightRelaseKuaAndCrossDic.Count > 0))
                        {
                            //left+middle+right
                            GetContinuousBeamsByRowBeam(tempBeamCrossList, false, leftRelaseKuaNumber, openLocalDebug);
                        }
                    }
                }
            }
            if (openLocalDebug)
            {
                ApplicationLogHelper.Info(".......................Leave Function BuildContinuousBeams........................");
            }
        }

        /// <summary>
        /// 根据梁的语义信息来确定梁端的支座：梁两端的端线中点落在柱或墙内（含容差）时，记为该端的支座
        /// </summary>
        private void FindBeamEndBear()
        {
            // Pillars are added before walls, so a point inside both resolves to the pillar and
            // gets type Z.
            List<XZAppObject> bearList = new List<XZAppObject>();
            bearList.AddRange(pillarList);
            bearList.AddRange(wallList);
            foreach (XZAppBeam beam in beamList)
            {
                // Beams without a top or bottom line get no end flags or support codes.
                if (beam.TopLineList.Count == 0 || beam.BottomLineList.Count == 0)
                    continue;
                XZObject topLine = beam.TopLineList.First();
                XZObject bottomLine = beam.BottomLineList.First();
                // Each end point is the midpoint between the top and bottom edges at that end,
                // taken from the first top and bottom lines only. For example, top MinPoint (0,
                // 300) and bottom MinPoint (0, 0) give a start point of (0, 150).
                XZPoint startPoint = new XZPoint((topLine.MinPoint.x + bottomLine.MinPoint.x) / 2, (topLine.MinPoint.y + bottomLine.MinPoint.y) / 2);
                XZPoint endPoint = new XZPoint((topLine.MaxPoint.x + bottomLine.MaxPoint.x) / 2, (topLine.MaxPoint.y + bottomLine.MaxPoint.y) / 2);
                // Find returns the first support whose outline contains the point, or null. The
                // same 10f margin is used both for supports and for other beams.
                XZAppObject startBear = bearList.Find(a => ConSet.IsPointInPolyLine(startPoint.x, startPoint.y, a.Points, 10f));
                XZAppObject endBear = bearList.Find(a => ConSet.IsPointInPolyLine(endPoint.x, endPoint.y, a.Points, 10f));
                if (startBear != null)
                {
                    // A pillar or wall support sets IsStartZhu, which the grouping later reads for
                    // HasPillar. LCT and LCD both get the same code from BearType.
                    beam.IsStartZhu = true;
                    beam.StartZhuHandle = startBear.handle;
                    beam.LCT = beam.LCD = BearType(startBear);
                }
                else if (beamList.Exists(a => a != beam && ConSet.IsPointInPolyLine(startPoint.x, startPoint.y, a.Points, 10f)))
                {
                    // Another beam is checked only when no pillar or wall holds the end. A beam
                    // resting on another beam gets code L but leaves IsStartZhu unchanged, and the
                    // a != beam test keeps a beam from matching its own outline.
                    beam.LCT = beam.LCD = "L";
                }
                if (endBear != null)
                {
                    // The end side mirrors the start, with RCT and RCD getting the code. The two
                    // ends are checked independently, so one beam can rest on a pillar at one end
                    // and on a beam at the other.
                    beam.IsEndZhu = true;
                    beam.EndZhuHandle = endBear.handle;
                    beam.RCT = beam.RCD = BearType(endBear);
                }
                else if (beamList.Exists(a => a != beam && ConSet.IsPointInPolyLine(endPoint.x, endPoint.y, a.Points, 10f)))
                {
                    beam.RCT = beam.RCD = "L";
                }
            }
        }

        /// <summary>
        /// 支座类型：Z 柱，Q 墙（梁支座为 L）
        /// </summary>
        private static string BearType(XZAppObject bear)
        {
            // Any support that is not an XZAppWall maps to Z.
            return bear is XZAppWall ? "Q" : "Z";
        }

        /// <summary>
        /// 空框：跨上没有任何集中标注与原位标注文本
        /// </summary>
        private bool isEmptyCross(XZ_BeamCross beamCross)
        {
            // All eight text lists must be empty. A cross with only in-situ texts is therefore not
            // empty, even though it has no group text and does not count as concentrated.
            return beamCross.top_group_texts.Count == 0 && beamCross.bottom_group_texts.Count == 0
                && beamCross.top_left_texts.Count == 0 && beamCross.top_center_texts.Count == 0 && beamCross.top_right_texts.Count == 0
                && beamCross.bottom_left_texts.Count == 0 && beamCross.bottom_center_texts.Count == 0 && beamCross.bottom_right_texts.Count == 0;
        }

        /// <summary>
        /// 按集中标注把行梁的框分组为连续梁：每个集中标注所在的框带出其标注的跨数。
        /// isLeftSearch：从最左侧开始，只取以集中标注开头的完整分组，遇到不能分组的框即停止；
        /// isRightSearch：框已反向排列（从最右侧开始），集中标注在分组的末尾，分组按原方向加入。
        /// 两种搜索都把取走的跨数与框记入outRelaseKuaAndCrossDic。
        /// </summary>
        private void SetRowBeamToContinuousBeams(List<XZ_BeamCross> beamCrossList, int concontrateAllKuaNumber, bool isLeftSearch, bool isRightSearch,
            Dictionary<int, List<XZ_BeamCross>> outRelaseKuaAndCrossDic, bool openLocalDebug = false)
        {
            // index is the first cross not yet grouped. remainKuaNumber starts at the annotated
            // total and each group subtracts its span count, so grouping stops once it reaches 0
            // or the crosses run out.
            int index = 0;
            int relaseKuaNumber = 0;
            int remainKuaNumber = concontrateAllKuaNumber;
            List<XZ_BeamCross> relaseCrossList = new List<XZ_BeamCross>();
            while (index < beamCrossList.Count && remainKuaNumber > 0)
            {
                // Only group texts start a group; crosses with only in-situ texts are taken into
                // neighbouring groups.
                int markIndex = beamCrossList.FindIndex(index, a => a.top_group_texts.Count > 0 || a.bottom_group_texts.Count > 0);
                if (markIndex < 0)
                    break;
                // When a cross has both, top group texts take priority over bottom ones.
                XZAppTextGroup textGroup = new XZAppTextGroup();
                textGroup.TextList.AddRange(beamCrossList[markIndex].top_group_texts.Count > 0 ? beamCrossList[markIndex].top_group_texts : beamCrossList[markIndex].bottom_group_texts);
                // The span count is clamped to the range 1 to remainKuaNumber. A read of 0 still
                // makes a one-span group, and a read of 5 with 3 spans left becomes 3.
                int kuaNumber = Math.Max(1, Math.Min(GetCrossNumber(textGroup), remainKuaNumber));
                int endIndex;
                if (isRightSearch)
                {
                    //反向时集中标注位于分组的最后一个框
                    if (markIndex - index + 1 > kuaNumber)
                        break;
                    // In reverse order the annotation closes its group. With index 0, markIndex 2
                    // and 3 spans, crosses 0 to 2 form one group; with only 2 spans the search
                    // stops.
                    endIndex = markIndex;
                }
                else
                {
                    // A left search accepts only a group that starts at an annotated cross, so it
                    // stops at the first unannotated cross left between groups.
                    if (isLeftSearch && markIndex != index)
                        break;
                    // endIndex covers kuaNumber crosses from index, capped at the list end, but
                    // never ends before the annotated cross. Example: index 0, markIndex 0, 3
                    // spans and 5 crosses give endIndex 2. With index 0, markIndex 2 and 2 spans
                    // it is also 2, so crosses 0 to 2 form one two-span group.
                    endIndex = Math.Max(markIndex, Math.Min(index + kuaNumber, beamCrossList.Count) - 1);
                    // The group is cut before the next annotated cross, so two annotations never
                    // share a group. If cross 2 in the first example were annotated, endIndex
                    // would become 1.
                    for (int i = markIndex + 1; i <= endIndex; i++)
                    {
                        if (beamCrossList[i].top_group_texts.Count > 0 || beamCrossList[i].bottom_group_texts.Count > 0)
                        {
                            endIndex = i - 1;
                            break;
                        }
                    }
                }
                // GetRange returns a new list, so reversing it for a right search leaves
                // beamCrossList and the order already added to relaseCrossList untouched.
                List<XZ_BeamCross> groupCrossList = beamCrossList.GetRange(index, endIndex - index + 1);
                relaseCrossList.AddRange(groupCrossList);
                if (isRightSearch)
                {
                    // Reversing restores row order for the continuous beam when the crosses were
                    // walked from the right.
                    groupCrossList.Reverse();
                }

                XZ_ContinuousBeam continuousBeam = new XZ_ContinuousBeam();
                foreach (XZ_BeamCross tempBeamCross in groupCrossList)
                {
                    continuousBeam.CrossList.Add(tempBeamCross);
                    continuousBeam.BeamList.AddRange(tempBeamCross.BeamList);
                }
                // The same end-point and support rules apply as in GetContinuousBeamsByRowBeam:
                // the first and last beams of the group set the ends, and the support flags come
                // from the first beam only.
                continuousBeam.TopMinPoint = continuousBeam.BeamList.First().TopLineList.First().MinPoint;
                continuousBeam.TopMaxPoint = continuousBeam.BeamList.Last().TopLineList.Last().MaxPoint;
                continuousBeam.BottomMinPoint = continuousBeam.BeamList.First().BottomLineList.First().MinPoint;
                continuousBeam.BottomMaxPoint = continuousBeam.BeamList.Last().BottomLineList.Last().MaxPoint;
                continuousBeam.IsHorizontalLiang = continuousBeam.BeamList.First().IsHorizontal;
                continuousBeam.HasPillar = continuousBeam.BeamList[0].IsStartZhu || continuousBeam.BeamList[0].IsEndZhu;
                // ConcentratedNumber records the clamped span count, not the number of crosses in
                // the group.
                continuousBeam.ConcentratedNumber = kuaNumber;
                allContinuousBeamList.Add(continuousBeam);
                if (openLocalDebug)
                {
                    ApplicationLogHelper.Info("continuous beam from cross " + index + " to " + endIndex + ", kua number = " + kuaNumber);
                }

                // relaseKuaNumber sums the spans assigned in this call, for the caller to
                // subtract.
                relaseKuaNumber += kuaNumber;
                remainKuaNumber -= kuaNumber;
                index = endIndex + 1;
            }
            // The entry is keyed by the total spans assigned, and only a search that made at least
            // one group reports. The caller passes a fresh dictionary each time, so Add never
            // meets a duplicate key.
            if ((isLeftSearch || isRightSearch) && outRelaseKuaAndCrossDic != null && relaseCrossList.Count > 0)
            {
                outRelaseKuaAndCrossDic.Add(relaseKuaNumber, relaseCrossList);
            }
        }

    }
}
