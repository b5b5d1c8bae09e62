/*
 * Cleans a drawing in an MxDraw control and records how hatch and solid fills line up with the
 * drawing's own lines. Start resets state through initData, then picks a control, a progress base
 * and a divisor from the launch type and Commons.CurNode, and hands them to processContent.
 * processContent scans every entity once: it recolours, erases short, dotted and blank items, sets
 * the text-pattern flags, and collects hatches and solids. It then redraws each kept fill outline
 * as separate lines and compares them with nearby existing lines, keeping or erasing each
 * generated line. Results go into Commons collections, and both initData and processContent read
 * Commons.IsComputeBookChartStep to choose between the first and the second set of them.
 */
using AxMxDrawXLib;
using ElviTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GalriVia.App.CAD;
using GalriVia.CM.Data;
using GalriVia.MX.Library;
using GalriVia.App.Common;
using GalriVia.CM.Data.BaseEntity;
namespace GalriVia.App.BLL
{
    public partial class PretreatmentLayer
    {
        /// <summary>
        /// Per-layer cache of linetype names filled by getLineType. It is static, so every instance
        /// shares it, and initData clears it at the start of each run.
        /// </summary>
        private static Dictionary<string, string> layerLineType = new Dictionary<string, string>();
        /// <summary>
        /// Per-layer cache of linetype dash counts, shared by isDotLine and isXXLine. Both store
        /// the same NumDashes value, so whichever method sees a layer first fills the entry for the
        /// other. It is static and is cleared by initData.
        /// </summary>
        private static Dictionary<string, int> layerLineDash = new Dictionary<string, int>();
        /// <summary>
        /// The five flags below are set during the text scan in processContent when a text matches
        /// the matching pattern. initData resets them to false, so they describe only the latest
        /// run.
        /// </summary>
        public bool hasJZBZMark = false;
        public bool hasPJMark = false;
        public bool hasJMMark = false;
        public bool hasGJMark = false;
        public bool hasJSSPJ = false;

        /// <summary>
        /// 遍历实体的预处理分步时的进度条步长
        /// </summary>
        public int stepValue1 = 50;
        /// <summary>
        /// 处理填充(Hatch)的预处理分步时的进度条步长
        /// </summary>
        public int stepValue2 = 10;
        /// <summary>
        /// 处理实心(Solid)的预处理分步时的进度条步长
        /// </summary>
        public int stepValue3 = 10;
        /// <summary>
        /// 去除重复线的预处理分步时的进度条步长
        /// </summary>
        public int stepValue4 = 29;

        /// <summary>
        /// The constructor does nothing; all per-run state is reset by initData when Start is
        /// called.
        /// </summary>
        public PretreatmentLayer()
        {
        }

        /// <summary>
        /// 0：表示订单菜单启动的入口
        /// 1：表示个性化D套装
        /// 2：表示个性化T套装
        /// </summary>
        /// <param name="startSkuType"></param>
        public void Start(int startSkuType = 0)
        {
            // Must run before processContent, because processContent adds to the Commons handle
            // lists (xuLineHandleList1/2 with no duplicate check) and would otherwise pile on top
            // of an earlier run's entries.
            initData();
            if (startSkuType == 0)
            {
                // Order entry: times 1, 2 or 3 divides each phase's progress share, so the run
                // fills 100, 50 or about 33 points of the bar starting at meter 1. Any other node
                // falls through, and the call only resets state.
                if (Commons.CurNode == EnumRelation.XZ_ENodes.FrameClean)
                {
                    processContent(ref MxOperation.axMxDrawX1, 1, 1);
                }
                else if (Commons.CurNode == EnumRelation.XZ_ENodes.ToneClean || Commons.CurNode == EnumRelation.XZ_ENodes.ToneCutLine || Commons.CurNode == EnumRelation.XZ_ENodes.RulerCutLine || Commons.CurNode == EnumRelation.XZ_ENodes.BalanceCutLine)
                {
                    // meter 1 and times 2 put the end of this run at 1 + 100 / 2 = 51 on the
                    // progress bar.
                    processContent(ref MxOperation.axMxDrawX1, 1, 2);
                }
                else if (Commons.CurNode == EnumRelation.XZ_ENodes.BookChart)
                {
                    // meter 1 and times 3 end this run at 1 + 100 / 3 = 34 (integer division).
                    processContent(ref MxOperation.axMxDrawX1, 1, 3);
                }
            }
            else if (startSkuType == 1)//个性化D套装
            {
                if (Commons.CurNode == EnumRelation.XZ_ENodes.BookChart)
                {
                    // With meter 33 and times 3 the run ends at 33 + 33 = 66, the same value type
                    // 2 starts from.
                    processContent(ref MxOperation.axMxDrawX2, 33, 3);
                }
                else
                {
                    // These step values replace the defaults on this instance and are not reset by
                    // initData, so later calls on the same object keep them. Like the defaults (50
                    // + 10 + 10 + 29), they add up to 99, which keeps every phase below the final
                    // value of meter + 100 / times.
                    stepValue1 = 80;
                    stepValue2 = 5;
                    stepValue3 = 5;
                    stepValue4 = 9;
                    // meter 50 and times 2 end this run at 50 + 100 / 2 = 100.
                    processContent(ref MxOperation.axMxDrawX2, 50, 2);
                }
            }
            else if (startSkuType == 2)
            {
                // Type 2 only does work on the book-chart node; otherwise only initData runs.
                if (Commons.CurNode == EnumRelation.XZ_ENodes.BookChart)
                {
                    // meter 66 and times 3 end this run at 66 + 33 = 99.
                    processContent(ref MxOperation.axMxDrawX3, 66, 3);
                }
            }
        }

        /// <summary>
        /// Runs four phases over one control, with an undo mark between phases. (1) Scan every
        /// entity. (2) Break each hatch outline into lines. (3) Do the same for each solid. (4)
        /// Compare each generated line with nearby existing lines. meter is the progress value at
        /// the start, and times divides every phase's share, e.g. meter 1, times 2 moves the bar
        /// from 1 to 51.
        /// </summary>
        private void processContent(ref AxMxDrawX axMxDrawX, int meter, int times)
        {
            // Selection sets here and in GetRectEnt take no control argument, so the target
            // control is made current before any selection or drawing.
            axMxDrawX.MakeCurrentOcx();
            axMxDrawX.LineWidth = 0;
            axMxDrawX.LineType = "Continuous";
            // The first of five undo marks placed between the phases of this method.
            axMxDrawX.Cal("Mx_UndoMark");
            MxDrawSelectionSet mxDrawSelect = new MxDrawSelectionSet();
            MxDrawDatabase mxDatabase = axMxDrawX.GetDatabase() as MxDrawDatabase;
            // The selection is taken once, before any change. Lines drawn later in this method are
            // not part of this loop, and erased entities keep their index slot in the set.
            mxDrawSelect.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
            string progressText = "正在清洗数据，";
            Dictionary<string, MxDrawHatch> hatchHandleToEntityDict = new Dictionary<string, MxDrawHatch>();
            Dictionary<string, MxDrawSolid> solidHandleToEntityDict = new Dictionary<string, MxDrawSolid>();
            Dictionary<string, MxDrawLine> changeFromPolyLine2Line = new Dictionary<string, MxDrawLine>();
            List<Dictionary<string, MxDrawLine>> tmpValidHatchAddLineDictList = new List<Dictionary<string, MxDrawLine>>();
            Dictionary<string, List<XZPoint>> hatchHandle2PointsDict = new Dictionary<string, List<XZPoint>>();
            Dictionary<string, string> hatchLineHandle2OriginalHatchIdDict = new Dictionary<string, string>();
            Dictionary<string, string> addLineHandle2OriginalHatchIdDict = new Dictionary<string, string>();
            //遍历(只有线才需要做线宽设置成0的操作，其他实体只要前期画成0的就无所谓了).
            //清除只有点和虚线的情况
            for (int k = 0; k < mxDrawSelect.Count; k++)
            {
                // Phase 1 covers stepValue1 of every 100 points, scaled by times. Example: meter
                // 1, times 2, stepValue1 50, 100 entities, k = 50 gives 1 + 50*50/100/2 = 1 + 12 =
                // 13. The division is integer at every step.
                CommonVar.SetProgessBar.Invoke(progressText, meter + stepValue1 * k / mxDrawSelect.Count / times);
                MxDrawEntity entity = mxDrawSelect.Item(k);
                int colorIndex = (int)entity.colorIndex;
                // Entities with colour index 8, 9 or 250 to 254 are switched to white; all other
                // colours are left as they are.
                if (colorIndex == 9 || colorIndex == 8 || colorIndex == 250 || colorIndex == 251 || colorIndex == 252 || colorIndex == 253 || colorIndex == 254)
                {
                    entity.colorIndex = MCAD_COLOR.mcWhite;
                }
                if (entity is MxDrawLine)
                {
                    MxDrawLine line = (MxDrawLine)entity;
                    // Lines whose GetLength2 is under 20 drawing units are erased, and checking
                    // for them stops here.
                    if (line.GetLength2() < 20)
                    {
                        entity.Erase();
                        continue;
                    }
                    // The dotted check must come first. A 4-dash linetype also has a nonzero dash
                    // count, so running isXXLine first would record dotted lines as dashed before
                    // they are erased.
                    if (isDotLine(line, axMxDrawX))
                    {
                        entity.Erase();
                        continue;
                    }
                    // Handles of dashed lines that survive are recorded for later steps, in list 1
                    // or list 2 depending on the book-chart flag. They are not erased.
                    if (isXXLine(line, axMxDrawX))
                    {
                        if (!Commons.IsComputeBookChartStep)
                        {
                            Commons.xuLineHandleList1.Add(entity.handle);
                        }
                        else
                        {
                            Commons.xuLineHandleList2.Add(entity.handle);
                        }
                    }
                }
                else if (entity is MxDrawText)
                {
                    MxDrawText t = entity as MxDrawText;
                    string tmpTextString = t.TextString.Trim();
                    bool flag = false;
                    // Each Commons.userFont key is turned into a string through
                    // IString.UnicodeToString, and every occurrence of it is replaced by the
                    // value. The text is only written back if at least one key was found.
                    if (Commons.userFont.Count > 0)
                    {
                        string text = t.TextString;
                        foreach (KeyValuePair<string, string> item in Commons.userFont)
                        {
                            if (text.Contains(IString.UnicodeToString(item.Key)))
                            {
                                text = text.Replace(IString.UnicodeToString(item.Key), item.Value);
                                flag = true;
                            }
                        }
                        if (flag)
                        {
                            t.TextString = text;
                            tmpTextString = text;
                        }
                    }

                    // Texts that are empty or whitespace after trimming, including after the font
                    // replacement, are erased and get no flag checks.
                    if (string.IsNullOrWhiteSpace(tmpTextString))
                    {
                        entity.Erase();
                        continue;
                    }
                    else if (Regex.IsMatch(tmpTextString, @"([1-9]\d*)(?:×|\*|\\U\+00D7)([1-9]\d*)"))//【特殊性处理】图纸的尺寸与*4000剪裁得到的字符串很像
                    {
                        string tempText = tmpTextString;
                        Regex regex = new Regex(@"([1-9]\d*)(?:×|\*|\\U\+00D7)([1-9]\d*)", RegexOptions.IgnoreCase);
                        // Each match is swapped for a placeholder, then the placeholder is swapped
                        // for the normalised text. The net effect is that every occurrence of that
                        // exact match is replaced. NextMatch keeps walking the string the first
                        // match came from, so the rewriting does not affect which matches are
                        // found.
                        for (Match m = regex.Match(tempText); m.Success; m = m.NextMatch())
                        {
                            string originalStr = m.Value;
                            string targetStr = "{$AREA$}";
                            tempText = tempText.Replace(m.Value, targetStr);
                            originalStr = originalStr.Replace("*", "x");
                            originalStr = originalStr.Replace("×", "x");
                            originalStr = originalStr.Replace(@"\U+00D7", "x");
                            tempText = tempText.Replace(targetStr, originalStr);
                        }
                        t.TextString = tempText;
                        hasJMMark = true;
                    }
                    // Tested against tmpTextString, which still holds the text from before the 'x'
                    // rewrite. The character class [x|X] also accepts a '|' between the numbers.
                    if (Regex.IsMatch(tmpTextString, @"[1-9]\d*[x|X][0-9]\d*"))
                    {
                        hasJMMark = true;
                    }
                    // Sets hasPJMark when a one- or two-digit number (1 to 99, no zero digit) is
                    // followed by one of the sequences %%130 to %%133 and another such number,
                    // with an optional decimal part.
                    if (Regex.IsMatch(tmpTextString, @"([1-9]{1,2})%%13[0-3]([1-9]{1,2})(\.[0-9]+)?"))
                    {
                        hasPJMark = true;
                    }
                    // Sets hasGJMark for one of %%130 to %%133, then a number from 1 to 99 with
                    // optional decimals, then '@' and a positive integer without a leading zero.
                    if (Regex.IsMatch(tmpTextString, @"%%13[0-3][1-9][0-9]?(\.[0-9]+)?\@[1-9]\d*"))
                    {
                        hasGJMark = true;
                    }
                    // Any 'l' or 'L' anywhere in the text sets hasJZBZMark. The class also matches
                    // a '|' character.
                    if (Regex.IsMatch(tmpTextString, @"([l|L])"))
                    {
                        hasJZBZMark = true;
                    }
                    // Sets hasJSSPJ for three numbers joined by hyphens, with optional decimals,
                    // e.g. "10-20.5-30".
                    if (Regex.IsMatch(tmpTextString, @"([0-9]+(\.[0-9]+)?)(\-)([0-9]+(\.[0-9]+)?)(\-)([0-9]+(\.[0-9]+)?)"))
                    {
                        hasJSSPJ = true;
                    }
                }
                else if (entity is MxDrawHatch)
                {
                    // Small hatches are erased only in the first-step run and outside the
                    // balance-cut-line and book-chart nodes. In those cases even small hatches go
                    // on to the outline phase.
                    if (isSmallHatchOrSolid(entity) && !Commons.IsComputeBookChartStep
                        && Commons.CurNode != EnumRelation.XZ_ENodes.BalanceCutLine
                        && Commons.CurNode != EnumRelation.XZ_ENodes.BookChart)
                    {
                        entity.Erase();
                        continue;
                    }
                    MxDrawHatch hatch = (MxDrawHatch)entity;
                    // Solid-fill hatches are always kept. Patterned hatches are kept only with at
                    // least 11 pattern definitions; the rest are erased and never outlined.
                    if (hatch.PatternName.Contains("McDbSolid") || hatch.PatternName.Contains("SOLID"))
                    {
                        hatchHandleToEntityDict.Add(entity.handle, hatch);
                    }
                    else if (hatch.NumPatternDefinitions() >= 11)// 阈值11，过滤无用hatch
                    {
                        hatchHandleToEntityDict.Add(entity.handle, hatch);
                    }
                    else
                    {
                        entity.Erase();
                    }
                }
                else if (entity is MxDrawSolid)
                {
                    // Solids follow the same small-size rule as hatches. Every solid that survives
                    // it is collected for outlining.
                    if (isSmallHatchOrSolid(entity)
                        && !Commons.IsComputeBookChartStep
                        && Commons.CurNode != EnumRelation.XZ_ENodes.BalanceCutLine
                        && Commons.CurNode != EnumRelation.XZ_ENodes.BookChart)
                    {
                        entity.Erase();
                        continue;
                    }
                    MxDrawSolid solid = (MxDrawSolid)entity;
                    solidHandleToEntityDict.Add(entity.handle, solid);
                }
            }
            // Marks the end of the scan, before any outline lines are drawn.
            axMxDrawX.Cal("Mx_UndoMark");

            //将hatch,用CAD线稿覆盖打散,防止有遗漏的hatch无法修掉,删掉内部线条
            for (int j = 0; j < hatchHandleToEntityDict.Count; j++)
            {
                CommonVar.SetProgessBar.Invoke(progressText, meter + (stepValue1 + stepValue2 * j / hatchHandleToEntityDict.Count) / times);
                MxDrawHatch hatch = hatchHandleToEntityDict.Values.ElementAt<MxDrawHatch>(j);
                MxDrawResbuf polylines = hatch.GetPolylines();
                for (int i = 0; i < polylines.Count; i++)
                {
                    // Every generated outline line is put on this layer in colour index 2, which
                    // keeps it apart from the drawing's own lines until phase 4 restyles it.
                    string layer2fitx = "xzdebug_hat";
                    axMxDrawX.DrawCADColorIndex = 2;
                    axMxDrawX.AddLayer(layer2fitx);
                    MxDrawPolyline line = (MxDrawPolyline)polylines.AtObject(i);
                    // Only closed boundary loops with at least four vertices are outlined; others
                    // add no lines and no point list.
                    if (line.NumVerts < 4 || (!line.IsClosed()))
                    {
                        continue;
                    }
                    Dictionary<string, MxDrawLine> tmpAddLineDict = new Dictionary<string, MxDrawLine>();
                    List<XZPoint> pointList = new List<XZPoint>();
                    // Walks vertices 0 to NumVerts-2, and the segment from the last of these goes
                    // back to vertex 0. Example: 5 vertices give segments 0-1, 1-2, 2-3 and 3-0,
                    // and the point list holds vertices 0 to 3.
                    for (int l = 0; l < line.NumVerts - 1; l++)
                    {
                        pointList.Add(new XZPoint(line.GetPointAt(l).x, line.GetPointAt(l).y));
                        MxDrawPoint pStart;
                        MxDrawPoint pEnd;
                        if (l != line.NumVerts - 2)
                        {
                            pStart = line.GetPointAt(l);
                            pEnd = line.GetPointAt(l + 1);
                        }
                        else
                        {
                            pStart = line.GetPointAt(l);
                            pEnd = line.GetPointAt(0);
                        }
                        // Zero-length segments are skipped, so a loop can produce fewer lines than
                        // its segment count.
                        if (pStart.x != pEnd.x || pStart.y != pEnd.y)
                        {
                            long id = axMxDrawX.DrawLine(pStart.x, pStart.y, pEnd.x, pEnd.y);
                            MxDrawLine curDrawLine = (MxDrawLine)mxDatabase.ObjectIdToObject(id);
                            curDrawLine.LineType = "Continuous";
                            curDrawLine.Layer = layer2fitx;
                            // Each new line is recorded in four maps: the set of all generated
                            // lines (which phase 4 uses to exclude them), this loop's group, the
                            // source fill handle, and the fill's object name in the Commons map
                            // chosen by the book-chart flag.
                            if (!changeFromPolyLine2Line.ContainsKey(curDrawLine.handle))
                            {
                                changeFromPolyLine2Line.Add(curDrawLine.handle, curDrawLine);
                            }
                            if (!tmpAddLineDict.ContainsKey(curDrawLine.handle))
                            {
                                tmpAddLineDict.Add(curDrawLine.handle, curDrawLine);
                            }

                            if (!hatchLineHandle2OriginalHatchIdDict.ContainsKey(curDrawLine.handle))
                            {
                                hatchLineHandle2OriginalHatchIdDict.Add(curDrawLine.handle, hatch.handle);
                            }
                            if (!Commons.IsComputeBookChartStep)
                            {
                                if (!Commons.hatchLineHandleToHatchName.ContainsKey(curDrawLine.handle))
                                {
                                    Commons.hatchLineHandleToHatchName.Add(curDrawLine.handle, hatch.ObjectName);
                                }
                            }
                            else
                            {
                                if (!Commons.hatchLineHandleToHatchName2.ContainsKey(curDrawLine.handle))
                                {
                                    Commons.hatchLineHandleToHatchName2.Add(curDrawLine.handle, hatch.ObjectName);
                                }
                            }

                        }
                    }
                    // One group per outlined loop, so a hatch with several loops gives several
                    // groups. A group can be empty if every segment had zero length.
                    tmpValidHatchAddLineDictList.Add(tmpAddLineDict);
                    // Only the first outlined loop's points are kept as the fill's path; later
                    // loops of the same hatch do not replace it.
                    if (!hatchHandle2PointsDict.ContainsKey(hatch.handle))
                    {
                        hatchHandle2PointsDict.Add(hatch.handle, pointList);
                    }
                }
            }
            // Marks the end of hatch outlining, before solids are outlined.
            axMxDrawX.Cal("Mx_UndoMark");
            for (int k = 0; k < solidHandleToEntityDict.Count; k++)
            {
                // Phase 3 advances from stepValue1 + stepValue2 by up to stepValue3, scaled by
                // times like the earlier phases.
                CommonVar.SetProgessBar.Invoke(progressText, meter + (stepValue1 + stepValue2 + stepValue3 * k / solidHandleToEntityDict.Count) / times);
                string layer2fitx = "xzdebug_hat";
                axMxDrawX.AddLayer(layer2fitx);
                Dictionary<string, MxDrawLine> tmpAddLineDict = new Dictionary<string, MxDrawLine>();
                MxDrawSolid solid = solidHandleToEntityDict.Values.ElementAt<MxDrawSolid>(k);
                // Corners are read in the order 0, 1, 3, 2, the same order isSmallHatchOrSolid
                // uses to build a solid's area polyline. The four edges below join them in that
                // order and close back to p0.
                MxDrawPoint p0 = solid.GetPointAt(0);
                MxDrawPoint p1 = solid.GetPointAt(1);
                MxDrawPoint p2 = solid.GetPointAt(3);
                MxDrawPoint p3 = solid.GetPointAt(2);
                List<XZPoint> pointList = new List<XZPoint>();
                pointList.Add(new XZPoint(p0.x, p0.y));
                pointList.Add(new XZPoint(p1.x, p1.y));
                pointList.Add(new XZPoint(p2.x, p2.y));
                pointList.Add(new XZPoint(p3.x, p3.y));
                MxDrawLine curDrawLine;
                long id = 0;
                axMxDrawX.DrawCADColorIndex = 2;
                // Each of the four edges is drawn and recorded exactly like a hatch segment, with
                // the solid's handle and object name as its source.
                if (p0 != p1)
                {
                    id = axMxDrawX.DrawLine(p0.x, p0.y, p1.x, p1.y);
                    curDrawLine = (MxDrawLine)mxDatabase.ObjectIdToObject(id);
                    curDrawLine.LineType = "Continuous";
                    curDrawLine.Layer = layer2fitx;
                    if (!changeFromPolyLine2Line.ContainsKey(curDrawLine.handle))
                    {
                        changeFromPolyLine2Line.Add(curDrawLine.handle, curDrawLine);
                    }
                    if (!tmpAddLineDict.ContainsKey(curDrawLine.handle))
                    {
                        tmpAddLineDict.Add(curDrawLine.handle, curDrawLine);
                    }
                    if (!hatchLineHandle2OriginalHatchIdDict.ContainsKey(curDrawLine.handle))
                    {
                        hatchLineHandle2OriginalHatchIdDict.Add(curDrawLine.handle, solid.handle);
                    }
                    if (!Commons.IsComputeBookChartStep)
                    {
                        if (!Commons.hatchLineHandleToHatchName.ContainsKey(curDrawLine.handle))
                        {
                            Commons.hatchLineHandleToHatchName.Add(curDrawLine.handle, solid.ObjectName);
                        }
                    }
                    else
                    {
                        if (!Commons.hatchLineHandleToHatchName2.ContainsKey(curDrawLine.handle))
                        {
                            Commons.hatchLineHandleToHatchName2.Add(curDrawLine.handle, solid.ObjectName);
                        }
                    }
                }
                if (p1 != p2)
                {
                    id = axMxDrawX.DrawLine(p1.x, p1.y, p2.x, p2.y);
                    curDrawLine = (MxDrawLine)mxDatabase.ObjectIdToObject(id);
                    curDrawLine.LineType = "Continuous";
                    curDrawLine.Layer = layer2fitx;
                    if (!changeFromPolyLine2Line.ContainsKey(curDrawLine.handle))
                    {
                        changeFromPolyLine2Line.Add(curDrawLine.handle, curDrawLine);
                    }
                    if (!tmpAddLineDict.ContainsKey(curDrawLine.handle))
                    {
                        tmpAddLineDict.Add(curDrawLine.handle, curDrawLine);
                    }
                    if (!hatchLineHandle2OriginalHatchIdDict.ContainsKey(curDrawLine.handle))
                    {
                        hatchLineHandle2OriginalHatchIdDict.Add(curDrawLine.handle, solid.handle);
                    }
                    if (!Commons.IsComputeBookChartStep)
                    {
                        if (!Commons.hatchLineHandleToHatchName.ContainsKey(curDrawLine.handle))
                        {
                            Commons.hatchLineHandleToHatchName.Add(curDrawLine.handle, solid.ObjectName);
                        }
                    }
                    else
                    {
                        if (!Commons.hatchLineHandleToHatchName2.ContainsKey(curDrawLine.handle))
                        {
                            Commons.hatchLineHandleToHatchName2.Add(curDrawLine.handle, solid.ObjectName);
                        }
                    }
                }
                if (p2 != p3)
                {
                    id = axMxDrawX.DrawLine(p2.x, p2.y, p3.x, p3.y);
                    curDrawLine = (MxDrawLine)mxDatabase.ObjectIdToObject(id);
                    curDrawLine.LineType = "Continuous";
                    curDrawLine.Layer = layer2fitx;
                    if (!changeFromPolyLine2Line.ContainsKey(curDrawLine.handle))
                    {
                        changeFromPolyLine2Line.Add(curDrawLine.handle, curDrawLine);
                    }
                    if (!tmpAddLineDict.ContainsKey(curDrawLine.handle))
                    {
                        tmpAddLineDict.Add(curDrawLine.handle, curDrawLine);
                    }
                    if (!hatchLineHandle2OriginalHatchIdDict.ContainsKey(curDrawLine.handle))
                    {
                        hatchLineHandle2OriginalHatchIdDict.Add(curDrawLine.handle, solid.handle);
                    }
                    if (!Commons.IsComputeBookChartStep)
                    {
                        if (!Commons.hatchLineHandleToHatchName.ContainsKey(curDrawLine.handle))
                        {
                            Commons.hatchLineHandleToHatchName.Add(curDrawLine.handle, solid.ObjectName);
                        }
                    }
                    else
                    {
                        if (!Commons.hatchLineHandleToHatchName2.ContainsKey(curDrawLine.handle))
                        {
                            Commons.hatchLineHandleToHatchName2.Add(curDrawLine.handle, solid.ObjectName);
                        }
                    }
                }

                if (p3 != p0)
                {
                    id = axMxDrawX.DrawLine(p3.x, p3.y, p0.x, p0.y);
                    curDrawLine = (MxDrawLine)mxDatabase.ObjectIdToObject(id);
                    curDrawLine.LineType = "Continuous";
                    curDrawLine.Layer = layer2fitx;
                    if (!changeFromPolyLine2Line.ContainsKey(curDrawLine.handle))
                    {
                        changeFromPolyLine2Line.Add(curDrawLine.handle, curDrawLine);
                    }
                    if (!tmpAddLineDict.ContainsKey(curDrawLine.handle))
                    {
                        tmpAddLineDict.Add(curDrawLine.handle, curDrawLine);
                    }
                    if (!hatchLineHandle2OriginalHatchIdDict.ContainsKey(curDrawLine.handle))
                    {
                        hatchLineHandle2OriginalHatchIdDict.Add(curDrawLine.handle, solid.handle);
                    }
                    if (!Commons.IsComputeBookChartStep)
                    {
                        if (!Commons.hatchLineHandleToHatchName.ContainsKey(curDrawLine.handle))
                        {
                            Commons.hatchLineHandleToHatchName.Add(curDrawLine.handle, solid.ObjectName);
                        }
                    }
                    else
                    {
                        if (!Commons.hatchLineHandleToHatchName2.ContainsKey(curDrawLine.handle))
                        {
                            Commons.hatchLineHandleToHatchName2.Add(curDrawLine.handle, solid.ObjectName);
                        }
                    }
                }

                // A solid always adds exactly one group and one four-point path.
                tmpValidHatchAddLineDictList.Add(tmpAddLineDict);
                if (!hatchHandle2PointsDict.ContainsKey(solid.handle))
                {
                    hatchHandle2PointsDict.Add(solid.handle, pointList);
                }
            }
            // Marks the end of outlining, before generated lines are compared with the drawing.
            axMxDrawX.Cal("Mx_UndoMark");
            List<string> removingHandles = new List<string>();
            removingHandles.Clear();
            for (int k = 0; k < tmpValidHatchAddLineDictList.Count; k++)
            {
                // Phase 4 advances from stepValue1 + stepValue2 + stepValue3 by up to stepValue4.
                // With the defaults that is 70 to 99 before scaling.
                CommonVar.SetProgessBar.Invoke(progressText, meter + (stepValue1 + stepValue2 + stepValue3 + stepValue4 * k / tmpValidHatchAddLineDictList.Count) / times);
                Dictionary<string, MxDrawLine> tmpAddLineDict = new Dictionary<string, MxDrawLine>();
                tmpAddLineDict = tmpValidHatchAddLineDictList[k];
                // Collects the handles that end up representing this group: matched existing
                // lines, plus generated lines that found no match. The same existing handle can be
                // added more than once if several generated lines match it.
                List<string> addRepeatKeySet = new List<string>();
                for (int index2 = 0; index2 < tmpAddLineDict.Count; index2++)
                {
                    bool needRemoveOriginalLine = false;

                    string tmpHandle = tmpAddLineDict.Keys.ElementAt(index2);
                    MxDrawLine tmpLine = tmpAddLineDict.Values.ElementAt(index2);
                    // The search window is the line's bounding box padded by 20 on each side, e.g.
                    // a line from (0,0) to (100,0) searches from (-20,-20) to (120,20).
                    int locationXY = 20;
                    MxDrawPoint ptMin = new MxDrawPoint();
                    MxDrawPoint ptMax = new MxDrawPoint();
                    ptMin.x = Math.Min(tmpLine.StartPoint.x, tmpLine.EndPoint.x) - locationXY;
                    ptMin.y = Math.Min(tmpLine.StartPoint.y, tmpLine.EndPoint.y) - locationXY;
                    ptMax.x = Math.Max(tmpLine.StartPoint.x, tmpLine.EndPoint.x) + locationXY;
                    ptMax.y = Math.Max(tmpLine.StartPoint.y, tmpLine.EndPoint.y) + locationXY;
                    MxDrawSelectionSet mxSet = GetRectEnt(ref axMxDrawX, ptMin, ptMax);
                    if (mxSet != null)
                    {
                        for (int i = 0; i < mxSet.Count; i++)
                        {
                            MxDrawEntity findEn = mxSet.Item(i);
                            if (findEn is MxDrawLine)
                            {
                                MxDrawLine findLine = (MxDrawLine)findEn;
                                // Only existing drawing lines are compared; the line itself and
                                // every other generated line are skipped.
                                if (findLine.handle != tmpLine.handle && !changeFromPolyLine2Line.ContainsKey(findLine.handle))
                                {
                                    int isRepeat = OCXDATA.isRepeatLine(tmpLine, findLine);
                                    // Only results 2 and 3 from OCXDATA.isRepeatLine count as a
                                    // match. Any other value leaves the existing line unrelated to
                                    // this fill.
                                    if ((isRepeat == 2) || isRepeat == 3)
                                    {
                                        needRemoveOriginalLine = true;
                                        addRepeatKeySet.Add(findLine.handle);
                                        if (!addLineHandle2OriginalHatchIdDict.ContainsKey(findLine.handle))
                                        {
                                            // The matched existing line inherits the source fill
                                            // of the generated line, and its hatch name if the
                                            // generated line has one. This registers the real
                                            // drawing line as part of that fill's outline.
                                            addLineHandle2OriginalHatchIdDict.Add(findLine.handle, hatchLineHandle2OriginalHatchIdDict[tmpHandle]);
                                        }

                                        if (!Commons.IsComputeBookChartStep)
                                        {
                                            if (!Commons.hatchLineHandleToHatchName.ContainsKey(findLine.handle) && Commons.hatchLineHandleToHatchName.ContainsKey(tmpHandle))
                                            {
                                                Commons.hatchLineHandleToHatchName.Add(findLine.handle, Commons.hatchLineHandleToHatchName[tmpHandle]);
                                            }
                                        }
                                        else
                                        {
                                            if (!Commons.hatchLineHandleToHatchName2.ContainsKey(findLine.handle) && Commons.hatchLineHandleToHatchName2.ContainsKey(tmpHandle))
                                            {
                                                Commons.hatchLineHandleToHatchName2.Add(findLine.handle, Commons.hatchLineHandleToHatchName2[tmpHandle]);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                    // A generated line that matched at least one existing line is queued for
                    // erasing. One that matched nothing stays and stands for its own stretch of
                    // the outline.
                    if (needRemoveOriginalLine)
                    {
                        removingHandles.Add(tmpHandle);
                    }
                    else
                    {
                        addRepeatKeySet.Add(tmpHandle);
                        if (!addLineHandle2OriginalHatchIdDict.ContainsKey(tmpHandle))
                        {
                            addLineHandle2OriginalHatchIdDict.Add(tmpHandle, hatchLineHandle2OriginalHatchIdDict[tmpHandle]);
                        }
                        // A kept line takes its colour, layer, linetype and lineweight from the
                        // first existing line that matches any line in the same group. If no line
                        // in the group matches, it stays on the xzdebug_hat layer in colour 2.
                        MxDrawLine newLine = GetSameStyleLine(axMxDrawX, tmpAddLineDict, changeFromPolyLine2Line);
                        if (newLine != null)
                        {
                            tmpLine.colorIndex = newLine.colorIndex;
                            tmpLine.Layer = newLine.Layer;
                            tmpLine.LineType = newLine.LineType;
                            tmpLine.Lineweight = newLine.Lineweight;
                        }
                    }
                }

                // The group's handle list is appended even when it is empty, so there is one entry
                // per outlined loop or solid.
                if (!Commons.IsComputeBookChartStep)
                {
                    Commons.hatchObjectLineHandList.Add(addRepeatKeySet);
                }
                else
                {
                    Commons.hatchObjectLineHandList2.Add(addRepeatKeySet);
                }
            }

            // Erasing is done only after every group has been compared. Each erased line also
            // leaves the hatch-name map, so only surviving lines stay registered.
            foreach (string removeHandle in removingHandles)
            {
                MxDrawLine intersectLine = changeFromPolyLine2Line[removeHandle];
                changeFromPolyLine2Line.Remove(removeHandle);
                if (!Commons.IsComputeBookChartStep)
                {
                    if (Commons.hatchLineHandleToHatchName.ContainsKey(removeHandle))
                    {
                        Commons.hatchLineHandleToHatchName.Remove(removeHandle);
                    }
                }
                else
                {
                    if (Commons.hatchLineHandleToHatchName2.ContainsKey(removeHandle))
                    {
                        Commons.hatchLineHandleToHatchName2.Remove(removeHandle);
                    }

                }
                intersectLine.Erase();
            }

            // Every line that now stands for a fill outline, whether existing or generated, is
            // linked to that fill's recorded point list. Pairs whose fill has no recorded path are
            // skipped, and the first entry for a line is kept.
            foreach (KeyValuePair<string, string> pair in addLineHandle2OriginalHatchIdDict)
            {
                string lineHandle = pair.Key;
                string hatchOrSolidHandle = pair.Value;
                if (!hatchHandle2PointsDict.ContainsKey(hatchOrSolidHandle))
                {
                    continue;
                }
                if (!Commons.IsComputeBookChartStep)
                {
                    if (!Commons.hatchLineHandleToPathList.ContainsKey(lineHandle))
                    {
                        Commons.hatchLineHandleToPathList.Add(lineHandle, hatchHandle2PointsDict[hatchOrSolidHandle]);
                    }
                }
                else
                {
                    if (!Commons.hatchLineHandleToPathList2.ContainsKey(lineHandle))
                    {
                        Commons.hatchLineHandleToPathList2.Add(lineHandle, hatchHandle2PointsDict[hatchOrSolidHandle]);
                    }
                }
            }
            axMxDrawX.UpdateDisplay();

            axMxDrawX.Cal("Mx_UndoMark");

            // Sets the bar to this run's final value, e.g. meter 33, times 3 gives 66.
            CommonVar.SetProgessBar.Invoke(progressText, meter + 100 / times);
        }


        /// <summary>
        /// Resets the text flags and both static linetype caches, and clears only the Commons set
        /// that this run will fill. The other set is left unchanged. The step values are not reset
        /// here.
        /// </summary>
        private void initData()
        {
            hasJZBZMark = false;
            hasGJMark = false;
            hasPJMark = false;
            hasJMMark = false;
            hasJSSPJ = false;
            layerLineType.Clear();
            layerLineDash.Clear();
            if (!Commons.IsComputeBookChartStep)
            {
                Commons.hatchLineHandleToHatchName.Clear();
                Commons.hatchLineHandleToPathList.Clear();
                Commons.hatchObjectLineHandList.Clear();
                Commons.xuLineHandleList1.Clear();
            }
            else
            {
                Commons.hatchLineHandleToHatchName2.Clear();
                Commons.hatchLineHandleToPathList2.Clear();
                Commons.hatchObjectLineHandList2.Clear();
                Commons.xuLineHandleList2.Clear();
            }
        }

        /// <summary>
        /// 是否是小Hatch
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private bool isSmallHatchOrSolid(MxDrawEntity entity)
        {
            // Returns true (small) unless a measured area reaches the threshold. A hatch with no
            // boundary loops therefore counts as small, while any other entity type is never
            // small.
            bool flag = true;
            // The threshold evaluates to 152100 square drawing units.
            double tmpArea = Math.Min(152100, 156025);
            if (entity is MxDrawSolid)
            {
                MxDrawSolid mxSolid = (MxDrawSolid)entity;
                IMxDrawPolyline mxPolyLine =
                     new MxDrawPolyline();
                // The polyline is built in vertex order 0, 1, 3, 2 and closed, and GetArea
                // measures it. A solid at or above the threshold is not small.
                mxPolyLine.AddVertexAt(mxSolid.GetPointAt(0), 0, -1, -1);
                mxPolyLine.AddVertexAt(mxSolid.GetPointAt(1), 0, -1, -1);
                mxPolyLine.AddVertexAt(mxSolid.GetPointAt(3), 0, -1, -1);
                mxPolyLine.AddVertexAt(mxSolid.GetPointAt(2), 0, -1, -1);
                mxPolyLine.IsClosedStatus = true;
                double area = 0;
                mxPolyLine.GetArea(out area);
                if (area >= tmpArea)
                {
                    flag = false;
                }
            }
            else if (entity is MxDrawHatch)
            {
                MxDrawHatch curHatch = (MxDrawHatch)entity;
                MxDrawResbuf mxResbuf = curHatch.GetPolylines();
                // A hatch is not small as soon as one of its boundary loops reaches the threshold;
                // it is small only if every loop is below it.
                for (int i = 0; i < mxResbuf.Count; i++)
                {
                    MxDrawPolyline drawPolyLine = (MxDrawPolyline)mxResbuf.AtObject(i);
                    double tmpareaPolyLine = 0;
                    drawPolyLine.GetArea(out tmpareaPolyLine);
                    if (tmpareaPolyLine >= tmpArea)
                    {
                        flag = false;
                        break;
                    }
                }
            }
            else
            {
                flag = false;
            }

            return flag;
        }
        /// <summary>
        /// 是否是虚线
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private bool isXXLine(MxDrawLine line, AxMxDrawX axMxDrawX)
        {
            // A line is dashed if its effective linetype has a nonzero dash count. For ByLayer
            // lines (compared in lowercase) that is the layer's linetype, looked up once per layer
            // and cached in layerLineDash. Other lines are looked up by their linetype name on
            // every call.
            MxDrawDatabase mxDatabase = axMxDrawX.GetDatabase() as MxDrawDatabase;
            if (line.LineType.ToLower().Equals("bylayer"))
            {

                if (layerLineDash.ContainsKey(line.Layer))
                {
                    if (layerLineDash[line.Layer] != 0)
                    {
                        return true;
                    }
                }
                else
                {
                    MxDrawLayerTableRecord mxLayer = (mxDatabase.GetLayerTable() as IMxDrawLayerTable).GetAt(line.Layer, true);
                    MxDrawLinetypeTableRecord mxLineType = (MxDrawLinetypeTableRecord)axMxDrawX.ObjectIdToObject(mxLayer.LinetypeObjectId);
                    layerLineDash.Add(line.Layer, mxLineType.NumDashes);
                    if (mxLineType.NumDashes != 0)
                    {
                        return true;
                    }
                }
            }
            else
            {
                MxDrawLinetypeTableRecord mxLineType = (mxDatabase.GetLinetypeTable() as IMxDrawLinetypeTable).GetAt(line.LineType, false);
                if (((MxDrawLinetypeTableRecord)axMxDrawX.ObjectIdToObject(mxLineType.ObjectID)).NumDashes != 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 是否是点线
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private bool isDotLine(MxDrawLine line, AxMxDrawX axMxDrawX)
        {
            // Same lookup as isXXLine through the shared layerLineDash cache, but true only when
            // the dash count is exactly 4.
            MxDrawDatabase mxDatabase = axMxDrawX.GetDatabase() as MxDrawDatabase;
            if (line.LineType.ToLower().Equals("bylayer"))
            {

                if (layerLineDash.ContainsKey(line.Layer))
                {
                    if (layerLineDash[line.Layer] == 4)
                    {
                        return true;
                    }
                }
                else
                {
                    MxDrawLayerTableRecord mxLayer = (mxDatabase.GetLayerTable() as IMxDrawLayerTable).GetAt(line.Layer, true);
                    MxDrawLinetypeTableRecord mxLineType = (MxDrawLinetypeTableRecord)axMxDrawX.ObjectIdToObject(mxLayer.LinetypeObjectId);
                    layerLineDash.Add(line.Layer, mxLineType.NumDashes);
                    if (mxLineType.NumDashes == 4)
                    {
                        return true;
                    }
                }
            }
            else
            {
                MxDrawLinetypeTableRecord mxLineType = (mxDatabase.GetLinetypeTable() as IMxDrawLinetypeTable).GetAt(line.LineType, false);
                if (((MxDrawLinetypeTableRecord)axMxDrawX.ObjectIdToObject(mxLineType.ObjectID)).NumDashes == 4)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 获取指定矩形中的实体
        /// </summary>
        /// <returns></returns>
        private MxDrawSelectionSet GetRectEnt(ref AxMxDrawX curMxDrawX,MxDrawPoint ptMin, MxDrawPoint ptMax)
        {
            // Window-mode selection between the two corners. An empty result is returned as null,
            // and every caller checks for it.
            curMxDrawX.MakeCurrentOcx();
            MxDrawSelectionSet mxSet = new MxDrawSelectionSet();
            mxSet.Select2(MCAD_McSelect.mcSelectionSetWindow, ptMin, ptMax, null, null);
            if (mxSet.Count > 0)
            {
                return mxSet;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获取线的线型名
        /// </summary>
        /// <param name="line"></param>
        /// <param name="axMxDrawX"></param>
        /// <returns></returns>
        private string getLineType(MxDrawLine line, AxMxDrawX axMxDrawX)
        {
            // Resolves the effective linetype name. ByLayer (compared in uppercase) is looked up
            // once per layer and cached in layerLineType; any other value is returned as written
            // on the line.
            string lineStyleName = string.Empty;
            if (line.LineType.ToUpper().Equals("BYLAYER"))
            {
                if (layerLineType.ContainsKey(line.Layer))
                {
                    lineStyleName = layerLineType[line.Layer];
                }
                else
                {
                    MxDrawLayerTableRecord mxLayer = ((axMxDrawX.GetDatabase() as MxDrawDatabase).GetLayerTable() as IMxDrawLayerTable).GetAt(line.Layer, true);
                    MxDrawLinetypeTableRecord mxLineType = (MxDrawLinetypeTableRecord)axMxDrawX.ObjectIdToObject(mxLayer.LinetypeObjectId);
                    layerLineType.Add(line.Layer, mxLineType.Name);
                    lineStyleName = mxLineType.Name;
                }

            }
            else
            {
                lineStyleName = line.LineType;
            }
            return lineStyleName;
        }
        /// <summary>
        /// 删除击打在图案内部的线条
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="axMxDrawX"></param>
        private void delInHatchOrSolidLine(MxDrawEntity entity, AxMxDrawX axMxDrawX)
        {
            int locationXY = 10;//默认差值10，因为有的线条不是完全和hatch重合
            double minX = 0.0;
            double minY = 0.0;
            double maxX = 0.0;
            double maxY = 0.0;
            MxDrawPoint ptMin = new MxDrawPoint();
            MxDrawPoint ptMax = new MxDrawPoint();
            // For a solid, one window covering the four corners padded by 10 is searched, and
            // every line found in it is erased. Errors are logged and swallowed.
            if (entity is MxDrawSolid)
            {
                try
                {
                    MxDrawSolid solid = (MxDrawSolid)entity;

                    double[] arrayX = { solid.GetPointAt(0).x, solid.GetPointAt(1).x, solid.GetPointAt(2).x, solid.GetPointAt(3).x };
                    double[] arrayY = { solid.GetPointAt(0).y, solid.GetPointAt(1).y, solid.GetPointAt(2).y, solid.GetPointAt(3).y };
                    ptMin.x = arrayX.ToArray().Min() - locationXY;
                    ptMin.y = arrayY.ToArray().Min() - locationXY;
                    ptMax.x = arrayX.ToArray().Max() + locationXY;
                    ptMax.y = arrayY.ToArray().Max() + locationXY;
                    MxDrawSelectionSet mxSet = GetRectEnt(ref axMxDrawX, ptMin, ptMax);
                    if (mxSet != null)
                    {
                        for (int i = 0; i < mxSet.Count; i++)
                        {
                            MxDrawEntity findEn = mxSet.Item(i);
                            if (findEn is MxDrawLine)
                            {
                                findEn.Erase();
                            }
                        }
                    }


                }
                catch (Exception e)
                {
                    DebugLogHelper.Error(e);
                }

            }
            else if (entity is MxDrawHatch)
            {
                try
                {
                    MxDrawHatch curHatch = (MxDrawHatch)entity;
                    MxDrawResbuf mxResbuf = curHatch.GetPolylines();
                    // For each hatch loop of up to 13 vertices, a window is built around every
                    // edge, including the closing edge from the last vertex back to vertex 0.
                    // Every line found in each window is erased. Loops with more vertices are left
                    // alone.
                    for (int i = 0; i < mxResbuf.Count; i++)
                    {
                        MxDrawPolyline curNext = (MxDrawPolyline)mxResbuf.AtObject(i);
                        if (curNext.NumVerts > 13)//补丁，hatch和线重叠次数超过五次。擦除会卡住。暂时规定非直线条不轰
                        {
                            continue;
                        }
                        else
                        {
                            for (int l = 0; l < curNext.NumVerts; l++)
                            {
                                MxDrawPoint p1 = curNext.GetPointAt(l);
                                MxDrawPoint p2;
                                if (l == curNext.NumVerts - 1)
                                {
                                    p2 = curNext.GetPointAt(0);
                                }
                                else
                                {
                                    p2 = curNext.GetPointAt(l + 1);
                                }
                                minX = p1.x < p2.x ? p1.x : p2.x;
                                minY = p1.y < p2.y ? p1.y : p2.y;
                                maxX = p1.x > p2.x ? p1.x : p2.x;
                                maxY = p1.y > p2.y ? p1.y : p2.y;
                                ptMin.x = minX - locationXY;
                                ptMin.y = minY - locationXY;
                                ptMax.x = maxX + locationXY;
                                ptMax.y = maxY + locationXY;
                                MxDrawSelectionSet mxSet = GetRectEnt(ref axMxDrawX, ptMin, ptMax);
                                if (mxSet != null)
                                {
                                    for (int j = 0; j < mxSet.Count; j++)
                                    {
                                        MxDrawEntity findEn = mxSet.Item(j);
                                        if (findEn is MxDrawLine)
                                        {
                                            findEn.Erase();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    DebugLogHelper.Error(e);
                }
            }

        }
        /// <summary>
        /// 获取于当前行样式相同的样式
        /// </summary>
        /// <param name="tmpAddLineDict"></param>
        /// <param name="axMxDrawX"></param>
        /// <returns></returns>
        private MxDrawLine GetSameStyleLine(AxMxDrawX axMxDrawX, Dictionary<string, MxDrawLine> tmpAddLineDict, Dictionary<string, MxDrawLine> addLineDict)
        {
            // Scans the group's lines in order, using the same 20-unit padded window and the same
            // isRepeatLine test as phase 4. It excludes lines listed in addLineDict, which at the
            // call site holds every generated outline line.
            for (int i = 0; i < tmpAddLineDict.Count; i++)
            {
                int locationXY = 20;
                string tmpHandle = tmpAddLineDict.Keys.ElementAt(i);
                MxDrawLine tmpLine = tmpAddLineDict.Values.ElementAt(i);
                MxDrawPoint ptMin = new MxDrawPoint();
                MxDrawPoint ptMax = new MxDrawPoint();
                ptMin.x = Math.Min(tmpLine.StartPoint.x, tmpLine.EndPoint.x) - locationXY;
                ptMin.y = Math.Min(tmpLine.StartPoint.y, tmpLine.EndPoint.y) - locationXY;
                ptMax.x = Math.Max(tmpLine.StartPoint.x, tmpLine.EndPoint.x) + locationXY;
                ptMax.y = Math.Max(tmpLine.StartPoint.y, tmpLine.EndPoint.y) + locationXY;
                MxDrawSelectionSet mxSet = GetRectEnt(ref axMxDrawX, ptMin, ptMax);
                if (mxSet != null)
                {
                    for (int j = 0; j < mxSet.Count; j++)
                    {
                        MxDrawEntity findEn = mxSet.Item(j);
                        if (findEn is MxDrawLine)
                        {
                            MxDrawLine findLine = (MxDrawLine)findEn;
                            if (findLine.handle != tmpLine.handle && !addLineDict.ContainsKey(findLine.handle))
                            {
                                int isRepeat = OCXDATA.isRepeatLine(tmpLine, findLine);
                                if ((isRepeat == 2) || isRepeat == 3)
                                {
                                    // The first matching existing line wins, even if other lines
                                    // in the group would match different lines with other styles.
                                    return findLine;
                                }
                            }
                        }
                    }
                }
            }
            // Null means no line in the group matches an existing line, and the caller keeps the
            // generated line's own style.
            return null;
        }
    }
}
