/*
 * Turns the engine's wall-pillar comparison units into a JSON payload kept in postData. The
 * constructor takes the unit list from the engine output, and Start builds the payload and then
 * moves the shared progress bar. Building first checks whether the units' elevation texts agree,
 * collecting the outlines of texts that differ from the most common one. It then turns each unit
 * into an item with plan and detail outlines, centroids, reinforcement and sample flags, and
 * annotation strings. postData stays empty until Start has run.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GalriVia.App.Common;
using GalriVia.MD.Control.OutData.Structure;
using GalriVia.MD.Control.ComSemantic.Structure;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.CM.Data.EngineOutPut;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using GalriVia.CM.Data;
using GalriVia.App.CAD;
using GalriVia.App.AppData.Structure;

namespace GalriVia.App.Service
{
    public class StructureWallPillarCheck
    {
        private List<XZComWallPillarDaYangModelUnit> wallPillarCompareUnitList;
        public List<XZELText> unUsedTextList = new List<XZELText>();
        public string postData = "";

        public StructureWallPillarCheck(XZEngineData engineOutPutData)
        {
            // The engine data must be XZWallPillarDaYangModelData, because the unit list is read
            // straight from the cast result.
            XZWallPillarDaYangModelData output = engineOutPutData as XZWallPillarDaYangModelData;
            wallPillarCompareUnitList = output.WallPillarCompareUnitList;
        }

        /// <summary>
        /// Builds postData synchronously, then reports progress at meter + step with the given tip
        /// text.
        /// </summary>
        public void Start(int meter, int step, string tip = "审查中，请稍后")
        {
            BuildPostData();
            CommonVar.SetProgessBar(tip, meter + step);
        }

        private void BuildPostData()
        {
            var appData = new XZWallPillarAppData();
            appData.data = new List<WallPillarUnitItem>();
            appData.elevationPath = new List<List<string>>();
            // Elevation stays 1 unless at least two distinct non-null elevation strings are found,
            // in which case it is set to 0.
            appData.elevation = 1;
            if (wallPillarCompareUnitList.Count >= 1)
            {
                var dict = new Dictionary<string, int>();
                var unUsedUnitLocalTextList = new List<XZELText>();
                foreach (var compareUnit in wallPillarCompareUnitList)
                {
                    // A failed FirstOrDefault yields a default pair whose Key is null, which is
                    // why Key is tested. A null TextString never matches a stored key and is never
                    // added, so it is not counted.
                    var item = dict.FirstOrDefault(a => string.Equals(a.Key, compareUnit.HighText.TextString));
                    if (item.Key != null)
                    {
                        dict[item.Key] += 1;
                    }
                    else if (compareUnit.HighText.TextString!=null)
                    {
                        dict.Add(compareUnit.HighText.TextString, 1);
                    }
                    // Texts with a null string are still collected here, so they are compared
                    // against the most common elevation further down.
                    if (!unUsedUnitLocalTextList.Contains(compareUnit.HighText))
                    {
                        unUsedUnitLocalTextList.Add(compareUnit.HighText);
                    }
                }
                if (dict.Count > 0)
                {
                    // Sorts by count, highest first. For example, counts {"3.600":5, "7.200":2}
                    // make "3.600" the reference elevation, and only the "7.200" texts are
                    // reported.
                    dict = dict.OrderByDescending(a => a.Value).ToDictionary(p => p.Key, q => q.Value);
                    var mostTextString = dict.First().Key;//出现频率最高的标高
                    if (dict.Count >= 2)
                    {
                        //有多个标高的情况
                        foreach (var ele in unUsedUnitLocalTextList)
                        {
                            //有多余标高
                            if (!string.Equals(mostTextString, ele.TextString))
                            {
                                //把其他标高的位置信息传过去
                                var localLocalTextPath = new List<string>();
                                // Every collected text whose string differs from the most common
                                // one contributes its outline, including texts with a null string.
                                foreach (var point in ele.Points)
                                {
                                    // Coordinates are truncated toward zero by the long cast and
                                    // joined as "x|y". For example, (1200.7, -35.2) becomes
                                    // "1200|-35".
                                    var str = ((long)point.x).ToString() + "|" + ((long)point.y).ToString();
                                    localLocalTextPath.Add(str);
                                }
                                appData.elevationPath.Add(localLocalTextPath);
                            }
                        }
                        appData.elevation = 0;
                    }
                }
            }
            foreach (var compareUnit in wallPillarCompareUnitList)
            {
                bool openLocalDebug = false;
                // Debug logging applies only when both debug flags are on and this unit's outline
                // contains the configured check point.
                if (Commons.DebugStatus && Commons.functionBuildWallPillarPairOpenDebug)
                {
                    if (OCXDATA.isPointInPolyLine(Commons.functionBuildWallPillarPairCheckPoint.x, Commons.functionBuildWallPillarPairCheckPoint.y, compareUnit.Points, 10f))
                    {
                        DebugLogHelper.Info("*************** compareUnit handle = " + compareUnit.handle);
                        openLocalDebug = true;
                    }
                }
                var wallPillarUnitItem = new WallPillarUnitItem();
                // Each unit produces exactly one item, in the same order as the unit list.
                GetSlabPairMarkData(compareUnit, ref wallPillarUnitItem,openLocalDebug);
                appData.data.Add(wallPillarUnitItem);
            }
            postData = JsonConvert.SerializeObject(appData);
        }

        private void GetSlabPairMarkData(XZComWallPillarDaYangModelUnit compareUnit,ref WallPillarUnitItem wallPillarUnitItem, bool openLocalDebug = false)
        {
            wallPillarUnitItem.plane = new PlaneInfo();
            wallPillarUnitItem.detail = new DetailInfo();
            // Every "CU" in the handle is replaced, so "CU12" becomes the id "WP12".
            var handle = compareUnit.handle.Replace("CU", "WP");
            wallPillarUnitItem.id = handle;
            wallPillarUnitItem.style = 0;
            // Style 1 marks a unit whose plan and detail outlines have matching sizes; otherwise
            // it stays 0.
            if (compareUnit.IsSameOutlineSize)
            {
                wallPillarUnitItem.style = 1;
            }
            wallPillarUnitItem.reinforcement = 0;
            {
                //配筋校验：纵筋标注里的纵筋数量之和与详图里的纵筋数量一致
                //范式里是38根纵筋：边缘构件纵筋也要38根
                int total = 0;
                if (compareUnit.ZongJingText?.TextString != null)
                {
                    // Captures the digits just before each "%%" code. For example,
                    // "12%%c25+6%%c20" matches "12%%" and "6%%", which gives a total of 18.
                    Regex reg = new Regex(@"(\d+)\%\%");
                    for (Match m = reg.Match(compareUnit.ZongJingText.TextString); m.Success; m = m.NextMatch())
                    {
                        // The second regex extracts only the digits from the matched text, without
                        // the trailing "%%".
                        Regex reg1 = new Regex(@"(\d+)");
                        var m1 = reg1.Match(m.Value);
                        if (m1.Success)
                        {
                            total += int.Parse(m1.Value);
                        }
                    }
                }
                // With no longitudinal-bar text the total stays 0, so the flag becomes 1 only if
                // the detail also counts zero bars.
                if (compareUnit.DetailZongJingNumber == total)
                {
                    wallPillarUnitItem.reinforcement = 1;
                }
            }
            wallPillarUnitItem.plane.group = "";
            // The plan group is the unit ID, or an empty string when there is no ID.
            if (!string.IsNullOrEmpty(compareUnit.ID))
            {
                wallPillarUnitItem.plane.group = compareUnit.ID;
            }
            wallPillarUnitItem.plane.path = new List<string>();
            foreach (var point in compareUnit.Points)
            {
                var str = ((long)point.x).ToString() + "|" + ((long)point.y).ToString();
                wallPillarUnitItem.plane.path.Add(str);
            }
            var planeCenterStr = "";
            // The centroid may come back null, and the center string then stays empty rather than
            // failing.
            var planeCenterPoint = OCXDATA.findCentroid(compareUnit.Points);
            if (planeCenterPoint != null)
            {
                planeCenterStr = ((long)planeCenterPoint.x).ToString() + "|" + ((long)planeCenterPoint.y).ToString();
            }
            wallPillarUnitItem.plane.center = planeCenterStr;


            wallPillarUnitItem.detail.group = "";
            // The detail group is filled only when a detail label was found; otherwise it stays
            // empty even if an ID exists.
            if (compareUnit.IsFoundBookID)
            {
                //暂定：有边缘构件大样的条件下，找出来的id等于大样的标签编号
                wallPillarUnitItem.detail.group = compareUnit.ID;
            }
            wallPillarUnitItem.detail.path = new List<string>();
            // The detail outline uses the same truncated "x|y" format as the plan outline.
            foreach (var point in compareUnit.PointsWallPillarBookRecognitionUnit)
            {
                var str = ((long)point.x).ToString() + "|" + ((long)point.y).ToString();
                wallPillarUnitItem.detail.path.Add(str);
            }
            var detailCenterStr = "";
            var detailCenterPoint = OCXDATA.findCentroid(compareUnit.PointsWallPillarBookRecognitionUnit);
            if (detailCenterPoint != null)
            {
                detailCenterStr = ((long)detailCenterPoint.x).ToString() + "|" + ((long)detailCenterPoint.y).ToString();
            }
            wallPillarUnitItem.detail.center = detailCenterStr;


            //样本状态默认0；如果详图与大样里"圆筋"的数量相等且"箍筋"的数量相等，则返回1.
            wallPillarUnitItem.detail.sample = 0;
            // Both counts must match, round bars and stirrups alike; a mismatch in either one
            // leaves sample at 0.
            if (compareUnit.DetailRoundRecNumber == compareUnit.FangYangRoundRecNumber && compareUnit.DetailGuJingNumber == compareUnit.FangYangGuJingNumber)
            {
                wallPillarUnitItem.detail.sample = 1;
            }
            wallPillarUnitItem.detail.lrmark = "";
            //暂定：纵筋标注文字，e.g."12Φ25"
            if (compareUnit.ZongJingText != null && !string.IsNullOrEmpty(compareUnit.ZongJingText.TextString))
            {
                // The raw annotation text is passed through unchanged, including any "%%" codes.
                wallPillarUnitItem.detail.lrmark = compareUnit.ZongJingText.TextString;
            }
            wallPillarUnitItem.detail.smark = "";
            //暂定：箍筋标注文字，e.g."A8@100"
            if (compareUnit.GuJingText != null && !string.IsNullOrEmpty(compareUnit.GuJingText.TextString))
            {
                wallPillarUnitItem.detail.smark = compareUnit.GuJingText.TextString;
            }
            //暂定 全截面构件体积# e.g. 6.41 单位m3
            wallPillarUnitItem.detail.fullarea = compareUnit.FullArea;
            //暂定 构件主筋部分的混凝土的体积# e.g. 2.29 单位m3
            wallPillarUnitItem.detail.mainarea = compareUnit.MainArea;
            //暂定 钢筋周长之和# e.g. 65.98 单位m
            wallPillarUnitItem.detail.length = compareUnit.AllGuJingLength;
        }
    }
}
