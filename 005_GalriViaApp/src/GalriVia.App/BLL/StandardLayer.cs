/*
 * Converts the lines, texts, arcs and circles of the current MxDraw drawing into XZ objects and
 * links each object to the objects lying near it. It then rewrites the drawing: touching parallel
 * line pieces are merged into single lines, overlapping duplicates are erased, and lines crossing
 * hatch regions are cut or removed. Start runs five steps in a fixed order, timing each one and
 * giving each a slice of the progress bar. All steps share handle-keyed state: handleToObjectDict
 * holds the live objects, elementNearbyElementList holds the two-way neighbour lists, and
 * deleteAllLineList holds every removed handle so later lookups can skip stale neighbours. New
 * lines enter through addItem, which draws them and wires them into the neighbour lists. The last
 * step clears this state and rebuilds objects and neighbours from the edited drawing, so the
 * public dictionaries describe the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Drawing;

using System.Reflection;
using ElviTia;
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;
using GalriVia.App.CAD;
using GalriVia.App.Model;

namespace GalriVia.App.BLL
{
    /// <summary>
    /// 建立标准图元层
    /// </summary>
    public class StandardLayer
    {
        /// <summary>
        /// Arcs keyed by CAD handle, filled by ConvertMx2XZ. The circle, line and text dictionaries
        /// below work the same way. All four are emptied by initData and refilled by the final
        /// rebuild. They are not touched when lines are merged, cut or erased in between, so only
        /// the rebuilt contents match the edited drawing.
        /// </summary>
        public Dictionary<string, XZArc> arcXZList = new Dictionary<string, XZArc>();

        public Dictionary<string, XZCircle> circleXZList = new Dictionary<string, XZCircle>();
        public Dictionary<string, XZLine> lineXZList = new Dictionary<string, XZLine>();
        public Dictionary<string, XZText> textXZList = new Dictionary<string, XZText>();
        /// <summary>
        /// Neighbour lists keyed by handle. getNearItemAll writes each match into both objects'
        /// lists, and addItem adds back-links, so the relation is kept two-way. Removed handles can
        /// still appear inside other lists; readers filter them through deleteAllLineList.
        /// </summary>
        public Dictionary<string, List<string>> elementNearbyElementList = new Dictionary<string, List<string>>();
        /// <summary>
        /// Line whose Layer, LineType, Visible and LineWidth a merged line copies. findNextLineXZ
        /// sets it while walking a group. ConnectRemoveRepeatLine falls back to the group's key
        /// line when it is still null, and resets it to null after each merged group.
        /// </summary>
        XZLine sXLineXZ = null;
        /// <summary>
        /// Database of the control chosen in the constructor. getColor reads the layer table from
        /// it to resolve layer colours.
        /// </summary>
        MxDrawDatabase db;
        /// <summary>
        /// Supplies xuLineHandleList. ConvertMx2XZ uses it to flag lines, arcs and circles as
        /// IsXuLine or "dot" line type.
        /// </summary>
        PretreatmentLayer pretreate;
        /// <summary>
        /// Every handle erased or consumed so far. initData does not clear it, so marks survive
        /// into BuildItemRelationSecond. getEntityByTypeDist relies on it to hide stale neighbours.
        /// </summary>
        HashSet<string> deleteAllLineList = new HashSet<string>();
        List<XZLine> lineLenListNew = new List<XZLine>();
        /// <summary>
        /// Every converted object of any type. getNearItemAll replaces it with a copy sorted by
        /// smaller x, which its sweep depends on.
        /// </summary>
        List<XZObject> xListStartNew = new List<XZObject>();
        /// <summary>
        /// Live objects by handle. addItem adds to it; deleteItem and the erase loops remove from
        /// it. getEntityByTypeDist indexes it directly, so any neighbour handle missing here must
        /// already be in deleteAllLineList, or the lookup throws.
        /// </summary>
        Dictionary<string, XZObject> handleToObjectDict = new Dictionary<string, XZObject>();
        Stopwatch sw = new Stopwatch();

        /// <summary>
        /// The _nodes argument is not read. The drawing control depends only on Fabric.CurNode and
        /// Fabric.IsComputeBookChartStep.
        /// </summary>
        public StandardLayer(PretreatmentLayer _pretreate, XZ_ENodes _nodes)
        {
            // Clears the collections before any conversion, because a second Start on the same
            // instance would otherwise hit duplicate-key exceptions in ConvertMx2XZ.
            this.initData();
            this.pretreate = _pretreate;
            // The book control is used only during the book chart step of the Book node; every
            // other case uses the beam control. MakeCurrentOcx makes the chosen control current
            // before its database is taken.
            if (Fabric.CurNode == XZ_ENodes.Book && Fabric.IsComputeBookChartStep)
            {
                Fabric.axMxDrawXBook.MakeCurrentOcx();
                this.db = Fabric.axMxDrawXBook.GetDatabase() as MxDrawDatabase;
            }
            else
            {
                Fabric.axMxDrawXBeam.MakeCurrentOcx();
                this.db = Fabric.axMxDrawXBeam.GetDatabase() as MxDrawDatabase;
            }
        }

        //初始化数据
        public void initData()
        {
            // Empties the per-pass collections and resets sXLineXZ. deleteAllLineList is left as
            // it is, so deletions from earlier steps still filter neighbours after the rebuild.
            this.arcXZList.Clear();
            this.circleXZList.Clear();
            this.lineXZList.Clear();
            this.textXZList.Clear();
            elementNearbyElementList.Clear();
            sXLineXZ = null;
            sw.Stop();
            xListStartNew.Clear();
            lineLenListNew.Clear();
            handleToObjectDict.Clear();
        }

        /// <summary>
        /// Runs the five steps in order. meter is the progress value to start from, step is the
        /// span to use up, and tip is the progress bar text. The relation must be built before
        /// merging, and merging before hatch cutting, because the later steps read the neighbour
        /// lists and deletion marks of the earlier ones.
        /// </summary>
        public void Start(int meter,int step, String tip="审查中，")
        {
           
            try
            {
                // Splits step in the ratio 4:10:10:5:5 out of 35 using integer division. For step
                // = 100 this gives 11, 28, 28, 14 and 14, so the bar ends at meter + 95 rather
                // than meter + 100.
                int progressStep1 = step * 4 / 35;
                int progressStep2 = step * 10 / 35;
                int progressStep3 = step * 10 / 35;
                int progressStep4 = step * 5 / 35;
                int progressStep5 = step * 5 / 35;

                int progress = meter;
                
                // The shared Stopwatch is started before and stopped after each step; Restart
                // zeroes it for the next one. Each step's time is written to the console.
                sw.Start();
                BuildItemRelationFirst(tip,progress,progressStep1);
                sw.Stop();
                progress += progressStep1;
                Console.WriteLine("=========================Build Item Relation 1:" + sw.ElapsedMilliseconds + "ms");
                sw.Restart();
                InitLineAndTextNew(tip,progress,progressStep2);
                sw.Stop();
                progress += progressStep2;
                Console.WriteLine("=========================Init Line And Text:" + sw.ElapsedMilliseconds + "ms");
                // When debug mode and this step's save switch are both on, the drawing in
                // axMxDrawX1 is saved to a fixed .dwg path.
                if(Fabric.DebugStatus && Fabric.DebugSaveFileStandardLayerAfterInitLineAndTextNew)
                {
                    Fabric.axMxDrawX1.SaveDwgFile(@"e:/DebugSaveFileStandardLayerAfterInitLineAndTextNew.dwg");
                }

                sw.Restart();
                ConnectRemoveRepeatLine(tip,progress,progressStep3);
                sw.Stop();
                progress += progressStep3;
                Console.WriteLine("=========================Connect Line:" + sw.ElapsedMilliseconds + "ms");
                if(Fabric.DebugStatus && Fabric.DebugSaveFileStandardLayerAfterConnectLine)
                {
                    Fabric.axMxDrawX1.SaveDwgFile(@"e:/DebugSaveFileStandardLayerAfterConnectLine.dwg");
                }

                sw.Restart();
                // Hatch cutting is skipped during the Book subject's chart step. progress still
                // advances by progressStep4, so the bar stays in step.
                if (!(Fabric.CurSubject == XZ_ESubject.Book && Fabric.IsComputeBookChartStep))
                {
                    BreakAndRemoveInHatchLine(tip,progress,progressStep4);
                }
                
                sw.Stop();
                progress += progressStep4;
                Console.WriteLine("=========================Break Line:" + sw.ElapsedMilliseconds + "ms");
                if(Fabric.DebugStatus && Fabric.DebugSaveFileStandardLayerAfterBreakAndRemoveInHatchLine)
                {
                    Fabric.axMxDrawX1.SaveDwgFile(@"e:/DebugSaveFileStandardLayerAfterBreakAndRemoveInHatchLine.dwg");
                }

                sw.Restart();
                // Discards the working objects and rebuilds them from the edited drawing, so the
                // public dictionaries reflect merged and cut lines.
                BuildItemRelationSecond(tip,progress,progressStep5);
                sw.Stop();
                progress += progressStep5;
                Console.WriteLine("=========================BuildItem Relation 2:" + sw.ElapsedMilliseconds + "ms");
            }
            catch (Exception ex)
            {
                // Any failure is logged, then rethrown as Fabric.MyException. The message carries
                // the original message, the current time of day and the stack trace, prefixed by
                // the standardisation label.
                ApplicationLogHelper.Error(ex);
                StackTrace trace = new StackTrace();
                MethodBase mybase = trace.GetFrame(1).GetMethod();
                int num = ex.StackTrace.IndexOf("行号");
                string msg = ex.Message + "[" + DateTime.Now.ToString("HH:mm:ss") + "]" + ex.StackTrace;
                throw new Fabric.MyException("标准化异常:" + msg);
                
            }
        }

        //自底向上读取数据
        private void BuildItemRelationFirst(String tipStr,int meter, int step)
        {
            // Selects every entity in the current drawing.
            MxDrawSelectionSet select = new MxDrawSelectionSet();
            select.Select2(MCAD_McSelect.mcSelectionSetAll);
            int n = select.Count;
            
            for (int i = 0; i < n; i++)
            {
                // The conversion loop uses the first half of step. Example: with meter 10, step 40
                // and n = 200, item 100 shows 10 + 40*100/400 = 20.
                Fabric.SetProgessBar((String)tipStr, (int)meter + step * i / (2 * n), 0);
                MxDrawEntity ent = select.Item(i);
                ConvertMx2XZ(ent);
            }
            // The second half of step goes to neighbour search, which starts where the conversion
            // progress stopped.
            getNearItemAll(tipStr,meter+step/2,step/2);
        }

        //自顶向下读取数据
        private void BuildItemRelationSecond(String tipStr,int meter, int step)
        {
            // Clears the dictionaries first. Without this, re-adding the handles that survived
            // earlier steps would throw.
            initData();
            MxDrawSelectionSet select = new MxDrawSelectionSet();
            select.Select2(MCAD_McSelect.mcSelectionSetAll);
            int n = select.Count;
            for (int i = 0; i < n; i++)
            {
                MxDrawEntity ent = select.Item(i);
                ConvertMx2XZ(ent);
            }
            // Unlike the first pass, conversion reports no progress here. Neighbour search uses
            // only the first half of step, from meter.
            getNearItemAll(tipStr,meter,step/2);
        }

        //图元CAD转换到XZ中
        private void ConvertMx2XZ(MxDrawEntity ent)
        {
            // Lines are stored with their endpoints ordered. MinPoint/StartPoint is the left end
            // for horizontal lines and the lower end otherwise. Each line goes into the object,
            // neighbour and line dictionaries.
            if (ent is MxDrawLine)
            {
                MxDrawLine line = ent as MxDrawLine;
                String handle = line.handle;
                XZLine lineXZ = new XZLine();
                lineXZ.handle = handle;
                XZPoint lt = new XZPoint();
                XZPoint rb = new XZPoint();
                XZPoint t1 = new XZPoint();
                XZPoint t2 = new XZPoint();
                t1.x = line.StartPoint.x;
                t1.y = line.StartPoint.y;
                t2.x = line.EndPoint.x;
                t2.y = line.EndPoint.y;
                // Example: the horizontal line (10,5)→(2,5) becomes (2,5)→(10,5). The vertical
                // line (3,9)→(3,1) becomes (3,1)→(3,9).
                if(ConSet.isHorizLineMX(line))
                {
                    lt = (t1.x > t2.x) ? t2 : t1;
                    rb = (t1.x > t2.x) ? t1 : t2;
                }
                else
                {
                    lt = (t1.y > t2.y) ? t2 : t1;
                    rb = (t1.y > t2.y) ? t1 : t2;
                }
                lineXZ.Type = XZ_ECadItem.Line;
                lineXZ.Layer = ent.Layer;
                lineXZ.colorIndex = getColor(ent, db).ToString();
                lineXZ.Visible = ent.Visible;
                lineXZ.MinPoint = new XZPoint(lt.x, lt.y);
                lineXZ.MaxPoint = new XZPoint(rb.x, rb.y);
                lineXZ.StartPoint = new XZPoint(lt.x, lt.y);
                lineXZ.EndPoint = new XZPoint(rb.x, rb.y);
                lineXZ.LineWidth = getWidth(ent, db).ToString();

                // Handles listed by the pretreatment layer are flagged IsXuLine here; they also
                // get the "dot" line type further down.
                if(this.pretreate.xuLineHandleList.Contains(lineXZ.handle))
                {
                    lineXZ.IsXuLine = true;
                }

                // A line counts as solid when its handle is a key of
                // Fabric.hatchLineHandleToPatternName. The flag is left unset during the Book
                // chart step.
                if (!(Fabric.CurSubject == XZ_ESubject.Book && Fabric.IsComputeBookChartStep))
                {
                    lineXZ.IsSolidLine = Fabric.hatchLineHandleToPatternName.ContainsKey(line.handle);
                }
                
                MxDrawPoint pt1,pt2;
                // The CAD bounding box is kept apart from the ordered endpoints and is used where
                // the raw extent is needed.
                line.GetBoundingBox(out  pt1,out  pt2);
                lineXZ.MinPointLeftBottom = new XZPoint(pt1.x, pt1.y);
                lineXZ.MaxPointRightTop = new XZPoint(pt2.x, pt2.y);
                lineXZ.Points.Add(lineXZ.MinPoint);
                lineXZ.Points.Add(lineXZ.MaxPoint);

                if(this.pretreate.xuLineHandleList.Contains(lineXZ.handle))
                {
                    lineXZ.LineType = "dot";
                }
                else
                {
                    lineXZ.LineType = "continuous";
                }
                
                // Dictionary.Add throws on a repeated handle. This is why each build pass starts
                // from cleared collections.
                xListStartNew.Add(lineXZ);
                lineLenListNew.Add(lineXZ);
                elementNearbyElementList.Add(handle, new List<string>());
                handleToObjectDict.Add(lineXZ.handle, lineXZ);
                lineXZList.Add(lineXZ.handle, lineXZ);
                return;
            }
            else if (ent is MxDrawText)
            {
                MxDrawText textmx = ent as MxDrawText;
                // Rotations above 6.28 are reduced modulo 6.28, and a remainder of 0.01 or less
                // becomes 0. Example: 6.30 becomes 0.02, while 6.285 becomes 0. The value is
                // written back to the CAD text.
                if (textmx.Rotation - 6.28 > 0)
                {
                    textmx.Rotation = ((textmx.Rotation % 6.28) > 0.01) ? (textmx.Rotation % 6.28) : 0;
                }
                String handle = textmx.handle;
                MxDrawPoint pt, pt2;

                //读取文字
                textmx.GetBoundingBox(out pt, out pt2);
                // Texts without a bounding box are not recorded, so they take no part in the
                // neighbour search.
                if(pt == null || pt2 == null)
                {
                    return;
                }
                double textWidth = ConSet.getTextWidthNew(ConSet.TransferAngle(textmx.Rotation),pt,pt2);
           
                double height = textmx.Height;
                MxDrawPoint pp;
                MxDrawPoint mmPoint = textmx.Position;
                double angle = textmx.Rotation;
                // Wraps the angle into [0, 2π). A negative angle is shifted up by one full turn.
                double myPI = 3.14159;
                angle %= 2 * myPI;//防止角度大于2PI
                angle = angle < 0 ? 2 * Math.PI + angle : angle;//文字循环一周
                angle = angle < 0 ? 2 * Math.PI + angle : angle;//文字循环一周
                // ll is the bottom-right corner and MP is the top-left corner of the bounding box
                // (pt is bottom-left and pt2 is top-right).
                MxDrawPoint ll = new MxDrawPoint();
                ll.x = pt2.x;
                ll.y = pt.y;
                MxDrawPoint MP = new MxDrawPoint();
                MP.x = pt.x;
                MP.y = pt2.y;
                // Chooses the start of the text baseline from the quadrant of the angle. For 0…π/2
                // it lies on the bottom edge, shifted right by height·sin(angle). At angle 0 that
                // is the bottom-left corner; at π/2 it is the corner plus the text height.
                if (angle >= 0 && angle <= Math.PI / 2)
                {
                    mmPoint.x = pt.x + height * Math.Sin(angle);
                    mmPoint.y = pt.y;
                }
                else if (angle > Math.PI / 2 && angle <= Math.PI)
                {
                    mmPoint.x = pt2.x;
                    mmPoint.y = pt.y - height * Math.Cos(angle);
                }
                else if (angle > Math.PI && angle <= (3 * Math.PI / 2))
                {
                    mmPoint.x = pt2.x + height * Math.Cos(angle);
                    mmPoint.y = pt2.y;
                }
                else if (angle > 3 * Math.PI / 2 && angle <= 2 * Math.PI)
                {
                    MxDrawPoint lastPt = ConSet.getAnotherPt(textmx.Position, 2 * textWidth, textmx.Rotation);
                    MxDrawPoint intersectPoint = new MxDrawPoint();
                    if (CADSSet.LineIntersectMx(pt, MP, textmx.Position, lastPt, ref intersectPoint))
                    {
                        mmPoint.x = intersectPoint.x;
                        mmPoint.y = intersectPoint.y;
                    }
                    else
                    {
                        mmPoint.x = MP.x;
                        mmPoint.y = MP.y + height * Math.Sin(angle);
                    }
                }
                // pp is the end of the baseline, textWidth away from the start along the rotation.
                // The two ends are then stored with the smaller x as MinPoint.
                pp = ConSet.getAnotherPt(mmPoint, textWidth, textmx.Rotation);
                XZText textxz = new XZText();
                textxz.handle = textmx.handle;
                XZPoint low = new XZPoint();
                XZPoint high = new XZPoint();
                XZPoint t1 = new XZPoint();
                XZPoint t2 = new XZPoint();
                t1.x = mmPoint.x;
                t1.y = mmPoint.y;
                t2.x = pp.x;
                t2.y = pp.y;
                if (t1.x > t2.x)
                {
                    low = t2;
                    high = t1;
                }
                else
                {
                    low = t1;
                    high = t2;
                }
                textxz.Type = XZ_ECadItem.Text;
                textxz.MinPoint = low;
                textxz.MaxPoint = high;
                textxz.Layer = ent.Layer;
                textxz.LineType = ent.LineType;
                textxz.LineWidth = getWidth(ent, db).ToString();
                textxz.colorIndex = getColor(ent, db).ToString();
                textxz.Points.Add(textxz.MinPoint);
                textxz.Points.Add(textxz.MaxPoint);
                //根据文本进行转换
                String text = ConSet.ReplaceGJ(textmx.TextString);
                text = text.Replace("#1#", "%%130");
                text = text.Replace("#2#", "%%131");
                text = text.Replace("#3#", "%%132");
                text = text.Replace("#4#", "%%133");
                text = text.Replace("；", ";");
                text = text.Replace("\\U+00D7", "x");
                textxz.TextString = text.Replace("\\U+0082", "%%130").Replace("\\U+0083", "%%131").Replace("\\U+0084", "%%132").Replace("\\U+0085", "%%133");
                textxz.TextString = textxz.TextString.TrimStart();
                // The pattern needs one or two digits 1–9, then "%%13", then at least two more
                // digits. Example: "4%%13125" matches, while "4%%131" does not. Fabric.TEXT_HEIGHT
                // keeps the largest height of any matching text across the whole run.
                if (Regex.IsMatch(textxz.TextString, @"([1-9]{1,2})%%13([0-9]\d+)"))
                {
                    Fabric.TEXT_HEIGHT = Math.Max(Fabric.TEXT_HEIGHT, textmx.Height);
                }
                textxz.Position = new XZPoint(textmx.Position.x, textmx.Position.y);
                textxz.AlignmentPoint = new XZPoint(textmx.AlignmentPoint.x, textmx.AlignmentPoint.y);
                textxz.Height = textmx.Height;
                textxz.Width = textWidth;
                textxz.Rotation = textmx.Rotation;
                textxz.MinPointLeftBottom = new XZPoint(pt.x, pt.y);
                textxz.MaxPointRightTop = new XZPoint(pt2.x, pt2.y);
                XZPoint ptTextMid = new XZPoint();
                ptTextMid.x = (pt.x + pt2.x) / 2;
                ptTextMid.y = (pt.y + pt2.y) / 2;
                textxz.PtTextMid1 = ptTextMid;
                textxz.MiddlePoint = ptTextMid;
                textxz.Visible = ent.Visible;
            
                handleToObjectDict.Add(textxz.handle, textxz);
                xListStartNew.Add(textxz);
                textXZList.Add(textxz.handle, textxz);
                elementNearbyElementList.Add(handle, new List<string>());
                return;
            }
            else if (ent is MxDrawArc)
            {
                MxDrawArc arc = ent as MxDrawArc;
                // Arcs whose GetLength2 is 1 or less are dropped, and so are arcs without a
                // bounding box.
                if (arc.GetLength2() <= 1)
                {
                    return;
                }
                MxDrawPoint ptt, ptt2;
                arc.GetBoundingBox(out ptt, out ptt2);
                if(ptt == null || ptt2 == null)
                {
                    return;
                }
                XZArc arcXZ = new XZArc();
                arcXZ.handle = arc.handle;
                arcXZ.Type = XZ_ECadItem.Arc;
                XZPoint center = new XZPoint();
                center.x = arc.Center.x;
                center.y = arc.Center.y;
                arcXZ.Center = center;
                arcXZ.StartAngle = float.Parse(arc.StartAngle.ToString());
                arcXZ.EndAngle = float.Parse(arc.EndAngle.ToString());
                arcXZ.Radius = float.Parse(arc.Radius.ToString());
                arcXZ.LineWidth = getWidth(ent, db).ToString();
                arcXZ.colorIndex = getColor(ent, db).ToString();
                arcXZ.Layer = arc.Layer;
                arcXZ.LineType = arc.LineType;

                if(this.pretreate.xuLineHandleList.Contains(arcXZ.handle))
                {
                    arcXZ.LineType = "dot";
                }
                else
                {
                    arcXZ.LineType = "continuous";
                }

                XZPoint lt = new XZPoint();
                XZPoint rb = new XZPoint();
                // StartPoint and EndPoint of arcXZ are read only after Center, the angles and
                // Radius are set. When their x values differ by less than 1, the lower end becomes
                // MinPoint; otherwise the left end does. Example: ends (5,0) and (5.5,10) differ
                // by 0.5 in x, so (5,0) is MinPoint.
                if (Math.Abs(arcXZ.StartPoint.x - arcXZ.EndPoint.x) < 1)
                {
                    if (arcXZ.StartPoint.y <= arcXZ.EndPoint.y)
                    {
                        lt.x = arcXZ.StartPoint.x;
                        lt.y = arcXZ.StartPoint.y;
                        rb.x = arcXZ.EndPoint.x;
                        rb.y = arcXZ.EndPoint.y;
                    }
                    else
                    {
                        lt.x = arcXZ.EndPoint.x;
                        lt.y = arcXZ.EndPoint.y;
                        rb.x = arcXZ.StartPoint.x;
                        rb.y = arcXZ.StartPoint.y;
                    }
                }
                else
                {
                    if (arcXZ.StartPoint.x > arcXZ.EndPoint.x)
                    {
                        lt.x = arcXZ.EndPoint.x;
                        lt.y = arcXZ.EndPoint.y;
                        rb.x = arcXZ.StartPoint.x;
                        rb.y = arcXZ.StartPoint.y;
                    }
                    else if (arcXZ.StartPoint.x < arcXZ.EndPoint.x)
                    {
                        lt.x = arcXZ.StartPoint.x;
                        lt.y = arcXZ.StartPoint.y;
                        rb.x = arcXZ.EndPoint.x;
                        rb.y = arcXZ.EndPoint.y;
                    }
                }
                arcXZ.MinPoint = lt;
                arcXZ.MaxPoint = rb;


                // The CAD bounding box is stored apart from the ordered ends.
                arcXZ.MinPointLeftBottom = new XZPoint(ptt.x, ptt.y);
                arcXZ.MaxPointRightTop = new XZPoint(ptt2.x, ptt2.y);

                arcXZ.Points.Add(arcXZ.MinPoint);
                arcXZ.Points.Add(arcXZ.MaxPoint);
              
                handleToObjectDict.Add(arcXZ.handle, arcXZ);
                xListStartNew.Add(arcXZ);
          
                arcXZList.Add(arcXZ.handle, arcXZ);
                elementNearbyElementList.Add(arcXZ.handle, new List<string>());
            }
            else if (ent is MxDrawCircle)
            {
                MxDrawCircle circle = ent as MxDrawCircle;
                // Circles whose GetLength2 is 10 or less are dropped. MinPoint and MaxPoint are
                // the bounding-box corners, so neighbour search treats the circle as its diagonal.
                if (circle.GetLength2() <= 10)
                {
                    return;
                }
                MxDrawPoint pt, pt2;
                circle.GetBoundingBox(out pt, out pt2);
                if(pt == null || pt2 == null)
                {
                    return;
                }
                XZCircle circleXZ = new XZCircle();
                circleXZ.handle = circle.handle;
                circleXZ.Type = XZ_ECadItem.Circle;
                XZPoint center = new XZPoint();
                center.x = circle.Center.x;
                center.y = circle.Center.y;
                circleXZ.Center = center;
                circleXZ.Radius = float.Parse(circle.Radius.ToString());
                circleXZ.colorIndex = getColor(ent, db).ToString();
                circleXZ.LineWidth = getWidth(ent, db).ToString();
                circleXZ.Layer = circle.Layer;
                circleXZ.LineType = circle.LineType;

                if(this.pretreate.xuLineHandleList.Contains(circleXZ.handle))
                {
                    circleXZ.LineType = "dot";
                }
                else
                {
                    circleXZ.LineType = "continuous";
                }

                XZPoint lt = new XZPoint();
                lt.x = pt.x;
                lt.y = pt.y;
                XZPoint rb = new XZPoint();
                rb.x = pt2.x;
                rb.y = pt2.y;
                circleXZ.MinPoint = lt;
                circleXZ.MaxPoint = rb;
                // Corners in order: bottom-left, bottom-right, top-right, top-left.
                circleXZ.BoundingBox.Add(lt);
                circleXZ.BoundingBox.Add(new XZPoint(rb.x, lt.y));
                circleXZ.BoundingBox.Add(rb);
                circleXZ.BoundingBox.Add(new XZPoint(lt.x, rb.y));

                circleXZ.MinPointLeftBottom = new XZPoint(pt.x, pt.y);
                circleXZ.MaxPointRightTop = new XZPoint(pt2.x, pt2.y);

                circleXZ.Points.Add(circleXZ.MinPoint);
                circleXZ.Points.Add(circleXZ.MaxPoint);
               
                handleToObjectDict.Add(circleXZ.handle, circleXZ);
                xListStartNew.Add(circleXZ);
             
                circleXZList.Add(circleXZ.handle, circleXZ);
                elementNearbyElementList.Add(circleXZ.handle, new List<string>());
            }
        }

        private void getNearItemAll(String tipStr, int meter, int step)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Sorts by the smaller x of each object's two points. For every object, the inner loop
            // only visits later objects and stops at the first that is out of x range.
            xListStartNew = xListStartNew.OrderBy(a => Math.Min(a.MinPoint.x, a.MaxPoint.x)).ToList();
            double hCompDist = 150;
            double vCompDist = 150;
            int n = xListStartNew.Count;
            for (int i = 0; i < n; i++)
            {
                Fabric.SetProgessBar((String)tipStr, meter+step*i / n, 0);
                XZObject item = xListStartNew[i];
                var hashValueMinX = Math.Min(item.MinPoint.x, item.MaxPoint.x);
                var hashValueMaxX = Math.Max(item.MinPoint.x, item.MaxPoint.x);
                var hashValueMinY = Math.Min(item.MinPoint.y, item.MaxPoint.y);
                var hashValueMaxY = Math.Max(item.MinPoint.y, item.MaxPoint.y);
                
                // compDist widens the object's box on every side by Fabric.MAX_PARALLEL_MARGIN
                // before candidates are tested.
                double compDist = Fabric.MAX_PARALLEL_MARGIN;
                
                double minX = Math.Min(item.MinPoint.x, item.MaxPoint.x) - compDist;
                double maxX = Math.Max(item.MinPoint.x, item.MaxPoint.x) + compDist;
                double minY = Math.Min(item.MinPoint.y, item.MaxPoint.y) - compDist;
                double maxY = Math.Max(item.MinPoint.y, item.MaxPoint.y) + compDist;
                List<string> nearLineAll = elementNearbyElementList[item.handle];
               
                for (int j = i + 1; j < xListStartNew.Count; j++)
                {
                    XZObject subItem = xListStartNew[j];
                    if (subItem.handle == item.handle && nearLineAll.Contains(subItem.handle))
                    {
                        continue;
                    }
                    
                    // A candidate passes when either of its x values lies in [minX, maxX]. The
                    // first one that fails ends the scan for this object. The sort makes this
                    // hold: a later object cannot start further left than one already out of
                    // range.
                    if (minX <= subItem.MinPoint.x && subItem.MinPoint.x <= maxX 
                        || minX <= subItem.MaxPoint.x && subItem.MaxPoint.x <= maxX)
                    {
                        // The y test passes when either candidate endpoint lies in the widened y
                        // range, or when the candidate spans the whole range from below to above.
                        if (minY <= subItem.MinPoint.y && subItem.MinPoint.y <= maxY
                        || minY <= subItem.MaxPoint.y && subItem.MaxPoint.y <= maxY
                        || minY > Math.Min(subItem.MinPoint.y,subItem.MaxPoint.y) && maxY < Math.Max(subItem.MinPoint.y,subItem.MaxPoint.y))
                        {
                            // Distances from each of the object's two points to the candidate's
                            // line, as computed by ConSet.GetCXDistLine. They are used below to
                            // spot parallel neighbours.
                            double firstPtDist_CXDist = ConSet.GetCXDistLine(item.MinPoint.x, item.MinPoint.y,subItem.MinPoint.x,subItem.MinPoint.y,subItem.MaxPoint.x,subItem.MaxPoint.y);
                            double secondPtDist_CXDist = ConSet.GetCXDistLine(item.MaxPoint.x, item.MaxPoint.y, subItem.MinPoint.x, subItem.MinPoint.y, subItem.MaxPoint.x, subItem.MaxPoint.y);
                            // Builds a band around the object: its segment is extended by compDist
                            // at both ends, and GetParallelLine offsets it by compDist to each
                            // side. The four corners form the polygon tested below.
                            var itemLine = new XZLine(){StartPoint = item.MinPoint,EndPoint = item.MaxPoint};
                            itemLine = ConSet.LongerLineXZ(itemLine, compDist, compDist);
                            double ptLT_x = 0, ptLT_y = 0, ptRB_x = 0, ptRB_y = 0, _ptLT_x = 0, _ptLT_y = 0, _ptRB_x = 0, _ptRB_y = 0;
                            ConSet.GetParallelLine(itemLine.MinPoint.x, itemLine.MinPoint.y, itemLine.MaxPoint.x, itemLine.MaxPoint.y, compDist, ref ptLT_x, ref  ptLT_y, ref  ptRB_x, ref  ptRB_y, ref  _ptLT_x, ref  _ptLT_y, ref  _ptRB_x, ref  _ptRB_y);
                            List<XZPoint> fourPts = new List<XZPoint>();
                            fourPts.Add(new XZPoint(ptLT_x,ptLT_y));
                            fourPts.Add(new XZPoint(ptRB_x,ptRB_y));
                            fourPts.Add(new XZPoint(_ptRB_x, _ptRB_y));
                            fourPts.Add(new XZPoint(_ptLT_x,_ptLT_y));
                            var subItemLine = new XZLine();
                            subItemLine.StartPoint = new XZPoint(item.MinPoint.x,item.MinPoint.y);
                            subItemLine.EndPoint = new XZPoint(item.MaxPoint.x, item.MaxPoint.y);
                            subItemLine = ConSet.LongerLineXZ(subItemLine, compDist, compDist);
                            XZPoint intersectPt = new XZPoint();
                            // Because && binds tighter than ||, a candidate is near in four cases.
                            // Either of its endpoints lies in the band. Or the extended segment
                            // intersects it. Or both distances match within
                            // Fabric.CompareMaxLength and are at most Fabric.MAX_LIANG_MARGIN.
                            if (ConSet.IsPointInPolyLine(subItem.MinPoint.x, subItem.MinPoint.y, fourPts) 
                                || ConSet.IsPointInPolyLine(subItem.MaxPoint.x, subItem.MaxPoint.y, fourPts) 
                                || ConSet.GetIntersection(subItemLine.StartPoint,subItemLine.EndPoint,subItem.MinPoint,subItem.MaxPoint,ref  intersectPt)
                                || Math.Abs(firstPtDist_CXDist - secondPtDist_CXDist) < Fabric.CompareMaxLength
                                && firstPtDist_CXDist <= Fabric.MAX_LIANG_MARGIN)
                            {
                                // Each match is written into both objects' lists, which keeps the
                                // relation two-way even though only later objects are scanned.
                                nearLineAll.Add(subItem.handle);
                                List<String> subNearbyList = elementNearbyElementList[subItem.handle];
                                subNearbyList.Add(item.handle);
                                elementNearbyElementList[subItem.handle] = subNearbyList;
                            }
                        }
                    }
                    else
                    {
                        break;
                    }

                }
                elementNearbyElementList[item.handle] = nearLineAll;

            }
            sw.Stop();
            Console.WriteLine("First Foreach:" + "\t" + sw.ElapsedMilliseconds / 1000 + "s");
        }
     
        private void InitLineAndTextNew(String tipStr,int meter, int step)
        {
            //初始化直线起始点
            int totalCount = handleToObjectDict.Count;
            int runIndex = 0;
            
            // Handles that are already deleted are skipped. Progress counts every dictionary
            // entry, so the bar still reaches meter + step.
            foreach(var kp in handleToObjectDict)
            {
                Fabric.SetProgessBar((String)tipStr, meter + (Int32)step * runIndex++ / totalCount, 0);
                XZObject ent = kp.Value;
                
                if (ent.Type == XZ_ECadItem.Line)
                {
                    XZLine lineXZ = (XZLine)ent;
                    if(deleteAllLineList.Contains(lineXZ.handle))
                    {
                        continue;
                    }

                    // Sets z to 0 on both ends of each line, so the later 2-D comparisons act on
                    // flat points.
                    if (lineXZ.StartPoint.z != 0)
                    {
                        XZPoint pt1 = lineXZ.StartPoint;
                        pt1.z = 0;
                        lineXZ.StartPoint = pt1;
                    }
                    if (lineXZ.EndPoint.z != 0)
                    {
                        XZPoint pt2 = lineXZ.EndPoint;
                        pt2.z = 0;
                        lineXZ.EndPoint = pt2;
                    }

                }
                else if (ent.Type == XZ_ECadItem.Text)
                {
                    // For texts with content, computes the box centre. It picks the end order by
                    // ConSet.IsZhengXiangXZ on the Min-to-Max segment. Width is the distance
                    // between the two ends.
                    CDBText item = new CDBText();
                    item.Text1 = (XZText)ent;
                    if (string.IsNullOrEmpty(item.Text1.TextString))
                    {
                        continue;
                    }
                    XZPoint ptTextMid = new XZPoint();
                    ptTextMid.x = (item.Text1.MaxPointRightTop.x + item.Text1.MinPointLeftBottom.x) / 2;
                    ptTextMid.y = (item.Text1.MaxPointRightTop.y + item.Text1.MinPointLeftBottom.y) / 2;
                    item.PtTextMid1 = ptTextMid;
                    if (ConSet.IsZhengXiangXZ(new XZLine() { StartPoint = item.Text1.MinPoint, EndPoint = item.Text1.MaxPoint }))
                    {
                        item.MinPoint1 = item.Text1.MinPoint;
                        item.MaxPoint1 = item.Text1.MaxPoint;
                    }
                    else
                    {
                        item.MinPoint1 = item.Text1.MaxPoint;
                        item.MaxPoint1 = item.Text1.MinPoint;
                    }
                    double angle = ConSet.TransferAngle(item.Text1.Rotation);
                    item.Width = ConSet.LineSpace(item.MinPoint1.x, item.MinPoint1.y, item.MaxPoint1.x, item.MaxPoint1.y);
                }
            }
        }

        private void addItem(XZLine newLine, List<String> nearLineAll, string extData1 = "",string extHdl = "")
        {
            string hdl = newLine.handle;
            // The control's current layer, line type and colour index are set before DrawLine, so
            // the new CAD line takes them. The colour string is parsed as an MCAD_COLOR name or
            // number, the way getColor's ToString produced it.
            Fabric.axMxDrawX1.LayerName = newLine.Layer;
            Fabric.axMxDrawX1.LineType = newLine.LineType;
           
            Fabric.axMxDrawX1.DrawCADColorIndex = (short)(MCAD_COLOR)Enum.Parse(typeof(MCAD_COLOR), newLine.colorIndex);
            long newLineObjId = Fabric.axMxDrawX1.DrawLine(newLine.StartPoint.x, newLine.StartPoint.y, newLine.EndPoint.x, newLine.EndPoint.y);
            MxDrawEntity ent = Fabric.axMxDrawX1.ObjectIdToObject(newLineObjId) as MxDrawEntity;
   
            // Whatever handle the caller gave is replaced by the one CAD assigned. Callers
            // therefore see the real handle on newLine after the call.
            hdl = ent.handle;
            newLine.handle = hdl;
            newLine.LineType = newLine.LineType;
            newLine.colorIndex = newLine.colorIndex;
            newLine.Layer = newLine.Layer;
            newLine.LineWidth = newLine.LineWidth;
            ent.Layer = newLine.Layer;
           
            newLine.IsSolidLine = newLine.IsSolidLine;

            if(Fabric.DebugStatus && (hdl.Equals("C116")||hdl.Equals("140B9")))
            {
                hdl.ToString();
            }

            // Registers the line as live. Throws if the handle is already present.
            handleToObjectDict.Add(hdl, newLine);
        
            // The list passed in is stored as is, not copied. Callers that pass one list for
            // several lines give them the same list object.
            elementNearbyElementList.Add(hdl, nearLineAll);
            
            // Each neighbour still in the relation gets the new handle added, so the link runs
            // both ways. Neighbours removed by deleteItem have no entry and are skipped.
            foreach (String tempHdl in nearLineAll)
            {
                List<String> tempNearLineAll = null;
                if (elementNearbyElementList.TryGetValue(tempHdl, out tempNearLineAll))
                {
                    tempNearLineAll.Add(hdl);
                    elementNearbyElementList[tempHdl] = tempNearLineAll;
                }
            }
        }

        private void deleteItem(XZObject item)
        {
            if(Fabric.DebugStatus && item.handle.Equals("C102"))
            {
                item.handle.ToLower();
            }

            if(Fabric.DebugStatus)
            {
                if(ConSet.IsPtInLineNewXZ(new XZPoint(){x= 2229938.483,y= 351281.208},item.MinPoint,item.MaxPoint, 0.1))
                {
                    item.handle.ToString();
                }
            }
            // Marks the handle deleted and drops it from the live objects. The CAD entity is
            // erased when the axMxDrawX1 control resolves it. Other lists may still hold this
            // handle; the deletion mark hides it from them.
            deleteAllLineList.Add(item.handle);
            handleToObjectDict.Remove(item.handle);

            MxDrawEntity ent = (MxDrawEntity)Fabric.axMxDrawX1.HandleToObject(item.handle);
            if(ent!=null)
            {
                ent.Erase();
            }
            elementNearbyElementList.Remove(item.handle);
        }

        //获取和直线近的图元
        public List<XZObject> getEntityByTypeDist(string lineHdl, XZ_ECadItem elementType, double dist = double.MaxValue)
        {
            List<XZObject> entityListAns = new List<XZObject>();

            // Returns nearby objects of one type that are not deleted. A deleted source handle
            // gives an empty list. The dist argument does not affect the result.
            if (deleteAllLineList.Contains(lineHdl))
            {
                return entityListAns;
            }
            foreach (string element in elementNearbyElementList[lineHdl])
            {
                if (deleteAllLineList.Contains(element))
                {
                    continue;
                }
                // A neighbour handle that is neither deleted nor live would throw here.
                XZObject tempItem = handleToObjectDict[element];
                if (tempItem.Type !=  elementType)
                {
                    continue;
                }
                entityListAns.Add(tempItem);
            }
            return entityListAns;
        }

        //深度有限遍历，根据需要连接的线集合找到所有连接的线
        void findNextLineXZ(Dictionary<XZLine, List<XZLine>> needConnectLines, List<XZLine> lineList, List<XZLine> findList)
        {
            // Depth-first walk. It adds to findList every line reachable from lineList through
            // needConnectLines, skipping handles already collected, which also stops cycles.
            if (lineList == null || lineList.Count == 0)//连接线的集合为空退出
            {
                return;
            }
            foreach (var line in lineList)
            {
                if (findList.FindIndex(a => a.handle.Equals(line.handle)) >= 0)
                {
                    continue;
                }
                List<XZLine> tempList = new List<XZLine>();//连接线的集合
                findList.Add(line);//连接的集合
                if (needConnectLines.TryGetValue(line, out tempList))
                {
                    // A line that is itself the key of another group pulls that group in too. This
                    // is how chains of groups are joined into one merge.
                    findNextLineXZ(needConnectLines, tempList, findList);
                }
                // Set after the recursion returns. When the top call ends, sXLineXZ holds the last
                // line its own loop did not skip.
                sXLineXZ = line;
            }
        }

        private MCAD_COLOR getColor(MxDrawEntity entity, MxDrawDatabase db)
        {
            // Colours of ByLayer or 0 are replaced by the layer's colour index. The resolved value
            // is also written back to the CAD entity.
            MCAD_COLOR tempColor = entity.colorIndex;
            if (tempColor == MCAD_COLOR.mcByLayer || tempColor == 0)
            {
                tempColor = (MCAD_COLOR)db.GetLayerTable().GetAt(entity.Layer,false).Color.colorIndex;
            }
            entity.colorIndex = tempColor;
            return tempColor;
        }

        private MCAD_LWEIGHT getWidth(MxDrawEntity entity, MxDrawDatabase db)
        {
            // Returns the entity's own line weight, without looking at the layer.
            return entity.Lineweight;

        }

        private void ConnectRemoveRepeatLine(String tipStr, int meter, int step)
        {
            // 把相互连接的线放到一个集合
            Dictionary<XZLine, List<XZLine>> needConnectLines = new Dictionary<XZLine, List<XZLine>>();
            // 把所有直线放到一个列表
            List<XZLine> lineLenList = new List<XZLine>();
            // 把重复的直线放到一个列表
            List<XZLine> repeatLineList = new List<XZLine>();

            // Drops entries marked deleted. This keeps the live dictionary in line with
            // deleteAllLineList before the scan.
            handleToObjectDict = handleToObjectDict.Where(p =>
            {
                return !deleteAllLineList.Contains(p.Key);

            }).ToDictionary(p => p.Key,p => p.Value);
            foreach(var kp in handleToObjectDict)
            {        
                if (Fabric.DebugStatus && kp.Value.handle.Equals("428A4"))
                {
                    kp.Value.handle.ToLower();
                }

                // Only non-solid lines take part in merging. Solid lines can still appear as
                // neighbours, but the filters below drop them.
                if (kp.Value.Type == XZ_ECadItem.Line && !kp.Value.IsSolidLine)
                {
                    lineLenList.Add((XZLine)kp.Value); 
                }
            }

            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Sorted by smaller x, then by smaller y, so groups are started from the left-most,
            // then lowest, lines first.
            lineLenList = lineLenList.OrderBy(a => Math.Min(a.StartPoint.x, a.EndPoint.x)).ThenBy(b => Math.Min(b.StartPoint.y, b.EndPoint.y)).ToList();
            int count = lineLenList.Count;

            bool debugFlag = false;
            for (int i = 0; i < count; i++)
            {
                Fabric.SetProgessBar((String)tipStr, (int)meter + step * i / count, 0);
                var ent = lineLenList[i];
                if(Fabric.DebugStatus)
                {
                    var checkPt = new XZPoint();
                    var checkPt2 = new XZPoint();
                    checkPt.x = 9251559.767;
                    checkPt.y = 121293.335;
                    checkPt2.x = 9256336.327;
                    checkPt2.y = 121293.367;
                    if(ConSet.IsPtInLineNewXZ(checkPt,ent.MinPoint,ent.MaxPoint,0.1) ||
                        ConSet.IsPtInLineNewXZ(checkPt2,ent.MinPoint,ent.MaxPoint,0.1))
                    {
                        ApplicationLogHelper.Englog("**********调试连接线 ent.handl = " + ent.handle.ToString());
                        debugFlag = true;
                    }     
                }

                //除去填充线
                if (Fabric.hatchLineHandleToPathList.ContainsKey(ent.handle))
                {
                    if (debugFlag)
                    {
                        ApplicationLogHelper.Englog("××××××××××××Fabric.solidPathList.ContainsKey(ent.handle)");
                    }
                    continue;
                }
                //去除重复线
                if (repeatLineList.Contains(ent))
                {
                    if (debugFlag)
                    {
                        ApplicationLogHelper.Englog("×××××××××××repeatLineList.Contains(ent)");
                    }

                    continue;
                }

                // Hatch-path lines and lines already marked as repeats start no group. Otherwise
                // each line starts a breadth-first search; tempLinesDict collects the lines that
                // can join it.
                List<XZLine> tempLinesDict = new List<XZLine>();
                XZLine lineline = ent as XZLine;
                List<XZLine> searchLineList = new List<XZLine>(); //存储当前线
                searchLineList.Add(lineline);
                
                // Each round replaces the frontier with the lines accepted in that round. A line
                // already in tempLinesDict is never accepted again, so the loop ends.
                while (searchLineList.Count >= 1)
                {
                    var intersectPoint = new XZPoint();
                    List<XZLine> nextSearchLineList = new List<XZLine>();
                    //最近附近的图元
                    foreach (var searchConnectLine in searchLineList)
                    {
                        // Only non-deleted line neighbours are considered.
                        List<XZObject> nearbyItem = getEntityByTypeDist(searchConnectLine.handle, XZ_ECadItem.Line, Fabric.RepeatPointMaxDistance);
                        List<XZObject> parallelNearbyItem = new List<XZObject>();
                        //附近线和相交点
                        intersectPoint = new XZPoint();
                        // During the Book chart step a neighbour need only be non-solid and
                        // intersect the search line. In other cases it must also share properties
                        // (ConSet.IsSamePropertyXZ). All intersecting lines are kept in
                        // parallelNearbyItem before the list is cut down to parallel ones,
                        // tolerance 0.01.
                        if (Fabric.CurNode == XZ_ENodes.Book && Fabric.IsComputeBookChartStep)
                        {
                            nearbyItem = nearbyItem.FindAll(a =>!a.IsSolidLine && ConSet.GetIntersection(a,searchConnectLine,ref  intersectPoint, Fabric.NearMaxDistance, Fabric.VerticalMaxDistance));
                            //节点为梁平法，处理有偏移的线
                            parallelNearbyItem.AddRange(nearbyItem);
                            nearbyItem = nearbyItem.FindAll(a => ConSet.IsTwoLineParallel(a, searchConnectLine, 0.01));
                        }
                        else
                        {
                            //在搜索中只有直线和文字，文字才有粗度属性
                            nearbyItem = nearbyItem.FindAll(a => !a.IsSolidLine && ConSet.IsSamePropertyXZ(a, searchConnectLine, false, false) && ConSet.GetIntersection(a, searchConnectLine, ref  intersectPoint, Fabric.NearMaxDistance, Fabric.VerticalMaxDistance));
                            parallelNearbyItem.AddRange(nearbyItem);
                            nearbyItem = nearbyItem.FindAll(a => ConSet.IsTwoLineParallel(a, searchConnectLine, 0.01));
                        }
                        foreach (XZLine tempItem in nearbyItem)
                        {
                            if (Fabric.DebugStatus)
                            {
                                if (ConSet.IsPtInLineNewXZ(new XZPoint() {x= -62827.078,y= 60768.16 }, tempItem.MinPoint, tempItem.MaxPoint, 0.1) || ConSet.IsPtInLineNewXZ(new XZPoint() { x = 2254607.15, y = -106965.789 }, tempItem.MinPoint, tempItem.MaxPoint, 0.1))
                                {
                                    ApplicationLogHelper.Englog("**********附近线 ent.handl = " + tempItem.handle.ToString());
                                    debugFlag = true;
                                }
                            }
                            //已经记录在连接集合中的线，过滤分析过的
                            if (needConnectLines.Values.ToList().Find(a => a.Contains(tempItem)) != null)
                            {
                                // A line already in any earlier group is left to that group. The
                                // check scans every stored group.
                                continue;
                            }
                            if (debugFlag)
                            {
                                ApplicationLogHelper.Englog("nearby tempLine handle = " + tempItem.handle.ToString());
                            }
                            //记录所有的重复线
                            if (tempLinesDict.Contains(tempItem))
                            {
                                continue;
                            }

                            //线重合
                            if (Fabric.CurNode == XZ_ENodes.Book && Fabric.IsComputeBookChartStep)
                            {
                                // During the Book chart step, a candidate that IsLineInLineXZ
                                // matches against the search line is marked a repeat at once and
                                // never merged.
                                if (ConSet.IsLineInLineXZ(tempItem.MinPoint, tempItem.MaxPoint, searchConnectLine.MinPoint, searchConnectLine.MaxPoint))
                                {
                                    if (Fabric.DebugStatus)
                                    {
                                        if(ConSet.IsPtInLineNewXZ(new XZPoint(){x= 2237071.165,y= -1257755.801},tempItem.MinPoint,tempItem.MaxPoint,0.1))
                                        {
                                            tempItem.handle.ToString();
                                        }    
                                    }

                                    repeatLineList.Add(tempItem);
                                    if (debugFlag)
                                    {
                                        ApplicationLogHelper.Englog("×××××××××××repeat Line");
                                    }
                                    continue;
                                }
                            }
                            else
                            {
                                // In other cases a matched candidate is a repeat only when no
                                // other intersecting line has an end within
                                // Fabric.CompareMaxLength of either candidate end. A line joined
                                // there keeps the candidate.
                                if (ConSet.IsLineInLineXZ(tempItem.MinPoint, tempItem.MaxPoint, searchConnectLine.MinPoint, searchConnectLine.MaxPoint))
                                {
                                    bool isHasMiddleLine = false;
                                    //查找是否有中间连接线
                                    if (parallelNearbyItem.Find(subItem => subItem.handle != tempItem.handle && (subItem.MinPoint.DistanceTo(tempItem.MinPoint) < Fabric.CompareMaxLength || subItem.MinPoint.DistanceTo(tempItem.MaxPoint) < Fabric.CompareMaxLength || subItem.MaxPoint.DistanceTo(tempItem.MinPoint) < Fabric.CompareMaxLength || subItem.MaxPoint.DistanceTo(tempItem.MaxPoint) < Fabric.CompareMaxLength)) != null)
                                    {
                                        isHasMiddleLine = true;
                                    }
                                    if (!isHasMiddleLine)
                                    {
                                        if(Fabric.DebugStatus)
                                        {
                                            if(ConSet.IsPtInLineNewXZ(new XZPoint(){x= -62827.078,y= 226507.109},tempItem.MinPoint,tempItem.MaxPoint,0.1))
                                            {
                                                tempItem.handle.ToString();
                                            }
                                        }
                                        // A repeat is erased in the last phase, and this loop will
                                        // not start a search from it.
                                        repeatLineList.Add(tempItem);
                                        if (debugFlag)
                                        {
                                            ApplicationLogHelper.Englog("×××××××××××repeat Line");
                                        }
                                        continue;
                                    }
                                }
                            }
                            // Lines of different colour are never merged, even when they touch end
                            // to end.
                            if (tempItem.colorIndex != searchConnectLine.colorIndex)
                            {
                                if (debugFlag)
                                {
                                    ApplicationLogHelper.Englog("×××××××××××tempLine.colorIndex != lineline.colorIndex, tempLine.colorIndex = " + tempItem.colorIndex.ToString() + ", lineline.colorIndex = " + searchConnectLine.colorIndex.ToString());
                                }
                                continue;
                            }

                            //启始点和终止点相连
                            XZPoint connectPoint = new XZPoint();
                            // The two lines must connect end to end within
                            // Fabric.RepeatPointMaxDistance. connectPoint receives the joint,
                            // which the junction test below uses.
                            if (!ConSet.isConnectObjectXZ(tempItem, searchConnectLine, ref  connectPoint,Fabric.RepeatPointMaxDistance))
                            {
                                continue;
                            }

                            //判断中间是否有连线
                            var subLines = parallelNearbyItem.FindAll(a => a.handle != tempItem.handle && a.handle != searchConnectLine.handle);
                            // A third intersecting line that meets the joint at an angle marks a
                            // junction. Merging across a junction is refused.
                            bool hasJXLine = false;
                            foreach (XZLine subLine in subLines)
                            {
                                
                                if (Fabric.DebugStatus)
                                {
                                    if(ConSet.IsPtInLineNewXZ(new XZPoint(){x= 2229938.483,y= 351281.208},subLine.MinPoint,subLine.MaxPoint,0.1))
                                    {
                                        ApplicationLogHelper.Englog("**********中间线 subLine.handl = " + subLine.handle.ToString());
                                        debugFlag = true;
                                    }
                                }
                               
                                double angle = ConSet.TransferAngle(ConSet.TwoLineAngleXZ(subLine.StartPoint, subLine.EndPoint, tempItem.StartPoint, tempItem.EndPoint));
                             
                                var newSubLine = ConSet.LongerLineXZ(subLine,1,1);

                                // Only lines whose angle to the candidate, modulo 3.14, exceeds
                                // 0.2 count. Example: 1.571 (a right angle) counts, 0.05 does not,
                                // and exactly 3.14 gives 0 and does not.
                                if (angle % 3.14 > 2e-1)
                                {
                                    if(connectPoint.DistanceTo(subLine.MinPoint) < Fabric.CompareMaxLength
                                        ||connectPoint.DistanceTo(subLine.MaxPoint) < Fabric.CompareMaxLength)
                                    {
                                        if(debugFlag)
                                        {
                                            ApplicationLogHelper.Englog("×××××××××××hasJXLine = true");
                                        }
                                        hasJXLine = true;
                                        break;
                                    }
                                }
                            }
                            if (hasJXLine)
                            {
                                continue;
                            }

                            // An accepted candidate joins the group and is searched from in the
                            // next round, so the chain grows across several joints.
                            tempLinesDict.Add(tempItem);
                            nextSearchLineList.Add(tempItem);
                        }
                    }

                    searchLineList.Clear();
                    searchLineList.AddRange(nextSearchLineList);
                }

                // Only lines that gathered at least one partner become group keys.
                if (tempLinesDict.Count > 0)
                {
                    needConnectLines.Add(lineline, tempLinesDict);
                }
       

                if (Fabric.DebugStatus & debugFlag)
                {
                    debugFlag = false;
                }
            }

            sw.Stop();
            Console.WriteLine("=================connect step1:" + sw.ElapsedMilliseconds + "ms");
            sw.Restart();
            // findList gathers every line already merged. A group reached again through another
            // key is skipped.
            List<XZLine> findList = new List<XZLine>();//存储连接过的线
            foreach (var kp in needConnectLines)
            {
                KeyValuePair<XZLine, List<XZLine>> pair = kp;
                List<XZLine> connectXZLine = new List<XZLine>();
                XZLine findLine = pair.Key;//查找的线条
                List<XZLine> connectLine = pair.Value;//需要连接的线条
                String sHandle = "";
                String eHandle = "";

                if(Fabric.DebugStatus)
                {
                    if(findLine.handle.Equals("34346") || findLine.handle.Equals("3B111"))
                    {
                        findLine.ToString();
                    }

                    if(connectLine.Find(a=>a.handle == "34346" ||a.handle=="3B0DF") != null)
                    {
                        connectLine.Count.ToString();
                    }
                }

                if (findList.FindIndex(a => a.handle.Equals(findLine.handle)) < 0)
                {
                    connectXZLine.Add(findLine);
                    // Collects the key line, its group, and every group chained to it into
                    // connectXZLine.
                    findNextLineXZ(needConnectLines, connectLine, connectXZLine);

                    //找最小点
                    bool isEqual = false;
                    // If any gathered line was already merged, the whole collection is skipped, so
                    // a line is consumed at most once.
                    foreach (var mlist in connectXZLine)
                    {
                        if (findList.FindIndex(a => a.handle.Equals(mlist.handle)) >= 0)
                        {
                            isEqual = true;
                            break;
                        }
                    }
                    if (isEqual)
                    {
                        continue;
                    }

                    XZPoint startPt = null;
                    XZPoint endPt = null;
                    List<XZPoint> minList = new List<XZPoint>();
                    List<String> nearList = new List<string>();
                    // The merged line takes the colour of the longest member; on a tie the earlier
                    // one is kept. It starts from the key line's colour and length.
                    MCAD_COLOR maxColor = (MCAD_COLOR)Enum.Parse(typeof(MCAD_COLOR), pair.Key.colorIndex.ToString());
                    double maxLen = pair.Key.GetLength2();
                    foreach (XZLine xline in connectXZLine)
                    {
                        if (xline.handle.Equals("428A4"))
                        {
                            xline.handle.ToString();
                        }

                        if (xline.GetLength2() > maxLen)
                        {
                            maxLen = xline.GetLength2();
                            maxColor = (MCAD_COLOR)Enum.Parse(typeof(MCAD_COLOR), xline.colorIndex);
                        }
                        minList.Add(xline.StartPoint);
                        minList.Add(xline.EndPoint);

                        //gather nearList
                        if (!deleteAllLineList.Contains(xline.handle))
                        {
                            // The merged line inherits the union of its members' neighbour lists.
                            // Deleted members have no list and add nothing.
                            nearList.AddRange(elementNearbyElementList[xline.handle]);
                        }
                        

                    }
                    // The key line (first in connectXZLine) sets the direction. If it is steeper
                    // than flat, all end points are ordered by y; otherwise by x. The lowest and
                    // highest become the new ends. Example: (0,0)-(50,0) and (48,0)-(120,0) give x
                    // values 0, 48, 50 and 120, so the result is (0,0)-(120,0).
                    if (connectXZLine.Count > 0 && Math.Abs(connectXZLine[0].StartPoint.y - connectXZLine[0].EndPoint.y) > Math.Abs(connectXZLine[0].StartPoint.x - connectXZLine[0].EndPoint.x))
                    {
                        minList = minList.OrderBy(a => a.y).ToList();
                        startPt = minList[0];
                        endPt = minList[minList.Count - 1];
                    }
                    else
                    {
                        minList = minList.OrderBy(a => a.x).ToList();
                        startPt = minList[0];
                        endPt = minList[minList.Count - 1];
                    }
                    // When the walk set no property source, the key line supplies layer, line
                    // type, visibility and width.
                    if(sXLineXZ == null && connectXZLine.Count > 0)
                    {
                        sXLineXZ = findLine;
                    }
                    nearList = (nearList.Distinct()).ToList();
                    String newHandle = "";
                    if (String.IsNullOrEmpty(newHandle))
                    {
                        // Builds a provisional handle from the key line's handle and
                        // Fabric.maxHandleCount, then increments the counter. addItem replaces it
                        // with the CAD handle.
                        newHandle = findLine.handle + (Fabric.maxHandleCount++);
                    }
                
                    XZLine newLine = new XZLine();
                    newLine.handle = newHandle;
                    newLine.Type = findLine.Type;
                    newLine.StartPoint = startPt;
                    newLine.EndPoint = endPt;
                    newLine.Layer = this.sXLineXZ.Layer;
                    newLine.LineType = this.sXLineXZ.LineType;
                    newLine.Visible = this.sXLineXZ.Visible;
                    newLine.LineWidth = this.sXLineXZ.LineWidth;
                    newLine.colorIndex = maxColor.ToString();
                    newLine.IsSolidLine = findLine.IsSolidLine;
                    // Draws the merged line and links it to the inherited neighbours. It is not
                    // added to findList, so the erase phase keeps it.
                    addItem(newLine, nearList, sHandle, eHandle);
                    newLine.IsSolidLine = findLine.IsSolidLine;

                    // The dashed-line flag comes from the key line only.
                    if(findLine.IsXuLine)
                    {
                        newLine.IsXuLine = true;
                    }
                    if(Fabric.DebugStatus)
                    {
                        if (Fabric.DebugStatus)
                        {
                            if (newLine.handle == "140AB" || newLine.handle == "140B9")
                            {
                                newLine.handle.ToString();
                            }
                        }
                        if (ConSet.IsPtInLineNewXZ(new XZPoint(){x= 9251559.767,y= 121293.335},newLine.MinPoint,newLine.MaxPoint,0.1))
                        {
                            newLine.handle.ToString();
                        }
                    }

                    // Marks every member as merged; the next phase erases them.
                    findList.AddRange(connectXZLine); //保存已经连接过的图元
                    connectXZLine.Clear();
                    sXLineXZ = null;
                }
            }
            sw.Stop();
            Console.WriteLine("=================connect step2:" + sw.ElapsedMilliseconds + "ms");

            sw.Restart();
            // Repeat lines are erased together with the merged members.
            findList.AddRange(repeatLineList);
            foreach (var kp in findList)
            {
                //筛选掉其他不需要的线
                if (Fabric.hatchLineHandleToPathList.ContainsKey(kp.handle) || kp == null)
                {
                    continue;
                }
                if(Fabric.DebugStatus && kp.handle.Equals("428A4"))
                {
                    kp.handle.ToLower();
                }

                if(Fabric.DebugStatus)
                {
                    if(ConSet.IsPtInLineNewXZ(new XZPoint(){x= -62827.078,y= 60768.16},kp.MinPoint,kp.MaxPoint,0.1))
                    {
                        kp.handle.ToString();
                    }
                }

                MxDrawEntity cadEntity = null;
                // The erase uses the beam control unless IsComputeBookChartStep is set,
                // independent of the current node.
                if (!Fabric.IsComputeBookChartStep)
                {
                    cadEntity = (MxDrawEntity)Fabric.axMxDrawXBeam.HandleToObject(kp.handle);
                }
                else
                {
                    cadEntity = (MxDrawEntity)Fabric.axMxDrawXBook.HandleToObject(kp.handle);
                }
                if (cadEntity != null)
                {
                    cadEntity.Erase();
                }
                else
                {
                    ApplicationLogHelper.Englog("########## ent == null");
                }
                // Erased lines are marked deleted and dropped from the live dictionary. Their
                // handles stay inside other neighbour lists, where the mark hides them.
                deleteAllLineList.Add(kp.handle);
                handleToObjectDict.Remove(kp.handle);

            }

            sw.Stop();
            Console.WriteLine("=================connect step3:" + sw.ElapsedMilliseconds + "ms");

        }

       

        //填充线内的短线处理
        private void BreakAndRemoveInHatchLine(String tipStr,int meter,int step)
        {
            /*
             step1:根据 图层名AARC10$2$##A1填充 和 直线在填充内部 搜索填充内的直线
             step2:根据填充内的直线，搜索和直线线段相交的直线
             step3:把内部和相交线的点集合后根据X-Y轴排序
             step4:相交线的肯定 >= = 2,求出中间的两条线，用原线切割之
             */
            List<XZObject> lineListStart = handleToObjectDict.Values.ToList().FindAll(a => a.Type == XZ_ECadItem.Line);
            //其他
            List<XZLine> entityListOthers = new List<XZLine>();
            //筛选掉已经处理过的直线
            foreach (XZLine ent in lineListStart)
            {
                // Deleted lines found in the live dictionary are taken out of it; only live lines
                // go on to the hatch processing.
                if (deleteAllLineList.Contains(ent.handle))
                {
                    handleToObjectDict.Remove(ent.handle);
                    continue;
                }
                entityListOthers.Add(ent);
            }
            Stopwatch sw = new Stopwatch();
            sw.Start();
            //处理边角填充部分
            int othercount = entityListOthers.Count;

            List<String> handleListTemp1 = new List<String>();
            List<String> handleListTemp2 = new List<String>();
            // Each entry of Fabric.hatchObjecthandleList is one hatch's group of line handles.
            // Only groups with live lines are handled.
            foreach (var hatchLineHandleList in Fabric.hatchObjecthandleList)
            {
                if (hatchLineHandleList.Count == 0)
                {
                    continue;
                }
                //填充内部的直线
                List<XZLine> hatchLines = entityListOthers.FindAll(a => hatchLineHandleList.Contains(a.handle));
                if(hatchLines.Count == 0)
                {
                    continue;
                }
                // The hatch boundary is looked up by the group's first handle. Groups without a
                // boundary, or with an empty one, are skipped.
                if(Fabric.hatchLineHandleToPathList.ContainsKey(hatchLineHandleList.First()))
                {
                    List<XZPoint> outLinePoints = Fabric.hatchLineHandleToPathList[hatchLineHandleList.First()];
                    if(outLinePoints.Count == 0)
                    {
                        continue;
                    }

                    if(Fabric.DebugStatus)
                    {
                        var debugPt = new XZPoint();
                        debugPt.x = 5468.761;
                        debugPt.y = -414830.043;
                        if(ConSet.IsPointInPolyLine(debugPt.x,debugPt.y,outLinePoints))
                        {
                            int pk = outLinePoints.Count;
                            pk.ToString();
                        }
                    }
                    List<XZObject> innerLines = new List<XZObject>();
                    List<XZObject> repeatLines = new List<XZObject>();
                    //填充内部的直线加上端部重叠的线
                    foreach (XZLine subHatchLine in hatchLines)
                    {
                        // Every line neighbour of a hatch line becomes a candidate for cutting
                        // (repeatLines).
                        List<XZObject> nearbyLines = getEntityByTypeDist(subHatchLine.handle, XZ_ECadItem.Line,double.MaxValue);
                    
                        repeatLines.AddRange(nearbyLines);

                        // A non-solid neighbour that IsLineInLineXZ matches against the hatch line
                        // is removed whole. The exception is when a same-property line connected
                        // to it has an end within Fabric.CompareMaxLength of its ends; then it
                        // stays.
                        foreach (XZObject subLine in nearbyLines.FindAll(a => !a.IsSolidLine && ConSet.IsLineInLineXZ(a.MinPoint, a.MaxPoint, subHatchLine.MinPoint, subHatchLine.MaxPoint)))
                        {
                            if (Fabric.DebugStatus)
                            {
                                if(ConSet.IsPtInLineNewXZ(new XZPoint() { x = 1660577.056, y = -733883.559 }, subLine.MinPoint, subLine.MaxPoint, 0.1))
                                {
                                    subLine.handle.ToString();
                                }
                                
                            }
                            //判断延长线与其他图元有公共点的问题， 如果此直线的附近图元有直线与此直线接触，则可以加入到删除直线集合中
                            List<XZObject> connectItems = getEntityByTypeDist(subLine.handle, XZ_ECadItem.Line, Fabric.RepeatPointMaxDistance);
                            XZPoint connectPoint = new XZPoint();
                            // Picks the connected same-property lines, then looks for one touching
                            // either end. Only when none is found does the line go to innerLines.
                            if (connectItems.FindAll(a => ConSet.isConnectObjectXZ(a, subLine,ref  connectPoint, Fabric.RepeatPointMaxDistance) 
                                && ConSet.IsSamePropertyXZ(a,subLine, false, false)).Find(a=>a.MinPoint.DistanceTo(subLine.MinPoint) < Fabric.CompareMaxLength 
                                || a.MinPoint.DistanceTo(subLine.MaxPoint) < Fabric.CompareMaxLength
                                || a.MaxPoint.DistanceTo(subLine.MinPoint) < Fabric.CompareMaxLength
                                || a.MaxPoint.DistanceTo(subLine.MaxPoint) < Fabric.CompareMaxLength) == null)
                            {
                                innerLines.Add(subLine);
                            }
                        }
                    }
                    // Hatch lines themselves are removed from the candidates, and each candidate
                    // is kept once.
                    repeatLines = repeatLines.Where(a=>!Fabric.hatchLineHandleToPathList.ContainsKey(a.handle)).ToList().Distinct().ToList();
                    // Maps each original line to the pieces that replace it. Only the first split
                    // found for a line is kept.
                    Dictionary<XZObject, List<XZObject>> divide = new Dictionary<XZObject, List<XZObject>>();
                    //搜索填充附近的直线
                    foreach (XZObject nearbyLine in repeatLines)
                    {
                        if (Fabric.DebugStatus)
                        {
                            if(ConSet.IsPtInLineNewXZ(new XZPoint() { x = 1666703.444, y = -737124.125 }, nearbyLine.MinPoint, nearbyLine.MaxPoint, 0.1))
                            {
                                nearbyLine.handle.ToString();
                            }
                        }
                        //填充覆盖需要切的直线
                        List<XZPoint> pts = new List<XZPoint>();
                        // Collects the points where the candidate crosses the hatch's lines.
                        // Points closer than Fabric.CompareMaxLength to one already found are
                        // dropped.
                        foreach (XZLine line in hatchLines)
                        {
                            XZPoint pt = new XZPoint();
                            //计算nearLine和line有没有交点
                            if(ConSet.GetIntersection(nearbyLine.MinPoint,nearbyLine.MaxPoint,line.MinPoint,line.MaxPoint,ref pt,Fabric.NearMaxDistance ,Fabric.VerticalMaxDistance))
                            {
                                if(pts.Find(a=>a.DistanceTo(pt) < Fabric.CompareMaxLength) == null)
                                {
                                    pts.Add(pt);
                                }
                            }
                        }

                        // In the Book subject, a candidate that a same-property line touches at an
                        // end is left unchanged.
                        if (Fabric.CurSubject == XZ_ESubject.Book && getEntityByTypeDist(nearbyLine.handle, XZ_ECadItem.Line).Find(a=>(ConSet.IsSamePropertyXZ(a,nearbyLine,false,false)&& (a.MinPoint.DistanceTo(nearbyLine.MinPoint) < Fabric.CompareMaxLength 
                            || a.MinPoint.DistanceTo(nearbyLine.MaxPoint) < Fabric.CompareMaxLength
                            || a.MaxPoint.DistanceTo(nearbyLine.MinPoint) < Fabric.CompareMaxLength
                            || a.MaxPoint.DistanceTo(nearbyLine.MaxPoint) < Fabric.CompareMaxLength)))!=null)
                        {
                            continue;
                        }
                        // One crossing inside the line means it enters the hatch once. The part on
                        // the side whose end lies inside the boundary is dropped. Example:
                        // (0,0)-(100,0) crossed at x = 30, with (0,0) inside, keeps
                        // (30,0)-(100,0). If neither end is inside, nothing changes.
                        if (pts.Count == 1)
                        {
                            //根据线方向点的位置

                            if (!(pts.First().DistanceTo(nearbyLine.MinPoint) < Fabric.CompareMaxLength)
                                && !(pts.First().DistanceTo(nearbyLine.MaxPoint) < Fabric.CompareMaxLength))
                            {
                                XZLine newLine = new XZLine();
                                if (ConSet.IsPointInPolyLine(nearbyLine.MinPoint.x, nearbyLine.MinPoint.y, outLinePoints))
                                {
                                    newLine.MinPoint.x = pts.First().x;
                                    newLine.MinPoint.y = pts.First().y;
                                    newLine.MaxPoint = nearbyLine.MaxPoint;
                                }
                                else if (ConSet.IsPointInPolyLine(nearbyLine.MaxPoint.x, nearbyLine.MaxPoint.y, outLinePoints))
                                {
                                    newLine.MaxPoint.x = pts.First().x;
                                    newLine.MaxPoint.y = pts.First().y;
                                    newLine.MinPoint = nearbyLine.MinPoint;
                                }
                                else
                                {
                                    continue;
                                }

                                // The original is registered for replacement and also queued for
                                // deletion in innerLines.
                                if (!divide.ContainsKey(nearbyLine))
                                {
                                    List<XZObject> cutLine = new List<XZObject>();
                                    cutLine.Add(newLine);
                                    divide.Add(nearbyLine, cutLine);
                                    innerLines.Add(nearbyLine);
                                }
                            }
                        }
                        else if (pts.Count >= 2)
                        {
                            //根据线方向排序,判断两点在边界上
                            pts = pts.OrderBy(a => a.x).ToList();
                            // Crossings are ordered by x when the span from first to last is
                            // horizontal, otherwise by y. The outer two are then compared with the
                            // line's ends.
                            if (ConSet.isHorizLineXZ(new XZObject(){MinPoint = pts.First(), MaxPoint = pts.Last() }))
                            {
                                pts = pts.OrderBy(a => a.x).ToList();
                            }
                            else
                            {
                                pts = pts.OrderBy(a => a.y).ToList();
                            }
                            bool isNearFirst = pts.First().DistanceTo(nearbyLine.MinPoint) < Fabric.CompareMaxLength || pts.First().DistanceTo(nearbyLine.MaxPoint) < Fabric.CompareMaxLength ;
                            bool isNearLast = pts.Last().DistanceTo(nearbyLine.MinPoint) < Fabric.CompareMaxLength|| pts.Last().DistanceTo(nearbyLine.MaxPoint) < Fabric.CompareMaxLength;
                            // When both outer crossings sit on the line's ends, the line is
                            // removed whole only if ConSet.IsLineInPolygonNew places it inside the
                            // hatch.
                            if (isNearFirst && isNearLast)
                            {
                                List<XZObject> CentreLinesHatchXZlist = new List<XZObject>();
                                foreach (XZLine ent in hatchLines)
                                {
                                    CentreLinesHatchXZlist.Add(ent);
                                }
                                //是否填充覆盖
                                if (ConSet.IsLineInPolygonNew(nearbyLine, CentreLinesHatchXZlist, outLinePoints))
                                {
                                    innerLines.Add(nearbyLine);
                                }
                            }
                            //两端一边有结果
                            else if (isNearFirst && !isNearLast)
                            {
                                // Only the first crossing sits on an end, so the part up to the
                                // last crossing is dropped. Example: (0,0)-(100,0) with crossings
                                // at x = 0 and 30 keeps (30,0)-(100,0).
                                XZLine newLine = new XZLine();
                                if (pts.First().DistanceTo(nearbyLine.MinPoint) < Fabric.CompareMaxLength)
                                {
                                    newLine.MinPoint.x = pts.Last().x;
                                    newLine.MinPoint.y = pts.Last().y;
                                    newLine.MaxPoint = nearbyLine.MaxPoint;
                                }
                                else
                                {
                                    newLine.MaxPoint.x = pts.Last().x;
                                    newLine.MaxPoint.y = pts.Last().y;
                                    newLine.MinPoint = nearbyLine.MinPoint;
                                }
                                if (!divide.ContainsKey(nearbyLine))
                                {
                                    List<XZObject> cutLine = new List<XZObject>();
                                    cutLine.Add(newLine);
                                    divide.Add(nearbyLine, cutLine);
                                    innerLines.Add(nearbyLine);
                                }
                            }
                            else if (!isNearFirst && isNearLast)
                            {
                                // This is the mirror case: the last crossing sits on an end, and
                                // the line is kept from its other end up to the first crossing.
                                XZLine newLine = new XZLine();
                                if (pts.Last().DistanceTo(nearbyLine.MinPoint) < Fabric.CompareMaxLength)
                                {
                                    newLine.MinPoint.x = pts.First().x;
                                    newLine.MinPoint.y = pts.First().y;
                                    newLine.MaxPoint = nearbyLine.MaxPoint;
                                }
                                else
                                {
                                    newLine.MaxPoint.x = pts.First().x;
                                    newLine.MaxPoint.y = pts.First().y;
                                    newLine.MinPoint = nearbyLine.MinPoint;
                                }
                                if (!divide.ContainsKey(nearbyLine))
                                {
                                    List<XZObject> cutLine = new List<XZObject>();
                                    cutLine.Add(newLine);
                                    divide.Add(nearbyLine, cutLine);
                                    innerLines.Add(nearbyLine);
                                }
                            }
                            else if (!isNearFirst && !isNearLast)
                            {
                                // When neither outer crossing is at an end, only the Architecture
                                // subject splits the line. It keeps one piece from each end to the
                                // crossing nearest that end. Example: (0,0)-(100,0) crossed at 40
                                // and 60 gives 0–40 and 60–100.
                                if(Fabric.CurSubject == XZ_ESubject.Architecture)
                                {
                                    XZLine newLineFirst = new XZLine();
                                    newLineFirst.MinPoint.x = nearbyLine.MinPoint.x;
                                    newLineFirst.MinPoint.y = nearbyLine.MinPoint.y;
                                    pts = pts.OrderBy(a => a.DistanceTo(newLineFirst.MinPoint)).ToList();
                                    newLineFirst.MaxPoint.x = pts.First().x;
                                    newLineFirst.MaxPoint.y = pts.First().y;

                                    XZLine newLineSecond = new XZLine();
                                    newLineSecond.MaxPoint.x = nearbyLine.MaxPoint.x;
                                    newLineSecond.MaxPoint.y = nearbyLine.MaxPoint.y;
                                    pts = pts.OrderBy(a => a.DistanceTo(newLineSecond.MaxPoint)).ToList();
                                    newLineSecond.MinPoint.x = pts.First().x;
                                    newLineSecond.MinPoint.y = pts.First().y;
                                    if (!divide.ContainsKey(nearbyLine))
                                    {
                                        List<XZObject> cutLine = new List<XZObject>();
                                        cutLine.Add(newLineFirst);
                                        cutLine.Add(newLineSecond);
                                        divide.Add(nearbyLine, cutLine);
                                        innerLines.Add(nearbyLine);
                                    }
                                }
                            }
                        }

                    }
                    
                    //处理内部线
                    foreach (var kp in divide)
                    {
                        XZObject nearLine = kp.Key;
                        List<XZObject> nearModiy = kp.Value;
                        List<string> nearList = new List<string>();
                        
                        if(Fabric.DebugStatus)
                        {
                            if (nearLine.handle == "140AB" || nearLine.handle == "140B9")
                            {
                                nearLine.handle.ToString();
                            }
                        }
                        // The neighbour list is copied before the loop, while the original still
                        // has one. deleteItem removes that list only later, in the loop that
                        // follows.
                        nearList.AddRange(elementNearbyElementList[nearLine.handle]);
                        foreach (XZObject divideLine in nearModiy)
                        {
                            String hdl = "";
                            String hdl1 = "";
                            String hdl2 = "";
                            // The empty handle is provisional; addItem assigns the CAD handle.
                            // Each piece takes the original's layer, line type, visibility, width,
                            // colour and solid flag.
                            divideLine.handle = hdl;
                            divideLine.Type = nearLine.Type;
                            divideLine.Layer = nearLine.Layer;
                            divideLine.LineType = nearLine.LineType;
                            divideLine.Visible = nearLine.Visible;
                            divideLine.LineWidth = nearLine.LineWidth;
                            divideLine.colorIndex = nearLine.colorIndex;
                            divideLine.IsSolidLine = nearLine.IsSolidLine;
                            // All pieces of one original share the same nearList object, because
                            // addItem stores it without copying.
                            addItem((XZLine)divideLine, nearList, hdl1, hdl2);
  
                        }
                    }
                    //最后删除起始填充线
                    foreach (XZObject cutLine in innerLines)
                    {
                        // Originals are deleted only after their pieces exist. deleteItem also
                        // marks the handle, so the check that follows finds it already present.
                        deleteItem(cutLine);
                        if(!deleteAllLineList.Contains(cutLine.handle))
                        {
                            deleteAllLineList.Add(cutLine.handle);
                        }
                    }
                }
            }

            //建筑老系统，对于边角填充短线的处理
            if(Fabric.CurSubject == XZ_ESubject.Architecture)
            {
                /*
                    程序基于以下逻辑，建筑老系统的创建过程：
                    填充创建底框重合的横线（两条重合的横线）
                    填充创建底框重合的竖线（两条重合的竖线） 
                    然后填充内部绘制一条横线，生成的填充线，为横竖结合
                    设置填充过程中, 会把隔一个距离的图框添加进来，保证考虑了边角这种情况
                 */
                foreach (var hatchLineHandleList in Fabric.hatchObjecthandleList)
                {
                    if (hatchLineHandleList.Count == 0)
                    {
                        continue;
                    }
                    // Second pass for the Architecture subject, again one hatch group at a time,
                    // using the live lines gathered at the start.
                    List<XZLine> hatchLines = entityListOthers.FindAll(a => hatchLineHandleList.Contains(a.handle));
                    if (hatchLines.Count == 0)
                    {
                        continue;
                    }
                    foreach (XZLine hatchLine in hatchLines)
                    {
                        if (Fabric.DebugStatus)
                        {
                            if(ConSet.IsPtInLineNewXZ(new XZPoint() { x = 1662903.444, y = -740200.463 }, hatchLine.MinPoint, hatchLine.MaxPoint, 0.1))
                            {
                                hatchLine.handle.ToString();
                            }
                        }
                        // Non-solid line neighbours that intersect the hatch line are candidates
                        // for joining.
                        List<XZObject> searchHatchNearbyLines = getEntityByTypeDist(hatchLine.handle, XZ_ECadItem.Line);
                        XZPoint intersetPoint = new XZPoint();
                        searchHatchNearbyLines = searchHatchNearbyLines.FindAll(a => !a.IsSolidLine && ConSet.GetIntersection(a.MinPoint,
                            a.MaxPoint, hatchLine.MinPoint, hatchLine.MaxPoint, ref intersetPoint));
                        List<string> namesList = new List<string>();
                        List<XZObject> nearbyList = new List<XZObject>();
                        foreach (XZObject subSearchLine in searchHatchNearbyLines)
                        {
                            //已经处理过嘴里的线直接跳过
                            if (namesList.Contains(subSearchLine.handle))
                            {
                                // Lines already joined for this hatch line (namesList) or set
                                // aside (nearbyList) are not processed again.
                                continue;
                            }
                            if (nearbyList.Contains(subSearchLine))
                            {
                                continue;
                            }

                            
                            List<XZPoint> outPoints = new List<XZPoint>();
                            //平行，起点相等的线
                            List<XZObject> SameLines = searchHatchNearbyLines.FindAll(
                             a => a.handle != subSearchLine.handle
                             && ConSet.IsSamePropertyXZ(a, subSearchLine, false, false)
                             && elementNearbyElementList[subSearchLine.handle].Contains(a.handle) 
                             && ConSet.IsTwoLineParallel(a, subSearchLine, 0.01)
                             && !ConSet.isTwoLineOnLineXZ(a, subSearchLine, Fabric.CompareMaxLength)
                             && ConSet.isDisjointLineProjectionRepeatXZ((XZLine)a,(XZLine)subSearchLine, ref outPoints, null)
                             && ConSet.GetCXDistLine(a.MinPoint.x, a.MinPoint.y, subSearchLine.MinPoint.x,
                             subSearchLine.MinPoint.y, subSearchLine.MaxPoint.x, subSearchLine.MaxPoint.y) <= 400);
                            // SameLines holds other candidates that share properties, are linked
                            // neighbours, and are parallel within 0.01. They must not be on the
                            // same line, their projections must overlap as
                            // isDisjointLineProjectionRepeatXZ tests, and the distance value must
                            // be at most 400. With none, the candidate is left alone.
                            if (SameLines.Count != 0)
                            {
                                // With two or more parallels, a cross-line runs from the
                                // candidate's MinPoint to its perpendicular foot on the first
                                // parallel. Its crossings with the other parallels are collected
                                // alongside.
                                if (SameLines.Count >= 2)
                                {
                                    List<XZPoint> horizPts = new List<XZPoint>();
                                    double ftX = 0,ftY = 0;
                                    XZObject checkLine = SameLines.First();
                                    ConSet.CalPfoot(subSearchLine.MinPoint.x, subSearchLine.MinPoint.y, checkLine.MinPoint.x, checkLine.MinPoint.y, checkLine.MaxPoint.x, checkLine.MaxPoint.y, out ftX, out ftY);
                                    XZPoint vertivalInterPt = new XZPoint();
                                    vertivalInterPt.x = ftX;
                                    vertivalInterPt.y = ftY;
                                    XZLine horizLine = new XZLine();
                                    horizLine.MinPoint = subSearchLine.MinPoint;
                                    horizLine.MaxPoint = vertivalInterPt;
                                    horizPts.Add(subSearchLine.MinPoint);
                                    horizPts.Add(vertivalInterPt);
                                    foreach (XZObject checkPLine in SameLines)
                                    {
                                        if(checkPLine.handle == checkLine.handle)
                                        {
                                            continue;
                                        }
                                        XZPoint horizInterPt = new XZPoint();
                                        ConSet.GetIntersection(horizLine.StartPoint, horizLine.EndPoint, checkPLine.MinPoint, checkPLine.MaxPoint, ref horizInterPt);
                                        horizPts.Add(horizInterPt);
                                    }
                                    // Points are ordered by x on a horizontal cross-line,
                                    // otherwise by y, so consecutive gaps measure the spacing of
                                    // the parallels.
                                    if (ConSet.isHorizLineXZ(horizLine))
                                    {                                   
                                        horizPts = horizPts.OrderBy(a => a.x).ToList();
                                    }
                                    else
                                    {
                                        horizPts = horizPts.OrderBy(a => a.y).ToList();
                                    }
                                    //续线判断
                                    bool isContinueLine = true;
                                    for (int i = 0; i < horizPts.Count - 1; i++)
                                    {
                                        // Any gap below 98 marks the lines as too close. They are
                                        // all set aside and nothing is joined.
                                        if (horizPts[i].DistanceTo(horizPts[i + 1]) < 98)
                                        {
                                            isContinueLine = false;
                                            break;
                                        }
                                    }
                                    if (!isContinueLine)
                                    {
                                        nearbyList.AddRange(SameLines);
                                        continue;
                                    }
                                }
                                // With more than one parallel left, the nearest one becomes
                                // checkLine. Nothing is joined when at least two parallels are not
                                // on checkLine's line and match both lengths within
                                // Fabric.CompareMaxLength. Otherwise only checkLine is kept.
                                if (SameLines.Count != 1)
                                {
                                    SameLines = SameLines.OrderBy(a => ConSet.GetCXDistLine(subSearchLine.MinPoint.x, subSearchLine.MinPoint.y, a.MinPoint.x, a.MinPoint.y, a.MaxPoint.x, a.MaxPoint.y)).ToList();
                                    XZObject checkLine = SameLines.First();
                                    if (SameLines.FindAll(a => !ConSet.isTwoLineOnLineXZ(a, checkLine, Fabric.CompareMaxLength) && Math.Abs(a.GetLength2() - subSearchLine.GetLength2()) < Fabric.CompareMaxLength && Math.Abs(a.GetLength2() - checkLine.GetLength2()) < Fabric.CompareMaxLength).Count >= 2)
                                    {
                                        continue;
                                    }
                                    SameLines.Clear();
                                    SameLines.Add(checkLine);
                                }
                                // The pair is now the chosen parallel and the candidate. The new
                                // line runs between their crossings with the hatch line.
                                SameLines.Add(subSearchLine);
                                XZObject firstLine = SameLines.First(), lastLine = SameLines.Last();
                                XZPoint firstPoint = new XZPoint();
                                XZPoint lastPoint = new XZPoint();
                                ConSet.GetIntersection(firstLine.MinPoint, firstLine.MaxPoint, hatchLine.MinPoint, hatchLine.MaxPoint, ref firstPoint);
                                ConSet.GetIntersection(lastLine.MinPoint, lastLine.MaxPoint, hatchLine.MinPoint, hatchLine.MaxPoint, ref lastPoint);
                                String newHandle = "";
                                if (String.IsNullOrEmpty(newHandle))
                                {
                                    // Provisional handle from the candidate's handle and the
                                    // shared counter; addItem replaces it.
                                    newHandle = subSearchLine.handle + (Fabric.maxHandleCount++);
                               
                                }
                                XZLine newLine = new XZLine();
                                newLine.handle = newHandle;
                                newLine.Type = subSearchLine.Type;

                                //基于横平竖直，统一处理
                                List<XZPoint> pts = new List<XZPoint>();
                                pts.Add(firstPoint);
                                pts.Add(lastPoint);
                                double minX = (firstPoint.x < lastPoint.x?firstPoint.x:lastPoint.x);
                                // false orders before true, so the point whose x is not near minX
                                // comes first. Example: ends at x = 50 and x = 10 run from 50 to
                                // 10. When both are near minX, as on a vertical line, the lower y
                                // comes first.
                                pts = pts.OrderBy(a=> System.Math.Abs(a.x - minX) < Fabric.CompareMaxLength).ThenBy(b=>b.y).ToList();
                                newLine.StartPoint.x = pts.First().x;
                                newLine.StartPoint.y = pts.First().y;
                                newLine.EndPoint.x = pts.Last().x;
                                newLine.EndPoint.y = pts.Last().y;

                                newLine.Layer = subSearchLine.Layer;
                                newLine.LineType = subSearchLine.LineType;
                                newLine.Visible = subSearchLine.Visible;
                                newLine.LineWidth = subSearchLine.LineWidth;
                                newLine.colorIndex = subSearchLine.colorIndex;
                                List<String> findNearList = new List<string>();
                                // The new line gets the union of both source lines' neighbours.
                                // Neither source line is deleted here.
                                findNearList.AddRange(elementNearbyElementList[firstLine.handle]);
                                findNearList.AddRange(elementNearbyElementList[lastLine.handle]);
                                findNearList = findNearList.Distinct().ToList();
                                addItem(newLine, findNearList);
                                // Both source lines are recorded, so later candidates along this
                                // hatch line do not reuse them.
                                namesList.Add(firstLine.handle);
                                namesList.Add(lastLine.handle);
                                if(Fabric.DebugStatus)
                                {
                                    if(ConSet.IsPtInLineNewXZ(new XZPoint(){x= 1670303.444,y= -726273.245},newLine.MinPoint,newLine.MaxPoint,0.1))
                                    {
                                        hatchLine.handle.ToString();
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }
    }


}
