/*
 * Finds the chain of lines attached to an annotation's text group and records it on the group and
 * in the caller's list. Candidates near the group's first text block come from
 * Fabric.geometry_RelationDic and pass a side search and an up-down search chosen by lineLocation.
 * Both searches append to one list, filtered by orientation, free ends, projection, distance,
 * layer or colour, and intersection. The shortest survivor starts a walk through
 * Fabric.element_RelationDic that adds one unvisited neighbour at a time. Lines with entries in
 * Fabric.extendLineToPointsList carry extended coordinates during the run, and afterwards only
 * chained lines keep them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;
using static GalriVia.Common.EnumRelation;
namespace GalriVia.Service
{
    public partial class Build
    {
        /// <summary>
        /// 从引出线标注中构造出引出线列表
        /// </summary>
        public static void GetMarkLineList(XZSemantic textSemanticsObject, XZ_ELineTextLocation lineLocation, List<XZObject> YXLineList)
        {
            //初始化参数
            bool openDebug = false;
            // Logging is switched on only when the global debug switches are set and the
            // configured check point lies inside the text group's outline, with a tolerance of 10.
            // Every openDebug block below only writes log lines and never changes the result.
            if (Fabric.DebugStatus && Fabric.functionGetMarkLineListOpenDebug && ConSet.IsPointInPolyLine(Fabric.functionGetMarkLineListCheckPoint.x, Fabric.functionGetMarkLineListCheckPoint.y, textSemanticsObject.Points, 10f))
            {
                ApplicationLogHelper.Info("***************Build textSemanticsObject handle = " + textSemanticsObject.handle);
                openDebug = true;
            }
            // With no rectangle edges there is nothing to measure distances against, so the method
            // returns without touching YXLineList or the text object. No line has been swapped to
            // extended coordinates yet, so nothing needs restoring.
            if (textSemanticsObject.TextGroupRecLineList.Count == 0)
            {
                if (openDebug)
                {
                    ApplicationLogHelper.Info("textSemanticsObject.TextGroupRecLineList.Count == 0");
                }
                return;
            }
            // The rectangle edges are read by position: index 0 is left, 1 up, 2 right and 3 down.
            // All distance and projection tests below depend on this order, so four entries are
            // expected whenever the list is not empty.
            XZLine markLeftLine = (XZLine)textSemanticsObject.TextGroupRecLineList[0];
            XZLine markUpLine = (XZLine)textSemanticsObject.TextGroupRecLineList[1];
            XZLine markRightLine = (XZLine)textSemanticsObject.TextGroupRecLineList[2];
            XZLine markDownLine = (XZLine)textSemanticsObject.TextGroupRecLineList[3];
            XZPoint markCenterPoint = textSemanticsObject.Centroid;
            List<XZ_RelationEntity> yRelationPusher = new List<XZ_RelationEntity>();

            // Maps a line handle to that line's original MinPoint (first entry) and MaxPoint (last
            // entry) while the line carries extended coordinates. The restore loop at the end
            // reads this map. Checking it before each swap stops a line from being swapped twice,
            // which would overwrite its saved originals with extended values.
            Dictionary<string, List<XZPoint>> alreadyExtendLineDict = new Dictionary< string, List< XZPoint >>();//用来存储延长过的附近线

            //先从标注中找出需要判断的标志线
            List<XZObject> textSemanticsObjectSubList = textSemanticsObject.SubObjectList;
            // Only the first sub-geometry of the text group drives the proximity search. Its
            // sub-object 0 is the text and sub-object 1 is the side line used for the parallelism,
            // endpoint and intersection tests.
            XZGeometryEnity headTextGeometry = (XZGeometryEnity)textSemanticsObjectSubList.First();//获取headtext组
            var headTextLeftSide = (XZLine)(headTextGeometry.SubObjectList[1]);//headtext组的左侧界线
            XZText headText = (XZText)headTextGeometry.SubObjectList[0];
            // Candidates whose measured distance to the relevant rectangle edge is at least twice
            // the text height are rejected. For a text height of 2.5 the limit is 5.
            double extendMaxDistance = 2 * headText.Height;//允许延长的最长值

            // lineLocation is tested as a flag set. Default enables both searches; Left, Right or
            // Center enable the side search; Top or Bottom enable the up-down search. Center also
            // falls back to the up-down search when the side search found no candidate.
            bool isDefault = lineLocation == XZ_ELineTextLocation.Default;
            bool isLeft = (lineLocation & XZ_ELineTextLocation.LeftWidth) == XZ_ELineTextLocation.LeftWidth;
            bool isRight = (lineLocation & XZ_ELineTextLocation.RightWidth) == XZ_ELineTextLocation.RightWidth;
            bool isTop = (lineLocation & XZ_ELineTextLocation.TopWidth) == XZ_ELineTextLocation.TopWidth;
            bool isBottom = (lineLocation & XZ_ELineTextLocation.BottomWidth) == XZ_ELineTextLocation.BottomWidth;
            bool isCenter = (lineLocation & XZ_ELineTextLocation.CenterWidth) == XZ_ELineTextLocation.CenterWidth;
            bool findLeftAndRight = isDefault || isLeft || isRight || isCenter;//左侧或右侧
            bool findUpAndDown = isDefault || isTop || isBottom;//上方或下方

            //寻找文字组上下左右的线 start
            //找到左侧线的相关关系
            List<XZ_RelationEntity> markTextNearbyLeftLineRelationshipList = Fabric.geometry_RelationDic[headTextGeometry].Where(a => a.GetREntity(headTextGeometry) != null && a.REntity is XZLine && a.REntity.Layer != headTextLeftSide.Layer).ToList();

            // This copy is used only for logging here; the variable is reused later to hold the
            // neighbours of the current line in the chain walk.
            List<XZ_RelationEntity> nearbyLineList = new List<XZ_RelationEntity>();
            nearbyLineList.AddRange(markTextNearbyLeftLineRelationshipList);
            if (openDebug)
            {
                foreach (var item in nearbyLineList)
                {
                    ApplicationLogHelper.Info("The MarkText nearbyLine handle = " + item.REntity.handle);
                }
            }
            // New lines with an extended version in Fabric.extendLineToPointsList get their
            // coordinates replaced in place by the first and last extended points. This lets the
            // parallel, distance and projection tests below see the extended geometry. The
            // originals are saved first in alreadyExtendLineDict.
            foreach (var item in markTextNearbyLeftLineRelationshipList)
            {
                if (((XZLine)item.REntity).IsNewCreat && Fabric.extendLineToPointsList.ContainsKey(item.REntity.handle) && !alreadyExtendLineDict.ContainsKey(item.REntity.handle))
                {
                    if (openDebug)
                    {
                        ApplicationLogHelper.Info("The mark nearbyLine handle = " + item.REntity.handle + " has been extend");
                        ApplicationLogHelper.Info("The nearbyLine coordinate as fokllows:");
                        ApplicationLogHelper.Info("MinPoint.x = " + item.REntity.MinPoint.x + "MinPoint.y = " + item.REntity.MinPoint.y);
                        ApplicationLogHelper.Info("MaxPoint.x = " + item.REntity.MaxPoint.x + "MaxPoint.y = " + item.REntity.MaxPoint.y);
                    }
                    // The coordinates are copied into fresh points rather than keeping the
                    // MinPoint and MaxPoint objects. Those objects are overwritten field by field
                    // just below, so a stored reference would end up holding the extended values.
                    List<XZPoint> xzPoints = new List<XZPoint>();
                    XZPoint minPoint = new XZPoint();
                    XZPoint maxPoint = new XZPoint();
                    minPoint.x = item.REntity.MinPoint.x;
                    minPoint.y = item.REntity.MinPoint.y;
                    maxPoint.x = item.REntity.MaxPoint.x;
                    maxPoint.y = item.REntity.MaxPoint.y;
                    xzPoints.Add(minPoint);
                    xzPoints.Add(maxPoint);
                    alreadyExtendLineDict.Add(item.REntity.handle, xzPoints);
                    // The change is made on the shared line object, so every other holder of this
                    // line sees the extended coordinates until the restore loop at the end.
                    item.REntity.MinPoint.x = Fabric.extendLineToPointsList[item.REntity.handle].First().x;
                    item.REntity.MinPoint.y = Fabric.extendLineToPointsList[item.REntity.handle].First().y;
                    item.REntity.MaxPoint.x = Fabric.extendLineToPointsList[item.REntity.handle].Last().x;
                    item.REntity.MaxPoint.y = Fabric.extendLineToPointsList[item.REntity.handle].Last().y;

                    if (openDebug)
                    {
                        ApplicationLogHelper.Info("The old nearbyLine coordinate as fokllows:");
                        ApplicationLogHelper.Info("MinPoint.x = " + item.REntity.MinPoint.x + "MinPoint.y = " + item.REntity.MinPoint.y);
                        ApplicationLogHelper.Info("MaxPoint.x = " + item.REntity.MaxPoint.x + "MaxPoint.y = " + item.REntity.MaxPoint.y);
                    }
                }
            }

            //寻找左侧或右侧线
            if (findLeftAndRight)
            {
                //找右侧线的相关关系
                markTextNearbyLeftLineRelationshipList = markTextNearbyLeftLineRelationshipList.FindAll(a => (Fabric.MarkTextCheckNonParallel || ConSet.IsParallel(a.REntity, headTextLeftSide)));
                // Keeps lines parallel to the side line, unless Fabric.MarkTextCheckNonParallel
                // disables that check. A kept line must also have an endpoint within
                // Fabric.RepeatPointMaxDistance of the side line, or pass
                // ConSet.AreLinesParallelAndCloseXZVertical. The parallel test repeats the
                // previous filter, so only the closeness part narrows the list further here.
                markTextNearbyLeftLineRelationshipList = markTextNearbyLeftLineRelationshipList.FindAll(a => (Fabric.MarkTextCheckNonParallel || ConSet.IsParallel(a.REntity, headTextLeftSide)) && (ConSet.GetCXDistLine(a.REntity.MinPoint.x, a.REntity.MinPoint.y, headTextLeftSide.MinPoint.x, headTextLeftSide.MinPoint.y, headTextLeftSide.MaxPoint.x, headTextLeftSide.MaxPoint.y) < Fabric.RepeatPointMaxDistance || ConSet.GetCXDistLine(a.REntity.MaxPoint.x, a.REntity.MaxPoint.y, headTextLeftSide.MinPoint.x, headTextLeftSide.MinPoint.y, headTextLeftSide.MaxPoint.x, headTextLeftSide.MaxPoint.y) < Fabric.RepeatPointMaxDistance || ConSet.AreLinesParallelAndCloseXZVertical(new XZPoint[] { a.REntity.MinPoint, a.REntity.MaxPoint }, new XZPoint[] { headTextLeftSide.MinPoint, headTextLeftSide.MaxPoint }))).ToList();
                if (openDebug)
                {
                    ApplicationLogHelper.Info("Find left or right line, after check parallel the nearby line as follows:");
                    foreach (var item in markTextNearbyLeftLineRelationshipList)
                    {
                        ApplicationLogHelper.Info("The MarkText nearbyLine handle = " + item.REntity.handle);
                    }
                }

                // tempList holds the result of each narrowing filter. It replaces yRelationPusher
                // only when it is not empty, so none of these filters can reduce the candidates to
                // zero.
                List<XZ_RelationEntity> tempList = new List<XZ_RelationEntity>();
                foreach (var item in markTextNearbyLeftLineRelationshipList)
                {
                    XZLine currentline = (XZLine)item.REntity;
                    // Collects this line's relations to other lines of kind Intersect or SubSense,
                    // or OverLap when NearDistance is below Fabric.RepeatPointMaxDistance. These
                    // decide whether both ends of the candidate rest on other lines.
                    List<XZ_RelationEntity> tempRelationList = Fabric.element_RelationDic[currentline].FindAll(a => a.GetREntity(currentline) != null && a.REntity is XZLine && (a.PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.Intersect) || a.PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.SubSense) || (a.PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.OverLap) && a.NearDistance < Fabric.RepeatPointMaxDistance)));
                    bool sameMinPointOnlie = false;//两侧线与其他线相交的时候分开进行相交判断
                    bool sameMaxPointOnlie = false;
                    // The two ends may rest on different related lines. Each end is tested against
                    // every related line until both are found, and then the loop stops early.
                    foreach (var retationEnity in tempRelationList)
                    {
                        if (ConSet.IsPtInLineNewXZ(currentline.MinPoint, retationEnity.REntity.MinPoint, retationEnity.REntity.MaxPoint, Fabric.RepeatPointMaxDistance))
                        {
                            sameMinPointOnlie = true;
                        }
                        if (ConSet.IsPtInLineNewXZ(currentline.MaxPoint, retationEnity.REntity.MinPoint, retationEnity.REntity.MaxPoint, Fabric.RepeatPointMaxDistance))
                        {
                            sameMaxPointOnlie = true;
                        }
                        if (sameMinPointOnlie && sameMaxPointOnlie)
                            break;
                    }
                    // A candidate is skipped only when both of its ends lie on other lines. A
                    // single free end is enough to keep it.
                    if (sameMinPointOnlie && sameMaxPointOnlie)
                    {
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("×××××××××××××The MarkText nearbyLine handle = " + currentline.handle + " points on other line");
                        }
                        continue;
                    }

                    List<XZPoint> projected1Points = new List<XZPoint>();

                    // The candidate's projection is compared with the left rectangle edge. If
                    // ConSet.isDisjointLineProjectionRepeatXZNew leaves projected1Points empty,
                    // the line is dropped.
                    ConSet.isDisjointLineProjectionRepeatXZNew(currentline, markLeftLine, projected1Points, null);


                    if (projected1Points.Count == 0)
                    {
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("×××××××××××××The MarkText nearbyLine handle = " + currentline.handle + " don't meet projection repeat");
                        }
                        continue;
                    }

                    float distance = 0;
                    // Distance is measured from the candidate's StartPoint only. It goes to the
                    // nearer of the left and right edges when both sides, Default or Center apply,
                    // and otherwise to the single flagged side. For example, with 3 to the left
                    // edge and 9 to the right edge, Default gives 3 while Right alone gives 9.
                    if (isLeft && isRight || isDefault || isCenter)//左右两侧都检测
                    {
                        distance = (float)Math.Min(ConSet.GetCXDistLine(currentline.StartPoint.x, currentline.StartPoint.y, markLeftLine.StartPoint.x, markLeftLine.StartPoint.y, markLeftLine.EndPoint.x, markLeftLine.EndPoint.y), ConSet.GetCXDistLine(currentline.StartPoint.x, currentline.StartPoint.y, markRightLine.StartPoint.x, markRightLine.StartPoint.y, markRightLine.EndPoint.x, markRightLine.EndPoint.y));
                    }
                    else if (isLeft && !isRight)//在左侧
                    {
                        distance = (float)ConSet.GetCXDistLine(currentline.StartPoint.x, currentline.StartPoint.y, markLeftLine.StartPoint.x, markLeftLine.StartPoint.y, markLeftLine.EndPoint.x, markLeftLine.EndPoint.y);
                    }
                    else if (!isLeft && isRight)//在右侧
                    {
                        distance = (float)ConSet.GetCXDistLine(currentline.StartPoint.x, currentline.StartPoint.y, markRightLine.StartPoint.x, markRightLine.StartPoint.y, markRightLine.EndPoint.x, markRightLine.EndPoint.y);
                    }

                    // The test uses >=, so a line exactly at twice the text height is dropped. An
                    // accepted line's distance is written to VerticalDistance on the relation
                    // entity itself before the entity is added to yRelationPusher.
                    if (distance >= extendMaxDistance)
                    {
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("××××××××distanceLeftAndRight >= extendMaxDistance, distanceLeftAndRight = " + distance + " and extendMaxDistance = " + extendMaxDistance);
                        }
                        continue;
                    }
                    else
                    {
                        item.VerticalDistance = distance;
                        yRelationPusher.Add(item);
                    }

                }

                // With two or more candidates, lines that share both layer and colour with any
                // text in the group are preferred. If there are none, layer alone is preferred,
                // then colour alone. If nothing matches, all candidates stay.
                if (yRelationPusher.Count >= 2)
                {
                    List<string> colorIndexList = new List<string>();
                    List<string> layerList = new List<string>();
                    foreach (var geometry in textSemanticsObject.SubObjectList)
                    {
                        // Every sub-object of the text group is cast to XZGeometryEnity, with its
                        // text at index 0, in the same way as the head text above.
                        XZText xzText = (XZText)((XZGeometryEnity)geometry).SubObjectList[0];
                        colorIndexList.Add(xzText.colorIndex);
                        layerList.Add(xzText.Layer);
                    }
                    tempList = yRelationPusher.FindAll(a => layerList.Contains(a.REntity.Layer) && colorIndexList.Contains(a.REntity.colorIndex));
                    if (tempList.Count > 0)
                    {
                        yRelationPusher = tempList;
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("Found same layer and color line");
                        }
                    }
                    else
                    {
                        tempList = yRelationPusher.FindAll(a => layerList.Contains(a.REntity.Layer));
                        if (tempList.Count > 0)
                        {
                            yRelationPusher = tempList;
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("Found same layer line");
                            }
                        }
                        else
                        {
                            tempList = yRelationPusher.FindAll(a => colorIndexList.Contains(a.REntity.colorIndex));
                            if (tempList.Count > 0)
                            {
                                yRelationPusher = tempList;
                                if (openDebug)
                                {
                                    ApplicationLogHelper.Info("Found same color line");
                                }
                            }
                        }
                    }
                }

                if (openDebug)
                {
                    ApplicationLogHelper.Info("After check same property the nearby line as follows:");
                    foreach (var item in yRelationPusher)
                    {
                        ApplicationLogHelper.Info("The MarkText nearbyLine handle = " + item.REntity.handle);
                    }
                }
                // With two or more candidates still left, only those that
                // ConSet.LineIntersectLineXZ_01 reports as meeting the head text's side line are
                // kept. That call receives the side line's angle string and the arguments 0.3 and
                // 4. If no candidate meets the side line, all of them are kept.
                if (yRelationPusher.Count >= 2)
                {
                    XZPoint refPoint = new XZPoint();
                    tempList = yRelationPusher.FindAll(a =>
                    {
                        XZLine currentline = (XZLine)a.REntity;
                        XZPoint minPoint = currentline.MinPoint;
                        XZPoint maxPoint = currentline.MaxPoint;

                        double dist1 = ConSet.GetCXDistLine(minPoint.x, minPoint.y, headTextLeftSide.StartPoint.x, headTextLeftSide.StartPoint.y, headTextLeftSide.EndPoint.x, headTextLeftSide.EndPoint.y);
                        double dist2 = ConSet.GetCXDistLine(maxPoint.x, maxPoint.y, headTextLeftSide.StartPoint.x, headTextLeftSide.StartPoint.y, headTextLeftSide.EndPoint.x, headTextLeftSide.EndPoint.y);
                        if (dist1 > dist2)
                        {
                            refPoint = new XZPoint(minPoint.x, minPoint.y);
                        }
                        else
                        {
                            refPoint = new XZPoint(maxPoint.x, maxPoint.y);
                        }
                        string localAngle = ConSet.AngleByTwoAxisPoint(headTextLeftSide.MinPoint.x, headTextLeftSide.MinPoint.y, headTextLeftSide.MaxPoint.x, headTextLeftSide.MaxPoint.y);
                        List<XZPoint> intersecPoints = new List<XZPoint>();
                        ConSet.LineIntersectLineXZ_01(currentline, headTextLeftSide, 0.3, 4, localAngle, intersecPoints);
                        if (intersecPoints.Count > 0)
                        {
                            return true;
                        }
                        return false;
                    });
                    if (tempList.Count > 0)
                    {
                        yRelationPusher = tempList;
                    }
                }

                if (openDebug)
                {
                    ApplicationLogHelper.Info("After check intersection the nearby line as follows:");
                    foreach (var item in yRelationPusher)
                    {
                        ApplicationLogHelper.Info("The MarkText nearbyLine handle = " + item.REntity.handle);
                    }
                }

            }
            //找出headtext的上下方向线
            if (findUpAndDown || isCenter && yRelationPusher.Count == 0)
            {
                //找上下侧线的相关关系
                List<XZ_RelationEntity> markTextNearbyUpDownLineRelationshipList = Fabric.geometry_RelationDic[headTextGeometry].Where(a => a.GetREntity(headTextGeometry) != null && a.REntity is XZLine && a.REntity.Layer != headTextLeftSide.Layer).ToList();
                // In the up-down search, a candidate must be parallel to the head text itself and
                // not parallel to its side line; Fabric.MarkTextCheckNonParallel disables both
                // checks. The query repeats the side search's query, so a line rejected there can
                // still enter here.
                markTextNearbyUpDownLineRelationshipList = markTextNearbyUpDownLineRelationshipList.FindAll(a => (Fabric.MarkTextCheckNonParallel || ConSet.IsParallel(a.REntity, headText)));
                markTextNearbyUpDownLineRelationshipList = markTextNearbyUpDownLineRelationshipList.FindAll(a => (Fabric.MarkTextCheckNonParallel || (!ConSet.IsParallel(a.REntity, headTextLeftSide))));
                if (openDebug)
                {
                    ApplicationLogHelper.Info("Find up or down line, after check parallel the nearby line as follows:");
                    foreach (var item in markTextNearbyUpDownLineRelationshipList)
                    {
                        ApplicationLogHelper.Info("The MarkText nearbyLine handle = " + item.REntity.handle);
                    }
                }
                List<XZ_RelationEntity> tempList = new List<XZ_RelationEntity>();
                // Candidates from this phase are appended to the same yRelationPusher as the side
                // search. In Default mode, the layer, colour and intersection filters below
                // therefore work on side and up-down candidates together.
                foreach (var item in markTextNearbyUpDownLineRelationshipList)
                {
                    XZLine currentline = (XZLine)item.REntity;
                    // This is the same free-end test as in the side search: a line whose two ends
                    // both lie on intersecting, SubSense or close overlapping lines is skipped.
                    List<XZ_RelationEntity> tempRelationShip1List = Fabric.element_RelationDic[currentline].FindAll(a => a.GetREntity(currentline) != null && a.REntity is XZLine && (a.PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.Intersect) || a.PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.SubSense) || (a.PRelationValue == Convert.ToInt32(XZ_RelationLineToLine.OverLap) && a.NearDistance < Fabric.RepeatPointMaxDistance)));
                    bool sameMinPointOnlie = false;//两侧线与其他线相交的时候分开进行相交判断
                    bool sameMaxPointOnlie = false;
                    foreach (var retationEnity in tempRelationShip1List)
                    {
                        if (ConSet.IsPtInLineNewXZ(currentline.MinPoint, retationEnity.REntity.MinPoint, retationEnity.REntity.MaxPoint, Fabric.RepeatPointMaxDistance))
                        {
                            sameMinPointOnlie = true;
                        }
                        if (ConSet.IsPtInLineNewXZ(currentline.MaxPoint, retationEnity.REntity.MinPoint, retationEnity.REntity.MaxPoint, Fabric.RepeatPointMaxDistance))
                        {
                            sameMaxPointOnlie = true;
                        }
                        if (sameMinPointOnlie && sameMaxPointOnlie)
                            break;
                    }
                    if (sameMinPointOnlie && sameMaxPointOnlie)
                    {
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("×××××××××××××The MarkText nearbyLine handle = " + currentline.handle + " points on other line");
                        }
                        continue;
                    }

                    List<XZPoint> projected1Points = new List<XZPoint>();

                    // Here the projection overlap is checked against the bottom rectangle edge,
                    // whereas the side search used the left edge.
                    ConSet.isDisjointLineProjectionRepeatXZNew(currentline, markDownLine, projected1Points, null);



                    if (projected1Points.Count == 0)
                    {
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("×××××××××××××The MarkText nearbyLine handle = " + currentline.handle + " don't meet projection repeat");
                        }
                        continue;
                    }

                    float distance = 0;
                    // If this phase is reached only through Center, with neither Top, Bottom nor
                    // Default set, no branch assigns distance. It then stays 0, and every line
                    // passing the projection test is accepted with VerticalDistance 0, as long as
                    // the text height is positive.
                    if (isTop && isBottom || isDefault)//上方和下方都检测
                    {
                        distance = (float)Math.Min(ConSet.GetCXDistLine(currentline.StartPoint.x, currentline.StartPoint.y, markUpLine.StartPoint.x, markUpLine.StartPoint.y, markUpLine.EndPoint.x, markUpLine.EndPoint.y), ConSet.GetCXDistLine(currentline.StartPoint.x, currentline.StartPoint.y, markDownLine.StartPoint.x, markDownLine.StartPoint.y, markDownLine.EndPoint.x, markDownLine.EndPoint.y));
                    }
                    else if (isTop && !isBottom)//在上方
                    {
                        distance = (float)ConSet.GetCXDistLine(currentline.StartPoint.x, currentline.StartPoint.y, markUpLine.StartPoint.x, markUpLine.StartPoint.y, markUpLine.EndPoint.x, markUpLine.EndPoint.y);
                    }
                    else if (!isTop && isBottom)//在下方
                    {
                        distance = (float)ConSet.GetCXDistLine(currentline.StartPoint.x, currentline.StartPoint.y, markDownLine.StartPoint.x, markDownLine.StartPoint.y, markDownLine.EndPoint.x, markDownLine.EndPoint.y);
                    }


                    if (distance >= extendMaxDistance)
                    {
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("××××××××distanceUpAndDown >= extendMaxDistance, distanceUpAndDown = " + distance + " and extendMaxDistance = " + extendMaxDistance);
                        }
                        continue;
                    }
                    else
                    {
                        item.VerticalDistance = distance;
                        yRelationPusher.Add(item);
                    }
                }


                // This is the same layer and colour preference as in the side search, now applied
                // to everything both phases have collected.
                if (yRelationPusher.Count >= 2)
                {
                    List<string> colorIndexList = new List<string>();
                    List<string> layerList = new List<string>();
                    foreach (var geometry in textSemanticsObject.SubObjectList)
                    {
                        XZText xzText = (XZText)((XZGeometryEnity)geometry).SubObjectList[0];
                        colorIndexList.Add(xzText.colorIndex);
                        layerList.Add(xzText.Layer);
                    }
                    tempList = yRelationPusher.FindAll(a => layerList.Contains(a.REntity.Layer) && colorIndexList.Contains(a.REntity.colorIndex));
                    if (tempList.Count > 0)
                    {
                        yRelationPusher = tempList;
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("Found same layer and color line");
                        }
                    }
                    else
                    {
                        tempList = yRelationPusher.FindAll(a => layerList.Contains(a.REntity.Layer));
                        if (tempList.Count > 0)
                        {
                            yRelationPusher = tempList;
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("Found same layer line");
                            }
                        }
                        else
                        {
                            tempList = yRelationPusher.FindAll(a => colorIndexList.Contains(a.REntity.colorIndex));
                            if (tempList.Count > 0)
                            {
                                yRelationPusher = tempList;
                                if (openDebug)
                                {
                                    ApplicationLogHelper.Info("Found same color line");
                                }
                            }
                        }
                    }
                }

                if (openDebug)
                {
                    ApplicationLogHelper.Info("After check intersection the nearby line as follows:");
                    foreach (var item in yRelationPusher)
                    {
                        ApplicationLogHelper.Info("The MarkText nearbyLine handle = " + item.REntity.handle);
                    }
                }
                // This is the same intersection preference as in the side search, still tested
                // against the head text's side line rather than the up or down edge.
                if (yRelationPusher.Count >= 2)
                {
                    XZPoint refPoint = new XZPoint();
                    tempList = yRelationPusher.FindAll(a =>
                    {
                        XZLine currentline = (XZLine)a.REntity;
                        XZPoint minPoint = currentline.MinPoint;
                        XZPoint maxPoint = currentline.MaxPoint;

                        double dist1 = ConSet.GetCXDistLine(minPoint.x, minPoint.y, markUpLine.StartPoint.x, markUpLine.StartPoint.y, markUpLine.EndPoint.x, markUpLine.EndPoint.y);
                        double dist2 = ConSet.GetCXDistLine(maxPoint.x, maxPoint.y, markUpLine.StartPoint.x, markUpLine.StartPoint.y, markUpLine.EndPoint.x, markUpLine.EndPoint.y);
                        if (dist1 > dist2)
                        {
                            refPoint = new XZPoint(minPoint.x, minPoint.y);
                        }
                        else
                        {
                            refPoint = new XZPoint(maxPoint.x, maxPoint.y);
                        }
                        string localAngle = ConSet.AngleByTwoAxisPoint(headTextLeftSide.MinPoint.x, headTextLeftSide.MinPoint.y, headTextLeftSide.MaxPoint.x, headTextLeftSide.MaxPoint.y);
                        List<XZPoint> intersecPoints = new List<XZPoint>();
                        ConSet.LineIntersectLineXZ_01(currentline, headTextLeftSide, 0.3, 4, localAngle, intersecPoints);
                        if (intersecPoints.Count > 0)
                        {
                            return true;
                        }
                        return false;
                    });
                    if (tempList.Count > 0)
                    {
                        yRelationPusher = tempList;
                    }
                }

                if (openDebug)
                {
                    ApplicationLogHelper.Info("After check intersection the nearby line as follows:");
                    foreach (var item in yRelationPusher)
                    {
                        ApplicationLogHelper.Info("The MarkText nearbyLine handle = " + item.REntity.handle);
                    }
                }
            }
            //找出headtext的上下方向线 end



            //用标注的文字组包围盒找出线集合 start
            List<XZObject> lineList = new List<XZObject>();
            // Candidates are sorted by ascending length, and only the shortest one starts the
            // chain. The others are not added here and can join only if the walk reaches them as
            // neighbours.
            yRelationPusher = yRelationPusher.OrderBy(a => ((XZLine)a.REntity).Length).ToList();
            if (yRelationPusher.Count > 0)
            {
                XZLine currentLine = (XZLine)yRelationPusher[0].REntity;//第一个开始的标注线
                if (openDebug)
                {
                    ApplicationLogHelper.Info("@@@@@@@@@@@ Find the first mark line handle = " + currentLine.handle);
                }
                lineList.Add(currentLine);
                // Each pass follows exactly one neighbour of the current line. Every added line
                // must be absent from lineList, so no line is visited twice, and the walk ends
                // once no suitable unvisited neighbour remains.
                while (currentLine != null)
                {

                    // Neighbours come from the current line's relation list. New lines with an
                    // extended version are swapped to extended coordinates here as well, under the
                    // same rules as the first swap, and their originals are saved for the restore
                    // loop.
                    nearbyLineList = Fabric.element_RelationDic[currentLine].FindAll(a => a.GetREntity(currentLine) != null && a.REntity is XZLine);
                    foreach (var item in nearbyLineList)
                    {
                        if (((XZLine)item.REntity).IsNewCreat && Fabric.extendLineToPointsList.ContainsKey(item.REntity.handle) && !alreadyExtendLineDict.ContainsKey(item.REntity.handle))
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("The mark nearbyLine handle = " + item.REntity.handle + " has been extend");
                                ApplicationLogHelper.Info("The nearbyLine coordinate as fokllows:");
                                ApplicationLogHelper.Info("MinPoint.x = " + item.REntity.MinPoint.x + "MinPoint.y = " + item.REntity.MinPoint.y);
                                ApplicationLogHelper.Info("MaxPoint.x = " + item.REntity.MaxPoint.x + "MaxPoint.y = " + item.REntity.MaxPoint.y);
                            }
                            List<XZPoint> xzPoints = new List<XZPoint>();
                            XZPoint minPoint = new XZPoint();
                            XZPoint maxPoint = new XZPoint();
                            minPoint.x = item.REntity.MinPoint.x;
                            minPoint.y = item.REntity.MinPoint.y;
                            maxPoint.x = item.REntity.MaxPoint.x;
                            maxPoint.y = item.REntity.MaxPoint.y;
                            xzPoints.Add(minPoint);
                            xzPoints.Add(maxPoint);
                            alreadyExtendLineDict.Add(item.REntity.handle, xzPoints);
                            item.REntity.MinPoint.x = Fabric.extendLineToPointsList[item.REntity.handle].First().x;
                            item.REntity.MinPoint.y = Fabric.extendLineToPointsList[item.REntity.handle].First().y;
                            item.REntity.MaxPoint.x = Fabric.extendLineToPointsList[item.REntity.handle].Last().x;
                            item.REntity.MaxPoint.y = Fabric.extendLineToPointsList[item.REntity.handle].Last().y;

                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("The old nearbyLine coordinate as fokllows:");
                                ApplicationLogHelper.Info("MinPoint.x = " + item.REntity.MinPoint.x + "MinPoint.y = " + item.REntity.MinPoint.y);
                                ApplicationLogHelper.Info("MaxPoint.x = " + item.REntity.MaxPoint.x + "MaxPoint.y = " + item.REntity.MaxPoint.y);
                            }
                        }
                    }

                    // A neighbour is kept when ConSet.isLineIntersectXZ returns 0 for it, or when
                    // each of its endpoints lies outside the current line's x range and outside
                    // its y range. For example, with the current line spanning x 0..10 and y 0..5,
                    // a neighbour from (12,6) to (20,9) passes the second test, while one starting
                    // at (5,7) fails it.
                    nearbyLineList = nearbyLineList.FindAll(a => ConSet.isLineIntersectXZ(currentLine, (XZLine)a.REntity) == 0 || ((a.REntity.MinPoint.x < currentLine.MinPoint.x || a.REntity.MinPoint.x > currentLine.MaxPoint.x) && (a.REntity.MaxPoint.x < currentLine.MinPoint.x || a.REntity.MaxPoint.x > currentLine.MaxPoint.x) && (a.REntity.MinPoint.y < currentLine.MinPoint.y || a.REntity.MinPoint.y > currentLine.MaxPoint.y) && (a.REntity.MaxPoint.y < currentLine.MinPoint.y || a.REntity.MaxPoint.y > currentLine.MaxPoint.y))).ToList();
                    // Lines already in the chain are excluded, which also stops the walk from
                    // stepping back to the line it just came from.
                    nearbyLineList = nearbyLineList.FindAll(a => !lineList.Contains(a.REntity));
                    if (openDebug)
                    {
                        ApplicationLogHelper.Info("After check intersect_01 the entity as fokllows:");
                        foreach (var item in nearbyLineList)
                        {
                            ApplicationLogHelper.Info("The mark nearbyLine handle = " + item.REntity.handle);
                        }
                    }
                    // A single remaining neighbour is followed with no angle test, even if it is
                    // parallel to the current line.
                    if (nearbyLineList.Count == 1)
                    {
                        currentLine = (XZLine)nearbyLineList[0].REntity;
                        lineList.Add(currentLine);
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("Find next mark line handle = " + currentLine.handle);
                        }
                    }
                    else
                    {
                        // With several neighbours, those nearly parallel to the current line are
                        // dropped, and the first survivor in relation-list order is followed. An
                        // angle of 3.13 fails the first check, since 3.13 % 3.14 is still 3.13,
                        // but it is caught by the second check, since |3.13 − π| is about 0.012,
                        // which is below 0.02.
                        nearbyLineList = nearbyLineList.FindAll(a =>
                        {
                            if (Math.Abs((ConSet.TwoLineAngleXZ(((XZLine)a.REntity).StartPoint, ((XZLine)a.REntity).EndPoint, currentLine.StartPoint, currentLine.EndPoint) % 3.14)) < 0.02)
                            {
                                return false;
                            }
                            if (Math.Abs((Math.Abs(ConSet.TwoLineAngleXZ(((XZLine)a.REntity).StartPoint, ((XZLine)a.REntity).EndPoint, currentLine.StartPoint, currentLine.EndPoint)) % 3.14) - Math.PI) < 0.02)
                            {
                                return false;
                            }
                            return true;
                        });
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("After check parallel the entity as fokllows:");
                            foreach (var item in nearbyLineList)
                            {
                                ApplicationLogHelper.Info("The mark nearbyLine handle = " + item.REntity.handle);
                            }
                        }

                        if (nearbyLineList.Count >= 1)
                        {
                            currentLine = (XZLine)nearbyLineList[0].REntity;
                            lineList.Add(currentLine);
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("Find next mark line handle = " + currentLine.handle);
                            }
                        }
                        else
                        {
                            // Setting currentLine to null ends the while loop, and the chain is
                            // left as collected so far.
                            currentLine = null;
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("×××××××× Don't find next mark line and set currentLine = null to stop search");
                            }
                        }
                    }

                }
            }
            // The whole chain is appended both to the text object's LineList and to the caller's
            // YXLineList. Neither list is cleared first, so repeated calls accumulate lines.
            if (lineList.Count >= 1)
            {
                textSemanticsObject.LineList.AddRange(lineList);
                YXLineList.AddRange(lineList);
                // The text object's MinPoint and MaxPoint are replaced by the normalised box of
                // the last line in the chain only. For example, a last line with points (10,5) and
                // (2,8) gives MinPoint (2,5) and MaxPoint (10,8). Fresh XZPoint objects are
                // assigned, so the text object does not share point objects with the line.
                XZObject lineObj = lineList.Last();
                XZPoint minPoint = new XZPoint();
                XZPoint maxPoint = new XZPoint();
                minPoint.x = lineObj.MinPoint.x < lineObj.MaxPoint.x ? lineObj.MinPoint.x : lineObj.MaxPoint.x;
                minPoint.y = lineObj.MinPoint.y < lineObj.MaxPoint.y ? lineObj.MinPoint.y : lineObj.MaxPoint.y;
                maxPoint.x = lineObj.MinPoint.x > lineObj.MaxPoint.x ? lineObj.MinPoint.x : lineObj.MaxPoint.x;
                maxPoint.y = lineObj.MinPoint.y > lineObj.MaxPoint.y ? lineObj.MinPoint.y : lineObj.MaxPoint.y;
                textSemanticsObject.MinPoint = minPoint;
                textSemanticsObject.MaxPoint = maxPoint;
                if (openDebug)
                {
                    foreach (var item in YXLineList)
                    {
                        ApplicationLogHelper.Info("@@@@@@@@@@@@ Find mark line handle = " + item.handle);
                    }
                }
            }
            else
            {
                if (openDebug)
                {
                    ApplicationLogHelper.Info("×××××××× Don't find next mark line");
                }
            }

            //查找结束后将延长过的附近线恢复为原来的样子
            foreach (var item in alreadyExtendLineDict)
            {
                // Lines that ended up in the chain keep their extended coordinates. Every other
                // swapped line gets its saved coordinates back.
                XZObject temp = lineList.Find(a => a.handle == item.Key);
                //记录这条线是否是本次分析用到的附近线，如果是则跳过
                if (temp == null)
                {
                    // The line object is found again by handle among the keys of
                    // Fabric.element_RelationDic. If no key has that handle, the line keeps its
                    // extended coordinates.
                    XZObject temp1 = Fabric.element_RelationDic.Keys.ToList().Find(a => a.handle == item.Key);
                    if (temp1 != null)
                    {
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("The modified nearbyLine coordinate as fokllows:");
                            ApplicationLogHelper.Info("MinPoint.x = " + temp1.MinPoint.x + "MinPoint.y = " + temp1.MinPoint.y);
                            ApplicationLogHelper.Info("MaxPoint.x = " + temp1.MaxPoint.x + "MaxPoint.y = " + temp1.MaxPoint.y);
                        }
                        // The first saved point restores MinPoint and the last restores MaxPoint,
                        // matching the order in which they were stored when the line was swapped.
                        temp1.MinPoint.x = item.Value.First().x;
                        temp1.MinPoint.y = item.Value.First().y;
                        temp1.MaxPoint.x = item.Value.Last().x;
                        temp1.MaxPoint.y = item.Value.Last().y;

                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("The new nearbyLine coordinate as fokllows:");
                            ApplicationLogHelper.Info("MinPoint.x = " + temp1.MinPoint.x + "MinPoint.y = " + temp1.MinPoint.y);
                            ApplicationLogHelper.Info("MaxPoint.x = " + temp1.MaxPoint.x + "MaxPoint.y = " + temp1.MaxPoint.y);
                        }

                    }
                }
            }

        }
    }
}
