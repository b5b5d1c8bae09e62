/*
 * Sorts a text box into one of the location codes "L", "M" or "R" relative to a line and writes
 * that code to the text's Location. The main method finds where three points of the text fall on
 * the line. It measures how far those points lie from the line's two ends and from its midpoint,
 * and the smallest distance picks the code. GetIsReXiangNewXZ decides which end counts as the top
 * end. GetTextFootXZ1 supplies the point on the line for each text point.
 */
using System;
using AxMxDrawXLib;
using GalriVia.Common;
using GalriVia.Common.AppEntity;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Service
{
		/// <summary>
		/// 谱为文字与梁关系
		/// </summary>
		public partial class StructurePuteBookRelation
		{
            private string SetTextLMRAttNewXZ(XZLine line, XZText cText, out bool isOutside, bool needBreakLine = true)
            {
                // A Location of "G" is never recomputed and is reported as inside the line.
                if (cText.Location.Equals("G"))
                {
                    isOutside = false;
                    return "G";
                }
                if (cText.handle.Equals("6DC2"))
                {
                    cText.ToString();
                }
                // Top and bottom ends depend on the line's direction: on a line from (0,0) to
                // (1000,0) this is true, so the start point is the top end.
                bool isReXiang = GetIsReXiangNewXZ(line);
                XZPoint MaxPoint = new XZPoint();
                // MaxPoint is MinPoint mirrored through PtTextMid1, for example MinPoint (0,0) and
                // mid (50,10) give (100,20).
                MaxPoint.x = (cText.PtTextMid1.x) * 2 - cText.MinPoint.x;
                MaxPoint.y = (cText.PtTextMid1.y) * 2 - cText.MinPoint.y;
                // ptMidFoot comes from MinPoint, ptMaxFoot from the middle point and ptMinFoot
                // from the mirrored point, so the two outer feet give the text's extent along the
                // line.
                XZPoint ptMidFoot = this.GetTextFootXZ1(line, cText.MinPoint);
                XZPoint ptMaxFoot = this.GetTextFootXZ1(line, cText.PtTextMid1);
                XZPoint ptMinFoot = this.GetTextFootXZ1(line, MaxPoint);
                // The text counts as on the line when at least one of its three feet lands within
                // the segment, as ConSet.IsPtInLineXZ judges it.
                if (ConSet.IsPtInLineXZ(ptMidFoot, line.StartPoint, line.EndPoint) || ConSet.IsPtInLineXZ(ptMaxFoot, line.StartPoint, line.EndPoint) || ConSet.IsPtInLineXZ(ptMinFoot, line.StartPoint, line.EndPoint))
                {
                    isOutside = false;
                    XZPoint ptTop = isReXiang ? line.StartPoint : line.EndPoint;
                    XZPoint ptBom = isReXiang ? line.EndPoint : line.StartPoint;
                    // t and b take the nearer of the two outer feet to each end, and m is the
                    // middle foot's distance to the line's midpoint.
                    double t = Math.Min(ConSet.LineSpace(ptMidFoot.x, ptMidFoot.y, ptTop.x, ptTop.y), ConSet.LineSpace(ptMinFoot.x, ptMinFoot.y, ptTop.x, ptTop.y));
                    double m = ConSet.LineSpace(ptMaxFoot.x, ptMaxFoot.y, (line.StartPoint.x + line.EndPoint.x) / 2, (line.StartPoint.y + line.EndPoint.y) / 2);
                    double b = Math.Min(ConSet.LineSpace(ptMidFoot.x, ptMidFoot.y, ptBom.x, ptBom.y), ConSet.LineSpace(ptMinFoot.x, ptMinFoot.y, ptBom.x, ptBom.y));
                    double textLength = ConSet.LineSpace(ptMidFoot.x, ptMidFoot.y, ptMinFoot.x, ptMinFoot.y);
                    // Short-text example: line (0,0)-(1000,0) with feet at 100, 200 and 300 gives
                    // textLength 200, below 500. Then t=100, m=300-40=260 and b=700, so t<b and
                    // the code is "L". If t equals b and m is not the smallest, Location keeps its
                    // previous value.
                    if (textLength < line.GetLength2() / 2f)
                    {
                        m = m - textLength / 5d;
                        if (m < t && m < b)
                        {
                            cText.Location = "M";
                        }
                        else if (t < b)
                        {
                            if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            {
                                cText.Location = "L";
                            }
                            else
                            {
                                cText.Location = "L";
                            }
                        }
                        else if (t > b)
                        {
                            if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            {
                                cText.Location = "R";
                            }
                            else
                            {
                                cText.Location = "R";
                            }
                        }
                    }
                    else if (textLength > line.GetLength2())
                    {

                        // With needBreakLine set, the early "M" shortcut below is skipped.
                        if (needBreakLine)//如果是为了选择断点，就不使用中间。否则如果高度为1000，宽度为1400，中间部分是打断的
                        {
                        }
                        else
                        {
                            // Text whose middle lies within a fifth of its length of the nearer
                            // end's distance is taken as "M" at once.
                            if ((m - b < textLength / 5d && b < t) || t < b && m - t < textLength / 5d)
                            {
                                cText.Location = "M";
                                return cText.Location;
                            }
                        }

                        // In this branch the ends are mapped the other way round from the
                        // short-text branch: t<b gives "R" and t>b gives "L".
                        if (m < t && m < b)
                        {
                            cText.Location = "M";
                        }
                        else if (t < b)
                        {
                            if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            {
                                cText.Location = "R";
                            }
                            else
                            {
                                cText.Location = "R";
                            }
                        }
                        else if (t > b)
                        {
                            if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            {
                                cText.Location = "L";
                            }
                            else
                            {
                                cText.Location = "L";
                            }
                        }
                    }
                    else//跨梁
                    {
                        // This shortcut applies only when needBreakLine is off and the text length
                        // is within a third of the line's GetLength2 value.
                        if (!needBreakLine &&
                            Math.Abs(textLength - line.GetLength2()) < textLength / 3d
                            )
                        {
                            if ((m - b < textLength / 5d && b < t) || t < b && m - t < textLength / 5d)
                            {
                                cText.Location = "M";
                                return cText.Location;
                            }
                        }


                        // Halving m favours "M". For example, m=600 becomes 600/2-20=280.
                        if (m <= 1000 && needBreakLine)
                        {
                            m = m / 2 - 20;
                        }

                        // Strict comparisons decide "L" and "R", while "M" wins on ties with t or
                        // b.
                        if (t < m && t < b)
                        {
                            if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            {
                                cText.Location = "L";
                            }
                            else
                            {
                                cText.Location = "L";
                            }
                        }
                        else if (m <= t && m <= b)
                        {
                            cText.Location = "M";
                        }
                        else if (b < t && b < m)
                        {
                            if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                            {

                                cText.Location = "R";
                            }
                            else
                            {
                                cText.Location = "R";
                            }
                        }
                        else if (m == t && m == b)
                        {
                            cText.Location = "M";
                        }
                    }
                }
                else
                {
                    //判断文字框是否被包含在两根梁之间
                    XZLine lineText = new XZLine();
                    // The text's own diagonal serves as a line, so it can be tested for overlap
                    // with the line.
                    lineText.StartPoint = cText.MinPoint;
                    lineText.EndPoint = cText.MaxPoint;
                    // A line whose GetLength2 value is shorter than the text's width and which
                    // lies within the text's span still gets "M", yet isOutside is true either
                    // way.
                    if (line.GetLength2() < cText.Width && ConSet.isLineInLineNotRepeatXZ(lineText, line))
                    {
                        cText.Location = "M";
                    }
                    isOutside = true;
                }
                // In the outside case, Location keeps whatever it held before unless the overlap
                // test set "M".
                return cText.Location;
            }

            private XZPoint GetTextFootXZ1(XZLine mxDrawLine, XZPoint ptTxtMid)
            {
                double dx, dy;
                // ConSet.CalPfoot is given the text point and the line's two ends. Its x and y
                // form the result, and z is copied from the input point.
                ConSet.CalPfoot(ptTxtMid.x, ptTxtMid.y, mxDrawLine.StartPoint.x, mxDrawLine.StartPoint.y, mxDrawLine.EndPoint.x, mxDrawLine.EndPoint.y, out dx, out dy);
                return new XZPoint { x = dx, y = dy, z = ptTxtMid.z };
            }

            private bool GetIsReXiangNewXZ(XZLine line)
            {
                // Lines that run mostly along x are judged by x and the rest by y, so a line with
                // equal x and y spans uses y. A line is true only when it runs towards increasing
                // coordinates.
                if (Math.Abs(line.StartPoint.x - line.EndPoint.x) > Math.Abs(line.StartPoint.y - line.EndPoint.y))
                {
                    if (line.StartPoint.x < line.EndPoint.x)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (line.StartPoint.y < line.EndPoint.y)
                    {
                        return true;
                    }
                    return false;
                }
            }

        }
}
