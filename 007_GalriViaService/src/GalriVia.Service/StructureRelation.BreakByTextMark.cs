/*
 * Decides whether a run of beams should be split before the next beam by reading annotation texts
 * that lie above and below them. The check runs in four passes in a fixed order: bottom texts
 * against the current chain, top texts against the current chain, bottom texts against the next
 * beam, and top texts against the next beam. Each pass keeps only texts that match the same six
 * patterns and locates each one on a reference line through SetTextLMRAttNewXZ. A hit in a pass
 * returns true, and some results return false at once, so the order of the passes decides which
 * text wins.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AxMxDrawXLib;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.AppEntity.Structure;

namespace GalriVia.Service
{
    public partial class StructureRelation
    {

        /// <summary>
        /// 标注上的图层定义标注 文字字样加标签线的方式表达
        /// </summary>
        private bool BreakBeamSectionByTextMark(List<XZAppBeam> currentBeamList, XZAppBeam nextBeam, List<XZText> allTopTexts, List<XZText> allBottomTexts, bool openLocalDebug = false)
        {

            // Last throws on an empty list, so callers must pass at least one beam; this last beam
            // also picks the sort axis below and supplies the handle written to the log.
            XZAppBeam currentBeam = currentBeamList.Last();
            // Set when a pass finds a breaking text; it is tested after each pass so that later
            // passes run only when the earlier ones found nothing.
            bool isBreakSign = false;


            foreach (var item in allBottomTexts)
            {
                // The first pattern is unanchored and matches digits@digits anywhere, for example
                // "8@200"; the other five must match from the start and need %%13 followed by at
                // least two digits. All four passes repeat this filter, so a change here must be
                // copied to the other three.
                if (Regex.IsMatch(item.TextString, @"([0-9]\d*)@([0-9]\d*)") ||
                  Regex.IsMatch(item.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)") ||
                  Regex.IsMatch(item.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)") ||
                  Regex.IsMatch(item.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)") ||
                  Regex.IsMatch(item.TextString, @"^D([1-9]\d*)%%13([0-9]\d+)") ||
                  Regex.IsMatch(item.TextString, @"^([1-9]\d*)%%13([0-9]\d+)")
                  )
                {
                    bool isLeft;
                    // Reference line for a bottom text: the first bottom line itself for a lone
                    // beam, or a span across the whole chain.
                    XZLine minline = new XZLine();
                    if (currentBeamList.Count == 1)
                    {
                        minline.MinPoint = currentBeam.BottomLineList.First().MinPoint;
                        minline.MaxPoint = currentBeam.BottomLineList.First().MaxPoint;

                    }
                    else
                    {
                        // Both ends of each beam's first bottom line are gathered, and the
                        // outermost two become the span. For example, (0,0)-(10,0) and
                        // (10,0)-(25,0) sort by x to 0,10,10,25, giving the span (0,0)-(25,0).
                        List<XZPoint> allpoint = new List<XZPoint>();

                        foreach (var beamitem in currentBeamList)
                        {
                            allpoint.Add(beamitem.BottomLineList.First().MinPoint);
                            allpoint.Add(beamitem.BottomLineList.First().MaxPoint);
                        }


                        // The axis comes from the last beam alone, and points are ordered on that
                        // one coordinate only; the other coordinate is carried along from
                        // whichever point lands at each end.
                        if (ConSet.isHorizLineXZ(currentBeam.BottomLineList.First().MinPoint, currentBeam.BottomLineList.First().MaxPoint))
                        {
                            allpoint = allpoint.OrderBy(a => a.x).ToList();
                        }
                        else
                        {
                            allpoint = allpoint.OrderBy(a => a.y).ToList();
                        }

                        minline.MinPoint = allpoint.First();
                        minline.MaxPoint = allpoint.Last();
                    }
                    // Only the returned code ("L", "M" or "R") and the out flag are used; this
                    // pass skips any text whose flag comes back true.
                    var location = SetTextLMRAttNewXZ(minline, item, out isLeft, false);
                    if (!isLeft)
                    {
                        if (location == "M")
                        {
                            if (openLocalDebug)
                                ApplicationLogHelper.Info("@@@@@@@@@@@ currentBeam down text location == M break currentBeam.handle = " + currentBeam.handle
                                                                   + " and nextBeam.handle" + nextBeam.handle);
                            // A bottom text in the middle of the current chain means a break.
                            isBreakSign = true;
                            // Scanning stops at the first qualifying text, so the order of
                            // allBottomTexts decides which text counts.
                            break;
                        }
                        else if (location == "R")
                        {
                            if (openLocalDebug)
                                ApplicationLogHelper.Info("@@@@@@@@@@@ currentBeam down text location == R break currentBeam.handle = " + currentBeam.handle
                                                                   + " and nextBeam.handle" + nextBeam.handle);
                            // Returning here skips the remaining bottom texts and all three later
                            // passes, even when one of them would have reported a break.
                            return false;
                        }
                    }
                }

            }

            if (isBreakSign)
            {
                return true;
            }

            // Second pass, top texts against the current chain's top span; only "R" breaks, and
            // "L" or "M" are ignored without a veto.
            foreach (var item in allTopTexts)
            {
                if (Regex.IsMatch(item.TextString, @"([0-9]\d*)@([0-9]\d*)") ||
                 Regex.IsMatch(item.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)") ||
                 Regex.IsMatch(item.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)") ||
                 Regex.IsMatch(item.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)") ||
                 Regex.IsMatch(item.TextString, @"^D([1-9]\d*)%%13([0-9]\d+)") ||
                 Regex.IsMatch(item.TextString, @"^([1-9]\d*)%%13([0-9]\d+)")
                 )
                {
                    bool isRight;
                    XZLine maxline = new XZLine();
                    // Same span construction as the bottom pass, but built from each beam's first
                    // top line.
                    if (currentBeamList.Count == 1)
                    {
                        maxline.MinPoint = currentBeam.TopLineList.First().MinPoint;
                        maxline.MaxPoint = currentBeam.TopLineList.First().MaxPoint;
                    }
                    else
                    {
                        List<XZPoint> allpoint = new List<XZPoint>();

                        foreach (var beamitem in currentBeamList)
                        {
                            allpoint.Add(beamitem.TopLineList.First().MinPoint);
                            allpoint.Add(beamitem.TopLineList.First().MaxPoint);
                        }

                        if (ConSet.isHorizLineXZ(currentBeam.TopLineList.First().MinPoint, currentBeam.TopLineList.First().MaxPoint))
                        {
                            allpoint = allpoint.OrderBy(a => a.x).ToList();
                        }
                        else
                        {
                            allpoint = allpoint.OrderBy(a => a.y).ToList();
                        }

                        maxline.MinPoint = allpoint.First();
                        maxline.MaxPoint = allpoint.Last();
                    }

                    // The out flag filters texts the same way as in the bottom passes.
                    var location = SetTextLMRAttNewXZ(maxline, item, out isRight, false);
                    if (!isRight)
                    {
                        if (location == "R")
                        {
                            if (openLocalDebug)
                                ApplicationLogHelper.Info("@@@@@@@@@@@ currentBeam up text location == R break currentBeam.handle = " + currentBeam.handle
                                                                    + " and nextBeam.handle" + nextBeam.handle);
                            isBreakSign = true;
                            break;
                        }
                    }

                }
            }

            if (isBreakSign)
            {
                return true;
            }

            // Third pass, measured against the next beam only, not the whole chain; it runs only
            // if neither earlier pass decided.
            foreach (var item in allBottomTexts)
            {
                if (Regex.IsMatch(item.TextString, @"([0-9]\d*)@([0-9]\d*)") ||
                  Regex.IsMatch(item.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)") ||
                  Regex.IsMatch(item.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)") ||
                  Regex.IsMatch(item.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)") ||
                  Regex.IsMatch(item.TextString, @"^D([1-9]\d*)%%13([0-9]\d+)") ||
                  Regex.IsMatch(item.TextString, @"^([1-9]\d*)%%13([0-9]\d+)")
                  )
                {
                    bool isLeft;
                    XZLine line = new XZLine();

                    // Takes only the next beam's first bottom line, so nextBeam must have at least
                    // one.
                    line.MinPoint = nextBeam.BottomLineList.First().MinPoint;
                    line.MaxPoint = nextBeam.BottomLineList.First().MaxPoint;

                    var location = SetTextLMRAttNewXZ(line, item, out isLeft, false);
                    if (!isLeft)
                    {
                        // A bottom text in the middle of the next beam means a break, just as for
                        // the current chain.
                        if (location == "M")
                        {
                            if (openLocalDebug)
                                ApplicationLogHelper.Info("@@@@@@@@@@@ nextBeam down text location == M break currentBeam.handle = " + currentBeam.handle
                                                                  + " and nextBeam.handle" + nextBeam.handle);
                            isBreakSign = true;
                            break;
                        }
                        else if (location == "L")
                        {
                            if (openLocalDebug)
                                ApplicationLogHelper.Info("@@@@@@@@@@@ nextBeam down text location == L break currentBeam.handle = " + currentBeam.handle
                                                                  + " and nextBeam.handle" + nextBeam.handle);
                            // A bottom text at the next beam's "L" end vetoes the break and ends
                            // the check before the top texts of the next beam are seen.
                            return false;
                        }
                    }
                }

            }

            if (isBreakSign)
            {
                return true;
            }

            // Fourth pass, top texts against the next beam's first top line; only "L" breaks.
            foreach (var item in allTopTexts)
            {
                if (Regex.IsMatch(item.TextString, @"([0-9]\d*)@([0-9]\d*)") ||
                 Regex.IsMatch(item.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)") ||
                 Regex.IsMatch(item.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)") ||
                 Regex.IsMatch(item.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)") ||
                 Regex.IsMatch(item.TextString, @"^D([1-9]\d*)%%13([0-9]\d+)") ||
                 Regex.IsMatch(item.TextString, @"^([1-9]\d*)%%13([0-9]\d+)")
                 )
                {

                    bool isRight;
                    XZLine line = new XZLine();
                    line.MinPoint = nextBeam.TopLineList.First().MinPoint;
                    line.MaxPoint = nextBeam.TopLineList.First().MaxPoint;
                    var location = SetTextLMRAttNewXZ(line, item, out isRight, false);
                    if (!isRight)
                    {
                        if (location == "L")
                        {
                            if (openLocalDebug)
                                ApplicationLogHelper.Info("@@@@@@@@@@@ nextBeam up text location == L break currentBeam.handle = " + currentBeam.handle
                                                                  + " and nextBeam.handle" + nextBeam.handle);
                            isBreakSign = true;
                            break;
                        }
                    }

                }
            }

            // Each pass has its own check, so a break found here is not confused with the false
            // returns above.
            if (isBreakSign)
            {
                return true;
            }

            // Reached when no pass broke or vetoed, which includes empty text lists, no text
            // matching the patterns, or every matching text having its out flag set.
            return false;
        }

    }
}
