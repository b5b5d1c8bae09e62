/*
 * Recursively extends a row of beams from a given beam in one direction chosen by isStartFind.
 * Each accepted beam is appended to findedBeamList, and its handle is added to
 * allFindedBeamHandles, before the search continues from that beam. The method first tries beams
 * that share the pillar at the chain end, filtering them by angle, offset and line overlap. Only
 * when that step appends nothing does it fall back to the beam-to-beam relations in
 * Fabric.semantic_RelationDic. The class's beamList, pillarHandleDict and beamHandleDict are
 * read-only lookups here, while the caller's handle list stops a beam from being chained twice and
 * so ends the recursion.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.AppEntity.Architecture;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Service
{
    public partial class StructurePuteBookRelation
    {
        /// <summary>
        /// The chain is grown in place: findedBeamList and allFindedBeamHandles are mutated, not
        /// returned. isStartFind is passed unchanged to every recursive call, so one call tree only
        /// ever walks one way. Recursion depth equals the number of beams appended.
        /// </summary>
        private void FindNextBeamNew(XZAppBeam beam, XZ_BeamRow findedBeamList, bool isStartFind, List<string> allFindedBeamHandles)
        {
            // Every later step reads TopLineList.First() or Last() of the current beam, so an
            // empty list ends the walk here instead of throwing.
            if (beam.TopLineList.Count == 0)
            {
                return;
            }
            // Set by whichever branch appends a beam; the relation-based search further down runs
            // only while it is still false.
            bool isFindNew = false;
            if (isStartFind && beam.IsEndZhu)//面规面的末端梁找下一根梁。
            {
                // Candidates start at the pillar where this beam ends. The loop prunes from the
                // back so that RemoveAt does not shift indexes that have not been visited yet.
                var beamNextL = beamList.Where(a => a.IsStartZhu && a.StartZhuHandle.Equals(beam.EndZhuHandle)).ToList();
                for (int i = beamNextL.Count - 1; i >= 0; i--)
                {
                    XZAppBeam beamTargetFind = beamNextL[i];
                    if (beamTargetFind.TopLineList.Count == 0)
                    {
                        beamNextL.RemoveAt(i); continue;
                    }
                    // Drops a candidate whose first top line lies more than 300 (by GetCXDistLine)
                    // from the far end point of this beam's first top line.
                    if (ConSet.GetCXDistLine(beam.TopLineList.First().MaxPoint.x, beam.TopLineList.First().MaxPoint.y, beamTargetFind.TopLineList.First().MinPoint.x, beamTargetFind.TopLineList.First().MinPoint.y, beamTargetFind.TopLineList.First().MaxPoint.x, beamTargetFind.TopLineList.First().MaxPoint.y) > 300)
                    {
                        beamNextL.RemoveAt(i); continue;
                    }
                    if (allFindedBeamHandles.Contains(beamTargetFind.handle))
                    {
                        beamNextL.RemoveAt(i); continue;
                    }
                    // The angle limit of 0.52 radians is about 30 degrees. cxhMin and cxhMax
                    // measure each end of the candidate against this beam's whole line, and the
                    // nearer of the two must stay within the pillar limit.
                    double angle = ConSet.TwoLineAngleXZ(beam.TopLineList.First().MinPoint, beam.TopLineList.Last().MaxPoint, beamTargetFind.TopLineList.First().MinPoint, beamTargetFind.TopLineList.Last().MaxPoint);
                    double cxhMin = ConSet.GetCXDistLine(beamTargetFind.TopLineList.First().MinPoint.x, beamTargetFind.TopLineList.First().MinPoint.y, beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y);//同向投影交错的长度
                    double cxhMax = ConSet.GetCXDistLine(beamTargetFind.TopLineList.Last().MaxPoint.x, beamTargetFind.TopLineList.Last().MaxPoint.y, beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y);
                    // Worked example: a known end pillar with MinSide 500 and MaxSide 800 gives
                    // bhd 480, but the limit actually applied is mintPillarSide 800. With no
                    // pillar entry, both fall back to 600.
                    double bhd = pillarHandleDict.ContainsKey(beam.EndZhuHandle) ? (pillarHandleDict[beam.EndZhuHandle].MinSide - 20) : 600;
                    double mintPillarSide = pillarHandleDict.ContainsKey(beam.EndZhuHandle) ? pillarHandleDict[beam.EndZhuHandle].MaxSide : bhd;
                    if (Math.Abs(angle) > 0.52 || Math.Min(cxhMin, cxhMax) > mintPillarSide)
                    {
                        beamNextL.RemoveAt(i); continue;
                    }
                    XZLine lineBeam = new XZLine();
                    lineBeam.StartPoint = beam.TopLineList.First().MinPoint;
                    lineBeam.EndPoint = beam.TopLineList.Last().MaxPoint;
                    // The candidate line passes through LongerLineXZ with 50 and 50 before its end
                    // points are projected onto this beam.
                    XZLine lineBeamTargetFind = ConSet.LongerLineXZ(new XZLine() { StartPoint = beamTargetFind.TopLineList.First().MinPoint, EndPoint = beamTargetFind.TopLineList.Last().MaxPoint }, 50, 50);
                    // If either end's foot falls within this beam's span, the candidate is kept
                    // only when isTwoLineDisjointProjectionRepeatXZ returns true for the pair.
                    if (ConSet.IsFootPointInLineXZ(lineBeamTargetFind.StartPoint, lineBeam.StartPoint, lineBeam.EndPoint) || ConSet.IsFootPointInLineXZ(lineBeamTargetFind.EndPoint, lineBeam.StartPoint, lineBeam.EndPoint))
                    {
                        if (!ConSet.isTwoLineDisjointProjectionRepeatXZ(lineBeamTargetFind, lineBeam))
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                    }
                }
                if (beamNextL.Count > 0)
                {
                    // A copy is enumerated because beamNextL is modified inside the foreach;
                    // removing from the list being enumerated would throw
                    // InvalidOperationException.
                    var beamNextL2 = new List<XZAppBeam>();
                    beamNextL2.AddRange(beamNextL);
                    if (beamNextL2.Count >= 2)
                    {
                        Dictionary<XZAppBeam, double> beamAngleDic = new Dictionary<XZAppBeam, double>();
                        foreach (var item in beamNextL2)
                        {
                            double angle = ConSet.TwoLineAngleXZ(beam.TopLineList.First().MinPoint, beam.TopLineList.Last().MaxPoint, item.TopLineList.First().MinPoint, item.TopLineList.Last().MaxPoint);
                            if (Math.Abs(angle) > 0.52)
                            {
                                beamNextL.Remove(item);
                                continue;
                            }
                            else
                            {
                                // beamAngleDic must hold every remaining candidate, or the sort
                                // below throws KeyNotFoundException.
                                beamAngleDic.Add(item, angle);
                            }
                        }
                        // The sort uses the signed angle in ascending order: candidates at -0.3
                        // and 0.1 radians come out in that order.
                        beamNextL = beamNextL.OrderBy(a => beamAngleDic[a]).ToList();
                    }
                    if (beamNextL.Count > 0)
                    {
                        // Only the first candidate after sorting is tested. If it fails, the walk
                        // stops at this beam, because the forward fallback below requires a beam
                        // without an end pillar.
                        double cxlMin = ConSet.GetCXDistLine(beamNextL[0].TopLineList.First().MinPoint.x, beamNextL[0].TopLineList.First().MinPoint.y, beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y);//同向投影交错的长度
                        double cxlMax = ConSet.GetCXDistLine(beamNextL[0].TopLineList.Last().MaxPoint.x, beamNextL[0].TopLineList.Last().MaxPoint.y, beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y);
                        // In this test the limit is the pillar's MaxSide, or 600 when the pillar
                        // is unknown.
                        double bhd = pillarHandleDict.ContainsKey(beam.EndZhuHandle) ? pillarHandleDict[beam.EndZhuHandle].MaxSide : 600;

                        XZLine lineBeam = new XZLine();
                        XZLine lineBeamTargetFind = new XZLine();
                        lineBeam.MinPoint = beam.TopLineList.Last().MinPoint;
                        lineBeam.MaxPoint = beam.TopLineList.Last().MaxPoint;
                        lineBeamTargetFind.MinPoint = beamNextL.First().TopLineList.First().MinPoint;
                        lineBeamTargetFind.MaxPoint = beamNextL.First().TopLineList.First().MaxPoint;
                        // The acceptance test compares this beam's last top line, passed through
                        // LongerLineXZ with 100 and 100, with the candidate's first top line.
                        lineBeam = ConSet.LongerLineXZ(lineBeam, 100, 100);
                        if (Math.Min(cxlMin, cxlMax) <= bhd && !ConSet.isTwoLineDisjointProjectionRepeatXZ(lineBeam, lineBeamTargetFind))
                        {
                            // The handle is recorded before recursing, so deeper calls cannot pick
                            // this beam again; this is what ends the recursion when beams form a
                            // closed loop.
                            findedBeamList.BeamList.Add(beamNextL.First());
                            allFindedBeamHandles.Add(beamNextL.First().handle);
                            FindNextBeamNew(beamNextL.First(), findedBeamList, isStartFind, allFindedBeamHandles);
                            isFindNew = true;
                        }
                    }
                }
            }
            if (!isStartFind && beam.IsStartZhu)//面规面的末端梁找下一根梁。
            {
                // Backward walk: the candidates are beams that end at the pillar where this beam
                // starts. Unlike the forward branch, there is no 300 distance filter here.
                var beamNextL = beamList.Where(a => a.IsEndZhu && a.EndZhuHandle.Equals(beam.StartZhuHandle)).ToList();
                for (int i = beamNextL.Count - 1; i >= 0; i--)
                {
                    XZAppBeam beamTargetFind = beamNextL[i];
                    if (beamTargetFind.TopLineList.Count == 0)
                    {
                        beamNextL.RemoveAt(i); continue;
                    }
                    if (allFindedBeamHandles.Contains(beamTargetFind.handle))
                    {
                        beamNextL.RemoveAt(i); continue;
                    }
                    double angle = ConSet.TwoLineAngleXZ(beam.TopLineList.First().MinPoint, beam.TopLineList.Last().MaxPoint, beamTargetFind.TopLineList.First().MinPoint, beamTargetFind.TopLineList.Last().MaxPoint);
                    double cxhMin = ConSet.GetCXDistLine(beamTargetFind.TopLineList.First().MinPoint.x, beamTargetFind.TopLineList.First().MinPoint.y, beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y);//同向投影交错的长度
                    double cxhMax = ConSet.GetCXDistLine(beamTargetFind.TopLineList.Last().MaxPoint.x, beamTargetFind.TopLineList.Last().MaxPoint.y, beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y);
                    // The fallbacks differ from the forward branch: with no pillar entry the
                    // offset limit is 195 in this loop, and 400 in the acceptance test below.
                    double bhd = pillarHandleDict.ContainsKey(beam.StartZhuHandle) ? (pillarHandleDict[beam.StartZhuHandle].MinSide - 20) : 195;
                    double mintPillarSide = pillarHandleDict.ContainsKey(beam.StartZhuHandle) ? pillarHandleDict[beam.StartZhuHandle].MaxSide : bhd;
                    if (Math.Abs(angle) > 0.52 || Math.Min(cxhMin, cxhMax) > mintPillarSide)
                    {
                        beamNextL.RemoveAt(i); continue;
                    }
                    XZLine lineBeam = new XZLine();
                    lineBeam.StartPoint = beam.TopLineList.First().MinPoint;
                    lineBeam.EndPoint = beam.TopLineList.Last().MaxPoint;
                    XZLine lineBeamTargetFind = ConSet.LongerLineXZ(new XZLine() { StartPoint = beamTargetFind.TopLineList.First().MinPoint, EndPoint = beamTargetFind.TopLineList.Last().MaxPoint }, 50, 50);
                    // Here any candidate with an extended end that projects inside this beam's
                    // span is dropped outright, without the isTwoLineDisjointProjectionRepeatXZ
                    // exception.
                    if (ConSet.IsFootPointInLineXZ(lineBeamTargetFind.StartPoint, lineBeam.StartPoint, lineBeam.EndPoint) || ConSet.IsFootPointInLineXZ(lineBeamTargetFind.EndPoint, lineBeam.StartPoint, lineBeam.EndPoint))
                    {
                        beamNextL.RemoveAt(i); continue;
                    }
                }
                if (beamNextL.Count > 0)
                {
                    // The angle, offset and line tests use beamNextL[0], the first candidate left
                    // after pruning. The beam that gets appended is chosen afterwards as the one
                    // whose centroid is nearest this beam's.
                    double angle = ConSet.TwoLineAngleXZ(beam.TopLineList.First().MinPoint, beam.TopLineList.Last().MaxPoint, beamNextL[0].TopLineList.First().MinPoint, beamNextL[0].TopLineList.Last().MaxPoint);
                    double cxlMin = ConSet.GetCXDistLine(beamNextL[0].TopLineList.First().MinPoint.x, beamNextL[0].TopLineList.First().MinPoint.y, beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y);//同向投影交错的长度
                    double cxlMax = ConSet.GetCXDistLine(beamNextL[0].TopLineList.Last().MaxPoint.x, beamNextL[0].TopLineList.Last().MaxPoint.y, beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y);
                    double bhd = pillarHandleDict.ContainsKey(beam.StartZhuHandle) ? pillarHandleDict[beam.StartZhuHandle].MaxSide : 400;

                    XZLine lineBeam = new XZLine();
                    XZLine lineBeamTargetFind = new XZLine();
                    lineBeam.MinPoint = beam.TopLineList.Last().MinPoint;
                    lineBeam.MaxPoint = beam.TopLineList.Last().MaxPoint;
                    lineBeamTargetFind.MinPoint = beamNextL.First().TopLineList.First().MinPoint;
                    lineBeamTargetFind.MaxPoint = beamNextL.First().TopLineList.First().MaxPoint;
                    lineBeam = ConSet.LongerLineXZ(lineBeam, 100, 100);
                    if (Math.Abs(angle) < 0.52 && Math.Min(cxlMin, cxlMax) <= bhd && !ConSet.isTwoLineDisjointProjectionRepeatXZ(lineBeam, lineBeamTargetFind))
                    {
                        beamNextL = beamNextL.OrderBy(a => a.Centroid.DistanceTo(beam.Centroid)).ToList();
                        findedBeamList.BeamList.Add(beamNextL.First());
                        allFindedBeamHandles.Add(beamNextL.First().handle);
                        FindNextBeamNew(beamNextL.First(), findedBeamList, isStartFind, allFindedBeamHandles);
                        isFindNew = true;
                    }
                }
            }
            // Runs when the pillar-based search appended nothing or did not apply. It works from
            // precomputed relations in Fabric.semantic_RelationDic rather than from shared
            // pillars.
            if (!isFindNew)//线规面规的末端梁找下一根梁。
            {

                double cxlMin = ConSet.GetCXDistLine(beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y);//同向投影交错的长度
                double cxlMax = ConSet.GetCXDistLine(beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y, beam.TopLineList.First().MinPoint.x, beam.TopLineList.First().MinPoint.y, beam.TopLineList.Last().MaxPoint.x, beam.TopLineList.Last().MaxPoint.y);
                double max_line_distance = Math.Min(cxlMin, cxlMax);
                // The forward fallback applies only to a beam without an end pillar. A beam that
                // has one and failed above ends the chain.
                if (isStartFind && !beam.IsEndZhu)
                {
                    List<XZ_RelationEntity> beamNextL = new List<XZ_RelationEntity>();
                    if (Fabric.semantic_RelationDic.ContainsKey(beam.SemanticsObj))
                    {
                        // Only relations whose other side is a semantic object owned by a beam are
                        // kept.
                        beamNextL.AddRange(Fabric.semantic_RelationDic[beam.SemanticsObj].Where(a => a.GetREntity(beam.SemanticsObj) is XZSemantic && ((XZSemantic)a.GetREntity(beam.SemanticsObj)).OwnerObject == XZ_EAllObect.XZBEAM).ToList());
                    }//面规中找下一根梁
                     //删除错误的对象
                    List<XZAppBeam> beamNextL2 = new List<XZAppBeam>();
                    for (int i = beamNextL.Count - 1; i >= 0; i--)
                    {
                        XZAppBeam beamTargetFind = null;
                        var zhong = beamNextL[i].GetREntity(beam.SemanticsObj);
                        XZ_RelationEntity relation = beamNextL[i];

                        // NearDistance and VerticalDistance must both be within
                        // Fabric.MAX_LIANG_MARGIN; either one above it drops the relation.
                        if (relation.NearDistance > Fabric.MAX_LIANG_MARGIN)//寻找的点与当前CAD边,不够接近
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        if (relation.VerticalDistance > Fabric.MAX_LIANG_MARGIN)//寻找的点与当前CAD边,不够接近
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        // Keeps relations whose Angle lies within 0.52 of 0, π or 2π, so beams
                        // that are nearly parallel, running either way, pass. For example, 3.0
                        // passes because |3.0 − π| ≈ 0.14, while 1.6 does not.
                        if (!(relation.Angle <= 0.52 || Math.Abs(relation.Angle - Math.PI) <= 0.52 || Math.Abs(relation.Angle - 2 * Math.PI) <= 0.52))
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        // A relation whose entity has no beam in beamHandleDict is dropped; the
                        // lookup also supplies beamTargetFind for the tests that follow.
                        if (!beamHandleDict.TryGetValue(relation.REntity.handle, out beamTargetFind))
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        //start 新加
                        if (beamTargetFind.TopLineList.Count > 0 && beam.TopLineList.First().Type == XZ_ECadItem.PLine && beamTargetFind.TopLineList.First().Type == XZ_ECadItem.PLine && !ConSet.isConnectLineXZ((XZLine)(beam.TopLineList.First()), (XZLine)(beamTargetFind.TopLineList.First()), 1, 25))
                        {
                            // When both first top lines are polylines, they are cast to XZLine and
                            // must pass isConnectLineXZ with arguments 1 and 25. The Count check
                            // guards the First() call.
                            beamNextL.RemoveAt(i); continue;
                        }
                        //end 新加
                        if (!beam.IsHorizontal)
                        {
                            // For a beam that is not horizontal, the next beam's centroid may not
                            // have a smaller y; for a horizontal beam, it may not have a smaller
                            // x. The backward fallback reverses both tests.
                            if (beamTargetFind.SemanticsObj.Centroid.y < beam.SemanticsObj.Centroid.y)
                            {
                                beamNextL.RemoveAt(i); continue;
                            }
                        }
                        else
                        {
                            if (beamTargetFind.SemanticsObj.Centroid.x < beam.SemanticsObj.Centroid.x)
                            {
                                beamNextL.RemoveAt(i); continue;
                            }
                        }


                        if (beamTargetFind.TopLineList.Count == 0)
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        // A candidate that shares this beam's start pillar is skipped; a null
                        // start pillar on either side turns this test off.
                        if (beam.StartZhuHandle != null && beamTargetFind.StartZhuHandle != null && beam.StartZhuHandle.Equals(beamTargetFind.StartZhuHandle))
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        if (allFindedBeamHandles.Contains(beamTargetFind.handle))
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        // Because the loop runs backwards, beamNextL2 holds the survivors in
                        // reverse of their order in the relation list.
                        beamNextL2.Add(beamTargetFind);
                    }
                    // Every relation left in beamNextL added exactly one beam to beamNextL2, so
                    // the two counts match and First() below has an element.
                    if (beamNextL.Count > 0)
                    {
                        List<XZAppBeam> beamNextL2X = new List<XZAppBeam>();
                        if (beamNextL2.Count >= 2)//取最靠近我的梁
                        {
                            // beamLine and beamLine2 are the same line, as are beamLine3 and
                            // beamLine4. The compound test therefore reduces to GetIntersection
                            // between this beam's first top line and the candidate's, with
                            // tolerances 1 and 0.005.
                            XZObject beamLine = beam.TopLineList.First();
                            XZObject beamLine2 = beam.TopLineList.First();
                            foreach (var beamNext2 in beamNextL2)
                            {
                                XZObject beamLine3 = beamNext2.TopLineList.First();
                                XZObject beamLine4 = beamNext2.TopLineList.First();
                                XZPoint cxj = new XZPoint();
                                if ((ConSet.GetIntersection(beamLine.MinPoint, beamLine.MaxPoint, beamLine3.MinPoint, beamLine3.MaxPoint, ref cxj, 1, 0.005) && ConSet.GetIntersection(beamLine2.MinPoint, beamLine2.MaxPoint, beamLine4.MinPoint, beamLine4.MaxPoint, ref cxj, 1, 0.005))
                                    || (ConSet.GetIntersection(beamLine.MinPoint, beamLine.MaxPoint, beamLine4.MinPoint, beamLine4.MaxPoint, ref cxj, 1, 0.005) && ConSet.GetIntersection(beamLine2.MinPoint, beamLine2.MaxPoint, beamLine3.MinPoint, beamLine3.MaxPoint, ref cxj, 1, 0.005)))
                                {
                                    beamNextL2X.Add(beamNext2);
                                }
                            }
                        }
                        // The first intersecting candidate is moved to the front. Otherwise the
                        // reversed order from the loop stands, and its first entry is appended.
                        if (beamNextL2X.Count >= 1)
                        {
                            beamNextL2.Remove(beamNextL2X.First());
                            beamNextL2.Insert(0, beamNextL2X.First());
                        }
                        findedBeamList.BeamList.Add(beamNextL2.First());
                        allFindedBeamHandles.Add(beamNextL2.First().handle);
                        FindNextBeamNew(beamNextL2.First(), findedBeamList, isStartFind, allFindedBeamHandles);
                        isFindNew = true;
                    }
                }
                else if (!isStartFind && !beam.IsStartZhu)
                {
                    List<XZ_RelationEntity> beamNextL = new List<XZ_RelationEntity>();
                    if (Fabric.semantic_RelationDic.ContainsKey(beam.SemanticsObj))
                    {
                        // Same relation source and beam-owner filter as the forward fallback.
                        beamNextL.AddRange(Fabric.semantic_RelationDic[beam.SemanticsObj].Where(a => a.GetREntity(beam.SemanticsObj) is XZSemantic && ((XZSemantic)a.GetREntity(beam.SemanticsObj)).OwnerObject == XZ_EAllObect.XZBEAM).ToList());
                    }//面规中找下一根梁
                    //删除错误的对象
                    List<XZAppBeam> beamNextL2 = new List<XZAppBeam>();
                    for (int i = beamNextL.Count - 1; i >= 0; i--)
                    {
                        XZAppBeam beamTargetFind = null;
                        var zhong = beamNextL[i].GetREntity(beam.SemanticsObj);
                        XZ_RelationEntity relation = beamNextL[i];
                        if (relation.NearDistance > Fabric.MAX_LIANG_MARGIN)//寻找的点与当前CAD边,不够接近
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        if (relation.VerticalDistance > Fabric.MAX_LIANG_MARGIN)//寻找的点与当前CAD边,不够接近
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        if (!(relation.Angle <= 0.52 || Math.Abs(relation.Angle - Math.PI) <= 0.52 || Math.Abs(relation.Angle - 2 * Math.PI) <= 0.52))
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        if (!beamHandleDict.TryGetValue(relation.REntity.handle, out beamTargetFind))
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        //start 新加
                        if (beamTargetFind.TopLineList.Count > 0 && beam.TopLineList.First().Type == XZ_ECadItem.PLine && beamTargetFind.TopLineList.First().Type == XZ_ECadItem.PLine && !ConSet.isConnectLineXZ((XZLine)(beam.TopLineList.First()), (XZLine)(beamTargetFind.TopLineList.First()), 1, 25))
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        //end 新加
                        if (!beam.IsHorizontal)
                        {
                            // The direction is mirrored: the next beam's centroid may not have a
                            // larger y, or a larger x when this beam is horizontal.
                            if (beamTargetFind.SemanticsObj.Centroid.y > beam.SemanticsObj.Centroid.y)
                            {
                                beamNextL.RemoveAt(i); continue;
                            }
                        }
                        else
                        {
                            if (beamTargetFind.SemanticsObj.Centroid.x > beam.SemanticsObj.Centroid.x)
                            {
                                beamNextL.RemoveAt(i); continue;
                            }
                        }
                        if (beamTargetFind.TopLineList.Count == 0 || beamTargetFind.TopLineList.Count == 0)
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        if (allFindedBeamHandles.Contains(beamTargetFind.handle))
                        {
                            beamNextL.RemoveAt(i); continue;
                        }
                        // Keeps a target only if its related entity's MinPoint is no farther from
                        // the MinPoint of this beam's first top line than from its MaxPoint. For
                        // example, distances 200 and 900 keep it, while 900 and 200 drop it.
                        double cxl1 = beam.TopLineList.First().MinPoint.DistanceTo(relation.REntity.MinPoint);
                        double cxl2 = beam.TopLineList.First().MaxPoint.DistanceTo(relation.REntity.MinPoint);
                        if (cxl1 > cxl2)
                        {
                            beamNextL.RemoveAt(i);
                            continue;
                        }
                        beamNextL2.Add(beamTargetFind);
                    }
                    // No intersection preference applies here: the last matching relation in list
                    // order, which comes first in beamNextL2, is appended.
                    if (beamNextL.Count > 0)
                    {
                        findedBeamList.BeamList.Add(beamNextL2.First());
                        allFindedBeamHandles.Add(beamNextL2.First().handle);
                        FindNextBeamNew(beamNextL2.First(), findedBeamList, isStartFind, allFindedBeamHandles);
                        isFindNew = true;
                    }
                }
            }
        }
    }
}
