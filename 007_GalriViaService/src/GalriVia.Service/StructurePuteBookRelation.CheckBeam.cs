using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.AppEntity.Structure;

using GalriVia.Common;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;

namespace GalriVia.Service
{
    public partial class StructurePuteBookRelation
    {
        /// <summary>
        /// 墙体 key：Handle
        /// </summary>
        #if false // declared, initialized, in StructurePuteBookRelation.cs
        Dictionary<string, XZAppWall> wallHandleDict;
        #endif

        /// <summary>
        /// 柱子 key：Handle 
        /// </summary>
        #if false // declared, initialized, in StructurePuteBookRelation.cs
        Dictionary<string, XZAppPillar> pillarHandleDict;
        #endif

        #if false // declared, initialized, in StructurePuteBookRelation.cs
        public List<XZAppBeam> beamList;
        #endif

        /// <summary>
        /// 检查梁的左右支座，以及是否按墙体、柱反向入梁
        /// </summary>
        private void CheckBeamNew()
        {
            if (Fabric.DebugStatus == true)
                ApplicationLogHelper.Info("......................Enter CheckBeamNew......................");


            foreach (var beam in this.beamList)
            {
                var l = Fabric.semantic_RelationDic[beam.SemanticsObj].Where(a => a.GetREntity(beam.SemanticsObj) is XZSemantic).Where(
                    a => ((((XZSemantic)a.GetREntity(beam.SemanticsObj))).OwnerObject == XZ_EAllObect.Wall 
                        || (((XZSemantic)a.GetREntity(beam.SemanticsObj))).OwnerObject == XZ_EAllObect.Pillar) 
                        && a.NearDistance < Fabric.NearZhu).ToList();

                // 获取梁的中线
                var lineBeam = new XZLine
                {
                    MinPoint = beam.TopLineList.First().MinPoint,
                    MaxPoint = beam.TopLineList.First().MaxPoint,
                };

                // 将梁的中线方向扩展1000mm
                lineBeam = ConSet.LongerLineXZ(lineBeam, 1000, 1000);

                // 找到与梁的方向延长线与范围图元的交点，并保存交点与支座的对应关系
                var pointSemanticPair = new Dictionary<XZPoint, XZSemantic>();

                foreach (var relation in l)
                {
                    foreach (var item in ConSet.GetSubObjectItemList((XZGeometryEnity)relation.GetREntity(beam.SemanticsObj)))
                    {
                        XZPoint c = new XZPoint();

                        // 判断相交不考虑内部，只考虑线
                        if (ConSet.GetIntersection(item.MinPoint, item.MaxPoint, lineBeam.MinPoint, lineBeam.MaxPoint, ref c, 1, 0.005))
                        {
                            pointSemanticPair.Add(c, (XZSemantic)relation.GetREntity(beam.SemanticsObj));
                        }
                    }
                }

                var lefts = new List<XZPoint>();
                var rights = new List<XZPoint>();
                var beamLineMidPoint = new XZPoint();
                beamLineMidPoint.x = (lineBeam.MinPoint.x + lineBeam.MaxPoint.x) / 2;
                beamLineMidPoint.y = (lineBeam.MinPoint.y + lineBeam.MaxPoint.y) / 2;

                XZSemantic leftSemantic, rightSemantic;
                leftSemantic = rightSemantic = null;


                // 找到左侧最接近中点的交点,水平方向的梁
                if (ConSet.isHorizLineXZ(lineBeam))
                {
                    // 找到左侧最接近中点的交点
                    lefts = pointSemanticPair.Keys.Where(a => a.x < beamLineMidPoint.x).ToList();
                    lefts = lefts.OrderBy(a => a.x).ToList();

                    //找到右侧最接近中点的交点
                    rights = pointSemanticPair.Keys.Where(a => a.x > beamLineMidPoint.x).ToList();
                    rights = rights.OrderBy(a => a.x).ToList();
                }
                else
                {
                    // 找到左侧最接近中点的交点
                    lefts = pointSemanticPair.Keys.Where(a => a.y < beamLineMidPoint.y).ToList();
                    lefts = lefts.OrderBy(a => a.y).ToList();
                    
                    // 找到右侧最接近中点的交点
                    rights = pointSemanticPair.Keys.Where(a => a.y > beamLineMidPoint.y).ToList();
                    rights = rights.OrderBy(a => a.y).ToList();
                }

                if (lefts.Count >= 1)
                {
                    int r = 0;
                    for (int n = 0; n < lefts.Count - 1; n++)
                    {
                        if (ConSet.LineSpace(beamLineMidPoint.x, beamLineMidPoint.y, lefts[n + 1].x, lefts[n + 1].y)
                            < ConSet.LineSpace(beamLineMidPoint.x, beamLineMidPoint.y, lefts[r].x, lefts[r].y))
                        {
                            r = n + 1;
                        }
                    }

                    leftSemantic = pointSemanticPair[lefts[r]];
                }
                if (rights.Count >= 1)
                {
                    int r = 0;
                    for (int n = 0; n < rights.Count - 1; n++)
                    {
                        if (ConSet.LineSpace(beamLineMidPoint.x, beamLineMidPoint.y, rights[n + 1].x, rights[n + 1].y)
                            < ConSet.LineSpace(beamLineMidPoint.x, beamLineMidPoint.y, rights[r].x, rights[r].y))
                        {
                            r = n + 1;
                        }
                    }
                    rightSemantic = pointSemanticPair[rights[r]];
                }

                // 把左右支座对应起来
                if (leftSemantic != null)
                {
                    if (pillarHandleDict.ContainsKey(leftSemantic.handle))
                    {
                        beam.LCT = "Z";
                        beam.LCD = "Z";
                    }
                    else if (wallHandleDict.ContainsKey(leftSemantic.handle))
                    {
                        beam.LCT = "Q";
                        beam.LCD = "Q";
                    }

                    beam.IsStartZhu = (beam.LCT.ToUpper().Equals("L")) ? false : true;
                    beam.StartZhuHandle = leftSemantic.handle;
                }

                if (rightSemantic != null)
                {
                    if (pillarHandleDict.ContainsKey(rightSemantic.handle))
                    {
                        beam.RCT = "Z";
                        beam.RCD = "Z";
                    }
                    else if (wallHandleDict.ContainsKey(rightSemantic.handle))
                    {
                        beam.RCT = "Q";
                        beam.RCD = "Q";
                    }

                    beam.IsEndZhu = beam.IsEndZhu ? true : (beam.RCD.ToUpper().Equals("L")) ? false : true;
                    beam.EndZhuHandle = rightSemantic.handle;
                }

                if (beam.IsStartZhu || beam.IsEndZhu)
                {
                    beam.IsMainBeam = true;
                }
            }

            if (Fabric.DebugStatus == true)
                ApplicationLogHelper.Info("......................Leave CheckBeamNew......................");
        }

    }
}
