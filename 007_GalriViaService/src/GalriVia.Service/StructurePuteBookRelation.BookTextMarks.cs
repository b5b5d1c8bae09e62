/*
 * Attaches free-standing common text marks to the beam crosses above or below them by appending
 * each mark's texts to one of a cross's six left/centre/right text lists, on its top or its bottom
 * side. SetBookTextMarkToBeam first calls BuildBookCommonMarkNearbyRelation, then reads each
 * mark's toTopObjectDist and toBottomObjectDist. It runs four passes over marks that have no mark
 * lines, and each pass sees only marks that earlier passes did not place, tracked through
 * addTextGroupList. SetTextLMRAttNewXZ picks the left, middle or right slot. Passes two to four
 * treat text as a duplicate when it belongs to the same geometry entity in
 * Fabric.geometryLayerAllObjectList. With the debug switches on, the method also logs details for
 * a probe point and saves a drawing of the resulting links.
 */
namespace GalriVia.Service
{
    using AxMxDrawXLib;
    using Newtonsoft.Json;
    using GalriVia.Common;
    using GalriVia.Common.AppEntity;
    using GalriVia.Common.AppEntity.Structure;
    using GalriVia.Common.PublicEntity;
    using GalriVia.EngineModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class StructurePuteBookRelation
    {
        /// <summary>
        /// Runs four passes in a fixed order. Pass one handles marks whose distance entries point
        /// to a single cross. Pass two takes marks whose top and bottom crosses differ in distance
        /// by at least 20%. Pass three takes the near-equal marks that pass two deferred. Pass four
        /// takes marks with a negative distance. The order matters because passes two to four check
        /// for duplicates in cross text lists that earlier passes have already filled.
        /// </summary>
        private void SetBookTextMarkToBeam()
        {
            // Entry and exit logging happen only under Fabric.DebugStatus; the placement logic
            // itself does not depend on it.
            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info("......................Enter SetBookTextMarkToBeam......................");
            }
            // Called before any toTopObjectDist or toBottomObjectDist is read. Every pass uses
            // only the first entry of each, taking its key as the neighbouring object and its
            // value as a signed distance.
            this.BuildBookCommonMarkNearbyRelation();
            // Only XZAppCommonMark groups are considered; other kinds of text group in
            // allTextGroupList are left untouched here.
            List<XZAppTextGroup> allCommonMarkList = this.allTextGroupList.FindAll(a => a is XZAppCommonMark);
            // Marks with at least one mark line are split off. Only the rest, whose MarkLineList
            // is empty, are placed by the passes below.
            List<XZAppTextGroup> oneBeamCommonMarkList = allCommonMarkList.FindAll(a => ((XZAppCommonMark)a).MarkLineList.Count >= 1);
            List<XZAppTextGroup> otherCommonMarkList = allCommonMarkList.Except(oneBeamCommonMarkList).ToList();
            // Collects marks that were not attached. These are marks that SetTextLMRAttNewXZ flags
            // as suitable, marks whose candidate lists on both crosses already hold text from the
            // same geometry entities, and pass-four marks without exactly one top and one bottom
            // neighbour.
            List<XZAppTextGroup> remainMarkList = new List<XZAppTextGroup>();
            // Marks placed in passes one to three are recorded here so that later passes can drop
            // them with Except.
            List<XZAppTextGroup> addTextGroupList = new List<XZAppTextGroup>();
            // Pass one: attach each mark to its single indicated cross, without any duplicate
            // check.
            foreach (XZAppTextGroup xat in otherCommonMarkList)
            {
                // RefLine turns on verbose logging for this one mark, only when debugging is
                // enabled and the configured check point falls inside the mark's outline.
                bool RefLine = false;
                if (Fabric.DebugStatus && Fabric.functionSetBookTextMarkToBeamOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionSetBookTextMarkToBeamCheckPoint.x, Fabric.functionSetBookTextMarkToBeamCheckPoint.y, xat.SemanticsObj.Points, 10))
                {
                    ApplicationLogHelper.Info("****************************Check commonMark handle = " + xat.SemanticsObj.handle + " has one beam");
                    RefLine = true;
                }
                XZAppCommonMark cm = (XZAppCommonMark)xat;
                // toBottomBeam holds with no top neighbour and one bottom neighbour, or with one
                // of each where the top distance is positive and the bottom distance negative;
                // toTopBeam is the mirror case. Example: top 5, bottom -3 selects the bottom
                // cross, and top -3, bottom 5 selects the top cross. The two flags are never both
                // true.
                bool toBottomBeam = (cm.toTopObjectDist.Count == 0 && cm.toBottomObjectDist.Count == 1)
                    || (cm.toTopObjectDist.Count == 1 && cm.toBottomObjectDist.Count == 1 && cm.toTopObjectDist.First().Value > 0 && cm.toBottomObjectDist.First().Value < 0);
                bool toTopBeam = (cm.toTopObjectDist.Count == 1 && cm.toBottomObjectDist.Count == 0)
                    || (cm.toTopObjectDist.Count == 1 && cm.toBottomObjectDist.Count == 1 && cm.toTopObjectDist.First().Value < 0 && cm.toBottomObjectDist.First().Value > 0);
                // Marks with both distances of the same sign, a zero distance, no neighbours, or
                // more than one neighbour on a side stay in otherCommonMarkList for the later
                // passes.
                if (!toBottomBeam && !toTopBeam)
                {
                    continue;
                }
                if (toBottomBeam)
                {
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("Set text to bottom beam handle = " + cm.toBottomObjectDist.First().Key.handle);
                    }
                    // The bottom neighbour is cast to XZ_BeamCross, and its top edge from
                    // TopMinPoint to TopMaxPoint becomes the reference line for the text position.
                    var bottomBeam = cm.toBottomObjectDist.First().Key;
                    var bottomCross = (XZ_BeamCross)bottomBeam;
                    XZLine line = new XZLine(bottomCross.TopMinPoint, bottomCross.TopMaxPoint);
                    bool suitable = false;
                    List<XZText> textLst = null;
                    // Only the first text of the group decides the slot; the whole TextList is
                    // appended afterwards.
                    XZText firstText = xat.TextList.First();
                    // SetTextLMRAttNewXZ returns "L", "M" or "R" for the position of the text
                    // along the line.
                    string loc = this.SetTextLMRAttNewXZ(line, firstText, out suitable);
                    // When suitable comes back true, the mark is parked in remainMarkList but is
                    // not added to addTextGroupList, so it stays in otherCommonMarkList and pass
                    // two sees it again.
                    if (suitable)
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text don't on cross");
                        }
                        remainMarkList.Add(xat);
                        continue;
                    }
                    // The mark is attached to the bottom neighbour's top side, in the list that
                    // matches loc.
                    if (loc == "L")
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross location == L");
                        }
                        textLst = bottomCross.top_left_texts;
                    }
                    else if (loc == "M")
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross location == M");
                        }
                        textLst = bottomCross.top_center_texts;
                    }
                    else if (loc == "R")
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross location == R");
                        }
                        textLst = bottomCross.top_right_texts;
                    }
                    // The texts are appended directly, without the same-entity check that the
                    // later passes perform.
                    textLst.AddRange(xat.TextList);
                    // Recording the mark here removes it from otherCommonMarkList before pass two.
                    addTextGroupList.Add(xat);
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ Set commonMark handle = " + cm.SemanticsObj.handle + " to cross and the cross first beam handle = " + bottomCross.BeamList.First().handle);
                    }
                    // debugMarkToBooKCrossDic pairs each placed mark with its cross for the debug
                    // drawing at the end of the method.
                    if (Fabric.DebugStatus && (Fabric.functionSetBookTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult))
                    {
                        debugMarkToBooKCrossDic.Add(xat, bottomCross);
                    }
                    // hasSearchedTextGroupList is a field of the class; a mark is added to it only
                    // when Fabric.DebugStatusText is set.
                    if (Fabric.DebugStatusText)
                    {
                        this.hasSearchedTextGroupList.Add(xat);
                    }
                }
                else
                {
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("Set text to top beam handle = " + cm.toTopObjectDist.First().Key.handle);
                    }
                    var topBeam = cm.toTopObjectDist.First().Key;
                    var topCross = (XZ_BeamCross)topBeam;
                    XZLine line = new XZLine(topCross.TopMinPoint, topCross.TopMaxPoint);
                    bool suitable = false;
                    List<XZText> textLst = null;
                    XZText firstText = xat.TextList.First();
                    string loc = this.SetTextLMRAttNewXZ(line, firstText, out suitable);
                    if (suitable)
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text don't on cross");
                        }
                        // As in the bottom case, the parked mark remains in otherCommonMarkList
                        // and is retried by pass two.
                        remainMarkList.Add(xat);
                        continue;
                    }
                    if (loc == "L")
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross location == L");
                        }
                        textLst = topCross.bottom_left_texts;
                    }
                    else if (loc == "M")
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross location == M");
                        }
                        textLst = topCross.bottom_center_texts;
                    }
                    else if (loc == "R")
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross location == R");
                        }
                        textLst = topCross.bottom_right_texts;
                    }
                    // The texts are appended to the top neighbour's bottom list for loc, again
                    // without a duplicate check.
                    textLst.AddRange(xat.TextList);
                    addTextGroupList.Add(xat);
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ Set commonMark handle = " + cm.SemanticsObj.handle + " to cross and the cross first beam handle = " + topCross.BeamList.First().handle);
                    }
                    if (Fabric.DebugStatus && (Fabric.functionSetBookTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult))
                    {
                        debugMarkToBooKCrossDic.Add(xat, topCross);
                    }
                    if (Fabric.DebugStatusText)
                    {
                        this.hasSearchedTextGroupList.Add(xat);
                    }
                }
            }
            // Drops marks placed in pass one; skipped marks and marks parked as suitable remain.
            otherCommonMarkList = otherCommonMarkList.Except(addTextGroupList).ToList();
            // Collects marks whose two distances are too close to call; pass three handles them.
            List<XZAppTextGroup> disEqualMarkList = new List<XZAppTextGroup>();
            // Pass two: when one neighbouring cross is clearly nearer, try it first and fall back
            // to the other cross if it already holds text from the same entities.
            foreach (XZAppTextGroup xat in otherCommonMarkList)
            {
                bool RefLine = false;
                if (Fabric.DebugStatus && Fabric.functionSetBookTextMarkToBeamOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionSetBookTextMarkToBeamCheckPoint.x, Fabric.functionSetBookTextMarkToBeamCheckPoint.y, xat.SemanticsObj.Points, 10))
                {
                    ApplicationLogHelper.Info("****************************Check commonMark handle = " + xat.SemanticsObj.handle + " has one beam");
                    RefLine = true;
                }
                XZAppCommonMark cm = (XZAppCommonMark)xat;
                // Pass two needs a neighbour on both sides. One-sided marks skip it and later
                // reach pass four, which parks them in remainMarkList.
                if(cm.toTopObjectDist.Count == 0 || cm.toBottomObjectDist.Count == 0)
                {
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("commonMark don't find two beam");
                    }
                    continue;
                }

                // Relative margin: one cross counts as clearly nearer only if the distance gap is
                // at least 20% of the bottom distance.
                double minDistFlag = 0.2;
                KeyValuePair<XZAppObject, double> objDist = cm.toTopObjectDist.First();
                double curTopDist = objDist.Value;
                objDist = cm.toBottomObjectDist.First();
                double curBottomDist = objDist.Value;
                // Marks with any negative distance are not deferred or parked here; they stay in
                // the list for pass four.
                if (curTopDist < 0 || curBottomDist < 0)
                {
                    continue;
                }
                bool firstCheckTop = false;
                bool firstCheckBottom = false;
                // Both ratios divide by curBottomDist. Top 10 and bottom 8 give 2/8 = 0.25, so the
                // bottom cross is checked first. Top 6 and bottom 10 give 4/10 = 0.4, so the top
                // cross is checked first. Top 10, bottom 9 (0.11) and top 9, bottom 10 (0.1) are
                // too close. A bottom distance of 0 with a positive top distance gives positive
                // infinity under double division, so the bottom cross is chosen.
                if (curTopDist > curBottomDist)
                {
                    if ((curTopDist - curBottomDist) / curBottomDist >= minDistFlag)
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("First check bottom");
                        }
                        firstCheckBottom = true;
                    }
                }
                else if (curTopDist < curBottomDist)
                {
                    if ((curBottomDist - curTopDist) / curBottomDist >= minDistFlag)
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("First check top");
                        }
                        firstCheckTop = true;
                    }
                }
                // Neither side is clearly nearer, which includes exactly equal distances. The mark
                // is deferred to pass three and is not recorded as placed.
                if (!firstCheckTop && !firstCheckBottom)
                {
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("Equal distance to two beams and set to third time distribution and continue");
                    }
                    disEqualMarkList.Add(xat);
                    continue;
                }
                 
                XZAppObject pairObj = null;
                XZ_BeamCross curCross = null;
                XZLine line = null;
                // The preferred cross supplies the reference line: the top neighbour's top edge,
                // or the bottom neighbour's bottom edge.
                if (firstCheckTop)
                {
                    objDist = cm.toTopObjectDist.First();
                    pairObj = objDist.Key;
                    curCross = (XZ_BeamCross)pairObj;
                    line = new XZLine(curCross.TopMinPoint, curCross.TopMaxPoint);
                }
                else if (firstCheckBottom)
                {
                    objDist = cm.toBottomObjectDist.First();
                    pairObj = objDist.Key;
                    curCross = (XZ_BeamCross)pairObj;
                    line = new XZLine(curCross.BottomMinPoint, curCross.BottomMaxPoint);
                }
                bool suitable = false;
                List<XZText> textLst = null;
                XZText firstText = xat.TextList.First();
                // A mark parked as suitable here has non-negative distances, so pass four later
                // leaves it where it is.
                string loc = this.SetTextLMRAttNewXZ(line, firstText, out suitable);
                if (suitable)
                {
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("Text don't on cross");
                    }
                    remainMarkList.Add(xat);
                    continue;
                }
                // With the top cross preferred, the target is its bottom_* list at loc; otherwise
                // it is the bottom cross's top_* list at loc.
                if (loc == "L")
                {
                    if (firstCheckTop)
                    {
                        textLst = curCross.bottom_left_texts;
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross bottom location == L");
                        }
                    }
                    else
                    {
                        textLst = curCross.top_left_texts;
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross top location == L");
                        }
                    }
                }
                else if (loc == "M")
                {
                    if (firstCheckTop)
                    {
                        textLst = curCross.bottom_center_texts;
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross bottom location == M");
                        }
                    }
                    else
                    {
                        textLst = curCross.top_center_texts;
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross top location == M");
                        }
                    }
                }
                else if (loc == "R")
                {
                    if (firstCheckTop)
                    {
                        textLst = curCross.bottom_right_texts;
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross bottom location == R");
                        }
                    }
                    else
                    {
                        textLst = curCross.top_right_texts;
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text on cross top location == R");
                        }
                    }
                }
                //每次增加文本的时候先判断一下该文本组的文本哪个已存在
                bool hasSameTypeText = false;
                // Collects the Geometry_ID of the geometry entity that owns each text of this
                // mark. Each lookup scans Fabric.geometryLayerAllObjectList for the entity whose
                // SubObjectList contains the text, so cost grows with the number of texts times
                // the number of geometry objects.
                List<string> pairObjFirstTextIdStrLst = new List<string>();
                List<XZText> curTextLst = xat.TextList;
                foreach (XZText subText in curTextLst)
                {
                    var fo = Fabric.geometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                    pairObjFirstTextIdStrLst.Add(((XZGeometryEnity)fo).Geometry_ID);
                }
                // The target counts as taken if any text already in it belongs to an entity with
                // one of those IDs. The comparison is by owning entity, not by text content.
                foreach (XZText subText in textLst)
                {
                    var fo = Fabric.geometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                    if(pairObjFirstTextIdStrLst.Contains(((XZGeometryEnity)fo).Geometry_ID))
                    {
                        hasSameTypeText = true;
                        break;
                    }
                }
                // No overlap was found, so the mark is attached to the preferred cross.
                if (!hasSameTypeText)
                {
                    textLst.AddRange(curTextLst);
                    addTextGroupList.Add(xat);
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ hasSameTypeText = false and Set commonMark handle = " + cm.SemanticsObj.handle + " to cross handle = " + curCross.handle + ", set the location = " + loc);
                    }
                    if (Fabric.DebugStatus && (Fabric.functionSetBookTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult))
                    {
                        debugMarkToBooKCrossDic.Add(xat, curCross);
                    }
                    if (Fabric.DebugStatusText)
                    {
                        this.hasSearchedTextGroupList.Add(xat);
                    }
                }
                else
                {
                    // Overlap: the texts go instead to the opposite neighbour at the same loc,
                    // with no duplicate check on that list.
                    XZ_BeamCross otherCross = null;
                    if (firstCheckTop)
                    {
                        // The top cross was preferred, so the fallback is the bottom neighbour's
                        // top_* list.
                        objDist = cm.toBottomObjectDist.First();
                        XZAppObject otherObj = objDist.Key;
                        otherCross = (XZ_BeamCross)otherObj; 
                        if (loc == "L")
                        {
                            otherCross.top_left_texts.AddRange(curTextLst);
                        }
                        else if (loc == "M")
                        {
                            otherCross.top_center_texts.AddRange(curTextLst);
                        }
                        else if (loc == "R")
                        {
                            otherCross.top_right_texts.AddRange(curTextLst);
                        } 
                        addTextGroupList.Add(xat);
                    }
                    else
                    {
                        // The bottom cross was preferred, so the fallback is the top neighbour's
                        // bottom_* list.
                        objDist = cm.toTopObjectDist.First();
                        XZAppObject otherObj = objDist.Key;
                        otherCross = (XZ_BeamCross)otherObj;
                        if (loc == "L")
                        {
                            otherCross.bottom_left_texts.AddRange(curTextLst);
                        }
                        else if (loc == "M")
                        {
                            otherCross.bottom_center_texts.AddRange(curTextLst);
                        }
                        else if (loc == "R")
                        {
                            otherCross.bottom_right_texts.AddRange(curTextLst);
                        } 
                        addTextGroupList.Add(xat);
                    }
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ hasSameTypeText = true and Set commonMark handle = " + cm.SemanticsObj.handle + " to anotherCross handle = " + otherCross.handle + ", set the location = " + loc);
                    }
                    if (Fabric.DebugStatus && (Fabric.functionSetBookTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult))
                    {
                        debugMarkToBooKCrossDic.Add(xat, curCross);
                    }
                    if (Fabric.DebugStatusText)
                    {
                        this.hasSearchedTextGroupList.Add(xat);
                    }
                }
            }
            // Pass three: for near-equal marks, the top neighbour is tried first, measured against
            // its bottom edge, and the bottom neighbour's top list is the fallback. Both targets
            // get the same-entity check.
            foreach (XZAppTextGroup xat in disEqualMarkList)
            {
                bool RefLine = false;
                if (Fabric.DebugStatus && Fabric.functionSetBookTextMarkToBeamOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionSetBookTextMarkToBeamCheckPoint.x, Fabric.functionSetBookTextMarkToBeamCheckPoint.y, xat.SemanticsObj.Points, 10))
                {
                    ApplicationLogHelper.Info("****************************Check commonMark handle = " + xat.SemanticsObj.handle + " has one beam");
                    RefLine = true;
                }
                XZAppCommonMark cm = (XZAppCommonMark)xat;
                KeyValuePair<XZAppObject, double> objDist = cm.toTopObjectDist.First();
                double curTopDist = objDist.Value;
                objDist = cm.toBottomObjectDist.First();
                double curBottomDist = objDist.Value;
                if (curTopDist < 0 || curBottomDist < 0)
                {
                    continue;
                }
                XZAppObject xaTopObj = null;
                var xoTopObj = cm.toTopObjectDist.First();
                xaTopObj = xoTopObj.Key;
                XZ_BeamCross topCross = (XZ_BeamCross)xaTopObj;
                // Unlike passes one and two, the top cross's bottom edge is the reference line
                // here.
                XZLine bottomLine = new XZLine(topCross.BottomMinPoint, topCross.BottomMaxPoint);
                bool suitable = false;
                List<XZText> textLst = null;
                XZText firstText = xat.TextList.First();
                // Marks parked as suitable here stay in otherCommonMarkList. Their distances are
                // non-negative, so pass four does not touch them.
                string loc = this.SetTextLMRAttNewXZ(bottomLine, firstText, out suitable);
                if (suitable)
                {
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("Text don't on cross");
                    }
                    remainMarkList.Add(xat);
                    continue;
                }
                // The target is the top cross's bottom_* list that matches loc.
                if (loc == "L")
                {
                    textLst = topCross.bottom_left_texts;
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("Text on cross location == L");
                    }
                }
                else if (loc == "M")
                {
                    textLst = topCross.bottom_center_texts;
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("Text on cross location == M");
                    }
                }
                else if (loc == "R")
                {
                    textLst = topCross.bottom_right_texts;
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("Text on cross location == R");
                    }
                }
                //每次增加文本的时候先判断一下该文本组的文本哪个已存在
                bool sameTypeText = false;
                // The same ID list is reused for both the top-cross check and the bottom-cross
                // check below.
                List<string> allTextStrLst = new List<string>();
                List<XZText> curTextLst = xat.TextList;
                foreach (XZText subText in curTextLst)
                {
                    var fo = Fabric.geometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                    allTextStrLst.Add(((XZGeometryEnity)fo).Geometry_ID);
                }
                foreach (XZText subText in textLst)
                {
                    var fo = Fabric.geometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                    if (allTextStrLst.Contains(((XZGeometryEnity)fo).Geometry_ID))
                    {
                        sameTypeText = true;
                        break;
                    }
                }
                if (!sameTypeText)
                {
                    textLst.AddRange(curTextLst);
                    addTextGroupList.Add(xat);
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ topCrosshHasSameTypeText = false and Set commonMark handle = " + cm.SemanticsObj.handle + " to cross handle = " + topCross.handle + ", set the location = " + loc);
                    }
                    if (Fabric.DebugStatus && (Fabric.functionSetBookTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult))
                    {
                        debugMarkToBooKCrossDic.Add(xat, topCross);
                    }
                    if (Fabric.DebugStatusText)
                    {
                        this.hasSearchedTextGroupList.Add(xat);
                    }
                }
                else
                {
                    // The top cross already holds text from these entities at loc, so the same loc
                    // on the bottom neighbour's top side is checked next.
                    objDist = cm.toBottomObjectDist.First();
                    XZAppObject xaBottomObj = objDist.Key;
                    XZ_BeamCross bottomCross = (XZ_BeamCross)xaBottomObj; 
                    List<XZText> bottomCrossTextLst = null;
                    if (loc == "L")
                    {
                        bottomCrossTextLst = bottomCross.top_left_texts;
                    }
                    else if (loc == "M")
                    {
                        bottomCrossTextLst = bottomCross.top_center_texts;
                    }
                    else if (loc == "R")
                    {
                        bottomCrossTextLst = bottomCross.top_right_texts;
                    }
                    bool findSameType = false;
                    // The check against the same entity IDs is repeated for the bottom cross's
                    // list.
                    foreach (XZText subText in bottomCrossTextLst)
                    {
                        var fo = Fabric.geometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                        if (allTextStrLst.Contains(((XZGeometryEnity)fo).Geometry_ID))
                        {
                            findSameType = true;
                            break;
                        }
                    }
                    // The bottom cross has no overlap, so the mark is attached there and recorded
                    // as placed.
                    if (!findSameType)
                    {
                        bottomCrossTextLst.AddRange(curTextLst);
                        addTextGroupList.Add(xat);
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ bottomCrossHasSameTypeText = false and Set commonMark handle = " + cm.SemanticsObj.handle + " to cross handle = " + bottomCross.handle + ", set the location = " + loc);
                        }
                        if (Fabric.DebugStatus && (Fabric.functionSetBookTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult))
                        {
                            debugMarkToBooKCrossDic.Add(xat, bottomCross);
                        }
                        if (Fabric.DebugStatusText)
                        {
                            this.hasSearchedTextGroupList.Add(xat);
                        }
                    }
                    else
                    {
                        // Both crosses already hold text from the same entities, so the mark is
                        // parked and not placed.
                        remainMarkList.Add(xat);
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("××××××× Set the mark to remainMarkList");
                        }
                    }
                }
            }
            // Removes marks placed in passes two and three. What remains includes marks pass two
            // skipped for a missing side or a negative distance, plus marks parked along the way.
            otherCommonMarkList = otherCommonMarkList.Except(addTextGroupList).ToList();
            // Pass four: only marks with exactly one top and one bottom neighbour and at least one
            // negative distance are placed. Marks whose distances are both non-negative fall
            // through without being placed or parked.
            foreach (XZAppTextGroup xat in otherCommonMarkList)
            {
                bool RefLine = false;
                if (Fabric.DebugStatus && Fabric.functionSetBookTextMarkToBeamOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionSetBookTextMarkToBeamCheckPoint.x, Fabric.functionSetBookTextMarkToBeamCheckPoint.y, xat.SemanticsObj.Points, 10))
                {
                    ApplicationLogHelper.Info("****************************Check commonMark handle = " + xat.SemanticsObj.handle + " has one beam");
                    RefLine = true;
                }
                XZAppCommonMark cm = (XZAppCommonMark)xat;
                // Any other neighbour count, such as a one-sided mark parked in pass one, ends up
                // in remainMarkList.
                if(cm.toTopObjectDist.Count != 1 || cm.toBottomObjectDist.Count != 1)
                {
                    remainMarkList.Add(xat);
                    if (RefLine)
                    {
                        ApplicationLogHelper.Info("××××××× Set the mark to remainMarkList");
                    }
                    continue;
                }
                KeyValuePair<XZAppObject, double> objDist = cm.toTopObjectDist.First();
                double curTopDist = objDist.Value;
                objDist = cm.toBottomObjectDist.First();
                double curBottomDist = objDist.Value; 
                if (curTopDist < 0 || curBottomDist < 0)
                {
                    // Only magnitudes are compared, and ties go to the top cross. Top -4, bottom 6
                    // gives 4 <= 6, so the top cross and its top edge are used; top 7, bottom -2
                    // selects the bottom cross and its bottom edge.
                    curTopDist = Math.Abs(curTopDist);
                    curBottomDist = Math.Abs(curBottomDist);
                    bool firstCheckTop = false;
                    XZAppObject pairObj = null;
                    XZ_BeamCross curCross = null;
                    XZLine line = null;
                    if (curTopDist <= curBottomDist)
                    {
                        firstCheckTop = true;
                        objDist = cm.toTopObjectDist.First();
                        pairObj = objDist.Key;
                        curCross = (XZ_BeamCross)pairObj;
                        line = new XZLine(curCross.TopMinPoint, curCross.TopMaxPoint);
                    }
                    else
                    {
                        objDist = cm.toBottomObjectDist.First();
                        pairObj = objDist.Key;
                        curCross = (XZ_BeamCross)pairObj;
                        line = new XZLine(curCross.BottomMinPoint, curCross.BottomMaxPoint);
                    }
                    bool suitable = false;
                    List<XZText> textLst = null;
                    // Slot selection works as in pass two: firstText decides loc, and a suitable
                    // result parks the mark.
                    XZText firstText = xat.TextList.First();
                    string loc = this.SetTextLMRAttNewXZ(line, firstText, out suitable);
                    if (suitable)
                    {
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("Text don't on cross");
                        }
                        remainMarkList.Add(xat);
                        continue;
                    }
                    // With the top cross chosen, the texts target its bottom_* list; otherwise
                    // they target the bottom cross's top_* list.
                    if (loc == "L")
                    {
                        if (firstCheckTop)
                        {
                            textLst = curCross.bottom_left_texts;
                            if (RefLine)
                            {
                                ApplicationLogHelper.Info("Text on cross bottom location == L");
                            }
                        }
                        else
                        {
                            textLst = curCross.top_left_texts;
                            if (RefLine)
                            {
                                ApplicationLogHelper.Info("Text on cross top location == L");
                            }
                        }
                    }
                    else if (loc == "M")
                    {
                        if (firstCheckTop)
                        {
                            textLst = curCross.bottom_center_texts;
                            if (RefLine)
                            {
                                ApplicationLogHelper.Info("Text on cross bottom location == M");
                            }
                        }
                        else
                        {
                            textLst = curCross.top_center_texts;
                            if (RefLine)
                            {
                                ApplicationLogHelper.Info("Text on cross top location == M");
                            }
                        }
                    }
                    else if (loc == "R")
                    {
                        if (firstCheckTop)
                        {
                            textLst = curCross.bottom_right_texts;
                            if (RefLine)
                            {
                                ApplicationLogHelper.Info("Text on cross bottom location == R");
                            }
                        }
                        else
                        {
                            textLst = curCross.top_right_texts;
                            if (RefLine)
                            {
                                ApplicationLogHelper.Info("Text on cross top location == R");
                            }
                        }
                    }
                    //每次增加文本的时候先判断一下该文本组的文本哪个已存在
                    bool hasSameTypeText = false;
                    // Owning-entity IDs are gathered as in passes two and three, and the chosen
                    // list is scanned for a match.
                    List<string> pairObjFirstTextIdStrLst = new List<string>();
                    List<XZText> curTextLst = xat.TextList;
                    foreach (XZText subText in curTextLst)
                    {
                        var fo = Fabric.geometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                        pairObjFirstTextIdStrLst.Add(((XZGeometryEnity)fo).Geometry_ID);
                    }
                    foreach (XZText subText in textLst)
                    {
                        var fo = Fabric.geometryLayerAllObjectList.Find(a => ((XZGeometryEnity)a).SubObjectList.Contains(subText));
                        if (pairObjFirstTextIdStrLst.Contains(((XZGeometryEnity)fo).Geometry_ID))
                        {
                            hasSameTypeText = true;
                            break;
                        }
                    }
                    if (!hasSameTypeText)
                    {
                        // This branch attaches the mark to the chosen cross but, unlike the other
                        // branches, does not add it to addTextGroupList.
                        textLst.AddRange(curTextLst);
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ hasSameTypeText = false and Set commonMark handle = " + cm.SemanticsObj.handle + " to cross handle = " + curCross.handle + ", set the location = " + loc);
                        }
                        if (Fabric.DebugStatus && (Fabric.functionSetBookTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult))
                        {
                            debugMarkToBooKCrossDic.Add(xat, curCross);
                        }
                        if (Fabric.DebugStatusText)
                        {
                            this.hasSearchedTextGroupList.Add(xat);
                        }
                    }
                    else
                    {
                        // Overlap: the texts go to the other neighbour's facing list at the same
                        // loc, without a duplicate check.
                        XZ_BeamCross anotherCross = null;
                        if (firstCheckTop)
                        {
                            objDist = cm.toBottomObjectDist.First();
                            XZAppObject otherObj = objDist.Key;
                            anotherCross = (XZ_BeamCross)otherObj;
                            if (loc == "L")
                            {
                                anotherCross.top_left_texts.AddRange(curTextLst);
                            }
                            else if (loc == "M")
                            {
                                anotherCross.top_center_texts.AddRange(curTextLst);
                            }
                            else if (loc == "R")
                            {
                                anotherCross.top_right_texts.AddRange(curTextLst);
                            }
                            addTextGroupList.Add(xat);
                        }
                        else
                        {
                            objDist = cm.toTopObjectDist.First();
                            XZAppObject otherObj = objDist.Key;
                            anotherCross = (XZ_BeamCross)otherObj;
                            if (loc == "L")
                            {
                                anotherCross.bottom_left_texts.AddRange(curTextLst);
                            }
                            else if (loc == "M")
                            {
                                anotherCross.bottom_center_texts.AddRange(curTextLst);
                            }
                            else if (loc == "R")
                            {
                                anotherCross.bottom_right_texts.AddRange(curTextLst);
                            }
                            addTextGroupList.Add(xat);
                        }
                        if (RefLine)
                        {
                            ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ hasSameTypeText = true and Set commonMark handle = " + cm.SemanticsObj.handle + " to anotherCross handle = " + anotherCross.handle + ", set the location = " + loc);
                        }
                        if (Fabric.DebugStatus && (Fabric.functionSetBookTextMarkToBeamOpenDebug || Fabric.DebugSaveFileResult))
                        {
                            // In this fallback the debug map records anotherCross, the cross that
                            // actually received the texts.
                            debugMarkToBooKCrossDic.Add(xat, anotherCross);
                        }
                        if (Fabric.DebugStatusText)
                        {
                            this.hasSearchedTextGroupList.Add(xat);
                        }
                    }
                }
            }
            // Debug output for this function. All elements are greyed out, then the drawing shows
            // each cross's top edge labelled with its handle (colour index 2), pillar and wall
            // lines (index 5), and each placed mark's outline with a link from its centroid to its
            // cross (index 7). The result is saved as a DWG file.
            if (Fabric.DebugStatus && Fabric.functionSetBookTextMarkToBeamOpenDebug)
            {
                // 画底图
                ConSet.DebugMakeAllElementColorGray();
                foreach (XZ_BeamCross xc in this.allCrossList)
                {
                    Fabric.axMxDrawX1.DrawCADColorIndex = 2;
                    ConSet.DrawLineDebug(xc.TopMinPoint, xc.TopMaxPoint, null, (xc).handle);
                }
                foreach (XZAppPillar xp in pillarList)
                {
                    foreach (XZObject xo in xp.LineList)
                    {
                        Fabric.axMxDrawX1.DrawCADColorIndex = 5;
                        ConSet.DrawLineDebug(xo.MinPoint, xo.MaxPoint);
                    }
                }
                foreach (XZAppWall xw in this.wallList)
                {
                    foreach (XZObject xo in xw.LineList)
                    {
                        Fabric.axMxDrawX1.DrawCADColorIndex = 5;
                        ConSet.DrawLineDebug(xo.MinPoint, xo.MaxPoint);
                    }
                }
                // Each entry of debugMarkToBooKCrossDic pairs a placed text group with the cross
                // chosen for it.
                foreach(var data in this.debugMarkToBooKCrossDic)
                {
                    Fabric.axMxDrawX1.DrawCADColorIndex = 7;
                    var textGroup = data.Key;
                    var bookCross = data.Value;
                    ConSet.DrawPLArea(textGroup.SemanticsObj.Points , true);
                    // Midpoint of the cross's top edge; for example, TopMinPoint (0,0) and
                    // TopMaxPoint (4,2) give (2,1).
                    XZPoint midPoint = new XZPoint((bookCross.TopMinPoint.x + bookCross.TopMaxPoint.x)/2,(bookCross.TopMinPoint.y + bookCross.TopMaxPoint.y )/2);
                   ConSet.DrawLineDebug(textGroup.SemanticsObj.Centroid, midPoint);
                   
                }
                Fabric.axMxDrawX1.SaveDwgFile("e:/计算书体系标注图.dwg");
            }
            // The exit log pairs with the entry log at the top of the method.
            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info("......................Leave SetBookTextMarkToBeam......................");
            }
        }
    }
}
