/*
 * Turns paired continuous-beam data from the engine output into one JSON string, stored in
 * postData. The constructor copies the model lists, the beam-pair dictionary, the empty-cross
 * handles and the offset point. Start must be called to build the payload, after which it advances
 * the progress bar. BuildPostData walks each dictionary pair and calls
 * GetContinuousBeamPairMarkData, which produces one UnitItem per pair: per-cross "peijin" text and
 * positions from the key beam, and per-cross "value" text and positions from the value beam. All
 * multi-line text is flattened with "#e#" as the line separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.App.CAD;
using GalriVia.CM.Data;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.CM.Data.BaseEntity.Structure;
using GalriVia.CM.Data.EngineOutPut;
using GalriVia.App.Common;
using GalriVia.App.AppData.Structure;
using GalriVia.MD.Control.OutData.Structure;
using GalriVia.MD.Control.ComSemantic.Structure;
using Newtonsoft.Json;

namespace GalriVia.App.Service
{
	public class StructureBeamBookCheck
	{
		/// <summary>
		/// Each key is the beam whose cross texts fill peijin ("BeamChart" in the debug log), and
		/// its value is the beam whose texts fill value ("BookChart"); each pair yields one
		/// UnitItem in the payload.
		/// </summary>
		public Dictionary<XZComBeamContinuous, XZComBeamContinuous> beamChartToBookChartContinuousBeamDic;

		public List<XZSEWall> wallList = new List<XZSEWall>();

		public List<XZSEPillar> pillarList = new List<XZSEPillar>();

		public List<XZSEBeam> beamList = new List<XZSEBeam>();

		/// <summary>
		/// Added to the averaged beam-cross coordinates when a book cross's handle is listed in
		/// emptyCrossHandleList, so that fallback position is shifted by this offset.
		/// </summary>
		private XZPoint realOffsetPoint;

		/// <summary>
		/// Handles of book crosses whose own top box is not used as their position; for these, a
		/// position is derived from the paired beam cross instead.
		/// </summary>
		private List<string> emptyCrossHandleList = new List<string>();

		/// <summary>
		/// Empty until Start runs BuildPostData, which replaces it with the serialized
		/// XZBeamBookAppData.
		/// </summary>
		public string postData = "";
		/// <summary>没排进去的文字</summary>
		public List<GalriVia.Common.PublicEntity.XZText> unUsedTextList = new List<GalriVia.Common.PublicEntity.XZText>();

		/// <summary>
		/// The "as" cast yields null for any other XZEngineData type, and the next line then throws
		/// a NullReferenceException. The lists are copied with AddRange, but the dictionary
		/// reference is shared with the model data.
		/// </summary>
		public StructureBeamBookCheck(XZEngineData engineOutPutData)
		{
			XZBeamBookModelData modelData = engineOutPutData as XZBeamBookModelData;
			this.beamChartToBookChartContinuousBeamDic = modelData.BeamChartToBookChartContinuousBeamDic;
			this.wallList.AddRange(modelData.WallList);
			this.pillarList.AddRange(modelData.PillarList);
			this.beamList.AddRange(modelData.BeamList);
			this.emptyCrossHandleList.AddRange(modelData.EmptyCrossHandleList);
			this.realOffsetPoint = new XZPoint(modelData.realOffsetPoint.x, modelData.realOffsetPoint.y);
		}

		/// <summary>
		/// The payload is built before the progress bar is set to meter + step, so the bar only
		/// moves once serialization has finished.
		/// </summary>
		public void Start(int meter, int step, string tip = "审查中，请稍后")
		{
			this.BuildPostData();
			CommonVar.SetProgessBar(tip, meter + step);
		}

		private void BuildPostData()
		{
			XZBeamBookAppData appData = new XZBeamBookAppData();
			appData.unit = new List<UnitItem>();
			// Units are appended in dictionary enumeration order, so the order of appData.unit
			// follows that enumeration.
			foreach (KeyValuePair<XZComBeamContinuous, XZComBeamContinuous> pair in this.beamChartToBookChartContinuousBeamDic)
			{
				XZComBeamContinuous key = pair.Key;
				XZComBeamContinuous value = pair.Value;
				// Per-pair logging turns on only when both debug flags are set and some beam of
				// the key beam contains the configured check point, tested with 10f as the last
				// argument.
				bool openLocalDebug = false;
				if (Commons.DebugStatus && Commons.functionBuildContinuousBeamsPairOpenDebug)
				{
					XZSEBeam checkBeam = key.BeamList.Find((XZSEBeam beam) => OCXDATA.isPointInPolyLine(Commons.functionBuildContinuousBeamsPairCheckPoint.x, Commons.functionBuildContinuousBeamsPairCheckPoint.y, ((IXZObject)beam).Points, 10f));
					if (checkBeam != null)
					{
						DebugLogHelper.Info("*************** BeamChart beamContinuous found BookChart beamContinuous and BeamChart first cross handle = " + ((IXZObject)key.CrossList.First<XZComBeamCross>()).handle);
						openLocalDebug = true;
					}
				}
				UnitItem unitItem = new UnitItem();
				// Arguments are swapped relative to the pair: the value goes in as the book beam
				// and the key as the beam whose texts fill peijin.
				unitItem = this.GetContinuousBeamPairMarkData(value, key, openLocalDebug);
				appData.unit.Add(unitItem);
			}
			this.postData = JsonConvert.SerializeObject(appData);
		}

		/// <summary>
		/// Crosses are paired by index. Cross i of continuousBeam is matched with cross i of
		/// bookContinuousBeam, and a freshly constructed XZComBeamCross stands in when the book
		/// beam has fewer crosses. Each pair becomes one SubmitBeamDataItem: peijin holds the beam
		/// cross's normalized texts and top/bottom boxes, and value holds the book cross's texts
		/// and one position.
		/// </summary>
		private UnitItem GetContinuousBeamPairMarkData(XZComBeamContinuous bookContinuousBeam, XZComBeamContinuous continuousBeam, bool openLocalDebug = false)
		{
			UnitItem unitItem = new UnitItem();
			unitItem.data = new List<SubmitBeamDataItem>();
			unitItem.group = "";
			string groupText = "";
			// The loop count comes from continuousBeam alone, so any book crosses past that count
			// are ignored.
			for (int i = 0; i < continuousBeam.CrossList.Count; i++)
			{
				XZComBeamCross beamCross = continuousBeam.CrossList[i];
				XZComBeamCross bookCross = new XZComBeamCross();
				// Example: a beam with 3 crosses and a book beam with 2 gives i = 2 the blank
				// cross.
				if (i <= bookContinuousBeam.CrossList.Count - 1)
				{
					bookCross = bookContinuousBeam.CrossList[i];
				}
				SubmitBeamDataItem submitBeamDataItem = new SubmitBeamDataItem();
				AppData.Structure.Value value = new AppData.Structure.Value();
				value.bottom = new List<string>();
				value.p = new List<string>();
				value.vtl = new List<string>();
				value.vtm = new List<string>();
				value.vtr = new List<string>();
				// unitItem.group is overwritten by every cross that has top group texts, so the
				// last such cross decides it. Texts are joined with "#e#" and no trailing
				// separator, so "A" and "B" give "A#e#B".
				if (beamCross.top_group_texts.Count != 0)
				{
					groupText = "";
					for (int j = 0; j < beamCross.top_group_texts.Count; j++)
					{
						if (j < beamCross.top_group_texts.Count - 1)
						{
							groupText = groupText + beamCross.top_group_texts[j].TextString + "#e#";
						}
						else
						{
							groupText += beamCross.top_group_texts[j].TextString;
						}
					}
					unitItem.group = groupText.Trim();
				}
				string topLeft = "";
				string topCenter = "";
				string topRight = "";
				string topGroup = "";
				string bottomLeft = "";
				string bottomCenter = "";
				string bottomRight = "";
				string bottomGroup = "";
				string bottomPosition = "";
				string bookTopText = "";
				foreach (XZELText elText in beamCross.top_left_texts)
				{
					// Each text goes through replaceGJ. CRLF, "\P" and "\p" become "#e#", and
					// %%130 to %%133 become #1# to #4#. A trailing "#e#" is appended to every
					// text, and the trim below removes it.
					topLeft = topLeft + OCXDATA.replaceGJ(elText.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
				foreach (XZELText elText in beamCross.top_center_texts)
				{
					topCenter = topCenter + OCXDATA.replaceGJ(elText.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
				foreach (XZELText elText in beamCross.top_right_texts)
				{
					topRight = topRight + OCXDATA.replaceGJ(elText.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
				foreach (XZELText elText in beamCross.top_group_texts)
				{
					topGroup = topGroup + OCXDATA.replaceGJ(elText.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
				foreach (XZELText elText in beamCross.bottom_left_texts)
				{
					bottomLeft = bottomLeft + OCXDATA.replaceGJ(elText.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
				foreach (XZELText elText in beamCross.bottom_center_texts)
				{
					bottomCenter = bottomCenter + OCXDATA.replaceGJ(elText.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
				foreach (XZELText elText in beamCross.bottom_right_texts)
				{
					bottomRight = bottomRight + OCXDATA.replaceGJ(elText.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
				foreach (XZELText elText in beamCross.bottom_group_texts)
				{
					bottomGroup = bottomGroup + OCXDATA.replaceGJ(elText.TextString).Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#").Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
				}
				// Dropping the last 3 characters removes the final "#e#" separator, so "A#e#B#e#"
				// becomes "A#e#B". The length guard leaves the string empty when the position has
				// no texts.
				if (topLeft.Length > 0)
				{
					topLeft = topLeft.Substring(0, topLeft.Length - 3);
				}
				if (topCenter.Length > 0)
				{
					topCenter = topCenter.Substring(0, topCenter.Length - 3);
				}
				if (topRight.Length > 0)
				{
					topRight = topRight.Substring(0, topRight.Length - 3);
				}
				if (topGroup.Length > 0)
				{
					topGroup = topGroup.Substring(0, topGroup.Length - 3);
				}
				if (bottomLeft.Length > 0)
				{
					bottomLeft = bottomLeft.Substring(0, bottomLeft.Length - 3);
				}
				if (bottomCenter.Length > 0)
				{
					bottomCenter = bottomCenter.Substring(0, bottomCenter.Length - 3);
				}
				if (bottomRight.Length > 0)
				{
					bottomRight = bottomRight.Substring(0, bottomRight.Length - 3);
				}
				if (bottomGroup.Length > 0)
				{
					bottomGroup = bottomGroup.Substring(0, bottomGroup.Length - 3);
				}
				// The casts truncate the coordinates to whole numbers. The format is
				// "minX,minY|maxX,maxY", and peijin.p receives the top box first and the bottom
				// box second.
				string topPosition = ((long)beamCross.TopMinPoint.x).ToString() + "," + ((long)beamCross.TopMinPoint.y).ToString() + "|" + ((long)beamCross.TopMaxPoint.x).ToString() + "," + ((long)beamCross.TopMaxPoint.y).ToString();
				bottomPosition = ((long)beamCross.BottomMinPoint.x).ToString() + "," + ((long)beamCross.BottomMinPoint.y).ToString() + "|" + ((long)beamCross.BottomMaxPoint.x).ToString() + "," + ((long)beamCross.BottomMaxPoint.y).ToString();
				AppData.Structure.Peijin peijin = new AppData.Structure.Peijin();
				peijin.p = new List<string>();
				peijin.tl = topLeft;
				peijin.tm = topCenter;
				peijin.tr = topRight;
				peijin.p.Add(topPosition);
				peijin.bl = bottomLeft;
				peijin.bm = bottomCenter;
				peijin.br = bottomRight;
				peijin.p.Add(bottomPosition);
				submitBeamDataItem.peijin = peijin;
				// These locals are reused as buffers for the book cross. topLeft, topCenter and
				// topRight are not cleared here; each is reset inside its own branch before it is
				// rebuilt.
				bookTopText = "";
				topGroup = "";
				bottomLeft = "";
				bottomCenter = "";
				bottomRight = "";
				bottomGroup = "";
				// Counts how many of the three top positions on the book cross carry any text. The
				// count decides whether those texts are merged or kept separate.
				int topCount = 0;
				if (bookCross.top_left_texts.Count >= 1)
				{
					topCount++;
				}
				if (bookCross.top_center_texts.Count >= 1)
				{
					topCount++;
				}
				if (bookCross.top_right_texts.Count >= 1)
				{
					topCount++;
				}
				// With exactly one non-empty top position, its texts go into vtm whatever side
				// they came from. For example, if only top_right_texts has text, the result lands
				// in vtm, not vtr. With zero, no top entry is added; with two or three, each
				// non-empty side fills its own list.
				if (topCount == 1)
				{
					List<XZELText> topTexts = new List<XZELText>();
					topTexts.AddRange(bookCross.top_left_texts);
					topTexts.AddRange(bookCross.top_center_texts);
					topTexts.AddRange(bookCross.top_right_texts);
					for (int k = 0; k < topTexts.Count; k++)
					{
						// Book-side texts only have their line breaks mapped to "#e#". They do not
						// go through replaceGJ or the %%13x mapping, unlike the beam side.
						string markText = topTexts[k].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
						if (k != topTexts.Count - 1)
						{
							bookTopText = bookTopText + markText + "#e#";
						}
						else
						{
							bookTopText += markText;
							// A joined string ending in "#e#}" loses those 4 characters, brace
							// included. For example, "A\P}" becomes "A#e#}" and then "A".
							if (bookTopText.EndsWith("#e#}", StringComparison.Ordinal))
							{
								bookTopText = bookTopText.Remove(bookTopText.Length - 4);
							}
						}
					}
					value.vtm.Add(bookTopText);
				}
				else
				{
					if (bookCross.top_left_texts.Count >= 1)
					{
						topLeft = "";
						for (int k = 0; k < bookCross.top_left_texts.Count; k++)
						{
							string markText = bookCross.top_left_texts[k].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
							if (k != bookCross.top_left_texts.Count - 1)
							{
								topLeft = topLeft + markText + "#e#";
							}
							else
							{
								topLeft += markText;
								if (topLeft.EndsWith("#e#}", StringComparison.Ordinal))
								{
									topLeft = topLeft.Remove(topLeft.Length - 4);
								}
							}
						}
						value.vtl.Add(topLeft);
					}
					if (bookCross.top_center_texts.Count >= 1)
					{
						topCenter = "";
						for (int m = 0; m < bookCross.top_center_texts.Count; m++)
						{
							string markText = bookCross.top_center_texts[m].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
							if (m != bookCross.top_center_texts.Count - 1)
							{
								topCenter = topCenter + markText + "#e#";
							}
							else
							{
								topCenter += markText;
								if (topCenter.EndsWith("#e#}", StringComparison.Ordinal))
								{
									topCenter = topCenter.Remove(topCenter.Length - 4);
								}
							}
						}
						value.vtm.Add(topCenter);
					}
					if (bookCross.top_right_texts.Count >= 1)
					{
						topRight = "";
						for (int n = 0; n < bookCross.top_right_texts.Count; n++)
						{
							string markText = bookCross.top_right_texts[n].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
							if (n != bookCross.top_right_texts.Count - 1)
							{
								topRight = topRight + markText + "#e#";
							}
							else
							{
								topRight += markText;
								if (topRight.EndsWith("#e#}", StringComparison.Ordinal))
								{
									topRight = topRight.Remove(topRight.Length - 4);
								}
							}
						}
						value.vtr.Add(topRight);
					}
				}
				// Each non-empty bottom position adds its own entry to value.bottom, in left,
				// center, right order. bottomGroup is only a scratch buffer here and is reset
				// before each side is built.
				if (bookCross.bottom_left_texts.Count >= 1)
				{
					bottomGroup = "";
					for (int k = 0; k < bookCross.bottom_left_texts.Count; k++)
					{
						string markText = bookCross.bottom_left_texts[k].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
						if (k != bookCross.bottom_left_texts.Count - 1)
						{
							bottomGroup = bottomGroup + markText + "#e#";
						}
						else
						{
							bottomGroup += markText;
							if (bottomGroup.EndsWith("#e#}", StringComparison.Ordinal))
							{
								bottomGroup = bottomGroup.Remove(bottomGroup.Length - 4);
							}
						}
					}
					value.bottom.Add(bottomGroup);
				}
				if (bookCross.bottom_center_texts.Count >= 1)
				{
					bottomGroup = "";
					for (int k = 0; k < bookCross.bottom_center_texts.Count; k++)
					{
						string markText = bookCross.bottom_center_texts[k].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
						if (k != bookCross.bottom_center_texts.Count - 1)
						{
							bottomGroup = bottomGroup + markText + "#e#";
						}
						else
						{
							bottomGroup += markText;
							if (bottomGroup.EndsWith("#e#}", StringComparison.Ordinal))
							{
								bottomGroup = bottomGroup.Remove(bottomGroup.Length - 4);
							}
						}
					}
					value.bottom.Add(bottomGroup);
				}
				if (bookCross.bottom_right_texts.Count >= 1)
				{
					bottomGroup = "";
					for (int k = 0; k < bookCross.bottom_right_texts.Count; k++)
					{
						string markText = bookCross.bottom_right_texts[k].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");
						if (k != bookCross.bottom_right_texts.Count - 1)
						{
							bottomGroup = bottomGroup + markText + "#e#";
						}
						else
						{
							bottomGroup += markText;
							if (bottomGroup.EndsWith("#e#}", StringComparison.Ordinal))
							{
								bottomGroup = bottomGroup.Remove(bottomGroup.Length - 4);
							}
						}
					}
					value.bottom.Add(bottomGroup);
				}
				string bookPosition = "";
				// Book crosses not listed as empty use their own top box as the position. Listed
				// ones instead use the midpoint of the beam cross's top and bottom boxes, plus
				// realOffsetPoint.
				if (!this.emptyCrossHandleList.Contains(((IXZObject)bookCross).handle))
				{
					bookPosition = ((long)bookCross.TopMinPoint.x).ToString() + "," + ((long)bookCross.TopMinPoint.y).ToString() + "|" + ((long)bookCross.TopMaxPoint.x).ToString() + "," + ((long)bookCross.TopMaxPoint.y).ToString();
					value.p.Add(bookPosition);
				}
				else
				{
					// The long division truncates. Example: top min x 100, bottom min x 301 and
					// offset x 50 give (100+301)/2 + 50 = 250.
					bookPosition = string.Format("{0},{1}|{2},{3}", new object[]
					{
						((long)beamCross.TopMinPoint.x + (long)beamCross.BottomMinPoint.x) / 2L + (long)this.realOffsetPoint.x,
						((long)beamCross.TopMinPoint.y + (long)beamCross.BottomMinPoint.y) / 2L + (long)this.realOffsetPoint.y,
						((long)beamCross.TopMaxPoint.x + (long)beamCross.BottomMaxPoint.x) / 2L + (long)this.realOffsetPoint.x,
						((long)beamCross.TopMaxPoint.y + (long)beamCross.BottomMaxPoint.y) / 2L + (long)this.realOffsetPoint.y
					});
					value.p.Add(bookPosition);
				}
				submitBeamDataItem.value = value;
				unitItem.data.Add(submitBeamDataItem);
			}
			// Dumps every item's peijin and value fields to the debug log, only for the pair
			// BuildPostData flagged through the check point.
			if (openLocalDebug)
			{
				DebugLogHelper.Info("@@@@@@@@@@ continuousrowEnt.group = " + unitItem.group);
				foreach (SubmitBeamDataItem dataItem in unitItem.data)
				{
					DebugLogHelper.Info("BeamChart cross info as follows: ");
					DebugLogHelper.Info("top left mark = " + dataItem.peijin.tl);
					DebugLogHelper.Info("top middle mark = " + dataItem.peijin.tm);
					DebugLogHelper.Info("top right mark = " + dataItem.peijin.tr);
					DebugLogHelper.Info("bottom left mark = " + dataItem.peijin.bl);
					DebugLogHelper.Info("bottom middle mark = " + dataItem.peijin.bm);
					DebugLogHelper.Info("bottom right mark = " + dataItem.peijin.br);
					foreach (string position in dataItem.peijin.p)
					{
						DebugLogHelper.Info("position = " + position);
					}
					DebugLogHelper.Info("BookChart cross info as follows: ");
					foreach (string mark in dataItem.value.vtl)
					{
						DebugLogHelper.Info("top left mark = " + mark);
					}
					foreach (string mark in dataItem.value.vtm)
					{
						DebugLogHelper.Info("top middle mark = " + mark);
					}
					foreach (string mark in dataItem.value.vtr)
					{
						DebugLogHelper.Info("top right mark = " + mark);
					}
					foreach (string mark in dataItem.value.bottom)
					{
						DebugLogHelper.Info("bottom mark = " + mark);
					}
					foreach (string position in dataItem.value.p)
					{
						DebugLogHelper.Info("position = " + position);
					}
				}
			}
			return unitItem;
		}
	}
}
