/*
 * Runs the beam-relation pipeline for the current drawing and keeps every intermediate result in
 * the instance lists and dictionaries declared here. Start first points the working collections at
 * either Fabric's copied or live data. It then runs the steps in a fixed order: semantic
 * conversion, beam support search, row beam building, cross splitting, text-to-cross matching,
 * continuous beam building and post data building. The progress bar advances in two halves along
 * the way. When debug flags are set, it draws crosses, labels and mark links onto a drawing
 * control and saves it. Any exception is logged and rethrown as Fabric.MyException.
 */
using System;
using AxMxDrawXLib;
using ElviTia;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.AppEntity.Structure;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;


namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        /// <summary>
        /// 行梁数量
        /// </summary>
        public int rowBeamCount = 0;

        /// <summary>
        /// 用来记录所有剪力墙结果
        /// </summary>
        public List<XZAppWall> wallList = new List<XZAppWall>();
        /// <summary>
        /// 用来记录所有的柱子
        /// </summary>
        public List<XZAppPillar> pillarList = new List<XZAppPillar>();
        /// <summary>
        /// 用来记录所有的梁
        /// </summary>
        public List<XZAppBeam> beamList = new List<XZAppBeam>();
        /// <summary>
        /// 用于记录文本
        /// </summary>
        public List<XZAppTextGroup> allTextGroupList = new List<XZAppTextGroup>();
        /// <summary>
        /// 暂时最终筛选结果
        /// </summary>
        public List<XZAppTextGroup> remainMarkList = new List<XZAppTextGroup>();
        /// <summary>
        /// 已经查找过的文本g
        /// </summary>
        public List<XZAppTextGroup> hasSearchedTextGroupList = new List<XZAppTextGroup>();
        /// <summary>
        /// 用于记录所有的梁标注所在的线
        /// </summary>
        public List<RowEntity> allRowColumnList = new List<RowEntity>();
        /// <summary>
        /// 用于记录所有的行梁
        /// </summary>
        public List<XZ_BeamRow> allRowBeamList = new List<XZ_BeamRow>();

        /// <summary>
        /// 用于记录所有交点
        /// </summary>
        public List<XZ_BeamCross> allCrossList = new List<XZ_BeamCross>();
        /// <summary>
        /// 每个连续梁的第一根梁的第一条顶线决定调试绘图中汇总文字是水平还是竖直，其CrossList在调试绘图中从1开始编号。
        /// </summary>
        public List<XZ_ContinuousBeam> allContinuousBeamList = new List<XZ_ContinuousBeam>();

        public string postData = "";
        public List<XZText> unUsedTextList = new List<XZText>();


        /// <summary>
        /// Filled elsewhere and read only in Start's debug section, where each text group key is
        /// outlined and linked by a line to the first beam of its cross value.
        /// </summary>
        public Dictionary<XZAppTextGroup, XZ_BeamCross> debugMarkToBeamCrossDic = new Dictionary<XZAppTextGroup, XZ_BeamCross>();
        /// <summary>
        /// 转换后的语义对象集合
        /// </summary>
        private Dictionary<string, XZAppBeam> beamHandleDict
            = new Dictionary<string, XZAppBeam>();

        private Dictionary<string, XZAppWall> wallHandleDict
            = new Dictionary<string, XZAppWall>();

        private Dictionary<string, XZAppPillar> pillarHandleDict
            = new Dictionary<string, XZAppPillar>();

        private Dictionary<string, XZSemantic> handleToSemanticDict
            = new Dictionary<string, XZSemantic>();

        /// <summary>
        /// 用于记录曾经合并过的集中标注线
        /// </summary>
        private List<string> usedConcentratedLineHandleList = new List<string>();
        /// <summary>
        /// Start assigns Fabric's dictionary to this field without copying it, so the field and
        /// Fabric refer to the same object and any change made through either is seen by both.
        /// </summary>
        private Dictionary<XZObject, List<XZ_RelationEntity>> tmpSemantic_RelationDic =
          new Dictionary<XZObject, List<XZ_RelationEntity>>();

        private Dictionary<string, List<XZObject>> beamGeomHandleToSubGeomList =
            new Dictionary<string, List<XZObject>>();
        /// <summary>
        /// Like the two fields above, this is reassigned in Start to one of Fabric's lists, chosen
        /// by Fabric.IsComputeBookChartStep.
        /// </summary>
        private List<XZObject> tmpGeometryLayerAllObjectList =
            new List<XZObject>();
        /// <summary>
        /// 起点构件handle对应的可能梁构件handle列表
        /// </summary>
        private Dictionary<string, List<string>> startBeamHandleToFindedBeamHandlesDic
            = new Dictionary<string, List<string>>();

        public StructureRelation()
        {

        }

        /// <summary>
        /// meter is the progress value to start from and step is the span this run may add to it;
        /// tip is the text shown on the progress bar.
        /// </summary>
        public void Start(int meter, int step, string tip = "审查中，请稍后")
        {
            // Integer division splits step into two halves, each truncated; for example step = 7
            // gives 7 * 1 / 2 = 3 for each half, so progress ends at meter + 6, not meter + 7.
            int stepOfFindBeam = step * 1 / 2;
            int stepOfBlock = step * 1 / 2;

            int curMeter = meter;
            try
            {
                // In the book chart step the pipeline works on Fabric's copied collections,
                // otherwise on its live ones; all three sources are switched together so they stay
                // consistent.
                if (Fabric.IsComputeBookChartStep)
                {
                    tmpSemantic_RelationDic = Fabric.semantic_RelationDicCopy;
                    tmpGeometryLayerAllObjectList = Fabric.geometryLayerAllObjectListCopy;
                    beamGeomHandleToSubGeomList = Fabric.beamGeomHandleToSubGeomListCopy;
                }
                else
                {
                    tmpSemantic_RelationDic = Fabric.semantic_RelationDic;
                    tmpGeometryLayerAllObjectList = Fabric.geometryLayerAllObjectList;
                    beamGeomHandleToSubGeomList = Fabric.beamGeomHandleToSubGeomList;
                }

                // The pipeline steps run in this order: convert semantics, find beam end supports,
                // build row beams, split crosses, attach text marks, build continuous beams.
                ConvertSemantic();
                ////根据梁的语义信息来确定梁点接的支座
                FindBeamEndBear();
                curMeter += stepOfFindBeam;

                // The first half of step is reported after the beam support search and the second
                // half after the cross split.
                Fabric.SetProgessBar(tip, curMeter, 0);
                //构建行梁
                BuildRowBeam();
                //建立行梁的交点
                RowBeamSplitCross();
                curMeter += stepOfBlock;

                Fabric.SetProgessBar(tip, curMeter, 0);
                //建立交点的文本标注


                SetTextMarkToBeamCross();

                //建立各个行梁的连续梁信息 包括构件与集中标注
                BuildContinuousBeams();

                // Used text groups are collected only when text debugging is on, before the post
                // data is built.
                if (Fabric.DebugStatusText)
                {
                    SetUsedTextGroupList();
                }


                BuildPostData();


                #region Debug

                // The drawing and saving below run only when both Fabric.DebugStatus and
                // Fabric.DebugSaveFileResult are true.
                if (Fabric.DebugStatus && Fabric.DebugSaveFileResult)
                {
                    // Text and point objects are passed as types to ignore when the semantic
                    // objects are drawn.
                    List<XZ_EAllObect> ignoreTypeList = new List<XZ_EAllObect>();
                    ignoreTypeList.Add(XZ_EAllObect.Text);
                    ignoreTypeList.Add(XZ_EAllObect.Point);

                    var axMxDrawX = Fabric.axMxDrawX1;
                    // The drawing control and source dictionary follow Fabric.CurNode here, not
                    // the IsComputeBookChartStep flag used above: one node value uses the beam
                    // control with the copied dictionary, and every other value uses axMxDrawX1
                    // with the live dictionary.
                    if (Fabric.CurNode == XZ_ENodes.梁正在跨中板带之前)
                    {
                        axMxDrawX = Fabric.axMxDrawXBeam;
                        ConSet.DebugShowSemanticOrGeometry(Fabric.semantic_RelationDicCopy.Keys.ToList(), axMxDrawX, ignoreTypeList);
                    }
                    else
                    {
                        ConSet.DebugShowSemanticOrGeometry(Fabric.semantic_RelationDic.Keys.ToList(), axMxDrawX, ignoreTypeList);
                    }
                    axMxDrawX.DrawCADColorIndex = (Int16)MCAD_COLOR.mcYellow;
                    foreach (var lConcentratedBeam in allContinuousBeamList)
                    {
                        // Each continuous beam needs at least one beam with at least one top line;
                        // if either list is empty, First throws and the catch below turns that
                        // into MyException.
                        var beam = lConcentratedBeam.BeamList.First().TopLineList.First();
                        var curType = ConSet.isHorizLineXZ(beam);

                        for (int i = 0; i < lConcentratedBeam.CrossList.Count; i++)
                        {
                            var cross = lConcentratedBeam.CrossList[i];
                            XZPoint textPoint = new XZPoint();
                            // The label sits at the midpoint of BottomMinPoint and TopMaxPoint;
                            // for example (0,0) and (100,400) give (50,200).
                            textPoint.x = (cross.BottomMinPoint.x + cross.TopMaxPoint.x) / 2;
                            textPoint.y = (cross.BottomMinPoint.y + cross.TopMaxPoint.y) / 2;
                            ConSet.DrawLineDebug(cross.TopMinPoint,
                                cross.TopMaxPoint,
                                axMxDrawX);
                            ConSet.DrawLineDebug(cross.BottomMinPoint,
                                cross.BottomMaxPoint,
                                axMxDrawX);
                            // A horizontal cross gets a label at angle 0 and any other cross gets
                            // one at angle 90. The text is the 1-based position followed by the
                            // cross handle, for example "2-" plus the handle for the second cross.
                            if (ConSet.isHorizLineXZ(cross.TopMinPoint, cross.TopMaxPoint))
                            {
                                //如果是水平梁
                                axMxDrawX.DrawText(textPoint.x, textPoint.y,
                                    (i + 1).ToString() + "-" + cross.handle,
                                    180.00, 0, 1, 2);
                            }
                            else
                            {
                                axMxDrawX.DrawText(textPoint.x, textPoint.y,
                                    (i + 1).ToString() + "-" + cross.handle,
                                    180.00, 90, 1, 2);
                            }
                        }

                        // The summary label is centred on the top edge and offset 300 drawing
                        // units, upward for a horizontal beam or leftward otherwise. For a beam
                        // with 3 crosses it reads "C=" plus ConcentratedNumber plus ",L=3".
                        XZPoint textPoint2 = new XZPoint();
                        textPoint2.x = (lConcentratedBeam.TopMinPoint.x + lConcentratedBeam.TopMaxPoint.x) / 2;
                        textPoint2.y = (lConcentratedBeam.TopMinPoint.y + lConcentratedBeam.TopMaxPoint.y) / 2;

                        axMxDrawX.DrawCADColorIndex = (Int16)MCAD_COLOR.mcYellow;
                        if (curType)
                        {
                            axMxDrawX.DrawText(textPoint2.x, textPoint2.y + 300,
                                "C=" + lConcentratedBeam.ConcentratedNumber + ",L=" +
                                      lConcentratedBeam.CrossList.Count,
                                220.00, 0, 1, 2);
                        }
                        else
                        {
                            axMxDrawX.DrawText(textPoint2.x - 300, textPoint2.y,
                                "C=" + lConcentratedBeam.ConcentratedNumber + ",L=" +
                                      lConcentratedBeam.CrossList.Count,
                                220.00, 90, 1, 2);
                        }
                    }

                    foreach (var keyValuePair in debugMarkToBeamCrossDic)
                    {
                        axMxDrawX.DrawCADColorIndex = (short)MCAD_COLOR.mcWhite;
                        var curTextGroup = keyValuePair.Key;
                        var curBeamCross = keyValuePair.Value;


                        // Each source text entity is looked up by handle and recoloured white so
                        // the matched marks stand out in the saved file.
                        foreach (XZText item in curTextGroup.TextList)
                        {
                            ((MxDrawEntity)axMxDrawX.HandleToObject(item.handle)).colorIndex = MCAD_COLOR.mcWhite;
                        }

                        ConSet.DrawPLArea(curTextGroup.SemanticsObj.Points, true, axMxDrawX);

                        // A common mark draws one link from its centroid to the first beam of the
                        // cross. A concentrated mark also draws each of its leader lines first.
                        if (curTextGroup is XZAppCommonMark)
                        {
                            ConSet.DrawLineDebug(curTextGroup.SemanticsObj.Centroid, curBeamCross.BeamList.First().Centroid, axMxDrawX);
                        }
                        else if (curTextGroup is XZAppConcentratedMark)
                        {
                            foreach (XZObject item in curTextGroup.MarkLineList)
                            {
                                ConSet.DrawLineDebug(item.MinPoint, item.MaxPoint, axMxDrawX);
                            }
                            ConSet.DrawLineDebug(curTextGroup.SemanticsObj.Centroid, curBeamCross.BeamList.First().Centroid, axMxDrawX);
                        }

                    }

                    // The debug result is written to a fixed path on the local disk.
                    axMxDrawX.SaveDwgFile("e:/应用结果图.dwg");
                }

                #endregion
            }
            catch (Exception e)
            {
                // The exception is logged first. The rethrown MyException then carries the
                // original message, the current time in HH:mm:ss form and the stack trace as text.
                ApplicationLogHelper.Error(e);

                StackTrace st = new StackTrace();
                var curMethodName = st.GetFrame(1).GetMethod();
                int curNumIndex = e.StackTrace.IndexOf("行号");
                var message = e.Message + "[" + DateTime.Now.ToString("HH:mm:ss") + "]" + e.StackTrace;
                throw new Fabric.MyException("组合语义异常信息：" + message);
            }
        }


    }
}
