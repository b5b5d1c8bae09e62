/*
 * Turns raw drawing entities from the MxDraw control into flat lists of simple geometry, and
 * provides the line and point tests that later steps use on that geometry. ExpoleNew, ExpoleRefEnt
 * and ExplodeBlockOut walk selection sets or block references. They skip hidden or out-of-window
 * entities, break polylines, proxies and nested blocks into pieces, and pass layer, line type,
 * colour and some xdata on to those pieces. Layer visibility and colour come from the layer table,
 * and visibility is cached in dictionaries. The static layerCount counter is shared by the
 * block-exploding methods to name layers for entities drawn on layer "0". The remaining static
 * methods are geometry helpers built on ConSet and CADDwg: overlap, on-segment and closed-outline
 * tests, line extension, parallel-line windows and a six-vertex polyline shape test.
 */
using AxMxDrawXLib;
using ElviTia;
using System;
using System.Collections.Generic;
using System.IO;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.CAD
{
    public class CADSSet
    {
        /// <summary>
        /// Shared counter used to build layer names ("k" + n or "E" + n) for exploded entities that
        /// sit on layer "0". ExpoleNew resets it to 1000, and each block explode adds one, so
        /// entities from different exploded blocks land on different layers.
        /// </summary>
        public static int layerCount = 1000;
        //检查图层是否可见
        public static bool IsEntityOrLayerVisible(MxDrawEntity entity, MxDrawDatabase db)
        {
            // Entity visibility is checked before layer state, so an invisible entity returns
            // false without touching the layer table or the cache.
            if (!entity.Visible) return false;  // 先判断实体是否可见
            else if (Fabric.layerVisibe.ContainsKey(entity.Layer)) return Fabric.layerVisibe[entity.Layer];
            else
            {
                // The result is stored in the static Fabric.layerVisibe dictionary, which persists
                // between calls. A layer is looked up in the layer table only the first time it is
                // seen, and the ContainsKey check keeps Add from getting a duplicate key.
                MxDrawLayerTableRecord rec = db.GetLayerTable().GetAt(entity.Layer,false);
                // A layer counts as visible only when it is neither off nor frozen.
                Fabric.layerVisibe.Add(entity.Layer, !(rec.IsOff || rec.IsFrozen));
                return !(rec.IsOff || rec.IsFrozen); // 再判断图层是否可见
            }
        }
        /// <summary>
        /// 窗口交叉获取图元
        /// </summary>
        /// <param name="ptMin"></param>
        /// <param name="ptMax"></param>
        /// <returns></returns>
        public static MxDrawSelectionSet GetEntsBySSetByWindowCrossing(MxDrawPoint ptMin, MxDrawPoint ptMax)
        {
            // Crossing mode selects entities that lie inside the window or cross its edges.
            MxDrawSelectionSet sSetEnt = new MxDrawSelectionSet();
            sSetEnt.Select2(MCAD_McSelect.mcSelectionSetCrossing, ptMin, ptMax, null, null);
            // When nothing is selected the method returns null rather than an empty set, so
            // callers must check for null before using Count.
            if (sSetEnt.Count > 0)
                return sSetEnt;
            return null;
        }
        /// <summary>
        /// 判断短线的两个端点是否在长线的范围内
        /// </summary>
        /// <param name="longline"></param>
        /// <param name="newShort"></param>
        /// <returns></returns>
        public static bool isLineInLineNotRepeat(MxDrawLine longline, MxDrawLine newShort)
        {
            // Projects both endpoints of the short line onto the infinite line through the long
            // line, using the foot of the perpendicular from CalPfoot. For example, long
            // (0,0)-(10,0) and short (2,3)-(5,3) give feet (2,0) and (5,0).
            double x = 0, y = 0, x2 = 0, y2 = 0;
            ConSet.CalPfoot(newShort.StartPoint.x, newShort.StartPoint.y, longline.StartPoint.x, longline.StartPoint.y, longline.EndPoint.x, longline.EndPoint.y, out x, out y);
            ConSet.CalPfoot(newShort.EndPoint.x, newShort.EndPoint.y, longline.StartPoint.x, longline.StartPoint.y, longline.EndPoint.x, longline.EndPoint.y, out x2, out y2);
            // The feet take the long line's start z so that the on-line test compares points in
            // the same plane.
            MxDrawPoint ptL1 = new MxDrawPointClass();
            ptL1.x = x;
            ptL1.y = y;
            ptL1.z = longline.StartPoint.z;
            MxDrawPoint ptR1 = new MxDrawPointClass();
            ptR1.x = x2;
            ptR1.y = y2;
            ptR1.z = longline.StartPoint.z;
            // Returns true only when both feet fall on the long segment within a 0.001 tolerance,
            // meaning the short line's shadow lies within the long line's span.
            if (!(CADDwg.IsPtInLineNew(ptL1, longline.StartPoint, longline.EndPoint, 0.001) && CADDwg.IsPtInLineNew(ptR1, longline.StartPoint, longline.EndPoint, 0.001)))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 判断短线的两个端点是否在长线的范围内
        /// </summary>
        /// <param name="longline"></param>
        /// <param name="newShort"></param>
        /// <returns></returns>
        public static bool IsLineJXLineRepeatMx(MxDrawLine longline, MxDrawLine newShort, double maxDst = 0.001)
        {
            // Distances from each end of the long line to the line through the short one. Both
            // must be near zero before any overlap points are collected.
            double disL = ConSet.GetCXDistLine(longline.StartPoint.x, longline.StartPoint.y, newShort.StartPoint.x, newShort.StartPoint.y, newShort.EndPoint.x, newShort.EndPoint.y);
            double disR = ConSet.GetCXDistLine(longline.EndPoint.x, longline.EndPoint.y, newShort.StartPoint.x, newShort.StartPoint.y, newShort.EndPoint.x, newShort.EndPoint.y);
            List<MxDrawPoint> intersectionMxList = new List<MxDrawPoint>();
            //两点的垂线距离小于等于限制距离
            if (Math.Round(disL, System.MidpointRounding.ToEven) <= maxDst && Math.Round(disR, System.MidpointRounding.ToEven) <= maxDst)
            {
                // Collects the points where the two segments overlap, using the 1 and 0.005
                // tolerances of IsPtInLineNewMX.
                if (CADSSet.IsPtInLineNewMX(longline.StartPoint, newShort.StartPoint, newShort.EndPoint, 1, 0.005))
                    intersectionMxList.Add(longline.StartPoint);
                if (CADSSet.IsPtInLineNewMX(longline.EndPoint, newShort.StartPoint, newShort.EndPoint, 1, 0.005))
                    intersectionMxList.Add(longline.EndPoint);
                // An end of the short line is counted only if it is more than maxDst away from
                // both ends of the long line, so a shared endpoint is not counted twice.
                if (CADSSet.IsPtInLineNewMX(newShort.StartPoint, longline.StartPoint, longline.EndPoint, 1, 0.005) && newShort.StartPoint.DistanceTo(longline.StartPoint) > maxDst && newShort.StartPoint.DistanceTo(longline.EndPoint) > maxDst)
                    intersectionMxList.Add(newShort.StartPoint);
                if (CADSSet.IsPtInLineNewMX(newShort.EndPoint, longline.StartPoint, longline.EndPoint, 1, 0.005) && newShort.EndPoint.DistanceTo(longline.StartPoint) > maxDst && newShort.EndPoint.DistanceTo(longline.EndPoint) > maxDst)
                    intersectionMxList.Add(newShort.EndPoint);
            }
            // Two collected points mean the segments share a stretch. Long (0,0)-(10,0) and short
            // (5,0)-(15,0) collect (10,0) and (5,0) and return true. Short (10,0)-(20,0) collects
            // only (10,0), since its start is excluded as a shared end, so it returns false.
            if (intersectionMxList.Count >= 2)
                return true;
            return false;
        }
        /// <summary>
        /// 窗口交叉获取指定类型图元
        /// </summary>
        /// <param name="ptMin"></param>
        /// <param name="ptMax"></param>
        /// <returns></returns>
        public static List<MxDrawEntity> GetEntsBySSetByCrossingByEntType(string entType, MxDrawPoint ptMin, MxDrawPoint ptMax, string layer = "")
        {
            // An empty list is returned when nothing matches, unlike
            // GetEntsBySSetByWindowCrossing, which returns null.
            List<MxDrawEntity> list = new List<MxDrawEntity>();
            MxDrawSelectionSet sSetEnt = new MxDrawSelectionSet();
            MxDrawResbuf data = new MxDrawResbuf();
            // An empty layer or entType adds no filter entry, so that criterion matches
            // everything.
            if (!string.IsNullOrEmpty(layer))
            {
                // The layer name is added to the filter buffer with code 8, and the entity type
                // below with code 5020. Both are applied together by Select2.
                data.AddStringEx(layer, 8);
            }
            if (!string.IsNullOrEmpty(entType))
            {
                data.AddStringEx(entType, 5020);
            }
            // Crossing mode also picks up entities that only pass through the window.
            sSetEnt.Select2(MCAD_McSelect.mcSelectionSetCrossing, ptMin, ptMax, null, data);
            if (sSetEnt.Count > 0)
            {
                for (int i = 0; i < sSetEnt.Count; i++)
                {
                    MxDrawEntity ent = sSetEnt.Item(i);
                    list.Add(ent);
                }
            }
            return list;
        }
        /// <summary>
        /// 获取指定范围内的图元，并添加到图层列表内
        /// Polyline打散
        /// </summary>
        /// <param name="axMx">控件实例</param>
        /// <param name="db">数据库实例</param>
        /// <param name="ptL1">最小点</param>
        /// <param name="ptR1">最大点</param>
        /// <returns></returns>
        public static List<long> ExpoleNew(AxMxDrawX axMx, MxDrawDatabase db, MxDrawSelectionSet sset, out bool isStandard, List<string> delEntList, MxDrawPoint ptL1 = null, MxDrawPoint ptR1 = null, List<string> qiangLayerList = null)
        {
            // IDs of the entities the caller should work with: pieces of exploded polylines and
            // proxies, plus the IDs of hatches, circles and other kept entities. Block references
            // add nothing here.
            List<long> idList = new List<long>();
            isStandard = false;
            // The control's current layer, line type and colour are set from each source entity
            // before anything is drawn, so pieces created by DrawEntity start with those settings.
            axMx.DrawCADColorIndex = 0;
            // Resets the shared layer-name counter at the start of each run.
            layerCount = 1000;
            // A visibility cache that lives only for this call, unlike the static one used by the
            // two-argument overload.
            Dictionary<string, bool> layerVisible = new Dictionary<string, bool>();
            for (int j = 0; j < sset.Count; j++)
            {
                MxDrawEntity ent = sset.Item(j) as MxDrawEntity;
                // Hidden entities, and entities on layers that are off or frozen, are skipped
                // completely.
                if (!IsEntityOrLayerVisible(layerVisible,ent, db)) continue;
                axMx.LayerName = ent.Layer;
                axMx.LineType = ent.LineType;
                axMx.DrawCADColorIndex = (short)ent.colorIndex;
                if (!(ent is MxDrawBlockReference))
                {
                    // The window filter applies only when both corners are given. An entity is
                    // dropped if any bounding-box point falls outside. If the bounding box is
                    // null, the entity is kept.
                    if (ptL1 != null && ptR1 != null)
                    {
                        MxDrawPoints pts = ent.GetBoundingBox2();
                        bool isContrain = true;
                        if (pts != null)
                        {
                            for (int i = 0; i < pts.Count; i++)
                            {
                                // x is compared to ptL1.x and ptR1.x in the order given, so ptL1
                                // must be the left corner. y uses Math.Min and Math.Max, so the
                                // corners may be given in either vertical order. For example, with
                                // corners (0,10) and (100,0), a point at (50,-1) is outside.
                                if (pts.Item(i).x < ptL1.x || pts.Item(i).x > ptR1.x || pts.Item(i).y<Math.Min(ptL1.y, ptR1.y) || pts.Item(i).y > Math.Max(ptL1.y, ptR1.y))
                                {
                                    isContrain = false;
                                    break;
                                }
                            }
                            if (!isContrain)
                                continue;
                        }
                    }
                }

                if (!(ent is MxDrawBlockReference))
                {
                    // The polyline is broken into simple pieces with the "ExplodeEx" property.
                    // Each piece is drawn as a new entity, and the polyline itself is neither
                    // erased nor added to the list.
                    if (ent.Dxf0.Equals("LWPOLYLINE"))
                    {
                        MxDrawPolyline poly = ent as MxDrawPolyline;
                        double startWidth = 0;
                        double endWidth = 0;
                        poly.GetWidthsAt(0, out startWidth, out endWidth);

                        // ByLayer and ByBlock colours are resolved to the layer's colour index, so
                        // the pieces carry an explicit colour rather than inheriting one.
                        MCAD_COLOR color = GetColor(ent, db);
                        axMx.DrawCADColorIndex = (short)color;
                        MxDrawResbuf rbuf = ent.GetProp("ExplodeEx");
                        // The "q_type" and "hdl" xdata strings of the polyline are copied onto
                        // each piece when present, so later steps can still group the pieces by
                        // them.
                        string q_typeLWQD = ent.GetxDataString2("q_type", 0);
                        string hdllengg = ent.GetxDataString2("hdl", 0);
                        for (int ii = 0; ii < rbuf.Count; ii++)
                        {
                            MxDrawMcDbObject obj = rbuf.AtObject(ii);
                            if (obj != null)
                            {
                                // DrawEntity returns the new ID. Layer and line type are then set
                                // again on the created object from the source polyline.
                                long id2 = axMx.DrawEntity(obj);
                                MxDrawEntity obj2=axMx.ObjectIdToObject(id2) as MxDrawEntity;
                                obj2.Layer = ent.Layer;
                                obj2.LineType = ent.LineType;
                                if (!string.IsNullOrEmpty(q_typeLWQD))
                                {
                                    obj2.SetxDataString("q_type",0, q_typeLWQD);
                                }
                                if (!string.IsNullOrEmpty(hdllengg))
                                {
                                    obj2.SetxDataString("hdl",0, hdllengg);
                                }
                                obj2.colorIndex = color;
                                idList.Add(id2);
                            }
                        }
                    }
                    else if (ent is MxDrawHatch)
                    {
                        // Hatches are passed through unchanged.
                        idList.Add(ent.ObjectID);
                    }
                    else if(ent.Dxf0.Equals("ACAD_PROXY_ENTITY"))
                    {
                        //代理图元
                        string layerName = ent.Layer;
                        // Proxy entities are exploded through the control command "Mx_Explode",
                        // with the proxy's ID as the only argument.
                        MxDrawResbuf rbuf = new MxDrawResbuf();
                        rbuf.AddObjectId(ent.ObjectID);
                        MxDrawResbuf newRbuf = axMx.CallEx("Mx_Explode", rbuf) as MxDrawResbuf;
                        // The results are read from index 1 onward. Each resulting entity is moved
                        // to the proxy's layer.
                        for (int i = 1; i < newRbuf.Count; i++)
                        {
                           MxDrawEntity entNew= db.ObjectIdToObject(newRbuf.AtObjectId(i)) as MxDrawEntity;
                            entNew.Layer = layerName;
                            if (entNew is MxDrawLine)
                            {
                                // Lines that come from a proxy are marked with xdata "poxy" = "1"
                                // so they can be told apart from ordinary lines.
                                entNew.SetxDataString("poxy", 0, "1");
                            }
                            idList.Add(entNew.ObjectID);
                        }
                    }
                    else if (ent is MxDrawCircle)
                        idList.Add((ent as MxDrawCircle).ObjectID);
                    else
                    {
                        if (ent is MxDrawLine)
                        {
                            // Plain lines get xdata "type" = "line" on the selected entity before
                            // their ID is added. Any other entity type is passed through untagged.
                            sset.Item(j).SetxDataString("type", 0, "line");
                        }
                        idList.Add(ent.ObjectID);
                    }
                }
            }
            return idList;
        }
        public static bool IsClosedGraphicNew(IList<MxDrawLine> lineList)
        {
            // Walks from line to line, joining each line to the next at a shared point, and
            // succeeds only if the walk uses every line and ends back at the first line's end.
            // lineList must hold at least one line, because lines[0] is read directly.
            MxDrawPoint currentPoint;
            List<MxDrawLine> lines = new List<MxDrawLine>();
            lines.AddRange(lineList);
            // The walk starts at the first line's start point and must finish at its end point,
            // lastPoint.
            currentPoint = lines[0].StartPoint;
            MxDrawPoint lastPoint = lines[0].EndPoint;
             List<MxDrawLine> closeLines=new List<MxDrawLine>();
            closeLines.Add(lines[0]);
            lines.RemoveAt(0);
            // A working copy is consumed, so each line can be used only once and the caller's list
            // is left alone.
            while (lines.Count > 0)
            {
               // Find returns the first remaining line that passes through currentPoint. If no
               // line is found, the chain is broken and the outline is open.
               MxDrawLine newLine = lines.Find(a => CADSSet.IsPtInLineNewMX(currentPoint, a.StartPoint, a.EndPoint, 1, 0.005));
               if (newLine == null)
                   return false;
                // The walk continues from the far end of the matched line. The distance is rounded
                // to a whole number, so an end within 0.5 of currentPoint counts as the near end.
                if (Math.Round(newLine.StartPoint.DistanceTo(currentPoint), MidpointRounding.ToEven) == 0)
                    currentPoint = newLine.EndPoint;
                else currentPoint = newLine.StartPoint;
                closeLines.Add(newLine);
                lines.Remove(newLine);
                // Square A→B, D→A, C→D, B→C: the walk goes A, D, C, B. After the fourth line
                // currentPoint is B, which equals lastPoint, and all four lines are used, so the
                // result is true.
                if (Math.Round(currentPoint.DistanceTo(lastPoint), MidpointRounding.ToEven) == 0 && closeLines.Count == lineList.Count)
                    return true;
                else if (closeLines.Count >= lineList.Count)
                    return false;
            }
            return false;
        }
        public static bool PointInRectangle(MxDrawPoint point, MxDrawPoint minPoint, MxDrawPoint maxPoint)
        {
            // Any null point gives false.
            if (minPoint == null || maxPoint == null || point == null)
            {
                return false;
            }
            bool isTrue = true;
            // The rectangle is shrunk by 2 units on every side, and the test is strict. With
            // corners (0,0) and (10,10), only points with x and y strictly between 2 and 8 count,
            // so (2,5) returns false.
            double diff = 2;
            double x1 = minPoint.x + diff;
            double y1 = minPoint.y + diff;
            double x2 = maxPoint.x - diff;
            double y2 = maxPoint.y - diff;
            // minPoint is assumed to be the lower-left corner. If the corners are swapped, the
            // shrunken range is empty and every point fails.
            if (point.x <= x1 || point.x >= x2 || point.y <= y1 || point.y >= y2)
            {
                isTrue = false;
            }

            return isTrue;
        }
        /// <summary>
        /// 按一定方向判断线是否为是否闭合图形
        /// </summary>
        /// <param name="lineList">用于比较的所有线条</param>
        /// <param name="index">用于比较的当前线条</param>
        /// <param name="dir">比较的方向左0右1</param>
        /// <param name="count">初始为0</param>
        /// <returns></returns>
        public static bool IsClosedGraphic(IList<MxDrawLine> lineList, int index, int dir, int count)
        {
            // Writes a trace line to the console on every recursion step.
            Console.WriteLine("loop:" + count + ", dir:" + dir + ", index:" + index);
            // Endpoints count as touching when both their x and their y differ by less than 2.
            int vm = 2;   //点之间接近数值
            //如果集合为空或者无有效索引直接返回 false
            if (lineList.Count < 3 || index >= lineList.Count)
            {
                return false;
            }
            // Each recursion step adds one to count. Reaching the number of lines ends the search
            // with true.
            if (count == lineList.Count)
            {
                return true;
            }
            MxDrawLine newLine = null;  //用于比较的每条线,相对于index
            MxDrawLine indLine = lineList[index];
            int newDir = -1;
            int indNum = -1;
            for (int i = 0; i < lineList.Count; i++)
            {
                newLine = lineList[i];
                // Only the current line is skipped, by reference. Lines visited earlier are not
                // tracked and can be matched again.
                if (newLine == indLine)
                {
                    continue;
                }
                // dir 0 means the free end of the current line is its start point, and dir 1 means
                // its end point.
                if (dir == 0)//相对于index 在左
                {
                    // If the other line touches at its start, the walk goes on from its end (dir
                    // 1). If it touches at its end, the walk goes on from its start (dir 0). The
                    // first match in list order wins.
                    if (Math.Abs(indLine.StartPoint.x - newLine.StartPoint.x) < vm && Math.Abs(indLine.StartPoint.y - newLine.StartPoint.y) < vm)
                    {
                        newDir = 1;
                        indNum = i;
                        count++;
                        break;
                    }
                    else if (Math.Abs(indLine.StartPoint.x - newLine.EndPoint.x) < vm && Math.Abs(indLine.StartPoint.y - newLine.EndPoint.y) < vm)
                    {
                        newDir = 0;
                        indNum = i;
                        count++;
                        break;
                    }
                    else
                    {
                        continue;
                    }

                }
                else if (dir == 1) //相对于index 在右
                {
                    // The same matching as the dir 0 branch, but from the current line's end
                    // point.
                    if (Math.Abs(indLine.EndPoint.x - newLine.StartPoint.x) < vm && Math.Abs(indLine.EndPoint.y - newLine.StartPoint.y) < vm)
                    {
                        newDir = 1;
                        indNum = i;
                        count++;
                        break;
                    }
                    else if (Math.Abs(indLine.EndPoint.x - newLine.EndPoint.x) < vm && Math.Abs(indLine.EndPoint.y - newLine.EndPoint.y) < vm)
                    {
                        newDir = 0;
                        indNum = i;
                        count++;
                        break;
                    }
                }
            }
            // No line touches the free end, so the outline is open.
            if (newDir == -1 || indNum == -1)
            {
                Console.WriteLine("result:" + 0);
                return false;
            }
            else
            {
                // Recurses from the matched line, with the direction pointing at its far end.
                return IsClosedGraphic(lineList, indNum, newDir, count);
            }
        }
        /// <summary>
        /// 较长的线条扩展箍线长度
        /// </summary>
        /// <param name="line"></param>
        /// <param name="leftLen"></param>
        /// <param name="rightLen"></param>
        /// <returns></returns>
        public static MxDrawLine LongerLine(MxDrawLine line, double leftLen, double rightLen)
        {
            // Extends the line by leftLen at its lower end and rightLen at its upper end, along
            // the line's own direction.
            double angle = 0;
            MxDrawPoint ptLeft = null;
            MxDrawPoint ptRight = null;
            bool isHL = ConSet.isHorizLineMX(line);
            // Lines whose x span is 2 or more are ordered by x, and their slope angle from Atan
            // lies between -π/2 and π/2.
            if (Math.Abs(line.StartPoint.x - line.EndPoint.x) >= 2)
            {
                ptLeft = line.StartPoint.x < line.EndPoint.x ? line.StartPoint : line.EndPoint;
                ptRight = line.StartPoint.x < line.EndPoint.x ? line.EndPoint : line.StartPoint;
                // (0,0)-(10,10) gives an angle of π/4. leftLen is then moved back along (cos, sin)
                // from (0,0), and rightLen forward from (10,10).
                angle = Math.Atan((ptRight.y - ptLeft.y) / (ptRight.x - ptLeft.x));
            }
            else
            {
                // Nearly vertical lines are ordered by y and treated as exactly vertical (π/2), so
                // the x shift is zero.
                ptLeft = line.StartPoint.y < line.EndPoint.y ? line.StartPoint : line.EndPoint;
                ptRight = line.StartPoint.y < line.EndPoint.y ? line.EndPoint : line.StartPoint;
                angle = Math.PI / 2;
            }
            // For falling lines that ConSet.isHorizLineMX does not report as horizontal, the two
            // lengths are swapped. The extension sizes are then tied to the other ends.
            if (angle < 0 && !isHL)
            {
                double temp = leftLen;
                leftLen = rightLen;
                rightLen = temp;
            }
            // (0,0)-(10,0) with leftLen 5 and rightLen 3 becomes (-5,0)-(13,0).
            ptLeft.x = ptLeft.x - leftLen * Math.Cos(angle);
            ptLeft.y = ptLeft.y - leftLen * Math.Sin(angle);
            ptRight.x = ptRight.x + rightLen * Math.Cos(angle);
            ptRight.y = ptRight.y + rightLen * Math.Sin(angle);
            // The new line copies colour, line weight and line-type scale from the source line,
            // but not its layer.
            MxDrawLine newLine = new MxDrawLineClass();
            newLine.StartPoint = ptLeft;
            newLine.EndPoint = ptRight;
            newLine.colorIndex = line.colorIndex;
            newLine.Lineweight = line.Lineweight;
            newLine.LinetypeScale = line.LinetypeScale;
            return newLine;
        }
        /// <summary>
        /// 获取线宽
        /// </summary>
        /// <param name="ent"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static MCAD_LWEIGHT getWidth(MxDrawEntity entity, MxDrawDatabase db)
        {
            if (entity.handle == "A737" || entity.handle == "13368")
            {
                entity.handle.ToString();
            }
            // ByLayer and ByBlock weights are both resolved from the entity's layer record.
            MCAD_LWEIGHT tw = entity.Lineweight;
            if (entity.Lineweight == MCAD_LWEIGHT.mcLnWtByLayer || entity.Lineweight == MCAD_LWEIGHT.mcLnWtByBlock)
            {
                tw = db.GetLayerTable().GetAt(entity.Layer, false).Lineweight;
            }
            // The resolved weight is written back to the entity, so it becomes an explicit value
            // on that entity.
            entity.Lineweight = tw;
            return tw;
        }
        /// <summary>
        /// 求两线段交点
        /// </summary>
        /// <param name="lineOneStart"></param>
        /// <param name="lineOneEnd"></param>
        /// <param name="lineAnotherStart"></param>
        /// <param name="lineAnotherEnd"></param>
        /// <param name="intersections"></param>
        /// <returns></returns>
        public static bool LineIntersectMx(MxDrawPoint lineOneStart, MxDrawPoint lineOneEnd, MxDrawPoint lineAnotherStart, MxDrawPoint lineAnotherEnd, ref MxDrawPoint intersectionMx)
        {
            bool state = false;
           
            // Only x and y go into the calculation, and the z of intersectionMx is not touched.
            XZPoint intersection = new XZPoint();
            XZPoint pt1Mx = new XZPoint(lineOneStart.x,lineOneStart.y);
            XZPoint pt2Mx = new XZPoint(lineOneEnd.x, lineOneEnd.y);
            XZPoint pt3Mx = new XZPoint(lineAnotherStart.x, lineAnotherStart.y);
            XZPoint pt4Mx = new XZPoint(lineAnotherEnd.x, lineAnotherEnd.y);
            // ConSet.GetIntersection is called with tolerances 1 and 0.005, the same pair used by
            // IsPtInLineNewMX.
            state = ConSet.GetIntersection(pt1Mx, pt2Mx, pt3Mx, pt4Mx, ref intersection, 1, 0.005);
            // The coordinates are copied even when state is false, so callers should read
            // intersectionMx only when the method returns true. intersectionMx must be non-null.
            intersectionMx.x = intersection.x;
            intersectionMx.y = intersection.y;
            return state;
        }
        /// <summary>
        /// 判断点是否在某条线上
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="vcdist"></param>
        /// <param name="dist"></param>
        /// <returns></returns>
        public static bool IsPtInLineNewMX(MxDrawPoint pt, MxDrawPoint ptStart, MxDrawPoint ptEnd, double vcdist = 1, double dist = 0.005)
        {
            // A point on the segment has distances to the two ends that add up to the segment
            // length.
            double disTotal = pt.DistanceTo(ptStart) + pt.DistanceTo(ptEnd);
            double dis = ptStart.DistanceTo(ptEnd);
            // True when the sum matches the length within dist and the point is within vcdist of
            // the line, or when the point is within dist of either end. On (0,0)-(10,0), the point
            // (4,0) gives 4+6=10 and passes. (4,1) gives about 10.206 and fails. (12,0) gives 14
            // and fails.
            double disToLine = ConSet.GetCXDistLine(pt.x, pt.y, ptStart.x, ptStart.y, ptEnd.x, ptEnd.y);
            //点在直线上 
            return ((Math.Abs(disTotal - dis) < dist && disToLine < vcdist) || pt.DistanceTo(ptStart) < dist || pt.DistanceTo(ptEnd) < dist);
        }
        /// <summary>
        /// 获取指定距离平行线
        /// </summary>
        /// <param name="sPoint"></param>
        /// <param name="ePoint"></param>
        /// <param name="verticalDist"></param>
        /// <param name="ptLOut"></param>
        /// <param name="ptROut"></param>
        /// <param name="getLineList"></param>
        /// <param name="filterType"></param>
        /// <returns></returns>
        public static List<MxDrawEntity> GetParallelPoint(MxDrawPoint sPoint, MxDrawPoint ePoint, double verticalDist, out MxDrawPoint ptLOut, out MxDrawPoint ptROut, bool getLineList = false, string filterType = "LINE")
        {
            // ptL and ptR will hold the lower-left and upper-right corners of the box around the
            // four points returned by ConSet.GetParallelLine.
            MxDrawPoint ptL = new MxDrawPointClass();
            MxDrawPoint ptR = new MxDrawPointClass();
            double x1 = 0, y1 = 0, x2 = 0, y2 = 0, x3 = 0, y3 = 0, x4 = 0, y4 = 0;
            // GetParallelLine fills four points that describe the lines parallel to sPoint-ePoint
            // at verticalDist.
            ConSet.GetParallelLine(sPoint.x, sPoint.y, ePoint.x, ePoint.y, verticalDist, ref x1, ref y1, ref x2, ref y2, ref x3, ref y3, ref x4, ref y4);
            ptL.x = Math.Min(Math.Min(x1, x2), Math.Min(x3, x4));
            ptL.y = Math.Min(Math.Min(y1, y2), Math.Min(y3, y4));
            ptR.x = Math.Max(Math.Max(x1, x2), Math.Max(x3, x4));
            ptR.y = Math.Max(Math.Max(y1, y2), Math.Max(y3, y4));
            ptLOut = new MxDrawPointClass();
            ptROut = new MxDrawPointClass();
            // The first and fourth points are set first so that their angle can be measured.
            ptLOut.x = x1;
            ptLOut.y = y1;

            ptROut.x = x4;
            ptROut.y = y4;

            // The angle from point 1 to point 4 is normalised by ConSet.TransferAngle before the
            // 0.87 tests.
            double angleLine = CADDwg.GetAngleByTwoPt(ptLOut, ptROut);
            angleLine = ConSet.TransferAngle(angleLine);


            // When either test holds, the outputs become the box corners. Otherwise they stay as
            // the first and fourth points.
            if (angleLine >= 0.87 || Math.PI - angleLine > 0.87)
            {
                ptLOut.x = ptL.x;
                ptLOut.y = ptL.y;

                ptROut.x = ptR.x;
                ptROut.y = ptR.y;
            }
            else
            {
                ptLOut.x = x1;
                ptLOut.y = y1;

                ptROut.x = x4;
                ptROut.y = y4;
            }
            // When asked, entities of filterType that cross the window are selected, passing the
            // output point with the larger x first.
            if (getLineList)
            {
                //查找出包含在线内部的线段
                return GetEntsBySSetByCrossingByEntType(filterType, ptROut.x > ptLOut.x ? ptROut : ptLOut, ptROut.x > ptLOut.x ? ptLOut : ptROut);
            }
            // Without getLineList only the out points are filled in, and the return value is null.
            return null;
        }

        #region 删除图框按钮功能
        /// <summary>
        /// 删除提取框以外的图元
        /// </summary>
        /// <param name="ent"></param>
        /// <param name="minPoint"></param>
        /// <param name="maxPoint"></param>
        /// <param name="delEntity"></param>
        /// <returns></returns>
        public static bool DeleteGraphicEle(MxDrawEntity ent, MxDrawPoint minPoint, MxDrawPoint maxPoint, List<MxDrawEntity> delEntity)
        {
            // The decision is made per entity type. Entities judged to lie outside the window are
            // added to delEntity, and the method returns true. Nothing is erased here.
            bool ok = false;
            if (ent.handle.Equals("F8C51"))
            {
                ent.handle.ToLower();
            }
            // Each test uses PointInRectangle, which shrinks the window by 2 units, so points
            // within 2 units of its edge count as outside.
            if (ent is MxDrawLine)
            {
                MxDrawLine minLine = ent as MxDrawLine;
                // A line is marked for deletion only when both ends are outside.
                if (!PointInRectangle(minLine.StartPoint, minPoint, maxPoint) && !PointInRectangle(minLine.EndPoint, minPoint, maxPoint))
                {
                    delEntity.Add(ent);
                    ok = true;
                }
            }
            else if (ent is MxDrawPolyline)
            {
                MxDrawPolyline poly = ent as MxDrawPolyline;
                // Polylines that pass the IsDiaoJing shape test are always kept.
                if (IsDiaoJing(poly))
                {
                    return false;
                }
                // Other polylines are judged only by their first vertex.
                if (!PointInRectangle(poly.GetPointAt(0), minPoint, maxPoint))
                {
                    delEntity.Add(ent);
                    ok = true;
                }
            }
            else if (ent is MxDrawText)
            {
                // Text is marked when both corners of its bounding box are outside.
                MxDrawPoint ptMin, ptMax;
                (ent as MxDrawText).GetBoundingBox(out ptMin, out ptMax);
                if (!PointInRectangle(ptMin, minPoint, maxPoint) && !PointInRectangle(ptMax, minPoint, maxPoint))
                {
                    delEntity.Add(ent);
                    ok = true;
                }
            }
            else if (ent is MxDrawCircle)
            {
                // A circle is judged by its centre only.
                if (!PointInRectangle((ent as MxDrawCircle).Center, minPoint, maxPoint))
                {
                    delEntity.Add(ent);
                    ok = true;
                }
            }
            else if (ent is MxDrawArc)
            {
                // An arc is marked only when both its start and its end are outside.
                MxDrawArc entArc = ent as MxDrawArc;
                MxDrawPoint start = entArc.GetStartPoint();
                MxDrawPoint end = entArc.GetEndPoint();
                if (!PointInRectangle(start, minPoint, maxPoint) && !PointInRectangle(end, minPoint, maxPoint))
                {
                    delEntity.Add(ent);
                    ok = true;
                }
            }
            else if (ent is MxDrawHatch)
            {
                // A hatch is kept if any of its boundary polylines has both its first and its last
                // vertex inside the window.
                MxDrawResbuf rbuf = (ent as MxDrawHatch).GetPolylines();
                bool isDel = true;
                for (int j = 0; j < rbuf.Count; j++)
                {
                    MxDrawPolyline line = rbuf.AtObject(j) as MxDrawPolyline;
                    if (PointInRectangle(line.GetPointAt(0), minPoint, maxPoint) && PointInRectangle(line.GetPointAt(line.NumVerts - 1), minPoint, maxPoint))
                    {
                        isDel = false;
                    }
                }
                // Entity types not handled above are never marked, and the method returns false
                // for them.
                if (isDel)
                {
                    delEntity.Add(ent);
                    ok = true;
                }
            }
            return ok;
        }
        #endregion
        public static double TwoLineAngle(MxDrawPoint first, MxDrawPoint second, MxDrawPoint third, MxDrawPoint fourth)
        {
            // Each direction angle comes from Atan2 and lies between -π and π.
            double firstAngle = Math.Atan2(((double)second.y - (double)first.y), ((double)second.x - (double)first.x));
            double secondAngle = Math.Atan2(((double)fourth.y - (double)third.y), (double)fourth.x - (double)third.x);
            // The result is the raw difference, between -2π and 2π, and is not normalised. For
            // example, +x against +y gives π/2.
            return (secondAngle - firstAngle);
        }
        public static List<MxDrawEntity> GetEnts11(MxDrawDatabase db, List<long> arrIdMans)
        {
            // The output has the same order and count as arrIdMans. An ID whose object is not an
            // MxDrawEntity adds null.
            List<MxDrawEntity> entList = new List<MxDrawEntity>();
            for (int i = 0; i < arrIdMans.Count; i++)
            {
                MxDrawEntity ent = db.ObjectIdToObject(arrIdMans[i]) as MxDrawEntity;
                entList.Add(ent);
            }
            return entList;
        }
        public static void ExpoleRefEnt(MxDrawDatabase db, MxDrawBlockReference refEnt, string layer, List<long> arrIds, AxMxDrawXLib.AxMxDrawX axMx, ref bool isStandard, MxDrawPoint ptL1 = null, MxDrawPoint ptR1 = null)
        {
            // Entities from the block that sit on layer "0" take on the reference's own layer,
            // unless that is also "0".
            string refName = refEnt.Layer;
            MxDrawResbuf mm = refEnt.Explode();
            // Each call, nested calls included, raises the shared counter, giving each exploded
            // block its own "k" + n layer name.
            CADSSet.layerCount++;
            for (int i = 0; i < mm.Count; i++)
            {
                // Each exploded entity is opened from the database by the ID in the explode
                // result.
                MxDrawEntity entNew = db.ObjectIdToObject(mm.AtLong(i)) as MxDrawEntity;
                if (entNew.handle.Equals("50586"))
                {
                    entNew.handle.ToLower();
                }
                // The same window filter as ExpoleNew: nested block references are never filtered
                // here, and entities with a null bounding box are kept.
                if (!(entNew is MxDrawBlockReference) && ptL1 != null && ptR1 != null)
                {
                    MxDrawPoints pts = entNew.GetBoundingBox2();
                    if (pts != null)
                    {
                        bool isContrain = true;
                        for (int j = 0; j < pts.Count; j++)
                        {
                            if (pts.Item(j).x < ptL1.x || pts.Item(j).x > ptR1.x || pts.Item(j).y < Math.Min(ptL1.y, ptR1.y) || pts.Item(j).y > Math.Max(ptL1.y, ptR1.y))
                            {
                                isContrain = false;
                                break;
                            }
                        }
                        if (!isContrain)
                            continue;
                    }
                }
                // Layer remapping is skipped for nested inserts. Their contents are remapped when
                // they are exploded in turn.
                if (!entNew.Dxf0.Equals("INSERT"))
                {
                    if (!refName.Equals("0") && entNew.Layer.Equals("0"))
                    {
                        entNew.Layer = refName;
                    }
                    else if (entNew.Layer.Equals("0"))
                    {
                        // Used when both the entity and the reference are on layer "0". For
                        // example, with layerCount at 1001 the layer becomes "k1001".
                        entNew.Layer = "k" + CADSSet.layerCount.ToString(); ;
                    }
                    if (entNew is MxDrawEntity)
                    {
                        // The control's current layer and line type follow the entity, so pieces
                        // drawn later for it start with the same settings.
                        axMx.LayerName = entNew.Layer;
                        axMx.LineType = entNew.LineType;
                    }
                }
                if (entNew is MxDrawBlockReference)
                {
                    MxDrawBlockReference blk = entNew as MxDrawBlockReference;
                    // Nested blocks are exploded recursively with the same window and output list,
                    // and the nested reference is erased afterwards.
                    ExpoleRefEnt(db, blk, layer, arrIds, axMx, ref isStandard, ptL1, ptR1);
                    blk.Erase();
                }
                else if (entNew is MxDrawCircle)
                {
                    arrIds.Add(entNew.ObjectID);
                }
                else if (entNew.Dxf0.Equals("LWPOLYLINE"))
                {
                    // Polylines are split into pieces through "ExplodeEx", drawn with the resolved
                    // colour, and then erased. Only the pieces' IDs reach arrIds.
                    MxDrawPolyline poly = entNew as MxDrawPolyline;

                    // Polylines that pass IsDiaoJing are skipped: they are neither exploded,
                    // erased nor added to arrIds.
                    if (CADSSet.IsDiaoJing(poly))
                    {
                        continue;
                    }
                    double startWidth = 0;
                    double endWidth = 0;
                    poly.GetWidthsAt(0, out startWidth, out endWidth);
                    double minval = double.MaxValue; //自定义的最小值初始化
                    double maxval = 0;     //自定义的最大值初始化
                    if (poly.NumVerts >= 4 && poly.IsClosed())
                    {
                        for (int j = 0; j < poly.NumVerts - 1; j++)
                        {
                            double diss = ConSet.LineSpace(poly.GetPointAt(j).x, poly.GetPointAt(j).y, poly.GetPointAt(j + 1).x, poly.GetPointAt(j + 1).y);
                            if (diss < minval)
                            {
                                minval = diss;
                            }
                            if (maxval < diss)
                            {
                                maxval = diss;
                            }
                        }
                    }
                    // ByLayer and ByBlock colours are resolved, so the pieces get an explicit
                    // colour index.
                    MCAD_COLOR color = GetColor(entNew, db);
                    axMx.DrawCADColorIndex = (short)color;

                    MxDrawResbuf rbuf = entNew.GetProp("ExplodeEx");
                    for (int j = 0; j < rbuf.Count; j++)
                    {
                        MxDrawMcDbObject obj = rbuf.AtObject(j);
                        if (obj != null)
                        {
                            long id2 = axMx.DrawEntity(obj);
                            MxDrawEntity obj2 = axMx.ObjectIdToObject(id2) as MxDrawEntity;
                            obj2.Layer = entNew.Layer;
                            obj2.LineType = entNew.LineType;
                            obj2.colorIndex = color;
                            poly.handle.ToString();
                            arrIds.Add(id2);
                        }
                    }
                    // The source polyline is erased once its pieces exist.
                    entNew.Erase();
                }
                else if (entNew is MxDrawHatch)
                {

                    // The boundary lengths and vertex counts of the hatch are totalled to decide
                    // whether the hatch is kept.
                    MxDrawResbuf rbuf = (entNew as MxDrawHatch).GetPolylines();
                    double totalLen = 0;
                    double vernum = 0;
                    for (int j = 0; j < rbuf.Count; j++)
                    {
                        MxDrawPolyline line = rbuf.AtObject(j) as MxDrawPolyline;
                        totalLen += line.GetLength2();
                        vernum += line.NumVerts;
                    }
                    // Hatches with a total boundary shorter than 300π (about 942.5) and more than
                    // 5 vertices are dropped. A boundary of 500 with 8 vertices is dropped, while
                    // 500 with 4 vertices or 1000 with 8 is kept.
                    if (!(totalLen < (Math.PI * 300) && vernum > 5))
                    {
                        arrIds.Add(entNew.ObjectID);
                    }
                    continue;
                }
                else
                {
                    arrIds.Add(mm.AtLong(i));
                }
            }
        }
        /// <summary>
        /// 检查图层是否可见
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static bool IsEntityOrLayerVisible(Dictionary<string,bool> layerVisibe, MxDrawEntity entity, MxDrawDatabase db)
        {
            // Same logic as the other overload, but the cache is the dictionary the caller passes
            // in, so its lifetime is chosen by the caller.
            if (!entity.Visible) return false;  // 先判断实体是否可见
            else if (layerVisibe.ContainsKey(entity.Layer)) return layerVisibe[entity.Layer];
            else
            {
                MxDrawLayerTableRecord rec = db.GetLayerTable().GetAt(entity.Layer,false);
                // Cached as visible only when the layer is neither off nor frozen. The ContainsKey
                // check above prevents a duplicate-key Add.
                layerVisibe.Add(entity.Layer, !(rec.IsOff || rec.IsFrozen));
                return !(rec.IsOff || rec.IsFrozen); // 再判断图层是否可见
            }
        }
        public static MCAD_COLOR GetColor(MxDrawEntity entity, MxDrawDatabase db)
        {
            // Explicit colours are returned as they are.
            MCAD_COLOR color = entity.colorIndex;
            if (color == MCAD_COLOR.mcByLayer || color == MCAD_COLOR.mcByBlock)
            {
                // ByLayer and ByBlock are both replaced with the colour index of the entity's
                // layer.
                color = (MCAD_COLOR)db.GetLayerTable().GetAt(entity.Layer, false).Color.colorIndex;
            }
            return color;
        }
        public static bool IsDiaoJing(MxDrawPolyline poly)
        {
            if (poly.handle.Equals("3123"))
            {
                poly.handle.ToLower();
            }
            // Only open polylines with exactly 6 vertices are tested, and everything else returns
            // false. The vertices are named p1 to p6 in order.
            if (poly.NumVerts == 6 && !poly.IsClosed())
            {
                MxDrawPoint p1 = poly.GetPointAt(0);
                MxDrawPoint p2 = poly.GetPointAt(1);
                MxDrawPoint p3 = poly.GetPointAt(2);
                MxDrawPoint p4 = poly.GetPointAt(3);
                MxDrawPoint p5 = poly.GetPointAt(4);
                MxDrawPoint p6 = poly.GetPointAt(5);

                MxDrawLine lineH = new MxDrawLineClass();
                lineH.StartPoint = p1;
                lineH.EndPoint = p6;

                // 0.01 is the angle tolerance in radians, and twice that is used for the angle-sum
                // test below.
                double err = 0.01;
                // err33 compares the direction of p1→p2 with p5→p6, and err66 compares p3→p4 with
                // p5→p6. err44 and err55 are the angles of p2→p3 and p4→p5.
                double err33 = TwoLineAngle(p1, p2, p5, p6);
                double err66 = TwoLineAngle(p3, p4, p5, p6);
                double err44 = CADDwg.GetAngleByTwoPt(p2, p3);
                double err55 = CADDwg.GetAngleByTwoPt(p4, p5);
                // Values above π are reduced by π, so directions that point opposite ways can
                // still compare as parallel.
                err33 = err33 > Math.PI ? err33 - Math.PI : err33;
                err66 = err66 > Math.PI ? err66 - Math.PI : err66;
                err44 = err44 > Math.PI ? err44 - Math.PI : err44;
                err55 = err55 > Math.PI ? err55 - Math.PI : err55;

                // dist12 and dist34 are the distances of p3 and p4 from the line through p1 and
                // p2.
                double dist12 = ConSet.GetCXDistLine(p3.x, p3.y, p1.x, p1.y, p2.x, p2.y);
                double dist34 = ConSet.GetCXDistLine(p4.x, p4.y, p1.x, p1.y, p2.x, p2.y);
                // p2 and p5 must lie on segment p1-p6. p1p2 must be parallel to p5p6, with a
                // length over 50 and within a third of p5p6's length. p3p4 must be parallel to
                // p5p6, and p2p3 must be over 50 long and within a quarter of p4p5's length.
                if (CADDwg.IsPtInLineNew(p2, p1, p6, 0.001) && CADDwg.IsPtInLineNew(p5, p1, p6, 0.001) &&
                    err33 < err && Math.Abs(p1.DistanceTo(p2) - p5.DistanceTo(p6)) < p1.DistanceTo(p2) / 3 && p1.DistanceTo(p2) > 50 &&
                    err66 < err && Math.Abs(p2.DistanceTo(p3) - p4.DistanceTo(p5)) < p2.DistanceTo(p3) / 4 && p2.DistanceTo(p3) > 50)
                {
                    // The angles of p2→p3 and p4→p5 must add up to π or 2π within 0.02, so the two
                    // connecting segments mirror each other.
                    if (Math.Abs((err44 + err55) - Math.PI) < err * 2 || Math.Abs(err44 + err55 - 2 * Math.PI) < err * 2)
                    {
                        // p2→p3 must not be vertical, and p3 and p4 must lie more than 20 from the
                        // p1-p2 line and within 2 of each other in that distance.
                        if ((Math.Abs(Math.PI / 2 - err44) > err) && (Math.Abs(3 * Math.PI / 2 - err44) > err)
                            && (dist12 > 20 && Math.Abs(dist12 - dist34) < 2))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public static void ExplodeBlockOut(AxMxDrawXLib.AxMxDrawX axMx, MxDrawDatabase db, MxDrawBlockReference block, List<MxDrawEntity> entList, string[] paths)
        {
            // A null block does nothing.
            if (block != null)
            {
                // Every entity from the explode is either recursed into (for block references) or
                // appended to entList after its layer is remapped.
                MxDrawResbuf rbuf = block.Explode();
                string refName = block.Layer;
                List<MxDrawEntity> entGone = new List<MxDrawEntity>();
                // Raises the shared counter once per exploded block, giving that block its own "E"
                // + n layer name.
                CADSSet.layerCount++;
                for (int i = 0; i < rbuf.Count; i++)
                {
                    // Each exploded entity is opened from the database by the ID in the explode
                    // result.
                    MxDrawEntity entity = db.ObjectIdToObject(rbuf.AtLong(i)) as MxDrawEntity;
                    if (entity is MxDrawBlockReference)
                    {
                        MxDrawBlockReference blk = entity as MxDrawBlockReference;
                        // The block definition's "pathName" property, when it has a value, points
                        // to the file the nested block is loaded from again.
                        MxDrawResbuf pathNameList = blk.BlockTableRecord.GetProp("pathName");
                        // pathName is empty when the property is missing or has no entries.
                        string pathName = (pathNameList != null && pathNameList.Count > 0) ? pathNameList.AtString(0) : "";
                        if (pathNameList != null && pathNameList.Count > 0)
                        {
                            if (pathName.Length > 0)
                            {
                                string blkPath = "";
                                // Only the file name after the last backslash is kept. The file is
                                // then looked for in each folder of paths in turn, and the first
                                // match wins.
                                string[] pathNames = pathName.Split('\\');
                                string fileName = "";
                                if (pathNames.Length >= 1)
                                {
                                    fileName = pathNames[pathNames.Length - 1];
                                }
                                else
                                {
                                    fileName = pathName;
                                }
                                //查找块可能存在路径
                                foreach (string path in paths)
                                {
                                    // Folders are joined with a backslash. If no folder has the
                                    // file, blkPath stays empty.
                                    if (File.Exists(path + @"\" + fileName))
                                    {
                                        blkPath = path + @"\" + fileName;
                                        break;
                                    }
                                }
                                // A unique block name is built with a new Guid on every call, so
                                // inserting the same file again does not clash with an existing
                                // block name.
                                string blkName = "NewBlkName" + Guid.NewGuid();
                                // A nonzero result from InsertBlock is taken to mean the block was
                                // loaded.
                                if (axMx.InsertBlock(blkPath, blkName) != 0)//块在可能存在的路径查找到
                                {
                                    // A new reference is drawn at the nested block's position,
                                    // using its x scale factor and rotation. That reference is
                                    // then exploded recursively into the same entList.
                                    long idBlk = axMx.DrawBlockReference(blk.Position.x, blk.Position.y, blkName, blk.ScaleFactors.sx, blk.Rotation);
                                    MxDrawBlockReference block2 = axMx.ObjectIdToObject(idBlk) as MxDrawBlockReference;

                                    if (block2 != null)
                                    {
                                        // The recursive call erases block2 once it has been
                                        // exploded.
                                        ExplodeBlockOut(axMx, db, block2, entList, paths);
                                    }
                                }
                            }
                            else
                            {
                                // Nested blocks without a usable pathName are exploded directly.
                                ExplodeBlockOut(axMx, db, entity as MxDrawBlockReference, entList, paths);
                            }
                        }
                        else
                        {
                            ExplodeBlockOut(axMx, db, entity as MxDrawBlockReference, entList, paths);
                        }
                    }
                    else
                    {
                        // Entities on layer "0" take the reference's layer. If that is also "0",
                        // they get "E" + layerCount, for example "E1001".
                        if (!refName.Equals("0") && entity.Layer.Equals("0"))
                        {
                            entity.Layer = refName;
                        }
                        else if (entity.Layer.Equals("0"))
                        {
                            entity.Layer = "E" + CADSSet.layerCount.ToString(); ;
                        }
                        // Each non-block entity from the explode is added to entList.
                        entList.Add(entity);
                        entGone.Add(entity);
                        if (entity.handle == "107C4")
                        {
                            entity.handle.ToString();
                        }
                    }
                }
                // The reference is erased only when the explode produced something, so a block
                // that yields nothing stays in the drawing.
                if (rbuf.Count > 0)
                {
                    block.Erase();
                }
            }
        }
    }
}
