/*
 * Builds a grouped annotation from a semantic object whose owner kind is independent text or
 * symbol text. It collects the object's lines and, from each sub-entity, the first child when that
 * child is a text. For independent text the result is a concentrated mark that records whether
 * several lines are involved and picks a FarPoint line end by comparing distances. For symbol text
 * the result is a common mark whose later texts carry the handle of an earlier text in Location.
 * Any other owner kind yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalriVia.Common.AppEntity;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;
namespace GalriVia.Service
{
    public partial class StructureRelation
    {


        /// <summary>
        /// 文字组与mark组关联关系。
        /// </summary>
        /// <param name="obj">语义对象</param>
        private XZAppTextGroup GetRemarkTextGroup(XZSemantic obj)
        {
            //返回结果。
            List<XZObject> lstResultLine = new List<XZObject>();
            List<XZText> lstResultText = new List<XZText>();
            // Only two owner kinds build a group; every other kind falls through to the final
            // null.
            switch (obj.OwnerObject)
            {
                case XZ_EAllObect.SD_EIndependentText:
                    XZAppConcentratedMark xzAppMulitLineWordGroup =new XZAppConcentratedMark();
                    // The lines keep their given order, and the multi-line branch below relies on
                    // the last two entries of this list.
                    lstResultLine.AddRange(obj.LineList);
                    //将单个remark归到组里。
                    foreach (var itemTextGroup in obj.SubObjectList)
                    {
                        XZGeometryEnity itemTextGroupTmp = itemTextGroup as XZGeometryEnity;
                        // Only sub-entities whose first child is an XZText contribute, and only
                        // that first child is used; empty or non-text entities are skipped.
                        if (itemTextGroupTmp.SubObjectList.Count <= 0 || !(itemTextGroupTmp.SubObjectList[0] is XZText))
                        {
                            continue;
                        }
                        XZText itemText = itemTextGroupTmp.SubObjectList[0] as XZText;
                        // Each kept text is tagged "G" before the line check below, so the tag
                        // stays set even when the method then returns null.
                        itemText.Location = "G";
                        lstResultText.Add(itemText);
                    }

                    //没有条线表示没有符合条件
                    if (lstResultLine.Count == 0)
                    {
                        return null;
                    }
                    xzAppMulitLineWordGroup.IsMultiLine = lstResultLine.Count > 1;
                    xzAppMulitLineWordGroup.TextList.AddRange(lstResultText);

                    //处理端点与Remark关系
                    if (xzAppMulitLineWordGroup.IsMultiLine)
                    {
                        // With several lines, each end of the last line is scored by its summed
                        // distance to both ends of the line before it, and the end with the larger
                        // score becomes FarPoint. Example: last line (0,0)-(10,0), previous line
                        // (-5,0)-(-1,0): MinPoint scores 5+1=6, MaxPoint scores 15+11=26, so
                        // FarPoint is (10,0).
                        double tmpDistanceFirstMin = lstResultLine.Last().MinPoint.DistanceTo(lstResultLine[lstResultLine.Count - 2].MinPoint);//star,start.
                        double tmpDistanceFirstMax = lstResultLine.Last().MinPoint.DistanceTo(lstResultLine[lstResultLine.Count - 2].MaxPoint);//star,end.
                        double tmpDistanceSecondMin = lstResultLine.Last().MaxPoint.DistanceTo(lstResultLine[lstResultLine.Count - 2].MinPoint);//end,start.
                        double tmpDistanceSecondMax = lstResultLine.Last().MaxPoint.DistanceTo(lstResultLine[lstResultLine.Count - 2].MaxPoint);//end,end.
                        XZPoint nearPoint = new XZPoint();
                        if (tmpDistanceFirstMin + tmpDistanceFirstMax < tmpDistanceSecondMin + tmpDistanceSecondMax)
                        {
                            nearPoint.x = lstResultLine.Last().MaxPoint.x;
                            nearPoint.y = lstResultLine.Last().MaxPoint.y;
                            // The chosen end is copied into a new point with z forced to 0.
                            nearPoint.z = 0;
                        }
                        else
                        {
                            // Equal scores land here, so on a tie MinPoint becomes FarPoint.
                            nearPoint.x = lstResultLine.Last().MinPoint.x;
                            nearPoint.y = lstResultLine.Last().MinPoint.y;
                            nearPoint.z = 0;
                        }
                        //最大距离的点。
                        xzAppMulitLineWordGroup.FarPoint = nearPoint;
                    }
                    else if (xzAppMulitLineWordGroup.TextList.Count > 0)
                    {
                        // With one line and at least one text, the middle text or texts are
                        // picked: a count of 4 gives indices 1 and 2, a count of 5 gives index 2
                        // for both.
                        int tmpIndexMin = 0;
                        int tmpIndexMax = 0;
                        int tmpCount = xzAppMulitLineWordGroup.TextList.Count;
                        if (tmpCount % 2 == 0)
                        {
                            tmpIndexMin = tmpCount / 2 - 1;
                            tmpIndexMax = tmpCount / 2;
                        }
                        else
                        {
                            tmpIndexMin = tmpIndexMax = tmpCount / 2;
                        }
                        XZText minIndexText = xzAppMulitLineWordGroup.TextList[tmpIndexMin];
                        int tmpMax = tmpIndexMax;

                        XZLine targetLine = lstResultLine[0] as XZLine;
                        XZPoint pointMin = new XZPoint();
                        pointMin.x = minIndexText.PtTextMid1.x;
                        pointMin.y = minIndexText.PtTextMid1.y;
                        XZPoint pointMax = new XZPoint();
                        pointMax.x = xzAppMulitLineWordGroup.TextList[tmpMax].PtTextMid1.x;
                        pointMax.y = xzAppMulitLineWordGroup.TextList[tmpMax].PtTextMid1.y;
                        // Each end of the first line is scored by its summed distance to the
                        // middle texts' PtTextMid1 points; the end with the larger score, farther
                        // from the text, becomes FarPoint, and a tie picks EndPoint.
                        double tmpDistanceFirstMax = targetLine.StartPoint.DistanceTo(pointMin);
                        double tmpDistanceFirstMin = targetLine.StartPoint.DistanceTo(pointMax);
                        double tmpDistanceSecondMax = targetLine.EndPoint.DistanceTo(pointMin);
                        double tmpDistanceSecondMin = targetLine.EndPoint.DistanceTo(pointMax);
                        //目标距离的定点。
                        xzAppMulitLineWordGroup.FarPoint = tmpDistanceFirstMax + tmpDistanceFirstMin > tmpDistanceSecondMax + tmpDistanceSecondMin ? targetLine.StartPoint : targetLine.EndPoint;
                    }

                    // A single line with no texts reaches this point without FarPoint being
                    // assigned.
                    xzAppMulitLineWordGroup.MarkLineList.AddRange(lstResultLine);
                    xzAppMulitLineWordGroup.SemanticsObj = obj;
                    return xzAppMulitLineWordGroup;
                case XZ_EAllObect.SD_SymbolText:
                    XZAppCommonMark ceAppCommonMark = new XZAppCommonMark();//文字组。
                    // Holds the handle used to tag the texts that follow; it starts empty.
                    string remrkValue = "";
                    // Unlike the independent-text case, no line count is checked, so a group is
                    // returned even with no lines or texts.
                    lstResultLine.AddRange(obj.LineList);
                    //将单个remark归到组里。
                    foreach (var itemTextGroup in obj.SubObjectList)
                    {
                        XZGeometryEnity itemTextGroupTmp = itemTextGroup as XZGeometryEnity;
                        if (itemTextGroupTmp.SubObjectList.Count <= 0 || !(itemTextGroupTmp.SubObjectList[0] is XZText))
                        {
                            continue;
                        }
                        XZText itemText = itemTextGroupTmp.SubObjectList[0] as XZText;
                        // Location is set before remrkValue is filled, so each text gets the
                        // handle of the first earlier text whose handle is non-empty, or an empty
                        // string if there is none.
                        itemText.Location = remrkValue;
                        if (string.IsNullOrEmpty(remrkValue))
                        {
                            remrkValue = itemText.handle;
                        }
                        lstResultText.Add(itemText);
                    }
                    ceAppCommonMark.TextList.AddRange(lstResultText);
                    ceAppCommonMark.SemanticsObj = obj;
                    return ceAppCommonMark;
                default:
                    break;
            }
            // Reached only for owner kinds the switch does not handle.
            return null;
        }
    }
}
