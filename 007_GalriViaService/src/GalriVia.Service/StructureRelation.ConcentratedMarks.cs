using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.Relation;
using GalriVia.Common.PublicEntity;
using AxMxDrawXLib;
using GalriVia.Common;
namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        #region 使用到的几个方法

        /// <summary>
        /// 获取和集中标注最平行的梁平面线图元对象
        /// </summary>
        /// <param name="concentratedMark">集中标注对象</param>
        /// <param name="markNearbyRelationList">和集中标注关联的其他所有对象列表</param>
        /// <param name="foundBeamSemantic">找到的梁对象</param>
        /// <returns>True：找到 False：没找到</returns>
        private bool GetConcentratedMarkMostParallelBeam(XZAppConcentratedMark concentratedMark, List<XZ_RelationEntity> markNearbyRelationList, ref XZSemantic foundBeamSemantic, XZPoint checkFarPoint = null, bool openLocalDebug = false)
        {
            XZSemantic markSemantic = concentratedMark.SemanticsObj;
            Dictionary<XZObject, double> toBeamAngleDic = new Dictionary<XZObject, double>();
            foreach (XZ_RelationEntity item in markNearbyRelationList)//梁相关的元素的选区  union 和标注的选区有相交  巨大勿测
            {
                XZSemantic beamSemantic = (XZSemantic)item.REntity;
                List<XZObject> subObjectList = new List<XZObject>();
                subObjectList.AddRange(
                    ConSet.GetSubObjectItemList(beamSemantic));
                if (checkFarPoint != null)
                {
                    // When a check point is given, beams with no sub-object within 300 of it are
                    // dropped before angles are compared.
                    if (subObjectList.Find(a => a.NearestDistanceTo(checkFarPoint) <= 300) == null)
                    {
                        if (openLocalDebug == true)
                        {
                            ApplicationLogHelper.Info("×××××××FarPoint to nearby beam handle = " + beamSemantic.handle + " nearDistance > 300");
                        }
                        continue;
                    }
                }
                // First() throws if a beam has no sub-objects. Only the first sub-object is used
                // for the angle.
                XZObject obj = subObjectList.First();
                // The reference edge is TextGroupRecLineList[1], used only when the mark has
                // exactly four rectangle lines. The count belongs to the mark, not the beam, so
                // with any other count every beam is skipped and the method returns false.
                if (markSemantic.TextGroupRecLineList.Count == 4)
                {
                    XZObject obj2 = markSemantic.TextGroupRecLineList[1];
                    double angle = ConSet.TwoLineAngleXZ(obj.MinPoint, obj.MaxPoint, obj2.MinPoint, obj2.MaxPoint);
                    angle = ConSet.TransferAngle(angle);
                    // Folds the normalized angle so both directions of a parallel line count the
                    // same. For example, 3.10 rad gives min(|3.10 − π|, 3.10) = 0.04, the same as
                    // 0.04 rad. Smaller values mean more parallel.
                    angle = Math.Min(Math.Abs(angle - Math.PI), angle);
                    // Add throws if the same beam appears twice in the list.
                    toBeamAngleDic.Add(beamSemantic, angle);
                    if (openLocalDebug == true)
                    {
                        ApplicationLogHelper.Info("Add toBeamAngleDic beamSemantic handle = " + beamSemantic.handle + " and angle = " + angle);
                    }
                }
                else
                {
                    if (openLocalDebug == true)
                    {
                        ApplicationLogHelper.Info("×××××××FarPoint to nearby beam"
                            + " handle = " + beamSemantic.handle
                            + " markSemantic.TextGroupRecLineList.Count != 4");
                    }
                    continue;
                }
            }
            // With no qualifying beam the result is false and foundBeamSemantic is set to null.
            if (toBeamAngleDic.Count >= 1)
            {
                if (toBeamAngleDic.Count >= 2)
                {
                    // OrderBy is stable, so beams with equal angles keep their incoming order.
                    // Callers pass the list sorted by NearDistance, so on a tie the nearest beam
                    // wins.
                    toBeamAngleDic = toBeamAngleDic.OrderBy(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                }
                foundBeamSemantic = (XZSemantic)toBeamAngleDic.First().Key;
                return true;
            }
            else
            {
                if (openLocalDebug == true)
                {
                    ApplicationLogHelper.Info("×××××××FarPoint to nearby beam, toBeamAngleDic.Count == 0");
                }
                foundBeamSemantic = null;
                return false;
            }
        }


        /// <summary>
        /// Assigns each concentrated mark to one beam in up to three stages: beams whose outline
        /// holds FarPoint, beams within 300 of the mark, then beams near the other end of the lead
        /// line. Marks left unmatched go to remainMarkList.
        /// </summary>
        private void SetConcentratedMarkToBeam()
        {
            if (Fabric.DebugStatus == true)
            {
                ApplicationLogHelper.Info("......................Enter SetConcentratedMarkToBeam......................");
            }
            Dictionary<XZAppTextGroup, XZAppBeam> xz_debugBeamMarkDic = new Dictionary<XZAppTextGroup, XZAppBeam>();
            // The cast to XZAppConcentratedMark below relies on this type filter.
            foreach (XZAppTextGroup textGroup in allTextGroupList.FindAll(a => a is XZAppConcentratedMark))
            {
                bool openLocalDebug = false;
                if (Fabric.DebugStatus == true && Fabric.functionSetConcentratedMarkToBeamOpenDebug == true) //判断点在图内的屏蔽掉
                {
                    // Local debug logging turns on only for the mark whose outline contains the
                    // configured check point, with a tolerance of 10.
                    if (ConSet.IsPointInPolyLine(Fabric.functionSetConcentratedMarkToBeamCheckPoint.x,
                                   Fabric.functionSetConcentratedMarkToBeamCheckPoint.y,
                                   textGroup.SemanticsObj.Points,
                                   res:10) == true)
                    {
                        ApplicationLogHelper.Info("****************************Check ConcentratedMark handle = " + textGroup.SemanticsObj.handle);
                        openLocalDebug = true;
                    }
                }
                XZAppConcentratedMark concentratedMark = (XZAppConcentratedMark)textGroup;
                // Marks with no lead lines are not matched and are left in remainMarkList.
                if (concentratedMark.MarkLineList.Count == 0)
                {
                    if (openLocalDebug == true)
                    {
                        ApplicationLogHelper.Info("××××××××××××ConcentratedMark MarkLineList.count == 0 and set to remainMarkList");
                    }
                    remainMarkList.Add(concentratedMark);
                    continue;
                }
                XZSemantic foundBeamSemantic = null;
                XZSemantic markSemantic = concentratedMark.SemanticsObj;

                List<XZ_RelationEntity> markNearbyRelationList = 
                    tmpSemantic_RelationDic[markSemantic].FindAll(ts => ts.REntity is XZSemantic);
                if (markNearbyRelationList.Count == 0)
                {
                    if (openLocalDebug == true)
                    {
                        ApplicationLogHelper.Info("××××××××××××Set concentratedMark to remainMarkList");
                    }
                    remainMarkList.Add(concentratedMark);
                    continue;
                }
                else
                {
                    if (openLocalDebug == true)
                    {
                        ApplicationLogHelper.Info("concentratedMark.FarPoint.x = " + concentratedMark.FarPoint.x
                            + " and concentratedMark.FarPoint.y = " + concentratedMark.FarPoint.y);
                    }
                    // Sorting by NearDistance makes every First() below pick the nearest
                    // candidate.
                    markNearbyRelationList = markNearbyRelationList.OrderBy(a => a.NearDistance).ToList();
                    List<XZ_RelationEntity> farPointInBeamRelationList = markNearbyRelationList.FindAll(tt => tt.REntity is XZSemantic &&
                        ConSet.IsPointInPolyLine(concentratedMark.FarPoint.x,  //20170615mod
                                                concentratedMark.FarPoint.y,
                                                tt.REntity.Points,
                                                res: 10));        //FarPoint点在beam选区中
                    if (farPointInBeamRelationList.Count != 0)
                    {
                        // With one containing beam, or a mark whose semantic has two or more
                        // lines, the nearest containing beam is taken without comparing angles.
                        if (farPointInBeamRelationList.Count == 1 || markSemantic.LineList.Count >= 2)
                        {
                            foundBeamSemantic = (XZSemantic)farPointInBeamRelationList.First().REntity;
                            if (openLocalDebug == true)
                            {
                                ApplicationLogHelper.Info("farPointInBeamRelation and foundBeam.handle = " + foundBeamSemantic.handle);
                            }
                        }
                        else
                        {
                            // Compares angles over the whole sorted nearby list, not just the
                            // beams holding FarPoint, and applies no distance filter on FarPoint.
                            GetConcentratedMarkMostParallelBeam(concentratedMark, markNearbyRelationList, ref foundBeamSemantic, null, openLocalDebug);
                        }
                    }

                    if (foundBeamSemantic == null)     //FarPoint点在beam选区中没找到
                    {
                        //在300mm范围内找梁，根据两个标注段的角度来判断应该放到哪个梁段中
                        markNearbyRelationList = markNearbyRelationList.FindAll(a => a.NearDistance <= 300).ToList();
                        if (markNearbyRelationList.Count == 1 || (markNearbyRelationList.Count >= 1 && markSemantic.LineList.Count >= 2))
                        {
                            XZSemantic beamSemantic = (XZSemantic)markNearbyRelationList.First().REntity;  //20170615
                            // The nearest beam is accepted only if one of its sub-objects lies
                            // within 300 of FarPoint. Otherwise foundBeamSemantic stays null and
                            // the other-end stage runs.
                            if (ConSet.GetSubObjectItemList(beamSemantic).Find(a => a.NearestDistanceTo(concentratedMark.FarPoint) <= 300) != null)
                            {
                                foundBeamSemantic = (XZSemantic)markNearbyRelationList.First().REntity;
                                XZ_BeamCross beamCross = allCrossList.Find(a => a.IsPointBelongCross(concentratedMark.FarPoint));
                                if (openLocalDebug == true)
                                {
                                    ApplicationLogHelper.Info("Nearby beam NearDistance <= 300 and foundBeam.handle = " + foundBeamSemantic.handle);
                                }
                            }
                            else
                            {
                                if (openLocalDebug == true)
                                {
                                    ApplicationLogHelper.Info("×××××××FarPoint Nearby beam NearDistance > 300");
                                }
                            }
                        }
                        else if (markNearbyRelationList.Count >= 2)
                        {
                            GetConcentratedMarkMostParallelBeam(concentratedMark, markNearbyRelationList, ref foundBeamSemantic, concentratedMark.FarPoint, openLocalDebug);
                            XZ_BeamCross beamCross = allCrossList.Find(a => a.IsPointBelongCross(concentratedMark.FarPoint));
                        }
                        else
                        {
                            if (openLocalDebug == true)
                            {
                                ApplicationLogHelper.Info("Nearby beam NearDistance > 300 ");
                            }
                        }
                    }

                    //farPoint到beam的距离 > 300
                    if (foundBeamSemantic == null)
                    {
                        XZPoint anotherFarPoint = new XZPoint();
                        // MarkLineList is never empty here, because marks without lead lines were
                        // sent to remainMarkList above.
                        XZObject firstMarkLine = concentratedMark.MarkLineList.First();
                        // With a single lead line, the end farther than RepeatPointMaxDistance
                        // from FarPoint is the other end. If MaxPoint coincides with FarPoint,
                        // MinPoint is used.
                        if (concentratedMark.MarkLineList.Count == 1)   //只有一条标注线（引出线）
                        {
                            if (firstMarkLine.MaxPoint.DistanceTo(concentratedMark.FarPoint) > Fabric.RepeatPointMaxDistance)
                            {
                                anotherFarPoint = firstMarkLine.MaxPoint;
                            }
                            else
                            {
                                anotherFarPoint = firstMarkLine.MinPoint;
                            }
                        }
                        else   //有2条标注线（存在折线的情况【方向变化】）
                        {
                            XZObject secondMarkLine = concentratedMark.MarkLineList[1];
                            // With a bent lead line, if the first line's MinPoint lies on the
                            // second line it is the joint, so MaxPoint is taken as the other end.
                            // Otherwise MinPoint is.
                            if (ConSet.IsPtInLineNewXZ(firstMarkLine.MinPoint, 
                                secondMarkLine.MinPoint, 
                                secondMarkLine.MaxPoint,
                                Fabric.RepeatPointMaxDistance))  //判断farPoint是不是在lineStruct标注引导线上
                            {
                                anotherFarPoint = firstMarkLine.MaxPoint;
                            }
                            else
                            {
                                anotherFarPoint = firstMarkLine.MinPoint;
                            }
                        }
                        if (openLocalDebug == true)
                        {
                            ApplicationLogHelper.Info("find another anotherFarPoint.x = " + anotherFarPoint.x
                            + " and anotherFarPoint.y = " + anotherFarPoint.y);
                        }
                        // Tests the other end against each remaining beam's outline. The first hit
                        // is taken, which is the nearest because of the earlier sort.
                        XZ_RelationEntity anotherFarPointInBeam = markNearbyRelationList.Find(a => ConSet.IsPointInPolyLine(anotherFarPoint.x,
                                                                           anotherFarPoint.y,
                                                                           a.REntity.Points,
                                                                           res: 10));
                        if (anotherFarPointInBeam != null)
                        {
                            foundBeamSemantic = (XZSemantic)anotherFarPointInBeam.REntity;
                            if (openLocalDebug == true)
                            {
                                ApplicationLogHelper.Info("anotherFarPointInBeam and foundBeam.handle = " + foundBeamSemantic.handle);
                            }
                        }
                        if (foundBeamSemantic == null)   
                        {
                            markNearbyRelationList = markNearbyRelationList.FindAll(a => a.NearDistance <= 300).ToList();
                            if (markNearbyRelationList.Count == 1 || (markNearbyRelationList.Count >= 1 && markSemantic.LineList.Count >= 2))
                            {
                                XZSemantic beamSemantic = (XZSemantic)markNearbyRelationList.First().REntity;
                                if (ConSet.GetSubObjectItemList(beamSemantic).Find(a => ConSet.GetNearestDistance(anotherFarPoint, a.MinPoint, a.MaxPoint) <= 300  || 
                                            ConSet.GetNearestDistance(anotherFarPoint, a.MinPoint, a.MaxPoint) <= 300 ) != null)
                                {
                                    foundBeamSemantic = (XZSemantic)markNearbyRelationList.First().REntity;  
                                    XZ_BeamCross beamCross = allCrossList.Find(a => a.IsPointBelongCross(concentratedMark.FarPoint));
                                    if (openLocalDebug == true)
                                    {
                                        ApplicationLogHelper.Info("anotherFarPoint nearby beam NearDistance <= 300 and beam handle = " + foundBeamSemantic.handle);
                                    }
                                }
                                else
                                {
                                    if (openLocalDebug == true)
                                    {
                                        ApplicationLogHelper.Info("×××××××anotherFarPoint Nearby beam NearDistance > 300");
                                    }
                                }
                            }
                            else if (markNearbyRelationList.Count >= 2)
                            {
                                GetConcentratedMarkMostParallelBeam(concentratedMark, markNearbyRelationList, ref foundBeamSemantic, anotherFarPoint, openLocalDebug);
                                XZ_BeamCross beamCross = allCrossList.Find(a => a.IsPointBelongCross(concentratedMark.FarPoint));
                            }
                            else
                            {
                                if (openLocalDebug == true)
                                {
                                    ApplicationLogHelper.Info("Nearby beam NearDistance > 300 ");
                                }
                            }
                        }                       
                    }              
                }             
                if (foundBeamSemantic != null) //foundBeam第一线匹配 
                {
                    
                    //在foundBeamSemantic中查找对应的beamAttr
                    XZAppBeam beamAttr = beamList.Find(a => a.SemanticsObj == foundBeamSemantic);
                    // If no entry in beamList has this semantic, the mark is neither assigned nor
                    // added to remainMarkList.
                    if (beamAttr != null)
                    {
                        // A beam holds one concentrated mark, so a later mark matched to the same
                        // beam replaces the earlier one.
                        beamAttr.ConcentratedTexts = concentratedMark;
                    }
                    if (openLocalDebug == true)
                    {
                        ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ Set concentratedMark handle = " + concentratedMark.SemanticsObj.handle
                            + " to beam handle = " + beamAttr.handle);
                    }
                    //增加测试
                    if (Fabric.DebugStatus == true && Fabric.functionSetConcentratedMarkToBeamOpenDebug == true) //判断点在图内的屏蔽掉
                    {
                        xz_debugBeamMarkDic.Add(textGroup, beamAttr);
                    }
                    if (Fabric.DebugStatusText)
                    {
                        hasSearchedTextGroupList.Add(textGroup);
                    }
                }
                else
                {
                    if (openLocalDebug == true)
                    {
                        ApplicationLogHelper.Info("××××××××××××Set concentratedMark to remainMarkList");
                    }
                    remainMarkList.Add(concentratedMark);
                }
            }
            #region Test
            if (Fabric.DebugStatus == true && Fabric.functionSetConcentratedMarkToBeamOpenDebug == true)
            {
                //获取图元和标注数据                
                ConSet.DebugMakeAllElementColorGray();

                //绘制CAD所有的元素
                foreach (XZAppBeam beamItem in beamList)
                {
                    Fabric.axMxDrawX1.DrawCADColorIndex = 2;
                    // In debug drawing, First() throws for a beam whose top or bottom line list is
                    // empty.
                    XZObject topLine = beamItem.TopLineList.First();
                    XZObject bottomLine = beamItem.BottomLineList.First();
                    ConSet.DrawLineDebug(topLine.MinPoint, topLine.MaxPoint);
                    ConSet.DrawLineDebug(bottomLine.MinPoint, bottomLine.MaxPoint);
                }
                foreach (XZAppPillar pillarItem in pillarList)
                {
                    foreach (XZObject pillarLine in pillarItem.LineList)
                    {
                        Fabric.axMxDrawX1.DrawCADColorIndex = 5;
                        ConSet.DrawLineDebug(pillarLine.MinPoint, pillarLine.MaxPoint);
                    }
                }
                foreach (XZAppWall wallItem in wallList)
                {
                    foreach (XZObject wallLine in wallItem.LineList)
                    {
                        Fabric.axMxDrawX1.DrawCADColorIndex = 5;
                        ConSet.DrawLineDebug(wallLine.MinPoint, wallLine.MaxPoint);
                    }
                }
                foreach (KeyValuePair<XZAppTextGroup, XZAppBeam> item in xz_debugBeamMarkDic)
                {
                    Fabric.axMxDrawX1.DrawCADColorIndex = 7;
                    XZAppTextGroup xz_debugMarkAttr = item.Key;
                    XZAppBeam xz_debugBeamAttr = item.Value;
                    ConSet.DrawPLArea(xz_debugMarkAttr.SemanticsObj.Points);
                    foreach (XZObject item2 in xz_debugMarkAttr.MarkLineList)
                    {
                        ConSet.DrawLineDebug(item2.MinPoint, item2.MaxPoint);
                    }
                    ConSet.DrawLineDebug(xz_debugMarkAttr.SemanticsObj.Centroid, xz_debugBeamAttr.Centroid);
                }               
                // When both debug flags are set, the drawing is saved to this fixed path on every
                // run.
                Fabric.axMxDrawX1.SaveDwgFile("e:/集中标注分配到梁段图.dwg");
            }
            #endregion
            if (Fabric.DebugStatus == true)
            {
                ApplicationLogHelper.Info("......................Leave SetConcentratedMarkToBeam......................");
            }
        }
        #endregion
    }
}
