/*
 * Turns matched drawing pieces into larger units. MergeLines reads group sizes per path from
 * pathMathedNumberDic and collapses each group of consecutive elements into one new XZLine. It
 * records each new line with its pieces in mergeLineToSubLineDic and refills the lists of
 * hasMathedElementDic in place. TransferSingleTextToRec wraps a text item in a rectangle geometry
 * entity, unless an equivalent text was already handled. Both methods write to shared static state
 * on Fabric: the hatch pattern map, the geometry relation map and the list of all geometry
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviTia;
using GalriVia.Common;
using GalriVia.EngineModel;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;
using static GalriVia.Common.EnumRelation;
using GalriVia.EngineModel.RuleEntity;

namespace GalriVia.Service
{
    public partial class Build
    {
        /// <summary>
        /// 合并所有匹配上的图元包含的线，并移除起点和终点的共用图元
        /// </summary>
        /// <param name="hasMathedElementDic"></param>
        /// <param name="pathMathedNumberDic"></param>
        /// <param name="closeGeometryStartConnectEndHandleList"></param>
        public static void MergeLines(ref Dictionary<int, List<XZObject>> hasMathedElementDic,
            ref Dictionary<int, List<int>> pathMathedNumberDic, ref List<string> closeGeometryStartConnectEndHandleList, ref Dictionary<XZObject,List<XZObject>> mergeLineToSubLineDic)
        {
            // tempDic collects the rebuilt list for each path and removeKeyArray the paths that
            // were rebuilt. Both are applied only after the loop, because actuals is the
            // dictionary's own list and the loop compares against its unchanged Count.
            Dictionary<int, List<XZObject>> tempDic = new Dictionary<int, List<XZObject>>();
            List<int> removeKeyArray = new List<int>();
            foreach (KeyValuePair<int, List<XZObject>> pair in hasMathedElementDic)
            {
                List<XZObject> newElements = new List<XZObject>();
                List<XZObject> matheds = new List<XZObject>();
                List<XZObject> actuals = pair.Value;
                // numbers holds group sizes taken from the front of the path in order, so [2,1]
                // means the first two elements become one line and the next stays alone. It is the
                // list stored in pathMathedNumberDic, so the RemoveAt below also changes the
                // caller's entry.
                List<int> numbers = pathMathedNumberDic[pair.Key];

                // matheds is a working copy that shrinks as groups are consumed, while actuals
                // stays whole, so matheds.Count == actuals.Count is true only for the first group.
                matheds.AddRange(actuals);
                if (Fabric.DebugStatus)
                {
                    XZPoint checkPoint = new XZPoint();
                    checkPoint.x = -17171.096;
                    checkPoint.y = -422406.05;
                    XZObject aaa = actuals.Find(a => ConSet.IsPtInLineNewXZ(checkPoint, a.MinPoint, a.MaxPoint, 0.1));
                    if (aaa != null)
                    {
                        actuals.Count.ToString();
                    }
                }
                bool isClose = false;
                List<XZObject> endElement = new List<XZObject>();
                // If the path's last element is listed as joining a closed shape's end to its
                // start, the final group is treated as a continuation of the first group. Its
                // elements are copied to endElement and its count is dropped from numbers, but
                // they stay at the tail of matheds and are never emitted alone. For example,
                // elements A..E with numbers [2,1,2] and E listed give endElement [D,E] and
                // numbers [2,1]. Last() needs a non-empty path.
                if (closeGeometryStartConnectEndHandleList.Contains(matheds.Last().handle))
                {
                    isClose = true;
                    int num = numbers.Last();
                    int toTakenSkipNum = matheds.Count - num;
                    endElement.AddRange(matheds.Skip(toTakenSkipNum).Take(num).ToList());
                    numbers.RemoveAt(numbers.Count - 1);
                }
                // Open paths with no group of two or more are skipped and not added to
                // removeKeyArray, so their lists stay untouched.
                if (numbers.Count == 0 || numbers.FindIndex(a => a >= 2) == -1)
                {
                    if (!isClose)
                    {
                        continue;
                    }
                }
                removeKeyArray.Add(pair.Key);
                foreach (int per in numbers)
                {
                    // Stops once every element has been consumed, so any further counts in numbers
                    // are ignored.
                    if (matheds.Count == 0)
                    {
                        break;
                    }
                    if (per == 1)
                    {
                        // On a closed path, a single first element is still merged with the first
                        // trailing element, so the seam at the shape's start becomes one line.
                        if (matheds.Count == actuals.Count && isClose)//是闭合
                        {
                            XZLine line = new XZLine();
                            line.IsNewCreat = true;
                            List<XZPoint> minmaxp = new List<XZPoint>();
                            List<XZObject> lines = new List<XZObject>();
                            lines.Add(matheds.First());
                            lines.Add(endElement.First());
                            minmaxp.Add(lines.First().MinPoint);
                            minmaxp.Add(lines.First().MaxPoint);
                            minmaxp.Add(lines.Last().MinPoint);
                            minmaxp.Add(lines.Last().MaxPoint);

                            // The merged extent runs between the two extreme endpoints of all
                            // pieces. They are ordered by x when the first piece is horizontal and
                            // by y otherwise, so pieces spanning x 0–5 and 5–12 give a line from 0
                            // to 12.
                            if (ConSet.isHorizLineXZ(lines.First()))
                            {
                                minmaxp = minmaxp.OrderBy(a => a.x).ToList();
                            }
                            else
                            {
                                minmaxp = minmaxp.OrderBy(a => a.y).ToList();
                            }
                            line.StartPoint = minmaxp.First();
                            line.EndPoint = minmaxp.Last();

                            // Colour, layer, width, solid flag and line type are copied from the
                            // first piece only.
                            line.colorIndex = lines.First().colorIndex;
                            line.Layer = lines.First().Layer;
                            line.LineWidth = lines.First().LineWidth;
                            line.IsSolidLine = lines.First().IsSolidLine;
                            line.LineType = lines.First().LineType;
                            // The merged line is solid only when every piece is solid. In that
                            // case, except during the Book chart computation step, it inherits the
                            // first piece's hatch pattern name under its own handle, unless that
                            // handle already has one.
                            if (lines.Find(a => a.IsSolidLine == false) == null)
                            {
                                line.IsSolidLine = true;
                                if (!(Fabric.CurSubject == XZ_ESubject.Book && Fabric.IsComputeBookChartStep))
                                {
                                    if (!Fabric.hatchLineHandleToPatternName.ContainsKey(line.handle))
                                    {
                                        if (Fabric.hatchLineHandleToPatternName.ContainsKey(lines.First().handle))
                                        {
                                            Fabric.hatchLineHandleToPatternName.Add(line.handle, Fabric.hatchLineHandleToPatternName[lines.First().handle]);
                                        }
                                    }
                                }
                            }
                            newElements.Add(line);
                            mergeLineToSubLineDic.Add(line, lines);
                        }
                        else
                        {
                            // A single element on an open path, or past the first group, is passed
                            // through unchanged.
                            newElements.Add(matheds.First());
                        }
                        matheds.RemoveAt(0);
                    }
                    else if (per >= 2)
                    {
                        XZLine line = new XZLine();
                        line.IsNewCreat = true;
                        List<XZPoint> minmaxp = new List<XZPoint>();
                        List<XZObject> lines = new List<XZObject>();
                        // Takes the next per elements. For the first group of a closed path,
                        // endElement is reversed and appended, so the example above gives A, B, E,
                        // D.
                        lines.AddRange(matheds.Take(per));
                        if (matheds.Count == actuals.Count && isClose)//是闭合
                        {
                            endElement.Reverse();
                            lines.AddRange(endElement);
                        }
                        foreach (XZObject o in lines)
                        {
                            minmaxp.Add(o.MinPoint);
                            minmaxp.Add(o.MaxPoint);
                        }
                        if (ConSet.isHorizLineXZ(lines.First()))
                        {
                            minmaxp = minmaxp.OrderBy(a => a.x).ToList();
                        }
                        else
                        {
                            minmaxp = minmaxp.OrderBy(a => a.y).ToList();
                        }
                        line.StartPoint = minmaxp.First();
                        line.EndPoint = minmaxp.Last();

                        line.colorIndex = lines.First().colorIndex;
                        line.Layer = lines.First().Layer;
                        line.LineWidth = lines.First().LineWidth;
                        line.IsSolidLine = lines.First().IsSolidLine;
                        line.LineType = lines.First().LineType;
                        if (lines.Find(a => a.IsSolidLine == false) == null)
                        {
                            line.IsSolidLine = true;
                            if (!(Fabric.CurSubject == XZ_ESubject.Book && Fabric.IsComputeBookChartStep))
                            {
                                if (!Fabric.hatchLineHandleToPatternName.ContainsKey(line.handle) && Fabric.hatchLineHandleToPatternName.ContainsKey(lines.First().handle))
                                {
                                    Fabric.hatchLineHandleToPatternName.Add(line.handle, Fabric.hatchLineHandleToPatternName[lines.First().handle]);
                                }
                            }
                        }

                        // RemoveRange throws if per is larger than the number of elements left, so
                        // the counts must not add up to more than the path holds.
                        matheds.RemoveRange(0, per);
                        newElements.Add(line);
                        // Each new line maps to the pieces it replaces, including the trailing
                        // pieces of a closed path.
                        mergeLineToSubLineDic.Add(line, lines);
                    }
                }
                tempDic.Add(pair.Key, newElements);
            }
            foreach (KeyValuePair<int, List<XZObject>> p in hasMathedElementDic)
            {
                if (removeKeyArray.Contains(p.Key))
                {
                    // The existing list object is cleared and refilled rather than replaced, so
                    // anything holding that list sees the merged elements.
                    p.Value.Clear();
                    p.Value.AddRange(tempDic[p.Key]);
                }
            }
        }
        #region 计算图元与文本之间的线关系
        /// <summary>
        /// 将文本转换成新的标有关系的图元
        /// </summary>
        public static void TransferSingleTextToRec(GeometryNew geometry, Dictionary<string, List<XZObject>> geometryIDListDic, GraphicItems textRule, XZObject singleText, Dictionary<string, GraphicItems> geomTextRuleDict, ref List<XZObject> searchedAllTextList)
        {
            XZObject singleText1 = singleText;
            if (singleText1.handle == "96A")
            {
                singleText1.handle.ToString();
            }
            // A text is a duplicate when another text in searchedAllTextList has a different
            // handle, lies within 5 units on both x and y, and has the same angle after
            // ConSet.TransferAngle. The incoming text is then erased from the drawing by its
            // handle, and the method returns without building anything.
            bool isHaved = false;
            //判断是否有朝向和位置一模一样的
            foreach (XZText item in searchedAllTextList.Where(a => a is XZText).ToList())
            {
                // singleText must be an XZText; this cast, and the one below, throw for any other
                // type.
                XZText line = (XZText)singleText1;
                if (!(item.handle.Equals(line.handle)) && Math.Abs(line.Position.x - item.Position.x) < 5 && Math.Abs(line.Position.y - item.Position.y) < 5 && ConSet.TransferAngle(line.Rotation) == ConSet.TransferAngle(item.Rotation))
                {
                    Fabric.axMxDrawX1.HandleToObject(line.handle).Erase();
                    if (line.handle == "12B6A5")
                    {
                        line.handle.ToString();
                    }
                    isHaved = true;
                    break;
                }
            }
            if (isHaved)
            {
                return;
            }
            // Recording the text before its entity is built makes later texts at the same place
            // and angle count as duplicates of this one.
            searchedAllTextList.Add(singleText1);
            XZText ttt = (XZText)singleText1;
            // The entity takes its geometry type and closed flag from geometry and its ID from
            // textRule, and is tagged as a text rectangle.
            XZGeometryEnity entity = new XZGeometryEnity();
            entity.GeometryType = geometry.GeometryType;
            entity.Geometry_ID = textRule.Geometry_ID;
            entity.IsClosed = geometry.IsClosed;
            entity.Type = XZ_ECadItem.XZCADTEXTRECTANGLE;
            //文本坐标转换成矩形坐标
            XZPoint p1 = new XZPoint();
            XZPoint p2 = new XZPoint();
            XZPoint p3 = new XZPoint();
            XZPoint p4 = new XZPoint();

            //计算文本的四个方向的顶点
            double height = ttt.Height;
            double rotation = ttt.Rotation;
            // The angle is brought into [0, 2π). The modulo keeps the sign of a negative angle,
            // which is then shifted up by 2π, so -π/2 becomes 3π/2.
            double pi = 3.14159;
            rotation %= 2 * pi;
            rotation = rotation < 0 ? 2 * Math.PI + rotation : rotation;
            rotation = rotation < 0 ? 2 * Math.PI + rotation : rotation;

            // The quarter the text direction falls in decides which of MinPoint and MaxPoint
            // becomes p1: the lower y for 45–135°, the larger x for 135–225°, the larger y for
            // 225–315°, and the smaller x otherwise. So p1 is the point that comes first along the
            // text direction, and p3 is the other point.
            if (rotation >= 45d / (180 / Math.PI) && rotation < (135 / (180 / Math.PI)))
            {
                if (singleText1.MinPoint.y < singleText1.MaxPoint.y)
                {
                    p1 = singleText1.MinPoint;
                    p3 = singleText1.MaxPoint;
                }
                else
                {
                    p1 = singleText1.MaxPoint;
                    p3 = singleText1.MinPoint;
                }
            }
            else if (rotation >= 135d / (180 / Math.PI) && rotation < (225 / (180 / Math.PI)))
            {
                if (singleText1.MinPoint.x > singleText1.MaxPoint.x)
                {
                    p1 = singleText1.MinPoint;
                    p3 = singleText1.MaxPoint;
                }
                else
                {
                    p1 = singleText1.MaxPoint;
                    p3 = singleText1.MinPoint;
                }
            }
            else if (rotation >= 225d / (180 / Math.PI) && rotation < (315 / (180 / Math.PI)))
            {
                if (singleText1.MinPoint.y > singleText1.MaxPoint.y)
                {
                    p1 = singleText1.MinPoint;
                    p3 = singleText1.MaxPoint;
                }
                else
                {
                    p1 = singleText1.MaxPoint;
                    p3 = singleText1.MinPoint;
                }
            }
            else if (rotation >= 315 / (180 / Math.PI) && rotation <= 2 * Math.PI || rotation < 45 / (180 / Math.PI) && rotation >= 0d)
            {
                if (singleText1.MinPoint.x < singleText1.MaxPoint.x)
                {
                    p1 = singleText1.MinPoint;
                    p3 = singleText1.MaxPoint;
                }
                else
                {
                    p1 = singleText1.MaxPoint;
                    p3 = singleText1.MinPoint;
                }
            }

            // p2 and p4 are p1 and p3 moved by height along (-sin r, cos r), perpendicular to the
            // text. With rotation 0, height 3, p1 (0,0) and p3 (10,0), this gives p2 (0,3) and p4
            // (10,3); at 90° the offset is (-3,0).
            p2.x = -height * Math.Sin(rotation) + p1.x;
            p2.y = height * Math.Cos(rotation) + p1.y;
            p4.x = -height * Math.Sin(rotation) + p3.x;
            p4.y = height * Math.Cos(rotation) + p3.y;

            // line4 joins p1 and p3, line2 is the opposite side p2–p4, and line1 and line3 close
            // the two ends.
            XZLine line1 = new XZLine(p1, p2);
            XZLine line2 = new XZLine(p2, p4);
            XZLine line3 = new XZLine(p3, p4);
            XZLine line4 = new XZLine(p1, p3);

            // The text itself comes first in SubObjectList, followed by the four edges.
            entity.SubObjectList.Add(singleText1);
            entity.SubObjectList.Add(line1);
            entity.SubObjectList.Add(line2);
            entity.SubObjectList.Add(line3);
            entity.SubObjectList.Add(line4);
            entity.MinPoint = singleText1.MinPointLeftBottom;
            entity.MaxPoint = singleText1.MaxPointRightTop;
            // Points go round the rectangle as p1, p2, p4, p3, and BoundingBox refers to that same
            // list.
            entity.Points.Add(p1);
            entity.Points.Add(p2);
            entity.Points.Add(p4);
            entity.Points.Add(p3);
            entity.BoundingBox = entity.Points;
            entity.MinPoint = singleText1.MinPointLeftBottom;
            entity.MaxPoint = singleText1.MaxPointRightTop;
            entity.IsSolidGeometry = singleText1.IsSolidLine;

            entity.ColorIndexList.Add(singleText1.colorIndex);
            entity.LineWidthList.Add(singleText1.LineWidth);
            entity.LayerList.Add(singleText1.Layer);
            List<XZ_RelationEntity> entityItemsRelation = new List<XZ_RelationEntity>();

            // The entity starts with an empty relation list and is registered in the shared
            // relation map and object list. It is then grouped by Geometry_ID in
            // geometryIDListDic, creating the group on first use.
            Fabric.geometry_RelationDic.Add(entity, entityItemsRelation);
            Fabric.geometryLayerAllObjectList.Add(entity);
            if (geometryIDListDic.Keys.Contains(entity.Geometry_ID))
            {
                geometryIDListDic[entity.Geometry_ID].Add(entity);
            }
            else
            {
                List<XZObject> list = new List<XZObject>();
                list.Add(entity);
                geometryIDListDic.Add(entity.Geometry_ID, list);
            }
        }
        #endregion
    }
}
