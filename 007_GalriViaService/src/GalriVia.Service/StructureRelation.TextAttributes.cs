using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GalriVia.Common.PublicEntity;
using GalriVia.EngineModel;
using GalriVia.Common;
using GalriVia.Common.AppEntity.Structure;
namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        #if false // declared, initialized, in StructureRelation.cs
        public List<XZAppTextGroup> allTextGroupList;
        #endif
        #if false // declared, initialized, in StructureRelation.cs
        public List<XZAppTextGroup> hasSearchedTextGroupList;
        #endif
        #if false // declared, initialized, in StructureRelation.cs
        public List<XZText> unUsedTextList;
        #endif
        private void SetUsedTextGroupList()
        {
            List<XZAppTextGroup> unSearchedTextGroupList = new List<XZAppTextGroup>();
            for (int i = 0; i < allTextGroupList.Count; i++)
            {
                XZAppTextGroup tg = hasSearchedTextGroupList.Find(delegate(XZAppTextGroup a)
                {
                    return a.SemanticsObj.handle == allTextGroupList[i].SemanticsObj.handle;
                });
                if (tg == null)
                {
                    unSearchedTextGroupList.Add(allTextGroupList[i]);
                }
            }
            foreach (XZAppTextGroup item in unSearchedTextGroupList)
            {
                SetUnusedText(item);
            }
        }

        private void SetUnusedText(XZAppTextGroup item)
        {
            List<XZText> cndtList = new List<XZText>();
            foreach (XZText cText in item.TextList)
            {
                if (Regex.IsMatch(cText.TextString, @"([1-9]\d*|0)[xX*]([0-9]\d*|0)")
                || Regex.IsMatch(cText.TextString, @"([0-9]\d*)@([0-9]\d*)")
                || Regex.IsMatch(cText.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)")
                || Regex.IsMatch(cText.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)")
                || Regex.IsMatch(cText.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)")
                )
                {
                    cndtList.Add(cText);
                }
            }
            if (cndtList.Count > 0)
            {
                for (int i = 1; i < cndtList.Count; i++)
                {
                    cndtList[0].TextString += "," + cndtList[i].TextString;
                }
                if (Math.Abs(cndtList[0].MaxPoint.y - cndtList[0].MinPoint.y) > Math.Abs(cndtList[0].MaxPoint.x - cndtList[0].MinPoint.x))
                {
                    cndtList[0].MaxPoint.x = cndtList[cndtList.Count - 1].MaxPoint.x;
                    cndtList[0].MaxPoint.y = cndtList[cndtList.Count - 1].MaxPoint.y;
                }
                else
                {
                    cndtList[0].MaxPoint.x = cndtList[cndtList.Count - 1].MaxPoint.x;
                    cndtList[0].MaxPoint.y = cndtList[cndtList.Count - 1].MaxPoint.y;
                }
                if (cndtList[0].handle.Equals("40CC8"))
                {
                    cndtList.ToString();
                }
                unUsedTextList.Add(cndtList[0]);
            }
            
        }

        private string SetTextLMRAttNewXZ(XZLine line, XZText cText, out bool isOutside, bool needBreakLine = true)
        {
            if (cText.Location.Equals("G"))
            {
                isOutside = false;
                return "G";
            }
            if (cText.handle.Equals("6DC2"))
            {
                cText.ToString();
            }
            bool isRevert = GetIsReXiangNewXZ(line);
            XZPoint ptMidNew = new XZPoint();
            ptMidNew.x = cText.PtTextMid1.x * 2 - cText.MinPoint.x;
            ptMidNew.y = cText.PtTextMid1.y * 2 - cText.MinPoint.y;
            XZPoint ptMin = GetTextFootXZ1(line, cText.MinPoint);
            XZPoint ptMid = GetTextFootXZ1(line, cText.PtTextMid1);
            XZPoint ptMinNew = GetTextFootXZ1(line, ptMidNew);
            if (ConSet.IsPtInLineXZ(ptMin, line.StartPoint, line.EndPoint) || ConSet.IsPtInLineXZ(ptMid, line.StartPoint, line.EndPoint) || ConSet.IsPtInLineXZ(ptMinNew, line.StartPoint, line.EndPoint))
            {
                isOutside = false;
                XZPoint ptS = isRevert ? line.StartPoint : line.EndPoint;
                XZPoint ptE = isRevert ? line.EndPoint : line.StartPoint;
                double dMinS = Math.Min(ConSet.LineSpace(ptMin.x, ptMin.y, ptS.x, ptS.y), ConSet.LineSpace(ptMinNew.x, ptMinNew.y, ptS.x, ptS.y));
                double dMidS = ConSet.LineSpace(ptMid.x, ptMid.y, (line.StartPoint.x + line.EndPoint.x) / 2, (line.StartPoint.y + line.EndPoint.y) / 2);
                double dMinE = Math.Min(ConSet.LineSpace(ptMin.x, ptMin.y, ptE.x, ptE.y), ConSet.LineSpace(ptMinNew.x, ptMinNew.y, ptE.x, ptE.y));
                double dRedu = ConSet.LineSpace(ptMin.x, ptMin.y, ptMinNew.x, ptMinNew.y);

                if (dRedu < line.GetLength2() / 2)//文字较短
                {
                    dMidS -= dRedu / 5;
                    if (dMidS < dMinS && dMidS < dMinE)
                    {
                        cText.Location = "M";
                    }
                    else if (dMinS < dMinE)
                    {
                        if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            cText.Location = "L";
                        else
                            cText.Location = "L";
                    }
                    else if (dMinS > dMinE)
                    {
                        if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            cText.Location = "R";
                        else
                            cText.Location = "R";
                    }
                }
                else if (dRedu > line.GetLength2())//文字参差不齐
                {
                    if (!needBreakLine)
                    {
                        if (dMidS - dMinE < dRedu / 5 && dMinE < dMinS || dMinS < dMinE && dMidS - dMinS < dRedu / 5)//梁线短，文字长，要居中
                        {
                            cText.Location = "M";
                            return cText.Location;
                        }
                    }
                    if (dMidS < dMinS && dMidS < dMinE)
                    {
                        cText.Location = "M";
                    }
                    else if (dMinS < dMinE)
                    {
                        if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            cText.Location = "R";
                        else
                            cText.Location = "R";
                    }
                    else if (dMinS > dMinE)
                    {
                        if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            cText.Location = "L";
                        else
                            cText.Location = "L";
                    }
                }
                else//文字等长的
                {
                    if (!needBreakLine && Math.Abs(dRedu - line.GetLength2()) < dRedu / 3)
                    {
                        if (dMidS - dMinE < dRedu / 5 && dMinE < dMinS || dMinS < dMinE && dMidS - dMinS < dRedu / 5)//梁线短，文字长，要居中
                        {
                            cText.Location = "M";
                            return cText.Location;
                        }
                    }

                    if (dMidS <= 1000 & needBreakLine == true)
                    {//对于沙盘文件 中间的会比差点的上面
                        dMidS = (dMidS / 2) - 20;
                    }
                    if (dMinS < dMidS && dMinS < dMinE)
                    {
                        if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            cText.Location = "L";
                        else
                            cText.Location = "L";
                    }
                    else if (dMidS <= dMinS && dMidS <= dMinE)
                    {
                        cText.Location = "M";
                    }
                    else if (dMinE < dMinS && dMinE < dMidS)
                    {
                        if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            cText.Location = "R";
                        else
                            cText.Location = "R";
                    }
                    else if (dMidS == dMinS && dMidS == dMinE)
                    {
                        cText.Location = "M";
                    }
                }
            }
            else
            {
                XZLine textMidLine = new XZLine();
                textMidLine.StartPoint = cText.MinPoint;
                textMidLine.EndPoint = cText.MaxPoint;
                if (line.GetLength2() < cText.Width && ConSet.isLineInLineNotRepeatXZ(textMidLine, line))
                {
                    cText.Location = "M";
                }
                isOutside = true;
            }
            return cText.Location;
        }

        private XZPoint GetTextFootXZ1(XZLine mxDrawLine, XZPoint ptTxtMid)
        {
            double dx_f;
            double dy_f;
            ConSet.CalPfoot(ptTxtMid.x, ptTxtMid.y, mxDrawLine.StartPoint.x, mxDrawLine.StartPoint.y, mxDrawLine.EndPoint.x, mxDrawLine.EndPoint.y, out dx_f, out dy_f);
            XZPoint ptValue = new XZPoint();
            ptValue.x = dx_f;
            ptValue.y = dy_f;
            ptValue.z = ptTxtMid.z;
            return ptValue;
        }
        private bool GetIsReXiangNewXZ(XZLine line)
        {
            if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
            {
                if (line.StartPoint.x < line.EndPoint.x)
                    return true;
                else
                    return false;
            }
            else
            {
                if (line.StartPoint.y < line.EndPoint.y)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 判断文字TextString判断它是否是左右放反了
        /// </summary>
        /// <param name="textListTmp"></param>
        /// <param name="sigLine"></param>
        /// <returns></returns>
        private bool IsRevertLiangXZ(List<XZText> textListTmp, XZAppBeam sigLine)
        {
            bool IsRevert = false;
            if (textListTmp.Count > 0)
            {
                XZText sigText = textListTmp[0];
                if (textListTmp.Count > 1 && !Regex.IsMatch(textListTmp[0].TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)"))
                {
                    for (int pos = 1; pos < textListTmp.Count; pos++)
                    {
                        if (Regex.IsMatch(textListTmp[pos].TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)") && !textListTmp[pos].Location.ToUpper().Equals("G"))//肯定不为N
                        {
                            sigText = textListTmp[pos];
                            break;
                        }
                    }
                }
                double dAngle = sigText.Rotation;
                dAngle = dAngle < 0 ? 2 * Math.PI + dAngle : dAngle;
                dAngle = dAngle < 0 ? 2 * Math.PI + dAngle : dAngle;
                if (Math.Abs(dAngle) % Math.PI < 0.1)
                {
                    return IsRevert;
                }
                XZPoint ptBegin = new XZPoint();
                XZPoint ptMin = sigText.MinPoint;
                XZPoint ptMax = ConSet.getAnotherPtXZ(ptMin, sigText.Width, sigText.Rotation);
                ptBegin.x = (ptMin.x + ptMax.x) / 2;
                ptBegin.y = (ptMin.y + ptMax.y) / 2;
                double dAngleCheck = dAngle + Math.PI / 2;
                XZPoint ptAngle = ConSet.getAnotherPtXZ(ptBegin, 5 * Fabric.TEXT_HEIGHT, dAngleCheck);
                XZPoint ptAngleNew = ConSet.getAnotherPtXZ(ptBegin, -5 * Fabric.TEXT_HEIGHT, dAngleCheck);
                double dx_f;
                double dy_f;
                ConSet.CalPfoot(sigLine.TopLineList[0].MinPoint.x, sigLine.TopLineList[0].MinPoint.y, ptAngle.x, ptAngle.y, ptAngleNew.x, ptAngleNew.y, out dx_f, out dy_f);
                double dx_h;
                double dy_h;
                ConSet.CalPfoot(sigLine.TopLineList[0].MinPoint.x, sigLine.TopLineList[0].MinPoint.y, sigLine.BottomLineList[0].MinPoint.x, sigLine.BottomLineList[0].MinPoint.y, sigLine.BottomLineList[0].MaxPoint.x, sigLine.BottomLineList[0].MaxPoint.y, out dx_h, out dy_h);
                double dx_h1;
                double dy_h1;
                ConSet.CalPfoot(dx_h, dy_h, ptAngle.x, ptAngle.y, ptAngleNew.x, ptAngleNew.y, out dx_h1, out dy_h1);
                if (dAngle >= Math.PI / 4 && dAngle < Math.PI / 4 * 3)
                {
                    if (dx_f > dx_h1)
                    {
                        IsRevert = true;
                    }
                }
                else if (dAngle >= Math.PI / 4 * 3 && dAngle < Math.PI / 4 * 5)
                {
                    if (dy_f > dy_h1)
                    {
                        IsRevert = true;
                    }
                }
                else if (dAngle >= Math.PI / 4 * 5 && dAngle < Math.PI / 4 * 7)
                {
                    if (dx_f < dx_h1)
                    {
                        IsRevert = true;
                    }
                }
                else if (dAngle >= Math.PI / 4 * 7 && dAngle <= Math.PI * 2 || (dAngle < Math.PI / 4 && dAngle >= 0))
                {
                    if (dy_f < dy_h1)
                    {
                        IsRevert = true;
                    }
                }
            }

            return IsRevert;
        }


        private int GetCrossNumber(XZAppTextGroup txtGroup)
        {
            int num = 0;
            if (txtGroup != null && txtGroup.TextList.Count > 0)
            {
                foreach (XZText text in txtGroup.TextList)
                {
                    Match mch = Regex.Match(text.TextString, @"(\()([1-9]\d*|0)([A|a|B|b]{0,1})(\))");
                    if (text.TextString.ToUpper().IndexOf("L") >= 0)
                    {
                        string value = mch.Value.Replace("(", "").Replace(")", "");
                        if (value.ToLower().EndsWith("a"))
                        {
                            value = value.Substring(0, value.Length - 1);
                            num = Convert.ToInt32(value) + 1;
                        }
                        else if (value.ToLower().EndsWith("b"))
                        {
                            value = value.Substring(0, value.Length - 1);
                            num = Convert.ToInt32(value) + 2;
                        }
                        else if (!string.IsNullOrEmpty(value))
                        {
                            num = Convert.ToInt32(value);
                        }
                        else if (string.IsNullOrEmpty(value))
                        {
                            num = 1;
                        }
                    }
                }
            }
            return num;
        }

        //找到梁线的相关字符串
        private void GetLineText(Dictionary<string, List<XZText>> kuaTextDict, XZLine kuaLine, bool isUp, List<XZText> needExchageTxtList, XZ_BeamCross cross,ref int bottomGJPos, int sectionCount = 0)
        {
            foreach (List<XZText> list in kuaTextDict.Values)
            {
                if (list.Count == 0) continue;
                Dictionary<String, String> handleLocation = new Dictionary<string, string>();
                foreach (XZText txt in list)
                {
                    if (txt.handle.Equals("46878"))
                    {
                        txt.ToString();
                    }
                    string currentLocation = "G";
                    int isSingelUPorLow = -1;
                    if (txt.Location.Length > 2)
                    {
                        if (!txt.Location.Equals(txt.handle) || list.FindAll(a => a.Location.Equals(txt.handle)).Count > 1)
                        {
                            isSingelUPorLow = 0;
                        }
                    }
                    if (!txt.Location.Equals("G"))
                    {
                        if (!handleLocation.ContainsKey(txt.handle))
                        {
                            bool isOutSide;
                            currentLocation = SetTextLMRAttNewXZ(kuaLine, txt, out isOutSide);
                            handleLocation.Add(txt.handle, currentLocation);
                            if (!isUp && !currentLocation.Equals("M"))
                            {
                                if (Regex.IsMatch(txt.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)")
                                || Regex.IsMatch(txt.TextString, @"([1-9]\d*|0)[xX*]([0-9]\d*|0)") && sectionCount < 2)//筛选字符串
                                {
                                    currentLocation = "M";
                                }
                            }
                        }
                        else//多线相交，使用暂存的保证左右一致性
                        {
                            if (string.IsNullOrEmpty(txt.Location) == false)
                            {
                                handleLocation.TryGetValue(txt.Location, out currentLocation);
                            }
                        }
                        if (!string.IsNullOrEmpty(currentLocation) && !currentLocation.Equals("M") && isUp && txt.TextString.ToUpper().IndexOf("%%U")>=0)
                        {
                            currentLocation = "M";
                        }
                        else if (!string.IsNullOrEmpty(currentLocation) && !currentLocation.Equals("M") && !isUp && (isSingelUPorLow >= 0 || list.Count > 1))//剔除可交换的，具有多相交线的，不交换
                        {
                            currentLocation = "M";
                        }
                        else if (txt.Location.Length <= 1 && !string.IsNullOrEmpty(currentLocation) && !isUp && isSingelUPorLow<0 && txt.TextString.ToUpper().IndexOf("%%U") >= 0)
                        {
                            needExchageTxtList.Add(txt);
                            continue;
                        }
                    }
                    //3、文本放到最终对象中
                    switch (currentLocation)
                    {
                        case "L":
                            if (isUp)
                            {
                                if (!IsExistText(cross.top_left_texts, txt, kuaLine))
                                    cross.top_left_texts.Add(txt);
                            }
                            else
                            {
                                if (!IsExistText(cross.bottom_left_texts, txt, kuaLine))
                                    cross.bottom_left_texts.Add(txt);
                                if (Regex.IsMatch(txt.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)"))
                                {
                                    bottomGJPos += 1;
                                }
                            }
                            break;
                        case "M":
                            if (isUp)
                            {
                                if (!IsExistText(cross.top_center_texts, txt, kuaLine))
                                    cross.top_center_texts.Add(txt);
                            }
                            else
                            {
                                if (!IsExistText(cross.bottom_center_texts, txt, kuaLine))
                                    cross.bottom_center_texts.Add(txt);
                                if (Regex.IsMatch(txt.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)"))
                                {
                                    bottomGJPos += 2;
                                }
                            }
                            break;
                        case "R":
                            if (isUp)
                            {
                                if (!IsExistText(cross.top_right_texts, txt, kuaLine))
                                    cross.top_right_texts.Add(txt);
                            }
                            else
                            {
                                if (!IsExistText(cross.bottom_right_texts, txt, kuaLine))
                                    cross.bottom_right_texts.Add(txt);
                                if (Regex.IsMatch(txt.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)"))
                                {
                                    bottomGJPos += 4;
                                }
                            }
                            break;
                        case "G":
                            if (isUp)
                                cross.top_group_texts.Add(txt);
                            else
                                cross.bottom_group_texts.Add(txt);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 判断cbdList中是否存在和txt相同的文本对象
        /// </summary>
        /// <param name="cbdList">要判断的文本范围</param>
        /// <param name="txt">要判定的文本对象</param>
        /// <param name="kuaLine"></param>
        /// <returns></returns>
        private bool IsExistText(List<XZText> cbdList, XZText txt, XZLine kuaLine)
        {
            bool isExistText = false;
            for (int pos = 0; pos < cbdList.Count; pos++)
            {
                XZText addedTxt = cbdList[pos];
                if (Regex.IsMatch(addedTxt.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)")&& Regex.IsMatch(txt.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)"))//钢筋替换
                {
                    double dist = ConSet.GetCXDistLine(addedTxt.PtTextMid1.x, addedTxt.PtTextMid1.y, kuaLine.StartPoint.x, kuaLine.StartPoint.y, kuaLine.EndPoint.x, kuaLine.EndPoint.y);
                    double distsrc = ConSet.GetCXDistLine(txt.PtTextMid1.x, txt.PtTextMid1.y, kuaLine.StartPoint.x, kuaLine.StartPoint.y, kuaLine.EndPoint.x, kuaLine.EndPoint.y);
                    if (dist > distsrc)
                    {
                        if (Regex.IsMatch(addedTxt.TextString, @"([1-9]\d*|0)[xX*]([0-9]\d*|0)")
|| Regex.IsMatch(addedTxt.TextString, @"([0-9]\d*)@([0-9]\d*)")
|| Regex.IsMatch(addedTxt.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)")
|| Regex.IsMatch(addedTxt.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)")
|| Regex.IsMatch(addedTxt.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)")
)
                        {
                            if (addedTxt.handle.Equals("40CC8"))
                            {
                                addedTxt.ToString();
                            }
                        }
                        cbdList.RemoveAt(pos);
                        break;
                    }
                    else
                    {
                        isExistText = true;
                        break;
                    }
                }
                if (addedTxt.TextString.ToUpper().Equals(txt.TextString.ToUpper()))
                {
                    isExistText = true;
                    break;
                }
            }
            if (isExistText)
            {
                if (txt.handle.Equals("4687A"))
                {
                    txt.handle.ToLower();
                }
                if (Regex.IsMatch(txt.TextString, @"([1-9]\d*|0)[xX*]([0-9]\d*|0)")
|| Regex.IsMatch(txt.TextString, @"([0-9]\d*)@([0-9]\d*)")
|| Regex.IsMatch(txt.TextString, @"(^[^N&^G]{0,3}[1-9]{1,2})%%13([0-9]\d+)")
|| Regex.IsMatch(txt.TextString, @"^N([1-9]\d*)%%13([0-9]\d+)")
|| Regex.IsMatch(txt.TextString, @"^G([1-9]\d*)%%13([0-9]\d+)")
)
                {
                    if (txt.handle.Equals("40CC8"))
                    {
                        txt.ToString();
                    }
                }
            }
            return isExistText;
        }

        private bool IsDJInfo(XZText cText, XZPoint pStartYH,List<String> usedDJLinesList, XZLine textMidLine, XZAppTextGroup item)
        {
            return false;
        }
    }
}
