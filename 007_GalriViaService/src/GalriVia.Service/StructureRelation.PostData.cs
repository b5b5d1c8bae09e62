/*
 * Packages the beam drawing's span annotations into a JSON submission, after first grouping row
 * beams into continuous beams. BuildContinuousBeams walks allRowBeamList, totals each row's
 * concentrated-mark count across its crosses into ConcentratedNumber, and hands the row's crosses
 * to GetContinuousBeamsByRowBeam. BuildPostData reads allContinuousBeamList, so that list must be
 * populated before it runs. Each continuous beam that has a pillar becomes one numbered RowEntity
 * holding one KuaEntity per cross, with the top and bottom texts and bounding positions. The rows
 * are split into transverse and vertical lists, serialized into postData, appended to
 * allRowColumnList, and the transverse count is stored in rowBeamCount. Fabric's debug flags
 * switch on extra logging and a diagnostic drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.PublicEntity;
using AxMxDrawXLib;
using GalriVia.Common.AppEntity;
using Newtonsoft.Json;
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        /// <summary>
        /// 创建提交数据
        /// </summary>
        void BuildPostData()
        {
            //判断当前调用过程是否为调试状态
            if (Fabric.DebugStatus)
            {
                // Entry marker, logged only when Fabric.DebugStatus is on.
                ApplicationLogHelper.Info(".................................Enter BuildPostData .................................");
            }

            // Root object that is serialized at the end; it owns the two row lists built below.
            SubmitEntity submitEntity = new SubmitEntity();

            List<RowEntity> verticalData = new List<RowEntity>();
            List<RowEntity> transverseData = new List<RowEntity>();

            // The lists are attached by reference before they are filled, so every later Add on
            // transverseData or verticalData also lands in submitEntity.
            submitEntity.transverseData = transverseData;
            submitEntity.verticalData = verticalData;

            //跨的起始ID
            int crossID = 0;
            //连续梁遍历
            foreach (XZ_ContinuousBeam continuousBeam in allContinuousBeamList)
            {
                // isOutputInfo singles out the continuous beam whose beam outline contains the
                // configured debug check point, within a tolerance of 10, and turns on per-cross
                // logging for that beam only.
                bool isOutputInfo = false;
                if (Fabric.DebugStatus && Fabric.functionBuildPostDataOpenDebug)
                {
                    if (continuousBeam.BeamList.Find(beam => ConSet.IsPointInPolyLine(Fabric.functionBuildPostDataCheckPoint.x, Fabric.functionBuildPostDataCheckPoint.y, beam.Points, 10f)) != null)
                    {
                        // First() cannot fail here, because Find has just returned a beam, so
                        // BeamList is not empty.
                        ApplicationLogHelper.Info("****************************continuousBeam.BeamList.First().handle = " + continuousBeam.BeamList.First().handle);
                        isOutputInfo = true;
                    }
                }


                // Beams with no members, or whose first member has no top or bottom lines, are
                // dropped only outside debug mode; in debug mode they continue to the pillar
                // check.
                if (!Fabric.DebugStatus)
                {
                    if (continuousBeam.BeamList.Count == 0 || continuousBeam.BeamList[0].TopLineList.Count == 0 || continuousBeam.BeamList[0].BottomLineList.Count == 0 || continuousBeam.BeamList[0].TopLineList.Count == 0 || continuousBeam.BeamList[0].BottomLineList.Count == 0)
                    {
                        continue;
                    }
                }

                // A beam without a pillar is skipped before crossID is incremented, so it uses up
                // no id.
                if (!continuousBeam.HasPillar)
                {
                    continue;
                }

                // Ids are assigned only to kept beams and are shared by both output lists: if
                // beams 1 and 3 are kept and beam 2 is skipped, beam 3 gets id 2.
                crossID++;
                RowEntity colBak = new RowEntity();
                colBak.id = crossID;
                

                //跨遍历
                foreach (XZ_BeamCross beamCross in continuousBeam.CrossList)
                {
                    // Debug trace of the handles of every member beam in this cross.
                    if (isOutputInfo)
                    {
                        foreach (XZAppBeam singleBeam in beamCross.BeamList)
                        {
                            ApplicationLogHelper.Info("current cross sub beam.handle = " + singleBeam.handle);
                        }
                    }
                    //梁顶跨中线上面的左上标注的集合文字
                    string RTop = "";
                    //梁顶跨中线上面的中上标注的集合文字
                    string RTop_M = "";
                    //梁顶跨中线上面的右上标注的集合文字
                    string RTop_R = "";
                    //梁顶跨中线上面的下集合标注的集合文字
                    string RTop_G = "";

                    //梁顶跨中线下面的左下标注的集合文字
                    string RBottom = "";
                    //梁顶跨中线下面的中下标注的集合文字
                    string RBottom_M = "";
                    //梁顶跨中线下面的下右标注的集合文字
                    string RBottom_R = "";
                    //梁顶跨中线下面的下集合标注的集合文字
                    string RBottom_G = "";


                    // Position strings for the top and bottom annotation areas of the cross,
                    // filled after the texts are joined.
                    string RTopPostion = "";
                    string RBottomPostion = "";

                    //左上文字
                    foreach (XZText ttext in beamCross.top_left_texts)
                    {
                        // Each text is passed through ReplaceGJ, the codes %%130 to %%133 are
                        // mapped to #1# to #4#, and "#e#" is appended as a separator. The same
                        // transformation is repeated for all eight text groups below.
                        RTop += GalriVia.Common.ConSet.ReplaceGJ(ttext.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                    }

                    //中上文字
                    foreach (XZText ttext in beamCross.top_center_texts)
                    {
                        RTop_M += GalriVia.Common.ConSet.ReplaceGJ(ttext.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";


                    }

                    //右上文字
                    foreach (XZText ttext in beamCross.top_right_texts)
                    {
                        RTop_R += GalriVia.Common.ConSet.ReplaceGJ(ttext.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";


                    }

                    //上集中标注
                    foreach (XZText ttext in beamCross.top_group_texts)
                    {
                        RTop_G += GalriVia.Common.ConSet.ReplaceGJ(ttext.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                    }

                    //左下文字
                    foreach (XZText ttext in beamCross.bottom_left_texts)
                    {
                        RBottom += GalriVia.Common.ConSet.ReplaceGJ(ttext.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                    }

                    //中下文字
                    foreach (XZText ttext in beamCross.bottom_center_texts)
                    {
                        RBottom_M += GalriVia.Common.ConSet.ReplaceGJ(ttext.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                    }

                    //右下文字
                    foreach (XZText ttext in beamCross.bottom_right_texts)
                    {
                        RBottom_R += GalriVia.Common.ConSet.ReplaceGJ(ttext.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                    }

                    //下集中标注
                    foreach (XZText ttext in beamCross.bottom_group_texts)
                    {
                        RBottom_G += GalriVia.Common.ConSet.ReplaceGJ(ttext.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                    }



                    // Cutting the last three characters removes the trailing "#e#". For example,
                    // texts "A" and "B" give "A#e#B#e#", which becomes "A#e#B". An empty group
                    // stays "" and is never cut, so Substring cannot receive a negative length.
                    if (RTop.Length > 0)
                    {
                        RTop = RTop.Substring(0, RTop.Length - 3);
                    }

                    if (RTop_M.Length > 0)
                    {
                        RTop_M = RTop_M.Substring(0, RTop_M.Length - 3);
                    }

                    if (RTop_R.Length > 0)
                    {
                        RTop_R = RTop_R.Substring(0, RTop_R.Length - 3);
                    }

                    if (RTop_G.Length > 0)
                    {
                        RTop_G = RTop_G.Substring(0, RTop_G.Length - 3);
                    }

                    if (RBottom.Length > 0)
                    {
                        RBottom = RBottom.Substring(0, RBottom.Length - 3);
                    }

                    if (RBottom_M.Length > 0)
                    {
                        RBottom_M = RBottom_M.Substring(0, RBottom_M.Length - 3);
                    }

                    if (RBottom_R.Length > 0)
                    {
                        RBottom_R = RBottom_R.Substring(0, RBottom_R.Length - 3);
                    }

                    if (RBottom_G.Length > 0)
                    {
                        RBottom_G = RBottom_G.Substring(0, RBottom_G.Length - 3);
                    }

                    // Format is "minX,minY|maxX,maxY". The long casts truncate toward zero, so a
                    // min point of (12.7, -3.9) is written as "12,-3".
                    RTopPostion = (long)beamCross.TopMinPoint.x + "," + (long)beamCross.TopMinPoint.y + "|" + (long)beamCross.TopMaxPoint.x + "," + (long)beamCross.TopMaxPoint.y;
                    RBottomPostion = (long)beamCross.BottomMinPoint.x + "," + (long)beamCross.BottomMinPoint.y + "|" + (long)beamCross.BottomMaxPoint.x + "," + (long)beamCross.BottomMaxPoint.y;

                    // Each cross yields exactly one KuaEntity with one top and one bottom entry.
                    // Each of l, m, r and g receives a single joined string, which is "" when the
                    // group had no texts.
                    KuaEntity kuaEntity = new KuaEntity();
                    TopBottomEntity TP = new TopBottomEntity();
                    //梁顶部的左中右
                    TP.l.Add(RTop);
                    TP.m.Add(RTop_M);
                    TP.r.Add(RTop_R);
                    TP.g.Add(RTop_G);

                    TP.p = RTopPostion;
                    

                    // The top entry takes LCT and RCT from the cross, and the bottom entry takes
                    // LCD and RCD.
                    TP.lc = beamCross.LCT;
                    TP.rc = beamCross.RCT;
                    TopBottomEntity BM = new TopBottomEntity();
                    BM.l.Add(RBottom);
                    BM.m.Add(RBottom_M);
                    BM.r.Add(RBottom_R);
                    BM.g.Add(RBottom_G);

                    BM.p = RBottomPostion;
                    BM.lc = beamCross.LCD;
                    BM.rc = beamCross.RCD;

                    kuaEntity.t.Add(TP);
                    kuaEntity.b.Add(BM);

                    // Spans are appended in CrossList order, so the order of data follows the
                    // order of the crosses along the beam.
                    colBak.data.Add(kuaEntity);

                    // Debug dump of the entity just built; t.First() and b.First() are TP and BM,
                    // the only entries added.
                    if (isOutputInfo)
                    {
                        foreach (string ls in kuaEntity.t.First().l)
                        {
                            ApplicationLogHelper.Info("top left commonMark text = " + ls);
                        }
                        foreach (string ms in kuaEntity.t.First().m)
                        {
                            ApplicationLogHelper.Info("top middle commonMark text = " + ms);
                        }
                        foreach (string rs in kuaEntity.t.First().r)
                        {
                            ApplicationLogHelper.Info("top right commonMark text = " + rs);
                        }
                        foreach (string gs in kuaEntity.t.First().g)
                        {
                            ApplicationLogHelper.Info("top right concentratedMark text = " + gs);
                        }
                        ApplicationLogHelper.Info("top lc text = " + TP.lc);
                        ApplicationLogHelper.Info("top rc text = " + TP.rc);
                        foreach (string ls in kuaEntity.b.First().l)
                        {
                            ApplicationLogHelper.Info("bottom left commonMark text = " + ls);
                        }
                        foreach (string ms in kuaEntity.b.First().m)
                        {
                            ApplicationLogHelper.Info("bottom middle commonMark text = " + ms);
                        }
                        foreach (string rs in kuaEntity.b.First().r)
                        {
                            ApplicationLogHelper.Info("bottom right commonMark text = " + rs);
                        }
                        foreach (string gs in kuaEntity.b.First().g)
                        {
                            ApplicationLogHelper.Info("bottom right concentratedMark text = " + gs);
                        }
                        ApplicationLogHelper.Info("top lc text = " + BM.lc);
                        ApplicationLogHelper.Info("top rc text = " + BM.rc);
                    }
                }



                // IsHorizontalLiang alone decides whether the row goes to transverseData or
                // verticalData.
                if (continuousBeam.IsHorizontalLiang)
                {
                    transverseData.Add(colBak);
                }
                else
                {
                    verticalData.Add(colBak);
                }







            }

            //将提交数据转化为JSON格式
            this.postData = JsonConvert.SerializeObject(submitEntity);
            this.postData.ToString();

            //将提交数据赋值到其他相应的列表中
            this.allRowColumnList.AddRange(submitEntity.transverseData);
            this.allRowColumnList.AddRange(submitEntity.verticalData);

            //行梁的数量

            this.rowBeamCount = submitEntity.transverseData.Count;

        }

        /// <summary>
        /// 创建连续梁
        /// </summary>
        void BuildContinuousBeams()
        {
            // Entry marker, logged only in debug mode.
            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info(".................................Enter BuildContinuousBeams .................................");
            }

            //遍历行梁
            foreach (XZ_BeamRow rowBeam in allRowBeamList)
            {
                // Uses the same check-point selection as BuildPostData, but with its own flag and
                // point, so that one row beam can be traced.
                bool isOutputInfo = false;
                if (Fabric.DebugStatus && Fabric.functionBuildContinuousBeamsOpenDebug)
                {
                    if (rowBeam.BeamList.Find(beam => ConSet.IsPointInPolyLine(Fabric.functionBuildContinuousBeamsCheckPoint.x, Fabric.functionBuildContinuousBeamsCheckPoint.y, beam.Points, 10f)) != null)
                    {
                        ApplicationLogHelper.Info("****************************rowBeam handle = " + rowBeam.handle);
                        // First() is safe for the same reason as in BuildPostData: Find has
                        // already matched a beam.
                        ApplicationLogHelper.Info("****************************rowBeam.BeamList.First().handle = " + rowBeam.BeamList.First().handle);
                        isOutputInfo = true;
                    }
                }

                // The counter is reset before summing, so rerunning this method does not add onto
                // an earlier total.
                rowBeam.ConcentratedNumber = 0;

                foreach (XZ_BeamCross cross in rowBeam.CrossList)
                {
                    // Top group texts take priority and bottom group texts are used only when the
                    // cross has no top group. If both are empty, the group stays empty and is
                    // still passed to GetCrossNumber.
                    XZAppTextGroup textGroup = new XZAppTextGroup();
                    if (cross.top_group_texts.Count > 0)
                    {
                        textGroup.TextList.AddRange(cross.top_group_texts);
                    }
                    else if (cross.bottom_group_texts.Count > 0)
                    {
                        textGroup.TextList.AddRange(cross.bottom_group_texts);
                    }

                    int number = GetCrossNumber(textGroup);
                    // The sum over all crosses becomes the row total. After the loop it is passed,
                    // together with the crosses, the flag true and the debug switch, to
                    // GetContinuousBeamsByRowBeam.
                    rowBeam.ConcentratedNumber += number;
                }

                //以一排中的单梁为几判断这排梁是否是集中标注跨数相同的
                int siglebeamConcentratedNum = rowBeam.ConcentratedNumber;

                //解析按一个连续梁参数化所产生的剩余的跨 并且添加到连续梁对象集合里面
                GetContinuousBeamsByRowBeam(rowBeam.CrossList, true, siglebeamConcentratedNum, isOutputInfo);
            }


            //调试代码
            if (Fabric.DebugStatus && Fabric.functionBuildContinuousBeamsOpenDebug)
            {
                // The diagnostic drawing goes to axMxDrawX1, or to axMxDrawXBeam when the current
                // node is GeneratBeamCalc.
                AxMxDrawX axMxDrawXShow = Fabric.axMxDrawX1;
                if (Fabric.CurNode == XZ_ENodes.GeneratBeamCalc)
                {
                    axMxDrawXShow = Fabric.axMxDrawXBeam;
                }

                // Everything already drawn is greyed out first, so the overlays drawn in color
                // index 2 stand out.
                ConSet.DebugMakeAllElementColorGray(axMxDrawXShow);
                axMxDrawXShow.DrawCADColorIndex = 2;

                foreach (var item in allContinuousBeamList)
                {
                    List<XZPoint> points = new List<XZPoint>();

                    // Label orientation is taken from the first top line of the first member beam.
                    bool isHoriz = ConSet.isHorizLineXZ(item.BeamList.First().TopLineList.First());
                    foreach (XZ_BeamCross cross in item.CrossList)
                    {
                        // Each cross adds its two top corner points, so a beam with three crosses
                        // gives a six-point area outline.
                        points.Add(cross.TopMinPoint);
                        points.Add(cross.TopMaxPoint);
                    }

                    ConSet.DrawPLArea(points, false, axMxDrawXShow);

                    XZPoint midPoint = new XZPoint();
                    // The label sits halfway between the first and last collected points, which
                    // are the first cross's TopMinPoint and the last cross's TopMaxPoint.
                    midPoint.x = (points.First().x + points.Last().x) / 2;
                    midPoint.y = (points.First().y + points.Last().y) / 2;
                    // Shows the concentrated total and the number of crosses, for example
                    // "C=5,L=3".
                    string label = "C=" + item.ConcentratedNumber + ",L=" + item.CrossList.Count;
                    axMxDrawXShow.DrawCADColorIndex = 2;
                    // The label is drawn 200 high, and rotated 90 degrees for beams that are not
                    // horizontal so that it runs along the beam.
                    if (isHoriz)
                    {
                        axMxDrawXShow.DrawText(midPoint.x, midPoint.y, label, 200d, 0d, (short)1, (short)2);
                    }
                    else
                    {
                        axMxDrawXShow.DrawText(midPoint.x, midPoint.y, label, 200d, 90d, (short)1, (short)2);
                    }
                    
                }

                // The diagnostic drawing is written to a fixed DWG path, overwriting any earlier
                // file there.
                axMxDrawXShow.SaveDwgFile("e:/调试显示连续梁.dwg");
            }

            if (Fabric.DebugStatus)
            {
                // Exit marker, matching the entry log.
                ApplicationLogHelper.Info(".................................Leave BuildContinuousBeams .................................");
            }

        }
    }
}
