/*
 * Builds a vertical group of text entities around one starting text by walking its precomputed
 * relations first upward, then downward. Each text arrives as an XZGeometryEnity whose
 * SubObjectList holds the XZText followed by four XZLine edges, and whose Points hold four
 * corners; candidates come from Fabric.geometry_RelationDic and are tried nearest first. A
 * candidate joins only if it passes a chain of filters: height or layer, rotation, distance from
 * the last accepted edge, touching an accepted edge, center alignment, a dashed-line check and a
 * spacing rhythm check. Results are appended to the caller's textGroupList in this order: upward
 * hits reversed, then the starting text, then downward hits. A shared ID list plus the flagYU and
 * OLDdistance1 state link the two passes, so the downward pass sees what the upward pass left.
 */
using System;
using System.Collections.Generic;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.EngineModel;
using System.Linq.Expressions;
using System.Linq;
using GalriVia.Common.Relation;
using static GalriVia.Common.EnumRelation;
using Newtonsoft.Json;

namespace GalriVia.Service
{
    public partial class Build
    {
        #region 图形识别及关系类型
        /// <summary>
        /// 查找文字，里面包含了文字及引出线
        /// </summary>
        /// <param name="singleItem">文字实体信息</param>
        /// <param name="direction">搜索方向</param>
        /// <param name="distanceMultiple">搜索距离相对文字高度的倍数</param>
        /// <param name="isContainLeadLines">是否包含引出线</param>
        /// <param name="leadLines">引出线</param>
        /// <param name="foundTextGeometryList">已识别的文字</param>
        /// <param name="repeatTextList">重复的文字</param>
        /// <param name="textGroupList">返回存在文字与引出线关系的文字实体集合</param>
        /// <returns>是否是文字</returns>
        public static bool FindTextGroup(
            XZObject singleItem,
            XZ_TEXTSearchDirection direction,
            double distanceMultiple,
            bool isContainLeadLines,
            List<XZObject> leadLines,
            List<XZObject> foundTextGeometryList,
            ref List<string> repeatTextList,
            ref List<XZObject> textGroupList)
        {
            // The casts require SubObjectList to hold an XZText at index 0 and XZLine edges at
            // indexes 1 to 4; any other layout throws InvalidCastException. Edge two (index 2) and
            // edge four (index 4) are the edges the upward and downward passes chain from.
            XZGeometryEnity currentTextGeometry = (XZGeometryEnity)singleItem;
            XZText currentText = (XZText)currentTextGeometry.SubObjectList[0];
            XZLine currentRectangleLineOne = (XZLine)currentTextGeometry.SubObjectList[1];
            XZLine currentRectangleLineTwo = (XZLine)currentTextGeometry.SubObjectList[2];
            XZLine currentRectangleLineThree = (XZLine)currentTextGeometry.SubObjectList[3];
            XZLine currentRectangleLineFour = (XZLine)currentTextGeometry.SubObjectList[4];
            // The search limit scales with the starting text's height; e.g. height 300 and
            // distanceMultiple 1.5 give 450. The spacing rules below may shrink it, and it is
            // recomputed before the downward pass.
            double referenceDistance = currentText.Height;
            var distance = referenceDistance * distanceMultiple;
            // Geometry IDs already placed in the group, seeded with the starting text so it is
            // never added as its own neighbour. Both passes share it, so no text lands in both
            // halves of the group.
            List<string> handlerList = new List<string>();
            handlerList.Add(currentTextGeometry.Geometry_ID);

            // Edges a candidate may touch to count as adjacent: distenceLine collects edge two of
            // the start and of each upward hit, and distenceLine1 collects edge four for the
            // downward pass.
            List<XZLine> distenceLine = new List<XZLine>();
            List<XZLine> distenceLine1 = new List<XZLine>();

            if (Fabric.DebugStatus)
            {
                if (currentText.handle == "96A" || currentText.handle == "75916B" || currentText.handle == "EDF51" || currentText.handle == "B7AF3")
                {
                    currentText.handle.ToString();
                }
            }

            // Reads the precomputed relations of the starting text and keeps only those whose
            // REntity is a geometry entity; this needs an entry for singleItem in
            // Fabric.geometry_RelationDic.
            List<XZ_RelationEntity> allFoundRelations = Fabric.geometry_RelationDic[singleItem].Where(a =>
             a.REntity is XZGeometryEnity).ToList();
            // Narrows to relations whose other entity wraps a text, judged by the Type of its
            // first sub-object.
            allFoundRelations = allFoundRelations.Where(a =>
            ((XZGeometryEnity)a.REntity).SubObjectList[0].Type == XZ_ECadItem.Text).ToList();
            List<XZ_RelationEntity> upperList = new List<XZ_RelationEntity>();
            List<XZ_RelationEntity> lowerList = new List<XZ_RelationEntity>();

            if (direction == XZ_TEXTSearchDirection.Up || direction == XZ_TEXTSearchDirection.Both)
            {
                // Upward candidates are relations with Direction YU or UY, sorted by Distance
                // ascending so the nearest is tried first; when direction excludes Up this list
                // stays empty.
                upperList = allFoundRelations.Where(a => a.Direction == XZ_RelationDirection.YU || a.Direction == XZ_RelationDirection.UY).ToList();
                upperList = upperList.OrderBy(a => a.Distance).ToList();
            }
            if (direction == XZ_TEXTSearchDirection.Below || direction == XZ_TEXTSearchDirection.Both)
            {
                // Downward candidates are relations with Direction XI or IX, sorted the same way;
                // when direction excludes Below this list stays empty.
                lowerList = allFoundRelations.Where(a => a.Direction == XZ_RelationDirection.XI || a.Direction == XZ_RelationDirection.IX).ToList();
                lowerList = lowerList.OrderBy(a => a.Distance).ToList();
            }
            // OKTEXT turns false when the spacing rules end a pass. flagYU, once set, skips the
            // spacing rules for the rest of the call. OLDdistance1 holds the previous gap. Neither
            // flagYU nor OLDdistance1 is reset between passes, so the downward pass starts with
            // whatever the upward pass left.
            bool OKTEXT = true;
            bool flagYU = false;
            double OLDdistance1 = 0;
            distenceLine.Add(currentRectangleLineTwo);

            if (direction == XZ_TEXTSearchDirection.Up || direction == XZ_TEXTSearchDirection.Both)
            {
                // leftTextGeometryList collects accepted upward texts in the order found. lastLine
                // is the edge the next candidate's distance is measured from; it starts at edge
                // two of the starting text.
                List<XZObject> leftTextGeometryList = new List<XZObject>();
                XZLine lastLine = new XZLine();
                lastLine = currentRectangleLineTwo;
                //向上搜索文本
                for (int i = 0; i < upperList.Count; i++)
                {
                    // Every variable built here, including the current-prefixed corners, describes
                    // the candidate, not the starting text; Points[0] to Points[3] are read as
                    // left-up, left-down, right-up and right-down.
                    XZGeometryEnity nearbyTextGeometry = (XZGeometryEnity)upperList[i].REntity;
                    XZText nearbyText = (XZText)nearbyTextGeometry.SubObjectList[0];
                    XZLine nearbyRectangleLineOne = (XZLine)nearbyTextGeometry.SubObjectList[1];
                    XZLine nearbyRectangleLineTwo = (XZLine)nearbyTextGeometry.SubObjectList[2];
                    XZLine nearbyRectangleLineThree = (XZLine)nearbyTextGeometry.SubObjectList[3];
                    XZLine nearbyRectangleLineFour = (XZLine)nearbyTextGeometry.SubObjectList[4];
                    var currentLeftUpTextRectanglePoint = nearbyTextGeometry.Points[0];
                    var currentLeftDownTextRectanglePoint = nearbyTextGeometry.Points[1];
                    var currentRightUpTextRectanglePoint = nearbyTextGeometry.Points[2];
                    var currentRightDownTextRectanglePoint = nearbyTextGeometry.Points[3];
                    //计算检索出的文本到上一个文本的底线距离
                    double distance1 = ConSet.GetCXDistLine(currentLeftUpTextRectanglePoint.x, currentLeftUpTextRectanglePoint.y,
                        lastLine.StartPoint.x, lastLine.StartPoint.y, lastLine.EndPoint.x, lastLine.EndPoint.y);
                    //判断文本高度
                    double referenceDistance1 = nearbyText.Height;
                    var fileString1 = nearbyText.TextString;
                    // A candidate must have a height within 100 of the starting text's height, or
                    // share its layer. Example: heights 300 and 350 pass on height alone, while
                    // 300 and 450 pass only with a shared layer.
                    if ((Math.Abs(nearbyText.Height - currentText.Height) < 100) || currentText.Layer.Equals(nearbyText.Layer))
                    {
                        // Rotation difference after both angles go through
                        // ConSet.TransferAngleToPositive. The second test admits differences near
                        // a full turn, so angles on either side of zero still match within π/10
                        // (18 degrees).
                        double thetaDistrence1 = Math.Abs(ConSet.TransferAngleToPositive(currentText.Rotation) - ConSet.TransferAngleToPositive(nearbyText.Rotation));
                        if (thetaDistrence1 <= Math.PI / 10 || Math.Abs(thetaDistrence1 - Math.PI * 2) <= Math.PI / 10)
                        {
                            // distance1 runs from the candidate's Points[0] to lastLine, so each
                            // candidate is measured against the most recently accepted upward
                            // edge, not against the starting text.
                            if (distance1 <= distance)
                            {
                                // A candidate counts as adjacent if either of its diagonal corners
                                // (Points[0] or Points[3]) passes IsFootPointInLineXZ against an
                                // accepted edge. It also counts if either end of that edge passes
                                // against the candidate's Points[0]–Points[3] diagonal. All tests
                                // use tolerance 1e-3, and the first match ends the scan.
                                bool isAdjacent = false;
                                foreach (XZLine tline in distenceLine)
                                {
                                    if (ConSet.IsFootPointInLineXZ(currentLeftUpTextRectanglePoint, tline.StartPoint, tline.EndPoint, 1e-3) ||
                                    ConSet.IsFootPointInLineXZ(currentRightDownTextRectanglePoint, tline.StartPoint, tline.EndPoint, 1e-3))
                                    {
                                        isAdjacent = true;
                                        break;
                                    }

                                    else if (ConSet.IsFootPointInLineXZ(tline.StartPoint, currentLeftUpTextRectanglePoint, currentRightDownTextRectanglePoint, 1e-3) ||
                                    ConSet.IsFootPointInLineXZ(tline.EndPoint, currentLeftUpTextRectanglePoint, currentRightDownTextRectanglePoint, 1e-3))
                                    {
                                        isAdjacent = true;
                                        break;
                                    }
                                }
                                if (isAdjacent)
                                {

                                    // Setting flagTXT to true rejects this candidate. nowGeometry
                                    // is the text the candidate would stack onto: the starting
                                    // text until the first upward hit, then the last accepted one.
                                    bool flagTXT = false;
                                    XZGeometryEnity nowGeometry = new XZGeometryEnity();
                                    if (leftTextGeometryList.Count == 0)
                                    {
                                        nowGeometry = (XZGeometryEnity)singleItem;
                                    }
                                    else
                                    {
                                        // Taking the last element keeps each comparison local to
                                        // the most recently accepted text rather than the starting
                                        // text.
                                        nowGeometry = (XZGeometryEnity)leftTextGeometryList[leftTextGeometryList.Count - 1];
                                    }
                                    var NowLeftUpTextRectanglePoint = nowGeometry.Points[0];
                                    var NowLeftDownTextRectanglePoint = nowGeometry.Points[1];
                                    var NowRightUpTextRectanglePoint = nowGeometry.Points[2];
                                    var NowRightDownTextRectanglePoint = nowGeometry.Points[3];

                                    // 中点
                                    var leftMidLineStartPoint = new XZPoint((NowLeftUpTextRectanglePoint.x + NowLeftDownTextRectanglePoint.x) / 2, (NowLeftUpTextRectanglePoint.y + NowLeftDownTextRectanglePoint.y) / 2);
                                    var leftMidLineEndPoint = new XZPoint((currentLeftUpTextRectanglePoint.x + currentLeftDownTextRectanglePoint.x) / 2, (currentLeftUpTextRectanglePoint.y + currentLeftDownTextRectanglePoint.y) / 2);
                                    var rightMidLineStartPoint = new XZPoint((NowRightUpTextRectanglePoint.x + NowRightDownTextRectanglePoint.x) / 2, (NowRightUpTextRectanglePoint.y + NowRightDownTextRectanglePoint.y) / 2);
                                    var rightMidLineEndPoint = new XZPoint((currentRightUpTextRectanglePoint.x + currentRightDownTextRectanglePoint.x) / 2, (currentRightUpTextRectanglePoint.y + currentRightDownTextRectanglePoint.y) / 2);


                                    // Averaging the two side midpoints gives the center of each
                                    // quadrilateral. Example: corners (0,10), (0,0), (100,10),
                                    // (100,0) give side midpoints (0,5) and (100,5) and center
                                    // (50,5). lastCenterPoint belongs to nowGeometry,
                                    // nearbyCenterPoint to the candidate.
                                    var lastCenterPoint = new XZPoint((leftMidLineStartPoint.x + rightMidLineStartPoint.x) / 2, (leftMidLineStartPoint.y + rightMidLineStartPoint.y) / 2);
                                    var nearbyCenterPoint = new XZPoint((leftMidLineEndPoint.x + rightMidLineEndPoint.x) / 2, (leftMidLineEndPoint.y + rightMidLineEndPoint.y) / 2);

                                    // Alignment test: the candidate's center is checked against
                                    // nowGeometry's Points[1]–Points[2] diagonal, or nowGeometry's
                                    // center against the candidate's matching diagonal. Failing
                                    // both drops this candidate but the loop continues with the
                                    // next one.
                                    if (ConSet.IsFootPointInLineXZ(nearbyCenterPoint, NowLeftDownTextRectanglePoint, NowRightUpTextRectanglePoint, 1e-3) || ConSet.IsFootPointInLineXZ(lastCenterPoint, currentLeftDownTextRectanglePoint, currentRightUpTextRectanglePoint, 1e-3))
                                    {
                                        //判断四个角的连接情况
                                        int NowLeftUpTextRectangleLinkCount = 0;
                                        // Counts of qualifying non-solid lines for each corner
                                        // check; two or more at any one check rejects the
                                        // candidate.
                                        int NowLeftDownTextRectangleLinkCount = 0;
                                        int nearbyLeftUpTextRectangleLinkCount = 0;

                                        // Gathers every entity the candidate has an
                                        // Intersection_XZWithLine relation with, then, in a second
                                        // loop, the sub-objects of each. The cast in that second
                                        // loop throws if the other entity is not an
                                        // XZGeometryEnity.
                                        List<XZObject> nearbyCenterIntersectionEntityList = new List<XZObject>();
                                        // Only the candidate's own intersection relations are
                                        // read, so lines touching nowGeometry alone play no part.
                                        var intersectionRelationEntityList = Fabric.geometry_RelationDic[(XZObject)nearbyTextGeometry].ToList().Where(a => a.Direction == XZ_RelationDirection.Intersection_XZWithLine).ToList();
                                        foreach (var intersectionRelation in intersectionRelationEntityList.ToList())
                                        {
                                            var intersectionEntity = intersectionRelation.GetAnotherREntity(nearbyTextGeometry);
                                            nearbyCenterIntersectionEntityList.Add(intersectionEntity);
                                        }

                                        foreach (var intersectionRelation in intersectionRelationEntityList.ToList())
                                        {
                                            var currentGeometryChildFoundItems = ConSet.GetSubObjectItemList((XZGeometryEnity)intersectionRelation.GetAnotherREntity(nearbyTextGeometry));
                                            nearbyCenterIntersectionEntityList.AddRange(currentGeometryChildFoundItems);
                                        }

                                        // The filters below capture intersectionPoint. The first
                                        // clause of each lambda assigns it for the current child,
                                        // and because || short-circuits, the later clauses run
                                        // only after that assignment and test the same point.
                                        XZPoint intersectionPoint = new XZPoint();

                                        // Entities whose intersection with the candidate's edge
                                        // two lands on its edge three, on its Points[0]–Points[1]
                                        // side, or between its center and either end of edge two.
                                        List<XZObject> intersectionLeftUpLines = nearbyCenterIntersectionEntityList.Where(child =>
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint = ConSet.GetIntersectionPoint_XZ(child, nearbyRectangleLineTwo), nearbyRectangleLineThree.StartPoint, nearbyRectangleLineThree.EndPoint, 1e-3)) ||
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint, currentLeftUpTextRectanglePoint, currentLeftDownTextRectanglePoint, 1e-3)) ||
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, nearbyRectangleLineTwo.StartPoint, 1e-3)) ||
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, nearbyRectangleLineTwo.EndPoint, 1e-3))).ToList();


                                        // Same test built on the candidate's edge four instead of
                                        // edge two.
                                        List<XZObject> intersectionLeftDownLines = nearbyCenterIntersectionEntityList.Where(child =>
                                         (ConSet.IsFootPointInLineXZ(intersectionPoint = ConSet.GetIntersectionPoint_XZ(child, nearbyRectangleLineFour), nearbyRectangleLineThree.StartPoint, nearbyRectangleLineThree.EndPoint, 1e-3)) ||
                                         (ConSet.IsFootPointInLineXZ(intersectionPoint, currentLeftUpTextRectanglePoint, currentLeftDownTextRectanglePoint, 1e-3)) ||
                                         (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, nearbyRectangleLineFour.StartPoint, 1e-3)) ||
                                         (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, nearbyRectangleLineFour.EndPoint, 1e-3))).ToList();


                                        // Same idea against the starting text's edge two, with
                                        // extra clauses for the candidate's Points[2]–Points[0]
                                        // and Points[2]–Points[3] sides. currentRectangleLineTwo
                                        // stays the starting text's edge even after later hits are
                                        // accepted.
                                        List<XZObject> intersectionRightUpLines = nearbyCenterIntersectionEntityList.Where(child =>
                                         (ConSet.IsFootPointInLineXZ(intersectionPoint = ConSet.GetIntersectionPoint_XZ(child, currentRectangleLineTwo), nearbyRectangleLineThree.StartPoint, nearbyRectangleLineThree.EndPoint, 1e-3)) ||
                                            (ConSet.IsFootPointInLineXZ(intersectionPoint, currentLeftUpTextRectanglePoint, currentLeftDownTextRectanglePoint, 1e-3)) ||
                                            (ConSet.IsFootPointInLineXZ(intersectionPoint, currentRightUpTextRectanglePoint, currentLeftUpTextRectanglePoint, 1e-3)) ||
                                            (ConSet.IsFootPointInLineXZ(intersectionPoint, currentRightUpTextRectanglePoint, currentRightDownTextRectanglePoint, 1e-3)) ||
                                            (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, currentRectangleLineTwo.StartPoint, 1e-3)) ||
                                            (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, currentRectangleLineTwo.EndPoint, 1e-3))).ToList();

                                        // A check runs only with at least two gathered entities.
                                        // Of those, only non-solid entities of Type Line count,
                                        // and only when their angle to nowGeometry's
                                        // Points[1]–Points[2] diagonal, taken modulo 3.14, is
                                        // within 0.1 of 0 or of π. Example: tt = 3.13 gives 3.13,
                                        // which is about 0.012 from π, so it counts.
                                        if (intersectionLeftUpLines.Count >= 2)
                                        {
                                            foreach (var intersectionLeftUpLine in intersectionLeftUpLines)
                                            {
                                                if (intersectionLeftUpLine.Type == XZ_ECadItem.Line && !intersectionLeftUpLine.IsSolidLine)
                                                {
                                                    XZLine intersectionLeftUpLineSP = (XZLine)intersectionLeftUpLine;
                                                    // tt comes from ConSet.TwoLineAngleXZ for the line
                                                    // and the diagonal; the modulo folds values past
                                                    // 3.14 back toward zero before comparing.
                                                    double tt = ConSet.TwoLineAngleXZ(intersectionLeftUpLineSP.StartPoint, intersectionLeftUpLineSP.EndPoint, NowLeftDownTextRectanglePoint, NowRightUpTextRectanglePoint);
                                                    if (Math.Abs(tt) % 3.14 < 0.1 || (Math.Abs(Math.Abs(tt) % 3.14 - Math.PI) < 0.1))
                                                    {
                                                        NowLeftUpTextRectangleLinkCount++;
                                                    }
                                                }
                                            }
                                            // Two qualifying lines are needed; a single one never
                                            // rejects.
                                            if (NowLeftUpTextRectangleLinkCount >= 2)
                                            {
                                                flagTXT = true;
                                            }
                                        }
                                        // Runs only if the first check did not already reject,
                                        // using the edge-four list and the same diagonal.
                                        if (!flagTXT && intersectionLeftDownLines.Count >= 2)
                                        {
                                            foreach (var intersectionLeftDownLine in intersectionLeftDownLines)
                                            {
                                                if (intersectionLeftDownLine.Type == XZ_ECadItem.Line && !intersectionLeftDownLine.IsSolidLine)
                                                {
                                                    XZLine intersectionLeftUpLineSP = (XZLine)intersectionLeftDownLine;
                                                    double tt = ConSet.TwoLineAngleXZ(intersectionLeftUpLineSP.StartPoint, intersectionLeftUpLineSP.EndPoint, NowLeftDownTextRectanglePoint, NowRightUpTextRectanglePoint);
                                                    if (Math.Abs(tt) % 3.14 < 0.1 || (Math.Abs(Math.Abs(tt) % 3.14 - Math.PI) < 0.1))
                                                    {
                                                        NowLeftDownTextRectangleLinkCount++;
                                                    }
                                                }
                                            }
                                            if (NowLeftDownTextRectangleLinkCount >= 2)
                                            {
                                                flagTXT = true;
                                            }
                                        }

                                        // The third check uses nowGeometry's other diagonal,
                                        // Points[0]–Points[3], with the list built on the starting
                                        // text's edge two.
                                        if (!flagTXT && intersectionRightUpLines.Count >= 2)
                                        {
                                            foreach (var intersectionRightUpLine in intersectionRightUpLines)
                                            {
                                                if (intersectionRightUpLine.Type == XZ_ECadItem.Line && !intersectionRightUpLine.IsSolidLine)
                                                {
                                                    XZLine intersectionRightUpLineSP = (XZLine)intersectionRightUpLine;
                                                    double tt = ConSet.TwoLineAngleXZ(intersectionRightUpLineSP.StartPoint, intersectionRightUpLineSP.EndPoint, NowLeftUpTextRectanglePoint, NowRightDownTextRectanglePoint);
                                                    if (Math.Abs(tt) % 3.14 < 0.1 || (Math.Abs(Math.Abs(tt) % 3.14 - Math.PI) < 0.1))
                                                    {
                                                        nearbyLeftUpTextRectangleLinkCount++;
                                                    }
                                                }
                                            }
                                            if (nearbyLeftUpTextRectangleLinkCount >= 2)
                                            {
                                                flagTXT = true;
                                            }
                                        }
                                        // Spacing rules, skipped entirely once flagYU is set.
                                        // OLDdistance is the gap from nowGeometry's Points[1] to
                                        // the candidate's edge four.
                                        if (!flagTXT)
                                        {
                                            if (!flagYU)
                                            {
                                                double OLDdistance = ConSet.GetCXDistLine(
                                                 NowLeftDownTextRectanglePoint.x, NowLeftDownTextRectanglePoint.y,
                                                 nearbyRectangleLineFour.StartPoint.x, nearbyRectangleLineFour.StartPoint.y, nearbyRectangleLineFour.EndPoint.x, nearbyRectangleLineFour.EndPoint.y);

                                                // A zero gap is handled in two ways. If the caller's
                                                // textGroupList held exactly one item and no upward
                                                // text is accepted yet, it sets flagYU and tightens
                                                // the limit to half the candidate's height.
                                                // Otherwise, a zero gap after a previous gap above
                                                // half that height ends the pass.
                                                if (OLDdistance == 0)
                                                {
                                                    if (textGroupList.Count == 1 && leftTextGeometryList.Count == 0)
                                                    {
                                                        flagYU = true;
                                                        distance = referenceDistance1 / 2;
                                                    }
                                                    else if (OLDdistance1 > (referenceDistance1 / 2))
                                                    {
                                                        // Ending a pass also drops the last accepted upward
                                                        // text, so the text accepted just before the stop is
                                                        // discarded along with the candidate.
                                                        OKTEXT = false;
                                                        if (leftTextGeometryList.Count > 0)
                                                        {
                                                            leftTextGeometryList.Remove(leftTextGeometryList[leftTextGeometryList.Count - 1]);
                                                        }
                                                    }
                                                }
                                                else if (OLDdistance1 > (OLDdistance * 2) && OLDdistance > (referenceDistance1 / 2))
                                                {
                                                    // A previous gap more than twice the current one,
                                                    // with the current gap above half the candidate's
                                                    // height, also ends the pass. Example: height 300
                                                    // and previous gap 400, then gap 180; 400 > 360 and
                                                    // 180 > 150, so the search stops and the last hit is
                                                    // dropped.
                                                    OKTEXT = false;
                                                    if (leftTextGeometryList.Count > 0)
                                                    {
                                                        leftTextGeometryList.Remove(leftTextGeometryList[leftTextGeometryList.Count - 1]);
                                                    }
                                                }
                                                else if (OLDdistance < distance && OLDdistance > (referenceDistance1 / 2))
                                                {
                                                    // A gap below the current limit but above half the
                                                    // candidate's height becomes the new limit. Example:
                                                    // height 300, limit 450 and gap 400; later
                                                    // candidates must then lie within 400.
                                                    distance = OLDdistance;
                                                }
                                                // Stored for the next candidate's comparison even
                                                // when no branch above changed anything.
                                                OLDdistance1 = OLDdistance;
                                            }

                                            // break leaves the loop, so no further upward
                                            // candidates are tried once the spacing rules stop the
                                            // pass.
                                            if (!OKTEXT)
                                            {
                                                break;
                                            }

                                            // An accepted candidate extends the chain: its edge
                                            // two joins the adjacency edges and becomes lastLine
                                            // for the next distance check. A candidate whose ID is
                                            // already in handlerList is skipped without effect.
                                            if (!handlerList.Contains(nearbyTextGeometry.Geometry_ID))
                                            {
                                                handlerList.Add(nearbyTextGeometry.Geometry_ID);
                                                leftTextGeometryList.Add(nearbyTextGeometry);
                                                distenceLine.Add(nearbyRectangleLineTwo);
                                                lastLine = nearbyRectangleLineTwo;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //检索到的文本实体进行反向
                leftTextGeometryList.Reverse();
                // After Reverse, the last accepted upward text comes first, so the upward hits
                // precede the starting text in textGroupList.
                textGroupList.AddRange(leftTextGeometryList);
            }
            //加上原始文本

            textGroupList.Add(singleItem);
            // The starting text is added whatever the direction. The limit and OKTEXT are reset
            // for the downward pass, and the Count == 1 test below counts the starting text
            // already in textGroupList.
            distance = referenceDistance * distanceMultiple;
            OKTEXT = true;
            distenceLine1.Add(currentRectangleLineFour);
            if (direction == XZ_TEXTSearchDirection.Below || direction == XZ_TEXTSearchDirection.Both)
            {
                // Mirrors the upward pass, chained through edge four. distance1 is measured from
                // the candidate's Points[1], adjacency uses distenceLine1, and accepted texts go
                // to rightTextGeometryList in the order found.
                List<XZObject> rightTextGeometryList = new List<XZObject>();
                distance = referenceDistance * distanceMultiple;
                XZLine lastLine = new XZLine();
                lastLine = currentRectangleLineFour;

                //向下搜索文本
                for (int i = 0; i < lowerList.Count; i++)
                {
                    // As above, the current-prefixed corners read from Points[0] to Points[3]
                    // describe the candidate.
                    XZGeometryEnity nearbyTextGeometry = (XZGeometryEnity)lowerList[i].REntity;
                    XZText nearbyText = (XZText)nearbyTextGeometry.SubObjectList[0];
                    XZLine nearbyRectangleLineOne = (XZLine)nearbyTextGeometry.SubObjectList[1];
                    XZLine nearbyRectangleLineTwo = (XZLine)nearbyTextGeometry.SubObjectList[2];
                    XZLine nearbyRectangleLineThree = (XZLine)nearbyTextGeometry.SubObjectList[3];
                    XZLine nearbyRectangleLineFour = (XZLine)nearbyTextGeometry.SubObjectList[4];
                    var currentLeftUpTextRectanglePoint = nearbyTextGeometry.Points[0];
                    var currentLeftDownTextRectanglePoint = nearbyTextGeometry.Points[1];
                    var currentRightUpTextRectanglePoint = nearbyTextGeometry.Points[2];
                    var currentRightDownTextRectanglePoint = nearbyTextGeometry.Points[3];
                    //计算检索出的矩形左下角点到上一个矩形边线的距离
                    double distance1 = ConSet.GetCXDistLine(currentLeftDownTextRectanglePoint.x, currentLeftDownTextRectanglePoint.y,
                        lastLine.StartPoint.x, lastLine.StartPoint.y, lastLine.EndPoint.x, lastLine.EndPoint.y);
                    //判断文本高度
                    double referenceDistance1 = nearbyText.Height;
                    var fileString1 = nearbyText.TextString;
                    // Same height-or-layer and rotation filters as the upward pass, still compared
                    // with the starting text rather than the last hit.
                    if ((Math.Abs(nearbyText.Height - currentText.Height) < 100) || currentText.Layer.Equals(nearbyText.Layer))
                    {
                        double thetaDistrence1 = Math.Abs(ConSet.TransferAngleToPositive(currentText.Rotation) - ConSet.TransferAngleToPositive(nearbyText.Rotation));
                        if (thetaDistrence1 <= Math.PI / 10 || Math.Abs(thetaDistrence1 - Math.PI * 2) <= Math.PI / 10)
                        {
                            if (distance1 <= distance)
                            {
                                bool isAdjacent = false;
                                // Downward adjacency uses the same four tests, against edge four
                                // of the start and of each downward hit.
                                foreach (XZLine tline in distenceLine1)
                                {
                                    if (ConSet.IsFootPointInLineXZ(currentLeftUpTextRectanglePoint, tline.StartPoint, tline.EndPoint, 1e-3) ||
                                    ConSet.IsFootPointInLineXZ(currentRightDownTextRectanglePoint, tline.StartPoint, tline.EndPoint, 1e-3))
                                    {
                                        isAdjacent = true;
                                        break;
                                    }

                                    else if (ConSet.IsFootPointInLineXZ(tline.StartPoint, currentLeftUpTextRectanglePoint, currentRightDownTextRectanglePoint, 1e-3) ||
                                    ConSet.IsFootPointInLineXZ(tline.EndPoint, currentLeftUpTextRectanglePoint, currentRightDownTextRectanglePoint, 1e-3))
                                    {
                                        isAdjacent = true;
                                        break;
                                    }
                                }
                                if (isAdjacent)
                                {

                                    bool flagTXT = false;
                                    // nowGeometry is the starting text until the first downward
                                    // hit, then the last accepted downward text.
                                    XZGeometryEnity nowGeometry = new XZGeometryEnity();
                                    if (rightTextGeometryList.Count == 0)
                                    {
                                        nowGeometry = (XZGeometryEnity)singleItem;
                                    }
                                    else
                                    {
                                        nowGeometry = (XZGeometryEnity)rightTextGeometryList[rightTextGeometryList.Count - 1];
                                    }
                                    var NowLeftUpTextRectanglePoint = nowGeometry.Points[0];
                                    var NowLeftDownTextRectanglePoint = nowGeometry.Points[1];
                                    var NowRightUpTextRectanglePoint = nowGeometry.Points[2];
                                    var NowRightDownTextRectanglePoint = nowGeometry.Points[3];


                                    // 中点
                                    var leftMidLineStartPoint = new XZPoint((NowLeftUpTextRectanglePoint.x + NowLeftDownTextRectanglePoint.x) / 2, (NowLeftUpTextRectanglePoint.y + NowLeftDownTextRectanglePoint.y) / 2);
                                    var leftMidLineEndPoint = new XZPoint((currentLeftUpTextRectanglePoint.x + currentLeftDownTextRectanglePoint.x) / 2, (currentLeftUpTextRectanglePoint.y + currentLeftDownTextRectanglePoint.y) / 2);
                                    var rightMidLineStartPoint = new XZPoint((NowRightUpTextRectanglePoint.x + NowRightDownTextRectanglePoint.x) / 2, (NowRightUpTextRectanglePoint.y + NowRightDownTextRectanglePoint.y) / 2);
                                    var rightMidLineEndPoint = new XZPoint((currentRightUpTextRectanglePoint.x + currentRightDownTextRectanglePoint.x) / 2, (currentRightUpTextRectanglePoint.y + currentRightDownTextRectanglePoint.y) / 2);



                                    var lastCenterPoint = new XZPoint((leftMidLineStartPoint.x + rightMidLineStartPoint.x) / 2, (leftMidLineStartPoint.y + rightMidLineStartPoint.y) / 2);
                                    var nearbyCenterPoint = new XZPoint((leftMidLineEndPoint.x + rightMidLineEndPoint.x) / 2, (leftMidLineEndPoint.y + rightMidLineEndPoint.y) / 2);

                                    // Same center alignment test as the upward pass, using the
                                    // same Points[1]–Points[2] diagonals.
                                    if (ConSet.IsFootPointInLineXZ(nearbyCenterPoint, NowLeftDownTextRectanglePoint, NowRightUpTextRectanglePoint, 1e-3) || ConSet.IsFootPointInLineXZ(lastCenterPoint, currentLeftDownTextRectanglePoint, currentRightUpTextRectanglePoint, 1e-3))
                                    {
                                        //判断四个角的连接情况
                                        int NowRightUpTextRectangleLinkCount = 0;
                                        int NowRightDownTextRectangleLinkCount = 0;

                                        List<XZObject> nearbyCenterIntersectionEntityList = new List<XZObject>();
                                        // Intersecting entities and their sub-objects are gathered
                                        // exactly as in the upward pass.
                                        var intersectionRelationEntityList = Fabric.geometry_RelationDic[(XZObject)nearbyTextGeometry].ToList().Where(a => a.Direction == XZ_RelationDirection.Intersection_XZWithLine).ToList();
                                        foreach (var intersectionRelation in intersectionRelationEntityList.ToList())
                                        {
                                            var intersectionEntity = intersectionRelation.GetAnotherREntity(nearbyTextGeometry);
                                            nearbyCenterIntersectionEntityList.Add(intersectionEntity);
                                        }

                                        foreach (var intersectionRelation in intersectionRelationEntityList.ToList())
                                        {
                                            var currentGeometryChildFoundItems = ConSet.GetSubObjectItemList((XZGeometryEnity)intersectionRelation.GetAnotherREntity(nearbyTextGeometry));
                                            nearbyCenterIntersectionEntityList.AddRange(currentGeometryChildFoundItems);
                                        }

                                        XZPoint intersectionPoint = new XZPoint();

                                        // The three filters repeat the upward ones unchanged,
                                        // including the one built on the starting text's edge two.
                                        List<XZObject> intersectionLeftUpLines = nearbyCenterIntersectionEntityList.Where(child =>
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint = ConSet.GetIntersectionPoint_XZ(child, nearbyRectangleLineTwo), nearbyRectangleLineThree.StartPoint, nearbyRectangleLineThree.EndPoint, 1e-3)) ||
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint, currentLeftUpTextRectanglePoint, currentLeftDownTextRectanglePoint, 1e-3)) ||
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, nearbyRectangleLineTwo.StartPoint, 1e-3)) ||
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, nearbyRectangleLineTwo.EndPoint, 1e-3))).ToList();


                                        List<XZObject> intersectionLeftDownLines = nearbyCenterIntersectionEntityList.Where(child =>
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint = ConSet.GetIntersectionPoint_XZ(child, nearbyRectangleLineFour), nearbyRectangleLineThree.StartPoint, nearbyRectangleLineThree.EndPoint, 1e-3)) ||
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint, currentLeftUpTextRectanglePoint, currentLeftDownTextRectanglePoint, 1e-3)) ||
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, nearbyRectangleLineFour.StartPoint, 1e-3)) ||
                                        (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, nearbyRectangleLineFour.EndPoint, 1e-3))).ToList();


                                        List<XZObject> intersectionRightUpLines = nearbyCenterIntersectionEntityList.Where(child =>
                                         (ConSet.IsFootPointInLineXZ(intersectionPoint = ConSet.GetIntersectionPoint_XZ(child, currentRectangleLineTwo), nearbyRectangleLineThree.StartPoint, nearbyRectangleLineThree.EndPoint, 1e-3)) ||
                                            (ConSet.IsFootPointInLineXZ(intersectionPoint, currentLeftUpTextRectanglePoint, currentLeftDownTextRectanglePoint, 1e-3)) ||
                                            (ConSet.IsFootPointInLineXZ(intersectionPoint, currentRightUpTextRectanglePoint, currentLeftUpTextRectanglePoint, 1e-3)) ||
                                            (ConSet.IsFootPointInLineXZ(intersectionPoint, currentRightUpTextRectanglePoint, currentRightDownTextRectanglePoint, 1e-3)) ||
                                            (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, currentRectangleLineTwo.StartPoint, 1e-3)) ||
                                            (ConSet.IsFootPointInLineXZ(intersectionPoint, nearbyCenterPoint, currentRectangleLineTwo.EndPoint, 1e-3))).ToList();


                                        // Downward, only the edge-two and edge-four lists are
                                        // checked, both against nowGeometry's Points[0]–Points[3]
                                        // diagonal. Both checks also need distance1 of at least
                                        // 200, so candidates closer than that are never rejected
                                        // here.
                                        if (intersectionLeftUpLines.Count >= 2 && distance1 >= 200)
                                        {
                                            foreach (var intersectionLeftUpLine in intersectionLeftUpLines)
                                            {
                                                if (intersectionLeftUpLine.Type == XZ_ECadItem.Line && !intersectionLeftUpLine.IsSolidLine)
                                                {
                                                    XZLine intersectionLeftUpLineSP = (XZLine)intersectionLeftUpLine;
                                                    double tt = ConSet.TwoLineAngleXZ(intersectionLeftUpLineSP.StartPoint, intersectionLeftUpLineSP.EndPoint, NowLeftUpTextRectanglePoint, NowRightDownTextRectanglePoint);
                                                    if (Math.Abs(tt) % 3.14 < 0.1 || (Math.Abs(Math.Abs(tt) % 3.14 - Math.PI) < 0.1))
                                                    {
                                                        NowRightUpTextRectangleLinkCount++;
                                                    }
                                                }
                                            }
                                            if (NowRightUpTextRectangleLinkCount >= 2)
                                            {
                                                flagTXT = true;
                                            }
                                        }
                                        // Runs only when the edge-two check did not reject and the
                                        // same 200 minimum on distance1 holds.
                                        if (!flagTXT && intersectionLeftDownLines.Count >= 2 && distance1 >= 200)
                                        {
                                            foreach (var intersectionLeftDownLine in intersectionLeftDownLines)
                                            {
                                                if (intersectionLeftDownLine.Type == XZ_ECadItem.Line && !intersectionLeftDownLine.IsSolidLine)
                                                {
                                                    XZLine intersectionLeftUpLineSP = (XZLine)intersectionLeftDownLine;
                                                    double tt = ConSet.TwoLineAngleXZ(intersectionLeftUpLineSP.StartPoint, intersectionLeftUpLineSP.EndPoint, NowLeftUpTextRectanglePoint, NowRightDownTextRectanglePoint);
                                                    if (Math.Abs(tt) % 3.14 < 0.1 || (Math.Abs(Math.Abs(tt) % 3.14 - Math.PI) < 0.1))
                                                    {
                                                        NowRightDownTextRectangleLinkCount++;
                                                    }
                                                }
                                            }
                                            if (NowRightDownTextRectangleLinkCount >= 2)
                                            {
                                                flagTXT = true;
                                            }
                                        }

                                        if (!flagTXT)
                                        {
                                            if (!flagYU)
                                            {
                                                // Downward, the gap runs from nowGeometry's
                                                // Points[0] to the candidate's edge two.
                                                double OLDdistance = ConSet.GetCXDistLine(
                                                NowLeftUpTextRectanglePoint.x, NowLeftUpTextRectanglePoint.y,
                                                nearbyRectangleLineTwo.StartPoint.x, nearbyRectangleLineTwo.StartPoint.y, nearbyRectangleLineTwo.EndPoint.x, nearbyRectangleLineTwo.EndPoint.y);

                                                if (OLDdistance == 0)
                                                {
                                                    // Because the starting text is already in
                                                    // textGroupList, Count == 1 holds here only when the
                                                    // caller passed an empty list and the upward pass
                                                    // added nothing.
                                                    if (textGroupList.Count == 1 && rightTextGeometryList.Count == 0)
                                                    {
                                                        flagYU = true;
                                                        // The limit becomes half the downward candidate's
                                                        // height, and the spacing rules stay off for the
                                                        // remaining candidates.
                                                        distance = referenceDistance1 / 2;
                                                    }
                                                    else if (OLDdistance1 > (referenceDistance1 / 2))
                                                    {
                                                        // As upward, stopping also drops the last accepted
                                                        // downward text.
                                                        OKTEXT = false;
                                                        if (rightTextGeometryList.Count > 0)
                                                        {
                                                            rightTextGeometryList.Remove(rightTextGeometryList[rightTextGeometryList.Count - 1]);
                                                        }
                                                    }
                                                }
                                                else if (OLDdistance1 > (OLDdistance * 2) && OLDdistance > (referenceDistance1 / 2))
                                                {
                                                    OKTEXT = false;
                                                    if (rightTextGeometryList.Count > 0)
                                                    {
                                                        rightTextGeometryList.Remove(rightTextGeometryList[rightTextGeometryList.Count - 1]);
                                                    }
                                                }
                                                else if (OLDdistance < distance && OLDdistance > (referenceDistance1 / 2))
                                                {
                                                    // Tightening the limit here affects only later
                                                    // downward candidates, since the upward pass has
                                                    // finished.
                                                    distance = OLDdistance;
                                                }
                                                OLDdistance1 = OLDdistance;
                                            }


                                            // The candidate that triggered the stop is never
                                            // added.
                                            if (!OKTEXT)
                                            {
                                                break;
                                            }
                                            // An accepted downward text contributes edge four to
                                            // the adjacency edges and to lastLine. handlerList
                                            // still holds the upward IDs, so a text reachable in
                                            // both directions stays in the upper half.
                                            if (!handlerList.Contains(nearbyTextGeometry.Geometry_ID))
                                            {
                                                handlerList.Add(nearbyTextGeometry.Geometry_ID);
                                                rightTextGeometryList.Add(nearbyTextGeometry);
                                                distenceLine1.Add(nearbyRectangleLineFour);
                                                lastLine = nearbyRectangleLineFour;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Downward hits are appended in the order found, after the starting text.
                textGroupList.AddRange(rightTextGeometryList);
            }
            // Every path returns true; the group itself is delivered through textGroupList.
            return true;
        }

        #endregion



    }



}
