/*
 * Turns the structural semantic objects in Fabric.semantic_RelationDic into pillar, wall, beam and
 * text-mark objects, then runs the beam grouping and calculation-book pairing steps on them. Start
 * is the entry point: ConvertObject fills the lists and handle dictionaries, CheckBeamNew and
 * BuildContinuousBeamsPair then work on that shared state, and the progress bar is advanced after
 * each of the two later steps. When debugging and result saving are both switched on, Start also
 * draws the paired crosses and text marks into the book drawing and saves it. The class is
 * partial, so these fields are shared with the methods of its other parts.
 */
using AxMxDrawXLib;
using ElviTia;
using GalriVia.Common.AppEntity;
using GalriVia.Common.AppEntity.Structure;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;
using GalriVia.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;



namespace GalriVia.Service
{
    public partial class StructurePuteBookRelation
    {
        /// <summary>
        /// Looks up a beam by either its own handle or the handle of its first top line;
        /// ConvertObject stores both keys for each beam, keeping the first beam added under a key.
        /// </summary>
        Dictionary<string, XZAppBeam> beamHandleDict = new Dictionary<string, XZAppBeam>();
        /// <summary>
        /// Looks up a wall by its own handle or by the handle of any of its lines other than
        /// isolated points and polylines; a line handle keeps the first wall that claimed it.
        /// </summary>
        Dictionary<string, XZAppWall> wallHandleDict = new Dictionary<string, XZAppWall>();
        /// <summary>
        /// Looks up a pillar by its handle; a repeated pillar handle makes Dictionary.Add throw.
        /// </summary>
        Dictionary<string, XZAppPillar> pillarHandleDict = new Dictionary<string, XZAppPillar>();
        /// <summary>
        /// 墙集合
        /// </summary>
        public List<XZAppWall> wallList = new List<XZAppWall>();
        /// <summary>
        /// 柱集合
        /// </summary>
        public List<XZAppPillar> pillarList = new List<XZAppPillar>();
        /// <summary>
        /// 梁集合
        /// </summary>
        public List<XZAppBeam> beamList = new List<XZAppBeam>();
        /// <summary>
        /// 文字组集合
        /// </summary>
        public List<XZAppTextGroup> allTextGroupList = new List<XZAppTextGroup>();
        /// <summary>
        /// 已经搜索过归属的文字组
        /// </summary>
        public List<XZAppTextGroup> hasSearchedTextGroupList = new List<XZAppTextGroup>();
        /// <summary>
        /// 所有的交点
        /// </summary>
        public List<XZ_BeamCross> allCrossList = new List<XZ_BeamCross>();
        /// <summary>
        /// Beam rows of the structure; this part of the class only declares the list.
        /// </summary>
        public List<XZ_BeamRow> beamRows = new List<XZ_BeamRow>();
        /// <summary>
        /// 根据构件连续性找到的梁集合
        /// </summary>
        public List<XZ_ContinuousBeam> continuousBeams = new List<XZ_ContinuousBeam>();
        /// <summary>
        /// Continuous beams drawn by Start in debug mode, with every cross labelled by its position
        /// and handle.
        /// </summary>
        public List<XZ_ContinuousBeam> debugBookContinuousBeams = new List<XZ_ContinuousBeam>();

        /// <summary>
        /// Handles of crosses that Start's debug drawing marks in colour 1 instead of colour 2.
        /// </summary>
        List<string> emptyCrossHandleList = new List<string>();

        /// <summary>
        /// Debug pairing of a text mark to a beam cross; this part of the class only declares it.
        /// </summary>
        public Dictionary<XZAppTextGroup, XZ_BeamCross> debugMarkToBeamCrossDic = new Dictionary<XZAppTextGroup, XZ_BeamCross>();
        public string postData = "";
        /// <summary>
        /// 没排进去的文字
        /// </summary>
        public List<XZText> unUsedTextList = new List<XZText>();

        /// <summary>
        /// Text marks paired with book crosses; in debug mode Start recolours their texts and draws
        /// a line from each mark to the middle of its cross.
        /// </summary>
        Dictionary<XZAppTextGroup, XZ_BeamCross> debugMarkToBooKCrossDic = new Dictionary<XZAppTextGroup, XZ_BeamCross>();

        /// <summary>
        /// Every converted semantic by handle, whatever its kind; filled at the end of each
        /// ConvertObject iteration.
        /// </summary>
        Dictionary<string, XZSemantic> handleToSemanticDict = new Dictionary<string, XZSemantic>();

        /// <summary>
        /// 此方法是跟cad交互.
        /// </summary>
        /// <param name="meter"></param>
        public void Start(int meter, int step, string tip = "审查中，请稍后")
        {
            // Integer division splits the step into two halves, so an odd step loses one unit:
            // with step 5 both halves are 2 and the meter ends at meter + 4.
            int stepSecond = step * 1 / 2;
            int stepThird = step * 1 / 2;
            var currentMeter = meter;
            //先解析
            ConvertObject();

            //构件根据标签分梁.
            CheckBeamNew();
            currentMeter = currentMeter + stepSecond;
            Fabric.SetProgessBar(tip, currentMeter, 0);

            //文件-计算书进行分析
            BuildContinuousBeamsPair();
            currentMeter = currentMeter + stepThird;
            Fabric.SetProgessBar(tip, currentMeter, 0);

            //比较结果 测试用 方便输出cad图
            if (Fabric.DebugStatus && Fabric.DebugSaveFileResult)
            {
                // Only pillars and walls are drawn as semantics; beams are shown through their
                // crosses below.
                List<XZ_EAllObect> _types = new List<XZ_EAllObect>()
                    {
                    XZ_EAllObect.柱,XZ_EAllObect.墙
                    };
                // Colour index 2 is the default for cross lines and labels in the book drawing.
                ConSet.DebugShowSemanticOrGeometry(Fabric.semantic_RelationDic.Keys.ToList(), Fabric.axMxDrawXBook, _types);
                Fabric.axMxDrawXBook.DrawCADColorIndex = 2;
                foreach (XZ_ContinuousBeam continuous in this.debugBookContinuousBeams)
                {
                    for (int i = 0; i < continuous.CrossList.Count; i++)
                    {
                        XZ_BeamCross cross = continuous.CrossList[i];
                        // A cross in the empty list is drawn in colour 1, and the colour is reset
                        // to 2 afterwards so the next cross uses the default again.
                        if (emptyCrossHandleList.Contains(cross.handle))
                        {
                            Fabric.axMxDrawXBook.DrawCADColorIndex = 1;

                            ConSet.DrawLineDebug(cross.TopMinPoint, cross.TopMaxPoint, null);
                            XZPoint point = new XZPoint();
                            point.x = (cross.TopMinPoint.x + cross.TopMaxPoint.x) / 2;
                            point.y = (cross.TopMinPoint.y + cross.TopMaxPoint.y) / 2;
                            // A horizontal cross gets its label 800 units above the midpoint with
                            // angle 0, a vertical one gets it 800 units to the left, rotated 90;
                            // the label is the one-based position in CrossList joined to the
                            // handle, for example "3-" plus the handle for the third cross.
                            if (ConSet.isHorizLineXZ(cross.TopMinPoint, cross.TopMaxPoint))
                            {
                                Fabric.axMxDrawXBook.DrawText(point.x, point.y + 800, (i + 1).ToString() + "-" + cross.handle, 180, 0, 1, 2);
                            }
                            else
                            {
                                Fabric.axMxDrawXBook.DrawText(point.x - 800, point.y, (i + 1).ToString() + "-" + cross.handle, 180, 90, 1, 2);
                            }
                            Fabric.axMxDrawXBook.DrawCADColorIndex = 2;
                        }
                        else
                        {
                            XZPoint point = new XZPoint((cross.TopMinPoint.x + cross.TopMaxPoint.x) / 2, (cross.TopMinPoint.y + cross.TopMaxPoint.y) / 2);
                            ConSet.DrawLineDebug(cross.TopMinPoint, cross.TopMaxPoint, Fabric.axMxDrawXBook);
                            if (ConSet.isHorizLineXZ(cross.TopMinPoint, cross.TopMaxPoint))
                            {
                                Fabric.axMxDrawXBook.DrawText(point.x, point.y + 800, (i + 1).ToString() + "-" + cross.handle, 180, 0, 1, 2);
                            }
                            else
                            {
                                Fabric.axMxDrawXBook.DrawText(point.x - 800, point.y, (i + 1).ToString() + "-" + cross.handle, 180, 90, 1, 2);
                            }

                        }
                    }
                }
                //画文字
                foreach (var item in debugMarkToBooKCrossDic)
                {
                    Fabric.axMxDrawX1.DrawCADColorIndex = 7;
                    var mark = item.Key;
                    var cross = item.Value;
                    // Each text of the mark is fetched from the drawing by handle and set to white
                    // so the paired marks stand out.
                    foreach (XZText mText in mark.TextList)
                    {
                        MxDrawEntity entMark = (MxDrawEntity)Fabric.axMxDrawX1.HandleToObject(mText.handle);
                        entMark.colorIndex = MCAD_COLOR.mcWhite;
                    }
                    ConSet.DrawPLArea(mark.SemanticsObj.Points, true, null);
                    XZPoint point = new XZPoint((cross.TopMinPoint.x + cross.TopMaxPoint.x) / 2, (cross.TopMinPoint.y + cross.TopMaxPoint.y) / 2);
                    // Links the mark's centroid to the midpoint of the cross's top line so the
                    // pairing can be checked by eye.
                    ConSet.DrawLineDebug(mark.SemanticsObj.Centroid, point, null);

                }
                Fabric.axMxDrawXBook.SaveDwgFile("e:/计算书应用结果图.dwg");

            }
        }

        /// <summary>
        /// Sorts each semantic by its OwnerObject into pillars, walls, beams or text marks, filling
        /// the lists and handle dictionaries; semantics of any other kind are only recorded in
        /// handleToSemanticDict. The loop relies on every key being an XZSemantic.
        /// </summary>
        private void ConvertObject()
        {
            foreach (KeyValuePair<XZObject, List<XZ_RelationEntity>> item in Fabric.semantic_RelationDic)
            {
                XZSemantic semantic = item.Key as XZSemantic;
                // Debug aid: logs the handle of any semantic whose sub-object lines pass through
                // the configured check point, within a tolerance of 0.009.
                if(Fabric.DebugStatus && Fabric.functionConvertSemanticBookOpenDebug)
                {
                    if(semantic.GetSubObjectItemList().Find(line => ConSet.IsPtInLineNewXZ4Semantic(Fabric.functionConvertSemanticCheckBookPoint, line.MinPoint, line.MaxPoint, 0.009)) != null)
                    {
                        ApplicationLogHelper.Info("obj handle = " + semantic.handle);
                    }
                }
                // 柱
				if (semantic.OwnerObject == XZ_EAllObect.柱)
                {
                    XZAppPillar column = new XZAppPillar();
                    column.SemanticsID = semantic.Geometry_ID;
                    column.handle = semantic.handle;
                    column.LineList.AddRange(semantic.GetSubObjectItemList());
                    column.Points.AddRange(semantic.Points);
                    column.MaxSide = semantic.MaxSide;
                    column.MinSide = semantic.MinSide;
                    this.pillarHandleDict.Add(column.handle, column);
                    this.pillarList.Add(column);  
				}
                // 墙
				else if (semantic.OwnerObject == XZ_EAllObect.墙)
                {
                    XZAppWall wall = new XZAppWall();
                    wall.SemanticsID = semantic.Geometry_ID;
                    wall.handle = semantic.handle;
                    wall.LineList.AddRange(semantic.GetSubObjectItemList());
                    wall.Points.AddRange(semantic.Points);
                    // Isolated points and polylines are not entered into the lookup; a handle
                    // already claimed by an earlier wall is skipped instead of overwritten.
                    foreach (XZObject item1 in wall.LineList)
                    {
                        if (item1.Type != XZ_ECadItem.孤点 && item1.Type != XZ_ECadItem.多义线 && !this.wallHandleDict.ContainsKey(item1.handle))
                        {
                            this.wallHandleDict.Add(item1.handle, wall);
                        }
                    }
                    // Unlike the line handles, the wall's own handle is added without a check, so
                    // a handle that is already a key makes Add throw.
                    this.wallHandleDict.Add(wall.handle, wall);
                    this.wallList.Add(wall);  
				}
                // 梁 
				else if (semantic.OwnerObject == XZ_EAllObect.梁)
                {
                    XZAppBeam beam = new XZAppBeam();
                    beam.SemanticsID = semantic.Geometry_ID;
                    beam.handle = semantic.handle;
                    beam.SemanticsObj = semantic;
                    beam.LocationNumber = semantic.LocationNumber;
                    var beamLines = semantic.GetSubObjectItemList();
                    if(Fabric.DebugStatus && Fabric.debugObjectHandleToFirstLine.ContainsKey(beam.handle))
                    {
                        var debugHandle = Fabric.debugObjectHandleToFirstLine[beam.handle].handle;
                    }
                    // Orientation is taken from the first sub-object line alone, so a beam needs
                    // at least one line, or the index access throws.
                    if (beamLines[0].isHorizLineXZ())
                    {
                        //水平的线
                        beam.IsHorizontal = true;   
					}
                    else
                    {
                        beam.IsHorizontal = false;
                    }
                    // Only the first line becomes the top line here; the other lines of the
                    // semantic are not copied into the beam.
                    beam.TopLineList.Add(beamLines[0]);
                    if (this.beamHandleDict.ContainsKey(beamLines[0].handle) == false)
                    {
                        this.beamHandleDict.Add(beamLines[0].handle, beam);
                    }
                    if (this.beamHandleDict.ContainsKey(beam.handle) == false)
                    {
                        this.beamHandleDict.Add(beam.handle, beam);
                    }
                    beam.Points.AddRange(semantic.Points);
                    beam.Centroid = semantic.Centroid;
                    this.beamList.Add(beam);  
				}
                //标识
                else if(semantic.OwnerObject == XZ_EAllObect.标识)
                {
                    XZAppCommonMark mark = new XZAppCommonMark();
					// Marks keep the semantic itself in SemanticsObj; their texts come from the
					// sub-object entities below.
					List<XZObject> semanticLines = new List<XZObject>();  

					List<XZText> textList = new List<XZText>();
                    string firstHandle = "";
                    semanticLines.AddRange(semantic.LineList);
                    foreach (var item1 in semantic.SubObjectList)
                    {
                        XZGeometryEnity entity = item1 as XZGeometryEnity;
                        // Entities with this fixed Geometry_ID are left out of the mark.
                        if(entity.Geometry_ID == "123")
                        {
                            continue;
                        }
                        // Only entities whose first sub-object is an XZText add a text; others are
                        // ignored.
                        if (!(entity.SubObjectList.Count > 0 && entity.SubObjectList[0] is XZText))
                        {
                            continue;
                        }
                        XZText text = (XZText)entity.SubObjectList[0];
                        // Location is set before firstHandle is updated, so the first accepted
                        // text gets the initial value and every later text records the first
                        // text's handle, tying the group together.
                        text.Location = firstHandle;
                        if(string.IsNullOrEmpty(firstHandle))
                        {
                            firstHandle = text.handle;
                        }
                        if (entity.SubObjectList.Count>0 && entity.SubObjectList[0] is XZText)
                        {
                            textList.Add(text);
                        }
                    }
                    mark.TextList.AddRange(textList);
                    mark.SemanticsObj = semantic;
                    // The mark is stored as a text group; hasSearchedTextGroupList starts out
                    // empty for these marks.
                    this.allTextGroupList.Add(mark);
                }
                // Runs for every semantic, including kinds that match no branch, and throws if two
                // semantics share a handle.
                this.handleToSemanticDict.Add(semantic.handle, semantic);
            }
        }
    }
}
