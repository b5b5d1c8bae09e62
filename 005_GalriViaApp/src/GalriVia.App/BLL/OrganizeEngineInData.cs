/*
 * Converts every entity in the currently selected drawing control into engine input objects and
 * stores them, with per-entity style features and dimension data, on an EGInData instance. The
 * constructor chooses one of three drawing controls and the matching handle lists from Commons. It
 * then fills the UI, SKU and node-specific info. Start runs the conversion pass first, and for the
 * two foundation nodes a dimension pass as well, before appending the converted objects to
 * AllElementList. The converted objects and the dashed-line handle list live in instance fields
 * and are shared by all passes. The JSON feature string and the length marks are written straight
 * into ElementInitialData.
 */
using GalriVia.CM.Data;
using GalriVia.CM.Data.EngineInPut;
using Newtonsoft.Json;
using System.Collections.Generic;
using GalriVia.App.Common;
using ElviTia;
using System.Text.RegularExpressions;
using System;
using System.Linq;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.App.CAD;
using AxMxDrawXLib;
using GalriVia.MX.Library;

namespace GalriVia.App.BLL
{
    public class OrganizeEngineInData
    {
        /// <summary>
        /// Converted lines, texts, arcs and circles collect here during ConvertAllMxEntityToXZ.
        /// Start copies them into AllElementList only after every pass has finished.
        /// </summary>
        List<IXZObject> xListStartNew = new List<IXZObject>();

        /// <summary>
        /// Database of the drawing control chosen in the constructor. It is used only to read an
        /// entity's colour and width. It stays null when ChartOrderNumber matches none of the three
        /// branches.
        /// </summary>
        MxDrawDatabase db;
        /// <summary>
        /// Handles that GetElementProperty marks as "dot". It is swapped in the constructor for the
        /// list belonging to the active chart.
        /// </summary>
        List<string> xuLineHandleList = new List<string>();
        /// <summary>
        /// Shared output object, not a copy. Every pass writes its results into the instance the
        /// caller passed in.
        /// </summary>
        EGInData engineInData;
        /// <summary>
        /// 整理数据，结果赋值到engineInData对象
        /// </summary>
        public OrganizeEngineInData(EGInData inputEngineInData)
        {
            engineInData = inputEngineInData;
            // The three branches differ only in which control, extents, dashed-line list and hatch
            // maps they pick. The hatch maps must belong to the same chart as db, or the
            // IsSolidLine lookups would use the wrong handles.
            if (Commons.ChartOrderNumber == EnumRelation.XZ_ChartOrderNumber.First)
            {
                // The control is made current before the selection sets in later methods are
                // built, so that Select2 with mcSelectionSetAll reads this chart's entities.
                MxOperation.axMxDrawX1.MakeCurrentOcx();
                db = MxOperation.axMxDrawX1.GetDatabase() as MxDrawDatabase;
                engineInData.UiInfo = new UIInfo(CommonVar.SetProgessBar, Commons.m_AXMinX, Commons.m_AXMinY, Commons.m_AXMaxX, Commons.m_AXMaxY, EnumRelation.XZ_ChartOrderNumber.First);
                xuLineHandleList = Commons.xuLineHandleList1;
                engineInData.ElementInitialData.HatchLineHandleToPatternName = Commons.hatchLineHandleToHatchName;
                engineInData.ElementInitialData.HatchLineHandleToPathList = Commons.hatchLineHandleToPathList;
                engineInData.ElementInitialData.HatchObjectHandleList = Commons.hatchObjectLineHandList;
            }
            else if(Commons.ChartOrderNumber == EnumRelation.XZ_ChartOrderNumber.Second)
            {
                MxOperation.axMxDrawX2.MakeCurrentOcx();
                db = MxOperation.axMxDrawX2.GetDatabase() as MxDrawDatabase;
                engineInData.UiInfo = new UIInfo(CommonVar.SetProgessBar, Commons.m_AXMinX_Book, Commons.m_AXMinY_Book, Commons.m_AXMaxX_Book, Commons.m_AXMaxY_Book, EnumRelation.XZ_ChartOrderNumber.Second);
                xuLineHandleList = Commons.xuLineHandleList2;
                engineInData.ElementInitialData.HatchLineHandleToPatternName = Commons.hatchLineHandleToHatchName2;
                engineInData.ElementInitialData.HatchLineHandleToPathList = Commons.hatchLineHandleToPathList2;
                engineInData.ElementInitialData.HatchObjectHandleList = Commons.hatchObjectLineHandList2;
            }
            else if (Commons.ChartOrderNumber == EnumRelation.XZ_ChartOrderNumber.Third)
            {
                MxOperation.axMxDrawX3.MakeCurrentOcx();
                db = MxOperation.axMxDrawX3.GetDatabase() as MxDrawDatabase;
                engineInData.UiInfo = new UIInfo(CommonVar.SetProgessBar, Commons.m_AXMinX_3, Commons.m_AXMinY_3, Commons.m_AXMaxX_3, Commons.m_AXMaxY_3, EnumRelation.XZ_ChartOrderNumber.Third);
                xuLineHandleList = Commons.xuLineHandleList3;
                engineInData.ElementInitialData.HatchLineHandleToPatternName = Commons.hatchLineHandleToHatchName3;
                engineInData.ElementInitialData.HatchLineHandleToPathList = Commons.hatchLineHandleToPathList3;
                engineInData.ElementInitialData.HatchObjectHandleList = Commons.hatchObjectLineHandList3;
            }

            // These values are set on every call, whichever chart branch ran.
            engineInData.SkuInfo = new SKUInfo(Commons.CurSubject, Commons.CurNode, Commons.ConstrutionClass);
            // Resetting the rate to 0 matters because GetLengthMarkEndPoint fills it only while it
            // is still 0. With the reset, the first dimension that yields a nonzero ratio sets the
            // rate.
            engineInData.ElementInitialData.LGDimensionRate = 0;

            //特殊处理
            if (Commons.CurSubject == EnumRelation.XZ_ESubject.Book && Commons.CurNode == EnumRelation.XZ_ENodes.Slab && !Commons.IsComputeBookChartStep)
            {
                // The slab attachment flag is taken only for the Book subject at the Slab node,
                // outside the book chart compute step. Other cases leave NodeSpecialInfo
                // untouched.
                var spv = new SlabSpecialInfo();
                spv.IsSlabAttachPeiJin = Commons.Ban_LocakMarkToAdd;
                engineInData.NodeSpecialInfo= spv;
            }

        }

        /// <summary>
        /// Splits the progress range in two halves. For example, meter 20 and step 40 give the
        /// conversion pass 20 to 40 and the dimension pass a start of 40 with a span of 20.
        /// </summary>
        public void Start(int meter,int step,string tip= "审查中，")
        {
            // Conversion runs first and fills xListStartNew and the ELFeature JSON. The dimension
            // pass does not read its output.
            ConvertAllMxEntityToXZ(tip, meter, step / 2);
            // Length marks and the dimension rate are gathered only for these two foundation
            // nodes. For other nodes LengthMarkList keeps whatever it held and LGDimensionRate
            // stays 0.
            if (Commons.CurNode == EnumRelation.XZ_ENodes.Foundation4 || Commons.CurNode == EnumRelation.XZ_ENodes.Foundation9)
            {
                GetLengthMarkEndPoint(tip, meter+step/2, step/2);
            }
            // AddRange appends to what AllElementList already holds, after both passes are done.
            engineInData.ElementInitialData.AllElementList.AddRange(xListStartNew);
        }

        /// <summary>
        /// 从起始位置点可以判断出轴线相连
        /// </summary>
        /// <param name="meter"></param>
        private void GetLengthMarkEndPoint(string tipStr, int meter, int step)
        {
            // The selection covers every entity in the current control, not only dimensions.
            // Non-dimension entities are skipped by the type checks below.
            MxDrawSelectionSet objSel = new MxDrawSelectionSet();
            objSel.Select2(ElviTia.MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
            // The list is cleared here because GetLengthMarkInfo appends one mark per dimension.
            // Without the clear, earlier results would stay in front of the new ones.
            engineInData.ElementInitialData.LengthMarkList.Clear();
            for (int i = 0; i < objSel.Count;i++ )
            {
                var ent = objSel.Item(i);
                // Aligned and rotated dimensions are handled alike. The two extension-line origin
                // points form endPointLine, which GetLengthMarkInfo may later shorten to a
                // perpendicular foot.
                if(ent is MxDrawDimAligned)
                {
                    var dimEle = (MxDrawDimAligned)ent;
                    var p1 = dimEle.XLine1Point;
                    var p2 = dimEle.XLine2Point;
                    IXZLengthMark lengthMark = new IXZLengthMark();
                    XZPoint pt1 = new XZPoint(p1.x, p1.y);
                    XZPoint pt2 = new XZPoint(p2.x, p2.y);
                    lengthMark.endPointLine = new XZELLine(pt1, pt2);
                    // GetLengthMarkInfo adds the mark to LengthMarkList itself, so nothing is
                    // added here.
                    GetLengthMarkInfo(ent, ref lengthMark);
                    // Only the first dimension that gives a nonzero ratio sets the rate. A
                    // dimension whose text has no usable number returns 0, so the next dimension
                    // gets a chance.
                    if(engineInData.ElementInitialData.LGDimensionRate==0)
                    {
                        engineInData.ElementInitialData.LGDimensionRate = GetMarkDimensionRate(ent, dimEle.XLine1Point, dimEle.XLine2Point);
                    }
                }
                else if(ent is MxDrawDimRotated)
                {
                    var dimEle = (MxDrawDimRotated)ent;
                    var p1 = dimEle.XLine1Point;
                    var p2 = dimEle.XLine2Point;
                    XZPoint pt1 = new XZPoint(p1.x, p1.y);
                    XZPoint pt2 = new XZPoint(p2.x, p2.y);
                    IXZLengthMark lengthMark = new IXZLengthMark();
                    lengthMark.endPointLine = new XZELLine(pt1, pt2);
                    GetLengthMarkInfo(ent, ref lengthMark);
                    if (engineInData.ElementInitialData.LGDimensionRate == 0)
                    {
                        engineInData.ElementInitialData.LGDimensionRate = GetMarkDimensionRate(ent, dimEle.XLine1Point, dimEle.XLine2Point);
                    }
                }
            }
        }

        /// <summary>
        /// Explodes the dimension into its parts to find its text and its drawn line segments. It
        /// parses the measured length from the text, picks two parallel side lines, and appends the
        /// finished mark to LengthMarkList.
        /// </summary>
        private void GetLengthMarkInfo(MxDrawEntity ent, ref IXZLengthMark lengthMark)
        {
            MxDrawDimension dimEle = (MxDrawDimension)ent;
            // This is a fallback. Any text or mtext in the exploded parts overwrites it, and when
            // several are present the last one wins.
            string txtStr = dimEle.DimensionText;
            MxDrawResbuf rp = dimEle.GetProp("ExplodeEx");
            List<XZELLine> lineList = new List<XZELLine>();
            for (int i = 0; i < rp.Count; i++)
            {
                MxDrawMcDbObject value = rp.AtObject(i);
                if (value != null)
                {
                    if (value is MxDrawMText)
                    {
                        txtStr = ((MxDrawMText)value).Contents;
                    }
                    else if (value is MxDrawText)
                    {
                        txtStr = ((MxDrawText)value).TextString;
                    }
                    else if (value is IMxDrawLine)
                    {
                        IMxDrawLine line = (IMxDrawLine)value;
                        XZELLine xzLine = new XZELLine();
                        xzLine.StartPoint = new XZPoint(line.StartPoint.x, line.StartPoint.y);
                        xzLine.EndPoint = new XZPoint(line.EndPoint.x, line.EndPoint.y);
                        lineList.Add(xzLine);
                    }
                }
            }

            // Length parsing, traced. "L=1200" matches "=1200", and the run of three or more
            // digits gives 1200. "2400" has no "=", so the first three-digit run gives 2400. "=45"
            // matches the first pattern but has fewer than three digits, and because the else
            // branch is skipped, mL stays 0.
            double mL = 0;
            if(!string.IsNullOrEmpty(txtStr))
            {
                Match m = Regex.Match(txtStr, @"=(\d+)");
                if (m.Success)
                {
                    Match m2 = Regex.Match(m.Value, @"\d{3,}");
                    if (m2.Success)
                    {
                        mL = double.Parse(m2.Value);
                    }
                }
                else
                {
                    Match m3 = Regex.Match(txtStr, @"\d{3,}");
                    if (m3.Success)
                    {
                        mL = double.Parse(m3.Value);
                    }
                }
            }

            foreach (var subLine in lineList)
            {
                // Looks for another exploded line with a different handle that is parallel within
                // 0.01 but not on the same line within 10. Only the first such partner of each
                // line is considered.
                XZELLine otherline = lineList.Find(a => (((IXZObject)a).handle != ((IXZObject)subLine).handle) && OCXDATA.isTwoLineParallel(a, subLine, 0.01) && !OCXDATA.isTwoLineOnLineXZ(a, subLine, 10));
                if (otherline!=null)
                {
                    // Two parallel lines whose lengths differ by less than 21 are taken as the two
                    // sides as they are.
                    if (Math.Abs(((IXZElement)subLine).GetLength2() - ((IXZElement)otherline).GetLength2()) < 21)
                    {
                        lengthMark.firstSideLine = subLine;
                        lengthMark.secondSideLine = otherline;
                        break;
                    }
                    else
                    {
                        // When the lengths differ, the longer line becomes firstSideLine. A copy
                        // of it, moved to pass through the shorter line's midpoint, becomes
                        // secondSideLine.
                        XZELLine longLine = new XZELLine();
                        XZELLine shortLine = new XZELLine();
                        XZPoint midPoint = new XZPoint();
                        if (((IXZElement)subLine).GetLength2() > ((IXZElement)otherline).GetLength2())
                        {
                            longLine = subLine;
                            midPoint  = new XZPoint((((IXZObject)otherline).MinPoint.x+((IXZObject)otherline).MaxPoint.x)/2, (((IXZObject)otherline).MinPoint.y+((IXZObject)otherline).MaxPoint.y)/2);
                            // If endPointLine's MinPoint lies within 20 of the long line, that end
                            // is kept. MaxPoint is then replaced by the perpendicular foot of
                            // MinPoint on the short line. Otherwise MinPoint is replaced by the
                            // foot of MaxPoint.
                            if (OCXDATA.getCXDistLine(((IXZObject)lengthMark.endPointLine).MinPoint.x, ((IXZObject)lengthMark.endPointLine).MinPoint.y, ((IXZObject)longLine).MinPoint.x, ((IXZObject)longLine).MinPoint.y, ((IXZObject)longLine).MaxPoint.x, ((IXZObject)longLine).MaxPoint.y) <= 20)//起点投影到长线上有距离
                            {
                                double x1, x2;
                                    //layer  起点终点垂足2个坐标
                                OCXDATA.calPfoot(((IXZObject)lengthMark.endPointLine).MinPoint.x, ((IXZObject)lengthMark.endPointLine).MinPoint.y,
                                    otherline.StartPoint.x, otherline.StartPoint.y, otherline.EndPoint.x, otherline.EndPoint.y, out x1, out x2);
                                XZPoint pFoot = new XZPoint(x1, x2);
                                ((IXZObject)lengthMark.endPointLine).MaxPoint = pFoot;
                            }
                            else//终点投影到长线上有距离才是对的
                            {
                                double x1, x2;
                                //layer  起点终点垂足2个坐标
                                OCXDATA.calPfoot(((IXZObject)lengthMark.endPointLine).MaxPoint.x, ((IXZObject)lengthMark.endPointLine).MaxPoint.y,
                                    otherline.StartPoint.x, otherline.StartPoint.y, otherline.EndPoint.x, otherline.EndPoint.y, out x1, out x2);
                                XZPoint pFoot = new XZPoint(x1, x2);
                                ((IXZObject)lengthMark.endPointLine).MinPoint = pFoot;
                            }   
                        }
                        else
                        {
                            // This mirrors the branch above with the roles swapped: otherline is
                            // the long one, and feet are dropped onto subLine.
                            longLine = otherline;
                            midPoint = new XZPoint((((IXZObject)subLine).MinPoint.x + ((IXZObject)subLine).MaxPoint.x) / 2, (((IXZObject)subLine).MinPoint.y + ((IXZObject)subLine).MaxPoint.y) / 2);
                            if (OCXDATA.getCXDistLine(((IXZObject)lengthMark.endPointLine).MinPoint.x, ((IXZObject)lengthMark.endPointLine).MinPoint.y, ((IXZObject)longLine).MinPoint.x, ((IXZObject)longLine).MinPoint.y, ((IXZObject)longLine).MaxPoint.x, ((IXZObject)longLine).MaxPoint.y) <= 20)//起点投影到长线上有距离
                            {
                                double x1, x2;
                                //layer  起点终点垂足2个坐标
                                OCXDATA.calPfoot(((IXZObject)lengthMark.endPointLine).MinPoint.x, ((IXZObject)lengthMark.endPointLine).MinPoint.y,
                                    subLine.StartPoint.x, subLine.StartPoint.y, subLine.EndPoint.x, subLine.EndPoint.y, out x1, out x2);
                                XZPoint pFoot = new XZPoint(x1, x2);
                                ((IXZObject)lengthMark.endPointLine).MaxPoint = pFoot;
                            }
                            else//终点投影到长线上有距离才是对的
                            {
                                double x1, x2;
                                //layer  起点终点垂足2个坐标
                                OCXDATA.calPfoot(((IXZObject)lengthMark.endPointLine).MaxPoint.x, ((IXZObject)lengthMark.endPointLine).MaxPoint.y,
                                    subLine.StartPoint.x, subLine.StartPoint.y, subLine.EndPoint.x, subLine.EndPoint.y, out x1, out x2);
                                XZPoint pFoot = new XZPoint(x1, x2);
                                ((IXZObject)lengthMark.endPointLine).MinPoint = pFoot;
                            }   
                        }
                        // es is the perpendicular distance from the short line's midpoint to the
                        // long line. Both offset lines at that distance are built, one on each
                        // side of the long line.
                        var es = OCXDATA.getCXDistLine(midPoint.x, midPoint.y, longLine.StartPoint.x, longLine.StartPoint.y, longLine.EndPoint.x, longLine.EndPoint.y);
                        double lx0, ly0, lx1, ly1, rx0, ry0, rx1, ry1;
                        OCXDATA.getParallelLine(((IXZObject)longLine).MinPoint.x, ((IXZObject)longLine).MinPoint.y, ((IXZObject)longLine).MaxPoint.x, ((IXZObject)longLine).MaxPoint.y, es, out lx0, out ly0, out lx1, out ly1, out rx0, out ry0, out rx1, out ry1);
                        XZELLine tmpLineOne = new XZELLine();
                        XZELLine tmpLineTwo = new XZELLine();
                        ((IXZObject)tmpLineOne).MinPoint = new XZPoint(lx0, ly0);
                        ((IXZObject)tmpLineOne).MaxPoint = new XZPoint(lx1, ly1);
                        ((IXZObject)tmpLineTwo).MinPoint = new XZPoint(rx0, ry0);
                        ((IXZObject)tmpLineTwo).MaxPoint = new XZPoint(rx1, ry1);
                        // Of the two offsets, the one passing through the short line's midpoint,
                        // within the given tolerances, is the one on the short line's side. The
                        // other side's offset is used otherwise.
                        if (OCXDATA.isPtInLineNewXZ4BreakLine(midPoint, tmpLineOne.StartPoint, tmpLineOne.EndPoint, 1, 0.005))
                        {
                            shortLine = tmpLineOne;
                        }
                        else
                        {
                            shortLine = tmpLineTwo;
                        }
                        // The loop stops after the first pair is accepted in either branch. If no
                        // pair is found, the side lines are left as this method received them.
                        lengthMark.firstSideLine = longLine;
                        lengthMark.secondSideLine = shortLine;
                        break;
                    }
                }
                
            }

            // mL is 0 when no length could be parsed, and the mark is still added.
            lengthMark.markLength = mL;
            engineInData.ElementInitialData.LengthMarkList.Add(lengthMark);
        }


        /// <summary>
        /// 标注尺寸，然后除以计算处的结果
        /// </summary>
        /// <param name="ent1"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        double GetMarkDimensionRate(MxDrawEntity ent1, MxDrawPoint  p1,MxDrawPoint p2)
        {
            // Returns the ratio of the number written on the dimension to the drawn distance
            // between its extension-line points, rounded to 2 decimals. It returns 0 when no
            // number is found.
            var ent = (MxDrawDimension)ent1;
            string txtStr = ent.DimensionText;
            XZPoint pt1 = new XZPoint(p1.x, p1.y);
            XZPoint pt2 = new XZPoint(p2.x, p2.y);
            // Example: text "3000" and extension points 1500 apart give 3000 / 1500 = 2.00.
            double tDistance = pt1.DistanceTo(pt2);
            MxDrawResbuf rp = ent.GetProp("ExplodeEx");
            double result = 0;
            // txtStr starts as DimensionText, and the test below runs for every non-null exploded
            // part. So a number in DimensionText can produce the result at the first non-text
            // part, before any text part is seen.
            for (int i = 0; i < rp.Count; i++)
            {
                MxDrawMcDbObject value = rp.AtObject(i);
                if (value != null)
                {
                    if (value is MxDrawText)
                    {
                        txtStr = ((MxDrawText)value).TextString;
                    }
                    else if (value is MxDrawMText)
                    {
                        txtStr = ((MxDrawMText)value).Contents;
                    }

                    if (txtStr.Length > 0)
                    {
                        // The pattern needs at least two digits with no leading zero. "5" never
                        // matches, while "0800" matches "800".
                        Match m = Regex.Match(txtStr, @"[1-9]\d+");
                        double y;
                        if (m.Success && double.TryParse(m.Value, out y))
                        {
                            // The loop stops at the first match, so later text parts are ignored.
                            result = Math.Round((y / tDistance),2);
                            break;
                        }
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Walks every entity once and converts lines, single-line texts, arcs and circles into
        /// engine objects in xListStartNew. It records one ELFeature for each converted entity,
        /// then serializes all features as JSON into ElementInitialData.ELFeature.
        /// </summary>
        void ConvertAllMxEntityToXZ(string tipStr, int meter, int step)
        {
            var objSel = new MxDrawSelectionSet();
            objSel.Select2(ElviTia.MCAD_McSelect.mcSelectionSetAll, null, null, null, null);

            int n = objSel.Count;
            List<ELFeature> xList = new List<ELFeature>();
            for (int i = 0; i < objSel.Count; i++)
            {
                // Progress is step * i / n in integer arithmetic. The multiplication comes first
                // so the value does not truncate to 0. Example: meter 10, step 20, n 100 and i 50
                // report 10 + 1000 / 100 = 20.
                CommonVar.SetProgessBar.Invoke(tipStr, meter + step * i / n);
                var ent = objSel.Item(i);
                ELFeature tmpEntity = new ELFeature();
                bool flag = true;
                if (ent is MxDrawLine)
                {
                    var oldLine = ent as MxDrawLine;
                    string handle = oldLine.handle;
                    XZELLine tmpLine = new XZELLine();
                    ((IXZObject)tmpLine).handle = handle;
                    XZPoint p1 = new XZPoint();
                    XZPoint p2 = new XZPoint();
                    XZPoint originalPoint = new XZPoint();
                    XZPoint endPoint = new XZPoint();

                    originalPoint.x = oldLine.StartPoint.x;
                    originalPoint.y = oldLine.StartPoint.y;
                    endPoint.x = oldLine.EndPoint.x;
                    endPoint.y = oldLine.EndPoint.y;

                    // Endpoints are normalised so that horizontal lines run left to right and all
                    // other lines run bottom to top. Start/Min and End/Max then agree for later
                    // comparisons.
                    if (OCXDATA.isHorizLineXZ(originalPoint, endPoint))
                    {
                        p1 = originalPoint.x > endPoint.x ? endPoint : originalPoint;
                        p2 = originalPoint.x > endPoint.x ? originalPoint : endPoint;
                    }
                    else
                    {
                        p1 = originalPoint.y > endPoint.y ? endPoint : originalPoint;
                        p2 = originalPoint.y > endPoint.y ? originalPoint : endPoint;
                    }

                    ((IXZElement)tmpLine).Layer = ent.Layer;
                    ((IXZElement)tmpLine).colorIndex = OCXUI.getColor(ent, db).ToString();
                    ((IXZObject)tmpLine).MinPoint = new XZPoint(p1.x, p1.y);
                    ((IXZObject)tmpLine).MaxPoint = new XZPoint(p2.x, p2.y);
                    tmpLine.StartPoint = new XZPoint(p1.x, p1.y);
                    tmpLine.EndPoint = new XZPoint(p2.x, p2.y);

                    ((IXZObject)tmpLine).Points.Add(((IXZObject)tmpLine).MinPoint);
                    ((IXZObject)tmpLine).Points.Add(((IXZObject)tmpLine).MaxPoint);

                    xListStartNew.Add((IXZObject)tmpLine);
                }

                else if (ent is MxDrawText)
                {
                    var oldText = ent as MxDrawText;

                    // This writes back to the drawing entity itself. Example: 7.0 becomes 7.0 %
                    // 6.28 = 0.72, and 6.285 becomes 0 because its remainder of 0.005 is below
                    // 0.01.
                    if (oldText.Rotation - 6.28 > 0)
                    {
                        oldText.Rotation = ((oldText.Rotation % 6.28) > 0.01) ? (oldText.Rotation % 6.28) : 0;
                    }

                    MxDrawPoint minPoint,  maxPoint;
                    (ent as MxDrawText).GetBoundingBox(out minPoint, out maxPoint);
                    // Texts without a bounding box are skipped entirely. That also skips their
                    // feature record, because the continue bypasses the flag check.
                    if (minPoint == null || maxPoint == null) continue;
                    double diveByHeight = OCXDATA.lineDistance(minPoint.x, minPoint.y, maxPoint.x, maxPoint.y);
                    double jx = Math.Abs(minPoint.x - maxPoint.x);
                    double jy = Math.Abs(minPoint.y - maxPoint.y);
                    // Treating diveByHeight as the box diagonal, the two square roots are the box
                    // height and width. width is the larger of the two and is used as the text's
                    // run length along its rotation.
                    double width = Math.Max(Math.Sqrt(diveByHeight * diveByHeight - jx * jx), Math.Sqrt(diveByHeight * diveByHeight - jy * jy));
                    MxDrawPoint txt_text_base_tPoint = oldText.Position;
                    double rotation = oldText.Rotation;
                    double PI = 3.14159;
                    // The angle is reduced into the 0 to 2π range. A negative remainder is shifted
                    // up by 2π so the quadrant checks below see a positive value.
                    rotation %= 2 * PI;
                    rotation = rotation < 0 ? 2 * Math.PI + rotation : rotation;
                    rotation = rotation < 0 ? 2 * Math.PI + rotation : rotation;

                    MxDrawPoint o16 = new MxDrawPoint();
                    o16.x = minPoint.x;
                    o16.y = maxPoint.y;

                    // The base point of the text's run is rebuilt from the bounding box according
                    // to the rotation quadrant. Each branch's bounds overlap the next by 0.01, so
                    // a value at a boundary takes the earlier branch.
                    if ((rotation >= 0) && (rotation <= Math.PI / 2 + 0.01))
                    {
                        txt_text_base_tPoint.x = minPoint.x + oldText.Height * Math.Sin(rotation);
                        txt_text_base_tPoint.y = minPoint.y;
                    }
                    else if ((rotation > Math.PI / 2) && (rotation <= Math.PI + 0.01))
                    {
                        txt_text_base_tPoint.x = maxPoint.x;
                        txt_text_base_tPoint.y = minPoint.y - oldText.Height * Math.Cos(rotation);
                    }
                    else if ((rotation > Math.PI) && (rotation <= 1.5 * Math.PI + 0.01))
                    {
                        txt_text_base_tPoint.x = maxPoint.x + oldText.Height * Math.Sin(rotation);
                        txt_text_base_tPoint.y = maxPoint.y;
                    }
                    else if ((rotation > 1.5 * Math.PI) && (rotation <= 2 * Math.PI + 0.01))
                    {
                        // In the fourth quadrant the base point is where a ray from the insertion
                        // point, 2 * width long along the rotation, meets the box's left edge. If
                        // they do not intersect, the formula in the else branch is used.
                        MxDrawPoint outPoint = OCXDATA.getAnotherPoint(oldText.Position, 2 * width,oldText.Rotation);
                        XZPoint interPoint = new XZPoint();
                        XZPoint tt0 = new XZPoint(minPoint.x, minPoint.y);
                        XZPoint tt1 = new XZPoint(o16.x, o16.y);
                        XZPoint tt2 = new XZPoint(oldText.Position.x, oldText.Position.y);
                        XZPoint tt3 = new XZPoint(outPoint.x, outPoint.y);
                        if (OCXDATA.getIntersection(tt0, tt1, tt2, tt3, ref interPoint, 1, 0.005))
                        {
                            txt_text_base_tPoint.x = interPoint.x; txt_text_base_tPoint.y = interPoint.y;
                        }
                        else
                        {
                            txt_text_base_tPoint.x = minPoint.x;
                            txt_text_base_tPoint.y = maxPoint.y - oldText.Height * Math.Cos(rotation);
                        }
                    }

                    // The far end is width along the rotation from the base point. The two ends
                    // are then ordered by x into MinPoint and MaxPoint.
                    MxDrawPoint tPoint = OCXDATA.getAnotherPoint(txt_text_base_tPoint, width, oldText.Rotation);
                    XZELText tmpText = new XZELText();

                    ((IXZObject)tmpText).handle = oldText.handle;
                    XZPoint minP = new XZPoint();
                    XZPoint maxP = new XZPoint();
                    XZPoint originalPoint = new XZPoint();
                    XZPoint endPoint = new XZPoint();

                    originalPoint.x = txt_text_base_tPoint.x;
                    originalPoint.y = txt_text_base_tPoint.y;
                    endPoint.x = tPoint.x;
                    endPoint.y = tPoint.y;

                    if (originalPoint.x > endPoint.x)
                    {
                        minP = endPoint;
                        maxP = originalPoint;
                    }
                    else
                    {
                        minP = originalPoint;
                        maxP = endPoint;
                    }

                    ((IXZObject)tmpText).MinPoint = minP;
                    ((IXZObject)tmpText).MaxPoint = maxP;
                    ((IXZElement)tmpText).Layer = ent.Layer;
                    ((IXZElement)tmpText).colorIndex = OCXUI.getColor(ent, db).ToString();
                    ((IXZObject)tmpText).Points.Add(((IXZObject)tmpText).MinPoint);
                    ((IXZObject)tmpText).Points.Add(((IXZObject)tmpText).MaxPoint);

                    // Both the #n# markers and the \U+0082 to \U+0085 escapes become the same
                    // %%130 to %%133 codes, so the engine sees one spelling for each symbol.
                    string tmpStr = OCXDATA.replaceGJ(oldText.TextString).Replace("#1#", "%%130").Replace("#2#", "%%131")
                        .Replace("#3#", "%%132").Replace("#4#", "%%133");
                    // The full-width semicolon is turned into an ASCII one before the text goes to
                    // the engine.
                    tmpStr = tmpStr.Replace("；", ";");
                    tmpStr = tmpStr.Replace(@"\U+00D7", @"x");
                    tmpText.TextString = tmpStr.Replace(@"\U+0082", @"%%130").Replace(@"\U+0083", @"%%131")
                        .Replace(@"\U+0084", @"%%132").Replace(@"\U+0085", @"%%133");

                    // Only leading whitespace is removed. Trailing spaces are kept in TextString.
                    tmpText.TextString = tmpText.TextString.TrimStart();
                    tmpText.Position = new XZPoint(oldText.Position.x, oldText.Position.y);
                    tmpText.Height = oldText.Height;
                    tmpText.Width = width;
                    tmpText.Rotation = oldText.Rotation;

                    xListStartNew.Add((IXZObject)tmpText);
                }

                else if (ent is MxDrawArc)
                {
                    MxDrawArc oldArc = ent as MxDrawArc;
                    // Arcs of length 1 or less are dropped before any bounding box or feature is
                    // made.
                    if (oldArc.GetLength2() <= 1)
                    {
                        continue;
                    }

                    MxDrawPoint minPoint, maxPoint;
                    oldArc.GetBoundingBox(out minPoint, out maxPoint);
                    if (minPoint == null || maxPoint == null) continue;

                    XZELArc tmpArc = new XZELArc();

                    tmpArc.outRecMinPoint.x = minPoint.x;
                    tmpArc.outRecMinPoint.y = minPoint.y;
                    tmpArc.outRecMaxPoint.x = maxPoint.x;
                    tmpArc.outRecMaxPoint.y = maxPoint.y;

                    ((IXZObject)tmpArc).handle = oldArc.handle;
                    XZPoint tmpPoint = new XZPoint();
                    tmpPoint.x = oldArc.Center.x;
                    tmpPoint.y = oldArc.Center.y;
                    tmpArc.Center = tmpPoint;
                    // Center, angles and radius are set before StartPoint and EndPoint are read
                    // below. The endpoints are read back from tmpArc.
                    tmpArc.StartAngle = float.Parse(oldArc.StartAngle.ToString());
                    tmpArc.EndAngle = float.Parse(oldArc.EndAngle.ToString());
                    tmpArc.Radius = float.Parse(oldArc.Radius.ToString());
                    ((IXZElement)tmpArc).colorIndex = OCXUI.getColor(ent, db).ToString();
                    ((IXZElement)tmpArc).Layer = oldArc.Layer;

                    XZPoint minP = new XZPoint();
                    XZPoint maxP = new XZPoint();

                    // Arcs whose endpoints are within 1 in x are ordered by y. All others are
                    // ordered by x, so MinPoint is the lower or the left end.
                    if (Math.Abs(tmpArc.StartPoint.x - tmpArc.EndPoint.x) < 1)
                    {
                        if (tmpArc.StartPoint.y <= tmpArc.EndPoint.y)
                        {
                            minP.x = tmpArc.StartPoint.x;
                            minP.y = tmpArc.StartPoint.y;
                            maxP.x = tmpArc.EndPoint.x;
                            maxP.y = tmpArc.EndPoint.y;
                        }
                        else
                        {
                            minP.x = tmpArc.EndPoint.x;
                            minP.y = tmpArc.EndPoint.y;
                            maxP.x = tmpArc.StartPoint.x;
                            maxP.y = tmpArc.StartPoint.y;
                        }
                    }
                    else
                    {
                        if (tmpArc.StartPoint.x > tmpArc.EndPoint.x)
                        {
                            minP.x = tmpArc.EndPoint.x;
                            minP.y = tmpArc.EndPoint.y;
                            maxP.x = tmpArc.StartPoint.x;
                            maxP.y = tmpArc.StartPoint.y;
                        }
                        else if (tmpArc.StartPoint.x < tmpArc.EndPoint.x)
                        {
                            minP.x = tmpArc.StartPoint.x;
                            minP.y = tmpArc.StartPoint.y;
                            maxP.x = tmpArc.EndPoint.x;
                            maxP.y = tmpArc.EndPoint.y;
                        }
                    }

                    ((IXZObject)tmpArc).MinPoint = minP;
                    ((IXZObject)tmpArc).MaxPoint = maxP;

                    ((IXZObject)tmpArc).Points.Add(((IXZObject)tmpArc).MinPoint);
                    ((IXZObject)tmpArc).Points.Add(((IXZObject)tmpArc).MaxPoint);

                    xListStartNew.Add((IXZObject)tmpArc);
                }

                else if (ent is MxDrawCircle)
                {
                    MxDrawCircle oldLine = (ent as MxDrawCircle);
                    // Circles of length 10 or less are skipped without an ELFeature.
                    if (oldLine.GetLength2() <= 10)
                    {
                        continue;
                    }

                    MxDrawPoint minPoint, maxPoint;
                    oldLine.GetBoundingBox(out minPoint, out maxPoint);
                    if (minPoint == null || maxPoint == null) continue;

                    // Points get the four bounding-box corners, counter-clockwise from the
                    // lower-left, not points on the circle.
                    XZELCircle tmpCircle = new XZELCircle();
                    ((IXZObject)tmpCircle).handle = oldLine.handle;
                    XZPoint tmpPoint = new XZPoint();
                    tmpPoint.x = oldLine.Center.x;
                    tmpPoint.y = oldLine.Center.y;

                    tmpCircle.Center = tmpPoint;
                    tmpCircle.Radius = float.Parse(oldLine.Radius.ToString());
                    ((IXZElement)tmpCircle).colorIndex = OCXUI.getColor(ent, db).ToString();
                    ((IXZElement)tmpCircle).Layer = oldLine.Layer;

                    XZPoint minP = new XZPoint();
                    minP.x = minPoint.x;
                    minP.y = minPoint.y;

                    XZPoint maxP = new XZPoint();
                    maxP.x = maxPoint.x;
                    maxP.y = maxPoint.y;

                    ((IXZObject)tmpCircle).MinPoint = minP;
                    ((IXZObject)tmpCircle).MaxPoint = maxP;

                    ((IXZObject)tmpCircle).Points.Add(minP);
                    ((IXZObject)tmpCircle).Points.Add(new XZPoint(maxP.x, minP.y));
                    ((IXZObject)tmpCircle).Points.Add(maxP);
                    ((IXZObject)tmpCircle).Points.Add(new XZPoint(minP.x, maxP.y));

                    // Circles keep their bounding-box corners as MinPoint and MaxPoint. Lines,
                    // texts and arcs keep their two ordered end points.
                    xListStartNew.Add((IXZObject)tmpCircle);
                }
                else
                {
                    // Any other entity type is neither converted nor given a feature record.
                    flag = false;
                }

                // The feature is recorded only for the four converted types that reach this point.
                // Its index in xList does not match the entity's index in the selection.
                if (flag)
                {
                    GetElementProperty(ent, ref tmpEntity);
                    xList.Add(tmpEntity);
                }
            }

            // The whole feature list is stored as one JSON string, and each call replaces the
            // previous value.
            string eLFeatureStr = JsonConvert.SerializeObject(xList);
            engineInData.ElementInitialData.ELFeature = eLFeatureStr;
        }

        /// <summary>
        /// Fills the width, handle, line type and hatch flag of one feature. The type guard repeats
        /// the caller's check, so it only matters if another caller passes other entities.
        /// </summary>
        void GetElementProperty(MxDrawEntity entity, ref ELFeature eLFeature)
        {
            if (!((entity is MxDrawLine) || (entity is MxDrawText) || (entity is MxDrawArc) || (entity is MxDrawCircle)))
            {
                return;
            }
            string handle = entity.handle;
            //===>记录宽度
            eLFeature.LineWidth = OCXDATA.getWidth(entity, db).ToString();
            eLFeature.handle = handle;

            // The line type comes from the dashed-line handle list chosen in the constructor for
            // the active chart.
            if (xuLineHandleList.Contains(handle))
            {
                eLFeature.LineType = "dot";
            }
            else
            {
                eLFeature.LineType = "continuous";
            }

            // Texts never get IsSolidLine set. It stays at whatever a fresh ELFeature holds.
            if (!(entity is MxDrawText))
            {
                // An entity counts as solid when its handle is a key in the hatch pattern map of
                // the active chart, which was set in the constructor.
                eLFeature.IsSolidLine = engineInData.ElementInitialData.HatchLineHandleToPatternName.ContainsKey(handle) ? true : false;
            }
        }
    }
}
