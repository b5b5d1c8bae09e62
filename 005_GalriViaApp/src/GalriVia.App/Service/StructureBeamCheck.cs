/*
 * Turns engine beam model data into the JSON text sent to the server for a beam check. The
 * constructor copies the model lists out of an XZBeamModelData. Start moves the progress bar in
 * two half-steps around BuildPostData, which visits each continuous beam, keeps those accepted by
 * IsMainContinuousBeams, and writes one SubmitBeamDataItemBeam per cross with its position texts
 * and top and bottom extents. The serialized result lands in postData, so it is only meaningful
 * after Start has returned without throwing.
 */
using System;
using System.Collections.Generic;
using GalriVia.CM.Data.BaseEntity.Structure;
using GalriVia.MD.Control.ComSemantic.Structure;
using GalriVia.CM.Data.EngineOutPut;
using GalriVia.CM.Data;
using Newtonsoft.Json;
using GalriVia.App.AppData.Structure;
using System.Diagnostics;
using GalriVia.App.Common;
using System.Linq;
using GalriVia.MD.Control.OutData.Structure;
using System.Windows.Media.Media3D;
using GalriVia.App.CAD;
namespace GalriVia.App.Service
{
    /// <summary>
    /// 梁结构审查数据构建
    /// </summary>
    public class StructureBeamCheck
    {
        /// <summary>
        /// 所有墙线对象
        /// </summary>
        public List<XZSEWall> wallList = new List<XZSEWall>();
        /// <summary>
        /// 所有柱子
        /// </summary>
        public List<XZSEPillar> pillarList = new List<XZSEPillar>();
        /// <summary>
        /// 所有行梁对象
        /// </summary>
        public List<XZComBeamRow> allRowBeamList = new List<XZComBeamRow>();
        /// <summary>
        /// 所有连续梁对象
        /// </summary>
        public List<XZComBeamContinuous> allContinuousBeamList = new List<XZComBeamContinuous>();
        /// <summary>
        /// 发往服务器的数据，审查之后获得
        /// </summary>
        public string postData = "";
        /// <summary>没排进去的文字</summary>
        public List<GalriVia.Common.PublicEntity.XZText> unUsedTextList = new List<GalriVia.Common.PublicEntity.XZText>();


        /// <summary>
        /// 初始化对象的模型数据
        /// </summary>
        /// <param name="engineOutPutData"></param>
        public StructureBeamCheck(XZEngineData engineOutPutData)
        {
            // Requires an XZBeamModelData: for any other XZEngineData the as-cast gives null and
            // the AddRange calls below throw NullReferenceException instead of a clear type error.
            XZBeamModelData beamData = engineOutPutData as XZBeamModelData;

            // AddRange appends references, so these lists belong to this object but their items
            // are the same objects held by beamData; edits to an item show up in both.
            this.wallList.AddRange(beamData.WallList);
            this.pillarList.AddRange(beamData.PillarList);
            this.allContinuousBeamList.AddRange(beamData.AllContinuousBeamList);
            this.allRowBeamList.AddRange(beamData.AllRowBeamList);
        }





        /// <summary>
        /// 梁板柱结构审查
        /// </summary>
        public void Start(int meter, int step, string tip = "审查中，请稍后")
        {
            // Step is split by integer division, so an odd step loses one unit: with meter 10 and
            // step 7 each half is 3, and the bar shows 13, then 16, never reaching 17.
            int simulateStep_1 = step / 2;//第一步梁柱预处理
            int simulateStep_2 = step / 2;//第二步梁分组

            int simulateMeter = meter;//起始值
            try
            {
                // The first update happens before BuildPostData runs, so the bar shows half
                // progress while the build works, and the second half appears only after it
                // succeeds.
                simulateMeter += simulateStep_1;
                CommonVar.SetProgessBar(tip, simulateMeter);//渲染进度
                BuildPostData();//构建发往服务器需要的数据
                simulateMeter += simulateStep_2;
                CommonVar.SetProgessBar(tip, simulateMeter);//渲染进度
            }
            catch (Exception ex)
            {
                // Any failure is logged, then rethrown as a new Exception whose message joins a
                // fixed prefix, the original message, the current local time as HH:mm:ss and the
                // stack trace.
                DebugLogHelper.Error(ex);
                StackTrace v_StackTrace = new StackTrace();
                v_StackTrace.GetFrame(1).GetMethod();
                int v_intQC = ex.StackTrace.IndexOf("行号");
                //提供的业务逻辑异常错误信息
                string ll_strErrorLocal = ex.Message + "[" + DateTime.Now.ToString("HH:mm:ss") + "]" + ex.StackTrace;
                // The original exception survives only as text in the message, not as
                // InnerException, so callers catching this see a plain Exception type.
                throw new Exception("业务逻辑异常信息：" + ll_strErrorLocal);
            }
        }

        /// <summary>
        /// 构建发往服务器的数据
        /// </summary>
        private void BuildPostData()
        {
            if (Commons.DebugStatus)
            {
                DebugLogHelper.Info(".................................Enter BuildPostData .................................");
            }
            // The unit list starts empty, so when no continuous beam qualifies, postData still
            // holds a serialized object with an empty unit list rather than staying an empty
            // string.
            XZBeamAppData beamAppData = new XZBeamAppData();
            beamAppData.unit = new List<UnitItemBeam>();
            foreach (XZComBeamContinuous continuousBeam in allContinuousBeamList)
            {

                // Debug marking: with both debug flags set, a continuous beam is flagged when any
                // of its beams' Points matches the configured check point through
                // OCXDATA.isPointInPolyLine, called with 10.0f as its last argument; flagged beams
                // get their cross handles logged below.
                bool isDebugContinunousObj = false;
                //第一步的时候，先设置我们要调试的标记
                if (App.Common.Commons.DebugStatus && App.Common.Commons.functionBuildPostDataOpenDebug)
                {
                    var curContinunousObj = continuousBeam.BeamList.Find(a =>
                    {
                        return OCXDATA.isPointInPolyLine(Commons.functionBuildPostDataCheckPoint.x, Commons.functionBuildPostDataCheckPoint.y, a.Points, 10.0f);
                    });
                    if (curContinunousObj != null)
                    {
                        // The handle logged is the first beam's, not necessarily the one that
                        // matched the point.
                        DebugLogHelper.Info("****************************continuousBeam.BeamList.First().handle = " + continuousBeam.BeamList.First().handle);
                        isDebugContinunousObj = true;
                    }
                }
                // In debug mode every continuous beam goes on to the column test; otherwise the
                // first beam must exist and have non-empty top and bottom line lists. An empty
                // BeamList let through in debug mode is still dropped, because
                // IsMainContinuousBeams finds no handles and returns false.
                if ((App.Common.Commons.DebugStatus) || (continuousBeam.BeamList.Count != 0 && continuousBeam.BeamList[0].TopLineList.Count != 0 && continuousBeam.BeamList[0].BottomLineList.Count != 0 && continuousBeam.BeamList[0].TopLineList.Count != 0 && continuousBeam.BeamList[0].BottomLineList.Count != 0))
                {
                    // Only continuous beams touching at least one column handle produce a unit;
                    // the rest add nothing to postData.
                    if (IsMainContinuousBeams(continuousBeam))
                    {
                        // The unit is added before its crosses are filled, so a qualifying
                        // continuous beam with an empty CrossList still appears as a unit with an
                        // empty data list.
                        UnitItemBeam unit = new UnitItemBeam();
                        unit.data = new List<SubmitBeamDataItemBeam>();
                        beamAppData.unit.Add(unit);
                        foreach (XZComBeamCross cross in continuousBeam.CrossList)
                        {
                            if (isDebugContinunousObj)
                            {
                                foreach (var item in cross.BeamList)
                                {
                                    DebugLogHelper.Info("current cross sub beam.handle = " + item.handle);
                                }
                            }
                            // One data item per cross, in CrossList order; it is added to the unit
                            // now and filled field by field below.
                            SubmitBeamDataItemBeam dataUnit = new SubmitBeamDataItemBeam();
                            dataUnit.p = new List<string>();
                            unit.data.Add(dataUnit);
                            string tl = "";
                            string tm = "";
                            string tr = "";
                            string tg = "";
                            string bl = "";
                            string bm = "";
                            string br = "";
                            string bg = "";
                            string by = "";
                            string cx = "";

                            // Each of the eight position lists builds one string the same way: a
                            // text goes through OCXDATA.replaceGJ first, then its line breaks
                            // (\r\n, \P, \p) become #e#, the codes %%130 to %%133 become #1# to
                            // #4#, and #e# is appended as a separator, so two converted texts X
                            // and Y yield X#e#Y#e#.
                            foreach (var text in cross.top_left_texts)
                            {
                                tl += OCXDATA.replaceGJ(text.TextString)
                                    .Replace("\r\n", "#e#")
                                    .Replace("\\P", "#e#")
                                    .Replace("\\p", "#e#")
                                    .Replace("%%130", "#1#")
                                    .Replace("%%131", "#2#")
                                    .Replace("%%132", "#3#")
                                    .Replace("%%133", "#4#") + "#e#";
                            }
                            foreach (var text in cross.top_center_texts)
                            {
                                tm += OCXDATA.replaceGJ(text.TextString)
                                    .Replace("\r\n", "#e#")
                                    .Replace("\\P", "#e#")
                                    .Replace("\\p", "#e#")
                                    .Replace("%%130", "#1#")
                                    .Replace("%%131", "#2#")
                                    .Replace("%%132", "#3#")
                                    .Replace("%%133", "#4#") + "#e#";
                            }
                            foreach (var text in cross.top_right_texts)
                            {
                                tr += OCXDATA.replaceGJ(text.TextString)
                                    .Replace("\r\n", "#e#")
                                    .Replace("\\P", "#e#")
                                    .Replace("\\p", "#e#")
                                    .Replace("%%130", "#1#")
                                    .Replace("%%131", "#2#")
                                    .Replace("%%132", "#3#")
                                    .Replace("%%133", "#4#") + "#e#";
                            }


                            // tg is built like the others but only feeds unit.group below, never
                            // the data item.
                            foreach (var text in cross.top_group_texts)
                            {
                                tg += OCXDATA.replaceGJ(text.TextString)
                                    .Replace("\r\n", "#e#")
                                    .Replace("\\P", "#e#")
                                    .Replace("\\p", "#e#")
                                    .Replace("%%130", "#1#")
                                    .Replace("%%131", "#2#")
                                    .Replace("%%132", "#3#")
                                    .Replace("%%133", "#4#") + "#e#";
                            }
                            foreach (var text in cross.bottom_left_texts)
                            {
                                bl += OCXDATA.replaceGJ(text.TextString)
                                    .Replace("\r\n", "#e#")
                                    .Replace("\\P", "#e#")
                                    .Replace("\\p", "#e#")
                                    .Replace("%%130", "#1#")
                                    .Replace("%%131", "#2#")
                                    .Replace("%%132", "#3#")
                                    .Replace("%%133", "#4#") + "#e#";
                            }
                            foreach (var text in cross.bottom_center_texts)
                            {
                                bm += OCXDATA.replaceGJ(text.TextString)
                                    .Replace("\r\n", "#e#")
                                    .Replace("\\P", "#e#")
                                    .Replace("\\p", "#e#")
                                    .Replace("%%130", "#1#")
                                    .Replace("%%131", "#2#")
                                    .Replace("%%132", "#3#")
                                    .Replace("%%133", "#4#") + "#e#";
                            }
                            foreach (var text in cross.bottom_right_texts)
                            {
                                br += OCXDATA.replaceGJ(text.TextString)
                                    .Replace("\r\n", "#e#")
                                    .Replace("\\P", "#e#")
                                    .Replace("\\p", "#e#")
                                    .Replace("%%130", "#1#")
                                    .Replace("%%131", "#2#")
                                    .Replace("%%132", "#3#")
                                    .Replace("%%133", "#4#") + "#e#";
                            }
                            foreach (var text in cross.bottom_group_texts)
                            {
                                bg += OCXDATA.replaceGJ(text.TextString)
                                    .Replace("\r\n", "#e#")
                                    .Replace("\\P", "#e#")
                                    .Replace("\\p", "#e#")
                                    .Replace("%%130", "#1#")
                                    .Replace("%%131", "#2#")
                                    .Replace("%%132", "#3#")
                                    .Replace("%%133", "#4#") + "#e#";
                            }

                            // Every non-empty string ends in the appended #e#, so dropping the
                            // last three characters removes exactly that separator: "A#e#B#e#"
                            // becomes "A#e#B". A side with no texts stays empty and is skipped,
                            // which keeps Substring from getting a negative length.
                            if (tl.Length > 0)
                            {
                                tl = tl.Substring(0, tl.Length - 3);
                            }
                            if (tm.Length > 0)
                            {
                                tm = tm.Substring(0, tm.Length - 3);
                            }
                            if (tr.Length > 0)
                            {
                                tr = tr.Substring(0, tr.Length - 3);
                            }
                            if (tg.Length > 0)
                            {
                                tg = tg.Substring(0, tg.Length - 3);
                            }
                            if (bl.Length > 0)
                            {
                                bl = bl.Substring(0, bl.Length - 3);
                            }
                            if (bm.Length > 0)
                            {
                                bm = bm.Substring(0, bm.Length - 3);
                            }
                            if (br.Length > 0)
                            {
                                br = br.Substring(0, br.Length - 3);
                            }
                            if (bg.Length > 0)
                            {
                                bg = bg.Substring(0, bg.Length - 3);
                            }
                            by = (((long)cross.TopMinPoint.x).ToString() + "," + ((long)cross.TopMinPoint.y).ToString())
                                + "|"
                                + (((long)cross.TopMaxPoint.x).ToString() + "," + ((long)cross.TopMaxPoint.y).ToString());
                            // by (top) and cx (bottom) encode an extent as "minX,minY|maxX,maxY",
                            // with each coordinate cast to long, which truncates toward zero: min
                            // (12.7, -3.9) and max (40.2, 8.0) give "12,-3|40,8".
                            cx = (((long)cross.BottomMinPoint.x).ToString() + "," + ((long)cross.BottomMinPoint.y).ToString())
                                + "|"
                                + (((long)cross.BottomMaxPoint.x).ToString() + "," + ((long)cross.BottomMaxPoint.y).ToString());
                            // The unit group is set once, from the first cross that has group
                            // text. Within a cross the top group is checked before the bottom one,
                            // and later crosses never overwrite it: if cross 1 has only bottom
                            // group "X" and cross 2 has top group "Y", the group stays "X".
                            if (string.IsNullOrEmpty(unit.group) && !string.IsNullOrEmpty(tg))
                            {
                                unit.group = tg;
                            }
                            if (string.IsNullOrEmpty(unit.group) && !string.IsNullOrEmpty(bg))
                            {
                                unit.group = bg;
                            }


                            // lc and rc are copied from the cross as they are, without the text
                            // conversion applied to the six position strings.
                            dataUnit.lc = cross.LCT;
                            dataUnit.rc = cross.RCT;
                            dataUnit.tl = tl;
                            dataUnit.tm = tm;
                            dataUnit.tr = tr;
                            dataUnit.bl = bl;
                            dataUnit.bm = bm;
                            dataUnit.br = br;

                            // p always holds exactly two entries: the top extent first, then the
                            // bottom.
                            dataUnit.p.Add(by);
                            dataUnit.p.Add(cx);


                        }//foreach结束：结算每一个交叉点
                    }
                }//只计算联通的连续梁，忽略独立的梁

            }


            // Serialized with Json.NET default settings; each call replaces postData with a fresh
            // result rather than appending to it.
            postData = JsonConvert.SerializeObject(beamAppData);
        }
        /// <summary>
        /// Collects the start and end column handles of every beam in the continuous beam and
        /// reports whether any exist. Only null is excluded, so an empty-string handle still
        /// counts. An empty BeamList, or beams whose handles are all null, returns false. The set
        /// removes duplicates, which does not change the result, since only its count against zero
        /// is used.
        /// </summary>
        private bool IsMainContinuousBeams(XZComBeamContinuous continuousBeam)
        {
            HashSet<string> zhuHandles = new HashSet<string>();
            foreach (var item in continuousBeam.BeamList)
            {
                if (item.StartZhuHandle != null)
                {
                    zhuHandles.Add(item.StartZhuHandle);
                }
                if (item.EndZhuHandle != null)
                {
                    zhuHandles.Add(item.EndZhuHandle);
                }
            }


            if (zhuHandles.Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
