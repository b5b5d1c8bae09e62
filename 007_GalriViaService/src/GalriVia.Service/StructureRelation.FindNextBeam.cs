/*
 * Extends a row of beams one beam at a time, recursing until no neighbour passes the filters. From
 * the current beam's leading end it gathers candidates in one of two ways. With a support handle,
 * it takes the beams attached to that pillar or wall, plus beams starting at supports related to
 * it. With no support handle, it takes the beams related to the current beam in the relation
 * graph. Candidates are filtered by angle, position along the travel direction, overlap of end
 * cross-sections and how the centre lines cross. The survivor closest to a straight continuation
 * is appended to beamRow and allFindedBeamHandles, and the call recurses with that beam. The
 * search reads the shared beam, pillar, wall and relation dictionaries, and writes only the row,
 * the found-handle list and the IsBreakCross flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.AppEntity;
using GalriVia.Common;
using GalriVia.Common.Relation;
using GalriVia.EngineModel;

namespace GalriVia.Service
{
    /// <summary>
    /// 结构类构建
    /// </summary>
    public partial class StructureRelation
    {
        #region 结构关系结构类构建 FindNextBeam

        /// <summary>
        /// 结构类构建:当前梁的下一根
        /// </summary>
        /// <param name="beam">梁</param>
        /// <param name="beamRow">梁行</param>
        /// <param name="toUpOrRightDirection">搜索方向（true——向上或向右，false——向下或向左）</param>
        /// <param name="allFindedBeamHandles">渐开搜索过程中所有的梁</param>
        /// <param name="nextZuHandle">下一根梁的的起始柱的handle</param>
        /// <param name="openDebug">是否启用日志打印</param>
        /// <param name="firstBeamIsHorizontal">是否第一根是横的(横的向上找，竖的向右找)</param>
        private void FindNextBeamNew(XZAppBeam beam, XZ_BeamRow beamRow, bool toUpOrRightDirection, List<string> allFindedBeamHandles, string nextZuHandle = null, bool openDebug = false, bool firstBeamIsHorizontal = false)
        {
            // Every later step takes First() of both edge lists, so a beam missing its top or
            // bottom edge ends the search here. Nothing is added to the row and the caller's row
            // stays as it was.
            if (beam.TopLineList.Count == 0 || beam.BottomLineList.Count == 0)
            {
                if (openDebug)
                {
                    ApplicationLogHelper.Info("beam.TopLineList.Count = " + beam.TopLineList.Count + "and beam.BottomLineList.Count = " + beam.BottomLineList.Count);
                }
                return;
            }

            // Only the first top edge and the first bottom edge size the beam's end cross-section.
            // Further edge segments are used only by the angle computation, which runs from the
            // first top segment's MinPoint to the last one's MaxPoint.
            XZObject currentBeamTopLine = beam.TopLineList.First();
            XZObject currentBeamBottomLine = beam.BottomLineList.First();

            // Ends up holding the short segment across the beam's width at its leading end, from
            // firstPoint to its perpendicular foot on the bottom edge. Every candidate's own end
            // cross-section is compared against this segment.
            XZLine currentBeamCenterLine = new XZLine();

            double footx = 0;
            double footy = 0;

            XZPoint beamStartPoint = new XZPoint();
            XZPoint beamEndPoint = new XZPoint();

            // Orders the two top-edge points along the edge's run: by x when isHorizLineXZ reports
            // it horizontal, otherwise by y. beamStartPoint becomes the left or lower end and
            // beamEndPoint the right or upper end. Example: Min (800,0) and Max (200,0) on a
            // horizontal edge give start (200,0) and end (800,0).
            if (ConSet.isHorizLineXZ(currentBeamTopLine))
            {
                if (currentBeamTopLine.MinPoint.x < currentBeamTopLine.MaxPoint.x)
                {
                    beamStartPoint = currentBeamTopLine.MinPoint;
                    beamEndPoint = currentBeamTopLine.MaxPoint;
                }
                else
                {
                    beamStartPoint = currentBeamTopLine.MaxPoint;
                    beamEndPoint = currentBeamTopLine.MinPoint;
                }
            }
            else
            {
                if (currentBeamTopLine.MinPoint.y < currentBeamTopLine.MaxPoint.y)
                {
                    beamStartPoint = currentBeamTopLine.MinPoint;
                    beamEndPoint = currentBeamTopLine.MaxPoint;
                }
                else
                {
                    beamStartPoint = currentBeamTopLine.MaxPoint;
                    beamEndPoint = currentBeamTopLine.MinPoint;
                }
            }

            // The leading end of the current beam: the point the row grows from and the reference
            // for choosing each candidate's near end.
            XZPoint firstPoint = new XZPoint();

            // A one-beam row holds only the starting beam, so the direction flag decides. Upward
            // or rightward takes the upper or right end; downward or leftward takes the lower or
            // left end.
            if (beamRow.BeamList.Count == 1)
            {
                if (toUpOrRightDirection)
                {
                    firstPoint = beamEndPoint;
                }
                else
                {
                    firstPoint = beamStartPoint;
                }
            }
            else
            {
                // Once the row has several beams, the leading end is the endpoint farther from the
                // centroid of the row's first beam, so the search keeps moving away from where it
                // began. Example: first centroid (0,0) and top edge from (1000,0) to (5000,0) give
                // distances 5000 and 1000, so firstPoint is (5000,0).
                XZPoint prebeamCentroid = beamRow.BeamList.First().Centroid;

                if (beamEndPoint.DistanceTo(prebeamCentroid) > beamStartPoint.DistanceTo(prebeamCentroid))
                {
                    firstPoint = beamEndPoint;
                }
                else
                {
                    firstPoint = beamStartPoint;
                }
            }

           
            // Drops a perpendicular from firstPoint onto the bottom edge's line, giving the point
            // straight across the beam's width. Example: firstPoint (5000,0) with a bottom edge
            // along y = -300 gives the foot (5000,-300).
            ConSet.CalPfoot(firstPoint.x, firstPoint.y, currentBeamBottomLine.MinPoint.x, currentBeamBottomLine.MinPoint.y, currentBeamBottomLine.MaxPoint.x, currentBeamBottomLine.MaxPoint.y, out footx, out footy);
            XZPoint secondPoint = new XZPoint(footx, footy);

            // The segment is filled coordinate by coordinate: MinPoint is the leading top-edge
            // point and MaxPoint its foot on the bottom edge.
            currentBeamCenterLine.MinPoint.x = firstPoint.x;
            currentBeamCenterLine.MinPoint.y = firstPoint.y;
            currentBeamCenterLine.MaxPoint.x = secondPoint.x;
            currentBeamCenterLine.MaxPoint.y = secondPoint.y;

            // currentBeamHullPtLst starts as the current beam's outline points and is re-sorted by
            // y or x for each candidate. nearbyBeamGeometryPointList is cleared and refilled with
            // each candidate's outline.
            List<XZPoint> currentBeamHullPtLst = new List<XZPoint>();
            List<XZPoint> nearbyBeamGeometryPointList = new List<XZPoint>();

            currentBeamHullPtLst.AddRange(beam.SemanticsObj.Points);

            // Maps each surviving candidate to its angle against the current beam. The final
            // ranking reads it, and so does the break-cross test on the relation path.
            Dictionary<XZAppBeam, double> nearbyBeamAngleDic = new Dictionary<XZAppBeam, double>();

            // For a candidate, keeps the pair of cross-section segments and the four projection
            // points that the dislocation test needs after the winner is chosen.
            Dictionary<XZAppBeam, Dictionary<List<XZLine>, List<XZPoint>>> nearbyBeamLineaToPointDic = new Dictionary<XZAppBeam, Dictionary<List<XZLine>, List<XZPoint>>>();

            // Wraps the first top edge as an XZLine so IsHorizontalLine can be checked together
            // with each candidate's top line to pick the y-based or x-based position test.
            XZLine currentBeamTopLine2 = new XZLine(beam.TopLineList.First().MinPoint, beam.TopLineList.First().MaxPoint);
            
           

            // 寻找下一根梁
            if (toUpOrRightDirection)
            {
                // Upward or rightward search. A non-null nextZuHandle means the row continues
                // through that pillar or wall. A null one means the leading end has no support, so
                // neighbours come from beam-to-beam relations instead.
                if (openDebug)
                {
                    ApplicationLogHelper.Info("To up or right direction");
                }

                if (nextZuHandle != null)
                {
                    #region
                    // Initial candidates are every other beam in beamList whose start or end
                    // support is exactly this pillar or wall.
                    List<XZAppBeam> subBeamList = beamList.FindAll(a => a.handle != beam.handle && ((a.IsStartZhu && a.StartZhuHandle.Equals(nextZuHandle)) || (a.IsEndZhu && a.EndZhuHandle.Equals(nextZuHandle))));
                    XZAppObject pillarOrWall = new XZAppObject();
                    // The support is looked up among pillars first, then among walls. Its handle
                    // is read right after, so nextZuHandle must name an entry in one of the two
                    // lists.
                    pillarOrWall = pillarList.Find(a => a.handle == nextZuHandle);

                    if (pillarOrWall == null)
                    {
                        pillarOrWall = wallList.Find(a => a.handle == nextZuHandle);
                    }
                    if (openDebug)
                    {
                        ApplicationLogHelper.Info("current pillarOrWall.handle = " + pillarOrWall.handle);
                    }

                  
                    // The relation-graph key with the same handle as the support. When there is
                    // none, only the beams attached directly to the support stay candidates.
                    XZSemantic searchedSemantic = tmpSemantic_RelationDic.Keys.ToList().Find(a => a.handle == pillarOrWall.handle) as XZSemantic;

                    #region conditionPara
                    // Accepted relation values between the support and another pillar or wall, one
                    // set per geometry pairing: common geometry, rectangle to rectangle, and
                    // rectangle to parallel lines.
                    List<int> comGeometryInsection = new List<int>();
                    List<int> recToRecInsection = new List<int>();
                    List<int> recToParallelLineInsection = new List<int>();

                    comGeometryInsection.Add(Convert.ToInt32(XZ_RelationComGeometryToOther.VerticalMaxDistanceMatched));
                    comGeometryInsection.Add(Convert.ToInt32(XZ_RelationComGeometryToOther.IsProjected));
                    recToRecInsection.Add(Convert.ToInt32(XZ_RelationRecToRec.TopProjected));
                    recToRecInsection.Add(Convert.ToInt32(XZ_RelationRecToRec.MiddleProjected));
                    recToRecInsection.Add(Convert.ToInt32(XZ_RelationRecToRec.BottomProjected));
                    recToParallelLineInsection.Add(Convert.ToInt32(XZ_RelationRecToParallel.IsProjected));
                    // Read through the indexer, so the support's handle must be a key of
                    // handleToSemanticDict even when searchedSemantic is null.
                    XZSemantic pillarOrWallSemantic = handleToSemanticDict[pillarOrWall.handle];
                    #endregion

                    if (searchedSemantic != null)
                    {

                        // Relations from the support whose other side is owned by a pillar or a
                        // wall.
                        List<XZ_RelationEntity> relationEntityList = tmpSemantic_RelationDic[searchedSemantic].FindAll(a => ((XZSemantic)a.GetREntity(searchedSemantic)).OwnerObject == EnumRelation.XZ_EAllObect.Pillar || ((XZSemantic)a.GetREntity(searchedSemantic)).OwnerObject == EnumRelation.XZ_EAllObect.Wall);

                        if (relationEntityList != null && relationEntityList.Count >= 1)
                        {
                            // A related support is kept only if its relation value is in the set
                            // for its geometry pairing. Common geometry on either side uses
                            // comGeometryInsection, and two rectangles use recToRecInsection. A
                            // rectangle paired with parallel lines, either way round, uses
                            // recToParallelLineInsection.
                            relationEntityList = relationEntityList.FindAll(a =>
                                ((searchedSemantic.GeometryType == EnumRelation.XZ_GeometryType.COMMON_GEOMETRY || ((XZSemantic)a.GetREntity(pillarOrWallSemantic)).GeometryType == EnumRelation.XZ_GeometryType.COMMON_GEOMETRY) && comGeometryInsection.Contains(a.GetPRelationValue(searchedSemantic))) ||
                                (searchedSemantic.GeometryType == EnumRelation.XZ_GeometryType.RECTANGLE && ((XZSemantic)a.GetREntity(searchedSemantic)).GeometryType == EnumRelation.XZ_GeometryType.RECTANGLE && recToRecInsection.Contains(a.GetPRelationValue(searchedSemantic))) ||
                                (((searchedSemantic.GeometryType == EnumRelation.XZ_GeometryType.RECTANGLE && ((XZSemantic)a.GetREntity(searchedSemantic)).GeometryType == EnumRelation.XZ_GeometryType.PARALLELLINE) || (searchedSemantic.GeometryType == EnumRelation.XZ_GeometryType.PARALLELLINE && ((XZSemantic)a.GetREntity(searchedSemantic)).GeometryType == EnumRelation.XZ_GeometryType.RECTANGLE)) && recToParallelLineInsection.Contains(a.GetPRelationValue(searchedSemantic)))
                            );
                        }

                        // Beams whose start support is one of these related supports join the
                        // candidates, so the row may pass over to a neighbouring support. The same
                        // beam can enter the list twice; the angle dictionary then logs the repeat
                        // instead of adding it.
                        foreach (XZ_RelationEntity item in relationEntityList)
                        {
                            XZObject subObject = item.GetREntity(searchedSemantic);
                            subBeamList.AddRange(beamList.FindAll(a => a.IsStartZhu && a.StartZhuHandle.Equals(subObject.handle)).ToList());
                        }
                    }


                    // Runs backwards so RemoveAt(i) never shifts items not yet visited. Whatever
                    // remains after the loop has passed every filter.
                    for (int i = subBeamList.Count - 1; i >= 0; i--)
                    {
                        XZAppBeam nearbyBeam = subBeamList[i];
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("check nearbyBeam.handle = " + nearbyBeam.handle);
                        }

                        // Candidates lacking either edge list are dropped, since every step below
                        // reads First() of both.
                        if (nearbyBeam.TopLineList.Count == 0 || nearbyBeam.BottomLineList.Count == 0)
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××remove it for currentBeam.TopLineList.Count == " + nearbyBeam.TopLineList.Count + " and currentBeam.BottomLineList.Count == " + nearbyBeam.BottomLineList.Count);
                            }

                            subBeamList.RemoveAt(i);
                            continue;
                        }

                        // Already-found beams are dropped. This keeps the recursion from looping
                        // back, and each call then adds a beam not seen before. The dictionary
                        // lookup feeds only the debug log, naming the search that first claimed
                        // the beam.
                        if (allFindedBeamHandles.Contains(nearbyBeam.handle))
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("remove it for allFindedBeamHandles contain it");
                                KeyValuePair<string, List<string>> item = startBeamHandleToFindedBeamHandlesDic.FirstOrDefault(a => a.Value.Contains(nearbyBeam.handle));
                                if (item.Key != null)
                                {
                                    ApplicationLogHelper.Info("×××××××××contain list start search handle = " + item.Key);
                                }
                            }

                            subBeamList.RemoveAt(i);
                            continue;
                        }
                        // Angle between the two beams' top edges, each taken from its first
                        // segment's MinPoint to its last segment's MaxPoint.
                        double angle = ConSet.TwoLineAngleXZNew(
                            beam.TopLineList.First().MinPoint, beam.TopLineList.Last().MaxPoint,
                            nearbyBeam.TopLineList.First().MinPoint, nearbyBeam.TopLineList.Last().MaxPoint);

                        // After TransferAngle, a candidate is kept only if the angle is below 30°
                        // (about 0.524 rad) or within 30° of π, so it runs roughly along the
                        // current beam in either sense. Example: 1.0 rad is dropped, while 2.9 rad
                        // is kept because |2.9 - π| ≈ 0.24.
                        angle = ConSet.TransferAngle(angle);

                        //direction must like beam not through remove it
                        if (angle >= 30 * Math.PI / 180 && Math.Abs(angle - Math.PI) >= 30 * Math.PI / 180)
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××Don't matched the angle and remove it, Math.Abs(angle) = " + Math.Abs(angle));
                            }
                            subBeamList.RemoveAt(i);
                            continue;
                        }

                        // The candidate's outline is reloaded because the list was re-sorted for
                        // the previous candidate.
                        nearbyBeamGeometryPointList.Clear();
                        nearbyBeamGeometryPointList.AddRange(nearbyBeam.SemanticsObj.Points);

                        XZLine nearbyBeamTopLine = new XZLine(nearbyBeam.TopLineList.First().MinPoint, nearbyBeam.TopLineList.First().MaxPoint);
                        // When neither top line is horizontal, the position test runs along y.
                        // Otherwise it runs along x.
                        if (!currentBeamTopLine2.IsHorizontalLine && !nearbyBeamTopLine.IsHorizontalLine)
                        {
                            // Sorting both outlines by y makes Last() the highest point of each.
                            currentBeamHullPtLst = currentBeamHullPtLst.OrderBy(a => a.y).ToList();

                            nearbyBeamGeometryPointList = nearbyBeamGeometryPointList.OrderBy(a => a.y).ToList();
                            XZPoint currentBeamHullLastPt = currentBeamHullPtLst.Last();
                            XZPoint currentBeamGeometryLastPt = nearbyBeamGeometryPointList.Last();

                            // Only a row of two or more beams gets the y test. The beam before the
                            // current one (index Count-2) shows the travel direction along y. If
                            // it lies lower, the candidate must reach at least the current beam's
                            // highest point and keep its centroid no lower; otherwise both must
                            // not be higher.
                            if (beamRow.BeamList.Count >= 2)
                            {
                                // Example: previous centroid y = 0 and current y = 3000 means
                                // climbing. A candidate whose top is at 2500 while the current top
                                // is at 4000 is dropped.
                                if (beamRow.BeamList[beamRow.BeamList.Count - 2].Centroid.y < beam.Centroid.y)
                                {
                                    if (currentBeamGeometryLastPt.y < currentBeamHullLastPt.y || nearbyBeam.SemanticsObj.Centroid.y < beam.SemanticsObj.Centroid.y)
                                    {
                                        if (openDebug)
                                        {
                                            ApplicationLogHelper.Info("×××××××××nearbyBeamMaxPoint.y < searchedBeamMaxPoint.y || nearbyBeam.SemanticsObj.Centroid.y < beam.SemanticsObj.Centroid.y");

                                        }
                                        subBeamList.RemoveAt(i);
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (currentBeamGeometryLastPt.y > currentBeamHullLastPt.y || nearbyBeam.SemanticsObj.Centroid.y > beam.SemanticsObj.Centroid.y)
                                    {
                                        if (openDebug)
                                        {
                                            ApplicationLogHelper.Info("×××××××××nearbyBeamMaxPoint.y > searchedBeamMaxPoint.y || nearbyBeam.SemanticsObj.Centroid.y > beam.SemanticsObj.Centroid.y");

                                        }
                                        subBeamList.RemoveAt(i);
                                        continue;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With a horizontal top line on either side, both outlines are sorted
                            // by x so Last() is the right-most point.
                            currentBeamHullPtLst = currentBeamHullPtLst.OrderBy(a => a.x).ToList();

                            nearbyBeamGeometryPointList = nearbyBeamGeometryPointList.OrderBy(a => a.x).ToList();
                            XZPoint currentBeamHullLastPt = currentBeamHullPtLst.Last();

                            // Rightward search: the candidate's right-most point must reach at
                            // least the current beam's right-most point, and its centroid must not
                            // lie left of the current centroid.
                            if (nearbyBeamGeometryPointList.Last().x < currentBeamHullLastPt.x || nearbyBeam.SemanticsObj.Centroid.x < beam.SemanticsObj.Centroid.x)
                            {
                                if (openDebug)
                                {
                                    ApplicationLogHelper.Info("×××××××××nearbyBeamMaxPoint.x < searchedBeamMaxPoint.x || nearbyBeam.SemanticsObj.Centroid.x < beam.SemanticsObj.Centroid.x");
                                }
                                subBeamList.RemoveAt(i);
                                continue;
                            }
                        }

                        // The candidate's end cross-section is built at its end nearest
                        // firstPoint: its top-edge endpoint closer to firstPoint, and that point's
                        // perpendicular foot on the candidate's bottom edge.
                        XZObject searchedBeamTopLineObject = nearbyBeam.TopLineList.First();
                        XZObject searchedBeamBottomLineObject = nearbyBeam.BottomLineList.First();
                        XZLine searchedVecEvery = new XZLine();


                        
                        double recentPoint_x = 0d; double recentPoint_y = 0d;
                        XZPoint PecentroidXZPoint = new XZPoint();

                        XZPoint searchedBeamTopLineMinPoint = new XZPoint();
                        // Distance to firstPoint decides which top-edge endpoint faces the current
                        // beam. On a tie, MaxPoint is used.
                        if (searchedBeamTopLineObject.MinPoint.DistanceTo(firstPoint) < searchedBeamTopLineObject.MaxPoint.DistanceTo(firstPoint))
                        {
                            searchedBeamTopLineMinPoint = searchedBeamTopLineObject.MinPoint;
                        }
                        else
                        {
                            searchedBeamTopLineMinPoint = searchedBeamTopLineObject.MaxPoint;
                        }

                        ConSet.CalPfoot(searchedBeamTopLineMinPoint.x, searchedBeamTopLineMinPoint.y, 
                            searchedBeamBottomLineObject.MinPoint.x, searchedBeamBottomLineObject.MinPoint.y, 
                            searchedBeamBottomLineObject.MaxPoint.x, searchedBeamBottomLineObject.MaxPoint.y, 
                            out recentPoint_x, out recentPoint_y);
                        PecentroidXZPoint = new XZPoint(recentPoint_x, recentPoint_y);
                        searchedVecEvery.MinPoint = searchedBeamTopLineMinPoint;
                        searchedVecEvery.MaxPoint = PecentroidXZPoint;
                        
                        //distance like beam not through just remove it
                        List<double> vecProjectLengthList = new List<double>();
                        // isDisjointLineProjectionRepeatXZNew fills vecProjectLengthList for the
                        // two cross-sections. If the smaller of the first and last lengths is 50
                        // or more, the candidate is dropped. Example: [60, 80] gives 60 and drops
                        // it, [60, 20] gives 20 and keeps it, and an empty list keeps it.
                        ConSet.isDisjointLineProjectionRepeatXZNew(currentBeamCenterLine, searchedVecEvery, null, vecProjectLengthList);
                        if (vecProjectLengthList.Count > 0 && Math.Min(vecProjectLengthList.First(), vecProjectLengthList.Last()) >= 50)
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××Don't matched the vec projection repeat and remove it");
                            }
                            subBeamList.RemoveAt(i);
                            continue;
                        }

                        #region

                        // Runs only when the angle is at least 0.03 rad from both 0 and π, so
                        // near-parallel candidates skip it. Each beam's centre line joins the
                        // midpoints of its top and bottom MinPoints and of its MaxPoints.
                        if (angle >= 0.03 && Math.Abs(angle - Math.PI) >= 0.03)
                        {
                            XZPoint currentBeamCenterPoint = new XZPoint((beam.TopLineList.First().MinPoint.x + beam.BottomLineList.First().MinPoint.x) / 2, (beam.TopLineList.First().MinPoint.y + beam.BottomLineList.First().MinPoint.y) / 2);
                            XZPoint currentBeamCenterPoint2 = new XZPoint((beam.TopLineList.First().MaxPoint.x + beam.BottomLineList.First().MaxPoint.x) / 2, (beam.TopLineList.First().MaxPoint.y + beam.BottomLineList.First().MaxPoint.y) / 2);
                            XZPoint searchedBeamCenterPoint = new XZPoint((searchedBeamTopLineObject.MinPoint.x + searchedBeamBottomLineObject.MinPoint.x) / 2, (searchedBeamTopLineObject.MinPoint.y + searchedBeamBottomLineObject.MinPoint.y) / 2);
                            XZPoint searchedBeamCenterPoint2 = new XZPoint((searchedBeamTopLineObject.MaxPoint.x + searchedBeamBottomLineObject.MaxPoint.x) / 2, (searchedBeamTopLineObject.MaxPoint.y + searchedBeamBottomLineObject.MaxPoint.y) / 2);

                            XZLine currentBeamCenterLine1 = new XZLine(currentBeamCenterPoint, currentBeamCenterPoint2);
                            XZLine searchedBeamCenterLine = new XZLine(searchedBeamCenterPoint, searchedBeamCenterPoint2);

                            XZPoint intersectPoint = new XZPoint();
                            // When the two centre lines intersect, their four endpoints are
                            // collected. For a horizontal candidate they are sorted by x;
                            // otherwise they stay in insertion order.
                            if (ConSet.GetIntersection(currentBeamCenterLine1.StartPoint, currentBeamCenterLine1.EndPoint, searchedBeamCenterLine.MinPoint, searchedBeamCenterLine.MaxPoint, ref intersectPoint))
                            {
                                List<XZPoint> allPoint = new List<XZPoint>();
                                allPoint.Add(currentBeamCenterLine1.StartPoint);
                                allPoint.Add(currentBeamCenterLine1.EndPoint);
                                allPoint.Add(searchedBeamCenterLine.StartPoint);
                                allPoint.Add(searchedBeamCenterLine.EndPoint);
                                if (ConSet.isHorizLineXZ(searchedBeamTopLineObject))
                                {
                                    allPoint = allPoint.OrderBy(a => a.x).ToList();
                                }
                                // d1 is the span between the first and last collected points, and
                                // d2 and d3 are their distances to the crossing. The candidate is
                                // dropped when both are at least d1, meaning the crossing lies
                                // outside the span. Example: x values 0, 10, 12, 20 with the
                                // crossing at 50 give d1 = 20, d2 = 50, d3 = 30, so it is dropped;
                                // a crossing at 11 gives 11 and 9, so it is kept.
                                double d1 = allPoint.First().DistanceTo(allPoint.Last());
                                double d2 = allPoint.First().DistanceTo(intersectPoint);
                                double d3 = allPoint.Last().DistanceTo(intersectPoint);
                                if (d1 <= d2 && d1 <= d3)
                                {
                                    if (openDebug)
                                    {
                                        ApplicationLogHelper.Info("×××××××××Don't matched the direction angle between 150 and 210");
                                    }
                                    subBeamList.RemoveAt(i);
                                    continue;
                                } 
                            }
                        }
                        #endregion

                        // The first angle recorded for a beam is kept. A repeated candidate only
                        // produces a log line.
                        if (!nearbyBeamAngleDic.ContainsKey(nearbyBeam))
                        {
                            nearbyBeamAngleDic.Add(nearbyBeam, angle);
                        }
                        else
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("×××××××× !nearbyBeamAngleDic.ContainsKey(nearbyBeam)");
                            }
                        }
                    }

                    // With no candidate left, the search from this support ends and the row stays
                    // as it is.
                    if (subBeamList.Count > 0)
                    {
                        #region
                        if (subBeamList.Count >= 2)
                        {
                            // Ranking key is min(angle, |angle - π|), the deviation from a
                            // straight continuation in either sense. Example: angles 0.10 and 3.00
                            // give keys 0.10 and about 0.14, so the first beam wins.
                            subBeamList = subBeamList.OrderBy(a => Math.Min(nearbyBeamAngleDic[a], Math.Abs(nearbyBeamAngleDic[a] - Math.PI))).ToList();
                        }
                        #endregion
                        XZAppBeam nextBeam = subBeamList.First();

                        // The winner joins the row and the found list, and on this path the
                        // current beam is marked IsBreakCross.
                        beamRow.BeamList.Add(nextBeam);
                        allFindedBeamHandles.Add(nextBeam.handle);
                        beam.IsBreakCross = true;

                        // The winner leaves through its other end. If its end support is the
                        // current one, the search continues from its start support; otherwise from
                        // its end support. Beams added through a related support started there, so
                        // they continue from their end support.
                        if (nextBeam.EndZhuHandle == nextZuHandle)
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@ Found next beam handle = " + nextBeam.handle + " and nextZhuHandle = " + nextBeam.StartZhuHandle);
                            }
                            FindNextBeamNew(nextBeam, beamRow, toUpOrRightDirection, allFindedBeamHandles, nextBeam.StartZhuHandle, openDebug, firstBeamIsHorizontal);
                        }
                        else
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@ Found next beam handle = " + nextBeam.handle + " and nextZhuHandle = " + nextBeam.EndZhuHandle);
                            }
                            FindNextBeamNew(nextBeam, beamRow, toUpOrRightDirection, allFindedBeamHandles, nextBeam.EndZhuHandle, openDebug, firstBeamIsHorizontal);
                        }

                        // The recursive call has built the rest of the row, so this call stops.
                        return;
                    }
                    else if (openDebug)
                    {
                        // Resetting openDebug changes only this call's local copy; it silences the
                        // remaining log lines here.
                        openDebug = false;
                        ApplicationLogHelper.Info("×××××××××subBeamList.Count == 0, search end");
                    }
                    #endregion
                }
                else
                {
                    // Relation path, used when the current beam's leading end has no support.
                    List<XZ_RelationEntity> tmpNearbyRelationList = new List<XZ_RelationEntity>();
                    List<XZ_RelationEntity> nearbyRelationList2 = new List<XZ_RelationEntity>();
                    // Collects relations from the current beam's semantic to semantics owned by
                    // beams. If the beam has no entry, the list stays empty and the search ends.
                    if (tmpSemantic_RelationDic.ContainsKey(beam.SemanticsObj))
                    {
                        tmpNearbyRelationList.AddRange(tmpSemantic_RelationDic[beam.SemanticsObj].Where(a => a.GetREntity(beam.SemanticsObj) is XZSemantic && ((XZSemantic)a.GetREntity(beam.SemanticsObj)).OwnerObject == EnumRelation.XZ_EAllObect.Beam).ToList());
                    }

                    // An unfiltered copy for the seat check, because tmpNearbyRelationList shrinks
                    // while the loop runs.
                    nearbyRelationList2.AddRange(tmpNearbyRelationList);

                    // Every relation still in tmpNearbyRelationList after the loop has had its
                    // beam appended here: each branch below either removes the relation or reaches
                    // the Add. A non-empty relation list therefore guarantees nextBeamList.First()
                    // exists.
                    List<XZAppBeam> nextBeamList = new List<XZAppBeam>();
                    for (int i = tmpNearbyRelationList.Count - 1; i >= 0; i--)
                    {
                        XZ_RelationEntity relation = tmpNearbyRelationList[i];
                        XZObject nearbyBeamSemantic = relation.GetREntity(beam.SemanticsObj);
                        XZAppBeam nearbyBeam = null;
                        // The candidate beam is found through the relation's REntity handle. A
                        // handle missing from beamHandleDict removes the relation.
                        if (!beamHandleDict.TryGetValue(relation.REntity.handle, out nearbyBeam))
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××beamHandleDict don't contain nearbyBeam handle = " + relation.REntity.handle);
                            }
                            tmpNearbyRelationList.RemoveAt(i);
                        }
                        else
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("check nearbyBeam.handle = " + nearbyBeam.handle);
                            }

                            // Already-found beams are dropped so the row never revisits a beam.
                            // The extra lookup only names the claiming search in the log.
                            if (allFindedBeamHandles.Contains(nearbyBeam.handle))
                            {
                                if (openDebug)
                                {
                                    ApplicationLogHelper.Info("allFindedBeamHandles.Contains(nearbyBeam.handle)");
                                    KeyValuePair<string, List<string>> item = startBeamHandleToFindedBeamHandlesDic.FirstOrDefault(a => a.Value.Contains(nearbyBeam.handle));
                                    if (item.Key != null)
                                    {
                                        ApplicationLogHelper.Info("×××××××××contain list start search handle = " + item.Key);
                                    }
                                }

                                tmpNearbyRelationList.RemoveAt(i);
                            }
                            else
                            {
                                //direction must like beam not through removeit
                                float angle = ConSet.TransferAngle(relation.Angle);
                                // Uses the relation's stored Angle, normalized and kept as float,
                                // with the same 30° window around 0 and π as the support path.
                                if (angle >= 30 * Math.PI / 180 && Math.Abs(angle - Math.PI) >= 30 * Math.PI / 180)
                                {
                                    if (openDebug)
                                    {
                                        ApplicationLogHelper.Info("×××××××××angle > 30");
                                    }
                                    tmpNearbyRelationList.RemoveAt(i);
                                }
                                else
                                {
                                    //distance like beam not through just remove it
                                    nearbyBeamGeometryPointList.Clear();
                                    // Same position test as the support path: along y when neither
                                    // top line is horizontal, along x otherwise. The row's beam
                                    // before the current one sets the y direction.
                                    nearbyBeamGeometryPointList.AddRange(nearbyBeam.SemanticsObj.Points);
                                    XZLine nearbyBeamTopLine = new XZLine(nearbyBeam.TopLineList.First().MinPoint, nearbyBeam.TopLineList.First().MaxPoint);
                                    if (!currentBeamTopLine2.IsHorizontalLine && !nearbyBeamTopLine.IsHorizontalLine)
                                    {
                                        currentBeamHullPtLst = currentBeamHullPtLst.OrderBy(a => a.y).ToList();

                                        nearbyBeamGeometryPointList = nearbyBeamGeometryPointList.OrderBy(a => a.y).ToList();
                                        XZPoint currentBeamHullLastPt = currentBeamHullPtLst.Last();
                                        XZPoint nearbyBeamGeometryLastPt = nearbyBeamGeometryPointList.Last();

                                        if (beamRow.BeamList.Count >= 2)
                                        {
                                            if (beamRow.BeamList[beamRow.BeamList.Count - 2].Centroid.y < beam.Centroid.y)
                                            {
                                                // Climbing row: a candidate topping out below the
                                                // current beam's highest point, or with a lower
                                                // centroid, is removed.
                                                if (nearbyBeamGeometryLastPt.y < currentBeamHullLastPt.y || nearbyBeam.SemanticsObj.Centroid.y < beam.SemanticsObj.Centroid.y)
                                                {
                                                    if (openDebug)
                                                    {
                                                        ApplicationLogHelper.Info("×××××××××nearbyBeamMaxPoint.y < searchedBeamMaxPoint.y || nearbyBeam.SemanticsObj.Centroid.y < beam.SemanticsObj.Centroid.y");

                                                    }
                                                    tmpNearbyRelationList.RemoveAt(i);
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if (nearbyBeamGeometryLastPt.y > currentBeamHullLastPt.y || nearbyBeam.SemanticsObj.Centroid.y > beam.SemanticsObj.Centroid.y)
                                                {
                                                    if (openDebug)
                                                    {
                                                        ApplicationLogHelper.Info("×××××××××nearbyBeamMaxPoint.y > searchedBeamMaxPoint.y || nearbyBeam.SemanticsObj.Centroid.y > beam.SemanticsObj.Centroid.y");

                                                    }
                                                    tmpNearbyRelationList.RemoveAt(i);
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        currentBeamHullPtLst = currentBeamHullPtLst.OrderBy(a => a.x).ToList();

                                        nearbyBeamGeometryPointList = nearbyBeamGeometryPointList.OrderBy(a => a.x).ToList();
                                        XZPoint currentBeamHullLastPt = currentBeamHullPtLst.Last();

                                        XZPoint nearbyBeamGeometryLastPt = nearbyBeamGeometryPointList.Last();

                                        // Rightward: a candidate not reaching the current
                                        // right-most x, or with a centroid further left, is
                                        // removed.
                                        if (nearbyBeamGeometryLastPt.x < currentBeamHullLastPt.x || nearbyBeam.SemanticsObj.Centroid.x < beam.SemanticsObj.Centroid.x)
                                        {
                                            if (openDebug)
                                            {
                                                ApplicationLogHelper.Info("×××××××××nearbyBeamMaxPoint.x < searchedBeamMaxPoint.x || nearbyBeam.SemanticsObj.Centroid.x < beam.SemanticsObj.Centroid.x");
                                            }
                                            tmpNearbyRelationList.RemoveAt(i);
                                            continue;
                                        }
                                    }

                                    // Candidate cross-section at its end nearest firstPoint, built
                                    // exactly as on the support path.
                                    XZObject nearbyBeamTopLineObject = nearbyBeam.TopLineList.First();
                                    XZObject nearbyBeamBottomLineObject = nearbyBeam.BottomLineList.First() as XZObject;
                                    XZLine nearbyVec = new XZLine();

                                   
                                    double pfootx = 0d; double pfooty = 0d;
                                    XZPoint nearbyBeamTopLineMinPoint = new XZPoint();

                                    if (nearbyBeamTopLineObject.MinPoint.DistanceTo(firstPoint) < nearbyBeamTopLineObject.MaxPoint.DistanceTo(firstPoint))
                                    {
                                        nearbyBeamTopLineMinPoint = nearbyBeamTopLineObject.MinPoint;
                                    }
                                    else
                                    {
                                        nearbyBeamTopLineMinPoint = nearbyBeamTopLineObject.MaxPoint;
                                    }

                                    ConSet.CalPfoot(nearbyBeamTopLineMinPoint.x, nearbyBeamTopLineMinPoint.y, 
                                        nearbyBeamBottomLineObject.MinPoint.x, nearbyBeamBottomLineObject.MinPoint.y, 
                                        nearbyBeamBottomLineObject.MaxPoint.x, nearbyBeamBottomLineObject.MaxPoint.y, 
                                        out pfootx, out pfooty);
                                    XZPoint pcentroid = new XZPoint(pfootx, pfooty);
                                    nearbyVec.MinPoint = nearbyBeamTopLineMinPoint;
                                    nearbyVec.MaxPoint = pcentroid;

                                    List<double> vecProjectLengthList = new List<double>();
                                    List<XZPoint> vecProjectPointList = new List<XZPoint>();
                                    // Here the projection points are also collected. They are
                                    // stored below for the dislocation test when this candidate
                                    // wins.
                                    ConSet.isDisjointLineProjectionRepeatXZNew(currentBeamCenterLine, nearbyVec, vecProjectPointList, vecProjectLengthList);
                                    if (vecProjectLengthList.Count > 0 && Math.Min(vecProjectLengthList.First(), vecProjectLengthList.Last()) >= 50)
                                    {
                                        if (openDebug)
                                        {
                                            ApplicationLogHelper.Info("×××××××××Don't matched the vec projection repeat and remove it");
                                        }
                                        tmpNearbyRelationList.RemoveAt(i);
                                    }
                                    else
                                    {
                                        // Seat check: asks whether some beam lies across the line
                                        // joining the two centroids.
                                        XZPoint midConnectLinePoint = new XZPoint();
                                        XZLine midConnectLine = new XZLine();
                                        midConnectLine.MinPoint = beam.Centroid;
                                        midConnectLine.MaxPoint = nearbyBeam.Centroid;
                                        // From the unfiltered relations, neighbours of the current
                                        // beam with NearDistance under 100, excluding the
                                        // candidate itself.
                                        List<XZ_RelationEntity> maybeSeatTmpNearbyRelationList = nearbyRelationList2.FindAll(a => a.NearDistance < 100).FindAll(a => a.GetREntity(beam.SemanticsObj).handle != nearbyBeam.SemanticsObj.handle);
                                        List<XZObject> maybeSeatTmpNearbyObjectList = new List<XZObject>();

                                        foreach (XZ_RelationEntity item in maybeSeatTmpNearbyRelationList)
                                        {
                                            XZObject beamNearbyObject = item.GetAnotherREntity(beam.SemanticsObj);
                                            maybeSeatTmpNearbyObjectList.Add(beamNearbyObject);
                                            if (openDebug)
                                            {
                                                ApplicationLogHelper.Info("Search may seat beamNearby beam.handle = " + beamNearbyObject.handle);
                                            }
                                        }
                                        // All beam neighbours of the candidate. Read through the
                                        // indexer, so the candidate's semantic must be a key of
                                        // tmpSemantic_RelationDic.
                                        List<XZ_RelationEntity> maybeSeatTmpNearbyRelationList2 = tmpSemantic_RelationDic[nearbyBeam.SemanticsObj].Where(a => a.GetREntity(nearbyBeam.SemanticsObj) is XZSemantic && ((XZSemantic)a.GetREntity(nearbyBeam.SemanticsObj)).OwnerObject == EnumRelation.XZ_EAllObect.Beam).ToList();
                                        List<XZObject> maybeSeatTmpNearbyObjectList2 = new List<XZObject>();

                                        foreach (XZ_RelationEntity item in maybeSeatTmpNearbyRelationList2)
                                        {
                                            XZObject beamNearbyObject = item.GetAnotherREntity(nearbyBeam.SemanticsObj);
                                            maybeSeatTmpNearbyObjectList2.Add(beamNearbyObject);
                                            if (openDebug)
                                            {
                                                ApplicationLogHelper.Info("Search may seat nearbyBeam nearby beam.handle = " + beamNearbyObject.handle);
                                            }
                                        }
                                        // Looks for an object in both neighbour lists whose first
                                        // and last sub-objects both intersect the centroid line.
                                        // Without such a shared beam in between, the candidate
                                        // survives only if its NearDistance is within
                                        // Fabric.MAX_LIANG_MARGIN.
                                        if (maybeSeatTmpNearbyObjectList.Intersect(maybeSeatTmpNearbyObjectList2).ToList().Find(a => ConSet.GetIntersection(midConnectLine.StartPoint, midConnectLine.EndPoint, (a as XZGeometryEnity).SubObjectList.First().MinPoint, (a as XZGeometryEnity).SubObjectList.First().MaxPoint, ref midConnectLinePoint) && ConSet.GetIntersection(midConnectLine.StartPoint, midConnectLine.EndPoint, (a as XZGeometryEnity).SubObjectList.Last().MinPoint, (a as XZGeometryEnity).SubObjectList.Last().MaxPoint, ref midConnectLinePoint)) == null)
                                        {
                                            if (openDebug)
                                            {
                                                ApplicationLogHelper.Info("Don't matched the seat restriction");
                                            }
                                            if (relation.NearDistance > Fabric.MAX_LIANG_MARGIN)
                                            {
                                                if (openDebug)
                                                {
                                                    ApplicationLogHelper.Info("×××××××××NearDistance > Fabric.MAX_LIANG_MARGIN");
                                                }
                                                tmpNearbyRelationList.RemoveAt(i);
                                                continue;
                                            }
                                        }

                                        // For non-parallel beams (at least 0.01 rad from 0 and π),
                                        // LineToLineRelation compares the centre lines.
                                        // relation1.Angle must fall within 150°–210° (about
                                        // 2.618–3.665 rad); for example 3.0 is kept and 2.0
                                        // removed.
                                        if (Math.Abs(angle) >= 0.01 && Math.Abs(angle - Math.PI) >= 0.01)
                                        {
                                            XZPoint currentBeamCenterPoint = new XZPoint((beam.TopLineList.First().MinPoint.x + beam.BottomLineList.First().MinPoint.x) / 2, (beam.TopLineList.First().MinPoint.y + beam.BottomLineList.First().MinPoint.y) / 2);
                                            XZPoint currentBeamCenterPoint2 = new XZPoint((beam.TopLineList.First().MaxPoint.x + beam.BottomLineList.First().MaxPoint.x) / 2, (beam.TopLineList.First().MaxPoint.y + beam.BottomLineList.First().MaxPoint.y) / 2);
                                            XZPoint searchedBeamCenterPoint = new XZPoint((nearbyBeamTopLine.MinPoint.x + nearbyBeamBottomLineObject.MinPoint.x) / 2, (nearbyBeamTopLine.MinPoint.y + nearbyBeamBottomLineObject.MinPoint.y) / 2);
                                            XZPoint searchedBeamCenterPoint2 = new XZPoint((nearbyBeamTopLine.MaxPoint.x + nearbyBeamBottomLineObject.MaxPoint.x) / 2, (nearbyBeamTopLine.MaxPoint.y + nearbyBeamBottomLineObject.MaxPoint.y) / 2);

                                            XZLine currentBeamCenterLine1 = new XZLine(currentBeamCenterPoint, currentBeamCenterPoint2);
                                            XZLine searchedBeamCenterLine = new XZLine(searchedBeamCenterPoint, searchedBeamCenterPoint2);

                                            XZ_RelationEntity relation1 = new XZ_RelationEntity();
                                            RelationMethod.LineToLineRelation(currentBeamCenterLine1, searchedBeamCenterLine, ref relation1, (double)Fabric.NearMaxDistance, (double)Fabric.VerticalMaxDistance);

                                            if (relation1.Angle < 150 * Math.PI / 180 || relation1.Angle > 210 * Math.PI / 180)
                                            {
                                                if (openDebug)
                                                {
                                                    ApplicationLogHelper.Info("×××××××××Don't matched the direction angle between 150 and 210");
                                                }
                                                tmpNearbyRelationList.RemoveAt(i);
                                                continue;
                                            }
                                        }

                                        // Accepted: the beam is appended and its angle recorded.
                                        // The first record wins for a beam reached through two
                                        // relations.
                                        nextBeamList.Add(nearbyBeam);

                                        if (!nearbyBeamAngleDic.ContainsKey(nearbyBeam))
                                        {
                                            nearbyBeamAngleDic.Add(nearbyBeam, angle);
                                        }
                                        else
                                        {
                                            if (openDebug)
                                            {
                                                ApplicationLogHelper.Info("×××××××× !nearbyBeamAngleDic.ContainsKey(nearbyBeam)");
                                            }
                                        }

                                        // Key is the pair [current cross-section, candidate
                                        // cross-section] and value the projection points. They are
                                        // stored only when exactly four points came back and the
                                        // beam has no entry yet.
                                        List<XZLine> tmpListLines = new List<XZLine>();
                                        tmpListLines.Add(currentBeamCenterLine);
                                        tmpListLines.Add(nearbyVec);

                                        if (vecProjectPointList.Count == 4 && !nearbyBeamLineaToPointDic.ContainsKey(nearbyBeam))
                                        {
                                            Dictionary<List<XZLine>, List<XZPoint>> tmpDict = new Dictionary<List<XZLine>, List<XZPoint>>();
                                            tmpDict.Add(tmpListLines, vecProjectPointList);
                                            nearbyBeamLineaToPointDic.Add(nearbyBeam, tmpDict);
                                        }

                                    }
                                }
                            }
                        }
                    }


                    // A non-empty relation list means nextBeamList holds the same accepted beams,
                    // so First() below is safe.
                    if (tmpNearbyRelationList.Count > 0)
                    {
                        #region
                        if (nextBeamList.Count >= 2)
                        {
                            // Same straightness ranking as the support path: the smaller of angle
                            // and |angle - π| comes first.
                            nextBeamList = nextBeamList.OrderBy(a => Math.Min(nearbyBeamAngleDic[a], Math.Abs(nearbyBeamAngleDic[a] - Math.PI))).ToList();
                        }
                        #endregion
                        XZAppBeam nextBeam = nextBeamList.First();

                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("@@@@@@@@@@@@@ Found next beam handle = " + nextBeam.handle);
                        }
                        // The winner joins the row and the found list before the break tests, so
                        // the next call sees it as the row's last beam.
                        beamRow.BeamList.Add(nextBeam);
                        allFindedBeamHandles.Add(nextBeam.handle);

                        //radian within 5 asing break, or left right move 30, break
                        double angle = nearbyBeamAngleDic[nextBeam];
                        // The current beam is marked IsBreakCross when the angle is at least 5°
                        // (about 0.0873 rad) from both 0 and π. Example: 0.2 rad marks it, 0.05
                        // rad does not.
                        if (angle >= 5 * Math.PI / 180 && Math.Abs(angle - Math.PI) >= 5 * Math.PI / 180)
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("IsBreakCross by angle");
                            }
                            beam.IsBreakCross = true;
                        }
                        else if(nearbyBeamLineaToPointDic.ContainsKey(nextBeam))
                        {
                            // Dislocation test for nearly straight continuations, using the stored
                            // cross-sections and projection points.
                            Dictionary<List<XZLine>, List<XZPoint>> tmpLineaToPointDic = nearbyBeamLineaToPointDic[nextBeam];
                            List<XZLine> firstKeyAndLastKey = tmpLineaToPointDic.First().Key;
                            XZLine firstLine = firstKeyAndLastKey.First();
                            XZLine lastLine = firstKeyAndLastKey.Last();
                            List<XZPoint> value = tmpLineaToPointDic.First().Value;
                            // Splits the four projection points into those within 0.1 of the
                            // current cross-section and the rest, which belong to the candidate's
                            // cross-section.
                            List<XZPoint> firstKeyAndLastValue = value.FindAll(a => ConSet.IsPtInLineNewXZ(a, firstLine.MinPoint, firstLine.MaxPoint, 0.1));
                            List<XZPoint> lastKeyAndLastValue = value.Except(firstKeyAndLastValue).ToList();
                            // d11 and d12 are the distances from the current cross-section's
                            // MinPoint and MaxPoint to the nearer of its projection points. d21
                            // and d22 are the same for the candidate's segment.
                            double d11 = firstLine.MinPoint.DistanceTo(firstKeyAndLastValue.First()) > firstLine.MinPoint.DistanceTo(firstKeyAndLastValue.Last()) ? firstLine.MinPoint.DistanceTo(firstKeyAndLastValue.Last()) : firstLine.MinPoint.DistanceTo(firstKeyAndLastValue.First());
                            double d12 = firstLine.MaxPoint.DistanceTo(firstKeyAndLastValue.First()) > firstLine.MaxPoint.DistanceTo(firstKeyAndLastValue.Last()) ? firstLine.MaxPoint.DistanceTo(firstKeyAndLastValue.Last()) : firstLine.MaxPoint.DistanceTo(firstKeyAndLastValue.First());
                            double d21 = lastLine.MinPoint.DistanceTo(lastKeyAndLastValue.First()) > lastLine.MinPoint.DistanceTo(lastKeyAndLastValue.Last()) ? lastLine.MinPoint.DistanceTo(lastKeyAndLastValue.Last()) : lastLine.MinPoint.DistanceTo(lastKeyAndLastValue.First());
                            double d22 = lastLine.MaxPoint.DistanceTo(lastKeyAndLastValue.First()) > lastLine.MaxPoint.DistanceTo(lastKeyAndLastValue.Last()) ? lastLine.MaxPoint.DistanceTo(lastKeyAndLastValue.Last()) : lastLine.MaxPoint.DistanceTo(lastKeyAndLastValue.First());
                            // If any of the four distances reaches 300, the current beam is marked
                            // IsBreakCross. Example: 0, 300, 20, 40 gives a maximum of 300, so it
                            // is marked.
                            if (Math.Max(Math.Max(d11, d12), Math.Max(d21, d22)) >= 300)
                            {
                                if (openDebug)
                                {
                                    ApplicationLogHelper.Info("IsBreakCross by dislocation dist > 300");
                                }
                                beam.IsBreakCross = true;
                            } 
                        }

                        // If the winner has an end support, it is marked IsBreakCross and the
                        // search continues through that support. Otherwise the next call uses the
                        // relation path again.
                        if (nextBeam.IsEndZhu)
                        {
                            nextBeam.IsBreakCross = true;
                            FindNextBeamNew(nextBeam, beamRow, toUpOrRightDirection, allFindedBeamHandles, nextBeam.EndZhuHandle, openDebug, firstBeamIsHorizontal);


                        }
                        else
                        {
                            FindNextBeamNew(nextBeam, beamRow, toUpOrRightDirection, allFindedBeamHandles, null, openDebug, firstBeamIsHorizontal);
                        }

                        // The recursive call has finished the row, so this call stops.
                        return;
                    }
                    else if (openDebug)
                    {
                        // Only the local flag changes; the row ends with the beams found so far.
                        openDebug = false;
                        ApplicationLogHelper.Info("×××××××××nearbyRelationList.Count == 0, search end");
                    }
                }

            }
            // Downward or leftward search: mirrors the upward block with the position tests
            // reversed. It runs only when the direction flag is false, since the upward block
            // never falls through to it.
            if (!toUpOrRightDirection)
            {
                if (openDebug)
                {
                    ApplicationLogHelper.Info("To down or left direction");
                }

                if (nextZuHandle != null)
                {

                    #region
                    // Same candidate set as upward, every other beam attached to the support at
                    // either end; only the order of the two tests differs.
                    List<XZAppBeam> subBeamList = beamList.FindAll(a => a.handle != beam.handle && ((a.IsEndZhu && a.EndZhuHandle.Equals(nextZuHandle)) || (a.IsStartZhu && a.StartZhuHandle.Equals(nextZuHandle))));
                    XZAppObject pillarOrWall = new XZAppObject();
                    // Pillars are searched before walls. The support must exist in one of them
                    // because its handle is read right away.
                    pillarOrWall = pillarList.Find(a => a.handle == nextZuHandle);

                    if (pillarOrWall == null)
                    {
                        pillarOrWall = wallList.Find(a => a.handle == nextZuHandle);
                    }
                    if (openDebug)
                    {
                        ApplicationLogHelper.Info("current pillarOrWall.handle = " + pillarOrWall.handle);
                    }

                    // May be null, which leaves only the beams attached directly to the support as
                    // candidates.
                    XZSemantic searchedSemantic = tmpSemantic_RelationDic.Keys.ToList().Find(a => a.handle == pillarOrWall.handle) as XZSemantic;

                    #region conditionPara
                    // Accepted relation values per geometry pairing, identical to the upward
                    // block.
                    List<int> comGeometryInsection = new List<int>();
                    List<int> recToRecInsection = new List<int>();
                    List<int> recToParallelLineInsection = new List<int>();
                    comGeometryInsection.Add(Convert.ToInt32(XZ_RelationComGeometryToOther.VerticalMaxDistanceMatched));
                    comGeometryInsection.Add(Convert.ToInt32(XZ_RelationComGeometryToOther.IsProjected));
                    recToRecInsection.Add(Convert.ToInt32(XZ_RelationRecToRec.TopProjected));
                    recToRecInsection.Add(Convert.ToInt32(XZ_RelationRecToRec.MiddleProjected));
                    recToRecInsection.Add(Convert.ToInt32(XZ_RelationRecToRec.BottomProjected));
                    recToParallelLineInsection.Add(Convert.ToInt32(XZ_RelationRecToParallel.IsProjected));
                    // Indexer access: the support handle must be a key of handleToSemanticDict.
                    XZSemantic pillarOrWallSemantic = handleToSemanticDict[pillarOrWall.handle];
                    #endregion

                    if (searchedSemantic != null)
                    {
                        // Relations from the support to other pillars or walls, then filtered by
                        // geometry pairing and relation value as upward.
                        List<XZ_RelationEntity> relationEntityList = tmpSemantic_RelationDic[searchedSemantic].FindAll(a => ((XZSemantic)a.GetREntity(searchedSemantic)).OwnerObject == EnumRelation.XZ_EAllObect.Pillar || ((XZSemantic)a.GetREntity(searchedSemantic)).OwnerObject == EnumRelation.XZ_EAllObect.Wall);

                        if (relationEntityList != null && relationEntityList.Count >= 1)
                        {
                            relationEntityList = relationEntityList.FindAll(a =>
                                ((searchedSemantic.GeometryType == EnumRelation.XZ_GeometryType.COMMON_GEOMETRY || ((XZSemantic)a.GetREntity(pillarOrWallSemantic)).GeometryType == EnumRelation.XZ_GeometryType.COMMON_GEOMETRY) && comGeometryInsection.Contains(a.GetPRelationValue(searchedSemantic))) ||
                                (searchedSemantic.GeometryType == EnumRelation.XZ_GeometryType.RECTANGLE && ((XZSemantic)a.GetREntity(searchedSemantic)).GeometryType == EnumRelation.XZ_GeometryType.RECTANGLE && recToRecInsection.Contains(a.GetPRelationValue(searchedSemantic))) ||
                                (((searchedSemantic.GeometryType == EnumRelation.XZ_GeometryType.RECTANGLE && ((XZSemantic)a.GetREntity(searchedSemantic)).GeometryType == EnumRelation.XZ_GeometryType.PARALLELLINE) || (searchedSemantic.GeometryType == EnumRelation.XZ_GeometryType.PARALLELLINE && ((XZSemantic)a.GetREntity(searchedSemantic)).GeometryType == EnumRelation.XZ_GeometryType.RECTANGLE)) && recToParallelLineInsection.Contains(a.GetPRelationValue(searchedSemantic)))
                            );
                        }

                        // Beams starting at each accepted related support are appended. Duplicates
                        // are possible and are absorbed by the angle dictionary.
                        foreach (XZ_RelationEntity item in relationEntityList)
                        {
                            XZObject subObject = item.GetREntity(searchedSemantic);
                            subBeamList.AddRange(beamList.FindAll(a => a.IsStartZhu && a.StartZhuHandle.Equals(subObject.handle)).ToList());
                        }
                    }


                    // Backward walk so removals keep unvisited indexes valid.
                    for (int i = subBeamList.Count - 1; i >= 0; i--)
                    {
                        XZAppBeam nearbyBeam = subBeamList[i];
                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("check nearbyBeam.handle = " + nearbyBeam.handle);
                        }

                        // Both edge lists are required, since First() is read from each below.
                        if (nearbyBeam.TopLineList.Count == 0 || nearbyBeam.BottomLineList.Count == 0)
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××remove it for currentBeam.TopLineList.Count == " + nearbyBeam.TopLineList.Count + " and currentBeam.BottomLineList.Count == " + nearbyBeam.BottomLineList.Count);
                            }

                            subBeamList.RemoveAt(i);
                            continue;
                        }

                        // A beam already in the found list is removed; this check is what ends
                        // loops through shared supports.
                        if (allFindedBeamHandles.Contains(nearbyBeam.handle))
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("remove it for allFindedBeamHandles contain it");
                                KeyValuePair<string, List<string>> item = startBeamHandleToFindedBeamHandlesDic.FirstOrDefault(a => a.Value.Contains(nearbyBeam.handle));
                                if (item.Key != null)
                                {
                                    ApplicationLogHelper.Info("×××××××××contain list start search handle = " + item.Key);
                                }
                            }

                            subBeamList.RemoveAt(i);
                            continue;
                        }


                        // Top-edge angle of current and candidate, normalized by TransferAngle
                        // before the 30° window test.
                        double angle = ConSet.TwoLineAngleXZNew(beam.TopLineList.First().MinPoint, beam.TopLineList.Last().MaxPoint, nearbyBeam.TopLineList.First().MinPoint, nearbyBeam.TopLineList.Last().MaxPoint);

                        angle = ConSet.TransferAngle(angle);

                        //direction must like beam not through remove it
                        if (angle >= 30 * Math.PI / 180 && Math.Abs(angle - Math.PI) >= 30 * Math.PI / 180)
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××Don't matched the angle and remove it, Math.Abs(angle) = " + Math.Abs(angle));
                            }
                            subBeamList.RemoveAt(i);
                            continue;
                        }

                        // Candidate outline reloaded for the position test.
                        nearbyBeamGeometryPointList.Clear();
                        nearbyBeamGeometryPointList.AddRange(nearbyBeam.SemanticsObj.Points);

                        XZLine nextBeamTopLine = new XZLine(nearbyBeam.TopLineList.First().MinPoint, nearbyBeam.TopLineList.First().MaxPoint);
                        // Vertical pairs use y and any horizontal top line switches to x, the same
                        // choice as upward.
                        if (!currentBeamTopLine2.IsHorizontalLine && !nextBeamTopLine.IsHorizontalLine)
                        {
                            currentBeamHullPtLst = currentBeamHullPtLst.OrderBy(a => a.y).ToList();

                            nearbyBeamGeometryPointList = nearbyBeamGeometryPointList.OrderBy(a => a.y).ToList();
                            XZPoint currentBeamHullLastPt = currentBeamHullPtLst.Last();
                            XZPoint currentBeamGeometryLastPt = nearbyBeamGeometryPointList.Last();

                            // Along y the row's previous beam sets the direction and the rules
                            // match the upward block. A one-beam row skips the y test.
                            if (beamRow.BeamList.Count >= 2)
                            {
                                if (beamRow.BeamList[beamRow.BeamList.Count - 2].Centroid.y < beam.Centroid.y)
                                {
                                    if (currentBeamGeometryLastPt.y < currentBeamHullLastPt.y || nearbyBeam.SemanticsObj.Centroid.y < beam.SemanticsObj.Centroid.y)
                                    {
                                        if (openDebug)
                                        {
                                            ApplicationLogHelper.Info("×××××××××nearbyBeamMaxPoint.y < searchedBeamMaxPoint.y || nearbyBeam.SemanticsObj.Centroid.y < beam.SemanticsObj.Centroid.y");

                                        }
                                        subBeamList.RemoveAt(i);
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (currentBeamGeometryLastPt.y > currentBeamHullLastPt.y || nearbyBeam.SemanticsObj.Centroid.y > beam.SemanticsObj.Centroid.y)
                                    {
                                        if (openDebug)
                                        {
                                            ApplicationLogHelper.Info("×××××××××nearbyBeamMaxPoint.y > searchedBeamMaxPoint.y || nearbyBeam.SemanticsObj.Centroid.y > beam.SemanticsObj.Centroid.y");

                                        }
                                        subBeamList.RemoveAt(i);
                                        continue;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Both outlines are sorted by x so Last() is the right-most point of
                            // each.
                            currentBeamHullPtLst = currentBeamHullPtLst.OrderBy(a => a.x).ToList();

                            nearbyBeamGeometryPointList = nearbyBeamGeometryPointList.OrderBy(a => a.x).ToList();
                            XZPoint currentBeamHullLastPt = currentBeamHullPtLst.Last();

                            // Leftward: a candidate reaching further right than the current beam,
                            // or with its centroid further right, is removed. Example: current
                            // right-most x 5000 and candidate right-most x 5200 means it is
                            // dropped.
                            if (nearbyBeamGeometryPointList.Last().x > currentBeamHullLastPt.x || nearbyBeam.SemanticsObj.Centroid.x > beam.SemanticsObj.Centroid.x)
                            {
                                if (openDebug)
                                {
                                    ApplicationLogHelper.Info("×××××××××nextBeamMaxPoint.x > searchedBeamMaxPoint.x || nearbyBeam.SemanticsObj.Centroid.x > beam.SemanticsObj.Centroid.x");
                                }
                                subBeamList.RemoveAt(i);
                                continue;
                            }
                        }

                        // Candidate cross-section taken at its top-edge endpoint nearest
                        // firstPoint, dropped onto its bottom edge.
                        XZObject searchedBeamTopLineObject = nearbyBeam.TopLineList.First();
                        XZObject searchedBeamBottomLineObject = nearbyBeam.BottomLineList.First();
                        XZLine searchedVecEvery = new XZLine();


                       
                        double recentPoint_x = 0d; 
                        double recentPoint_y = 0d; 
                        XZPoint PecentroidXZPoint = new XZPoint();

                        
                        XZPoint searchedBeamTopLineMinPoint = new XZPoint();
                        if (searchedBeamTopLineObject.MinPoint.DistanceTo(firstPoint) < searchedBeamTopLineObject.MaxPoint.DistanceTo(firstPoint))
                        {
                            searchedBeamTopLineMinPoint = searchedBeamTopLineObject.MinPoint;
                        }
                        else
                        {
                            searchedBeamTopLineMinPoint = searchedBeamTopLineObject.MaxPoint;
                        }

                        ConSet.CalPfoot(searchedBeamTopLineMinPoint.x, searchedBeamTopLineMinPoint.y, searchedBeamBottomLineObject.MinPoint.x, searchedBeamBottomLineObject.MinPoint.y, searchedBeamBottomLineObject.MaxPoint.x, searchedBeamBottomLineObject.MaxPoint.y, out recentPoint_x, out recentPoint_y);  //返回垂足坐标值   返回出来当前点对于参考线的垂足，包括反向延长线
                        PecentroidXZPoint = new XZPoint(recentPoint_x, recentPoint_y);
                        searchedVecEvery.MinPoint = searchedBeamTopLineMinPoint;
                        searchedVecEvery.MaxPoint = PecentroidXZPoint;

                        //distance like beam not through just remove it
                        List<double> vecProjectLengthList = new List<double>();
                        // Both the first and last projection lengths reaching 50 removes the
                        // candidate. An empty length list keeps it.
                        ConSet.isDisjointLineProjectionRepeatXZNew(currentBeamCenterLine, searchedVecEvery, null, vecProjectLengthList);
                        if (vecProjectLengthList.Count > 0 && Math.Min(vecProjectLengthList.First(), vecProjectLengthList.Last()) >= 50)
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××Don't matched the vec projection repeat and remove it");
                            }
                            subBeamList.RemoveAt(i);
                            continue;
                        }

                        #region
                        // The crossing test runs when the angle is at least 0.03 rad from both 0
                        // and π, measured here with Math.Abs on the angle.
                        if (Math.Abs(angle) >= 0.03 && Math.Abs(angle - Math.PI) >= 0.03)
                        {
                            XZPoint currentBeamCenterPoint = new XZPoint((beam.TopLineList.First().MinPoint.x + beam.BottomLineList.First().MinPoint.x) / 2, (beam.TopLineList.First().MinPoint.y + beam.BottomLineList.First().MinPoint.y) / 2);
                            XZPoint currentBeamCenterPoint2 = new XZPoint((beam.TopLineList.First().MaxPoint.x + beam.BottomLineList.First().MaxPoint.x) / 2, (beam.TopLineList.First().MaxPoint.y + beam.BottomLineList.First().MaxPoint.y) / 2);
                            XZPoint searchedBeamCenterPoint = new XZPoint((searchedBeamTopLineObject.MinPoint.x + searchedBeamBottomLineObject.MinPoint.x) / 2, (searchedBeamTopLineObject.MinPoint.y + searchedBeamBottomLineObject.MinPoint.y) / 2);
                            XZPoint searchedBeamCenterPoint2 = new XZPoint((searchedBeamTopLineObject.MaxPoint.x + searchedBeamBottomLineObject.MaxPoint.x) / 2, (searchedBeamTopLineObject.MaxPoint.y + searchedBeamBottomLineObject.MaxPoint.y) / 2);

                            XZLine currentBeamCenterLine1 = new XZLine(currentBeamCenterPoint, currentBeamCenterPoint2);
                            XZLine searchedBeamCenterLine = new XZLine(searchedBeamCenterPoint, searchedBeamCenterPoint2);

                            XZPoint intersectPoint = new XZPoint();
                            // When the centre lines cross, their four endpoints are collected and
                            // sorted by x if the candidate is horizontal.
                            if (ConSet.GetIntersection(currentBeamCenterLine1.StartPoint, currentBeamCenterLine1.EndPoint, searchedBeamCenterLine.MinPoint, searchedBeamCenterLine.MaxPoint, ref intersectPoint))
                            {
                                List<XZPoint> allPoint = new List<XZPoint>();
                                allPoint.Add(currentBeamCenterLine1.StartPoint);
                                allPoint.Add(currentBeamCenterLine1.EndPoint);
                                allPoint.Add(searchedBeamCenterLine.StartPoint);
                                allPoint.Add(searchedBeamCenterLine.EndPoint);
                                if (ConSet.isHorizLineXZ(searchedBeamTopLineObject))
                                {
                                    allPoint = allPoint.OrderBy(a => a.x).ToList();
                                }
                                // Removed when the crossing is at least as far from both extreme
                                // points as they are from each other, i.e. outside their span.
                                double d1 = allPoint.First().DistanceTo(allPoint.Last());
                                double d2 = allPoint.First().DistanceTo(intersectPoint);
                                double d3 = allPoint.Last().DistanceTo(intersectPoint);
                                if (d1 <= d2 && d1 <= d3)
                                {
                                    if (openDebug)
                                    {
                                        ApplicationLogHelper.Info("×××××××××Don't matched the direction angle between 150 and 210");
                                    }
                                    subBeamList.RemoveAt(i);
                                    continue;
                                }
                            }
                        }
                        #endregion

                        // Records the candidate's angle for ranking. A repeat entry only logs.
                        if (!nearbyBeamAngleDic.ContainsKey(nearbyBeam))
                        {
                            nearbyBeamAngleDic.Add(nearbyBeam, angle);
                        }
                        else
                        {
                            if (openDebug)
                            {

                                ApplicationLogHelper.Info("×××××××× !nearbyBeamAngleDic.ContainsKey(nearbyBeam)");
                            }
                        }
                    }

                    // No candidate left ends the search from this support.
                    if (subBeamList.Count > 0)
                    {
                        #region
                        if (subBeamList.Count >= 2)
                        {
                            // Ranked by deviation from straight, min(angle, |angle - π|), smallest
                            // first.
                            subBeamList = subBeamList.OrderBy(a => Math.Min(nearbyBeamAngleDic[a], Math.Abs(nearbyBeamAngleDic[a] - Math.PI))).ToList();
                       
                        }
                        #endregion
                        XZAppBeam nextBeam = subBeamList.First();

                        // The winner joins the row and found list, and on the downward support
                        // path the winner, not the current beam, is marked IsBreakCross.
                        beamRow.BeamList.Add(nextBeam);
                        allFindedBeamHandles.Add(nextBeam.handle);
                        nextBeam.IsBreakCross = true;

                        // The search exits through the winner's far support: its start support if
                        // its end is the current support, otherwise its end support.
                        if (nextBeam.EndZhuHandle == nextZuHandle)
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("@@@@@@@@@@@@@ Found next beam handle = " + nextBeam.handle + " and nextZhuHandle = " + nextBeam.StartZhuHandle);
                            }
                            // Returns right after recursing so the end-support call below is
                            // skipped.
                            FindNextBeamNew(nextBeam, beamRow, toUpOrRightDirection, allFindedBeamHandles, nextBeam.StartZhuHandle, openDebug, firstBeamIsHorizontal);
                            return;
                        }

                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("@@@@@@@@@@@@@ Found next beam handle = " + nextBeam.handle + " and nextZhuHandle = " + nextBeam.EndZhuHandle);
                        }
                        FindNextBeamNew(nextBeam, beamRow, toUpOrRightDirection, allFindedBeamHandles, nextBeam.EndZhuHandle, openDebug, firstBeamIsHorizontal);

                        return;
                    }
                    else if (openDebug)
                    {
                        // Only the local flag is cleared; the row stays as built.
                        openDebug = false;
                        ApplicationLogHelper.Info("×××××××××subBeamList.Count == 0, search end");
                    }
                    #endregion
                }
                else
                {
                    // Downward relation path, used when the leading end has no support.
                    List<XZ_RelationEntity> tmpNearbyRelationList = new List<XZ_RelationEntity>();
                    List<XZ_RelationEntity> nearbyRelationList2 = new List<XZ_RelationEntity>();
                    if (tmpSemantic_RelationDic.ContainsKey(beam.SemanticsObj))
                    {
                        tmpNearbyRelationList.AddRange(tmpSemantic_RelationDic[beam.SemanticsObj].Where(a => a.GetREntity(beam.SemanticsObj) is XZSemantic && ((XZSemantic)a.GetREntity(beam.SemanticsObj)).OwnerObject == EnumRelation.XZ_EAllObect.Beam).ToList());
                    }

                    // Full copy kept for the seat check while the working list shrinks.
                    nearbyRelationList2.AddRange(tmpNearbyRelationList);

                    // As upward, each relation that survives the loop has its beam appended here,
                    // so a non-empty relation list means this list is non-empty.
                    List<XZAppBeam> nextBeamList = new List<XZAppBeam>();

                    for (int i = tmpNearbyRelationList.Count - 1; i >= 0; i--)
                    {
                        XZ_RelationEntity relation = tmpNearbyRelationList[i];
                        XZObject nearbyBeamSemantic = relation.GetREntity(beam.SemanticsObj);
                        XZAppBeam nearbyBeam = null;
                        // Relations whose REntity handle is not a known beam are removed.
                        if (!beamHandleDict.TryGetValue(relation.REntity.handle, out nearbyBeam))
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("×××××××××beamHandleDict don't contain nearbyBeam handle = " + relation.REntity.handle);
                            }

                            tmpNearbyRelationList.RemoveAt(i);
                        }
                        else
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("nearbyBeam.handle = " + nearbyBeam.handle);
                            }

                            // Found beams are removed so the row stays free of repeats.
                            if (allFindedBeamHandles.Contains(nearbyBeam.handle))
                            {
                                if (openDebug)
                                {
                                    ApplicationLogHelper.Info("allFindedBeamHandles.Contains(nearbyBeam.handle)");
                                    KeyValuePair<string, List<string>> item = startBeamHandleToFindedBeamHandlesDic.FirstOrDefault(a => a.Value.Contains(nearbyBeam.handle));
                                    if (item.Key != null)
                                    {
                                        ApplicationLogHelper.Info("×××××××××contain list start search handle = " + item.Key);
                                    }
                                }

                                tmpNearbyRelationList.RemoveAt(i);
                            }
                            else
                            {
                                //direction must like beam not through removeit
                                float angle = ConSet.TransferAngle(relation.Angle);
                                // The stored relation angle must lie within 30° of 0 or π after
                                // TransferAngle.
                                if (angle >= 30 * Math.PI / 180 && Math.Abs(angle - Math.PI) >= 30 * Math.PI / 180)
                                {
                                    if (openDebug)
                                    {
                                        ApplicationLogHelper.Info("×××××××××angle > 30");
                                    }
                                    tmpNearbyRelationList.RemoveAt(i);
                                }
                                else
                                {
                                    //distance like beam not through just remove it
                                    nearbyBeamGeometryPointList.Clear();
                                    // Candidate outline reloaded for the reversed position test.
                                    nearbyBeamGeometryPointList.AddRange(nearbyBeam.SemanticsObj.Points);
                                    XZLine nearbyBeamTopLine = new XZLine(nearbyBeam.TopLineList.First().MinPoint, nearbyBeam.TopLineList.First().MaxPoint);
                                    // Vertical pairs compare along y with the row's previous beam
                                    // giving the direction. Otherwise x is used.
                                    if (!currentBeamTopLine2.IsHorizontalLine && !nearbyBeamTopLine.IsHorizontalLine)
                                    {
                                        currentBeamHullPtLst = currentBeamHullPtLst.OrderBy(a => a.y).ToList();

                                        nearbyBeamGeometryPointList = nearbyBeamGeometryPointList.OrderBy(a => a.y).ToList();
                                        XZPoint currentBeamHullLastPt = currentBeamHullPtLst.Last();
                                        XZPoint nearbyBeamGeometryLastPt = nearbyBeamGeometryPointList.Last();

                                        if (beamRow.BeamList.Count >= 2)
                                        {
                                            if (beamRow.BeamList[beamRow.BeamList.Count - 2].Centroid.y < beam.Centroid.y)
                                            {
                                                if (nearbyBeamGeometryLastPt.y < currentBeamHullLastPt.y || nearbyBeam.SemanticsObj.Centroid.y < beam.SemanticsObj.Centroid.y)
                                                {
                                                    if (openDebug)
                                                    {
                                                        ApplicationLogHelper.Info("×××××××××nearbyBeamMaxPoint.y < searchedBeamMaxPoint.y || nearbyBeam.SemanticsObj.Centroid.y < beam.SemanticsObj.Centroid.y");

                                                    }
                                                    tmpNearbyRelationList.RemoveAt(i);
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if (nearbyBeamGeometryLastPt.y > currentBeamHullLastPt.y || nearbyBeam.SemanticsObj.Centroid.y > beam.SemanticsObj.Centroid.y)
                                                {
                                                    if (openDebug)
                                                    {
                                                        ApplicationLogHelper.Info("×××××××××nearbyBeamMaxPoint.y > searchedBeamMaxPoint.y || nearbyBeam.SemanticsObj.Centroid.y > beam.SemanticsObj.Centroid.y");

                                                    }
                                                    tmpNearbyRelationList.RemoveAt(i);
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Sorting by x makes Last() the right-most outline point
                                        // of each beam.
                                        currentBeamHullPtLst = currentBeamHullPtLst.OrderBy(a => a.x).ToList();

                                        nearbyBeamGeometryPointList = nearbyBeamGeometryPointList.OrderBy(a => a.x).ToList();
                                        XZPoint currentBeamHullLastPt = currentBeamHullPtLst.Last();

                                        XZPoint nearbyBeamGeometryLastPt = nearbyBeamGeometryPointList.Last();

                                        // Leftward: candidates extending further right or centred
                                        // further right than the current beam are removed.
                                        if (nearbyBeamGeometryLastPt.x > currentBeamHullLastPt.x || nearbyBeam.SemanticsObj.Centroid.x > beam.SemanticsObj.Centroid.x)
                                        {
                                            if (openDebug)
                                            {
                                                ApplicationLogHelper.Info("×××××××××nextBeamMaxPoint.x > searchedBeamMaxPoint.x || nearbyBeam.SemanticsObj.Centroid.x > beam.SemanticsObj.Centroid.x");
                                            }
                                            tmpNearbyRelationList.RemoveAt(i);
                                            continue;
                                        }
                                    }

                                    // Candidate cross-section at its end nearest firstPoint,
                                    // dropped onto its bottom edge as before.
                                    XZObject nearbyBeamTopLineObject = nearbyBeam.TopLineList.First();
                                    XZObject nearbyBeamBottomLineObject = nearbyBeam.BottomLineList.First();
                                    XZLine nearbyVec = new XZLine();

                                    
                                    double pfootx = 0d; 
                                    double pfooty = 0d; 
                                    XZPoint nearbyBeamTopLineMinPoint = new XZPoint();

                                    if (nearbyBeamTopLineObject.MinPoint.DistanceTo(firstPoint) < nearbyBeamTopLineObject.MaxPoint.DistanceTo(firstPoint))
                                    {
                                        nearbyBeamTopLineMinPoint = nearbyBeamTopLineObject.MinPoint;
                                    }
                                    else
                                    {
                                        nearbyBeamTopLineMinPoint = nearbyBeamTopLineObject.MaxPoint;
                                    }

                                    ConSet.CalPfoot(nearbyBeamTopLineMinPoint.x, nearbyBeamTopLineMinPoint.y, nearbyBeamBottomLineObject.MinPoint.x, nearbyBeamBottomLineObject.MinPoint.y, nearbyBeamBottomLineObject.MaxPoint.x, nearbyBeamBottomLineObject.MaxPoint.y, out pfootx, out pfooty);
                                    XZPoint pcentroid = new XZPoint(pfootx, pfooty);
                                    nearbyVec.MinPoint = nearbyBeamTopLineMinPoint;
                                    nearbyVec.MaxPoint = pcentroid;

                                    List<double> vecProjectLengthList = new List<double>();
                                    List<XZPoint> vecProjectPointList = new List<XZPoint>();
                                    // Projection lengths decide rejection and projection points
                                    // are kept for the dislocation test. Both first and last
                                    // lengths of 50 or more remove the candidate.
                                    ConSet.isDisjointLineProjectionRepeatXZNew(currentBeamCenterLine, nearbyVec, vecProjectPointList, vecProjectLengthList);
                                    if (vecProjectLengthList.Count > 0 && Math.Min(vecProjectLengthList.First(), vecProjectLengthList.Last()) >= 50)
                                    {
                                        if (openDebug)
                                        {
                                            ApplicationLogHelper.Info("×××××××××Don't matched the vec projection repeat and remove it");
                                        }
                                        tmpNearbyRelationList.RemoveAt(i);
                                    }
                                    else
                                    {
                                        #region MyRegion
                                        // Seat check: a shared neighbouring beam crossing the
                                        // centroid line lets the candidate through regardless of
                                        // its gap distance.
                                        XZPoint midConnectLinePoint = new XZPoint();
                                        XZLine midConnectLine = new XZLine();
                                        midConnectLine.MinPoint = beam.Centroid;
                                        midConnectLine.MaxPoint = nearbyBeam.Centroid;  //两个收索梁之间的中心点
                                        // Near neighbours of the current beam (NearDistance below
                                        // 100) other than the candidate, taken from the unfiltered
                                        // copy.
                                        List<XZ_RelationEntity> maybeSeatTmpNearbyRelationList = nearbyRelationList2.FindAll(a => a.NearDistance < 100).FindAll(a => a.GetREntity(beam.SemanticsObj).handle != nearbyBeam.SemanticsObj.handle);
                                        List<XZObject> maybeSeatTmpNearbyObjectList = new List<XZObject>();

                                        foreach (XZ_RelationEntity item in maybeSeatTmpNearbyRelationList)
                                        {
                                            XZObject beamNearbyObject = item.GetAnotherREntity(beam.SemanticsObj);
                                            maybeSeatTmpNearbyObjectList.Add(beamNearbyObject);
                                            if (openDebug)
                                            {
                                                ApplicationLogHelper.Info("Search may seat beamNearby beam.handle = " + beamNearbyObject.handle);
                                            }
                                        }
                                        // Beam neighbours of the candidate. Indexer access
                                        // requires its semantic to be a key of
                                        // tmpSemantic_RelationDic.
                                        List<XZ_RelationEntity> maybeSeatTmpNearbyRelationList2 = tmpSemantic_RelationDic[nearbyBeam.SemanticsObj].Where(a => a.GetREntity(nearbyBeam.SemanticsObj) is XZSemantic && ((XZSemantic)a.GetREntity(nearbyBeam.SemanticsObj)).OwnerObject == EnumRelation.XZ_EAllObect.Beam).ToList();
                                        List<XZObject> maybeSeatTmpNearbyObjectList2 = new List<XZObject>();

                                        foreach (XZ_RelationEntity item in maybeSeatTmpNearbyRelationList2)
                                        {
                                            XZObject beamNearbyObject = item.GetAnotherREntity(nearbyBeam.SemanticsObj);
                                            maybeSeatTmpNearbyObjectList2.Add(beamNearbyObject);
                                            if (openDebug)
                                            {
                                                ApplicationLogHelper.Info("Search may seat nearbyBeam nearby beam.handle = " + beamNearbyObject.handle);
                                            }
                                        }
                                        // With no shared neighbour whose first and last
                                        // sub-objects both cross the centroid line, a gap larger
                                        // than Fabric.MAX_LIANG_MARGIN removes the candidate.
                                        if (maybeSeatTmpNearbyObjectList.Intersect(maybeSeatTmpNearbyObjectList2).ToList().Find(a => ConSet.GetIntersection(midConnectLine.StartPoint, midConnectLine.EndPoint, (a as XZGeometryEnity).SubObjectList.First().MinPoint, (a as XZGeometryEnity).SubObjectList.First().MaxPoint, ref midConnectLinePoint) && ConSet.GetIntersection(midConnectLine.StartPoint, midConnectLine.EndPoint, (a as XZGeometryEnity).SubObjectList.Last().MinPoint, (a as XZGeometryEnity).SubObjectList.Last().MaxPoint, ref midConnectLinePoint)) == null)
                                        {
                                            if (openDebug)
                                            {
                                                ApplicationLogHelper.Info("Don't matched the seat restriction");
                                            }
                                            if (relation.NearDistance > Fabric.MAX_LIANG_MARGIN)
                                            {
                                                if (openDebug)
                                                {
                                                    ApplicationLogHelper.Info("×××××××××NearDistance > Fabric.MAX_LIANG_MARGIN");
                                                }
                                                tmpNearbyRelationList.RemoveAt(i);
                                                continue;
                                            }
                                        }

                                        // Non-parallel candidates (at least 0.01 rad from 0 and π)
                                        // need their centre-line relation angle within 150°–210°.
                                        if (Math.Abs(angle) >= 0.01 && Math.Abs(angle - Math.PI) >= 0.01)
                                        {
                                            XZPoint currentBeamCenterPoint = new XZPoint((beam.TopLineList.First().MinPoint.x + beam.BottomLineList.First().MinPoint.x) / 2, (beam.TopLineList.First().MinPoint.y + beam.BottomLineList.First().MinPoint.y) / 2);
                                            XZPoint currentBeamCenterPoint2 = new XZPoint((beam.TopLineList.First().MaxPoint.x + beam.BottomLineList.First().MaxPoint.x) / 2, (beam.TopLineList.First().MaxPoint.y + beam.BottomLineList.First().MaxPoint.y) / 2);
                                            XZPoint searchedBeamCenterPoint = new XZPoint((nearbyBeamTopLine.MinPoint.x + nearbyBeamBottomLineObject.MinPoint.x) / 2, (nearbyBeamTopLine.MinPoint.y + nearbyBeamBottomLineObject.MinPoint.y) / 2);
                                            XZPoint searchedBeamCenterPoint2 = new XZPoint((nearbyBeamTopLine.MaxPoint.x + nearbyBeamBottomLineObject.MaxPoint.x) / 2, (nearbyBeamTopLine.MaxPoint.y + nearbyBeamBottomLineObject.MaxPoint.y) / 2);

                                            XZLine currentBeamCenterLine1 = new XZLine(currentBeamCenterPoint, currentBeamCenterPoint2);
                                            XZLine searchedBeamCenterLine = new XZLine(searchedBeamCenterPoint, searchedBeamCenterPoint2);

                                            XZ_RelationEntity relation1 = new XZ_RelationEntity();
                                            // LineToLineRelation fills relation1 using Fabric's
                                            // near and vertical distance limits. Only its Angle is
                                            // checked here.
                                            RelationMethod.LineToLineRelation(currentBeamCenterLine1, searchedBeamCenterLine, ref relation1, (double)Fabric.NearMaxDistance, (double)Fabric.VerticalMaxDistance);

                                            if (relation1.Angle < 150 * Math.PI / 180 || relation1.Angle > 210 * Math.PI / 180)
                                            {
                                                if (openDebug)
                                                {
                                                    ApplicationLogHelper.Info("×××××××××Don't matched the direction angle between 150 and 210");
                                                }
                                                tmpNearbyRelationList.RemoveAt(i);
                                                continue;
                                            }
                                        }
                                        #endregion

                                        // Accepted candidate: appended for ranking, with its angle
                                        // and projection data recorded below.
                                        nextBeamList.Add(nearbyBeam);

                                        if (!nearbyBeamAngleDic.ContainsKey(nearbyBeam))
                                        {
                                            nearbyBeamAngleDic.Add(nearbyBeam, angle);
                                        }
                                        else
                                        {
                                            if (openDebug)
                                            {
                                                ApplicationLogHelper.Info("×××××××× !nearbyBeamAngleDic.ContainsKey(nearbyBeam)");
                                            }
                                        }

                                        List<XZLine> tmpListLines = new List<XZLine>();
                                        tmpListLines.Add(currentBeamCenterLine);
                                        tmpListLines.Add(nearbyVec);

                                        // Stored only for exactly four projection points and only
                                        // once per beam, as the dislocation test splits and reads
                                        // them.
                                        if (vecProjectPointList.Count == 4 && !nearbyBeamLineaToPointDic.ContainsKey(nearbyBeam))
                                        {
                                            Dictionary<List<XZLine>, List<XZPoint>> tmpDict = new Dictionary<List<XZLine>, List<XZPoint>>();
                                            tmpDict.Add(tmpListLines, vecProjectPointList);
                                            nearbyBeamLineaToPointDic.Add(nearbyBeam, tmpDict);
                                        }

                                    }
                                }
                            }
                        }
                    }


                    // Non-empty relation list, so nextBeamList has at least one beam.
                    if (tmpNearbyRelationList.Count > 0)
                    {
                        #region
                        if (nextBeamList.Count >= 2)
                        {
                            nextBeamList = nextBeamList.OrderBy(a => Math.Min(nearbyBeamAngleDic[a], Math.Abs(nearbyBeamAngleDic[a] - Math.PI))).ToList();
                        }
                        #endregion
                        // After ranking, the first beam is the straightest continuation.
                        XZAppBeam nextBeam = nextBeamList.First();

                        if (openDebug)
                        {
                            ApplicationLogHelper.Info("@@@@@@@@@@@@@ Found next beam handle = " + nextBeam.handle);
                        }
                        // Appended before recursing so the next call sees it as the row's last
                        // beam and reads its predecessor for direction.
                        beamRow.BeamList.Add(nextBeam);
                        allFindedBeamHandles.Add(nextBeam.handle);
                        // Angle recorded for the winner during filtering.
                        double angle = nearbyBeamAngleDic[nextBeam];
                        //radian within 5 asing break, or left right move 30, break
                        if (angle >= 5 * Math.PI / 180 && Math.Abs(angle - Math.PI) >= 5 * Math.PI / 180)
                        {
                            if (openDebug)
                            {
                                ApplicationLogHelper.Info("IsBreakCross by angle");
                            }
                            // Downward marks the winner, not the current beam, when the angle is
                            // 5° or more from both 0 and π.
                            nextBeam.IsBreakCross = true;
                        }
                        else if (nearbyBeamLineaToPointDic.ContainsKey(nextBeam))
                        {
                            Dictionary<List<XZLine>, List<XZPoint>> tmpLineaToPointDic = nearbyBeamLineaToPointDic[nextBeam];
                            List<XZLine> firstKeyAndLastKey = tmpLineaToPointDic.First().Key;
                            XZLine firstLine = firstKeyAndLastKey.First();
                            XZLine lastLine = firstKeyAndLastKey.Last();
                            List<XZPoint> value = tmpLineaToPointDic.First().Value;
                            // Points within 0.1 of the current cross-section belong to it, and the
                            // remaining points belong to the candidate's.
                            List<XZPoint> firstKeyAndLastValue = value.FindAll(a => ConSet.IsPtInLineNewXZ(a, firstLine.MinPoint, firstLine.MaxPoint, 0.1));
                            List<XZPoint> lastKeyAndLastValue = value.Except(firstKeyAndLastValue).ToList();
                            double d11 = firstLine.MinPoint.DistanceTo(firstKeyAndLastValue.First()) > firstLine.MinPoint.DistanceTo(firstKeyAndLastValue.Last()) ? firstLine.MinPoint.DistanceTo(firstKeyAndLastValue.Last()) : firstLine.MinPoint.DistanceTo(firstKeyAndLastValue.First());
                            double d12 = firstLine.MaxPoint.DistanceTo(firstKeyAndLastValue.First()) > firstLine.MaxPoint.DistanceTo(firstKeyAndLastValue.Last()) ? firstLine.MaxPoint.DistanceTo(firstKeyAndLastValue.Last()) : firstLine.MaxPoint.DistanceTo(firstKeyAndLastValue.First());
                            double d21 = lastLine.MinPoint.DistanceTo(lastKeyAndLastValue.First()) > lastLine.MinPoint.DistanceTo(lastKeyAndLastValue.Last()) ? lastLine.MinPoint.DistanceTo(lastKeyAndLastValue.Last()) : lastLine.MinPoint.DistanceTo(lastKeyAndLastValue.First());
                            double d22 = lastLine.MaxPoint.DistanceTo(lastKeyAndLastValue.First()) > lastLine.MaxPoint.DistanceTo(lastKeyAndLastValue.Last()) ? lastLine.MaxPoint.DistanceTo(lastKeyAndLastValue.Last()) : lastLine.MaxPoint.DistanceTo(lastKeyAndLastValue.First());
                            // A largest endpoint-to-projection distance of 300 or more marks the
                            // winner IsBreakCross.
                            if (Math.Max(Math.Max(d11, d12), Math.Max(d21, d22)) >= 300)
                            {
                                if (openDebug)
                                {
                                    ApplicationLogHelper.Info("IsBreakCross by dislocation dist > 300");
                                }
                                nextBeam.IsBreakCross = true;
                            } 
                        }

                        // A winner with a start support continues through it and is marked
                        // IsBreakCross. Without one, the relation path is used again.
                        if (nextBeam.IsStartZhu)
                        {
                            nextBeam.IsBreakCross = true;
                            FindNextBeamNew(nextBeam, beamRow, toUpOrRightDirection, allFindedBeamHandles, nextBeam.StartZhuHandle, openDebug, firstBeamIsHorizontal);
                        }
                        else
                        {
                            FindNextBeamNew(nextBeam, beamRow, toUpOrRightDirection, allFindedBeamHandles, null, openDebug, firstBeamIsHorizontal);
                        }

                        // The recursive call completed the row.
                        return;
                    }
                    else if (openDebug)
                    {
                        // Only the local flag is cleared when the search ends here.
                        openDebug = false;
                        ApplicationLogHelper.Info("×××××××××nearbyRelationList.Count == 0, search end");
                    }

                }
            }
        }

        #endregion

    }
}
