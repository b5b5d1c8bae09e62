/*
 * Maintains the shared relation dictionary Fabric.semantic_RelationDic when special members such
 * as doors are tied to walls; it maps each semantic object to its list of relation entities.
 * BuildRelation recomputes each given neighbour relation and stores one relation object under both
 * ends, with the relation value and angle mirrored for the second end. FindConnectDoors absorbs
 * the doors near a wall into that wall. It takes over their sub-objects and points, widens the
 * wall's bounding box, removes each door that has a key together with its references, and then
 * rebuilds direct relations from the wall to the doors' former neighbours. Both methods change the
 * dictionary in place, so subSemantic must already be a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;

namespace GalriVia.App.Views.Architecture
{
    /// <summary>
    /// 用于特殊构件的处理设置，比如窗户、门、护栏等
    /// </summary>
    public partial class SemanticsStandard
    {
        private Dictionary<string, List<XZLine>> semanticNewLineList = new Dictionary<string, List<XZLine>>();
        /// <summary>
        /// Neighbours with no key in the dictionary are skipped; subSemantic itself must have a
        /// key, or the later indexer lookup on it throws.
        /// </summary>
        public void BuildRelation(List<XZ_RelationEntity> doorOrRailingNearbyRelationListTemp, XZObject subSemantic)
        {
            foreach (var relationTemp in doorOrRailingNearbyRelationListTemp)
            {
                // GetREntity resolves the relation's other end relative to subSemantic and leaves
                // it in REntity, which the next line reads.
                relationTemp.GetREntity(subSemantic);
                var nearbySemantic = relationTemp.REntity as SemanticsNew;


                // 如果语义体对象树字典中包含有nearbySemantic，则直接往它的List中添加关系对象完成插入
                if (Fabric.semantic_RelationDic.ContainsKey(nearbySemantic))
                {
                    // Debug-only block for one pair of handles; it discards the call's result and
                    // changes no state.
                    if (Fabric.DebugStatus)
                    {
                        if ((subSemantic.handle == "XZ3658" && nearbySemantic.handle == "XZ3818") || (subSemantic.handle == "XZ3818" && nearbySemantic.handle == "XZ3658"))
                        {
                            subSemantic.handle.ToString();
                        }
                    }


                    XZ_RelationEntity aRelation = new XZ_RelationEntity();
                    int thisType = 0;

                    // Two area geometries go through the rectangle-to-rectangle test with the near
                    // and vertical distance limits; any other pairing uses the general geometry
                    // test.
                    if (((XZ_GeometryEnity)subSemantic).GeometryType == XZ_GeometryType.Area && nearbySemantic.GeometryType == XZ_GeometryType.Area)
                    {
                        RelationMethod.RecToRecRelation((XZ_GeometryEnity)subSemantic, nearbySemantic, ref aRelation, Fabric.NearMaxDistance, Fabric.VerticalMaxDistance);

                        // thisType is the same relation seen from the other side: RightContain
                        // becomes LeftContain and LeftContain becomes RightContain, and every
                        // other value is kept as is.
                        if (aRelation.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.RightContain))
                        {
                            thisType = Convert.ToInt32(XZ_RelationRecToRec.LeftContain);
                        }
                        else if (aRelation.PRelationValue == Convert.ToInt32(XZ_RelationRecToRec.LeftContain))
                        {
                            thisType = Convert.ToInt32(XZ_RelationRecToRec.RightContain);
                        }
                        else
                        {
                            thisType = aRelation.PRelationValue;
                        }
                    }
                    else
                    {
                        RelationMethod.TwoGeometrySpecificlRelation(subSemantic, nearbySemantic, ref aRelation);

                        // Same mirroring for embedding: Embed and ByEmbed swap, and other values
                        // pass through unchanged.
                        if (aRelation.PRelationValue == Convert.ToInt32(XZ_RelationComGeometryToOther.Embed))
                        {
                            thisType = Convert.ToInt32(XZ_RelationComGeometryToOther.ByEmbed);
                        }
                        else if (aRelation.PRelationValue == Convert.ToInt32(XZ_RelationComGeometryToOther.ByEmbed))
                        {
                            thisType = Convert.ToInt32(XZ_RelationComGeometryToOther.Embed);
                        }
                        else
                        {
                            thisType = aRelation.PRelationValue;
                        }
                    }

                    aRelation.AddValueAndAngleToDict(nearbySemantic, aRelation.PRelationValue, aRelation.Angle);
                    // The reverse angle is 2π minus the forward one, so π/2 becomes 3π/2; zero
                    // stays zero rather than becoming 2π.
                    aRelation.AddValueAndAngleToDict(subSemantic, thisType, aRelation.Angle == 0 ? 0 : (float)(2 * Math.PI - aRelation.Angle));


                    // The same relation object goes into both ends' lists, so a later change to it
                    // is seen from either key.
                    Fabric.semantic_RelationDic[subSemantic].Add(aRelation);

                    // The first existing relation whose other end has subSemantic's handle is
                    // replaced, so repeated calls do not pile up duplicates in the neighbour's
                    // list.
                    var findSame = Fabric.semantic_RelationDic[nearbySemantic].Find(a => a.GetREntity(nearbySemantic) != null && a.REntity.handle == subSemantic.handle);
                    if (findSame != null)
                    {
                        Fabric.semantic_RelationDic[nearbySemantic].Remove(findSame);
                        Fabric.semantic_RelationDic[nearbySemantic].Add(aRelation);
                    }
                    else
                    {
                        Fabric.semantic_RelationDic[nearbySemantic].Add(aRelation);
                    }
                }
            }
        }

        /// <summary>
        /// 进行门的特殊判定：识别目标墙构件范围内周围的门线性构件的列表
        /// </summary>
        /// <param name="subSemantic">墙体语义</param>
        public void FindConnectDoors(XZObject subSemantic)
        {

            // Relations of subSemantic are read from the dictionary and filtered to door
            // neighbours whose NearDistance is within Fabric.SearchConnectDoor.
            if (Fabric.DebugStatus)
            {
                if (subSemantic.handle == "XZ2605" || subSemantic.handle == "XZ2610")
                {
                    subSemantic.ToString();
                }
            }

            List<string> ent = new List<string>();
            ent.Add(subSemantic.handle);

            // 墙体
            var subWall = subSemantic as SemanticsNew;

            // 附近所有关系
            var nearbySemantic = Fabric.semantic_RelationDic[subSemantic];

            // 此处是采用的门窗与墙体接触等关系，考虑到如果墙体设置比较长，则会有遗漏，但是如果搜索范围过大，则相隔较近的会相连，所以此处增加一个限制
            nearbySemantic = nearbySemantic.Where(a => (a.GetREntity(subSemantic) as SemanticsNew).OwnerObject == XZ_EAllObect.Door && a.NearDistance <= Fabric.SearchConnectDoor).ToList();

            // Corner points of the wall and of each merged door are gathered here so the wall's
            // extent can be recomputed afterwards.
            List<XZPoint> minPointList = new List<XZPoint>();
            minPointList.Add(subSemantic.MinPoint);
            minPointList.Add(subSemantic.MaxPoint);

            // With no door in range, neither the wall nor the dictionary is changed.
            if (nearbySemantic.Count > 0)
            {
                // The wall's previous sub-objects are kept in UnusedSubObject before SubObjectList
                // is rebuilt from the wall's and the doors' items.
                subWall.UnusedSubObject.AddRange(subWall.SubObjectList);
                List<XZObject> subObjectList = new List<XZObject>();
                subObjectList.AddRange(ConSet.GetSubObjectItemList(subWall));

                List<SemanticsNew> newWallNearbySemanticList = new List<SemanticsNew>();
                List<XZ_RelationEntity> allNearbySemantic = new List<XZ_RelationEntity>();


                foreach (var nearbyTemp in nearbySemantic)
                {

                    var nearbyDoor = nearbyTemp.GetREntity(subSemantic) as SemanticsNew;

                    subObjectList.AddRange(ConSet.GetSubObjectItemList(nearbyDoor));

                    subWall.Points.AddRange(nearbyDoor.Points);

                    newWallNearbySemanticList.Add(nearbyDoor);



                    //门墙体关系：由于返回的List存在引用关系，对于汇总关系添加或者剔除的操作产生影响，这边先转成list再进行处理
                    if (Fabric.semantic_RelationDic.ContainsKey(nearbyDoor))
                    {

                        // ToList copies the door's relations out before the dictionary lists are
                        // edited below; the relation objects themselves stay shared.
                        allNearbySemantic.AddRange(Fabric.semantic_RelationDic[nearbyDoor].Where(a => a.GetREntity(nearbyDoor) as SemanticsNew != null).ToList());

                        // ToDictionary materialises the matching entries first, so the filter is
                        // fully evaluated before any list is edited, and the door's key is removed
                        // only after the loop.
                        foreach (var t in Fabric.semantic_RelationDic.Where(p => p.Value.Find(a => a.GetREntity(nearbyDoor) as SemanticsNew != null) != null).ToDictionary(p => p.Key, q => q.Value))
                        {
                            t.Value.RemoveAll(a => a.GetREntity(nearbyDoor) as SemanticsNew != null);
                        }
                        Fabric.semantic_RelationDic.Remove(nearbyDoor);
                        // Only doors that had a key contribute to the extent.
                        minPointList.Add(nearbyDoor.MinPoint);
                        minPointList.Add(nearbyDoor.MaxPoint);
                    }
                }


                subWall.SubObjectList.Clear();
                subWall.SubObjectList.AddRange(subObjectList);

                //墙长度方向可能发生变化：可能延长，缩短
                minPointList = minPointList.OrderBy(a => a.x).ToList();
                subWall.MinPoint.x = minPointList.First().x;
                subWall.MaxPoint.x = minPointList.Last().x;

                minPointList = minPointList.OrderBy(a => a.y).ToList();
                subWall.MinPoint.y = minPointList.First().y;
                subWall.MaxPoint.y = minPointList.Last().y;

                var currentNearbySemantic = Fabric.semantic_RelationDic[subSemantic];


                //剔除已经构成合并过后关系不存在的构件，此处需要重新建立构件间的关系
                currentNearbySemantic.RemoveAll(a => a.GetREntity(subSemantic) != null && newWallNearbySemanticList.Contains(a.REntity));
                allNearbySemantic.RemoveAll(a => a.REntityPValueDict.ContainsKey(subSemantic));

                foreach (var removeEntity in allNearbySemantic)
                {
                    // REntity still holds the value left by the GetREntity call made with the
                    // door, which is the door's counterpart.
                    var NearbysubWall = removeEntity.REntity;

                    XZ_RelationEntity relationEntity = new XZ_RelationEntity();
                    // The wall-to-neighbour relation uses the general test even when both are
                    // areas; the neighbour side gets Embed and ByEmbed swapped and the angle
                    // reversed, as in BuildRelation.
                    RelationMethod.TwoGeometrySpecificlRelation(subSemantic, removeEntity.REntity, ref relationEntity);
                    currentNearbySemantic.Add(relationEntity);
                    relationEntity.AddValueAndAngleToDict(subSemantic, relationEntity.PRelationValue, relationEntity.Angle);
                    relationEntity.AddValueAndAngleToDict(NearbysubWall, relationEntity.PRelationValue == Convert.ToInt32(XZ_RelationComGeometryToOther.Embed) ? Convert.ToInt32(XZ_RelationComGeometryToOther.ByEmbed) : (relationEntity.PRelationValue == Convert.ToInt32(XZ_RelationComGeometryToOther.ByEmbed) ? Convert.ToInt32(XZ_RelationComGeometryToOther.Embed) : relationEntity.PRelationValue), relationEntity.Angle == 0 ? 0 : (float)(2 * Math.PI - relationEntity.Angle));
                    Fabric.semantic_RelationDic[subSemantic].Add(relationEntity);



                    // A neighbour without a key, such as a door just merged into this wall, gets
                    // no back reference; otherwise the first relation naming the wall's handle is
                    // replaced.
                    if (Fabric.semantic_RelationDic.ContainsKey(NearbysubWall))
                    {
                        var findSame = Fabric.semantic_RelationDic[NearbysubWall].Find(a => a.GetREntity(NearbysubWall) != null && a.REntity.handle == subSemantic.handle);
                        if (findSame != null)
                        {
                            Fabric.semantic_RelationDic[NearbysubWall].Remove(findSame);
                            Fabric.semantic_RelationDic[NearbysubWall].Add(relationEntity);
                        }
                        else
                        {
                            Fabric.semantic_RelationDic[NearbysubWall].Add(relationEntity);
                        }
                    }
                }
            }
        }
    }
}
