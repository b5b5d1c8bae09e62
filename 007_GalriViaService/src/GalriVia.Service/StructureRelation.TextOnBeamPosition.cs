/*
 * Decides where a text group lies against a beam cross-section and encodes it as a short position
 * string. The group's centroid is measured against the cross's top and bottom edges to pick a
 * side. SetTextLMRAttNewXZ then classifies the first text along that edge as L, M or R. Those
 * three results get a U or D prefix for the chosen side; any other result, or one flagged as deep
 * text, is returned as it came back. Logging happens only when openLocalDebug is set.
 */
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.AppEntity;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.AppEntity.Structure;
namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        #region 第五步：文字与梁集合的关系
        /// <summary>
        /// Possible prefixed results are UL, UM, UR, DL, DM and DR; for example, a centroid closer
        /// to the top edge plus an M from the helper yields UM.
        /// </summary>
        private string getTextOnBeamPosition(XZAppTextGroup subTextGroup, XZ_BeamCross cross, bool openLocalDebug = false)
        {
            // Each edge runs between the cross's min and max points on that side.
            XZLine topLine = new XZLine(cross.TopMinPoint, cross.TopMaxPoint);
            XZLine bottommLine = new XZLine(cross.BottomMinPoint, cross.BottomMaxPoint);
            bool isDeepText;
            string positionInCross = "";
            // First throws if TextList is empty; only this first text is placed along the edge,
            // while the whole group's centroid chooses the side.
            XZText text = subTextGroup.TextList.First();
            // The comparison is strict, so a centroid equally distant from both edges takes the
            // bottom branch.
            if (ConSet.GetNearestDistance(subTextGroup.SemanticsObj.Centroid, topLine.MinPoint, topLine.MaxPoint) < ConSet.GetNearestDistance(subTextGroup.SemanticsObj.Centroid, bottommLine.MinPoint, bottommLine.MaxPoint))//在构件上边
            {
                positionInCross = SetTextLMRAttNewXZ(topLine, text, out isDeepText);
                // Deep text skips the prefixing, so the helper's raw string is what the method
                // returns.
                if (isDeepText)
                {
                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("Text don't on cross");
                    }
                }
                else
                {
                    if (positionInCross == "L")//上左
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("Text on cross up left");
                        }
                        positionInCross = "UL";
                    }
                    else if (positionInCross == "M")//上中
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("Text on cross up middle");
                        }
                        positionInCross = "UM";
                    }
                    else if (positionInCross == "R")//右上
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("Text on cross up right");
                        }
                        positionInCross = "UR";
                    }
                }
            }
            else//在构件下边
            {
                // Same classification as above, measured along the bottom edge instead of the top.
                positionInCross = SetTextLMRAttNewXZ(bottommLine, text, out isDeepText);

                if (isDeepText)
                {
                    if (openLocalDebug)
                    {
                        ApplicationLogHelper.Info("Text don't on cross");
                    }
                }
                else
                {
                    if (positionInCross == "L")//下左
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("Text on cross down left");
                        }
                        positionInCross = "DL";
                    }
                    else if (positionInCross == "M")//下中
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("Text on cross down middle");
                        }
                        positionInCross = "DM";
                    }
                    else if (positionInCross == "R")//下右
                    {
                        if (openLocalDebug)
                        {
                            ApplicationLogHelper.Info("Text on cross down right");
                        }
                        positionInCross = "DR";
                    }
                } 
            }
            return positionInCross;
        }
    }
}
#endregion
