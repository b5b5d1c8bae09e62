/*
 * Turns each pairing of a continuous beam with its matched continuous beam into JSON for upload.
 * The constructor copies walls, pillars, beams, the handles of crosses created by empty matching,
 * and an offset point out of an XZBeamSectionModelData. Start builds postData and then advances
 * the shared progress bar. BuildPostData produces one unit per dictionary pair through
 * GetContinuousBeamPairMarkData. That method matches the crosses of the two beams by index, writes
 * the key beam's six marks and extents into peijin, and writes the value beam's marks and position
 * into value. Debug switches can log every field for the pair whose beam contains a configured
 * point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using log4net;
using GalriVia.App.Common;
using GalriVia.App.CAD;
using GalriVia.App.AppData.Structure;
using GalriVia.CM.Data;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.CM.Data.BaseEntity.Structure;
using GalriVia.CM.Data.EngineOutPut;
using GalriVia.MD.Control.OutData.Structure;
using GalriVia.MD.Control.ComSemantic.Structure;

namespace GalriVia.App.Service
{
    /// <summary>
    /// 后台服务数据
    /// </summary>
	public class StructureBeamSectionCheck
	{
        /// <summary>
        /// The wall, pillar and beam lists are filled in the constructor by copying the entries
        /// from the model data into these lists.
        /// </summary>
        public List<XZSEWall> wallList = new List<XZSEWall>();

        public List<XZSEPillar> pillarList = new List<XZSEPillar>();

        public List<XZSEBeam> beamList = new List<XZSEBeam>();

        /// <summary>
		/// 图纸连续梁对图纸连续梁对的映射
		/// </summary>
		public Dictionary<XZComBeamContinuous, XZComBeamContinuous> beamChartToBookChartContinuousBeamDic;

        /// <summary>
        /// 空填充hash id值
        /// </summary>
		private List<string> emptyCrossHandleList = new List<string>();

        /// <summary>
        /// 实际偏移坐标
        /// </summary>
        private XZPoint realOffsetPoint;

        /// <summary>
        /// 上传数据字符串
        /// </summary>
        public string postData = "";

		/// <summary>
        /// 初始化
        /// </summary>
        /// <param name="engineOutPutData"></param>
		public StructureBeamSectionCheck(XZEngineData engineOutPutData)
		{
            // The as cast yields null for any other XZEngineData subtype, and the next line then
            // throws NullReferenceException.
            XZBeamSectionModelData beamModelData = engineOutPutData as XZBeamSectionModelData;
            // The model's dictionary itself is kept, not copied. The keys supply the peijin
            // fields, and the values supply the value fields of each submitted item.
            this.beamChartToBookChartContinuousBeamDic = beamModelData.BeamChartToSectionChartContinuousBeamDic;
            this.wallList.AddRange(beamModelData.WallList);
            this.pillarList.AddRange(beamModelData.PillarList);
            this.beamList.AddRange(beamModelData.BeamList);
            // Handles of crosses produced by empty matching. A paired cross whose handle is listed
            // gets a position computed from the key beam's cross instead of its own extents.
            this.emptyCrossHandleList.AddRange(beamModelData.EmptyCrossHandleList);
            // A new point is built from the coordinates, so this offset keeps the values it had at
            // construction.
            this.realOffsetPoint = new XZPoint(beamModelData.realOffsetPoint.x, beamModelData.realOffsetPoint.y);
		}

		/// <summary>
		/// postData stays empty until this runs. The progress bar is set to meter + step only after
		/// the JSON is built.
		/// </summary>
		public void Start(int meter, int step, string tip = "审查中，请稍后")
		{
            this.BuildPostData();
            CommonVar.SetProgessBar(tip, meter + step);
		}

		/// <summary>
		/// 构建Order字符串
		/// </summary>
		private void BuildPostData()
		{
            XZBeamSectionAppData appData = new XZBeamSectionAppData();
            appData.unit = new List<UnitItemSection>();
            // Units are appended in the dictionary's enumeration order, one per pair, whatever the
            // number of crosses.
            foreach (KeyValuePair<XZComBeamContinuous, XZComBeamContinuous> item in this.beamChartToBookChartContinuousBeamDic)
            {
                XZComBeamContinuous bookContinuousBeam = item.Value;
                XZComBeamContinuous continuousBeam = item.Key;
                //调试打开用户输入获取的点对应的连续梁，将打印与它有关的信息

                bool openLocalDebug = false;
                // Local debugging turns on only when both the global debug flag and this
                // function's own flag are set.
                if (Commons.DebugStatus && Commons.functionBuildContinuousBeamsPairOpenDebug)
                {
                    // The check point is tested against each beam of the key continuous beam. On a
                    // hit, the log line calls First() on CrossList, which throws if that beam has
                    // no crosses.
                    if (continuousBeam.BeamList.Find(a => OCXDATA.isPointInPolyLine(Commons.functionBuildContinuousBeamsPairCheckPoint.x, Commons.functionBuildContinuousBeamsPairCheckPoint.y, a.Points, 10f)) != null)
                    {
                        DebugLogHelper.Info("*************** BeamChart beamContinuous found BookChart beamContinuous and BeamChart first cross handle = " + continuousBeam.CrossList.First().handle);
                        openLocalDebug = true;
                    }
                }

                UnitItemSection unitItemSection = new UnitItemSection();
                // The object created above is replaced by the returned one.
                unitItemSection = this.GetContinuousBeamPairMarkData(bookContinuousBeam, continuousBeam, openLocalDebug);
                appData.unit.Add(unitItemSection);
            }
			this.postData = JsonConvert.SerializeObject(appData);
		}

		/// <summary>
		/// 获取单组连续梁对的数据
		/// </summary>
        private UnitItemSection GetContinuousBeamPairMarkData(XZComBeamContinuous bookContinuousBeam, XZComBeamContinuous continuousBeam, bool openLocalDebug = false)
		{
			UnitItemSection unitItemSection = new UnitItemSection();
            unitItemSection.data = new List<SubmitBeamDataItemSection>();
            // group stays empty when no cross of the key beam has top group texts.
            unitItemSection.group = "";
            string topGroupAllText = "";
            // Crosses are paired by index. The loop runs over the key beam's crosses, so extra
            // crosses on the value beam are never read. A key cross beyond the value beam's count
            // is paired with a freshly constructed XZComBeamCross.
            int crossCount = continuousBeam.CrossList.Count;
            for (int i = 0; i < crossCount; i++)
			{
				// 当前梁的横截面数据
                XZComBeamCross bookCross = new XZComBeamCross();
                // bookCross is taken from continuousBeam, the pair's key, and all peijin fields
                // are built from it. continuousRow below holds the value beam's cross at the same
                // index and feeds the value fields.
                bookCross = continuousBeam.CrossList[i];
				// 同一个序号下的，对应的横截面数据
                XZComBeamCross continuousRow = new XZComBeamCross();
				int count = bookContinuousBeam.CrossList.Count;
				// The condition is true only when index i exists in the value beam; otherwise
				// continuousRow stays the default cross made above.
				if (i <= count - 1)
				{
                    continuousRow = bookContinuousBeam.CrossList[i];
				}
                SubmitBeamDataItemSection dataItem = new SubmitBeamDataItemSection();
                ValueSection value = new ValueSection();
                value.p = new List<string>();
                value.vl = new List<string>();
                value.vm = new List<string>();
                value.vr = new List<string>();
				// 写入同组名称
                if (bookCross.top_group_texts.Count != 0)
				{
                    topGroupAllText = "";
                    for (int j = 0; j < bookCross.top_group_texts.Count; j++)
					{
                        if (j < bookCross.top_group_texts.Count - 1)
						{
                            topGroupAllText = topGroupAllText + bookCross.top_group_texts[j].TextString + "#e#";
						}
						else
						{
                            topGroupAllText += bookCross.top_group_texts[j].TextString;
						}
					}
                    unitItemSection.group = topGroupAllText.Trim();
				}

				// 本行批筋相关参数
				string topLeftAllText = "";
				string topCenterAllText = "";
				string topRightAllText = "";
                string topGroupAllText2 = "";
                string bottomLeftAllText = "";
				string bottomCenterAllText = "";
                string bottomRightAllText = "";
                string bottomGroupAllText = "";
				string topMinMax = "";
                string bottomMinMax = "";

				// 以下为markItemEx中每个参数对应的字符串拼接
                foreach (XZELText text in bookCross.top_left_texts)
				{
					topLeftAllText += OCXDATA.replaceGJ(text.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
                foreach (XZELText text in bookCross.top_center_texts)
				{
                    topCenterAllText += OCXDATA.replaceGJ(text.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
                foreach (XZELText text in bookCross.top_right_texts)
				{
                    topRightAllText += OCXDATA.replaceGJ(text.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
                foreach (XZELText text in bookCross.top_group_texts)
                {
                    topGroupAllText2 += OCXDATA.replaceGJ(text.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                }
                foreach (XZELText text in bookCross.bottom_left_texts)
				{
                    bottomLeftAllText += OCXDATA.replaceGJ(text.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
                foreach (XZELText text in bookCross.bottom_center_texts)
				{
                    bottomCenterAllText += OCXDATA.replaceGJ(text.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
                foreach (XZELText text in bookCross.bottom_right_texts)
                {
                    bottomRightAllText += OCXDATA.replaceGJ(text.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
                foreach (XZELText text in bookCross.bottom_group_texts)
                {
                    bottomGroupAllText += OCXDATA.replaceGJ(text.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                }
                //修正分割符格式
                if (topLeftAllText.Length > 0)
                {
                    topLeftAllText = topLeftAllText.Substring(0, topLeftAllText.Length - 3);
                }
                if (topCenterAllText.Length > 0)
                {
                    topCenterAllText = topCenterAllText.Substring(0, topCenterAllText.Length - 3);
                }
                if (topRightAllText.Length > 0)
                {
                    topRightAllText = topRightAllText.Substring(0, topRightAllText.Length - 3);
                }
                if (topGroupAllText2.Length > 0)
                {
                    topGroupAllText2 = topGroupAllText2.Substring(0, topGroupAllText2.Length - 3);
                }
                if (bottomLeftAllText.Length > 0)
                {
                    bottomLeftAllText = bottomLeftAllText.Substring(0, bottomLeftAllText.Length - 3);
                }
                if (bottomCenterAllText.Length > 0)
                {
                    bottomCenterAllText = bottomCenterAllText.Substring(0, bottomCenterAllText.Length - 3);
                }
                if (bottomRightAllText.Length > 0)
                {
                    bottomRightAllText = bottomRightAllText.Substring(0, bottomRightAllText.Length - 3);
                }
                if (bottomGroupAllText.Length > 0)
                {
                    bottomGroupAllText = bottomGroupAllText.Substring(0, bottomGroupAllText.Length - 3);
                }
                // Each extent is written as minX,minY|maxX,maxY with coordinates truncated toward
                // zero. For example, top min (12.7, 3.2) and top max (40.1, 9.9) give 12,3|40,9.
                topMinMax = (long)bookCross.TopMinPoint.x + "," + (long)bookCross.TopMinPoint.y + "|" + (long)bookCross.TopMaxPoint.x + "," + (long)bookCross.TopMaxPoint.y;
                bottomMinMax = (long)bookCross.BottomMinPoint.x + "," + (long)bookCross.BottomMinPoint.y + "|" + (long)bookCross.BottomMaxPoint.x + "," + (long)bookCross.BottomMaxPoint.y;
                PeijinSection peijinSection = new PeijinSection();
                peijinSection.p = new List<string>();
                // peijin.p ends up with exactly two entries: the top extent first, then the bottom
                // extent.
                peijinSection.tl = topLeftAllText;
                peijinSection.tm = topCenterAllText;
                peijinSection.tr = topRightAllText;
                peijinSection.p.Add(topMinMax);
                peijinSection.bl = bottomLeftAllText;
                peijinSection.bm = bottomCenterAllText;
                peijinSection.br = bottomRightAllText;
                peijinSection.p.Add(bottomMinMax);
                dataItem.peijin = peijinSection;

                // 附加计算表数据
                int rowMsgCount = 0;
                if (continuousRow.top_left_texts.Count >= 1)
                {
                    rowMsgCount++;
                }
                if (continuousRow.top_center_texts.Count >= 1)
                {
                    rowMsgCount++;
                }
                if (continuousRow.top_right_texts.Count >= 1)
                {
                    rowMsgCount++;
                }
                // Value-side texts get only the break replacements, without replaceGJ or the %%
                // mapping, and are joined with no trailing #e#. If the joined text ends with #e#},
                // those four characters are cut off. For example, texts A and } join to A#e#} and
                // then become A.
                if (continuousRow.top_left_texts.Count >= 1)
                {
                    string info = "";
                    for (int j = 0; j < continuousRow.top_left_texts.Count; j++)
                    {
                        string str = continuousRow.top_left_texts[j].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
                        if (j != continuousRow.top_left_texts.Count - 1)
                        {
                            info = info + str + "#e#";
                        }
                        else
                        {
                            info += str;
                            if (info.EndsWith("#e#}"))
                            {
                                info = info.Remove(info.Length - 4);
                            }
                        }
                    }
                    // vl receives the top-left text and then the bottom-left text, so it holds
                    // zero, one or two entries. vm and vr follow the same top-then-bottom order
                    // for the centre and right sides.
                    value.vl.Add(info);
                }
                if (continuousRow.bottom_left_texts.Count >= 1)
                {
                    string info2 = "";
                    for (int j = 0; j < continuousRow.bottom_left_texts.Count; j++)
                    {
                        string str2 = continuousRow.bottom_left_texts[j].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
                        if (j != continuousRow.bottom_left_texts.Count - 1)
                        {
                            info2 = info2 + str2 + "#e#";
                        }
                        else
                        {
                            info2 += str2;
                            if (info2.EndsWith("#e#}"))
                            {
                                info2 = info2.Remove(info2.Length - 4);
                            }
                        }
                    }
                    value.vl.Add(info2);
                }
                if (continuousRow.top_center_texts.Count >= 1)
                {
                    string str3 = "";
                    for (int j = 0; j < continuousRow.top_center_texts.Count; j++)
                    {
                        string str2 = continuousRow.top_center_texts[j].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
                        if (j != continuousRow.top_center_texts.Count - 1)
                        {
                            str3 = str3 + str2 + "#e#";
                        }
                        else
                        {
                            str3 += str2;
                            if (str3.EndsWith("#e#}"))
                            {
                                str3 = str3.Remove(str3.Length - 4);
                            }
                        }
                    }
                    value.vm.Add(str3);
                }
                if (continuousRow.bottom_center_texts.Count >= 1)
                {
                    string str4 = "";
                    for (int j = 0; j < continuousRow.bottom_center_texts.Count; j++)
                    {
                        string str2 = continuousRow.bottom_center_texts[j].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
                        if (j != continuousRow.bottom_center_texts.Count - 1)
                        {
                            str4 = str4 + str2 + "#e#";
                        }
                        else
                        {
                            str4 += str2;
                            if (str4.EndsWith("#e#}"))
                            {
                                str4 = str4.Remove(str4.Length - 4);
                            }
                        }
                    }
                    value.vm.Add(str4);
                }
                if (continuousRow.top_right_texts.Count >= 1)
                {
                    string str5 = "";
                    for (int j = 0; j < continuousRow.top_right_texts.Count; j++)
                    {
                        string str2 = continuousRow.top_right_texts[j].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
                        if (j != continuousRow.top_right_texts.Count - 1)
                        {
                            str5 = str5 + str2 + "#e#";
                        }
                        else
                        {
                            str5 += str2;
                            if (str5.EndsWith("#e#}"))
                            {
                                str5 = str5.Remove(str5.Length - 4);
                            }
                        }
                    }
                    value.vr.Add(str5);
                }
                if (continuousRow.bottom_right_texts.Count >= 1)
                {
                    string str6 = "";
                    for (int j = 0; j < continuousRow.bottom_right_texts.Count; j++)
                    {
                        string str2 = continuousRow.bottom_right_texts[j].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
                        if (j != continuousRow.bottom_right_texts.Count - 1)
                        {
                            str6 = str6 + str2 + "#e#";
                        }
                        else
                        {
                            str6 += str2;
                            if (str6.EndsWith("#e#}"))
                            {
                                str6 = str6.Remove(str6.Length - 4);
                            }
                        }
                    }
                    value.vr.Add(str6);
                }
                string positionMinMax = "";
                // A value cross whose handle is not in the empty-match list supplies its own top
                // extent. Otherwise the position is the midpoint of the key cross's top and bottom
                // points plus the stored offset, computed per axis with long integer division. For
                // example, top min x 100, bottom min x 121 and offset x 5 give (100+121)/2 + 5 =
                // 115. Either way, value.p gets exactly one entry.
                if (this.emptyCrossHandleList.Contains(continuousRow.handle)==false)
                {
                    positionMinMax = (long)continuousRow.TopMinPoint.x + "," + (long)continuousRow.TopMinPoint.y + "|" + (long)continuousRow.TopMaxPoint.x + "," + (long)continuousRow.TopMaxPoint.y;
                    value.p.Add(positionMinMax);
                }
                else
                {
                    //如果是空匹配生成的，这样就不会是（0,0，1,1）了
                    positionMinMax = topMinMax = string.Format("{0},{1}|{2},{3}", (((long)bookCross.TopMinPoint.x + (long)bookCross.BottomMinPoint.x )/2 + (long)this.realOffsetPoint.x),
                        (((long)bookCross.TopMinPoint.y + (long)bookCross.BottomMinPoint.y) / 2 + (long)this.realOffsetPoint.y),
                        (((long)bookCross.TopMaxPoint.x + (long)bookCross.BottomMaxPoint.x) / 2 + (long)this.realOffsetPoint.x),
                        (((long)bookCross.TopMaxPoint.y + (long)bookCross.BottomMaxPoint.y) / 2 + (long)this.realOffsetPoint.y));
                    value.p.Add(positionMinMax);
                }
                dataItem.value = value;
                // One data item is added per cross of the key beam, so data always has crossCount
                // entries.
                unitItemSection.data.Add(dataItem);
            }
            // The dump logs the group, then for every item the six peijin marks and both extents,
            // followed by each vl, vm and vr entry and the value position.
            if (openLocalDebug == true)
            {
                DebugLogHelper.Info("@@@@@@@@@@ continuousrowEnt.group = " + unitItemSection.group);
                foreach (SubmitBeamDataItemSection subItem in unitItemSection.data)
                {
                    DebugLogHelper.Info("BeamChart cross info as follows: ");
                    DebugLogHelper.Info("top left mark = " + subItem.peijin.tl);
                    DebugLogHelper.Info("top middle mark = " + subItem.peijin.tm);
                    DebugLogHelper.Info("top right mark = " + subItem.peijin.tr);
                    DebugLogHelper.Info("bottom left mark = " + subItem.peijin.bl);
                    DebugLogHelper.Info("bottom middle mark = " + subItem.peijin.bm);
                    DebugLogHelper.Info("bottom right mark = " + subItem.peijin.br);
                    foreach (var item in subItem.peijin.p)
                    {
                        DebugLogHelper.Info("position = " + item);
                    }
                    DebugLogHelper.Info("BookChart cross info as follows: ");
                    foreach (var item in subItem.value.vl)
                    {
                        DebugLogHelper.Info("top left mark = " + item);
                    }
                    foreach (var item in subItem.value.vm)
                    {
                        DebugLogHelper.Info("top middle mark = " + item);
                    }
                    foreach (var item in subItem.value.vr)
                    {
                        DebugLogHelper.Info("top right mark = " + item);
                    }
                    foreach (var item in subItem.value.p)
                    {
                        DebugLogHelper.Info("position = " + item);
                    }
                }
            }
            // The returned unit is added to appData by BuildPostData; its group holds the last
            // non-empty group text found.
            return unitItemSection;
		}


	}
}
