using System.Collections.Generic;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;
using GalriVia.EngineModel.RuleEntity;
using GalriVia.Service;
using Xunit;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Tests
{
    /// <summary>
    /// Build reads and writes the static Fabric lists, so this class runs serially with the other
    /// engine tests.
    /// </summary>
    [Collection("Fabric")]
    public class EngineBuildTests
    {
        [Fact]
        public void Build_TransferSingleTextToRec_MakesTextRectangleGeometry()
        {
            // The rectangle is appended to Fabric.geometryLayerAllObjectList, so this test needs
            // it cleared first.
            EngineKit.Reset();
            // 竖排文字（旋转 90 度），基线 (100,0)-(100,1000)，字高 250
            XZText text = new XZText { handle = "T1", TextString = "KL1", Height = 250, Rotation = System.Math.PI / 2, Position = new XZPoint(100, 0), MinPoint = new XZPoint(100, 0), MaxPoint = new XZPoint(100, 1000), Layer = "标注" };
            Dictionary<string, List<XZObject>> idDic = new Dictionary<string, List<XZObject>>();
            List<XZObject> searched = new List<XZObject>();

            // The rectangle is filed in idDic under this Geometry_ID.
            Build.TransferSingleTextToRec(new GeometryNew { GeometryType = XZ_GeometryType.Text, IsClosed = true }, idDic, new GraphicItems { Geometry_ID = "G-TEXT" }, text, null, ref searched);

            // Exactly one rectangle, with the source text as its first sub-object.
            XZGeometryEnity rec = (XZGeometryEnity)Assert.Single(idDic["G-TEXT"]);
            Assert.Same(text, rec.SubObjectList[0]);
            Assert.Contains(rec, Fabric.geometryLayerAllObjectList);
            // 左下、左上、右上、右下：字高方向为 -x
            double[] expected = { 100, 0, -150, 0, -150, 1000, 100, 1000 };
            // Compared to 6 decimals because cos(π/2) is not exactly 0. The 250 height goes to -x,
            // giving 100 - 250 = -150.
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(expected[2 * i], rec.Points[i].x, 6);
                Assert.Equal(expected[2 * i + 1], rec.Points[i].y, 6);
            }
            Assert.Equal(new[] { "标注" }, rec.LayerList);
        }

        /// <summary>
        /// Only the solid flag and the hatch name differ between rows. Color, width and layer are
        /// always equal.
        /// </summary>
        [Theory]
        [InlineData(false, "", false, "", true)]          // 颜色、线宽、图层相同
        [InlineData(false, "", true, "HATCH", false)]     // 一实一虚
        [InlineData(true, "AR-CONC", true, "ar-conc-2", true)] // 填充名互相包含（不区分大小写）
        [InlineData(true, "ANSI31", true, "SOLID", false)]
        public void Build_SemanticOrGeomIsSameProperty(bool solid1, string name1, bool solid2, string name2, bool same)
        {
            XZGeometryEnity a = new XZGeometryEnity { IsSolidGeometry = solid1, SolidGeometryName = name1, ColorIndexList = { "1" }, LineWidthList = { "0" }, LayerList = { "梁" } };
            XZGeometryEnity b = new XZGeometryEnity { IsSolidGeometry = solid2, SolidGeometryName = name2, ColorIndexList = { "1" }, LineWidthList = { "0" }, LayerList = { "梁" } };
            Assert.Equal(same, Build.SemanticOrGeomIsSameProperty(a, b));
        }

        /// <summary>
        /// Every test line sits on layer "标注".
        /// </summary>
        private static XZLine L(string h, double x0, double y0, double x1, double y1) => new XZLine(new XZPoint(x0, y0), new XZPoint(x1, y1)) { handle = h, Layer = "标注" };

        [Theory]
        [InlineData(200, true)]   // 引出线沿文字左边向下，投影与左边重叠
        [InlineData(-50, false)]  // 引出线整段在文字下方：投影不重叠，不是引出线
        public void Build_BuildTextGroup_TextBoxWithLeadLine(double leadTop, bool found)
        {
            EngineKit.Reset();
            // Reset does not clear element_RelationDic, so it is cleared here.
            Fabric.element_RelationDic.Clear();
            DataUtility.GSemanticsObject = new List<SemanticsObject> { new SemanticsObject { ID = "S-TGBG", IsEnable = true, OwnerObject = XZ_EAllObect.TGBG } };
            // Group S-TGBG is made of G-HEAD then G-TAIL by Sequence. The text box below is made
            // as G-HEAD.
            DataUtility.GSemanticsItemList = new List<SemanticsItem> { new SemanticsItem { Semantic_ID = "S-TGBG", Geometry_ID = "G-HEAD", Sequence = 1 }, new SemanticsItem { Semantic_ID = "S-TGBG", Geometry_ID = "G-TAIL", Sequence = 2 } };
            // 横排文字 (0,0)-(1000,0)，字高 250，由文字转成文字框
            XZText text = new XZText { handle = "T1", TextString = "KL1(2)", Height = 250, Position = new XZPoint(0, 0), MinPoint = new XZPoint(0, 0), MaxPoint = new XZPoint(1000, 0) };
            List<XZObject> searched = new List<XZObject>();
            Build.TransferSingleTextToRec(new GeometryNew { GeometryType = XZ_GeometryType.Text, IsClosed = true }, new Dictionary<string, List<XZObject>>(), new GraphicItems { Geometry_ID = "G-HEAD" }, text, null, ref searched);
            // The box is the only geometry in the list, so it sits at index 0.
            XZGeometryEnity box = (XZGeometryEnity)Fabric.geometryLayerAllObjectList[0];
            // The lead sits 3 left of the text's left edge x = 0 and runs from y = -600 to
            // leadTop. At 200 it overlaps the box's 0..250 height; at -50 it ends below the box.
            XZLine lead = L("Y1", -3, -600, -3, leadTop);
            // The indexer throws unless TransferSingleTextToRec already registered the box as a
            // key.
            Fabric.geometry_RelationDic[box].Add(new XZ_RelationEntity { PEntity = box, REntity = lead });
            Fabric.element_RelationDic[lead] = new List<XZ_RelationEntity>();
            List<XZObject> yxLines = new List<XZObject>();
            Dictionary<string, List<XZObject>> semanticDic = new Dictionary<string, List<XZObject>>();

            Build.BuildTextGroup(yxLines, semanticDic);

            XZSemantic group = (XZSemantic)Assert.Single(semanticDic["S-TGBG"]);
            Assert.Equal(XZ_GeometryType.TextGroup, group.GeometryType);
            Assert.Same(box, Assert.Single(group.SubObjectList));
            Assert.True(Fabric.semantic_RelationDic.ContainsKey(group));
            Assert.Equal(4, group.TextGroupRecLineList.Count);
            // Centroid (500, 125) is the middle of the box: x 0..1000, y 0..250.
            Assert.Equal(500, group.Centroid.x, 6);
            Assert.Equal(125, group.Centroid.y, 6);
            Assert.Equal(found, group.LineList.Contains(lead));
            Assert.Equal(found, yxLines.Contains(lead));
            // Taking in the lead stretches the group down to the lead's end at -600. Otherwise the
            // bottom stays at the box's 0.
            Assert.Equal(found ? -600 : 0, group.MinPoint.y, 6);
        }

        [Theory]
        [InlineData(-300, 2)]  // 柱横穿平行线：断成柱两侧的两段
        [InlineData(50, 0)]    // 柱只压住上边线：不打断
        public void Build_BreakParalleLineGeometry_SplitsAtClosedGeometry(double pillarBottom, int pieces)
        {
            EngineKit.Reset();
            // Beam of two lines at y = ±100 over x 0..3000, filed as G-BEAM.
            XZGeometryEnity parallel = new XZGeometryEnity { handle = "P1", Type = XZ_ECadItem.ParalleLine, GeometryType = XZ_GeometryType.Spline, Geometry_ID = "G-BEAM", SubObjectList = { L("P1a", 0, 100, 3000, 100), L("P1b", 0, -100, 3000, -100) }, Points = { new XZPoint(0, 100), new XZPoint(3000, 100), new XZPoint(3000, -100), new XZPoint(0, -100) } };
            // Pillar x 1200..1800, y pillarBottom..300. At -300 it crosses both lines; at 50 it
            // covers only the top line y = 100.
            XZGeometryEnity pillar = new XZGeometryEnity { handle = "Z1", IsClosed = true, IsSolidGeometry = true, SubObjectList = { L("Z1a", 1200, pillarBottom, 1800, pillarBottom), L("Z1b", 1800, pillarBottom, 1800, 300), L("Z1c", 1800, 300, 1200, 300), L("Z1d", 1200, 300, 1200, pillarBottom) }, Points = { new XZPoint(1200, pillarBottom), new XZPoint(1800, pillarBottom), new XZPoint(1800, 300), new XZPoint(1200, 300) }, MinPoint = new XZPoint(1200, pillarBottom), MaxPoint = new XZPoint(1800, 300) };
            // The only relation runs from the beam to the pillar, with NearDistance 0.
            Fabric.geometry_RelationDic.Add(parallel, new List<XZ_RelationEntity> { new XZ_RelationEntity { PEntity = parallel, REntity = pillar, NearDistance = 0 } });
            Fabric.geometry_RelationDic.Add(pillar, new List<XZ_RelationEntity>());
            Fabric.geometryLayerAllObjectList.AddRange(new[] { parallel, pillar });
            Dictionary<string, List<XZObject>> idDic = new Dictionary<string, List<XZObject>>();

            Build.BreakParalleLineGeometry(idDic);

            // With no pieces, idDic never gets the G-BEAM key.
            List<XZObject> newPieces = idDic.ContainsKey("G-BEAM") ? idDic["G-BEAM"] : new List<XZObject>();
            Assert.Equal(pieces, newPieces.Count);
            // A split beam is dropped from the relation dictionary. An unsplit one stays.
            Assert.Equal(pieces == 0, Fabric.geometry_RelationDic.ContainsKey(parallel));
            if (pieces > 0)
            {
                // 左段 0..1200，右段 1800..3000，两段都与柱建立了关系
                Assert.Equal(new[] { 0d, 1200 }, new[] { newPieces[0].MinPoint.x, newPieces[0].MaxPoint.x });
                Assert.Equal(new[] { 1800d, 3000 }, new[] { newPieces[1].MinPoint.x, newPieces[1].MaxPoint.x });
                Assert.All(newPieces, a => Assert.Contains(Fabric.geometry_RelationDic[a], r => r.REntity == pillar));
            }
        }

        [Theory]
        [InlineData(new[] { 2, 1 }, 2)]     // 前两条共线线段并成一条，第三条照旧
        [InlineData(new[] { 1, 1, 1 }, 3)]  // 没有可并的：原样保留
        public void Build_MergeLines(int[] numbers, int count)
        {
            // a and b are collinear on y = 0 and meet at x = 1000. c turns upward at x = 2500.
            XZLine a = L("M1", 0, 0, 1000, 0), b = L("M2", 1000, 0, 2500, 0), c = L("M3", 2500, 0, 2500, 800);
            Dictionary<int, List<XZObject>> matched = new Dictionary<int, List<XZObject>> { { 0, new List<XZObject> { a, b, c } } };
            // With {2, 1} the first two lines merge. With {1, 1, 1} none do.
            Dictionary<int, List<int>> pathNumbers = new Dictionary<int, List<int>> { { 0, new List<int>(numbers) } };
            List<string> closeHandles = new List<string>();
            Dictionary<XZObject, List<XZObject>> mergeToSub = new Dictionary<XZObject, List<XZObject>>();

            // matched[0] is rewritten in place. The merged line keeps the position of its first
            // source line.
            Build.MergeLines(ref matched, ref pathNumbers, ref closeHandles, ref mergeToSub);

            Assert.Equal(count, matched[0].Count);
            Assert.Same(c, matched[0][count - 1]);
            if (count == 2)
            {
                XZLine merged = (XZLine)matched[0][0];
                Assert.Equal(new[] { 0d, 2500 }, new[] { merged.StartPoint.x, merged.EndPoint.x });
                // mergeToSub maps the merged line to its source lines in order.
                Assert.Equal(new XZObject[] { a, b }, mergeToSub[merged]);
            }
        }
    }
}
