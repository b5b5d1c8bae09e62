/*
 * Displays check results as overlays on an MxDraw CAD control and backs the drawing up.
 * ShowStrongStripOrWarningItemDetail parses each result's segment strings and hands every pair of
 * segments to DrawErrorLineItem. DrawErrorLineItem draws two highlighted lines, a square frame
 * with corner brackets, and a label, then stores them under an id in drawErrorDict and counts
 * repeats in drawErrorCountDict. SaveAsDwgFile erases and forgets all of those overlays before
 * writing the DWG, so saved files carry none of them; BackupsDwgToLocalAndServer saves a temp copy
 * that BackupsDwgToServer uploads and then registers with a second POST.
 */
#pragma warning disable 1591

namespace GalriVia.App.Views.Architecture {
    using AxMxDrawXLib;
    using CAD;
    using Controls;
    using log4net;
    using ElviTia;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Net;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using MessageBox = System.Windows.Forms.MessageBox;
    using Panel = System.Windows.Controls.Panel;
    using Point = System.Windows.Point;
    using TextBox = System.Windows.Controls.TextBox;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using Model.Structure;
    using ClassListItem = GalriVia.App.Model.Structure.ClassList;
    using GalriVia.Common;

    public partial class ArchitectureCheck_FireView : BaseClass {

        /// <summary>
        /// Issues the CAD command for the chosen clear mode: command 2 for the rectangle radio
        /// button, command 1 otherwise. The chosen mode is remembered in lastClearTypeString.
        /// </summary>
        private void CheckClearType() {
            // While the pretreatment step is visible and the checked radio button matches the last
            // mode sent, nothing is re-issued. When that step is hidden, the command is always
            // sent again.
            if (this.Step_Pretreated.Visibility == Visibility.Visible&&(this.rb_deleteAsLayer.IsChecked==true&&this.lastClearTypeString.Equals("deleteAsLayer") || (this.rb_deleteAsRectangle.IsChecked==true&&this.lastClearTypeString.Equals("deleteAsRectangle"))))
                return;
            if (this.rb_deleteAsRectangle.IsChecked == true) {
                this.lastClearTypeString = "deleteAsRectangle";
                this.axMxDrawX.DoCommand(2);
            } else {
                this.lastClearTypeString = "deleteAsLayer";
                // Command 1 is sent once here, and a second time below when the layer radio button
                // is the checked one. If neither button is checked, it is sent only once.
                this.axMxDrawX.DoCommand(1);
                if (this.rb_deleteAsLayer.IsChecked == true) {
                    this.axMxDrawX.DoCommand(1);
                }
            }
        }
        
        /// <summary>
        /// Resets lineId1 to 0 before a check run.
        /// </summary>
        private void InitVariableforCheck()
        {
            this.lineId1 = 0;
        }
        
        /// <summary>
        /// In layer mode, erases every entity in the drawing that shares ent's layer, ent included;
        /// otherwise erases only ent. A null entity does nothing.
        /// </summary>
        private void DeleteEntOrLayer(MxDrawEntity ent)
        {
            if (ent == null)
                return;
            var ss1 = new MxDrawSelectionSet();
            if (this.rb_deleteAsLayer.IsChecked == true)
            {
                // The selection covers all entities in the drawing, with no filter, so the loop
                // below compares layer names one by one.
                ss1.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
                for (var i1 = 0; i1 < ss1.Count; i1++)
                {
                    var ent1 = ss1.Item(i1);
                    if (ent1.Layer.Equals(ent.Layer))
                        ent1.Erase();
                }
            }
            else
                ent.Erase();
        }
        
        /// <summary>
        /// Erases every overlay drawn by DrawErrorLineItem before saving, so the DWG holds only
        /// drawing content. Returns the result of the control's SaveDwgFile.
        /// </summary>
        public bool SaveAsDwgFile(string filename)
        {
            
            foreach (var lines in this.drawErrorDict.Values)
            {
                foreach (var line in lines)
                {
                    line.Erase();
                }
            }
            // Clearing both dictionaries means a later DrawErrorLineItem call with an old id draws
            // new entities instead of reusing the erased ones.
            this.drawErrorDict.Clear();
            this.drawErrorCountDict.Clear();
            this.axMxDrawX.UpdateDisplay();

            if (this.axMxDrawX.SaveDwgFile(filename))
                return true;
            return false;
        }
        
        /// <summary>
        /// Traces the points as one path and turns it into a polyline. It is closed unless
        /// isMakeClosed is false. A list with fewer than two points returns null. A call with only
        /// two arguments binds to the overload below, because C# prefers the candidate that needs
        /// no default argument.
        /// </summary>
        public MxDrawEntity DrawPLArea(AxMxDrawX axMxDrawX1, List<XZPoint> points, bool isMakeClosed = true)
        {
            if (points != null && points.Count < 2)
                return null;
            axMxDrawX1.PathMoveTo(points[0].x, points[0].y);
            for (var i = 1; i < points.Count; i++) {
                    
                axMxDrawX1.PathLineTo(points[i].x, points[i].y);
            }
            if (isMakeClosed)
                axMxDrawX1.PathMakeClosed();
            // DrawPathToPolyline returns an object id, and ObjectIdToObject turns that id back
            // into the entity that is returned.
            long at1 = axMxDrawX1.DrawPathToPolyline();
            return (MxDrawEntity)axMxDrawX1.ObjectIdToObject(at1);
        }
        
        /// <summary>
        /// Draws a semi-transparent hatch over the closed area given by the points. The hatch is
        /// kept in mxDrawMask1, so only one mask exists at a time. All drawing goes to
        /// this.axMxDrawX.
        /// </summary>
        public void DrawPLArea(AxMxDrawX axMxDrawX1, List<XZPoint> points)
        {
            // Any earlier mask is erased first, so calling this with fewer than two points simply
            // removes the current mask.
            if (this.mxDrawMask1 != null)
            {
                this.mxDrawMask1.Erase();
                this.mxDrawMask1 = null;
            }
            if (points != null && points.Count < 2)
                return;
            this.axMxDrawX.PathMoveTo(points[0].x, points[0].y);
            for (var i = 1; i < points.Count; i++) {
                    
                this.axMxDrawX.PathLineTo(points[i].x, points[i].y);
            }
            this.axMxDrawX.PathMakeClosed();
            long at1 = this.axMxDrawX.DrawPathToPolyline();
            var pl1 = (MxDrawPolyline)axMxDrawX.ObjectIdToObject(at1);
            // The outline polyline stays hidden; it is used for its area and vertex count, and
            // only the hatch is seen.
            pl1.Visible = false;
            if (pl1 != null)
            {
                // GetArea2 is divided by 1,000,000 and rounded to two places. For example,
                // 2,534,000 becomes 2.53.
                double ar1 = pl1.GetArea2() / 1000000;
                ar1 = Math.Round(ar1, 2);
                // The hatch is drawn only when the closed outline has more than two vertices,
                // which a two-point list does not give.
                if (pl1.NumVerts > 2)
                {
                    this.axMxDrawX.DrawCADColorIndex = 2;
                    this.axMxDrawX.PathMoveTo(points[0].x, points[0].y);
                    for (var i1 = 1; i1 < points.Count; i1++) {
                            
                        this.axMxDrawX.PathLineTo(points[i1].x, points[i1].y);
                    }
                    this.axMxDrawX.PathMakeClosed();
                    // The same points are traced again, because the earlier path was used up by
                    // DrawPathToPolyline; this time they become a hatch in CAD color index 2.
                    var ar_id = this.axMxDrawX.DrawPathToHatch(1);
                    var rb1 = new MxDrawResbuf();
                    this.mxDrawMask1 = (MxDrawEntity)this.axMxDrawX.ObjectIdToObject(ar_id);
                    // The resbuf carries the value 50 for the hatch's transparency property.
                    rb1.AddLong(50);
                    this.mxDrawMask1.SetProp("transparency", rb1);
                    MxDrawPoint xpt1;
                    MxDrawPoint xpt2;
                    pl1.GetBoundingBox(out xpt1, out xpt2);
                }
            }
        }
        
        /// <summary>
        /// Zooms to the box spanned by two corners in any order, padded by distzoom on every side.
        /// For example, xL=5000 and xR=1000 with the default 2000 give minx=-1000 and maxx=7000.
        /// </summary>
        private void ZoomMxDraw(double xL, double yL, double xR, double yR, double distzoom=2000)
        {
            double minx, miny, maxx, maxy;
            if (xL < xR) { minx = xL - distzoom; maxx = xR + distzoom; }
            else { minx = xR - distzoom; maxx = xL + distzoom; }
            if (yL < yR) { miny = yL - distzoom; maxy = yR + distzoom; }
            else { miny = yR - distzoom; maxy = yL + distzoom; }
            this.axMxDrawX.ZoomWindow(minx,miny,maxx,maxy);
        }
        
        /// <summary>
        /// Draws overlays for each result item and zooms to them. A null or empty list instead
        /// erases all overlays, clears both dictionaries and refreshes the view.
        /// </summary>
        private void ShowStrongStripOrWarningItemDetail(List<ClassListItem> resultItems,int classId)
        {
            if (resultItems == null || resultItems.Count == 0)
            {
                foreach (var lines in this.drawErrorDict.Values)
                {
                    foreach (var line in lines)
                    {
                        line.Erase();
                    }
                }
                this.drawErrorDict.Clear();
                this.drawErrorCountDict.Clear();
                this.axMxDrawX.UpdateDisplay();
                return;
            }
            var minx = double.MaxValue;
            var miny = double.MaxValue;
            var maxx = double.MinValue;
            var maxy = double.MinValue;
            var i = 0;
            var query = new List<QiangTListItem>();
            foreach (var jgwxItem in resultItems) {
                var id = "";
                var linelist = new List<MxDrawLine>();
                var childidList = new List<string>();
                // position is read two entries at a time. The first entry of each pair gives the
                // main segment and the second gives the segment passed as lineDown.
                for (var position_index = 0; position_index < jgwxItem.position.Count; position_index += 2)
                {
                    var line = (MxDrawLine)new ElviTia.MxDrawLine();
                    var sp = (MxDrawPoint)new ElviTia.MxDrawPoint();
                    var ep = (MxDrawPoint)new ElviTia.MxDrawPoint();
                    if (jgwxItem.position.Count < 2)
                        continue;
                    {
                        // Each entry has the form "(x,y)|(x,y)". For example, "(0,0)|(1000,0)"
                        // gives a start of (0,0) and an end of (1000,0).
                        var s_pt = jgwxItem.position[position_index].Split('|');
                        var e_pt = jgwxItem.position[position_index + 1].Split('|');
                        // If the first entry does not split into two parts, the whole method
                        // returns here, so no zoom or display update happens for items already
                        // drawn.
                        if (s_pt.Length != 2)
                            return;
                        var s_pt_str = s_pt[0];
                        var e_pt_str = s_pt[1];
                        // The overlay key is the raw start text plus the raw end text plus listId.
                        // The key of the first pair also becomes the list item's id, so equal
                        // segments in one list share a single overlay.
                        var id1 = s_pt_str + e_pt_str+jgwxItem.listId;
                        if (position_index==0)
                            id = id1;
                        var s1_pt = s_pt_str.TrimStart('(').TrimEnd(')').Split(',');
                        var e1_pt = e_pt_str.TrimStart('(').TrimEnd(')').Split(',');
                        sp.x = Convert.ToDouble(s1_pt[0]);
                        sp.y = Convert.ToDouble(s1_pt[1]);
                        ep.x = Convert.ToDouble(e1_pt[0]);
                        ep.y = Convert.ToDouble(e1_pt[1]);
                        
                        // The extent takes its minimum from the main segment's start point and its
                        // maximum from its end point.
                        minx = Math.Min(sp.x, minx);
                        miny = Math.Min(sp.y, miny);

                        maxx = Math.Max(ep.x, maxx);
                        maxy = Math.Max(ep.y, maxy);
                        
                        var sp2 = (MxDrawPoint)new ElviTia.MxDrawPoint();
                        var ep2 = (MxDrawPoint)new ElviTia.MxDrawPoint();
                        // The second entry of the pair is parsed the same way into the companion
                        // segment.
                        var s2_pt_str = e_pt[0];
                        var e2_pt_str = e_pt[1];
                        var s2_pt = s2_pt_str.TrimStart('(').TrimEnd(')').Split(',');
                        var e2_pt = e2_pt_str.TrimStart('(').TrimEnd(')').Split(',');
                        sp2.x = Convert.ToDouble(s2_pt[0]);
                        sp2.y = Convert.ToDouble(s2_pt[1]);
                        ep2.x = Convert.ToDouble(e2_pt[0]);
                        ep2.y = Convert.ToDouble(e2_pt[1]);
                    
                        line.StartPoint = sp;
                        line.EndPoint = ep;

                        var line2 = (MxDrawLine)new ElviTia.MxDrawLine();
                        line2.StartPoint = sp2;
                        line2.EndPoint = ep2;
                        
                        var describe = jgwxItem.description;
                        // A key that is already drawn is not drawn again; DrawErrorLineItem counts
                        // the repeat and merges the description into the tips.
                        this.DrawErrorLineItem(line, id1, describe, classId, line2);

                        linelist.Add(line);
                    
                        childidList.Add(id1);
                    }
                }
                // Collects the item's segments, their overlay keys, its description and errorId
                // into a list entry with a bottom border.
                var query_item = new QiangTListItem();
                query_item.id = id;
                query_item.childidList = childidList;
                query_item.title = jgwxItem.description;
                query_item.line = linelist;
                query_item.errorId=jgwxItem.errorId;
                if (i == resultItems.Count - 1)
                    query_item.item_border = new Thickness(0, 0, 0, 0);
                else
                    query_item.item_border = new Thickness(0, 0, 0, 1);
                query.Add(query_item);
            }

            if (resultItems.Count > 0) {
                // Zooms to the collected extent with the default 2000 padding on each side.
                this.ZoomMxDraw(minx, miny, maxx, maxy);
            }
            axMxDrawX.UpdateDisplay();
        }

        /// <summary>
        /// Draws, or re-shows, the overlay for one id. A new id gets the two lines, a square frame,
        /// four corner brackets and a label, all in orange when classid is negative and red
        /// otherwise. Each piece carries describe in its "tip" xdata. A known id only has its count
        /// raised and its entities made visible again.
        /// </summary>
        private void DrawErrorLineItem(MxDrawLine line, string id, string describe, int classid,MxDrawLine lineDown)
        {
            var startx = Convert.ToDouble(line.StartPoint.x);
            var starty = Convert.ToDouble(line.StartPoint.y);
            var endx = Convert.ToDouble(line.EndPoint.x);
            var endy = Convert.ToDouble(line.EndPoint.y);
            // For a repeated id, describe is added after a "|" only when the tip is non-empty and
            // does not already contain it. The tip text is later split on "|" by
            // ShowStrongStripOrWarningItemDetailDiscribe.
            if (this.drawErrorDict.ContainsKey(id))
            {
                int errorIndex = this.drawErrorCountDict[id];
                errorIndex++;
                this.drawErrorCountDict[id] = errorIndex;
                foreach (var entity in this.drawErrorDict[id])
                {
                    entity.Visible = true;
                    string tipsText;
                    entity.GetxDataString("tip", 0, out tipsText);
                    if (!string.IsNullOrEmpty(tipsText))
                    {
                        if (tipsText.IndexOf(describe) < 0)
                            entity.SetxDataString("tip", 0, tipsText + "|" + describe);
                    }
                }
            }
            else
            {
                var drawEntities = new List<MxDrawEntity>();
                if (classid < 0)
                {
                    this.axMxDrawX.DrawColor = System.Drawing.Color.FromArgb(0xff, 153, 0);
                }
                else
                {
                    this.axMxDrawX.DrawColor = System.Drawing.Color.Red;
                }
                var addwidth = 40;
                var sp = (MxDrawPoint)new ElviTia.MxDrawPoint();
                var ep = (MxDrawPoint)new ElviTia.MxDrawPoint();
                if (Math.Abs(starty - endy) < Math.Abs(startx - endx))
                {
                    sp.x = startx;
                    sp.y = (starty > endy ? starty + addwidth : starty - addwidth);

                    ep.x = endx;
                    ep.y = (starty > endy ? endy - addwidth : endy + addwidth);
                }
                else
                {
                    sp.x = (startx > endx ? startx + addwidth : startx - addwidth);
                    sp.y = starty;

                    ep.x = (startx > endx ? endx - addwidth : endx + addwidth);
                    ep.y = endy;
                }

                double texthight = 10;

                this.axMxDrawX.LineWidth = 5;
                this.axMxDrawX.LineType = "Continuous";
                // Both segments are drawn as width-5 continuous lines, and their entities are
                // fetched by id so that tips can be attached.
                var lineobjid = this.axMxDrawX.DrawLine(line.StartPoint.x, line.StartPoint.y, line.EndPoint.x, line.EndPoint.y);
                var lineobjid2 = this.axMxDrawX.DrawLine(lineDown.StartPoint.x, lineDown.StartPoint.y, lineDown.EndPoint.x, lineDown.EndPoint.y);
                var cadtext2 = (MxDrawEntity)this.axMxDrawX.ObjectIdToObject(lineobjid);
                var cadtext3 = (MxDrawEntity)this.axMxDrawX.ObjectIdToObject(lineobjid2);
                cadtext2.SetxDataString("tip", 0, describe);
                cadtext3.SetxDataString("tip", 0, describe);
                drawEntities.Add(cadtext2);
                drawEntities.Add(cadtext3);
                
                double minLength = 600.0;
                // The longer segment sets the frame's main span; when the lengths are equal, line
                // counts as the longer one.
                MxDrawLine longerLine2 = line.GetLength2() >= lineDown.GetLength2() ? line : lineDown;
                MxDrawLine shorterLine2 = line.GetLength2() < lineDown.GetLength2() ? line : lineDown; 
                Double resultX=0;
                Double resultY=0;
                Double resultX2=0;
                Double resultY2=0;

                // ConSet.CalPfoot is given each end of the longer segment together with both ends
                // of the shorter one; its two outputs form shortLine.
                ConSet.CalPfoot(longerLine2.StartPoint.x, longerLine2.StartPoint.y, shorterLine2.StartPoint.x, shorterLine2.StartPoint.y, shorterLine2.EndPoint.x, shorterLine2.EndPoint.y,out  resultX,out  resultY);

                ConSet.CalPfoot(longerLine2.EndPoint.x, longerLine2.EndPoint.y, shorterLine2.StartPoint.x, shorterLine2.StartPoint.y, shorterLine2.EndPoint.x, shorterLine2.EndPoint.y,out  resultX2,out  resultY2);

                MxDrawLine shortLine = (MxDrawLine)new ElviTia.MxDrawLine();
                var footStart = (MxDrawPoint)new ElviTia.MxDrawPoint();
                var footEnd = (MxDrawPoint)new ElviTia.MxDrawPoint();
                footStart.x = resultX;
                footStart.y = resultY;
                footEnd.x = resultX2;
                footEnd.y = resultY2;
                shortLine.StartPoint = footStart;
                shortLine.EndPoint = footEnd;
                
                double length1 = longerLine2.GetLength2();
                double length2 = shortLine.GetLength2(); 

                //计算起始边和结束边的头尾调整值
                double angle1 = -(length1 - minLength) / 2;
                double angle2 = -(length2 - minLength) / 2;
                // In both branches the value works out to (600 - length) / 2. For example, a
                // length of 1000 gives -200 and a length of 400 gives 100; the value goes to
                // CADSSet.LongerLine for both ends.
                if (length1 < minLength)
                    angle1 = (minLength - length1) / 2;
                if (length2 < minLength)
                    angle2 = (minLength - length2) / 2;

                var longerExtendline = CADSSet.LongerLine(longerLine2, angle1, angle1);
                var longerExtendline2 = CADSSet.LongerLine(shortLine, angle2, angle2);
                //构建框

                double minx = Math.Min(Math.Min(longerExtendline.StartPoint.x, longerExtendline.EndPoint.x), Math.Min(longerExtendline2.StartPoint.x, longerExtendline2.EndPoint.x));
                double miny = Math.Min(Math.Min(longerExtendline.StartPoint.y, longerExtendline.EndPoint.y), Math.Min(longerExtendline2.StartPoint.y, longerExtendline2.EndPoint.y));
                double maxx = Math.Max(Math.Max(longerExtendline.StartPoint.x, longerExtendline.EndPoint.x), Math.Max(longerExtendline2.StartPoint.x, longerExtendline2.EndPoint.x));
                double maxy = Math.Max(Math.Max(longerExtendline.StartPoint.y, longerExtendline.EndPoint.y), Math.Max(longerExtendline2.StartPoint.y, longerExtendline2.EndPoint.y));

                // The box around all four adjusted endpoints is padded by 300 on each side.
                double distanceX = 300;
                minx -= distanceX;
                miny -= distanceX;
                maxx += distanceX;
                maxy += distanceX;

                // The shorter side is widened evenly on both ends to make the frame square. For
                // example, a width of 1000 and a height of 600 give 200 more above and 200 more
                // below, making the frame 1000 by 1000.
                if ((maxx - minx) > (maxy - miny))
                {
                    double value = (maxx - minx) - (maxy - miny);
                    miny -= value / 2;
                    maxy += value / 2;
                }
                else if ((maxx - minx) < (maxy - miny))
                {
                    double value = (maxy - miny) - (maxx - minx);
                    minx -= value / 2;
                    maxx += value / 2;
                }

                // texthight (10) is the frame's line width, not a text size.
                this.axMxDrawX.LineWidth = texthight;

                this.axMxDrawX.PathMoveTo(minx, miny);
                this.axMxDrawX.PathLineTo(minx,maxy);
                this.axMxDrawX.PathLineTo(maxx, maxy);
                this.axMxDrawX.PathLineTo(maxx, miny);
                this.axMxDrawX.PathMakeClosed();
                long lr1 = this.axMxDrawX.DrawPathToPolyline();
                MxDrawPolyline pllimit = (MxDrawPolyline)this.axMxDrawX.ObjectIdToObject(lr1);
                // The resbuf is created from its COM class id and carries 0 for the "drawOrder"
                // property. The same resbuf is reused for the brackets and the label.
                var rb1 = (MxDrawResbuf)System.Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("1F9AC4CF-183E-4F49-A677-F9B201808635")));
                rb1.AddLong(0);
                pllimit.SetProp("drawOrder", rb1);

                // Each corner bracket is an L with arms 100 long, drawn 20 wide and set 60 inside
                // the frame corner.
                var delta = 20.0;
                var pdlength = 100.0;
                
                double offset = 60;
                
                this.axMxDrawX.LineType = "Continuous";
                this.axMxDrawX.LineWidth = delta;
                // The brackets are drawn at the bottom-left, top-left, bottom-right and top-right
                // corners, with each arm pointing along the frame edges.
                this.axMxDrawX.PathMoveTo(minx + offset, miny + offset + pdlength);
                this.axMxDrawX.PathLineTo(minx + offset, miny + offset);
                this.axMxDrawX.PathLineTo(minx + offset + pdlength, miny + offset);
                long bcad1 = this.axMxDrawX.DrawPathToPolyline();
                MxDrawPolyline pl1 = (MxDrawPolyline)this.axMxDrawX.ObjectIdToObject(bcad1);
                this.axMxDrawX.PathMoveTo(minx + offset, maxy - offset - pdlength);
                this.axMxDrawX.PathLineTo(minx + offset, maxy - offset); 
                this.axMxDrawX.PathLineTo(minx + offset + pdlength, maxy - offset);
                long bcad2 = this.axMxDrawX.DrawPathToPolyline();
                MxDrawPolyline pl2 = (MxDrawPolyline)this.axMxDrawX.ObjectIdToObject(bcad2);
                this.axMxDrawX.PathMoveTo(maxx - offset, miny + offset + pdlength);
                this.axMxDrawX.PathLineTo(maxx - offset, miny + offset);
                this.axMxDrawX.PathLineTo(maxx - offset - pdlength, miny + offset);
                long bcad3 = this.axMxDrawX.DrawPathToPolyline();
                MxDrawPolyline pl3 = (MxDrawPolyline)this.axMxDrawX.ObjectIdToObject(bcad3);
                this.axMxDrawX.PathMoveTo(maxx - offset, maxy - offset - pdlength);
                this.axMxDrawX.PathLineTo(maxx - offset, maxy - offset);
                this.axMxDrawX.PathLineTo(maxx - offset - pdlength, maxy - offset);
                long bcad4 = this.axMxDrawX.DrawPathToPolyline();
                MxDrawPolyline pl4 = (MxDrawPolyline)this.axMxDrawX.ObjectIdToObject(bcad4);
                pl1.SetProp("drawOrder", rb1);
                pl2.SetProp("drawOrder", rb1);
                pl3.SetProp("drawOrder", rb1);
                pl4.SetProp("drawOrder", rb1);
                if (pl1 != null)
                {
                    pl1.SetxDataString("tip", 0, describe);
                }
                if (pl2 != null)
                {
                    pl2.SetxDataString("tip", 0, describe);
                }
                if (pl3 != null)
                {
                    pl3.SetxDataString("tip", 0, describe);
                }
                if (pl4 != null)
                {
                    pl4.SetxDataString("tip", 0, describe);
                }
                drawEntities.Add(pl1 as MxDrawEntity);
                drawEntities.Add(pl2 as MxDrawEntity);
                drawEntities.Add(pl3 as MxDrawEntity);
                drawEntities.Add(pl4 as MxDrawEntity);

                //绘制text
                var textpoit = (MxDrawPoint)new ElviTia.MxDrawPoint();
                textpoit.x = (minx + maxx) / 2;
                // The label is centred horizontally. Subtracting 100 before halving puts it 50
                // below the frame's middle, and the DrawText call uses a height of 100.
                textpoit.y = (miny + maxy - 100) / 2;

                this.axMxDrawX.LineWidth = 1;
                // The label text depends only on the sign of classid, the same test that picked
                // the draw color.
                var showText = classid < 0 ? "点击黄线" : "点击红线";
                var objidText = this.axMxDrawX.DrawText(textpoit.x, textpoit.y, showText, 100, 0, 1, 2);
                var aText = (MxDrawText)this.axMxDrawX.ObjectIdToObject(objidText);
                if (aText != null)
                {
                    aText.SetProp("drawOrder", rb1);
                    aText.SetxDataString("tip", 0, describe);
                }

                drawEntities.Add(aText as MxDrawEntity);
                // lr1 is the frame's id, so this is the frame polyline again, added as the last
                // entity of the group.
                var driftPL1 = (MxDrawEntity)this.axMxDrawX.ObjectIdToObject(lr1);
                drawEntities.Add(driftPL1);
                if (driftPL1 != null)
                {
                    driftPL1.SetxDataString("tip", 0, describe);
                }
                // The entity list is stored under id with a count of 1. Add fails on a key that
                // exists, but this branch is only reached when the key is absent.
                this.drawErrorDict.Add(id, drawEntities);
                this.drawErrorCountDict.Add(id, 1);


            }
        }

        /// <summary>
        /// Fills the detail popup from a tip string of "|"-separated "errorId$message" parts.
        /// Entities linked to an errorId are shown and zoomed to; the previously shown ones are
        /// hidden first.
        /// </summary>
        private void ShowStrongStripOrWarningItemDetailDiscribe(string s,bool isCenter=true)
        {
            // Entities made visible by the previous call are hidden before the new tips are
            // handled.
            this.tipsList.Clear();
            foreach (var ent in this.lastVisibleEntityList)
            {
                ent.Visible = false;
            }
            if (!string.IsNullOrEmpty(s))
            {
                var tips = s.Split('|');
                for (var i = 0; i < tips.Length; i++)
                {
                    // Parts shorter than three characters are skipped, since the shortest usable
                    // part looks like "1$x".
                    if (tips[i].Length < 3)
                        continue;
                    var tipItem = new ErrorObject();
                    tipItem.ID = "";
                    // For example, "12$Wall too thin" gives errorId 12 and Msg1 "Wall too thin".
                    // Convert.ToInt32 throws when the part before "$" is not a number.
                    var tips1 = tips[i].Split('$');
                    if (tips1.Length == 0)
                        continue;
                    {
                        tipItem.Index = this.tipsList.Count + 1;
                        tipItem.Msg1 = tips1[1];
                        tipItem.MsgAll = tips[i];
                        tipItem.IsVisible = Visibility.Collapsed;
                        tipItem.RightWidth = 50;
                        tipItem.TextWidth = 260;
                        tipItem.errorId = Convert.ToInt32(tips1[0]);
                        // When an errorId has linked entities, they replace lastVisibleEntityList
                        // and are shown. With several such parts, the view ends on the last part's
                        // entities.
                        if (this.errorId2MxEntityDict.ContainsKey(tipItem.errorId))
                        {
                            this.lastVisibleEntityList = this.errorId2MxEntityDict[tipItem.errorId];
                            foreach (var ent1 in this.lastVisibleEntityList)
                            {
                                ent1.Visible = true;
                            }
                            if (this.lastVisibleEntityList.Count > 0)
                            {
                                MxDrawPoint minPt;
                                MxDrawPoint maxPt;
                                // Only the first linked entity's bounding box sets the zoom,
                                // padded by 2000 on each side.
                                this.lastVisibleEntityList.First().GetBoundingBox(out minPt, out maxPt);
                                this.axMxDrawX.ZoomWindow(minPt.x - 2000, minPt.y - 2000, maxPt.x + 2000, maxPt.y + 2000);
                            }
                        }
                        tipItem.item_borderSubButtom = new Thickness(0, 0, 1, 0);
                        // IsVisible was just set to Collapsed, so this branch runs for every item,
                        // leaving RightWidth 0, TextWidth 310 and no bottom sub-border.
                        if (tipItem.IsVisible != Visibility.Visible || tipItem.errorId <= 0)
                        {
                            tipItem.RightWidth = 0;
                            tipItem.TextWidth = 310;
                            tipItem.item_borderSubButtom = new Thickness(0, 0, 0, 0);
                        }
                        // The right sub-border appears only while the finish-recheck button is
                        // visible and the errorId is positive.
                        if (this.btn_FinishRecheck.Visibility != Visibility.Visible || tipItem.errorId <= 0)
                            tipItem.item_borderSub = new Thickness(0, 0, 0, 0);
                        else
                            tipItem.item_borderSub = new Thickness(0, 0, 1, 0);
                        tipItem.SubVisible = Visibility.Collapsed;
                        // The last part, when there are several, and a lone part get no bottom
                        // border; the others get a 2-unit bottom border.
                        if (i>0&&i == (tips.Length - 1)||tips.Length==1)
                            tipItem.item_border = new Thickness(0, 0, 0, 0);
                        else
                            tipItem.item_border = new Thickness(0, 0, 0, 2);
                        this.tipsList.Add(tipItem);
                    }
                }
                this.listBox_DetailDiscribeList.ItemsSource = this.tipsList;
                this.listBox_DetailDiscribeList.Items.Refresh();
                if (tipsList.Count == 0)
                    return;
                // Closing and reopening the popup makes it show again and take the new placement
                // even if it was already open.
                this.popup_StrongStripOrWarningDetailDiscribe.IsOpen = false;
                this.popup_StrongStripOrWarningDetailDiscribe.IsOpen = true;
                // isCenter picks a placement at the popup's centre point with fixed offsets;
                // otherwise it opens next to the mouse.
                if (isCenter)
                {
                    this.popup_StrongStripOrWarningDetailDiscribe.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
                    this.popup_StrongStripOrWarningDetailDiscribe.VerticalOffset = 200;
                    this.popup_StrongStripOrWarningDetailDiscribe.HorizontalOffset = 40;
                }
                else
                {
                    this.popup_StrongStripOrWarningDetailDiscribe.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
                    this.popup_StrongStripOrWarningDetailDiscribe.VerticalOffset = 30;
                    this.popup_StrongStripOrWarningDetailDiscribe.HorizontalOffset = -80;
                }
            }
            axMxDrawX.UpdateDisplay();
        }

        /// <summary>
        /// Saves the drawing to a temp DWG and uploads it when the save succeeds. Saving removes
        /// all error overlays, as SaveAsDwgFile does.
        /// </summary>
        private void BackupsDwgToLocalAndServer(bool isChanged=false)
        {
            // Backups go to an "xzst" folder under the user's temp path, which is created on first
            // use.
            var temppath = Path.GetTempPath() + "xzst";
            if (!Directory.Exists(temppath))
                Directory.CreateDirectory(temppath);
            var path = Path.Combine(temppath, DateTime.Now.ToString("yyyyMMddhhmmss") + "_tmp.dwg");
            // With isChanged, the last backup path is overwritten; otherwise the new timestamped
            // path is stored as lastFilePath for later calls.
            if (isChanged)
                path = this.lastFilePath;
            else
                this.lastFilePath = path;
            if (this.SaveAsDwgFile(path))
            {
                BackupsDwgToServer(path);
            }
        }
        
        /// <summary>
        /// Uploads the file, then reports the returned file_info to the after-save API with the
        /// current check id and token. Failures are shown in message boxes or logged; none are
        /// thrown to the caller.
        /// </summary>
        private void BackupsDwgToServer(string path)
        {
            // An empty path falls back to temp_up.dwg in the temp folder.
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Path.GetTempPath(), "temp_up.dwg");

            try
            {
                var up = new WebClient();
                // UploadFile posts the file as multipart form data and returns the response body
                // as bytes, decoded here with the system's default encoding.
                var response = up.UploadFile(HttpUtility.UPLOAD_URL, "POST", path);
                var str = System.Text.Encoding.Default.GetString(response);
                var deserializeObject = JsonConvert.DeserializeObject<UploadRet>(str);
                var errorcode = deserializeObject.errorcode;
                // Codes 20 and 10 from the upload end the method with a message, -1 goes on to the
                // second request, and any other code shows a message and stops.
                switch (errorcode)
                {
                    case 20:
                        MessageBox.Show("文件超过大小限制");
                        return;
                    case 10:
                        MessageBox.Show("没有上传文件");
                        return;
                    case -1:
                        NameValueCollection postValues = new NameValueCollection();
                        postValues.Add("token", HttpUtility.TOKEN);
                        postValues.Add("check_id", this.checkedId.ToString());
                        postValues.Add("file_info", deserializeObject.file_info);
                        // The second request sends token, check_id and file_info, passing 45000 as
                        // the timeout argument.
                        str = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_AFTERSAVEFILE,postValues,45000);
                        // An empty reply or "-1000" ends the method without a message.
                        if (str == "" || str == "-1000")
                            return;
                        var deserialize = JsonConvert.DeserializeObject<UpdateFileRet>(str);
                        if (deserialize == null)
                        {
                            MessageBox.Show("登录失败，服务器连接不上，请检查网络后再试！");
                            return;
                        }
                        // Codes 1, 10, 20 and 30 only show a message. Break leaves just this inner
                        // switch, so file_info is still stored below for every code.
                        errorcode = deserialize.errorcode;
                        switch (errorcode)
                        {
                            case 1:
                                MessageBox.Show("系统维护中,请稍后重试!");
                                break;
                            case 10:
                                MessageBox.Show("登录过期，请重新登录!");
                                break;
                            case 20:
                                MessageBox.Show("连接服务器异常，请检查网络");
                                break;
                            case 30:
                                MessageBox.Show("连接服务器异常，请检查网络!");
                                break;
                        }
                        // The file_info from the upload reply is kept in fileInfoForMD5.
                        this.fileInfoForMD5 = deserializeObject.file_info;
                        break;
                    default:
                        MessageBox.Show("上传遇到未知返回");
                        return;
                }
            }
            catch (Exception ex)
            {
                // Network, file and JSON errors are logged and swallowed, so a failed backup does
                // not interrupt the view.
                ApplicationLogHelper.Error(ex);
            }
            
        }
    }
    
}

#pragma warning restore 1591
