/*
 * Holds CAD helper methods for a partial WPF view that drives two MxDraw controls: axMxDrawX and
 * axMxDrawX2, chosen by an isJss flag or a type number. IsGujin groups thick two-vertex polylines
 * with near-parallel neighbours. drawArea draws tagged error markers on debugLayer and records
 * them in drawErrorDict, drawErrorCountDict and the two line dictionaries. SaveAsDwgFile and
 * clearCADLine erase those markers. The explode helpers break blocks, proxy entities and polylines
 * into plain entities, moving layer-0 pieces onto numbered "E" layers through the shared layerId
 * counter. The remaining methods zoom, update the progress bar, recolour buttons and show one-shot
 * guidance dialogs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ElviTia;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using GalriVia.App.CAD;
using GalriVia.App.Common;
using GalriVia.App.Controls;
using GalriVia.App.Views.Pop;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using System.Windows.Media.Imaging;
using System.Net;
using System.Runtime.Remoting;
using System.Net.NetworkInformation;
using System.Windows.Threading;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// StructureCheckView_ComputeBook.xaml 的交互逻辑
    /// </summary>
    public partial class StructureCheckView_ComputeBook : BaseClass
    {
        /// <summary>
        /// Returns true when pl and at least two other qualifying polylines form a parallel group;
        /// in that case ent plus those polylines are appended to delEntList. On false, delEntList
        /// is left untouched. The caller passes the same drawing item as pl and as ent, since ent
        /// is only added to the result list.
        /// </summary>
        private bool IsGujin(MxDrawPolyline pl, MxDrawEntity ent, List<MxDrawEntity> delEntList)
        {
            List<MxDrawEntity> lst_double_line = new List<MxDrawEntity>();
            lst_double_line.Add(ent);
            // The seed must have constant width with 20 <= width < 110 and length in [145,
            // Fabric.MAX_LIANG_MARGIN), and be an open polyline with exactly two vertices; any
            // other shape returns false at once.
            double len1 = pl.GetLength2();
            double start_width1 = 0, end_width1 = 0;
            pl.GetWidthsAt(0, out start_width1, out end_width1);
            if (start_width1 >= 20 &&
                start_width1 < 110 &&
                start_width1 == end_width1 &&
                len1 < Fabric.MAX_LIANG_MARGIN &&
                len1 >= 145 && pl.NumVerts == 2 && !pl.IsClosed())
            {
                // The two vertices become a plain line so the CADSSet and ConSet line helpers can
                // work on it.
                var line1 = (MxDrawLine)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawLine).GUID));
                line1.StartPoint = pl.GetPointAt((short)0);
                line1.EndPoint = pl.GetPointAt((short)1);
                // The line is passed to LongerLine with len1 for both ends, and
                // ConSet.GetParallelLine is then given an offset of len1 + 20. The four corner
                // values it returns set the area that is searched for partner polylines.
                var line1_long = CADSSet.LongerLine(line1, len1, len1);
                double x1 = 0, y1 = 0, x2 = 0, y2 = 0, x3 = 0, y3 = 0, x4 = 0, y4 = 0;
                ConSet.GetParallelLine(line1_long.StartPoint.x, line1_long.StartPoint.y, line1_long.EndPoint.x, line1_long.EndPoint.y, len1 + 20, ref x1, ref y1, ref x2, ref y2, ref x3, ref y3, ref x4, ref y4);

                var minPoint = (MxDrawPoint)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawPoint).GUID));
                var maxPoint = (MxDrawPoint)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawPoint).GUID));
                // Takes the axis-aligned box around the four corners, so the order in which
                // GetParallelLine returns them does not matter.
                minPoint.x = Math.Min(Math.Min(x1, x2), Math.Min(x3, x4));
                minPoint.y = Math.Min(Math.Min(y1, y2), Math.Min(y3, y4));
                maxPoint.x = Math.Max(Math.Max(x1, x2), Math.Max(x3, x4));
                maxPoint.y = Math.Max(Math.Max(y1, y2), Math.Max(y3, y4));

                // A crossing selection limited to LWPOLYLINE, so partners that only touch the box
                // are also found.
                var entsInRect = CADSSet.GetEntsBySSetByCrossingByEntType("LWPOLYLINE", maxPoint, minPoint);
                foreach (MxDrawPolyline pl2 in entsInRect)
                {
                    double len2 = pl2.GetLength2();
                    // A candidate's length must be within 20 of the seed, and it must not be the
                    // seed itself (matched by handle). For example, with a 3000 seed, lengths 2980
                    // to 3020 pass.
                    if (Math.Abs(len2 - len1) <= 20 && !pl2.handle.Equals(pl.handle))
                    {
                        var tmpLine = (MxDrawLine)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawLine).GUID));
                        double start_width2 = 0, end_width2 = 0;
                        pl2.GetWidthsAt(0, out start_width2, out end_width2);
                        // Partners must pass the same width and shape tests as the seed, except
                        // the lower length bound is strict (> 145 here, >= 145 for the seed).
                        if (start_width2 >= 20 &&
                            start_width2 < 110 &&
                            start_width2 == end_width2 &&
                            len2 < Fabric.MAX_LIANG_MARGIN &&
                            len2 > 145 && pl2.NumVerts == 2 && !pl2.IsClosed())
                        {
                            tmpLine.StartPoint = pl2.GetPointAt((short)0);
                            tmpLine.EndPoint = pl2.GetPointAt((short)1);
                        }
                        else
                            continue;
                        // The candidate is passed to LongerLine with -10 at both ends before the
                        // overlap test with the seed line; the unmodified tmpLine is kept for the
                        // angle and distance checks.
                        var tmpLine_long = CADSSet.LongerLine(tmpLine, -10, -10);
                        if (CADSSet.isLineInLineNotRepeat(line1, tmpLine_long))
                        {
                            // The angle returned by TwoLineAngle is passed through
                            // ConSet.TransferAngle. The result is then treated as parallel when it
                            // lies within 0.01 of 0 or of PI, so lines drawn in opposite
                            // directions also match.
                            double angle2 = CADSSet.TwoLineAngle(line1.StartPoint, line1.EndPoint, tmpLine.StartPoint, tmpLine.EndPoint);
                            angle2 = ConSet.TransferAngle(angle2);
                            // w2 is the distance from the seed's start point to the candidate
                            // line, as computed by GetCXDistLine; this is the gap between the two
                            // members of a pair.
                            double w2 = ConSet.GetCXDistLine(line1.StartPoint.x, line1.StartPoint.y, tmpLine.StartPoint.x, tmpLine.StartPoint.y, tmpLine.EndPoint.x, tmpLine.EndPoint.y);
                            if (angle2 < 0.01 || Math.PI - angle2 < 0.01)
                            {
                                // Only gaps strictly between 30 and 592.5 count. For example, a
                                // parallel partner 200 away is added, while one 600 away is
                                // ignored.
                                if (w2 < 592.5 && w2 > 30)
                                    lst_double_line.Add((MxDrawEntity)(object)pl2);
                            }
                        }
                    }
                }
                // A count of 3 means the seed plus at least two partners; the seed with a single
                // partner is not enough.
                if (lst_double_line.Count >= 3)
                {
                    delEntList.AddRange(lst_double_line);
                    return true;
                }
            }
            return false;
        }
        public bool SaveAsDwgFile(string path, bool isJss)
        {
            // Every marker that drawArea recorded is erased before saving, and both tracking
            // dictionaries are emptied.
            foreach (List<MxDrawEntity> entlist in drawErrorDict.Values)
            {
                foreach (MxDrawEntity entOne in entlist)
                {
                    entOne.Erase();
                }
            }
            drawErrorDict.Clear();
            drawErrorCountDict.Clear();
            // isJss chooses which control's drawing is redrawn and written to path; the return
            // value is that control's SaveDwgFile result.
            if (!isJss)
            {
                axMxDrawX.UpdateDisplay();
                return axMxDrawX.SaveDwgFile(path);
            }
            else
            {
                axMxDrawX2.UpdateDisplay();
                return axMxDrawX2.SaveDwgFile(path);
            }
        }
        public void DrawPLArea(AxMxDrawXLib.AxMxDrawX axMxDrawX1, List<XZPoint> points, bool isMakeClosed = true)
        {
            // At least two points are needed to form a path; a null or shorter list draws nothing.
            if (points == null || points.Count < 2)
                return;
            axMxDrawX1.PathMoveTo(points[0].x, points[0].y);
            for (int i = 1; i < points.Count; i++)
            {
                axMxDrawX1.PathLineTo(points[i].x, points[i].y);
            }
            // When isMakeClosed is true, the path gets a closing segment from the last point back
            // to the first.
            if (isMakeClosed)
                axMxDrawX1.PathMakeClosed();
            // The path is turned into one polyline entity. It is drawn with the control's current
            // colour and width settings, then moved to debugLayer with a Continuous line type.
            long id = axMxDrawX1.DrawPathToPolyline();
            var pl2 = (MxDrawEntity)axMxDrawX1.ObjectIdToObject(id);
            pl2.Layer = debugLayer;
            pl2.LineType = "Continuous";
        }
        private void ZoomMxDraw(double xL, double yL, double xR, double yR, double distzoom = 2000, AxMxDrawXLib.AxMxDrawX amd = null)
        {
            double xMin;
            double yMin;

            double xMax;
            double yMax;

            // The corners may be given in either order; each axis is sorted and then padded by
            // distzoom. For example, (100,500) and (50,200) with the default 2000 give the window
            // x -1950..2100, y -1800..2500.
            if (xL < xR)
            {
                xMin = xL - distzoom;
                xMax = xR + distzoom;
            }
            else
            {
                xMin = xR - distzoom;
                xMax = xL + distzoom;
            }

            if (yL < yR)
            {
                yMin = yL - distzoom;
                yMax = yR + distzoom;
            }
            else
            {
                yMin = yR - distzoom;
                yMax = yL + distzoom;
            }

            // With no control passed, the left control axMxDrawX is zoomed.
            if (amd == null)
                axMxDrawX.ZoomWindow(xMin, yMin, xMax, yMax);
            else
                amd.ZoomWindow(xMin, yMin, xMax, yMax);
        }
        private void SetProgressBarValue(string text, int meter, int panelLen = 0)
        {
            // The meter value is always applied, while an empty text keeps the label that is
            // already shown; panelLen is not read.
            progressBarView.SetProgressBarValue(meter);
            if (!string.IsNullOrEmpty(text))
                progressBarView.SetProgressBarText(text);
        }
        private void SetProgressBarValueTwo(string text, string text2, int meter, int panelLen = 0)
        {
            progressBarView.SetProgressBarValue(meter);
            // Each of the two labels is replaced only when its own text is non-empty, so either
            // one can be kept unchanged.
            if (!string.IsNullOrEmpty(text))
                progressBarView.SetProgressBarText(text);
            if (!string.IsNullOrEmpty(text2))
                progressBarView.SetProgressBarTextTwo(text2);
        }
        private void drawArea(AxMxDrawXLib.AxMxDrawX amd, MxDrawLine line, string id, string describe, int classid, MxDrawLine lineDown)
        {
            // Only one marker is drawn per id; later calls with the same id do nothing while the
            // id is still in drawErrorDict.
            if (drawErrorDict.ContainsKey(id))
                return;

            // Class 10 markers are orange; every other class is red.
            if (classid == 10)
            {
                amd.DrawColor = System.Drawing.Color.FromArgb(255, 153, 0);
            }
            else
            {
                amd.DrawColor = System.Drawing.Color.Red;
            }
            List<MxDrawEntity> entlist = new List<MxDrawEntity>();
            //框的距离
            double dist = 10;
            amd.LineWidth = 5;
            amd.LineType = "Continuous";
            // Both source lines are redrawn at width 5 so the flagged pair stands out.
            long lineId = amd.DrawLine(line.StartPoint.x, line.StartPoint.y, line.EndPoint.x, line.EndPoint.y);
            long lineId2 = amd.DrawLine(lineDown.StartPoint.x, lineDown.StartPoint.y, lineDown.EndPoint.x, lineDown.EndPoint.y);
            var ent1 = (MxDrawEntity)amd.ObjectIdToObject(lineId);
            var ent2 = (MxDrawEntity)amd.ObjectIdToObject(lineId2);
            ent1.Layer = debugLayer;
            ent2.Layer = debugLayer;
            // Each marker entity carries the description under xdata "tip" and the id under
            // "pkey", which lets a click on any part of the marker be traced back to its error.
            ent1.SetxDataString("tip", 0, describe);
            ent2.SetxDataString("tip", 0, describe);
            ent1.SetxDataString("pkey", 1, id);
            ent2.SetxDataString("pkey", 1, id);
            entlist.Add(ent1);
            entlist.Add(ent2);

            //不同长度的矩形
            double len2 = 300;
            // line2 is the longer and line3 the shorter of the pair. When both have the same
            // length, line2 and line3 are both lineDown.
            var line2 = line.GetLength2() >= lineDown.GetLength2() ? line : lineDown;
            var line3 = line.GetLength2() < lineDown.GetLength2() ? line : lineDown;
            double x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            // Projecting line2's endpoints onto line3 gives lineVert, a segment along the shorter
            // line that matches the extent of line2.
            ConSet.CalPfoot(line2.StartPoint.x, line2.StartPoint.y, line3.StartPoint.x, line3.StartPoint.y, line3.EndPoint.x, line3.EndPoint.y, out x1, out y1);
            ConSet.CalPfoot(line2.EndPoint.x, line2.EndPoint.y, line3.StartPoint.x, line3.StartPoint.y, line3.EndPoint.x, line3.EndPoint.y, out x2, out y2);
            var lineVert = (MxDrawLine)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawLine).GUID));
            var pt1 = (MxDrawPoint)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawPoint).GUID));
            var pt2 = (MxDrawPoint)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawPoint).GUID));
            pt1.x = x1;
            pt1.y = y1;
            pt2.x = x2;
            pt2.y = y2;
            lineVert.StartPoint = pt1;
            lineVert.EndPoint = pt2;
            var lenline = line2.GetLength2();
            var lenline2 = lineVert.GetLength2();
            // These offsets are chosen so that the length plus both offsets always comes to 300.
            // For example, a 500 line gives -100 per end and a 200 line gives +50 per end.
            var dist2 = -(lenline - len2) / 2;
            var dist3 = -(lenline2 - len2) / 2;
            if (lenline < len2)
                dist2 = (len2 - lenline) / 2;
            if (lenline2 < len2)
                dist3 = (len2 - lenline2) / 2;
            var lineLonger = CADSSet.LongerLine(line2, dist2, dist2);
            var lineLonger2 = CADSSet.LongerLine(lineVert, dist3, dist3);

            // The marker box encloses both adjusted segments and is then padded by 200 on every
            // side.
            double xMin = Math.Min(Math.Min(lineLonger.StartPoint.x, lineLonger.EndPoint.x), Math.Min(lineLonger2.StartPoint.x, lineLonger2.EndPoint.x));
            double yMin = Math.Min(Math.Min(lineLonger.StartPoint.y, lineLonger.EndPoint.y), Math.Min(lineLonger2.StartPoint.y, lineLonger2.EndPoint.y));
            double xMax = Math.Max(Math.Max(lineLonger.StartPoint.x, lineLonger.EndPoint.x), Math.Max(lineLonger2.StartPoint.x, lineLonger2.EndPoint.x));
            double yMax = Math.Max(Math.Max(lineLonger.StartPoint.y, lineLonger.EndPoint.y), Math.Max(lineLonger2.StartPoint.y, lineLonger2.EndPoint.y));

            double newDist = 200;
            xMin = xMin - newDist;
            yMin = yMin - newDist;
            xMax = xMax + newDist;
            yMax = yMax + newDist;

            // The shorter side of the box is widened equally on both ends to make it square. For
            // example, 800 by 500 becomes 800 by 800 with 150 added above and below.
            if ((xMax - xMin) > (yMax - yMin))
            {
                var spin = (xMax - xMin) - (yMax - yMin);
                yMin = yMin - spin / 2;
                yMax = yMax + spin / 2;
            }
            else if ((xMax - xMin) < (yMax - yMin))
            {
                var heng = (yMax - yMin) - (xMax - xMin);
                xMin = xMin - heng / 2;
                xMax = xMax + heng / 2;
            }

            List<XZPoint> pts = new List<XZPoint>();
            XZPoint pt_1 = new XZPoint();
            XZPoint pt_2 = new XZPoint();
            XZPoint pt_3 = new XZPoint();
            XZPoint pt_4 = new XZPoint();
            pt_1.x = xMin; pt_1.y = yMin;
            pt_2.x = xMin; pt_2.y = yMax;
            pt_3.x = xMax; pt_3.y = yMax;
            pt_4.x = xMax; pt_4.y = yMin;
            pts.Add(pt_1);
            pts.Add(pt_2);
            pts.Add(pt_3);
            pts.Add(pt_4);

            double spinHeight = pt_1.DistanceTo(pt_2);
            double heghtWidth = pt_2.DistanceTo(pt_3);

            // Boxes wider or taller than 10000 return here, before the frame, label and dictionary
            // entries are created.
            if (spinHeight > 10000 || heghtWidth > 10000)
                return;

            // The frame is drawn with line width 10, and the label afterwards with width 5.
            amd.LineWidth = dist;

            amd.PathMoveTo(xMin, yMin);
            amd.PathLineTo(xMin, yMax);
            amd.PathLineTo(xMax, yMax);
            amd.PathLineTo(xMax, yMin);
            amd.PathMakeClosed();
            var rec = amd.DrawPathToPolyline();
            var polyline2 = (MxDrawPolyline)amd.ObjectIdToObject(rec);
            polyline2.Layer = debugLayer;
            // The drawOrder property is set to 0 on the frame and on the label.
            var resBuf = (MxDrawResbuf)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawResbuf).GUID));
            resBuf.AddLong(0);
            polyline2.SetProp("drawOrder", resBuf);

            var minpt = (MxDrawPoint)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawPoint).GUID));
            minpt.x = (xMin + xMax) / 2;
            // The label is placed at the box centre, shifted down by 50, at text height 100; the
            // label text asks the user to click the frame to see details.
            minpt.y = (yMin + yMax - 100) / 2;
            amd.LineWidth = 5;
            string text = "点击矩形框查看详情";
            var txt = amd.DrawText(minpt.x, minpt.y, text, 100, 0, 1, 2);
            var txtEnt = (MxDrawText)amd.ObjectIdToObject(txt);
            txtEnt.Layer = debugLayer;
            if (txtEnt != null)
            {
                txtEnt.SetProp("drawOrder", resBuf);
                txtEnt.SetxDataString("tip", 0, describe);
                txtEnt.SetxDataString("pkey", 1, id);
            }
            entlist.Add((object)txtEnt as MxDrawEntity);

            var ent4 = (MxDrawEntity)amd.ObjectIdToObject(rec);
            ent4.Layer = debugLayer;
            entlist.Add(ent4);
            if (ent4 != null)
            {
                ent4.SetxDataString("tip", 0, describe);
                ent4.SetxDataString("pkey", 1, id);
            }

            // Registering the id here is what later drawArea calls check and what SaveAsDwgFile
            // and clearCADLine walk through to erase the markers.
            drawErrorDict.Add(id, entlist);
            drawErrorCountDict.Add(id, 1);

            // Ids containing "@1" or "@2" also store the first line of the pair in the matching
            // line dictionary; an id containing both is stored in both.
            if (id.Contains("@1"))
                drawErrorLineDict.Add(id, line);
            if (id.Contains("@2"))
                drawErrorLineDict2.Add(id, line);
        }
        private void clearMask(int type)
        {
            // Type 1 clears the left control's mask, and any other value clears the right
            // control's mask.
            if (type == 1)
            {
                if (mxDrawMask != null)
                {
                    // The owning control is made current before erasing, and the field is set to
                    // null so a repeated call does nothing.
                    axMxDrawX.MakeCurrentOcx();
                    mxDrawMask.Erase();
                    mxDrawMask = null;
                    axMxDrawX.UpdateDisplay();
                }
            }
            else
            {
                if (mxDrawMask2 != null)
                {
                    axMxDrawX2.MakeCurrentOcx();
                    mxDrawMask2.Erase();
                    mxDrawMask2 = null;
                    axMxDrawX2.UpdateDisplay();
                }
            }
        }
        private void btnEnableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                // Disabled buttons turn gray and enabled ones green; senders that are not Buttons
                // are ignored.
                if (btn.IsEnabled == false)
                {
                    btn.Background = new SolidColorBrush(Colors.Gray);
                }
                else
                {
                    btn.Background = new SolidColorBrush(Color.FromRgb(0, 212, 115));
                }
            }
        }
        private void clearCADLine()
        {
            // Only the entities are erased; drawErrorDict keeps its ids, so drawArea keeps
            // skipping those ids until the dictionary is cleared, as SaveAsDwgFile does.
            foreach (List<MxDrawEntity> entList in drawErrorDict.Values)
            {
                foreach (MxDrawEntity ent in entList)
                {
                    ent.Erase();
                }
            }
        }
        private void openOperation(string content, string title = "", int skuId = 30)
        {
            Operation win = new Operation(skuId);
            // The dialog keeps its own default content and title unless non-blank replacements are
            // given; skuId goes to its constructor.
            if (!string.IsNullOrWhiteSpace(content))
            {
                win.content.Text = content;
            }

            if (!string.IsNullOrWhiteSpace(title))
                win.title.Content = title;

            // The dialog is modal and centred on this view; execution continues only after the
            // user closes it.
            win.Owner = this;
            win.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            win.ShowDialog();
            // After the dialog closes, the window that hosts Grid_Title is brought back to the
            // foreground through its HWND.
            IntPtr hWnd = new IntPtr();
            hWnd = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(Grid_Title)).Handle;
            SetForegroundWindow((int)hWnd);
        }
        private void openSelectAlert()
        {
            // The message shown depends on which side has been selected so far. With neither side
            // selected, the user is asked to select the drawing on the left. With only the left
            // selected, the user is asked for the matching calculation sheet on the right. With
            // only the right selected, the user is asked for the matching left drawing.
            if (isAlertSelect && isAlertSelectPJ && !isPeijinSelect && !isJssSelect)
            {
                var content = "请在左侧【←】框选要校对的梁平法施工图，建议一次框选一张完整的图纸（无需框选图框）。切勿一次框选多图，否则会对审查速度和准确性有一定影响。";
                content += "\n\n说明：操作指引仅在每批次审查时的第一次审查出现，第二次审查将自动关闭。";
                openOperation(content);
                // Each branch clears its own one-time flag, so its message is shown only once; the
                // third branch clears the same flag as the first.
                isAlertSelectPJ = false;
            }
            else if (isAlertSelect && isAlertSelectJSS && isPeijinSelect && !isJssSelect)
            {
                var content = "请在右侧【→】框选与左侧对应的梁配筋计算书，请注意一定要与左侧框选的梁平法施工图对应，否则审查结果极有可能产生错误。";
                content += "\n\n说明：框选完成后自动进入审查流程。";
                openOperation(content);
                isAlertSelectJSS = false;
            }
            else if (isAlertSelect && !isPeijinSelect && isJssSelect)
            {
                var content = "检测到先框选的计算书，请在左侧【←】框选与右侧对应的梁平法施工图，请注意一定要与右侧框选的梁配筋计算书对应，否则审查结果极有可能产生错误。";
                content += "\n\n说明：框选完成后自动进入审查流程。";
                openOperation(content);
                isAlertSelectPJ = false;
            }
        }
        private void openAlertLayerClose()
        {
            var content = "请关闭左侧配筋图【←】与右侧计算书【→】中的云线、范围线、轴线、后浇带、吊筋符号、箍筋符号、梁上柱等与墙、柱、梁重叠或相交的元素，以及不以“D”开头的吊筋标注。";
            content += "\n\n关闭图纸上的干扰元素可显著提高审查速度和结果准确率，当前模式为“按图层关闭干扰”，点击图纸上的元素，将会关闭元素所在图层的全部内容。如图层比较混乱，按图层容易误关，可点击顶部按钮选择其它方式关闭干扰。";
            content += "\n\n注意事项：一定要确保墙、柱、梁、标注的完整性，如误关闭元素，可点击顶部的【恢复已关闭干扰】进行恢复。请确保关闭干扰后梁配筋图与梁配筋计算书的最外侧结构基本一致。";
            openOperation(content);

            // The flag is cleared after the dialog closes, so this guidance appears only once
            // while the flag stays false.
            isAlertLayerClose = false;
        }
        private void openAlertRectClose()
        {
            var content = "已切换至“框选对象关闭干扰”模式，鼠标框选图纸上的元素，被框选元素会被自动关闭。点击顶部的【按图层关闭干扰】可再次切换至“按图层关闭干扰”模式。";
            content += "\n\n请关闭左侧配筋图【←】与右侧计算书【→】中的云线、范围线、轴线、后浇带、吊筋符号、箍筋符号、梁上柱等与墙、柱、梁重叠或相交的元素，以及不以“D”开头的吊筋标注。";
            content += "\n\n注意事项：一定要确保墙、柱、梁、标注的完整性，如误关闭元素，可点击顶部的【恢复已关闭干扰】进行恢复。请确保关闭干扰后梁配筋图与梁配筋计算书的最外侧结构基本一致。";
            openOperation(content);

            // The flag is cleared in the same way, so the rectangle-selection mode guidance is
            // shown only once.
            isAlertRectClose = false;
        }
        private void openAlertResult()
        {
            var content = "审查结果已在右侧展现，共分为【超配筋】、【低配筋】和【警告】三类。点击结果列表中的某一条，可自动定位到图纸对应位置，并提示详细情况。";
            content += "\n\n点击顶部的【导出文件】，可复制审查结果内容，并可直接保存为PDF报告或CAD文件。其中CAD文件可传给他人，对方用小智审图打开后可直接查看审查结果。";
            content += "\n\n说明：如右侧【超配筋】【低配筋】结果同时为空，表示此图未发现有不满足计算值要求的错误。";
            openOperation(content);

            // The flag is cleared in the same way, so the result guidance is shown only once.
            isAlertResult = false;
        }
        private void removeData(string sName, AxMxDrawXLib.AxMxDrawX curMxDrawX)
        {
            curMxDrawX.MakeCurrentOcx();
            // The control is made current, and the "MyExDataDictName" entry is looked up in the
            // drawing's named objects dictionary; if that dictionary is missing, nothing is
            // removed.
            MxDrawDictionary pMyMenuDict = (MxDrawDictionary)((MxDrawDatabase)curMxDrawX.GetDatabase()).GetNamedObjectsDictionary().GetAt("MyExDataDictName", false);
            if (pMyMenuDict == null)
            {
                return;
            }

            MxDrawXRecord pMyMenu = (MxDrawXRecord)pMyMenuDict.GetAt(sName, false);
            if (pMyMenu == null)
            {
                return;
            }

            // Only an existing record named sName is removed; a missing record leaves the
            // dictionary unchanged.
            pMyMenuDict.Remove(sName);
        }
        /// <summary>
        /// 获取实体颜色索引
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="db">图形数据库</param>
        /// <returns>颜色索引</returns>
        public static MCAD_COLOR GetColor(MxDrawEntity entity, MxDrawDatabase db)
        {
            MCAD_COLOR color = entity.colorIndex; //获取实体颜色索引
            // Both ByLayer and ByBlock are resolved to the colour of the entity's layer, so a
            // ByBlock entity reports its layer colour and not its block's colour.
            if (color == MCAD_COLOR.mcByLayer || color == MCAD_COLOR.mcByBlock) //如果实体颜色索引是ByLayer或者是ByBlock
            {
                color = (MCAD_COLOR)db.GetLayerTable().GetAt(entity.Layer, false).Color.colorIndex; //获取图层的颜色索引
            }
            return color;
        }
        /// <summary>
        /// 获取矩形框内所有实体
        /// </summary>
        /// <param name="curMxDrawX"></param>
        /// <param name="ptMin"></param>
        /// <param name="ptMax"></param>
        /// <returns></returns>
        private MxDrawSelectionSet GetRectEnt(AxMxDrawXLib.AxMxDrawX curMxDrawX, MxDrawPoint ptMin, MxDrawPoint ptMax)
        {
            curMxDrawX.MakeCurrentOcx();
            MxDrawSelectionSet pMxSSet = (MxDrawSelectionSet)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawSelectionSet).GUID));
            // A crossing selection on the given control picks entities that lie inside the
            // rectangle or cross its edge.
            pMxSSet.Select2(MCAD_McSelect.mcSelectionSetCrossing, ptMin, ptMax, null, null);
            // An empty selection returns null rather than an empty set, so callers must check for
            // null.
            if (pMxSSet.Count > 0)
            {
                return pMxSSet;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 炸开块，将自定义块替换为块库文件中的块
        /// </summary>
        /// <param name="block">块</param>
        /// <param name="paths">块库文件路径</param>
        private void ExplodBlock(AxMxDrawXLib.AxMxDrawX axMx, MxDrawBlockReference block, string[] paths)
        {
            if (block != null)
            {
                // layerId is incremented once for each block exploded, so layer-0 pieces from each
                // explosion land on their own "E<number>" layer.
                layerId++;
                var layerName = block.Layer;
                var lineType = block.LineType;
                var rs = block.Explode();
                MxDrawDatabase pDataBase = (MxDrawDatabase)axMx.GetDatabase();

                for (int i = 0; i < rs.Count; i++)
                {
                    var ent = (MxDrawEntity)pDataBase.ObjectIdToObject(rs.AtLong(i));
                    if (ent is MxDrawBlockReference)
                    {
                        var ent2 = (MxDrawBlockReference)ent;
                        // A nested block reference whose definition has a non-blank "pathName"
                        // value is replaced from the block library folders in paths.
                        var prs = ent2.BlockTableRecord.GetProp("pathName");
                        if (prs != null && prs.Count > 0)
                        {
                            for (int j = 0; j < prs.Count; j++)
                            {
                                var str = prs.AtString(j);
                                if (!string.IsNullOrWhiteSpace(str))
                                {
                                    //有属性，找到块库文件，替换
                                    string path = string.Empty;
                                    string after = string.Empty;
                                    // Only the file name is kept, with its leading backslash. For
                                    // example, "lib\door.dwg" and "door.dwg" both become
                                    // "\door.dwg", which is then appended to each folder in paths.
                                    if (str.IndexOf("\\") != -1)
                                    {
                                        //有前置路径，截去前置路径
                                        after = str.Substring(str.LastIndexOf("\\"));
                                    }
                                    else
                                    {
                                        after = "\\" + str;
                                    }

                                    if (paths.Length > 0)
                                    {
                                        for (int k = 0; k < paths.Length; k++)
                                        {
                                            if (!string.IsNullOrWhiteSpace(paths[k]))
                                            {
                                                // There is no break in this loop, so every folder
                                                // that contains the file adds its own replacement
                                                // reference.
                                                path = paths[k] + after;
                                                if (File.Exists(path))
                                                {
                                                    //存在此文件
                                                    string blkName = "xzBlk" + Guid.NewGuid().ToString();
                                                    // A fresh GUID-based name keeps each insert separate
                                                    // from existing block definitions; a return value of
                                                    // 0 skips drawing the replacement.
                                                    var repeat = axMx.InsertBlock(path, blkName);
                                                    if (repeat != 0)
                                                    {
                                                        // The replacement is placed at the nested
                                                        // reference's position and rotation, using its X
                                                        // scale factor as the single scale, and is then
                                                        // exploded recursively.
                                                        long blkID = axMx.DrawBlockReference(ent2.Position.x, ent2.Position.y, blkName, ent2.ScaleFactors.sx, ent2.Rotation);
                                                        MxDrawBlockReference oBlock = (MxDrawBlockReference)axMx.ObjectIdToObject(blkID);
                                                        if (oBlock != null)
                                                        {
                                                            //替换完成，进行块炸开
                                                            ExplodBlock(axMx, oBlock, paths);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The nested reference itself is also exploded recursively, whether or not
                        // a replacement was inserted.
                        ExplodBlock(axMx, ent as MxDrawBlockReference, paths);
                    }
                    else
                    {
                        if (ent != null)
                        {
                            // Pieces on layer "0" are moved to the numbered layer; pieces on any
                            // other layer keep it.
                            if (ent.Layer.Equals("0"))
                                ent.Layer = "E" + layerId;
                        }
                    }
                }
                // The source reference is erased once its pieces have been placed in the drawing.
                block.Erase();
            }
        }
        private void ExpProxyEnt(AxMxDrawXLib.AxMxDrawX axMx, MxDrawProxyEntity proxy)
        {
            var layerName = proxy.Layer;
            MxDrawDatabase pDataBase = (MxDrawDatabase)axMx.GetDatabase();
            // 准备输入参数
            MxDrawResbuf rb = (MxDrawResbuf)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(MxDrawResbuf).GUID));
            // The Mx_Explode command receives the proxy's object id and returns the ids of the
            // entities it produced.
            rb.AddObjectId(proxy.ObjectID);
            // 调用命令
            MxDrawResbuf rb2 = (MxDrawResbuf)axMx.CallEx("Mx_Explode", rb);
            // layerId is incremented once per proxy, and again in each nested call, so each
            // level's layer-0 pieces get a different "E" layer.
            layerId++;
            for (int i = 0; i < rb2.Count; i++)
            {
                MxDrawEntity ent = pDataBase.ObjectIdToObject(rb2.AtObjectId(i)) as MxDrawEntity;
                // Pieces that are still proxy entities are exploded recursively until only
                // ordinary entities remain.
                if (ent is MxDrawProxyEntity)
                {
                    ExpProxyEnt(axMx, ent as MxDrawProxyEntity);
                }
                else
                {
                    if (ent != null)
                    {
                        if (ent.Layer.Equals("0"))
                            ent.Layer = "E" + layerId;
                    }
                }
            }
            // The original proxy is erased after its pieces are handled.
            proxy.Erase();
        }
        /// <summary>
        /// 炸开二维多段线
        /// </summary>
        /// <param name="axMx"></param>
        /// <param name="polyLine"></param>
        private void expPolyLine(AxMxDrawXLib.AxMxDrawX axMx, MxDrawPolyline polyLine)
        {
            MxDrawDatabase pDataBase = (MxDrawDatabase)axMx.GetDatabase();
            // The effective colour is resolved first, so pieces of a ByLayer or ByBlock polyline
            // get a concrete colour index.
            MCAD_COLOR color = GetColor((object)polyLine as MxDrawEntity, pDataBase);
            axMx.DrawCADColorIndex = (short)color;
            // The ExplodeEx property supplies the segment objects, which are added to the drawing
            // one by one; null entries are skipped.
            var exRes = polyLine.GetProp("ExplodeEx");
            for (int i = 0; i < exRes.Count; i++)
            {
                var obj = exRes.AtObject(i);
                if (obj != null)
                {
                    var newID = axMx.DrawEntity(obj);
                    MxDrawEntity newEnt = (MxDrawEntity)axMx.ObjectIdToObject(newID);
                    // Each new piece copies the source's layer and line type, plus the resolved
                    // colour as an explicit index, so it looks the same as the original polyline.
                    newEnt.Layer = polyLine.Layer;
                    newEnt.LineType = polyLine.LineType;
                    newEnt.colorIndex = (MCAD_COLOR)color;
                }
            }
            // The original polyline is erased once its segments have been drawn.
            polyLine.Erase();
        }
    }
}
