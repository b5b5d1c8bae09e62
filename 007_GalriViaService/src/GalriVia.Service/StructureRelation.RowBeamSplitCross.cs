/*
 * Splits each row of beams into spans in three passes over this.allRowBeamList. The first pass
 * turns every row into a chain of centerline segments, with one per sub-beam and one connector
 * between consecutive sub-beams, and maps each segment's handle to the sub-beams it stands for.
 * The second pass runs GetSplitCrossNodeByIntersect and then GetSplitCrossNodeByCommonMark on main
 * rows, testing each row's own lines against the lines of the other main rows. The third pass does
 * the same for secondary rows, testing against all main-row lines plus the other secondary rows.
 * Finally GetSubCross is called for every row, and debug flags on Fabric add logging and DWG
 * snapshots between passes.
 */
namespace GalriVia.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalriVia.Common;
    using GalriVia.Common.AppEntity;
    using GalriVia.Common.AppEntity.Structure;
    using static GalriVia.Common.EnumRelation;
    using GalriVia.Common.PublicEntity;
    using AxMxDrawXLib;

    public partial class StructureRelation
    {
        /// <summary>
        /// Every BeamList must be non-empty, and every sub-beam must have at least one top line and
        /// one bottom line, because the First calls throw InvalidOperationException on an empty
        /// sequence.
        /// </summary>
        private void RowBeamSplitCross()
        {
            // All debug output goes to this drawing control. The beam view replaces the default
            // one when the current node is BuildingStructure.
            AxMxDrawX gra = Fabric.axMxDrawX1;
            if (Fabric.CurNode == XZ_ENodes.BuildingStructure)
            {
                gra = Fabric.axMxDrawXBeam;
            }
            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info(".................................Enter RowBeamSplitCross .................................");
            }
            // Debug-only dump of the lines and contours of the relation dictionary's keys, saved
            // to a fixed DWG file. The copy of the dictionary is used on the BuildingStructure
            // node.
            if (Fabric.DebugStatus && Fabric.DebugSaveFileShowConnectBearSemantics)
            {
                List<XZ_EAllObect> list = new List<XZ_EAllObect>();
                list.Add(XZ_EAllObect.Line);
                list.Add(XZ_EAllObect.Contour);
                if (Fabric.CurNode == XZ_ENodes.BuildingStructure)
                {
                    ConSet.DebugShowSemanticOrGeometry(Fabric.semantic_RelationDicCopy.Keys.ToList<XZObject>(), gra, list);
                }
                else
                {
                    ConSet.DebugShowSemanticOrGeometry(Fabric.semantic_RelationDic.Keys.ToList<XZObject>(), gra, list);
                }
                gra.SaveDwgFile(@"e:/连接承重构件图.dwg");
            }
            // Main rows must be processed before secondary ones below, because the secondary
            // search also tests against main-row lines (list4). Except yields the remaining rows
            // in their original order, without duplicates.
            List<XZ_BeamRow> list2 = this.allRowBeamList.FindAll(a => a.IsMainRowBeam);
            List<XZ_BeamRow> list3 = this.allRowBeamList.Except<XZ_BeamRow>(list2).ToList<XZ_BeamRow>();
            // Per-row segment collections keyed by row handle. dictionary and dictionary3 hold all
            // centerlines and connectors of main and secondary rows. dictionary2 and dictionary4
            // hold only the connectors that follow a sub-beam with IsBreakCross. Dictionary.Add
            // throws on a repeated row handle.
            Dictionary<string, List<XZLine>> dictionary = new Dictionary<string, List<XZLine>>();
            Dictionary<string, List<XZLine>> dictionary2 = new Dictionary<string, List<XZLine>>();
            Dictionary<string, List<XZLine>> dictionary3 = new Dictionary<string, List<XZLine>>();
            Dictionary<string, List<XZLine>> dictionary4 = new Dictionary<string, List<XZLine>>();
            // Flat lists of every segment from all main rows (list4) and from all secondary rows
            // (list5). The search passes use them as the lines of the other rows.
            List<XZObject> list4 = new List<XZObject>();
            List<XZObject> list5 = new List<XZObject>();
            // Map each segment's handle to the sub-beams it represents: a connector maps to
            // [previous, current] and a centerline maps to [current]. Segment handles must be
            // distinct, because Add throws on a duplicate key.
            Dictionary<string, List<XZAppBeam>> handleSplitBeamDic = new Dictionary<string, List<XZAppBeam>>();
            Dictionary<string, List<XZAppBeam>> handleSplitBeamDic2 = new Dictionary<string, List<XZAppBeam>>();
            if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossOpenDebug)
            {
                gra.DrawCADColorIndex = 2;
                ConSet.DebugMakeAllElementColorGray(gra);
            }
            for (int i = 0; i < this.allRowBeamList.Count; i++)
            {
                XZ_BeamRow beamRow = this.allRowBeamList[i];
                bool flag = ConSet.isHorizLineXZ(beamRow.BeamList.First<XZAppBeam>().TopLineList.First<XZObject>());
                // Debug only: logs the sub-beam handles of a row when one of its beams' polygons
                // contains Fabric's check point, using 10f as the last argument to
                // IsPointInPolyLine.
                if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossOpenDebug && beamRow.BeamList.Find(a => ConSet.IsPointInPolyLine(Fabric.functionRowBeamSplitCrossCheckPoint.x, Fabric.functionRowBeamSplitCrossCheckPoint.y, a.Points, 10f)) != null)
                {
                    foreach (XZAppBeam beam2 in beamRow.BeamList)
                    {
                        ApplicationLogHelper.Info("rowBeam subBeam.handle = " + beam2.handle);
                    }
                }
                // item collects this row's segments in build order. list7 is the chain of
                // centerline endpoints walked so far, and its last point is where the next
                // connector starts.
                List<XZLine> item = new List<XZLine>();
                List<XZPoint> list7 = new List<XZPoint>();
                for (int j = 0; j < beamRow.BeamList.Count; j++)
                {
                    XZAppBeam subBeam = beamRow.BeamList[j];
                    XZPoint point = new XZPoint();
                    XZPoint point2 = new XZPoint();
                    XZPoint point3 = new XZPoint();
                    XZPoint point4 = new XZPoint();
                    XZPoint point5 = new XZPoint();
                    XZPoint point6 = new XZPoint();
                    // Orders the endpoints of the sub-beam's first top line and first bottom line.
                    // It orders along x when the top line is horizontal, otherwise along y. This
                    // makes point3/point5 both the low end and point4/point6 both the high end
                    // before averaging.
                    if (ConSet.isHorizLineXZ(subBeam.TopLineList.First<XZObject>().MinPoint, subBeam.TopLineList.First<XZObject>().MaxPoint))
                    {
                        if (subBeam.TopLineList.First<XZObject>().MinPoint.x < subBeam.TopLineList.First<XZObject>().MaxPoint.x)
                        {
                            point3 = subBeam.TopLineList.First<XZObject>().MinPoint;
                            point4 = subBeam.TopLineList.First<XZObject>().MaxPoint;
                        }
                        else
                        {
                            point3 = subBeam.TopLineList.First<XZObject>().MaxPoint;
                            point4 = subBeam.TopLineList.First<XZObject>().MinPoint;
                        }
                        if (subBeam.BottomLineList.First<XZObject>().MinPoint.x < subBeam.BottomLineList.First<XZObject>().MaxPoint.x)
                        {
                            point5 = subBeam.BottomLineList.First<XZObject>().MinPoint;
                            point6 = subBeam.BottomLineList.First<XZObject>().MaxPoint;
                        }
                        else
                        {
                            point5 = subBeam.BottomLineList.First<XZObject>().MaxPoint;
                            point6 = subBeam.BottomLineList.First<XZObject>().MinPoint;
                        }
                    }
                    else
                    {
                        if (subBeam.TopLineList.First<XZObject>().MinPoint.y < subBeam.TopLineList.First<XZObject>().MaxPoint.y)
                        {
                            point3 = subBeam.TopLineList.First<XZObject>().MinPoint;
                            point4 = subBeam.TopLineList.First<XZObject>().MaxPoint;
                        }
                        else
                        {
                            point3 = subBeam.TopLineList.First<XZObject>().MaxPoint;
                            point4 = subBeam.TopLineList.First<XZObject>().MinPoint;
                        }
                        if (subBeam.BottomLineList.First<XZObject>().MinPoint.y < subBeam.BottomLineList.First<XZObject>().MaxPoint.y)
                        {
                            point5 = subBeam.BottomLineList.First<XZObject>().MinPoint;
                            point6 = subBeam.BottomLineList.First<XZObject>().MaxPoint;
                        }
                        else
                        {
                            point5 = subBeam.BottomLineList.First<XZObject>().MaxPoint;
                            point6 = subBeam.BottomLineList.First<XZObject>().MinPoint;
                        }
                    }
                    // Averaging the matching top and bottom ends gives the beam's centerline. For
                    // example, top (0,100)-(500,100) and bottom (0,0)-(500,0) give point (0,50)
                    // and point2 (500,50).
                    point.x = (point3.x + point5.x) / 2;
                    point.y = (point3.y + point5.y) / 2;
                    point2.x = (point4.x + point6.x) / 2;
                    point2.y = (point4.y + point6.y) / 2;
                    if (j >= 1)
                    {
                        // At j == 1 the chain holds only the first beam's two ends, so its
                        // direction is still open. If the first point is nearer the new beam,
                        // reversing the chain puts the near end last. Example: chain (0,0),(100,0)
                        // and new beam (-200,0)-(-110,0) give num6 = 110 < num7 = 210, so the
                        // chain becomes (100,0),(0,0).
                        if (j == 1)
                        {
                            double num6 = Math.Min(list7.First<XZPoint>().DistanceTo(point), list7.First<XZPoint>().DistanceTo(point2));
                            double num7 = Math.Min(list7.Last<XZPoint>().DistanceTo(point), list7.Last<XZPoint>().DistanceTo(point2));
                            if (num6 < num7)
                            {
                                list7.Reverse();
                            }
                        }
                        XZLine line = null;
                        // The connector runs from the chain end to the nearer end of this beam's
                        // centerline. Both ends are then appended near end first, so the far end
                        // becomes the new chain end. Continuing the example, from (0,0) the
                        // distance is 200 to point and 110 to point2, so the connector is
                        // (0,0)-(-110,0) and the chain ends at (-200,0).
                        if (list7.Last<XZPoint>().DistanceTo(point) < list7.Last<XZPoint>().DistanceTo(point2))
                        {
                            line = new XZLine(list7.Last<XZPoint>(), point);
                            list7.Add(point);
                            list7.Add(point2);
                        }
                        else
                        {
                            line = new XZLine(list7.Last<XZPoint>(), point2);
                            list7.Add(point2);
                            list7.Add(point);
                        }
                        XZLine line2 = new XZLine(point, point2);
                        item.Add(line);
                        item.Add(line2);
                        List<XZAppBeam> list8 = new List<XZAppBeam>();
                        XZAppBeam beam4 = beamRow.BeamList[j - 1];
                        list8.Add(beam4);
                        list8.Add(subBeam);
                        // The connector maps to both neighbouring sub-beams. When the earlier
                        // sub-beam has IsBreakCross, the connector is also recorded under the row
                        // handle, so the search passes can keep it apart from ordinary segments.
                        if (beamRow.IsMainRowBeam)
                        {
                            handleSplitBeamDic.Add(line.handle, list8);
                            if (beam4.IsBreakCross)
                            {
                                if (dictionary2.ContainsKey(beamRow.handle))
                                {
                                    dictionary2[beamRow.handle].Add(line);
                                }
                                else
                                {
                                    List<XZLine> list9 = new List<XZLine>();
                                    list9.Add(line);
                                    dictionary2.Add(beamRow.handle, list9);
                                }
                            }
                        }
                        else
                        {
                            handleSplitBeamDic2.Add(line.handle, list8);
                            if (beam4.IsBreakCross)
                            {
                                if (dictionary4.ContainsKey(beamRow.handle))
                                {
                                    dictionary4[beamRow.handle].Add(line);
                                }
                                else
                                {
                                    List<XZLine> list10 = new List<XZLine>();
                                    list10.Add(line);
                                    dictionary4.Add(beamRow.handle, list10);
                                }
                            }
                        }
                        // The centerline itself maps only to the current sub-beam, so one-beam and
                        // two-beam entries can be told apart by count.
                        List<XZAppBeam> list11 = new List<XZAppBeam>();
                        list11.Add(subBeam);
                        if (beamRow.IsMainRowBeam)
                        {
                            handleSplitBeamDic.Add(line2.handle, list11);
                        }
                        else
                        {
                            handleSplitBeamDic2.Add(line2.handle, list11);
                        }
                    }
                    else
                    {
                        // For the first sub-beam there is no connector yet. Its centerline alone
                        // is recorded, and its two ends seed the chain in x or y order.
                        XZLine item2 = new XZLine(point, point2);
                        item.Add(item2);
                        List<XZAppBeam> list12 = new List<XZAppBeam>();
                        list12.Add(subBeam);
                        if (beamRow.IsMainRowBeam)
                        {
                            handleSplitBeamDic.Add(item2.handle, list12);
                        }
                        else
                        {
                            handleSplitBeamDic2.Add(item2.handle, list12);
                        }
                        list7.Add(point);
                        list7.Add(point2);
                    }
                }
                // The finished row is stored both under its handle and in the flat list of its
                // kind. The later passes read both and rely on this for every row.
                if (beamRow.IsMainRowBeam)
                {
                    dictionary.Add(beamRow.handle, item);
                    list4.AddRange(item);
                }
                else
                {
                    dictionary3.Add(beamRow.handle, item);
                    list5.AddRange(item);
                }
                // Debug drawing of this row's segments. Connectors that follow a break-cross
                // sub-beam (two mapped beams, the first with IsBreakCross) are drawn in colour 5
                // with 10.0. All other segments are drawn in colour 2 with 0.0.
                if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossOpenDebug)
                {
                    foreach (XZLine line4 in item)
                    {
                        List<XZAppBeam> list13 = new List<XZAppBeam>();
                        if (handleSplitBeamDic.ContainsKey(line4.handle))
                        {
                            list13 = handleSplitBeamDic[line4.handle];
                        }
                        else if (handleSplitBeamDic2.ContainsKey(line4.handle))
                        {
                            list13 = handleSplitBeamDic2[line4.handle];
                        }
                        if ((list13.Count == 2) && list13.First<XZAppBeam>().IsBreakCross)
                        {
                            gra.DrawCADColorIndex = 5;
                            ConSet.DrawLineDebug(line4.MinPoint, line4.MaxPoint, gra, line4.handle, "", "", "", 10.0);
                        }
                        else
                        {
                            gra.DrawCADColorIndex = 2;
                            ConSet.DrawLineDebug(line4.MinPoint, line4.MaxPoint, gra, line4.handle, "", "", "", 0.0);
                        }
                    }
                }
            }
            // Saves the centerline snapshot to a fixed DWG file.
            if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossOpenDebug)
            {
                gra.SaveDwgFile(@"e:/调试显示行梁中线图.dwg");
            }
            // Greys out the drawing before the main-row split points are drawn on it.
            if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossMainRowBeamOpenDebug)
            {
                gra.DrawCADColorIndex = 2;
                ConSet.DebugMakeAllElementColorGray(gra);
            }
            // A single list instance is passed to GetSplitCrossNodeByCommonMark for every main and
            // secondary row. Whatever an earlier call leaves in it is therefore visible to later
            // calls, including across the two passes.
            List<string> commonPointList = new List<string>();
            foreach (XZ_BeamRow beamRow3 in list2)
            {
                // Set when the row contains Fabric's check point; it is passed to both search
                // methods for this row.
                bool isDebugOpenBeamRow = false;
                if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossMainRowBeamOpenDebug && beamRow3.BeamList.Find(a => ConSet.IsPointInPolyLine(Fabric.functionRowBeamSplitCrossCheckPoint.x, Fabric.functionRowBeamSplitCrossCheckPoint.y, a.Points, 10f)) != null)
                {
                    ApplicationLogHelper.Info("*************** RowBeam start search beam handle = " + beamRow3.BeamList.First<XZAppBeam>().handle);
                    isDebugOpenBeamRow = true;
                }
                List<XZLine> normalLineList = new List<XZLine>();
                normalLineList.AddRange(dictionary[beamRow3.handle]);
                // Holds the lines of all other main rows; because Except is a set operation,
                // duplicates are dropped too.
                List<XZObject> crossBreakLineList = list4.Except<XZObject>(normalLineList).ToList<XZObject>();
                List<XZLine> mainCrossLineList = new List<XZLine>();
                if (dictionary2.ContainsKey(beamRow3.handle))
                {
                    mainCrossLineList.AddRange(dictionary2[beamRow3.handle]);
                }
                // Break connectors are removed from the row's own searched lines. They are kept in
                // mainCrossLineList, which this method uses only for debug drawing.
                normalLineList = normalLineList.Except<XZLine>(mainCrossLineList).ToList<XZLine>();
                // A foreach iteration variable cannot be passed by ref, so the row is copied into
                // a local. If the callee assigns a new instance, only this local changes, not the
                // element in allRowBeamList.
                XZ_BeamRow beamRow4 = beamRow3;
                // For main rows, the intersection search gets only the lines of other main rows
                // and passes null for the two extra line lists. The common-mark step then runs on
                // the same row with the shared list.
                this.GetSplitCrossNodeByIntersect(ref beamRow4, normalLineList, handleSplitBeamDic, crossBreakLineList, null, null, isDebugOpenBeamRow);
                GetSplitCrossNodeByCommonMark(ref beamRow4, commonPointList, isDebugOpenBeamRow);
                if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossMainRowBeamOpenDebug)
                {
                    this.DebugDrawSplitCross(beamRow4, handleSplitBeamDic, mainCrossLineList, normalLineList);
                }
            }
            // Saves the main-row split snapshot to a fixed DWG file.
            if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossMainRowBeamOpenDebug)
            {
                gra.SaveDwgFile(@"e:/调试显示主行梁拟分跨点.dwg");
            }
            // Greys out the drawing before the secondary-row split points are drawn.
            if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossVicRowBeamOpenDebug)
            {
                gra.DrawCADColorIndex = 2;
                ConSet.DebugMakeAllElementColorGray(gra);
            }
            foreach (XZ_BeamRow beamRow5 in list3)
            {
                bool flag3 = false;
                if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossVicRowBeamOpenDebug && beamRow5.BeamList.Find(a => ConSet.IsPointInPolyLine(Fabric.functionRowBeamSplitCrossCheckPoint.x, Fabric.functionRowBeamSplitCrossCheckPoint.y, a.Points, 10f)) != null)
                {
                    ApplicationLogHelper.Info("***************RowBeam split cross start search beam handle = " + beamRow5.BeamList.First<XZAppBeam>().handle);
                    flag3 = true;
                }
                // list16 holds the row's own segments. list17 holds the lines of the other
                // secondary rows. list18 adds every main-row line to list17, so a secondary row is
                // also tested against main rows.
                List<XZLine> list16 = new List<XZLine>();
                list16.AddRange(dictionary3[beamRow5.handle]);
                List<XZObject> list17 = list5.Except<XZObject>(list16).ToList<XZObject>();
                List<XZObject> list18 = new List<XZObject>();
                list18.AddRange(list4);
                list18.AddRange(list17);
                List<XZLine> list19 = new List<XZLine>();
                if (dictionary4.ContainsKey(beamRow5.handle))
                {
                    list19.AddRange(dictionary4[beamRow5.handle]);
                }
                // As in the main pass, this row's break connectors are taken out of the lines that
                // get searched.
                list16 = list16.Except<XZLine>(list19).ToList<XZLine>();
                // Copied to a local for the ref argument, for the same reason as in the main-row
                // loop.
                XZ_BeamRow beamRow6 = beamRow5;
                // Unlike the main pass, the main-row lines (list4) and this row's break connectors
                // (list19) are also passed as separate arguments.
                this.GetSplitCrossNodeByIntersect(ref beamRow6, list16, handleSplitBeamDic2, list18, list4, list19, flag3);
                GetSplitCrossNodeByCommonMark(ref beamRow6, commonPointList, flag3);
                if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossVicRowBeamOpenDebug)
                {
                    this.DebugDrawSplitCross(beamRow6, handleSplitBeamDic2, list19, list16);
                }
            }
            // Saves the secondary-row split snapshot to a fixed DWG file.
            if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossVicRowBeamOpenDebug)
            {
                gra.SaveDwgFile(@"e:/调试显示次行梁拟分跨点.dwg");
            }
            if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossOpenDebug)
            {
                gra.DrawCADColorIndex = 2;
                ConSet.DebugMakeAllElementColorGray(gra);
            }
            // GetSubCross runs on every row, main and secondary, only after both search passes
            // have finished, in allRowBeamList order.
            foreach (XZ_BeamRow beamRow7 in this.allRowBeamList)
            {
                this.GetSubCross(beamRow7);
                if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossOpenDebug)
                {
                    gra.DrawCADColorIndex = 2;
                    List<XZPoint> list20 = new List<XZPoint>();
                    // Debug only: redraws each resulting cross as a centerline between the
                    // midpoints of its top and bottom min points and of its max points. The
                    // crosses are chained with the same reverse-at-second and nearest-end rule as
                    // the first pass. Connectors are drawn in colour 5 and cross centerlines in
                    // colour 2.
                    for (int k = 0; k < beamRow7.CrossList.Count; k++)
                    {
                        XZ_BeamCross cross = beamRow7.CrossList[k];
                        XZPoint point7 = new XZPoint((cross.TopMinPoint.x + cross.BottomMinPoint.x) / 2.0, (cross.TopMinPoint.y + cross.BottomMinPoint.y) / 2.0);
                        XZPoint point8 = new XZPoint((cross.TopMaxPoint.x + cross.BottomMaxPoint.x) / 2.0, (cross.TopMaxPoint.y + cross.BottomMaxPoint.y) / 2.0);
                        if (k >= 1)
                        {
                            if (k == 1)
                            {
                                double num14 = Math.Min(list20.First<XZPoint>().DistanceTo(point7), list20.First<XZPoint>().DistanceTo(point8));
                                double num15 = Math.Min(list20.Last<XZPoint>().DistanceTo(point7), list20.Last<XZPoint>().DistanceTo(point8));
                                if (num14 < num15)
                                {
                                    list20.Reverse();
                                }
                            }
                            XZLine line5 = null;
                            if (list20.Last<XZPoint>().DistanceTo(point7) < list20.Last<XZPoint>().DistanceTo(point8))
                            {
                                line5 = new XZLine(list20.Last<XZPoint>(), point7);
                                list20.Add(point7);
                                list20.Add(point8);
                            }
                            else
                            {
                                line5 = new XZLine(list20.Last<XZPoint>(), point8);
                                list20.Add(point8);
                                list20.Add(point7);
                            }
                            XZLine line6 = new XZLine(point7, point8);
                            gra.DrawCADColorIndex = 5;
                            ConSet.DrawLineDebug(line5.MinPoint, line5.MaxPoint, gra, "", "", "", "", 10.0);
                            gra.DrawCADColorIndex = 2;
                            ConSet.DrawLineDebug(line6.MinPoint, line6.MaxPoint, gra, "", "", "", "", 0.0);
                        }
                        else
                        {
                            XZLine line7 = new XZLine(point7, point8);
                            gra.DrawCADColorIndex = 2;
                            ConSet.DrawLineDebug(line7.MinPoint, line7.MaxPoint, gra, "", "", "", "", 0.0);
                            list20.Add(point7);
                            list20.Add(point8);
                        }
                    }
                }
            }
            // Saves the final split-result snapshot to a fixed DWG file.
            if (Fabric.DebugStatus && Fabric.functionRowBeamSplitCrossOpenDebug)
            {
                gra.SaveDwgFile(@"e:/调试显示行梁分跨结果.dwg");
            }
            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info(".................................Leave RowBeamSplitCross .................................");
            }
        }
    }
}
