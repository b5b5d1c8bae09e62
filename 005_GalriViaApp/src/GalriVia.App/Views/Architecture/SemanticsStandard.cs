/*
 * Cleans up the shared relation table Fabric.semantic_RelationDic and the sub-line lists of the
 * semantics it holds. DoorWindowRailingMakeRectangle passes doors to FindConnectDoors and windows
 * and bay windows to SemanticRectangle. It rebuilds kookLight relations through BuildRelation,
 * then erases from the whole table every entity that a spandrelGlassUnit or wall relates to as 垂直
 * or 相交. RemoveTangentAddConnection walks each relation marked 相切 between two lines or marked 悬空,
 * and handles each pair of semantics once. It either deletes the shared edge lines from both
 * semantics when their lengths match, or passes the line pairs to UpdateTangentLine and
 * BreakLongLine. Both methods change the dictionary and the semantics' SubObjectList in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.Relation;
using static GalriVia.Common.ConSet;

namespace GalriVia.App.Views.Architecture
{
    /// <summary>
    /// 按照带附标准处理的语义
    /// </summary>
    public partial class SemanticsStandard
    {
        /// <summary>
        /// 将所有门窗栏杆的投影面影响处理
        /// </summary>
        public void DoorWindowRailingMakeRectangle()
        {
            // Keys are copied with ToList before looping, so the calls inside can change
            // semantic_RelationDic without breaking the enumeration.
            foreach (var semantic in Fabric.semantic_RelationDic.Keys.Where(a => a.type == GalriVia.Common.Entity.XZ_EComSemantic.door.ToString()).ToList())
            {
                // The snapshot can still hold a key that was removed from the dictionary after it
                // was taken; such a key is skipped rather than passed to FindConnectDoors.
                if (Fabric.semantic_RelationDic.ContainsKey(semantic))
                {
                    var testQuery = (SemanticsNew)semantic;
                    
                    FindConnectDoors(semantic);
                }
            }
            // Windows and bay windows are each reshaped by SemanticRectangle; unlike doors, no
            // ContainsKey check is made before the call.
            foreach (var semantic in Fabric.semantic_RelationDic.Keys.Where(a => a.type == GalriVia.Common.Entity.XZ_EComSemantic.window.ToString()).ToList())
            {
                var testQuery = (SemanticsNew)semantic;
                SemanticRectangle(semantic);
            }
            foreach (var semantic in Fabric.semantic_RelationDic.Keys.Where(a => a.type == GalriVia.Common.Entity.XZ_EComSemantic.bayWindow.ToString()).ToList())
            {
                var testQuery = (SemanticsNew)semantic;
                SemanticRectangle(semantic);
            }
            // For each kookLight semantic the relations are rebuilt from scratch: the current list
            // is copied, the dictionary's list is emptied, and the copy is handed to
            // BuildRelation.
            foreach (var semantic in Fabric.semantic_RelationDic.Keys.Where(a => a.type == GalriVia.Common.Entity.XZ_EComSemantic.kookLight.ToString()).ToList())
            {
                if(Fabric.DebugStatus && (semantic.handle=="XZ3658" || semantic.handle == "XZ3818"))
                {
                    var testTool = semantic.handle;
                }
                if (Fabric.DebugStatus && ((SemanticsNew)semantic).OwnerObject == XZ_EAllObect.curtainWall)
                {
                    var testTool = semantic.handle;
                }

                // The copy is needed because Clear empties the very list object the dictionary
                // holds; passing that list directly would leave BuildRelation with no relations to
                // work from.
                List<XZ_RelationEntity> relationList = new List<XZ_RelationEntity>();
                relationList.AddRange(Fabric.semantic_RelationDic[semantic]);
                Fabric.semantic_RelationDic[semantic].Clear();
                BuildRelation(relationList, semantic);
            }
            
            //还要处理幕墙垂直和相交的情况，即先悬空垂直的是相交的还是垂直的，再相交的想办法弄平
            var spandrelGlassUnitList = Fabric.semantic_RelationDic.Keys.Where(a => a.type == GalriVia.Common.Entity.XZ_EComSemantic.spandrelGlassUnit.ToString()).ToList();
            // Collects every entity that a spandrelGlassUnit or wall sees as 垂直 or 相交; these are
            // purged from the table only after both loops below have run.
            List<XZObject> subLineList = new List<XZObject>();
            foreach (var subWindow in spandrelGlassUnitList)
            {
                if(subWindow.handle== "XZ1537" || subWindow.handle == "XZ1538")
                {
                    var asdfasd = subWindow.handle;
                }

                // Where is materialised with ToList because the body removes each matched relation
                // from the same list being filtered; enumerating it live would throw on
                // modification.
                foreach (var relation in Fabric.semantic_RelationDic[subWindow].Where(a => a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.垂直) || a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.相交)).ToList())
                {
                    var tool = relation.REntity;
                    if (relation.REntity.handle == "XZ2571" || relation.REntity.handle == "XZ3021" || relation.REntity.handle == "XZ3026")
                    {
                        relation.REntity.handle.ToString();
                    }
                    // The related entity is queued for removal, and the relation itself is dropped
                    // from this unit's list at once.
                    subLineList.Add(relation.REntity);
                    Fabric.semantic_RelationDic[subWindow].Remove(relation);
                }
            }

            // Walls get the same treatment as spandrel glass units, and their 垂直 or 相交 targets go
            // into the same subLineList.
            var wallList = Fabric.semantic_RelationDic.Keys.Where(a => a.type == GalriVia.Common.Entity.XZ_EComSemantic.wall.ToString()).ToList();
            foreach (var subWall in wallList)
            {
                if (subWall.handle == "XZ3777" || subWall.handle == "XZ3922")
                {
                    var asdfasd = subWall.handle;
                }
                // As above, ToList lets the loop remove relations from the wall's own list while
                // iterating.
                foreach (var relation in Fabric.semantic_RelationDic[subWall].Where(a => a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.垂直) || a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.相交)).ToList())
                {
                    var tool = relation.REntity;
                    if (relation.REntity.handle == "XZ2571" || relation.REntity.handle == "XZ3021" || relation.REntity.handle == "XZ3026")
                    {
                        relation.REntity.handle.ToString();
                    }

                    subLineList.Add(relation.REntity);
                    Fabric.semantic_RelationDic[subWall].Remove(relation);
                }
            }


            // Each collected entity is erased everywhere: every relation list drops relations
            // whose REntity is it, then its own key is removed. Example: if wall W holds a 相交
            // relation to X, X disappears as a target in all lists and as a key. An entity
            // collected twice is harmless, since RemoveAll and Remove then find nothing.
            foreach (var removeEntity in subLineList)
            {
                foreach (var tangentlist in Fabric.semantic_RelationDic)
                {
                    tangentlist.Value.RemoveAll(a => a.REntity == removeEntity);
                }
                Fabric.semantic_RelationDic.Remove(removeEntity);
            }
            if (Fabric.DebugStatus)
            {
                var ent = Fabric.semantic_RelationDic.Keys.ToList().Find(a => a.handle == "XZ3631");
                if (ent != null)
                {
                    var relation = Fabric.semantic_RelationDic[ent].Find(a => a.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.相等));
                    if (relation != null)
                    {
                        relation.ToString();
                    }
                }
            }
            
        
        }

        /// <summary>
        /// 处理相切
        /// </summary>
        public void RemoveTangentAddConnection()
        {
            // Holds the handle pairs already processed, so a relation from A to B and the mirrored
            // one found in B's list are acted on only once.
            List<List<string>> external3DList = new List<List<string>>();

            foreach (var tQuery in GalriVia.Common.Fabric.semantic_RelationDic)
            {
                var searchedSemantic = (SemanticsNew)tQuery.Key;
                List<XZ_RelationEntity> enumParallelResultList = tQuery.Value;


                if (Fabric.DebugStatus)
                {
                    XZPoint testPoint = new XZPoint();
                    testPoint.x = 1659024.957;
                    testPoint.y = -724828.904;
                    if(IsPointInPolyLine(testPoint.x, testPoint.y,searchedSemantic.Points,10))
                    {
                        searchedSemantic.handle.ToString();
                    }
                    
                }
                // A doorLine is skipped entirely when its nearest wall or curtain wall closer than
                // WallSearchNearDistance is related to it as 相等. Example: walls at NearDistance 5
                // and 12, the one at 5 being 相等, means continue; if the nearest is any other
                // relation, processing goes on.
                if (searchedSemantic.OwnerObject == XZ_EAllObect.doorLine)
                {
                    var testValue = Fabric.semantic_RelationDic[searchedSemantic].Where(a => (((SemanticsNew)a.REntity).OwnerObject == XZ_EAllObect.wall || ((SemanticsNew)a.REntity).OwnerObject == XZ_EAllObect.curtainWall) && a.NearDistance < Fabric.WallSearchNearDistance).ToList<XZ_RelationEntity>();
                    testValue = testValue.OrderBy(a => a.NearDistance).ToList<XZ_RelationEntity>();
                    if(testValue.Count >= 1 && testValue.First().PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.相等))
                    {
                        continue;
                    }
                }

                // Snapshot of the searched semantic's sub-objects, taken once per semantic before
                // its relations are handled; it fills UnusedSubObject only while that list is
                // empty, so UnusedSubObject keeps the first full set.
                List<XZObject> searschedSemanticSubLineList = new List<XZObject>();
                searschedSemanticSubLineList.AddRange(GetSubObjectItemList(searchedSemantic));

                foreach (var tangent in enumParallelResultList)
                {
                    // GetREntity with the searched semantic gives the other side of the relation,
                    // whichever end the searched semantic is on.
                    var nearbySemantic = (SemanticsNew)tangent.GetREntity(searchedSemantic);

                    if (Fabric.DebugStatus)
                    {
                        if ((searchedSemantic.handle == "XZ3658" && nearbySemantic.handle == "XZ3818" || searchedSemantic.handle == "XZ3818" && nearbySemantic.handle == "XZ3658"))
                        {
                            searchedSemantic.handle.ToString();

                        }
                    }

                    // Only two cases go on: a LINE-to-LINE relation marked 相切, or any relation
                    // marked 悬空 whatever the geometry types.
                    bool judgeFlag = false;

                    if (searchedSemantic.GeometryType == XZ_GeometryType.LINE && nearbySemantic.GeometryType == XZ_GeometryType.LINE && tangent.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.相切))
                    {
                        //如果是线和线相切，就按线线相切的情况处理
                        judgeFlag = true;
                    }
                    else if(tangent.PRelationValue == Convert.ToInt32(XZ_RelationComGeometryToOther.悬空))
                    {
                        //如果不是线线相切，就只处理悬空
                        judgeFlag = true;
                    }
                    if(judgeFlag)
                    {
                        var nearbySemanticSubItemList = new List<XZObject>();
                        nearbySemanticSubItemList.AddRange(GetSubObjectItemList(nearbySemantic));

                        // The check is order-independent because it asks whether a stored pair
                        // contains both handles, so B with A matches an earlier A with B.
                        if (external3DList.Find(a => a.Contains(searchedSemantic.handle) && a.Contains(nearbySemantic.handle)) == null)
                        {
                            List<string> external3DObjectList = new List<string>();
                            external3DObjectList.Add(searchedSemantic.handle);
                            external3DObjectList.Add(nearbySemantic.handle);
                            external3DList.Add(external3DObjectList);




                            // With exactly one intersection object, First and Last are the same
                            // line, so the length difference is 0 and the equal-length branch is
                            // taken unless CompareMaxLength is zero or below.
                            if (tangent.IntersectionObjects.Count == 1 || tangent.IntersectionObjects.Count == 2)
                            {
                                var firstLine = tangent.IntersectionObjects.First();
                                var secondLine = tangent.IntersectionObjects.Last();

                                // Equal lengths within CompareMaxLength: the shared edge lines are
                                // removed by handle from both semantics, after their untouched
                                // sub-lines are saved in UnusedSubObject.
                                if (Math.Abs(firstLine.GetLength2() - secondLine.GetLength2()) < Fabric.CompareMaxLength)
                                {
                                    if (searchedSemantic.UnusedSubObject.Count == 0)
                                    {
                                        searchedSemantic.UnusedSubObject.AddRange(searschedSemanticSubLineList);
                                    }
                                    // A bay window keeps its lines in the SubObjectList of its
                                    // first sub-object, so removal happens one level down.
                                    if (searchedSemantic.OwnerObject == XZ_EAllObect.bayWindow)
                                    {
                                        ((XZ_GeometryEnity)searchedSemantic.SubObjectList.First()).SubObjectList.RemoveAll(a => a.handle == firstLine.handle || a.handle == secondLine.handle);
                                    }
                                    else
                                    {
                                        searchedSemantic.SubObjectList.RemoveAll(a => a.handle == firstLine.handle || a.handle == secondLine.handle);
                                    }

                                    if (nearbySemantic.UnusedSubObject.Count == 0)
                                    {
                                        nearbySemantic.UnusedSubObject.AddRange(nearbySemanticSubItemList);
                                    }

                                    // Same nesting rule for the nearby semantic when it is a bay
                                    // window.
                                    if (nearbySemantic.OwnerObject == XZ_EAllObect.bayWindow)
                                    {
                                        ((XZ_GeometryEnity)nearbySemantic.SubObjectList.First()).SubObjectList.RemoveAll(a => a.handle == firstLine.handle || a.handle == secondLine.handle);
                                    }
                                    else
                                    {
                                        nearbySemantic.SubObjectList.RemoveAll(a => a.handle == firstLine.handle || a.handle == secondLine.handle);
                                    }
                                }
                                else
                                {
                                    //当相切的两条线长度不相同时，要尽量找到最近的一条差值最小的和主线相连
                                    bool changeFlag = false;
                                    // Lengths differ: UpdateTangentLine is tried only when both
                                    // items are plain Line items. It may swap firstLine and
                                    // secondLine through ref and reports whether it did, and
                                    // BreakLongLine receives that flag.
                                    if (firstLine.Type == XZ_ECadItem.Line && secondLine.Type == XZ_ECadItem.Line)
                                    {
                                        changeFlag = UpdateTangentLine(searchedSemantic, nearbySemantic, ref firstLine, ref secondLine);
                                    }
                                    List<XZLine> finalLineList = new List<XZLine>();
                                    BreakLongLine(searchedSemantic, nearbySemantic, firstLine, secondLine, finalLineList,changeFlag);
                                }
                            }
                            else if (tangent.IntersectionObjects.Count > 2)
                            {
                                // More than two intersection lines: the current sub-line lists of
                                // both semantics are gathered to tell which side each intersection
                                // line belongs to. Earlier removals are already reflected in these
                                // lists.
                                var searchedSemanticSubLineList = new List<XZObject>();

                                if (searchedSemantic.OwnerObject == XZ_EAllObect.bayWindow)
                                {
                                    searchedSemanticSubLineList.AddRange(((XZ_GeometryEnity)searchedSemantic.SubObjectList.First()).SubObjectList);
                                }
                                else
                                {
                                    searchedSemanticSubLineList.AddRange(searchedSemantic.SubObjectList);
                                }


                                var nearbySemanticSubLineList = new List<XZObject>();

                                if (nearbySemantic.OwnerObject == XZ_EAllObect.bayWindow)
                                {
                                    nearbySemanticSubLineList.AddRange(((XZ_GeometryEnity)nearbySemantic.SubObjectList.First()).SubObjectList);
                                }
                                else
                                {
                                    nearbySemanticSubLineList.AddRange(nearbySemantic.SubObjectList);
                                }


                                // Maps each intersection line to one matching line from the other
                                // semantic; each line is paired at most once.
                                Dictionary<XZObject, XZObject> dic_IntersectionObjects = new Dictionary<XZObject, XZObject>();
                                List<XZPoint> outPoints = new List<XZPoint>();

                                foreach (var subLine in tangent.IntersectionObjects)
                                {
                                    if (subLine.Type == XZ_ECadItem.Line)
                                    {
                                        List<XZObject> nearbyOverlapLineList_temp = new List<XZObject>();
                                        // On an empty dictionary FirstOrDefault yields a default
                                        // pair whose Key is null, so the line counts as not yet
                                        // paired; matching is by handle on either the key or the
                                        // value side.
                                        if (dic_IntersectionObjects.FirstOrDefault(a => a.Key.handle == subLine.handle || a.Value.handle == subLine.handle).Key == null)
                                        {
                                            // Candidates are the other side's lines: if subLine
                                            // belongs to the searched semantic, only lines not in
                                            // its list are tried, otherwise only lines not in the
                                            // nearby semantic's list.
                                            if (searchedSemanticSubLineList.Contains(subLine))
                                            {
                                                nearbyOverlapLineList_temp = tangent.IntersectionObjects.Where(a => a.Type == XZ_ECadItem.Line && !searchedSemanticSubLineList.Contains(a)).ToList();
                                            }
                                            else
                                            {
                                                nearbyOverlapLineList_temp = tangent.IntersectionObjects.Where(a => a.Type == XZ_ECadItem.Line && !nearbySemanticSubLineList.Contains(a)).ToList();
                                            }

                                            // The first candidate accepted by isLineJXLineRepeatXZ
                                            // within VerticalMaxDistance becomes the partner;
                                            // outPoints is shared by reference across all these
                                            // calls.
                                            var output = nearbyOverlapLineList_temp.Find(a => isLineJXLineRepeatXZ((XZLine)subLine, (XZLine)a, ref outPoints, Fabric.VerticalMaxDistance));
                                            if (output != null)
                                            {
                                                dic_IntersectionObjects.Add(subLine, output);
                                            }
                                        }
                                    }
                                }

                                List<XZObject> changeTangentLineList = new List<XZObject>();

                                // Pairs are handled one at a time from the front of the dictionary
                                // until none remain.
                                while (dic_IntersectionObjects.Count >= 1)
                                {
                                    var outPair = dic_IntersectionObjects.FirstOrDefault();
                                    var firstLine = outPair.Key;
                                    var secondLine = outPair.Value;
                                    bool changeResult = UpdateTangentLine(searchedSemantic, nearbySemantic, ref firstLine, ref secondLine);
                                    // When UpdateTangentLine replaced a line, the entry is rewired
                                    // to the new partner. The value is reassigned if the key's
                                    // handle survived; otherwise the key is removed and re-added,
                                    // since a dictionary key cannot be changed in place.
                                    if (changeResult)
                                    {
                                        //更换了相切的线后，还要把对应关系更新下
                                        if (dic_IntersectionObjects.ContainsKey(outPair.Key) && outPair.Key.handle == firstLine.handle)
                                        {
                                            dic_IntersectionObjects[outPair.Key] = secondLine;
                                        }
                                        else if (dic_IntersectionObjects.ContainsKey(outPair.Key) && outPair.Key.handle == secondLine.handle)
                                        {
                                            dic_IntersectionObjects[outPair.Key] = firstLine;
                                        }
                                        else if (outPair.Value.handle == secondLine.handle)
                                        {
                                            dic_IntersectionObjects.Remove(outPair.Key);
                                            dic_IntersectionObjects.Add(firstLine, outPair.Value);
                                        }
                                        else if (outPair.Value.handle == firstLine.handle)
                                        {
                                            dic_IntersectionObjects.Remove(outPair.Key);
                                            dic_IntersectionObjects.Add(secondLine, outPair.Value);
                                        }


                                        // The longer of the two lines by GetLength2 is recorded as
                                        // changed for later pairs.
                                        if (firstLine.GetLength2() > secondLine.GetLength2())
                                        {
                                            changeTangentLineList.Add(firstLine);
                                        }
                                        else
                                        {
                                            changeTangentLineList.Add(secondLine);
                                        }
                                    }
                                    List<XZLine> finalLineList = new List<XZLine>();
                                    // BreakLongLine is told a change happened if either line was
                                    // recorded as changed, whether in this pair or in an earlier
                                    // one.
                                    if (changeTangentLineList.Contains(firstLine) || changeTangentLineList.Contains(secondLine))
                                    {
                                        BreakLongLine(searchedSemantic, nearbySemantic, firstLine, secondLine, finalLineList, true);
                                    }
                                    else
                                    {
                                        BreakLongLine(searchedSemantic, nearbySemantic, firstLine, secondLine, finalLineList, false);
                                    }

                                    // When firstLine is still the key taken above, this removal
                                    // drops the pair just handled and the loop moves on.
                                    dic_IntersectionObjects.Remove(firstLine);
                                }
                            }
                        }
                    }
                }
            }
        }
        
    }
}
