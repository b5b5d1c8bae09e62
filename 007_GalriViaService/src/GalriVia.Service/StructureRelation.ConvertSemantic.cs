/*
 * Turns each recognised semantic object in tmpSemantic_RelationDic into a structural element: a
 * pillar, wall or beam, or a concentrated or common beam mark. Each result goes into pillarList,
 * wallList, beamList or allTextGroupList. The CAD handles involved are registered in
 * pillarHandleDict, wallHandleDict and beamHandleDict, so later steps can find an element from any
 * of its drawing lines. Concentrated mark lines are recorded in usedConcentratedLineHandleList,
 * and each processed semantic is indexed in handleToSemanticDict. In debug mode the method logs
 * the semantic under a configured check point, then redraws all results coloured by kind and saves
 * the drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.EngineModel;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.AppEntity;
using GalriVia.Common.AppEntity.Structure;
using AxMxDrawXLib;
using GalriVia.Common.Relation;

namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        #region 从语义获取框架结构元素

        private void ConvertSemantic()
        {
            if (Fabric.DebugStatus)
                ApplicationLogHelper.Info("......................Enter ConvertSemantic......................");
            foreach (KeyValuePair<XZObject, List<XZ_RelationEntity>> item in this.tmpSemantic_RelationDic)
            {
                XZSemantic semantic = item.Key as XZSemantic;
               // Debug aid: when the configured check point lies inside this semantic's outline,
               // within a tolerance of 10, its handle is logged so a single object can be traced
               // through the conversion.
               if (Fabric.DebugStatus && Fabric.functionConvertSemanticOpenDebug &&
                    ConSet.IsPointInPolyLine(Fabric.functionConvertSemanticCheckPoint.x, Fabric.functionConvertSemanticCheckPoint.y, semantic.Points, 10f))
                {
                    ApplicationLogHelper.Info("obj handle = " + semantic.handle);
                }

                if (semantic.OwnerObject == XZ_EAllObect.Column)
                {
                    XZAppPillar pillar = new XZAppPillar();
                    pillar.SemanticsID = semantic.Geometry_ID;
                    pillar.handle = semantic.handle;
                    // A pillar keeps both its sub-object lines and its outline points; MaxSide and
                    // MinSide are copied straight from the semantic rather than measured here.
                    pillar.LineList.AddRange(ConSet.GetSubObjectItemList(semantic));
                    pillar.Points.AddRange(semantic.Points);

                    //宽高设置
                    pillar.MaxSide = semantic.MaxSide;
                    pillar.MinSide = semantic.MinSide;

                    //记录句柄
                    pillarHandleDict.Add(pillar.handle, pillar);

                    pillarList.Add(pillar);
                }
                else if (semantic.OwnerObject == XZ_EAllObect.Wall)
                {
                    XZAppWall wall = new XZAppWall();
                    wall.SemanticsID = semantic.Geometry_ID;
                    wall.handle = semantic.handle;
                    wall.LineList.AddRange(ConSet.GetSubObjectItemList(semantic));
                    wall.Points.AddRange(semantic.Points);

                    //记录句柄
                    foreach (XZObject obj in wall.LineList)
                    {
                        // Every non-text sub-line maps to this wall, so a hit on any edge line
                        // resolves to the wall. When a line is shared, the first wall to claim it
                        // keeps it.
                        if (obj.Type == XZ_ECadItem.Text || obj.Type == XZ_ECadItem.MText || wallHandleDict.ContainsKey(obj.handle))
                            continue;
                        wallHandleDict.Add(obj.handle, wall);
                    }
                    // The wall's own handle is added without a ContainsKey check, unlike its
                    // lines.
                    wallHandleDict.Add(wall.handle, wall);

                    wallList.Add(wall);
                }
                else if (semantic.OwnerObject == XZ_EAllObect.Beam)
                {
                    XZAppBeam beam = new XZAppBeam();
                    beam.SemanticsID = semantic.Geometry_ID;
                    beam.handle = semantic.handle;
                    beam.SemanticsObj = semantic;
                    List<XZObject> sortedLineList = ConSet.GetSubObjectItemList(semantic);

                    // A beam needs two edge lines to decide top and bottom. With fewer, the
                    // semantic is skipped entirely: it goes into no list and is not added to
                    // handleToSemanticDict.
                    if (sortedLineList.Count <= 1)
                        continue;

                    //梁线进行了左上右下的排序
                    double tempValue1, tempValue2;
                    //投影点
                    ConSet.CalPfoot(sortedLineList[1].MinPoint.x, sortedLineList[1].MinPoint.y,
                        sortedLineList[0].MinPoint.x, sortedLineList[0].MinPoint.y,
                        sortedLineList[0].MaxPoint.x, sortedLineList[0].MaxPoint.y, out tempValue1, out tempValue2);
                    if (ConSet.isHorizLineXZ(sortedLineList[0], 10))
                    {
                        beam.IsHorizontal = true;
                        //边线集合
                        beam.TopLineList.Add(sortedLineList[1].MinPoint.y < tempValue2 ? sortedLineList[0] : sortedLineList[1]);
                        beam.BottomLineList.Add(sortedLineList[1].MinPoint.y < tempValue2 ? sortedLineList[1] : sortedLineList[0]);
                    }
                    else
                    {
                        beam.IsHorizontal = false;
                        beam.TopLineList.Add(sortedLineList[1].MinPoint.x < tempValue1 ? sortedLineList[1] : sortedLineList[0]);
                        beam.BottomLineList.Add(sortedLineList[1].MinPoint.x < tempValue1 ? sortedLineList[0] : sortedLineList[1]);
                    }
                   

                    //记录句柄, 并不能保证记录到所有的梁线，因为现有的算法并不能保证各种复杂情况下的梁的左上右下线是正确的
                    if (!beamHandleDict.ContainsKey(sortedLineList[0].handle))
                    {
                        // Guarded adds let an edge line shared by two beams stay with the first
                        // beam that claimed it, rather than throwing.
                        beamHandleDict.Add(sortedLineList[0].handle, beam);
                    }
                    if (!beamHandleDict.ContainsKey(sortedLineList[1].handle))
                    {
                        beamHandleDict.Add(sortedLineList[1].handle, beam);
                    }
                    if (!beamHandleDict.ContainsKey(beam.handle))
                    {
                        beamHandleDict.Add(beam.handle, beam);
                    }
                    
                    beam.Points.AddRange(semantic.Points);
                    beam.Centroid = semantic.Centroid;

                    beamList.Add(beam);
                }
                //集中标注的句柄已经记录
                else if (semantic.OwnerObject == XZ_EAllObect.ConcentratedMarkBeam)
                {
                    
                    XZAppConcentratedMark appMark = new XZAppConcentratedMark();
                    List<XZObject> lineList = new List<XZObject>();
                    List<XZText> textList = new List<XZText>();
                    lineList.AddRange(semantic.LineList);
                    // Only sub-objects whose first child is a text are kept. That text is the one
                    // collected, and its Location is overwritten with "G".
                    foreach (XZObject subObj in semantic.SubObjectList)
                    {
                        XZGeometryEnity geoSubObj = subObj as XZGeometryEnity;
                       
                        if (!(geoSubObj.SubObjectList.Count > 0 && geoSubObj.SubObjectList[0] is XZText))
                            continue;
                        XZText text = geoSubObj.SubObjectList[0] as XZText;
                        text.Location = "G";//属性意义改为文字位置
                        if (geoSubObj.SubObjectList.Count > 0 && geoSubObj.SubObjectList[0] is XZText)
                            textList.Add(text);
                    }
                    // A mark without lines or texts is dropped here before handleToSemanticDict is
                    // updated.
                    if (lineList.Count == 0 || textList.Count == 0)
                        continue;

                    //前提 标识的索引线，从大到小的进行了排序，那么大的圈肯定不是多行标识，小的圈肯定是，不用再考虑两线长度的问题
                    appMark.IsMultiLine = lineList.Count > 1 ? true : false;
                    appMark.TextList.AddRange(textList);

                    // More than one leader line means a multi-line mark. The far point is the end
                    // of the last line that lies away from the line before it.
                    if (appMark.IsMultiLine)
                    {
                        double dis1 = lineList.Last().MinPoint.DistanceTo(lineList[lineList.Count - 2].MinPoint);
                        double dis2 = lineList.Last().MinPoint.DistanceTo(lineList[lineList.Count - 2].MaxPoint);
                        double dis3 = lineList.Last().MaxPoint.DistanceTo(lineList[lineList.Count - 2].MinPoint);
                        double dis4 = lineList.Last().MaxPoint.DistanceTo(lineList[lineList.Count - 2].MaxPoint);

                        XZPoint farpt = new XZPoint();
                        // dis1+dis2 totals the distances from the last line's MinPoint to both
                        // ends of the previous line, and dis3+dis4 does the same for its MaxPoint.
                        // The smaller sum marks the end joined to the previous line, so the
                        // opposite end is used. For example, if MinPoint sits on the previous
                        // line, its sum is smaller and MaxPoint becomes the far point.
                        if (dis1 + dis2 < dis3 + dis4)
                        {
                            farpt.x = lineList.Last().MaxPoint.x;
                            farpt.y = lineList.Last().MaxPoint.y;
                            farpt.z = 0;
                        }
                        else
                        {
                            farpt.x = lineList.Last().MinPoint.x;
                            farpt.y = lineList.Last().MinPoint.y;
                            farpt.z = 0;
                        }
                       
                        appMark.FarPoint = farpt;
                    }
                    else
                    {
                        // Picks the middle text or texts; at least one exists because of the check
                        // above. Four texts give line index 1 and text index 2, the two middle
                        // ones. Three texts give index 1 for both, and one text gives index 0.
                        int sequentLine = 0;
                        int sequentText = 0;
                        int txtCount = appMark.TextList.Count;
                        if (txtCount % 2 == 0)
                        {
                             sequentLine = txtCount/2 - 1;
                             sequentText = txtCount/2;
                        }
                        else
                        {
                            sequentLine = sequentText = txtCount / 2;
                        }
                        
                        XZText text = appMark.TextList[sequentLine];
                        int sequentNum = sequentText;
                        XZLine line = lineList[0] as XZLine;
                        XZPoint ptstart = new XZPoint();
                        ptstart.x = text.PtTextMid1.x;
                        ptstart.y = text.PtTextMid1.y;
                        XZPoint ptend = new XZPoint();
                        ptend.x = appMark.TextList[sequentNum].PtTextMid1.x;
                        ptend.y =  appMark.TextList[sequentNum].PtTextMid1.y;

                        double tempLen1 = line.StartPoint.DistanceTo(ptstart);
                        double tempLen2 = line.StartPoint.DistanceTo(ptend);
                        double tempLen3 = line.EndPoint.DistanceTo(ptstart);
                        double tempLen4 = line.EndPoint.DistanceTo(ptend);
                        // The end of the single leader line that is farther from the middle text
                        // midpoints becomes the far point, with ties going to StartPoint. For
                        // example, a line from (0,0) to (0,100) with texts at (0,110) gives sums
                        // of 220 and 20, so StartPoint is chosen.
                        appMark.FarPoint = (tempLen1 + tempLen2 >= tempLen3 + tempLen4) ? line.StartPoint : line.EndPoint;
                    }

                    appMark.MarkLineList.AddRange(lineList);

                    appMark.SemanticsObj = semantic;
                    allTextGroupList.Add(appMark);

                    // These line handles are recorded as consumed by a concentrated mark.
                    foreach (XZObject obj in appMark.MarkLineList){ 
                        usedConcentratedLineHandleList.Add(obj.handle);}
                   
                }
                else if (semantic.OwnerObject == XZ_EAllObect.CommonMarkBeam)
                {                   
                    XZAppCommonMark commonMark = new XZAppCommonMark();

                    List<XZObject> lineList = new List<XZObject>();
                    List<XZText> textList = new List<XZText>();
                    lineList.AddRange(semantic.LineList);

                    string firstHandle = "";
                    foreach (XZObject subObj in semantic.SubObjectList)
                    {

                        XZGeometryEnity geoSubObj = subObj as XZGeometryEnity;
                        if (!(geoSubObj.SubObjectList.Count > 0 && geoSubObj.SubObjectList[0] is XZText))
                            continue;
                        XZText text = geoSubObj.SubObjectList[0] as XZText;
                        // Each text gets firstHandle before it is updated, so the first text is
                        // assigned before the variable is filled. Every later text carries the
                        // first text's handle as its ordering reference.
                        text.Location = firstHandle;
                        
                        //得到第一个子集标识的句柄，把它作为所有标识的排序位置参考，这是为了解决配置梁标注的"下",但实际上标注的下筋的Bug
                        //要区分中部筋和其它类型的筋，其它的类型配下，实际上是标错了，此处为兼容性还是把这类子集标注归为集中标注
                        //把他的第一个句柄归为和集中标注排序同一個参考，只是作为参考，不实际的放入集中标注字典中

                        if (string.IsNullOrEmpty(firstHandle))
                            firstHandle = text.handle;

                        if (geoSubObj.SubObjectList.Count > 0 && geoSubObj.SubObjectList[0] is XZText)
                            textList.Add(text);
                    }
                    // Common marks keep texts only. Their leader lines are gathered into lineList
                    // but are not stored on the mark, and an empty text list is still added.
                    commonMark.TextList.AddRange(textList);

                    commonMark.SemanticsObj = semantic;
                    allTextGroupList.Add(commonMark);
                }

                // Reached by every semantic not skipped by a continue above. The plain Add expects
                // each semantic handle to appear only once.
                handleToSemanticDict.Add(semantic.handle, semantic);
            }


            //绘制语义
            if (Fabric.DebugStatus && Fabric.functionConvertSemanticOpenDebug)
            {
                // The beam node draws on its own CAD control, and all other nodes use the main
                // one.
                AxMxDrawX drawObj = Fabric.axMxDrawX1;
                if (Fabric.CurNode == XZ_ENodes.Beam)
                    drawObj = Fabric.axMxDrawXBeam;
                // Everything existing is greyed first so the converted elements stand out. Pillars
                // and walls are drawn blue, beams yellow, and mark outlines white.
                ConSet.DebugMakeAllElementColorGray(drawObj);
                drawObj.DrawCADColorIndex = (short)XZ_EColor.blue;
                foreach (XZAppPillar item in pillarList)
                {
                    ConSet.DrawPLArea(item.Points, true, drawObj);
                }
                drawObj.DrawCADColorIndex = (short)XZ_EColor.blue;
                foreach (XZAppWall item in wallList)
                {
                    ConSet.DrawPLArea(item.Points, true, drawObj);
                }
                drawObj.DrawCADColorIndex = (short)XZ_EColor.yellow;
                foreach (XZAppBeam item in beamList)
                {
                    ConSet.DrawPLArea(item.Points, true, drawObj);
                }
                drawObj.DrawCADColorIndex = (short)XZ_EColor.white;
                foreach (XZAppTextGroup textGP in this.allTextGroupList)
                {
                    ConSet.DrawPLArea(textGP.SemanticsObj.Points, true, drawObj);
                    if(textGP is XZAppConcentratedMark)
                    {
                        // For concentrated marks the leader lines are drawn too, from MinPoint to
                        // MaxPoint of each line.
                        foreach (XZObject line in ((XZAppConcentratedMark)textGP).MarkLineList)
                        {
                            ConSet.DrawLineDebug(line.MinPoint, line.MaxPoint);
                        }
                       
                    }
                }

                // The debug drawing is saved to a fixed DWG path, and each run overwrites the
                // previous file.
                drawObj.SaveDwgFile("e:/functionConvertObjectOpenDebug.dwg");
            }
            
            if (Fabric.DebugStatus)
                ApplicationLogHelper.Info("......................Leave ConvertSemantic......................");

        }  

        

        #endregion

    }
}
