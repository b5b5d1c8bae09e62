/*
 * Draws debug lines that show where a row of beams is split or joined. It walks the row's beams in
 * order and looks up the row's handle dictionaries to pick each line and its color index. Each
 * adjacent pair is checked first: a break-cross beam selects the break line that links it to the
 * next beam, and otherwise a node separation that touches the current beam but not the next
 * selects a mid line. Every beam, including the last, then draws its node break objects, with
 * marked ones set apart, or, failing those, mid lines that share its handles or link it to the
 * next beam. Each draw sets Fabric.axMxDrawX1.DrawCADColorIndex just before calling
 * ConSet.DrawLineDebug.
 */
namespace GalriVia.Service
{
    using AxMxDrawXLib;
    using GalriVia.Common;
    using GalriVia.Common.AppEntity.Structure;
    using GalriVia.Common.PublicEntity;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class StructureRelation
    {
        /// <summary>
        /// Matching goes through each beam's relateHandleList: an entry matches when its key, value
        /// or first beam's handle appears there. Nothing is returned, and one beam can get several
        /// lines drawn.
        /// </summary>
        private void DebugDrawSplitCross(XZ_BeamRow rowBeam, Dictionary<string, List<XZAppBeam>> midLineHandleToBeamListDic, List<XZLine> rowBeamHasBreakLineList, List<XZLine> rowBeamMidLineList)
        {
            for (int i = 0; i < rowBeam.BeamList.Count; i++)
            {
                XZAppBeam currentBeam = rowBeam.BeamList[i];
                // The pair checks need a next beam, so the last beam goes straight to the per-beam
                // break-object lookup.
                if (i < rowBeam.BeamList.Count - 1)
                {
                    XZAppBeam nextBeam = rowBeam.BeamList[i + 1];
                    if (currentBeam.IsBreakCross)
                    {
                        // An entry matches when its first beam is related to the current beam and
                        // that first beam in turn relates to the next beam. A null
                        // relateHandleList on the current beam gives null here, which counts as no
                        // match.
                        KeyValuePair<string, List<XZAppBeam>> keyValue = midLineHandleToBeamListDic.FirstOrDefault<KeyValuePair<string, List<XZAppBeam>>>(delegate (KeyValuePair<string, List<XZAppBeam>> a) {
                            bool? nullable = currentBeam.relateHandleList?.Contains(a.Value[0].handle);
                            return ((nullable == null) || !nullable.GetValueOrDefault()) ? false : a.Value[0].relateHandleList.Contains(nextBeam.handle);
                        });
                        // FirstOrDefault on KeyValuePair returns the default pair, whose Key is
                        // null, when nothing matches, so this check means an entry was found.
                        if (keyValue.Key != null)
                        {
                            // This lookup uses the break-line list, not the mid-line list used by
                            // the other branches, so a key absent from that list draws nothing.
                            XZLine line = rowBeamHasBreakLineList.Find(a => a.handle == keyValue.Key);
                            if (line != null)
                            {
                                Fabric.axMxDrawX1.DrawCADColorIndex = 5;
                                ConSet.DrawLineDebug(line.MinPoint, line.MaxPoint, null, line.handle, "", "", "", 5.0);
                            }
                        }
                    }
                    else
                    {
                        // Matches a node separation whose value handle is related to the current
                        // beam but not to the next. For example, if the current beam relates {A,
                        // N} and the next relates {B}, value N matches. A null list on the next
                        // beam makes the ?? yield false, so there is no match.
                        KeyValuePair<string, string> keyValueBreakByNode = rowBeam.SeparateSectionHandleByNodeDic.FirstOrDefault<KeyValuePair<string, string>>(delegate (KeyValuePair<string, string> a) {
                            bool? nullable1 = currentBeam.relateHandleList?.Contains(a.Value);
                            return ((nullable1 == null) || !nullable1.GetValueOrDefault()) ? false : ((!nextBeam.relateHandleList?.Contains(a.Value) ?? false));
                        });
                        if (keyValueBreakByNode.Key != null)
                        {
                            //拆分存在打断线
                            KeyValuePair<string, List<XZObject>> keyValueBreakByNodeMark = rowBeam.SeparateOneBeamHandleByMarkToBreakLineDic.FirstOrDefault<KeyValuePair<string, List<XZObject>>>(a => currentBeam.relateHandleList?.Contains(a.Key) ?? false);
                            // If a mark entry exists for the current beam, the mid line under the
                            // mark's key is drawn with index 1. Otherwise the node separation's
                            // own key line is drawn with index 7.
                            if (keyValueBreakByNodeMark.Key != null)
                            {
                                XZLine markLine = rowBeamMidLineList.Find(a => a.handle == keyValueBreakByNodeMark.Key);
                                if (markLine != null)
                                {
                                    Fabric.axMxDrawX1.DrawCADColorIndex = 1;
                                    ConSet.DrawLineDebug(markLine.MinPoint, markLine.MaxPoint, null, markLine.handle, "", "", "", 5.0);
                                }
                            }
                            else
                            {
                                XZLine markLine = rowBeamMidLineList.Find(a => a.handle == keyValueBreakByNode.Key);
                                if (markLine != null)
                                {
                                    Fabric.axMxDrawX1.DrawCADColorIndex = 7;
                                    ConSet.DrawLineDebug(markLine.MinPoint, markLine.MaxPoint, null, markLine.handle, "", "", "", 5.0);
                                }
                            }
                        }
                    }
                }
                // This runs for every beam regardless of what the pair checks above drew.
                KeyValuePair<string, List<XZObject>> keyValueBreakBySectionLine = rowBeam.SeparateOneBeamHandleByNodeToBreakLineDic.FirstOrDefault<KeyValuePair<string, List<XZObject>>>(a => currentBeam.relateHandleList?.Contains(a.Key) ?? false);
                if (keyValueBreakBySectionLine.Key != null)
                {
                    List<XZObject> value = new List<XZObject>();
                    value.AddRange(keyValueBreakBySectionLine.Value);
                    KeyValuePair<string, List<XZObject>> keyValueBreakByMark = rowBeam.SeparateOneBeamHandleByMarkToBreakLineDic.FirstOrDefault<KeyValuePair<string, List<XZObject>>>(a => currentBeam.relateHandleList?.Contains(a.Key) ?? false);
                    if (keyValueBreakByMark.Key != null)
                    {
                        List<XZObject> markValue = new List<XZObject>();
                        markValue.AddRange(keyValueBreakByMark.Value);
                        // Except removes the mark objects and also collapses duplicates. For
                        // example, node objects {L1, L2, L3} with mark objects {L2} leave {L1,
                        // L3}, so L2 is drawn once with index 1 and L1 and L3 with index 7.
                        value = value.Except<XZObject>(markValue).ToList<XZObject>();
                        foreach (XZObject item in markValue)
                        {
                            Fabric.axMxDrawX1.DrawCADColorIndex = 1;
                            ConSet.DrawLineDebug(item.MinPoint, item.MaxPoint, null, item.handle, "", "", "", 5.0);
                        }
                    }
                    if (value.Count >= 1)
                    {
                        foreach (XZObject breakObject in value)
                        {
                            Fabric.axMxDrawX1.DrawCADColorIndex = 7;
                            ConSet.DrawLineDebug(breakObject.MinPoint, breakObject.MaxPoint, null, breakObject.handle, "", "", "", 5.0);
                        }
                    }
                }
                else
                {
                    // This is the fallback when the beam has no node break objects. It depends on
                    // the order of relateHandleList: the first beam of a two-beam mid line must
                    // equal the beam's first related handle, or the second beam must equal its
                    // second.
                    KeyValuePair<string, List<XZAppBeam>> keyValueSameLine = midLineHandleToBeamListDic.FirstOrDefault<KeyValuePair<string, List<XZAppBeam>>>(a => ((a.Value.Count == 2) && currentBeam.relateHandleList.Count >= 2 && ((a.Value[0].handle == currentBeam.relateHandleList[0]) || (a.Value[1].handle == currentBeam.relateHandleList[1]))));
                    if (keyValueSameLine.Key != null)
                    {
                        XZLine line2 = rowBeamMidLineList.Find(a => a.handle == keyValueSameLine.Key);
                        if (line2 != null)
                        {
                            Fabric.axMxDrawX1.DrawCADColorIndex = 2;
                            ConSet.DrawLineDebug(line2.MinPoint, line2.MaxPoint, null, line2.handle, "", "", "", 0.0);
                        }
                    }
                    // This is the same connection test as the break-cross lookup, but it reads the
                    // mid-line list and draws with index 2. FirstOrDefault runs the lambda at
                    // once, so i still holds the current beam's index.
                    if (i < rowBeam.BeamList.Count - 1)
                    {
                        KeyValuePair<string, List<XZAppBeam>> keyValueConnect = midLineHandleToBeamListDic.FirstOrDefault<KeyValuePair<string, List<XZAppBeam>>>(delegate (KeyValuePair<string, List<XZAppBeam>> a) {
                            bool? nullable = currentBeam.relateHandleList?.Contains(a.Value[0].handle);
                            return ((nullable != null) && nullable.GetValueOrDefault()) && a.Value[0].relateHandleList.Contains(rowBeam.BeamList[i + 1].handle);
                        });
                        if (keyValueConnect.Key != null)
                        {
                            XZLine line3 = rowBeamMidLineList.Find(a => a.handle == keyValueConnect.Key);
                            if (line3 != null)
                            {
                                Fabric.axMxDrawX1.DrawCADColorIndex = 2;
                                ConSet.DrawLineDebug(line3.MinPoint, line3.MaxPoint, null, line3.handle, "", "", "", 0.0);
                            }
                        }
                    }
                }
            }
        }
    }
}
