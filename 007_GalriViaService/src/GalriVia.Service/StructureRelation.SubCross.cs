/*
 * Splits one row of beam segments into spans by choosing which segment boundaries become cuts,
 * then groups the segments into cross objects appended to rowBeam.CrossList. The target cut count
 * is the row's concentrated-label count minus the spans already implied by segments flagged
 * IsBreakCross. Mark candidates are spent first, and node candidates cover any shortfall. A
 * pairwise candidate cuts by setting IsBreakCross on the first segment of its pair, while a
 * single-segment candidate is handed with its break-line list to BreakOneBeamByBreakLineList. The
 * grouping pass must run last because it reads the IsBreakCross flags that the cutting step sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;



	using System;
using System.Collections.Generic;
using System.Linq;


using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.Service;
using GalriVia.Common.AppEntity;
using GalriVia.Service;
using GalriVia.Common.AppEntity.Structure;


namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        /// <summary>
        /// 获取一跨梁相交的所有横梁
        /// </summary>
        /// <param name="rowBeam"></param>
        private void GetSubCross(XZ_BeamRow rowBeam)
        {
            // 集中标注第一个梁集合可能的跨数
            List<XZAppBeam> firstGjsectionList = rowBeam.BeamList.FindAll
                (a => a.IsBreakCross == true);

            // Target number of spans for the row; the cutting step below runs only when this
            // exceeds sectionNumber.
            int concentratedNumber = rowBeam.ConcentratedNumber; //集中标注数量(即梁的跨数量)

            // Spans currently implied: each segment already flagged IsBreakCross ends one span, so
            // k flagged segments give k + 1 spans, e.g. 2 flagged segments give 3.
            int sectionNumber = firstGjsectionList.Count + 1;//BEAM交截分段数量,

            // Node candidates count one per segment pair in the pair dictionary plus one per break
            // line in every per-segment list, e.g. 2 pairs and lists of 1 and 3 lines give 2 + 1 +
            // 3 = 6.
            int nodeNumber = rowBeam.SeparateSectionHandleByNodeDic.Count;

            foreach (var item in rowBeam.SeparateOneBeamHandleByNodeToBreakLineDic)
            {
                nodeNumber += item.Value.Count; 
            }

            // Mark candidates are counted the same way as node candidates: one per pair plus one
            // per break line.
            int markNumber = rowBeam.SeparateSectionHandleByMarkDic.Count; //需打断的线段结点

            foreach (var item in rowBeam.SeparateOneBeamHandleByMarkToBreakLineDic)
            {
                markNumber += item.Value.Count;
            }


            // Gates every Info call below. It is set only when debugging is on, one of the two
            // row-split debug switches is set, and some segment of this row contains the check
            // point within a tolerance of 10.0.
            bool isOutputlogToFile = false;

            if (Fabric.DebugStatus)
            {
                if (Fabric.functionRowBeamSplitCrossMainRowBeamOpenDebug
                    || Fabric.functionRowBeamSplitCrossVicRowBeamOpenDebug
                    )
                {
                    if (rowBeam.BeamList.Find(a => ConSet.IsPointInPolyLine(Fabric.functionRowBeamSplitCrossCheckPoint.x,
                        Fabric.functionRowBeamSplitCrossCheckPoint.y, a.Points, 10.0f)) != null)
                    {
                        ApplicationLogHelper.Info("***************RowBeam split cross start search beam handle = " +
                                                  rowBeam.BeamList.First().handle);
                        ApplicationLogHelper.Info("concentratedNumber = " + concentratedNumber + ", " +
                                                  "sectionNumber = " + sectionNumber);

                        ApplicationLogHelper.Info("nodeNumber = " + nodeNumber + ", " +
                                                  "markNumber = " + markNumber);

                        isOutputlogToFile = true;
                    }
                }
            }


            //打断梁线段先按下面的条件进行定位，目的是为了确定交点的位置
            //1.重要的数据标识如集中标注等将线段切断,

            //2.同名称的梁各跨相交

            //3.余下的是根据名称顺序进行重叠来切断线段


            if (concentratedNumber > sectionNumber)
            {
                //除去求交点，集中标注数量应该对应该跨梁要打断线段的数量

                if (isOutputlogToFile)
                {
                    ApplicationLogHelper.Info("concentratedNumber > sectionNumber" + ", " +
                                              "concentratedNumber = " + concentratedNumber + ", " +
                                              "sectionNumber = " + sectionNumber);
                }

                // Always at least 1 here because the branch requires concentratedNumber >
                // sectionNumber. Example: concentratedNumber 5 and sectionNumber 3 leave 2 cuts
                // still needed.
                int needBreakNumber = concentratedNumber - sectionNumber; //需要打断的数量

                // Three cases follow. Mark candidates exactly cover the need; mark candidates
                // exceed it and are used in dictionary order until it is met; or they fall short
                // and node candidates are consulted.
                if (needBreakNumber == markNumber)
                {
                    if (isOutputlogToFile)
                    {
                        ApplicationLogHelper.Info("needBreakNumber == markNumber, " +
                                                  "needBreakNumber = " + needBreakNumber + ", " +
                                                  "markNumber = " + markNumber);
                    }
                    // With an exact match every mark pair is applied. Flagging the first segment
                    // of a pair makes the final grouping pass close a span right after it. The
                    // second segment is looked up only for the log line.
                    foreach (var separateSectionHandleByMark in rowBeam.SeparateSectionHandleByMarkDic) //先进行打断
                    {
                        string firstSectionHandle = separateSectionHandleByMark.Key;
                        string secondSectionHandle = separateSectionHandleByMark.Value;

                        XZAppBeam firstBeam = rowBeam.BeamList.Find(a => a.handle == firstSectionHandle);
                        XZAppBeam secondBeam = rowBeam.BeamList.Find(a => a.handle == secondSectionHandle);
                        if (firstBeam.IsBreakCross == false)
                        {
                            firstBeam.IsBreakCross = true;
                        }
                        if (isOutputlogToFile)
                        {
                            ApplicationLogHelper.Info("Two beam break by mark between firstBeam.handle = " + firstBeam.handle + ", " +
                                  "secondBeam.handle = " + secondBeam.handle);
                        }
                    }
                    // Each entry names one segment and the break lines that cut it. The segment is
                    // looked up in the member beamList rather than rowBeam.BeamList, and it is cut
                    // only if the handle of its first semantic sub-object is a key of
                    // beamGeomHandleToSubGeomList; entries failing that test are skipped.
                    foreach (var item3 in rowBeam.SeparateOneBeamHandleByMarkToBreakLineDic)
                    {
                        string mergedSectionHandle = item3.Key; //需要断开的梁id
                        List<XZObject> breakLineList = item3.Value; //需要打断该梁的异号TAG集合 
                        XZAppBeam mergedBeam = beamList.Find(a => a.handle == mergedSectionHandle); //异号TAG集合所在的梁
                        if (beamGeomHandleToSubGeomList.ContainsKey(mergedBeam.SemanticsObj.SubObjectList[0].handle))
                        {
                            // rowBeam is passed by ref, so the callee may replace the row
                            // reference that every later step, including the grouping pass, works
                            // on.
                            BreakOneBeamByBreakLineList(ref rowBeam, mergedBeam, breakLineList, isOutputlogToFile); //按照给定的字符位置，文字集合打断梁
                            if (isOutputlogToFile)
                            {
                                ApplicationLogHelper.Info("One beam break by mark for mergedBeam.handle = " + mergedBeam.handle);
                            }
                        }
                    }
                }
                else if (needBreakNumber < markNumber)
                {
                    if (isOutputlogToFile)
                    {
                        ApplicationLogHelper.Info("needBreakNumber < markNumber, " +
                                                  "needBreakNumber = " + needBreakNumber + ", " +
                                                  "markNumber = " + markNumber);
                    }
                    // Mark pairs are applied in dictionary enumeration order, one cut per pair,
                    // stopping as soon as the need reaches zero. Example: a need of 2 with 3 mark
                    // pairs flags only the first two pairs.
                    foreach (var separateSectionHandleByMark in rowBeam.SeparateSectionHandleByMarkDic) //先进行打断
                    {
                        string firstSectionHandle = separateSectionHandleByMark.Key;
                        string secondSectionHandle = separateSectionHandleByMark.Value;

                        if (isOutputlogToFile)
                        {
                            ApplicationLogHelper.Info("Two beam break by mark between firstBeam.handle = " + firstSectionHandle + ", " +
                                  "secondBeam.handle = " + secondSectionHandle);
                        }

                        XZAppBeam firstBeam = rowBeam.BeamList.Find(a => a.handle == firstSectionHandle); //需要断开的梁
                        XZAppBeam secondBeam = rowBeam.BeamList.Find(a => a.handle == secondSectionHandle);
                        if (firstBeam.IsBreakCross == false)
                        {
                            firstBeam.IsBreakCross = true;
                        }

                        // The need drops by one per pair even when its first segment was already
                        // flagged.
                        needBreakNumber--;
                        if (needBreakNumber == 0)
                        {
                            break;
                        }
                    }
                    // Reached with a positive need only when the pairs alone did not satisfy it.
                    if (needBreakNumber > 0)
                    {
                        foreach (var item3 in rowBeam.SeparateOneBeamHandleByMarkToBreakLineDic)
                        {
                            string mergedSectionHandle = item3.Key; //需要断开的梁id

                            List<XZObject> breakLineList = new List<XZObject>(); //需要打断该梁的异号TAG集合 
                            breakLineList.AddRange(item3.Value);
                            XZAppBeam mergedBeam = beamList.Find(a => a.handle == mergedSectionHandle); //异号TAG集合所在的梁
                            if (beamGeomHandleToSubGeomList.ContainsKey(mergedBeam.SemanticsObj.SubObjectList[0].handle))
                            {
                                // A break-line list longer than what is still needed is cut to its
                                // first needBreakNumber lines, e.g. a need of 1 with a 3-line list
                                // passes only the first line. Otherwise the whole list is used and
                                // its size is deducted.
                                if (needBreakNumber < breakLineList.Count)
                                {
                                    breakLineList = breakLineList.GetRange(0, needBreakNumber);
                                    needBreakNumber = 0;
                                }
                                else
                                {
                                    needBreakNumber -= breakLineList.Count; //前几个要打断的符号数量（第几个）
                                }
                                if (isOutputlogToFile)
                                {
                                    ApplicationLogHelper.Info("One beam break by mark for mergedBeam.handle = " + mergedBeam.handle);
                                }
                                // The need is reduced only for segments that pass the sub-geometry
                                // key test, so skipped entries do not consume it.
                                BreakOneBeamByBreakLineList(ref rowBeam, mergedBeam, breakLineList, isOutputlogToFile); //按照给定的字符位置，文字集合打断梁 

                                if (needBreakNumber == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (isOutputlogToFile)
                    {
                        ApplicationLogHelper.Info("needBreakNumber > markNumber, " +
                                                  "needBreakNumber = " + needBreakNumber + ", " +
                                                  "markNumber = " + markNumber);
                    }
                    // More cuts are needed than marks supply. If the node candidates do not exceed
                    // the need, all node pairs and node break lines are applied, and mark
                    // candidates are not used in this case.
                    if (needBreakNumber >= nodeNumber)
                    {
                        //只需要按照交点进行打断
                        if (isOutputlogToFile)
                        {
                            ApplicationLogHelper.Info("needBreakNumber >= nodeNumber, " +
                                                      "needBreakNumber = " + needBreakNumber + ", " +
                                                      "nodeNumber = " + nodeNumber);
                        }
                        foreach (var separateSectionHandleByNode in rowBeam.SeparateSectionHandleByNodeDic) //先进行打断
                        {
                            string firstSectionHandle = separateSectionHandleByNode.Key;
                            string secondSectionHandle = separateSectionHandleByNode.Value;

                            XZAppBeam firstBeam = rowBeam.BeamList.Find(a => a.handle == firstSectionHandle);

                            XZAppBeam secondBeam = rowBeam.BeamList.Find(a => a.handle == secondSectionHandle);

                            if (firstBeam.IsBreakCross == false)
                            {
                                firstBeam.IsBreakCross = true;
                            }

                            if (isOutputlogToFile)
                            {
                                ApplicationLogHelper.Info("Two beam break by Node between firstBeam.handle = " + firstBeam.handle + ", " +
                                      "secondBeam.handle = " + secondBeam.handle);
                            }
                        }

                        // Same eligibility test as for mark break lines; each node break list is
                        // passed whole.
                        foreach (var item3 in rowBeam.SeparateOneBeamHandleByNodeToBreakLineDic)
                        {
                            string mergedSectionHandle = item3.Key; //需要断开的梁id
                            List<XZObject> breakLineList = item3.Value; //需要打断该梁的异号TAG集合 
                            XZAppBeam mergedBeam = beamList.Find(a => a.handle == mergedSectionHandle); //异号TAG集合所在的梁
                            if (beamGeomHandleToSubGeomList.ContainsKey(mergedBeam.SemanticsObj.SubObjectList[0].handle))
                            {
                                if (isOutputlogToFile)
                                {
                                    ApplicationLogHelper.Info("One beam break by Node for mergedBeam.handle = " + mergedBeam.handle);
                                }
                                BreakOneBeamByBreakLineList(ref rowBeam, mergedBeam, breakLineList, isOutputlogToFile); //按照给定的字符位置，文字集合打断梁
                            }

                            

                        }
                    }
                    else if (needBreakNumber < nodeNumber)
                    {
                        // Node candidates exceed the remaining need here. Every mark candidate is
                        // therefore applied first, and node candidates are rationed to cover the
                        // rest.
                        foreach (var separateSectionHandleByMark in rowBeam.SeparateSectionHandleByMarkDic) //先进行打断
                        {
                            string firstSectionHandle = separateSectionHandleByMark.Key;
                            string secondSectionHandle = separateSectionHandleByMark.Value;

                            XZAppBeam firstBeam = rowBeam.BeamList.Find(a => a.handle == firstSectionHandle);

                            XZAppBeam secondBeam = rowBeam.BeamList.Find(a => a.handle == secondSectionHandle);

                            if (firstBeam.IsBreakCross == false)
                            {
                                firstBeam.IsBreakCross = true;
                            }

                            if (isOutputlogToFile)
                            {
                                ApplicationLogHelper.Info("Two beam break by mark between firstBeam.handle = " + firstBeam.handle + ", " +
                                   "secondBeam.handle = " + secondBeam.handle);
                            }
                        }



                        // Collects every mark break line so that the node phase can leave out
                        // lines already applied here.
                        List<XZObject> firstBreakLineList = new List<XZObject>();

                        {

                            foreach (var item3 in rowBeam.SeparateOneBeamHandleByMarkToBreakLineDic)
                            {
                                string mergedSectionHandle = item3.Key; //需要断开的梁id

                                List<XZObject> breakLineList = item3.Value; //需要打断该梁的异号TAG集合
                                firstBreakLineList.AddRange(breakLineList);
                                XZAppBeam mergedBeam = beamList.Find(a => a.handle == mergedSectionHandle); //异号TAG集合所在的梁
                                if (beamGeomHandleToSubGeomList.ContainsKey(mergedBeam.SemanticsObj.SubObjectList[0].handle))
                                {
                                    if (isOutputlogToFile)
                                    {
                                        ApplicationLogHelper.Info("One beam break by mark for mergedBeam.handle = " + mergedBeam.handle);
                                    }
                                    BreakOneBeamByBreakLineList(ref rowBeam, mergedBeam, breakLineList, isOutputlogToFile); //按照给定的字符位置，文字集合打断梁
                                }
                            }
                        }

                        {
                            // Remaining need after all marks. It is at least 1 because this branch
                            // requires needBreakNumber > markNumber. Example: a need of 5 with
                            // markNumber 3 leaves 2 for nodes.
                            needBreakNumber -= markNumber;
                            foreach (var separateSectionHandleByNode in rowBeam.SeparateSectionHandleByNodeDic) //先进行打断
                            {
                                string firstSectionHandle = separateSectionHandleByNode.Key;
                                string secondSectionHandle = separateSectionHandleByNode.Value;

                                XZAppBeam firstBeam = rowBeam.BeamList.Find(a => a.handle == firstSectionHandle);

                                // KeyValuePair is a struct, so FirstOrDefault returns a pair with
                                // a null Key when nothing matches. A non-null Key means this exact
                                // pair was already applied from the mark dictionary, and it is
                                // skipped without reducing the need.
                                if (rowBeam.SeparateSectionHandleByMarkDic.FirstOrDefault(a => a.Key == firstSectionHandle &&
                                  a.Value == secondSectionHandle).Key != null)  //已按标注打断的跳过
                                {
                                    continue;
                                }

                                XZAppBeam secondBeam = rowBeam.BeamList.Find(a => a.handle == secondSectionHandle);

                                if (firstBeam.IsBreakCross == false)
                                {
                                    firstBeam.IsBreakCross = true;
                                }

                                if (isOutputlogToFile)
                                {
                                    ApplicationLogHelper.Info("Two beam break by Node between firstBeam.handle = " + firstBeam.handle + ", " +
                                      "secondBeam.handle = " + secondBeam.handle);
                                }

                                needBreakNumber--;
                                if (needBreakNumber == 0)
                                {
                                    break;
                                }
                            }
                            // Node break lines fill whatever the node pairs left uncovered.
                            if (needBreakNumber >= 1)
                            {
                                foreach (var item3 in rowBeam.SeparateOneBeamHandleByNodeToBreakLineDic)
                                {
                                    string mergedSectionHandle = item3.Key; //需要断开的梁id

                                    List<XZObject> breakLineList = new List<XZObject>(); //需要打断该梁的异号TAG集合
                                    breakLineList.AddRange(item3.Value);
                                    // Except removes lines already applied as marks and also
                                    // collapses duplicates. It keeps first-occurrence order, so
                                    // the later GetRange takes the earliest remaining lines.
                                    breakLineList = breakLineList.Except(firstBreakLineList).ToList();

                                    // A list fully covered by marks contributes nothing and does
                                    // not reduce the need.
                                    if (breakLineList.Count == 0)
                                    {
                                        if (isOutputlogToFile)
                                        {
                                            ApplicationLogHelper.Info("breakLineList.Count == 0 and continue ");
                                        }
                                        continue;
                                    }
                                    XZAppBeam mergedBeam = beamList.Find(a => a.handle == mergedSectionHandle); //异号TAG集合所在的梁
                                    // This loop checks for a missing segment before reading its
                                    // sub-objects. It skips segments that fail the sub-geometry
                                    // key test, and neither skip reduces the need.
                                    if (mergedBeam == null)
                                    {
                                        if (isOutputlogToFile)
                                        {
                                            ApplicationLogHelper.Info("mergedBeam == null and continue ");
                                        }
                                        continue;
                                    }
                                    if (!beamGeomHandleToSubGeomList.ContainsKey(mergedBeam.SemanticsObj.SubObjectList[0].handle))
                                    {
                                        if (isOutputlogToFile)
                                        {
                                            ApplicationLogHelper.Info("!Fabric.beamGeomHandleToSubGeomList.ContainsKey(mergedBeam.SemanticsObj.SubObjectList[0].handle) and continue ");
                                        }
                                        continue;
                                    }
                                    // Same rationing as in the mark phase: e.g. a need of 2 with 3
                                    // remaining lines passes the first 2 and then ends the loop.
                                    if (needBreakNumber < breakLineList.Count)
                                    {
                                        breakLineList = breakLineList.GetRange(0, needBreakNumber);
                                        needBreakNumber = 0;
                                    }
                                    else
                                    {
                                        needBreakNumber -= breakLineList.Count; //前几个要打断的符号数量（第几个）
                                    }
                                    BreakOneBeamByBreakLineList(ref rowBeam, mergedBeam, breakLineList, isOutputlogToFile); //按照给定的字符位置，文字集合打断梁

                                    if (isOutputlogToFile)
                                    {
                                        ApplicationLogHelper.Info("One beam break by Node for mergedBeam.handle = " + mergedBeam.handle);
                                    }
                                    if (needBreakNumber == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // No cuts are added; the grouping below uses the existing IsBreakCross flags as
                // they are.
                if (isOutputlogToFile)
                {
                    ApplicationLogHelper.Info("concentratedNumber <= sectionNumber, " +
                                              "concentratedNumber = " + concentratedNumber + ", " +
                                              "sectionNumber = " + sectionNumber);
                }
            }
           

            // Accumulates consecutive segments until a span boundary is reached.
            XZ_BeamCross beamCross = new XZ_BeamCross();

            // Segments are walked in list order, so each cross covers a contiguous run. Example:
            // flags F, T, F, F on four segments give crosses {0,1} and {2,3}.
            for (int sectionIndex = 0; sectionIndex <= rowBeam.BeamList.Count - 1; sectionIndex++)
            {
                XZAppBeam currBeamSection = rowBeam.BeamList[sectionIndex];

                beamCross.BeamList.Add(currBeamSection);
                bool checkCross = false;
                if (sectionIndex <= (rowBeam.BeamList.Count - 2))
                {
                    if (currBeamSection.IsBreakCross)
                    {
                        checkCross = true;
                    }
                }
                else
                {
                    // The last segment always closes the current cross whatever its flag, so no
                    // trailing segments are left ungrouped.
                    checkCross = true;
                }

                if (checkCross)
                {
                    // Extents come from the first line of the first segment and the last line of
                    // the last segment. First and Last throw on empty lists, so the end segments
                    // of each run need non-empty TopLineList and BottomLineList.
                    beamCross.TopMinPoint = beamCross.BeamList.First().TopLineList.First().MinPoint;
                    beamCross.TopMaxPoint = beamCross.BeamList.Last().TopLineList.Last().MaxPoint;
                    beamCross.BottomMinPoint = beamCross.BeamList.First().BottomLineList.First().MinPoint;
                    beamCross.BottomMaxPoint = beamCross.BeamList.Last().BottomLineList.Last().MaxPoint;

                    // Left-side values come from the first segment and right-side values from the
                    // last, matching the two ends of the span.
                    beamCross.LCT = beamCross.BeamList.First().LCT;
                    beamCross.LCD = beamCross.BeamList.First().LCD;
                    beamCross.RCT = beamCross.BeamList.Last().RCT;
                    beamCross.RCD = beamCross.BeamList.Last().RCD;

                    // One cross is added per closed run, so CrossList grows by the number of
                    // flagged non-last segments plus one.
                    rowBeam.CrossList.Add(beamCross);

                    // A fresh object keeps later segments out of the cross just added.
                    beamCross = new XZ_BeamCross();
                }
            }
        }


    }
}
