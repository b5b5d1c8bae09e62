/*
 * Builds one JSON payload that pairs a wall-and-pillar plan drawing with its detail ("DaYang")
 * drawings and its calculation-book text for an online check. The constructor stores the DaYang
 * compare units, the book model data and the escape-table data; Start then calls BuildPostData,
 * which fills an XZWallPillarBookAppData in fixed stages. Those stages are: the table frame path,
 * the rows of the first table, the wall number paths, an elevation consistency flag, and one union
 * chart per plan wall or pillar. Each union chart carries its plan outline, its detail checks and
 * its calculation-book values. The finished object is serialized into the public postData string,
 * so postData stays empty until Start has run.
 */
using System.Collections.Generic;
using System.Linq;
using GalriVia.App.AppData;
using GalriVia.App.AppData.Structure;
using GalriVia.App.CAD;
using GalriVia.CM.Data;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.CM.Data.EngineOutPut;
using GalriVia.MD.Control.ComSemantic.Structure;
using GalriVia.MD.Control.OutData.Structure;

namespace GalriVia.App.Service
{
    public class StructureWallPillarBookCheck
    {
        /// <summary>
        /// Detail-drawing compare units taken from the DaYang engine output; used for the elevation
        /// check and, matched by ID, for each union chart's detail.
        /// </summary>
        List<XZComWallPillarDaYangModelUnit> wallPillarCompareUnitList;
        public List<XZELText> unUsedTextList = new List<XZELText>();
        /// <summary>
        /// Supplies the table frame points and the parsed table cells; only the first entry of each
        /// of its collections is read.
        /// </summary>
        EscapeTableAppData escapeTableAppData;
        /// <summary>
        /// Book-side model data: wall number paths, the plan wall and pillar list, and the
        /// text-lookup dictionaries used to build each calculation chart.
        /// </summary>
        XZWallPillarBookModelData wallPillarBookModelData;
        
        /// <summary>
        /// Serialized JSON result; it is replaced only by BuildPostData, so it reads as empty
        /// before Start is called.
        /// </summary>
        public string postData = "";

        /// <summary>
        /// Expects the first engine output to be DaYang model data and the second to be book model
        /// data, because each is cast to that concrete type with as.
        /// </summary>
        public StructureWallPillarBookCheck
            (XZEngineData engineOutPutDaYangData, 
             XZEngineData engineOutPutBookData,
             EscapeTableAppData inEscapeTableAppData)
        {
            XZWallPillarDaYangModelData wallPillarDaYangModelData = engineOutPutDaYangData as XZWallPillarDaYangModelData;
            wallPillarCompareUnitList = wallPillarDaYangModelData.WallPillarCompareUnitList;
            wallPillarBookModelData = engineOutPutBookData as XZWallPillarBookModelData;            
            escapeTableAppData = inEscapeTableAppData;
        }

        /// <summary>
        /// Builds the payload first and only then moves the progress bar to meter + step, so the
        /// bar advances after the work is done.
        /// </summary>
        public void Start(int meter, int step, string tip = "审查中，请稍后")
        {
            BuildPostData();
            CommonVar.SetProgessBar(tip, meter + step);
        }

        /// <summary>
        /// Runs the whole conversion in one pass. Coordinates are written as "x|y" strings after a
        /// cast to long, which truncates toward zero; for example (123.7, -45.2) becomes "123|-45".
        /// </summary>
        void BuildPostData()
        {
            //构造json 数据
            XZWallPillarBookAppData wallPillarBookAppData = new XZWallPillarBookAppData();
            // The table and tpath lists are created before the checks below, so they serialize as
            // empty lists rather than null when there is no table or frame.
            wallPillarBookAppData.pdata = new XZWallPillarPlaneData();
            wallPillarBookAppData.pdata.table = new List<PlaneChartTable>();
            wallPillarBookAppData.pdata.tpath = new List<string>();
            //读取范围框
            if (escapeTableAppData.indexToTablePathPointsDic.Count >0)
            {
                // Only the first frame in the dictionary is exported; its points become the tpath
                // polyline.
                var m_first = escapeTableAppData.indexToTablePathPointsDic.First();
                foreach(XZPoint point in m_first.Value)
                {
                    string pstr = (long)point.x + "|" + (long)point.y;
                    wallPillarBookAppData.pdata.tpath.Add(pstr);
                }
            }
            

            //读取表格
            Dictionary<string, int> numToColumnIndex = new Dictionary<string, int>();
            // Only the first table group is read. Its rows are scanned top-down: rows are treated
            // as headers until one yields at least one column mapping, and every later row becomes
            // one PlaneChartTable entry.
            if (escapeTableAppData.tableArrayGroup.Count > 0)
            {
                var m_first = escapeTableAppData.tableArrayGroup.First();
                // Turns true after the first row that maps any column; from then on rows are
                // parsed as data, and later header-like rows are not searched again.
                bool Isattribute = false;
                for (int i = 0; i < m_first.Count; i++)
                {
                    if (!Isattribute && i< m_first.Count) {
                        for (int j = 0; j < m_first[i].Count; j++)
                        {
                            XZTableUnit xzTableUnit = m_first[i][j];
                            // Each semantic group of a cell is tested against keywords in a fixed
                            // order, and the first hit wins. "编号" is tested before "墙"+"厚", so a
                            // cell holding both maps to 墙编号. The continue moves on to the next
                            // group of the same cell.
                            foreach (var ktext in xzTableUnit.TableSemanticToInnerTextList)
                            {
                                List<XZELText> texts = ktext.Value;
                                XZELText t1 = texts.Find(m => m.TextString.Contains("编号"));
                                if (t1 != null)
                                {
                                    // Assigning by key means a later cell that matches the same
                                    // keyword moves that key to the later column index.
                                    numToColumnIndex["墙编号"] = j;
                                    continue;
                                }
                                XZELText t2 = texts.Find(m => m.TextString.Contains("墙"));
                                if (t2 != null)
                                {
                                    XZELText t3 = texts.Find(m => m.TextString.Contains("厚"));
                                    if (t3 != null)
                                    {
                                        numToColumnIndex["墙厚"] = j;
                                        continue;
                                    }
                                }
                                XZELText t4 = texts.Find(m => m.TextString.Contains("标"));
                                if (t4 != null)
                                {
                                    XZELText t5 = texts.Find(m => m.TextString.Contains("高"));
                                    if (t5 != null)
                                    {
                                        numToColumnIndex["标高"] = j;
                                        continue;
                                    }
                                }
                                XZELText t7 = texts.Find(m => m.TextString.Contains("水平"));
                                if (t7 != null)
                                {
                                    numToColumnIndex["水平分布筋"] = j;
                                    continue;
                                }
                                XZELText t8 = texts.Find(m => m.TextString.Contains("竖向"));
                                if (t8 != null)
                                {
                                    numToColumnIndex["竖向分布筋"] = j;
                                    continue;
                                }
                                XZELText t9 = texts.Find(m => m.TextString.Contains("拉"));
                                if (t9 != null)
                                {
                                    numToColumnIndex["拉筋"] = j;
                                    continue;
                                }
                                XZELText t10 = texts.Find(m => m.TextString.Contains("备"));
                                if (t10 != null)
                                {
                                    XZELText t11 = texts.Find(m => m.TextString.Contains("注"));
                                    if (t11 != null)
                                    {
                                        numToColumnIndex["备注"] = j;
                                        continue;
                                    }
                                }

                            }
                        }
                        // The mapping dictionary keeps its contents across rows, so a header split
                        // over two rows is merged only if the first of those rows already matched
                        // nothing.
                        if (numToColumnIndex.Count > 0)
                        {
                            Isattribute = true;
                        }
                    } else if(i < m_first.Count)
                    {
                        // All string fields start as "" and thick as 0, so columns that are absent
                        // or unmapped still serialize with empty or zero values.
                        PlaneChartTable planeChartTable = new PlaneChartTable();
                        planeChartTable.group = "";
                        planeChartTable.thick = 0;
                        planeChartTable.edata = "";
                        planeChartTable.hdata = "";
                        planeChartTable.vdata = "";
                        planeChartTable.ldata = "";
                        planeChartTable.rdata = "";

                        for (int j = 0; j < m_first[i].Count; j++)
                        {
                            XZTableUnit xzTableUnit = m_first[i][j];
                            // Finds the key mapped to this column index; if two keys share the
                            // column, the first one in dictionary enumeration is used. Unmapped
                            // columns give a default pair with a null Key and are skipped.
                            var num = numToColumnIndex.FirstOrDefault(kv => kv.Value == j);
                            if (num.Key != null)
                            {
                                string tname = num.Key;
                                string value = "";
                                // Texts of a group are joined with commas, for example ["C8",
                                // "@200"] gives "C8,@200". Each non-empty group overwrites value,
                                // so the last non-empty group of the cell wins.
                                foreach (var ktext in xzTableUnit.TableSemanticToInnerTextList)
                                {
                                    List<XZELText> texts = ktext.Value;
                                    if (texts.Count >0) {
                                        value = texts[0].TextString;
                                    }
                                    if(texts.Count>1)
                                    {
                                        for (int k = 1; k < texts.Count; k++) {
                                            value +=","+texts[k].TextString;
                                        }
                                    }
                                }
                                // The header keys are matched by substring in this order, so "墙编号"
                                // is caught by "编号" before the "墙厚" test is reached.
                                if (tname.Contains("编号"))
                                {
                                    planeChartTable.group = value;
                                }else if(tname.Contains("墙厚"))
                                {
                                    string number = "";
                                    // Only the first run of digits is kept: "200厚" gives 200 and
                                    // "C30 250" gives 30. With no digits, number stays "" and
                                    // TryParse leaves thick at 0.
                                    var zz_match = System.Text.RegularExpressions.Regex.Match(value, @"(\d+)");
                                    if (zz_match.Success)
                                    {
                                        number = zz_match.Value;
                                    }
                                    int num1 = 0;
                                    int.TryParse(number, out num1);
                                    planeChartTable.thick = num1;
                                }else if(tname.Contains("标高"))
                                {
                                    planeChartTable.edata = value;
                                }
                                else if (tname.Contains("水平"))
                                {
                                    planeChartTable.hdata = value;
                                }
                                else if (tname.Contains("竖向"))
                                {
                                    planeChartTable.vdata = value;
                                }
                                else if (tname.Contains("拉"))
                                {
                                    planeChartTable.ldata = value;
                                }else if(tname.Contains("备注"))
                                {
                                    planeChartTable.rdata = value;
                                }
                            }
                        }

                        wallPillarBookAppData.pdata.table.Add(planeChartTable);
                    }
                }
            }

            //读取墙连续路径
            wallPillarBookAppData.pdata.wall = new List<WallPillarPlaneWall>();
            // Each wall number text becomes one wall entry with the id "W" + text handle. The
            // nearby-wall records built later use the same "W" + handle form, which is how they
            // refer back to these entries.
            foreach (var k in wallPillarBookModelData.WallNumberTextToWallPathDic)
            {
                XZELText text = k.Key;
                List<XZPoint> path = k.Value;

                WallPillarPlaneWall wallPlaneWall = new WallPillarPlaneWall();
                string id = "W" + text.handle;
                wallPlaneWall.id = id;
                wallPlaneWall.group = text.TextString;
                wallPlaneWall.path = new List<string>();
                foreach (XZPoint point in path)
                {                    
                    string pstr = (long)point.x + "|" + (long)point.y;
                    wallPlaneWall.path.Add(pstr);
                }
                wallPillarBookAppData.pdata.wall.Add(wallPlaneWall);
            }
            //大样墙构建对比数据
            wallPillarBookAppData.ddata = new WallPillarDaYangChart();
            // Defaults to 1; it is set to 0 only when the compare units carry at least two
            // different elevation strings.
            wallPillarBookAppData.ddata.elevation = 1;
            wallPillarBookAppData.ddata.elevationPath = new List<List<string>>();
            if (wallPillarCompareUnitList.Count >= 1)
            {
                Dictionary<string, int> TempElevationToCount = new Dictionary<string, int>();
                List<XZELText> elevationTexts = new List<XZELText>();
                foreach(var item in wallPillarCompareUnitList)
                {
                    // Counts how many units share each elevation string. A null TextString never
                    // matches a stored key and is not added, so it is not counted.
                    var resultItem = TempElevationToCount.FirstOrDefault(p => string.Equals(p.Key, item.HighText.TextString));
                    if (resultItem.Key != null)
                    {
                        TempElevationToCount[resultItem.Key] += 1;
                    }
                    else
                    {
                        if (item.HighText.TextString != null)
                        {
                            TempElevationToCount.Add(item.HighText.TextString, 1);
                        }
                    }                    
                    // Collects the distinct elevation text objects as judged by Contains, because
                    // their point paths are exported below, not just their strings.
                    if (!elevationTexts.Contains(item.HighText))
                    {
                        elevationTexts.Add(item.HighText);
                    }
                }
                if (TempElevationToCount.Count > 0)
                {

                    // Sorts by count, descending, so First() gives the most common elevation.
                    // Example: three units at "3.000" and one at "6.000" make "3.000" dominant.
                    TempElevationToCount = TempElevationToCount.OrderByDescending(p => p.Value).ToDictionary(p => p.Key, p => p.Value);

                    var f = TempElevationToCount.First();
                    string dstring = f.Key;
                    // With a single distinct elevation nothing is exported and elevation stays 1.
                    // Otherwise every elevation text whose string differs from the dominant one
                    // (the "6.000" text in the example) has its outline added, and elevation
                    // becomes 0.
                    if (TempElevationToCount.Count >= 2)
                    {

                        foreach(XZELText text in elevationTexts)
                        {
                            if (!string.Equals(dstring, text.TextString))
                            {
                                List<string> tpath = new List<string>();
                                foreach (XZPoint point in text.Points)
                                {
                                    string pstr = (long)point.x + "|" + (long)point.y;
                                    tpath.Add(pstr);
                                }
                                wallPillarBookAppData.ddata.elevationPath.Add(tpath);
                            }
                        }
                        wallPillarBookAppData.ddata.elevation = 0;
                    }
                }
            }

            //解析墙柱构建数据
            wallPillarBookAppData.uniondata = new List<WallPillarUnionChart>();
            // One union chart is built for each wall or pillar in the plan list, in list order,
            // and appended at the end of the loop.
            foreach(XZComWallPillarDaYangWall dayangWall in wallPillarBookModelData.WallPillarPlaneChartAllWallList)
            {
                WallPillarUnionChart wallPillarUnionChartInfo = new WallPillarUnionChart();
                // Derives the exported id from the handle by replacing "SE" with "WP"; the
                // original handle is still used for all the dictionary lookups below.
                string newhandle = dayangWall.handle.Replace("SE", "WP");
                wallPillarUnionChartInfo.id = newhandle;
                wallPillarUnionChartInfo.group = dayangWall.ID;
                wallPillarUnionChartInfo.plane = new WallPillarUnionPlaneChart();
                // A K or k anywhere in the ID marks the entry as a framed pillar, and that flag
                // decides which branch of the calculation chart runs later.
                wallPillarUnionChartInfo.plane.iskz = (dayangWall.ID.Contains("K") || dayangWall.ID.Contains("k")) ? "1" : "0";
                wallPillarUnionChartInfo.plane.isrect = (dayangWall.IsRec) ? "1" : "0";
                string center = "";
                // The centroid is exported only when findCentroid returns a point; otherwise
                // center is the empty string.
                XZPoint centerPoint = OCXDATA.findCentroid(dayangWall.Points);
                if (centerPoint != null)
                {
                    center = (long)centerPoint.x + "|" + (long)centerPoint.y;
                }
                wallPillarUnionChartInfo.plane.center = center;
                wallPillarUnionChartInfo.plane.path = new List<string>();
                foreach (XZPoint pt in dayangWall.Points)
                {
                    string pstr = (long)pt.x + "|" + (long)pt.y;
                    wallPillarUnionChartInfo.plane.path.Add(pstr);
                }
                wallPillarUnionChartInfo.plane.wall = new List<PillarNearbyWallInfo>();
                wallPillarUnionChartInfo.detail = new WallPillarUnionDaYangChart();

                // Plan entries that share an ID with an earlier entry reuse that entry's detail
                // object rather than recomputing it, so both serialize the same detail values.
                var unionchart_find =  wallPillarBookAppData.uniondata.Find(p => p.group == dayangWall.ID);
                if (unionchart_find != null)
                {
                    wallPillarUnionChartInfo.detail = unionchart_find.detail;
                }
                else
                {
                    // The first compare unit with the same ID supplies the detail. With no match,
                    // detail stays a fresh empty object.
                    XZComWallPillarDaYangModelUnit xZComWallPillarDaYangModelUnit = wallPillarCompareUnitList.Find(m => m.ID == dayangWall.ID);
                    if (xZComWallPillarDaYangModelUnit != null)
                    {
                        //构建样式参考图等
                        wallPillarUnionChartInfo.detail.style = 0;//默认不正确
                        // style is 1 only when the outline sizes agree, and stays 0 otherwise.
                        if (xZComWallPillarDaYangModelUnit.IsSameOutlineSize)
                        {
                            wallPillarUnionChartInfo.detail.style = 1;//相同
                        }
                        //构建配筋图 纵筋正确
                        wallPillarUnionChartInfo.detail.reinforcement = 0;
                        int bookZongJingNumber = 0;
                        if (xZComWallPillarDaYangModelUnit.ZongJingText != null && xZComWallPillarDaYangModelUnit.ZongJingText.TextString != null)
                        {
                            // Adds up every count written directly before "%%" in the longitudinal
                            // bar text. For example, "4%%C20+2%%C18" matches "4%%" and "2%%",
                            // giving 6.
                            var mmatcheslz = System.Text.RegularExpressions.Regex.Match(
                               xZComWallPillarDaYangModelUnit.ZongJingText.TextString, @"(\d+)%%"); //全局匹配
                            while (mmatcheslz.Success)
                            {
                                //提取有效数据
                                System.Text.RegularExpressions.Match zz_match = System.Text.RegularExpressions.Regex.Match(
                                mmatcheslz.Value, @"(\d+)"); //提取文字中的数字
                                if (zz_match.Success)
                                {
                                    bookZongJingNumber += int.Parse(zz_match.Value);
                                }
                                mmatcheslz = mmatcheslz.NextMatch();
                            }
                        }
                        // reinforcement becomes 1 only when this summed count equals the bar count
                        // found in the detail drawing. A missing text gives a sum of 0, which
                        // passes only if the detail count is also 0.
                        if (xZComWallPillarDaYangModelUnit.DetailZongJingNumber == bookZongJingNumber)
                        {
                            wallPillarUnionChartInfo.detail.reinforcement = 1;
                        }
                        //构建配筋图 边框配箍正确
                        wallPillarUnionChartInfo.detail.sample = 0;
                        // sample needs both the round or rectangular tie counts and the stirrup
                        // counts to agree between the detail and the plan-side unit.
                        if (xZComWallPillarDaYangModelUnit.DetailRoundRecNumber == xZComWallPillarDaYangModelUnit.FangYangRoundRecNumber
                            && xZComWallPillarDaYangModelUnit.DetailGuJingNumber == xZComWallPillarDaYangModelUnit.FangYangGuJingNumber)
                        {
                            wallPillarUnionChartInfo.detail.sample = 1;
                        }
                        //构建配筋图 图元路径 截面轮廓路线
                        wallPillarUnionChartInfo.detail.path = new List<string>();
                        foreach (XZPoint pt in xZComWallPillarDaYangModelUnit.PointsWallPillarBookRecognitionUnit)
                        {
                            string pstr = (long)pt.x + "|" + (long)pt.y;
                            wallPillarUnionChartInfo.detail.path.Add(pstr);
                        }
                        //构建配筋图 全局位置
                        string center2 = "";
                        // The detail center is the centroid of the recognised book unit outline,
                        // written in the same "x|y" form and left empty when no centroid is
                        // returned.
                        XZPoint centerPoint2 = OCXDATA.findCentroid(xZComWallPillarDaYangModelUnit.PointsWallPillarBookRecognitionUnit);
                        if (centerPoint2 != null)
                        {
                            center2 = (long)centerPoint2.x + "|" + (long)centerPoint2.y;
                        }
                        wallPillarUnionChartInfo.detail.center = center2;
                        wallPillarUnionChartInfo.detail.lrmark = "";
                        // lrmark and smark copy the raw bar and stirrup texts, staying "" when the
                        // text object is missing or empty.
                        if (xZComWallPillarDaYangModelUnit.ZongJingText != null && !string.IsNullOrEmpty(xZComWallPillarDaYangModelUnit.ZongJingText.TextString))
                        {
                            wallPillarUnionChartInfo.detail.lrmark = xZComWallPillarDaYangModelUnit.ZongJingText.TextString;
                        }
                        wallPillarUnionChartInfo.detail.smark = "";
                        if (xZComWallPillarDaYangModelUnit.GuJingText != null && !string.IsNullOrEmpty(xZComWallPillarDaYangModelUnit.GuJingText.TextString))
                        {
                            wallPillarUnionChartInfo.detail.smark = xZComWallPillarDaYangModelUnit.GuJingText.TextString;
                        }
                        wallPillarUnionChartInfo.detail.fullarea = xZComWallPillarDaYangModelUnit.FullArea;
                        wallPillarUnionChartInfo.detail.mainarea = xZComWallPillarDaYangModelUnit.MainArea;
                        wallPillarUnionChartInfo.detail.length = xZComWallPillarDaYangModelUnit.AllGuJingLength;
                    }
                }
                
                //构建计算书图
                wallPillarUnionChartInfo.calculation = new WallPillarUnionBookChart();
                // The framed-pillar and normal-pillar parts are initialised to empty lists and
                // strings so both serialize for every entry, whichever branch fills them.
                wallPillarUnionChartInfo.calculation.kzdata = new KuangJiaZhuInfo();//构造框架柱
                wallPillarUnionChartInfo.calculation.kzdata.side = new List<double>();
                wallPillarUnionChartInfo.calculation.kzdata.corner1 = new List<double>();
                wallPillarUnionChartInfo.calculation.kzdata.corner2 = "";
                wallPillarUnionChartInfo.calculation.kzdata.inside = "";
                wallPillarUnionChartInfo.calculation.path = new List<string>();
                wallPillarUnionChartInfo.calculation.gzdata = new NormalZhuInfo();
                wallPillarUnionChartInfo.calculation.gzdata.gdata = "";
                if (wallPillarUnionChartInfo.plane.iskz == "1")
                { 
                    // A framed pillar with no inside text is marked with "-1" rather than an empty
                    // string.
                    if (wallPillarBookModelData.KuangJiaPillarHandleToInsideTextDic.ContainsKey(dayangWall.handle))
                    {
                        wallPillarUnionChartInfo.calculation.kzdata.inside = wallPillarBookModelData.KuangJiaPillarHandleToInsideTextDic[dayangWall.handle].TextString;
                    }
                    else
                    {
                        wallPillarUnionChartInfo.calculation.kzdata.inside = "-1";
                    }
                    if (wallPillarBookModelData.KuangJiaPillarHandleToJiaoTextDic.ContainsKey(dayangWall.handle))
                    {
                        List<XZELText> xZELText = wallPillarBookModelData.KuangJiaPillarHandleToJiaoTextDic[dayangWall.handle];
                        // Corner texts that do not parse as numbers are skipped, so corner1 may be
                        // shorter than the text list or empty.
                        foreach (var text in xZELText)
                        {
                            double c1 = 0;
                            if (double.TryParse(text.TextString, out c1))
                            {
                                wallPillarUnionChartInfo.calculation.kzdata.corner1.Add(c1);
                            }
                        }
                    }
                    
                    
                    
                    // The projected path is exported only when a stirrup text exists for this
                    // handle, even if a path is stored for it.
                    if (wallPillarBookModelData.KuangJiaPillarHandleToGuJingTextDic.ContainsKey(dayangWall.handle))
                    {
                        XZELText xZELText = wallPillarBookModelData.KuangJiaPillarHandleToGuJingTextDic[dayangWall.handle];
                        wallPillarUnionChartInfo.calculation.kzdata.corner2 = xZELText.TextString;
                        if (wallPillarBookModelData.PillarHandleToProjectPathDic.ContainsKey(dayangWall.handle))
                        {
                            List<XZPoint> points = wallPillarBookModelData.PillarHandleToProjectPathDic[dayangWall.handle];
                            List<string> path = new List<string>();
                            foreach (XZPoint point in points)
                            {
                                string pstr = (long)point.x + "|" + (long)point.y;
                                path.Add(pstr);
                            }
                            wallPillarUnionChartInfo.calculation.path.AddRange(path);
                        }                        
                    }
                    // For rectangular framed pillars side holds the X value and then the Y value,
                    // but either is left out when missing or not numeric. side can therefore have
                    // 0, 1 or 2 items, and a lone Y value sits at index 0.
                    if (wallPillarUnionChartInfo.plane.isrect == "1")
                    {
                        double xchange = 0;
                        if (wallPillarBookModelData.KuangJiaPillarHandleToXTextDic.ContainsKey(dayangWall.handle)
                            && double.TryParse(wallPillarBookModelData.KuangJiaPillarHandleToXTextDic[dayangWall.handle].TextString,out xchange))
                        {
                            wallPillarUnionChartInfo.calculation.kzdata.side.Add(xchange);
                        }
                        double ychange = 0;
                        if (wallPillarBookModelData.KuangJiaPillarHandleToYTextDic.ContainsKey(dayangWall.handle)
                           && double.TryParse(wallPillarBookModelData.KuangJiaPillarHandleToYTextDic[dayangWall.handle].TextString, out ychange))
                        {
                            wallPillarUnionChartInfo.calculation.kzdata.side.Add(ychange);
                        }
                    }   
                }
                else
                {
                    //输出对应的墙连续房不路径
                    foreach (var pair in wallPillarBookModelData.PillarGuJingTextToZhuHandleDic.Where(p => p.Value.Contains(dayangWall.handle))
                        .ToDictionary(p=>p.Key,p=>p.Value))
                    {
                        XZELText text = pair.Key;
                        PillarNearbyWallInfo pillarNearbyWallInfo = new PillarNearbyWallInfo();
                        pillarNearbyWallInfo.wid = "";
                        pillarNearbyWallInfo.gdata = "";
                        pillarNearbyWallInfo.path = new List<string>();
                        // For a text owned only by this pillar, a horizontal bar text that leads
                        // to a wall number adds a nearby-wall record and skips to the next text.
                        // Without that wall link, the horizontal bar text goes into gzdata.gdata
                        // instead.
                        if (pair.Value.Count == 1)
                        {                            
                            if (wallPillarBookModelData.GuJingToPillarHorJingTextDic.ContainsKey(text))
                            {
                                XZELText hortext = wallPillarBookModelData.GuJingToPillarHorJingTextDic[text];
                                if (wallPillarBookModelData.HorJingToWallNumberTextDic.ContainsKey(hortext)
                                    && wallPillarBookModelData.HorJingToWallNumberTextDic[hortext] != null)
                                {
                                    XZELText wallNumber = wallPillarBookModelData.HorJingToWallNumberTextDic[hortext];
                                    
                                    // Uses the same "W" + handle id as the wall entries built
                                    // earlier, so the record points to that wall's exported path.
                                    pillarNearbyWallInfo.wid = "W" + wallNumber.handle;
                                    pillarNearbyWallInfo.gdata = hortext.TextString;
                                    int num = 0;
                                    // zdata is set only when the stirrup text is a whole number;
                                    // otherwise it keeps its default.
                                    if(int.TryParse(text.TextString,out num))
                                    {
                                        pillarNearbyWallInfo.zdata = num;
                                    }

                                    pillarNearbyWallInfo.path = new List<string>();
                                    if (wallPillarBookModelData.WallNumberTextToWallProjectPathDic.ContainsKey(wallNumber))
                                    {
                                        foreach (XZPoint pt in wallPillarBookModelData.WallNumberTextToWallProjectPathDic[wallNumber])
                                        {
                                            string pstr = (long)pt.x + "|" + (long)pt.y;
                                            pillarNearbyWallInfo.path.Add(pstr);
                                        }
                                    }
                                    wallPillarUnionChartInfo.plane.wall.Add(pillarNearbyWallInfo);
                                    continue;
                                }
                                else
                                {
                                    wallPillarUnionChartInfo.calculation.gzdata.gdata = hortext.TextString;
                                }
                            }
                            // This is reached when no wall was linked, including when there is no
                            // horizontal bar text at all. A later single-owner text overwrites the
                            // gdata and zdata set by an earlier one.
                            int num1 = 0;
                            if (int.TryParse(text.TextString, out num1))
                            {
                                wallPillarUnionChartInfo.calculation.gzdata.zdata = num1;
                            }
                        }
                        else
                        {
                            // For a text shared by several pillars, only the nearby-wall record is
                            // produced, and only when the wall link exists; gzdata is never
                            // touched in this case.
                            if (wallPillarBookModelData.GuJingToPillarHorJingTextDic.ContainsKey(text))
                            {
                                XZELText hortext = wallPillarBookModelData.GuJingToPillarHorJingTextDic[text];
                                if (wallPillarBookModelData.HorJingToWallNumberTextDic.ContainsKey(hortext)
                                    && wallPillarBookModelData.HorJingToWallNumberTextDic[hortext] != null)
                                {
                                    XZELText wallNumber = wallPillarBookModelData.HorJingToWallNumberTextDic[hortext];
                                    
                                    pillarNearbyWallInfo.wid = "W" + wallNumber.handle;
                                    pillarNearbyWallInfo.gdata = hortext.TextString;
                                    int num = 0;
                                    if (int.TryParse(text.TextString, out num))
                                    {
                                        pillarNearbyWallInfo.zdata = num;
                                    }
                                    pillarNearbyWallInfo.path = new List<string>();
                                    if (wallPillarBookModelData.WallNumberTextToWallProjectPathDic.ContainsKey(wallNumber))
                                    {
                                        foreach (XZPoint pt in wallPillarBookModelData.WallNumberTextToWallProjectPathDic[wallNumber])
                                        {
                                            string pstr = (long)pt.x + "|" + (long)pt.y;
                                            pillarNearbyWallInfo.path.Add(pstr);
                                        }
                                    }
                                    wallPillarUnionChartInfo.plane.wall.Add(pillarNearbyWallInfo);
                                }
                            }
                        }
                    }
                }
                
                // Added after the detail lookup above, so only later entries with the same ID can
                // reuse this entry's detail.
                wallPillarBookAppData.uniondata.Add(wallPillarUnionChartInfo);
            }
            //输出序列化后的Json数据            
            postData = Newtonsoft.Json.JsonConvert.SerializeObject(wallPillarBookAppData);
            // The serialized payload is left in postData for the caller to read after Start
            // returns.
            return;
        }
    }
}
