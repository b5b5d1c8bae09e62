/*
 * Builds the data sent for one continuous beam by pairing each span of the beam from the component
 * arrangement with the span at the same index of the beam read from the drawing. Each layout span
 * yields one SubmitBeamDataItem. Its peijin part holds the layout's annotation texts at six top
 * and bottom positions, joined with '#e#', plus two 'x,y|x,y' boxes. Its value part holds the
 * drawing span's texts in vtl, vtm, vtr and bottom, plus one position box. The shared field
 * emptyCrossHandleList decides whether that box comes from the drawing span or is derived from the
 * layout span shifted by Fabric.realOffsetPoint. When asked, the whole result is written to the
 * application log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.AppEntity;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Service
{
    /// <summary>
    /// 构件排布与图纸关系推导
    /// </summary>
    public partial class StructurePuteBookRelation
    {
        //我和上面主体函数约定好的JSON属性
        #region BuildPostData 推导梁构件的json结构
        /// <summary>
        /// 推导梁构件的json结构
        /// </summary>
        /// <returns></returns>
        private UnitItem BuildPostData(XZ_ContinuousBeam bookContinuousBeam, XZ_ContinuousBeam continuousBeam, bool openLocalDebug = false)
        {
            //最终传递的跨数据项集合合并的内容
            UnitItem result = new UnitItem();
            // result.group is only assigned inside the loop, so it keeps its default when no
            // layout span has top group texts.
            result.data = new List<SubmitBeamDataItem>();
            // group lives outside the loop and is reset only for spans that have group texts, so
            // result.group ends up holding the joined group text of the last such span.
            string group = "";

            // The loop runs over the layout beam's spans, so result.data gets exactly one item per
            // layout span, and drawing spans past that count are never read.
            for (int i = 0; i < continuousBeam.CrossList.Count; i++)
            {
                XZ_BeamCross unitCrossItem = new XZ_BeamCross();
                unitCrossItem = continuousBeam.CrossList[i];
                XZ_BeamCross bookCrossItem = new XZ_BeamCross();
                // When the drawing beam has fewer spans than the layout beam, this span keeps the
                // newly constructed XZ_BeamCross, and every drawing-side value below comes from
                // that object's defaults.
                if (i <= bookContinuousBeam.CrossList.Count - 1)
                {
                    //正常情况是取异形构件对应相同索引的图纸数据
                    bookCrossItem = bookContinuousBeam.CrossList[i];
                }

                SubmitBeamDataItem submitBeamDataItem = new SubmitBeamDataItem();

                Value value = new Value();
                value.bottom = new List<string>();
                value.p = new List<string>();
                value.vtl = new List<string>();
                value.vtm = new List<string>();
                value.vtr = new List<string>();

                //这个判定条件是用于检测异形构件的顶部跨标注可能是错的的情况（1.标注在下部跨；2.标注在连梁）
                if (unitCrossItem.top_group_texts.Count != 0)
                {
                    group = "";
                    // Texts are joined with '#e#' between them and none after the last, e.g. two
                    // texts 'A' and 'B' give 'A#e#B'.
                    for (int k = 0; k < unitCrossItem.top_group_texts.Count; k++)
                    {
                        if (k < unitCrossItem.top_group_texts.Count - 1)
                        {
                            group += unitCrossItem.top_group_texts[k].TextString + "#e#";
                        }
                        else
                        {
                            group += unitCrossItem.top_group_texts[k].TextString;
                        }
                    }
                    // Trim applies to the joined string as a whole, so whitespace inside or
                    // between pieces is kept.
                    result.group = group.Trim();
                }

                string pesjinTl = "";
                string pesjinTm = "";
                string pesjinTr = "";
                string pesjinBl = "";
                string pesjinBm = "";
                string pesjinBr = "";
                string pesjinGroup = "";
                string pesjinBottomGroup = "";
                string positionOne = "";
                string positionTwo = "";

                // Each layout text goes through ConSet.ReplaceGJ, then the %%130 to %%133 tokens
                // become #1# to #4#, and a '#e#' separator follows every text; the surplus
                // trailing separator is cut off further down.
                foreach (XZText item in unitCrossItem.top_left_texts)
                {
                    pesjinTl += ConSet.ReplaceGJ(item.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                }
                foreach (XZText item in unitCrossItem.top_center_texts)
                {
                    pesjinTm += ConSet.ReplaceGJ(item.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                }
                foreach (XZText item in unitCrossItem.top_right_texts)
                {
                    pesjinTr += ConSet.ReplaceGJ(item.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                }
                foreach (XZText item in unitCrossItem.top_group_texts)
                {
                    pesjinGroup += ConSet.ReplaceGJ(item.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                }
                foreach (XZText item in unitCrossItem.bottom_left_texts)
                {
                    pesjinBl += ConSet.ReplaceGJ(item.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                }
                foreach (XZText item in unitCrossItem.bottom_center_texts)
                {
                    pesjinBm += ConSet.ReplaceGJ(item.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                }
                foreach (XZText item in unitCrossItem.bottom_right_texts)
                {
                    pesjinBr += ConSet.ReplaceGJ(item.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                }
                foreach (XZText item in unitCrossItem.bottom_group_texts)
                {
                    pesjinBottomGroup += ConSet.ReplaceGJ(item.TextString).Replace("%%130", "#1#").Replace("%%131", "#2#").Replace("%%132", "#3#").Replace("%%133", "#4#") + "#e#";
                }
                // Removing exactly one trailing '#e#' leaves n texts with n-1 separators. The
                // length check skips empty positions, which also keeps Substring from getting a
                // negative length.
                if (pesjinTl.Length > 0)
                {
                    pesjinTl = pesjinTl.Substring(0, pesjinTl.Length - "#e#".Length);
                }
                if (pesjinTm.Length > 0)
                {
                    pesjinTm = pesjinTm.Substring(0, pesjinTm.Length - "#e#".Length);
                }
                if (pesjinTr.Length > 0)
                {
                    pesjinTr = pesjinTr.Substring(0, pesjinTr.Length - "#e#".Length);
                }
                if (pesjinGroup.Length > 0)
                {
                    pesjinGroup = pesjinGroup.Substring(0, pesjinGroup.Length - "#e#".Length);
                }
                if (pesjinBl.Length > 0)
                {
                    pesjinBl = pesjinBl.Substring(0, pesjinBl.Length - "#e#".Length);
                }
                if (pesjinBm.Length > 0)
                {
                    pesjinBm = pesjinBm.Substring(0, pesjinBm.Length - "#e#".Length);
                }
                if (pesjinBr.Length > 0)
                {
                    pesjinBr = pesjinBr.Substring(0, pesjinBr.Length - "#e#".Length);
                }
                if (pesjinBottomGroup.Length > 0)
                {
                    pesjinBottomGroup = pesjinBottomGroup.Substring(0, pesjinBottomGroup.Length - "#e#".Length);
                }

                // Each coordinate is cast to long, which drops the fraction toward zero. For
                // example, TopMinPoint (12.7, -3.9) and TopMaxPoint (800.2, 450.0) give
                // '12,-3|800,450'.
                positionOne = (long)unitCrossItem.TopMinPoint.x + "," + (long)unitCrossItem.TopMinPoint.y + "|" + (long)unitCrossItem.TopMaxPoint.x + "," + (long)unitCrossItem.TopMaxPoint.y;
                positionTwo = (long)unitCrossItem.BottomMinPoint.x + "," + (long)unitCrossItem.BottomMinPoint.y + "|" + (long)unitCrossItem.BottomMaxPoint.x + "," + (long)unitCrossItem.BottomMaxPoint.y;


                // peijin.p always ends up with two boxes in a fixed order: the top box first, then
                // the bottom box.
                Peijin valuePeijin = new Peijin();
                valuePeijin.p = new List<string>();
                valuePeijin.tl = pesjinTl;
                valuePeijin.tm = pesjinTm;
                valuePeijin.tr = pesjinTr;
                valuePeijin.p.Add(positionOne);
                valuePeijin.bl = pesjinBl;
                valuePeijin.bm = pesjinBm;
                valuePeijin.br = pesjinBr;
                valuePeijin.p.Add(positionTwo);
                submitBeamDataItem.peijin = valuePeijin;

                string valueVtop = "";
                string valueVtl = "";
                string valueVtm = "";
                string valueVtr = "";
                string valueVBottom = "";
                string valuePTop = "";

                // Counts how many of the drawing span's three top positions hold at least one
                // text; a count of exactly one selects the merging branch below.
                int valuePTopNumber = 0;
                if (bookCrossItem.top_left_texts.Count >= 1)
                {
                    valuePTopNumber++;
                }
                if (bookCrossItem.top_center_texts.Count >= 1)
                {
                    valuePTopNumber++;
                }
                if (bookCrossItem.top_right_texts.Count >= 1)
                {
                    valuePTopNumber++;
                }
                // When only one top position is occupied, its texts are reported under vtm whether
                // they sat left, centre or right. Otherwise each occupied position fills its own
                // list, and with none occupied all three top lists stay empty.
                if (valuePTopNumber == 1)
                {
                    //合并梁集注
                    List<XZText> valuePNumberTop = new List<XZText>();
                    // Only one of these three lists is non-empty here, so the left, centre, right
                    // order does not mix texts from different positions.
                    valuePNumberTop.AddRange(bookCrossItem.top_left_texts);
                    valuePNumberTop.AddRange(bookCrossItem.top_center_texts);
                    valuePNumberTop.AddRange(bookCrossItem.top_right_texts);

                    // Drawing texts are not passed through ConSet.ReplaceGJ; only '\r\n' and the
                    // '\P' and '\p' codes are turned into '#e#', and the texts are then joined
                    // with '#e#'.
                    for (int j1 = 0; j1 < valuePNumberTop.Count; j1++)
                    {
                        //都放到中间
                        string singleTop = valuePNumberTop[j1].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");

                        if (j1 != valuePNumberTop.Count - 1)
                        {
                            valueVtop += singleTop + "#e#";
                        }
                        else
                        {
                            valueVtop += singleTop;
                            // Only the full joined string is checked: a trailing '#e#}' is removed
                            // as four characters. For example, a last text '{X\P}' becomes
                            // '{X#e#}', which is cut to '{X'.
                            if (valueVtop.EndsWith("#e#}"))
                                valueVtop = valueVtop.Remove(valueVtop.Length - 4);
                        }
                    }
                    value.vtm.Add(valueVtop);
                }
                else
                {
                    // Reached when zero, two or three top positions are occupied; each occupied
                    // one is handled separately in left, centre, right order.
                    if (bookCrossItem.top_left_texts.Count >= 1)
                    {
                        valueVtl = "";
                        for (int j1 = 0; j1 < bookCrossItem.top_left_texts.Count; j1++)
                        {
                            //梁上层筋(左)
                            string singleTop = bookCrossItem.top_left_texts[j1].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");

                            if (j1 != bookCrossItem.top_left_texts.Count - 1)
                            {
                                valueVtl += singleTop + "#e#";
                            }
                            else
                            {
                                valueVtl += singleTop;
                                if (valueVtl.EndsWith("#e#}"))
                                    valueVtl = valueVtl.Remove(valueVtl.Length - 4);
                            }
                        }
                        // Each top list gets at most one joined string per span.
                        value.vtl.Add(valueVtl);
                    }
                    if (bookCrossItem.top_center_texts.Count >= 1)
                    {
                        valueVtm = "";
                        for (int j1 = 0; j1 < bookCrossItem.top_center_texts.Count; j1++)
                        {
                            //梁上层筋(中)
                            string singleTop = bookCrossItem.top_center_texts[j1].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");

                            if (j1 != bookCrossItem.top_center_texts.Count - 1)
                            {
                                valueVtm += singleTop + "#e#";
                            }
                            else
                            {
                                valueVtm += singleTop;
                                if (valueVtm.EndsWith("#e#}"))
                                    valueVtm = valueVtm.Remove(valueVtm.Length - 4);
                            }
                        }
                        value.vtm.Add(valueVtm);
                    }
                    if (bookCrossItem.top_right_texts.Count >= 1)
                    {
                        valueVtr = "";
                        for (int j1 = 0; j1 < bookCrossItem.top_right_texts.Count; j1++)
                        {
                            //梁上层筋(右)
                            string singleTop = bookCrossItem.top_right_texts[j1].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");

                            if (j1 != bookCrossItem.top_right_texts.Count - 1)
                            {
                                valueVtr += singleTop + "#e#";
                            }
                            else
                            {
                                valueVtr += singleTop;
                                if (valueVtr.EndsWith("#e#}"))
                                    valueVtr = valueVtr.Remove(valueVtr.Length - 4);
                            }
                        }
                        value.vtr.Add(valueVtr);
                    }
                }

                // Bottom positions are not merged by count. Each occupied position appends one
                // joined string to value.bottom in left, centre, right order, so bottom holds zero
                // to three entries and no longer records which position each came from.
                if (bookCrossItem.bottom_left_texts.Count >= 1)
                {
                    // valueVBottom is shared by the three bottom blocks, so it is cleared before
                    // each one so that earlier text does not carry over.
                    valueVBottom = "";
                    for (int j1 = 0; j1 < bookCrossItem.bottom_left_texts.Count; j1++)
                    {
                        //梁下层筋(左)
                        string singleBottom = bookCrossItem.bottom_left_texts[j1].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");

                        if (j1 != bookCrossItem.bottom_left_texts.Count - 1)
                        {
                            valueVBottom += singleBottom + "#e#";
                        }
                        else
                        {
                            valueVBottom += singleBottom;
                            if (valueVBottom.EndsWith("#e#}"))
                                valueVBottom = valueVBottom.Remove(valueVBottom.Length - 4);
                        }
                    }
                    value.bottom.Add(valueVBottom);
                }

                if (bookCrossItem.bottom_center_texts.Count >= 1)
                {
                    valueVBottom = "";
                    for (int j1 = 0; j1 < bookCrossItem.bottom_center_texts.Count; j1++)
                    {
                        //梁下层筋(中)
                        string singleBottom = bookCrossItem.bottom_center_texts[j1].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");

                        if (j1 != bookCrossItem.bottom_center_texts.Count - 1)
                        {
                            valueVBottom += singleBottom + "#e#";
                        }
                        else
                        {
                            valueVBottom += singleBottom;
                            if (valueVBottom.EndsWith("#e#}"))
                                valueVBottom = valueVBottom.Remove(valueVBottom.Length - 4);
                        }
                    }
                    value.bottom.Add(valueVBottom);
                }

                if (bookCrossItem.bottom_right_texts.Count >= 1)
                {
                    valueVBottom = "";
                    for (int j1 = 0; j1 < bookCrossItem.bottom_right_texts.Count; j1++)
                    {
                        //梁下层筋(右)
                        string singleBottom = bookCrossItem.bottom_right_texts[j1].TextString.Replace("\r\n", "#e#").Replace("\\P", "#e#").Replace("\\p", "#e#");

                        if (j1 != bookCrossItem.bottom_right_texts.Count - 1)
                        {
                            valueVBottom += singleBottom + "#e#";
                        }
                        else
                        {
                            valueVBottom += singleBottom;
                            if (valueVBottom.EndsWith("#e#}"))
                                valueVBottom = valueVBottom.Remove(valueVBottom.Length - 4);
                        }
                    }
                    value.bottom.Add(valueVBottom);
                }
                string valuePoint = "";

                //map.bookEmptyCrossHandleList中有当前的句柄，需要构建一个伪位置给后台
                if (!emptyCrossHandleList.Contains(bookCrossItem.handle))
                {
                    // The format matches the layout boxes above, with every coordinate truncated
                    // to long.
                    valuePTop = (long)bookCrossItem.TopMinPoint.x + "," + (long)bookCrossItem.TopMinPoint.y + "|" + (long)bookCrossItem.TopMaxPoint.x + "," + (long)bookCrossItem.TopMaxPoint.y;

                    value.p.Add(valuePTop);
                }
                else
                {
                    //这种根本就没有图纸标注，这里赋值一个伪位置:构件排布任意跨位置的中点偏移图纸的量
                    valuePoint = string.Format("{0},{1}|{2},{3}", ((long)unitCrossItem.TopMinPoint.x + (long)unitCrossItem.BottomMinPoint.x) / 2 + (long)Fabric.realOffsetPoint.x, ((long)unitCrossItem.TopMinPoint.y + (long)unitCrossItem.BottomMinPoint.y) / 2 + (long)Fabric.realOffsetPoint.y,
                                                                       ((long)unitCrossItem.TopMaxPoint.x + (long)unitCrossItem.BottomMaxPoint.x) / 2 + (long)Fabric.realOffsetPoint.x, ((long)unitCrossItem.TopMaxPoint.y + (long)unitCrossItem.BottomMaxPoint.y) / 2 + (long)Fabric.realOffsetPoint.y);

                    // The derived box averages the layout span's top and bottom corners and then
                    // adds Fabric.realOffsetPoint. Each term is cast to long before the integer
                    // division, so halves truncate. For example, TopMin (100,201), BottomMin
                    // (100,100) and offset (5000,0) give x = (100+100)/2+5000 = 5100 and y =
                    // (201+100)/2 = 150. Either branch adds exactly one entry to value.p.
                    value.p.Add(valuePoint);
                }

                submitBeamDataItem.value = value;
                // Items are added in span order, so result.data[i] corresponds to the layout
                // beam's span i.
                result.data.Add(submitBeamDataItem);
            }

            // The logging only reads result and does not change what is returned.
            if (openLocalDebug)
            {
                ApplicationLogHelper.Info("@@@@@@@@@@ continuousrowEnt.group = " + result.group);

                foreach (SubmitBeamDataItem item in result.data)
                {
                    ApplicationLogHelper.Info("BeamChart cross info as follows: ");
                    ApplicationLogHelper.Info("top left mark = " + item.peijin.tl);
                    ApplicationLogHelper.Info("top middle mark = " + item.peijin.tm);
                    ApplicationLogHelper.Info("top right mark = " + item.peijin.tr);

                    ApplicationLogHelper.Info("bottom left mark = " + item.peijin.bl);
                    ApplicationLogHelper.Info("bottom middle mark = " + item.peijin.bm);
                    ApplicationLogHelper.Info("bottom right mark = " + item.peijin.br);

                    // For each item this prints the two layout boxes, top first, as stored in
                    // peijin.p.
                    foreach (string item2 in item.peijin.p)
                    {
                        ApplicationLogHelper.Info("position = " + item2);
                    }
                    ApplicationLogHelper.Info("BookChart cross info as follows: ");
                    foreach (string item2 in item.value.vtl)
                    {
                        ApplicationLogHelper.Info("top left mark = " + item2);
                    }
                    foreach (string item2 in item.value.vtm)
                    {
                        ApplicationLogHelper.Info("top middle mark = " + item2);
                    }
                    foreach (string item2 in item.value.vtr)
                    {
                        ApplicationLogHelper.Info("top right mark = " + item2);
                    }
                    // Bottom entries are logged without a left, centre or right label, because
                    // value.bottom does not keep that distinction.
                    foreach (string item2 in item.value.bottom)
                    {
                        ApplicationLogHelper.Info("bottom mark = " + item2);
                    }
                    foreach (string item2 in item.value.p)
                    {
                        ApplicationLogHelper.Info("position = " + item2);
                    }
                }
            }

            // The returned item holds the group of the last span that had group texts, and one
            // data item per layout span.
            return result;
        }
        #endregion
    }
}
