/*
 * Turns a hand-written drawing, deserialised from JSON into Drawing, into the engine's semantic
 * objects and relations. DrawingLoader.Fill builds one XZSemantic per pillar or wall outline, beam
 * and mark, and adds beam and text geometries to the caller's geometry list and beam dictionary.
 * It then relates every pair of semantics with RelationMethod.BuildTwoObjectRelation and keeps
 * only pairs whose nearest distance is within Fabric.MAX_LIANG_MARGIN. All helpers go through
 * SetOutline, which sets points, bounding box, centroid and extents, and fills MinPoint and
 * MaxPoint only when they are still unset.
 */
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Service.Example
{
    /// <summary>
    /// 手工图纸：按引擎读取的语义分组的线、文字（坐标单位 mm）。
    /// chart 为梁平法图，book 为计算书图（其原位标注即“标识”）。
    /// </summary>
    public class DrawingFile
    {
        public Drawing chart { get; set; }
        public Drawing book { get; set; }
    }

    public class Drawing
    {
        /// <summary>柱、墙：轮廓点 [[x,y],...]</summary>
        public List<Outline> pillars { get; set; } = new List<Outline>();
        public List<Outline> walls { get; set; } = new List<Outline>();
        /// <summary>梁：两条边线 [x1,y1,x2,y2]</summary>
        public List<Mark> beams { get; set; } = new List<Mark>();
        /// <summary>集中标注：引出线与文字</summary>
        public List<Mark> concentratedMarks { get; set; } = new List<Mark>();
        /// <summary>原位标注（计算书为标识）：文字</summary>
        public List<Mark> commonMarks { get; set; } = new List<Mark>();
    }

    public class Outline
    {
        public string handle { get; set; }
        public List<double[]> points { get; set; } = new List<double[]>();
    }

    public class Mark
    {
        public string handle { get; set; }
        /// <summary>
        /// Each line is [x1, y1, x2, y2]. Fill indexes the first two lines of a beam, so a beam
        /// needs at least two.
        /// </summary>
        public List<double[]> lines { get; set; } = new List<double[]>();
        public List<TextItem> texts { get; set; } = new List<TextItem>();
    }

    /// <summary>单行文字：插入点（左下）、字高、旋转角（度）</summary>
    public class TextItem
    {
        public string handle { get; set; }
        public string text { get; set; }
        public double x { get; set; }
        public double y { get; set; }
        /// <summary>
        /// A text with no height in the JSON defaults to 250, which sets its box height and,
        /// through TextGeometry, its width of 0.7 × height per character.
        /// </summary>
        public double height { get; set; } = 250;
        public double angle { get; set; }
    }

    /// <summary>
    /// 把图纸按语义层的形式写入引擎的关系字典：每个语义带其子几何（梁为平行线几何，标注为文字几何）、
    /// 轮廓与形心，相距不超过 Fabric.MAX_LIANG_MARGIN 的语义两两建立关系
    /// </summary>
    public static class DrawingLoader
    {
        public static void Fill(Drawing drawing, Dictionary<XZObject, List<XZ_RelationEntity>> semanticDic,
            List<XZObject> geometryList, Dictionary<string, List<XZObject>> beamSubGeomDic, bool isBook = false)
        {
            List<XZSemantic> semantics = new List<XZSemantic>();
            foreach (Outline item in drawing.pillars)
                semantics.Add(Area(item, XZ_EAllObect.Pillar));
            foreach (Outline item in drawing.walls)
                semantics.Add(Area(item, XZ_EAllObect.Wall));
            foreach (Mark item in drawing.beams)
            {
                // Edge lines get the handles '<beam>-0', '<beam>-1', and the geometry gets
                // '<beam>-g'.
                XZGeometryEnity geometry = Geometry(item.handle + "-g", item.lines.Select((a, i) => (XZObject)Line(item.handle + "-" + i, a)).ToList());
                geometry.GeometryType = XZ_GeometryType.PARALLELLINE;
                XZSemantic beam = Semantic(item.handle, XZ_EAllObect.Beam, new List<XZObject> { geometry }, Corners(geometry.SubObjectList));
                //梁的方向：两边线的中线
                beam.MinPoint = geometry.MinPoint = Mid(geometry.SubObjectList[0].MinPoint, geometry.SubObjectList[1].MinPoint);
                // These assignments run after Semantic and Geometry, so they replace the
                // bounding-box corners SetOutline put there. Edges with MinPoints (0,0) and
                // (0,300) and MaxPoints (6000,0) and (6000,300) give the axis (0,150)→(6000,150).
                beam.MaxPoint = geometry.MaxPoint = Mid(geometry.SubObjectList[0].MaxPoint, geometry.SubObjectList[1].MaxPoint);
                // Keyed by the geometry handle '<beam>-g', not the beam handle; a second beam with
                // the same handle replaces the entry.
                beamSubGeomDic[geometry.handle] = new List<XZObject> { geometry };
                geometryList.Add(geometry);
                semantics.Add(beam);
            }
            foreach (Mark item in drawing.concentratedMarks.Concat(drawing.commonMarks))
            {
                List<XZObject> textGeometries = item.texts.Select(a => (XZObject)TextGeometry(a)).ToList();
                geometryList.AddRange(textGeometries);
                // In-place marks become Mark on the calculation-book drawing and CommonMarkBeam on
                // the beam drawing; concentrated marks are ConcentratedMarkBeam on both.
                XZ_EAllObect owner = drawing.commonMarks.Contains(item) ? (isBook ? XZ_EAllObect.Mark : XZ_EAllObect.CommonMarkBeam) : XZ_EAllObect.ConcentratedMarkBeam;
                List<XZObject> markLines = item.lines.Select((a, i) => (XZObject)Line(item.handle + "-l" + i, a)).ToList();
                // The mark's outline is the box, aligned to its first text's angle, around all
                // text corners and leader-line end points. First() means every mark needs at least
                // one text.
                XZSemantic mark = Semantic(item.handle, owner, textGeometries, TextBox(item.texts.First().angle, textGeometries.SelectMany(a => a.Points)
                    .Concat(markLines.SelectMany(a => new[] { a.MinPoint, a.MaxPoint }))));
                mark.LineList.AddRange(markLines);
                semantics.Add(mark);
            }

            foreach (XZSemantic semantic in semantics)
                semanticDic[semantic] = new List<XZ_RelationEntity>();
            // Each unordered pair is tried once (j > i), and a kept pair is recorded twice, once
            // in each semantic's list.
            for (int i = 0; i < semantics.Count; i++)
            {
                for (int j = i + 1; j < semantics.Count; j++)
                {
                    //每个语义的关系列表里，它自己是主对象（PEntity），相关对象为 REntity
                    XZ_RelationEntity relation = new XZ_RelationEntity(), back = new XZ_RelationEntity();
                    // Only the NearDistance of the i→j build decides whether the pair is kept; the
                    // reverse build runs only for kept pairs.
                    RelationMethod.BuildTwoObjectRelation(semantics[i], semantics[j], ref relation, true);
                    if (relation.NearDistance > Fabric.MAX_LIANG_MARGIN)
                        continue;
                    // The reverse relation has semantics[j] as PEntity, so its angle and
                    // perpendicular distance are measured from j's side.
                    RelationMethod.BuildTwoObjectRelation(semantics[j], semantics[i], ref back, true);
                    semanticDic[semantics[i]].Add(relation);
                    semanticDic[semantics[j]].Add(back);
                }
            }
        }

        private static XZSemantic Area(Outline item, XZ_EAllObect owner)
        {
            List<XZPoint> points = item.points.Select(a => new XZPoint(a[0], a[1])).ToList();
            List<XZObject> lines = new List<XZObject>();
            for (int i = 0; i < points.Count; i++)
                lines.Add(new XZLine(points[i], points[(i + 1) % points.Count]) { handle = item.handle + "-" + i });
            XZSemantic semantic = Semantic(item.handle, owner, lines, points);
            // Every pillar and wall is typed RECTANGLE whatever its point count, so a pair of them
            // reaches the RecToRec branch of BuildTwoObjectRelation.
            semantic.GeometryType = XZ_GeometryType.RECTANGLE;
            semantic.IsClosed = true;
            // The sides come from the axis-aligned extents: a 400×600 outline gives 600 and 400,
            // and a rotated outline gets its bounding-box sides.
            double w = points.Max(a => a.x) - points.Min(a => a.x), h = points.Max(a => a.y) - points.Min(a => a.y);
            semantic.MaxSide = System.Math.Max(w, h);
            semantic.MinSide = System.Math.Min(w, h);
            return semantic;
        }

        private static XZSemantic Semantic(string handle, XZ_EAllObect owner, List<XZObject> subObjects, List<XZPoint> points)
        {
            XZSemantic semantic = new XZSemantic { handle = handle, Geometry_ID = handle, OwnerObject = owner };
            semantic.SubObjectList.AddRange(subObjects);
            SetOutline(semantic, points);
            semantic.MinPoint = semantic.MinPointLeftBottom;
            semantic.MaxPoint = semantic.MaxPointRightTop;
            return semantic;
        }

        private static XZGeometryEnity Geometry(string handle, List<XZObject> subObjects)
        {
            XZGeometryEnity geometry = new XZGeometryEnity { handle = handle, Geometry_ID = handle };
            geometry.SubObjectList.AddRange(subObjects);
            geometry.LineList.AddRange(subObjects.OfType<XZLine>());
            SetOutline(geometry, Corners(subObjects));
            return geometry;
        }

        private static XZGeometryEnity TextGeometry(TextItem item)
        {
            // For example, "KL1" at height 250 gives a width of 3 × 250 × 0.7 = 525.
            double rad = item.angle * System.Math.PI / 180, width = item.text.Length * item.height * 0.7;
            double cx = System.Math.Cos(rad), sy = System.Math.Sin(rad);
            XZPoint p1 = new XZPoint(item.x, item.y), p2 = new XZPoint(item.x + width * cx, item.y + width * sy);
            // p2 is p1 moved the width along the text direction, and p3 and p4 are p2 and p1 moved
            // the height along (−sin, cos). At 0° this is the rectangle from (x, y) to (x + width,
            // y + height).
            XZPoint p3 = new XZPoint(p2.x - item.height * sy, p2.y + item.height * cx), p4 = new XZPoint(p1.x - item.height * sy, p1.y + item.height * cx);
            //与 Build.TransferSingleTextToRec 的文字框同序：左下、左上、右上、右下
            List<XZPoint> box = new List<XZPoint> { p1, p4, p3, p2 };
            XZText text = new XZText
            {
                handle = item.handle, TextString = item.text, Height = item.height, Width = width, Rotation = rad,
                Position = p1, MinPoint = p1, MaxPoint = p2, Points = box,
                MinPointLeftBottom = new XZPoint(box.Min(a => a.x), box.Min(a => a.y)),
                MaxPointRightTop = new XZPoint(box.Max(a => a.x), box.Max(a => a.y)),
                PtTextMid1 = new XZPoint((p1.x + p3.x) / 2, (p1.y + p3.y) / 2),
            };
            XZGeometryEnity geometry = Geometry(item.handle + "-g", new List<XZObject> { text });
            geometry.GeometryType = XZ_GeometryType.Text;
            // Geometry first set the outline from the box of the text's MinPoint and MaxPoint via
            // Corners, so it is set again here to the full text box. MinPoint is already set, so
            // it is kept until the next lines.
            SetOutline(geometry, box);
            // The axis is the baseline p1→p2, so it follows the text direction rather than the
            // bounding box.
            geometry.MinPoint = p1;
            geometry.MaxPoint = p2;
            return geometry;
        }

        private static XZPoint Mid(XZPoint a, XZPoint b)
        {
            return new XZPoint((a.x + b.x) / 2, (a.y + b.y) / 2);
        }

        private static XZLine Line(string handle, double[] a)
        {
            return new XZLine(new XZPoint(a[0], a[1]), new XZPoint(a[2], a[3])) { handle = handle };
        }

        /// <summary>线段端点的外包：两条平行边线为其四角（第一条线的两端、第二条线的反向两端）</summary>
        private static List<XZPoint> Corners(List<XZObject> lines)
        {
            // With two lines, the second is walked backwards so the four points go around the
            // outline instead of crossing it. Any other set gets the axis-aligned box of all end
            // points.
            if (lines.Count == 2 && lines.All(a => a is XZLine))
                return new List<XZPoint> { lines[0].MinPoint, lines[0].MaxPoint, lines[1].MaxPoint, lines[1].MinPoint };
            return BoxOf(lines.SelectMany(a => new[] { a.MinPoint, a.MaxPoint }));
        }

        /// <summary>文字方向上的外框：左下、左上、右上、右下（引擎按此顺序取文字框的左、上、右边）</summary>
        private static List<XZPoint> TextBox(double angle, IEnumerable<XZPoint> points)
        {
            // Points are projected onto u = (cos, sin) and v = (−sin, cos), and the min and max in
            // those coordinates are mapped back as rotated corners. At 0°, points (0,0) and
            // (525,250) give (0,0), (0,250), (525,250) and (525,0).
            double rad = angle * System.Math.PI / 180, ux = System.Math.Cos(rad), uy = System.Math.Sin(rad);
            List<XZPoint> list = points.ToList();
            double u0 = list.Min(a => a.x * ux + a.y * uy), u1 = list.Max(a => a.x * ux + a.y * uy);
            double v0 = list.Min(a => -a.x * uy + a.y * ux), v1 = list.Max(a => -a.x * uy + a.y * ux);
            System.Func<double, double, XZPoint> at = (u, v) => new XZPoint(u * ux - v * uy, u * uy + v * ux);
            return new List<XZPoint> { at(u0, v0), at(u0, v1), at(u1, v1), at(u1, v0) };
        }

        private static List<XZPoint> BoxOf(IEnumerable<XZPoint> points)
        {
            List<XZPoint> list = points.ToList();
            double x0 = list.Min(a => a.x), y0 = list.Min(a => a.y), x1 = list.Max(a => a.x), y1 = list.Max(a => a.y);
            return new List<XZPoint> { new XZPoint(x0, y0), new XZPoint(x1, y0), new XZPoint(x1, y1), new XZPoint(x0, y1) };
        }

        private static void SetOutline(XZGeometryEnity geometry, List<XZPoint> points)
        {
            geometry.Points = points;
            // BoundingBox is the same list object as Points, so changing one list changes the
            // other.
            geometry.BoundingBox = points;
            // The centroid is the plain mean of the given points, not an area centroid;
            // RelationMethod.Center prefers it when set.
            geometry.Centroid = new XZPoint(points.Average(a => a.x), points.Average(a => a.y));
            geometry.MinPointLeftBottom = new XZPoint(points.Min(a => a.x), points.Min(a => a.y));
            geometry.MaxPointRightTop = new XZPoint(points.Max(a => a.x), points.Max(a => a.y));
            if (geometry.MinPoint == null)
            {
                geometry.MinPoint = geometry.MinPointLeftBottom;
                geometry.MaxPoint = geometry.MaxPointRightTop;
            }
        }
    }
}
