using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.AppEntity.Structure;
using GalriVia.Common.PublicEntity;
using GalriVia.Service;
using GalriVia.Service.Example;
using Xunit;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Tests
{
    /// <summary>引擎读写静态的 Fabric：用到它的测试放在同一集合里依次运行</summary>
    [CollectionDefinition("Fabric", DisableParallelization = true)]
    public class FabricCollection
    {
    }

    /// <summary>手工梁平法图：三根 500 柱（x = 0, 6000, 12000），两跨 300 宽的横梁，一道集中标注</summary>
    internal static class EngineKit
    {
        /// <summary>
        /// Clears every static collection the engine reads, including the Copy ones used by the
        /// book step. It also turns the book flag off and mutes the progress callback.
        /// </summary>
        public static void Reset()
        {
            Fabric.semantic_RelationDic.Clear();
            Fabric.semantic_RelationDicCopy.Clear();
            Fabric.geometryLayerAllObjectList.Clear();
            Fabric.geometryLayerAllObjectListCopy.Clear();
            Fabric.beamGeomHandleToSubGeomList.Clear();
            Fabric.beamGeomHandleToSubGeomListCopy.Clear();
            Fabric.geometry_RelationDic.Clear();
            Fabric.IsComputeBookChartStep = false;
            Fabric.SetProgessBar = (tip, value, flag) => { };
        }

        /// <summary>
        /// A 500 by 500 pillar centred at (cx, 0).
        /// </summary>
        public static Outline Pillar(string h, double cx) => new Outline { handle = h, points = new List<double[]> { new[] { cx - 250, -250 }, new[] { cx + 250, -250 }, new[] { cx + 250, 250 }, new[] { cx - 250, 250 } } };

        /// <summary>
        /// A 300-wide beam: lines at y = ±150 over x0..x1.
        /// </summary>
        public static Mark Beam(string h, double x0, double x1) => new Mark { handle = h, lines = new List<double[]> { new[] { x0, 150, x1, 150 }, new[] { x0, -150, x1, -150 } } };

        public static Mark Text(string h, string text, double x, double y) => new Mark { handle = h, texts = new List<TextItem> { new TextItem { handle = h + "t", text = text, x = x, y = y } } };

        /// <summary>两跨梁图；withMark 为假时没有集中标注</summary>
        public static Drawing TwoSpans(string p, bool withMark = true)
        {
            // Beams stop 250 short of the pillar centres, at the pillar faces: B1 250..5750, B2
            // 6250..11750.
            Drawing d = new Drawing();
            d.pillars.AddRange(new[] { Pillar(p + "Z1", 0), Pillar(p + "Z2", 6000), Pillar(p + "Z3", 12000) });
            d.beams.AddRange(new[] { Beam(p + "B1", 250, 5750), Beam(p + "B2", 6250, 11750) });
            if (withMark)
            {
                // Mark text lines at y 1700 and 1350. The leader runs up from B1's top edge y =
                // 150 at x = 4500.
                Mark mark = Text(p + "C1", "KL1(2) 300x600", 4600, 1700);
                mark.texts.Add(new TextItem { handle = p + "C1b", text = "2C20;3C22", x = 4600, y = 1350 });
                mark.lines.Add(new[] { 4500d, 150, 4500, 1300 });
                d.concentratedMarks.Add(mark);
            }
            // M1 (x 400, y 250) sits above B1's left end. M2 (x 2800, y -500) sits below B1's
            // middle. Both are inside B1, none on B2.
            d.commonMarks.Add(Text(p + "M1", "4C20", 400, 250));
            d.commonMarks.Add(Text(p + "M2", "3C22", 2800, -500));
            return d;
        }

        /// <summary>n 跨梁图：柱在 x = 0, 6000, …, 6000n，没有标注</summary>
        public static Drawing Spans(string p, int n)
        {
            // n + 1 pillars and n beams; beam i spans 6000i + 250 .. 6000i + 5750.
            Drawing d = new Drawing();
            for (int i = 0; i <= n; i++)
                d.pillars.Add(Pillar(p + "Z" + i, 6000 * i));
            for (int i = 0; i < n; i++)
                d.beams.Add(Beam(p + "B" + i, 6000 * i + 250, 6000 * i + 5750));
            return d;
        }

        /// <summary>集中标注：文字在梁上方，一条引出线从 x 处的梁边竖直向上</summary>
        public static Mark Concentrated(string h, string text, double x)
        {
            // The text is 100 right of the leader. The leader runs from the beam top y = 150 up to
            // 1300.
            Mark mark = Text(h, text, x + 100, 1700);
            mark.lines.Add(new[] { x, 150, x, 1300 });
            return mark;
        }

        public static StructureRelation RunChart(Drawing chart)
        {
            // Fills the main collections, not the Copy ones, so this runs the chart step.
            Reset();
            DrawingLoader.Fill(chart, Fabric.semantic_RelationDic, Fabric.geometryLayerAllObjectList, Fabric.beamGeomHandleToSubGeomList);
            StructureRelation relation = new StructureRelation();
            relation.Start(0, 100);
            return relation;
        }
    }

    [Collection("Fabric")]
    public class EngineStructureTests
    {
        [Fact]
        public void StructureRelation_Start_BuildsRowsCrossesMarksAndPostData()
        {
            StructureRelation relation = EngineKit.RunChart(EngineKit.TwoSpans("a"));

            // 行梁一条（两端支承在柱上），被中间的柱 Z2 分成两跨
            XZ_BeamRow row = Assert.Single(relation.allRowBeamList);
            Assert.True(row.IsMainRowBeam);
            Assert.Equal(new[] { "aB1", "aB2" }, row.CrossList.Select(a => a.BeamList.Single().handle));
            // 5750 is B1's right end, at Z2's face.
            Assert.Equal(5750, row.CrossList[0].TopMaxPoint.x);
            XZ_BeamCross first = row.CrossList[0];
            Assert.Equal(new[] { "KL1(2) 300x600", "2C20;3C22" }, first.top_group_texts.Select(a => a.TextString));
            Assert.Equal("4C20", first.top_left_texts.Single().TextString);
            Assert.Equal("3C22", first.bottom_center_texts.Single().TextString);
            // Both ends are supported by pillars.
            Assert.Equal("ZZ", first.LCT + first.RCT);

            XZ_ContinuousBeam continuous = Assert.Single(relation.allContinuousBeamList);
            Assert.Equal(2, continuous.CrossList.Count);
            SubmitEntity post = Newtonsoft.Json.JsonConvert.DeserializeObject<SubmitEntity>(relation.postData);
            KuaEntity kua = post.transverseData.Single().data.First();
            // The group texts are joined with "#e#".
            Assert.Equal("KL1(2) 300x600#e#2C20;3C22", kua.t[0].g[0]);
            // p is the top line's endpoints, "x,y|x,y".
            Assert.Equal("250,150|5750,150", kua.t[0].p);
        }

        [Fact]
        public void StructureRelation_BeamWithoutConcentratedMark_KeepsOnlyMarkedCrosses()
        {
            StructureRelation relation = EngineKit.RunChart(EngineKit.TwoSpans("b", withMark: false));

            // 没有集中标注：有原位标注的跨仍成一根连续梁，空跨 bB2 不要
            Assert.Equal(2, relation.allCrossList.Count);
            XZ_ContinuousBeam continuous = Assert.Single(relation.allContinuousBeamList);
            Assert.Equal("bB1", continuous.CrossList.Single().BeamList.Single().handle);
            Assert.Equal(0, continuous.ConcentratedNumber);
            KuaEntity kua = Newtonsoft.Json.JsonConvert.DeserializeObject<SubmitEntity>(relation.postData).transverseData.Single().data.Single();
            // With no concentrated mark, the group text is empty.
            Assert.Equal("", kua.t[0].g[0]);
        }

        [Fact]
        public void StructureRelation_TwoSingleSpanMarksInsideRow_Terminates()
        {
            // 四跨一行：中间两跨各有一道单跨集中标注，两端跨只有原位标注
            Drawing d = EngineKit.Spans("d", 4);
            // 6500 lies in span 2 (6250..11750), 12500 in span 3. M1 is on span 1 and M2 (18400)
            // on span 4. Start must return for this test to finish.
            d.concentratedMarks.Add(EngineKit.Concentrated("dC1", "KL1(1) 300x600", 6500));
            d.concentratedMarks.Add(EngineKit.Concentrated("dC2", "KL2(1) 300x600", 12500));
            d.commonMarks.Add(EngineKit.Text("dM1", "4C20", 400, 250));
            d.commonMarks.Add(EngineKit.Text("dM2", "4C22", 18400, 250));
            StructureRelation relation = EngineKit.RunChart(d);

            List<XZ_BeamCross> crosses = Assert.Single(relation.allRowBeamList).CrossList;
            Assert.Equal(new[] { "", "KL1(1) 300x600", "KL2(1) 300x600", "" }, crosses.Select(c => string.Join("|", c.top_group_texts.Select(t => t.TextString))));
            Assert.Equal("4C20", crosses[0].top_left_texts.Single().TextString);
            Assert.Equal("4C22", crosses[3].top_left_texts.Single().TextString);
        }

        [Fact]
        public void StructureRelation_ConcentratedMarkWithTwoLeaderLinesFarFromBeams_IsLeftUnassigned()
        {
            // 折线引出线的末端离梁边 450，300 以内没有梁
            Drawing d = EngineKit.TwoSpans("e", withMark: false);
            Mark mark = EngineKit.Text("eC1", "KL1(2) 300x600", 4600, 1700);
            mark.lines.Add(new[] { 4500d, 600, 4500, 1300 });
            // The second leader segment is horizontal at y = 1300. The first starts at y = 600,
            // 450 above the beam top at 150.
            mark.lines.Add(new[] { 4500d, 1300, 4600, 1300 });
            d.concentratedMarks.Add(mark);
            StructureRelation relation = EngineKit.RunChart(d);

            // 标注找不到梁：不归任何跨，有原位标注的 eB1 仍成连续梁
            Assert.Equal(2, relation.allCrossList.Count);
            Assert.Empty(relation.allCrossList.SelectMany(c => c.top_group_texts));
            Assert.Equal("eB1", Assert.Single(relation.allContinuousBeamList).CrossList.Single().BeamList.Single().handle);
        }

        [Fact]
        public void StructureRelation_ConcentratedMarkWithoutText_IsSkipped()
        {
            // 集中标注只剩一个没有文字的子图元
            EngineKit.Reset();
            DrawingLoader.Fill(EngineKit.TwoSpans("f"), Fabric.semantic_RelationDic, Fabric.geometryLayerAllObjectList, Fabric.beamGeomHandleToSubGeomList);
            // Fill yields exactly one ConcentratedMarkBeam semantic. Its sub-objects are replaced
            // before Start runs.
            XZSemantic mark = Fabric.semantic_RelationDic.Keys.OfType<XZSemantic>().Single(a => a.OwnerObject == XZ_EAllObect.ConcentratedMarkBeam);
            mark.SubObjectList.Clear();
            mark.SubObjectList.Add(new XZGeometryEnity { handle = "fEmpty" });
            StructureRelation relation = new StructureRelation();
            relation.Start(0, 100);

            Assert.Equal(2, relation.allCrossList.Count);
            Assert.Empty(relation.allCrossList.SelectMany(c => c.top_group_texts));
            Assert.Equal("fB1", Assert.Single(relation.allContinuousBeamList).CrossList.Single().BeamList.Single().handle);
        }

        [Fact]
        public void StructureRelation_CommonMarkReachingIntoParallelBeam_GoesToLeftList()
        {
            // 高文字的框跨过 B1 的下边线和上方平行梁 X1 的线：到两梁的距离都为负
            Drawing d = EngineKit.TwoSpans("g");
            d.commonMarks.Clear();
            // X1 is a parallel beam with lines at y 700 and 1000 above B1.
            d.beams.Add(new Mark { handle = "gX1", lines = new List<double[]> { new[] { 250d, 1000, 5750, 1000 }, new[] { 250d, 700, 5750, 700 } } });
            // A height-1000 text at y = -200 spans about -200..800. It crosses B1's edges at ±150
            // and X1's lower line at 700.
            d.commonMarks.Add(new Mark { handle = "gM1", texts = new List<TextItem> { new TextItem { handle = "gM1t", text = "C2", x = 400, y = -200, height = 1000 } } });
            StructureRelation relation = EngineKit.RunChart(d);

            XZ_BeamCross first = relation.allCrossList.Single(c => c.BeamList.Any(b => b.handle == "gB1"));
            Assert.Equal(new[] { "C2" }, first.top_left_texts.Select(a => a.TextString));
            Assert.Empty(first.top_right_texts);
        }

        [Fact]
        public void StructurePuteBookRelation_Start_PairsChartAndBookBeams()
        {
            EngineKit.Reset();
            // The flag is set before filling. The chart goes into the Copy collections and the
            // book into the main ones, with the last argument true.
            Fabric.IsComputeBookChartStep = true;
            DrawingLoader.Fill(EngineKit.TwoSpans("c"), Fabric.semantic_RelationDicCopy, Fabric.geometryLayerAllObjectListCopy, Fabric.beamGeomHandleToSubGeomListCopy);
            Drawing book = new Drawing();
            // kZ1..kZ3 match the chart. kZ4, kZ5 and kB9 lie far off at x 30000..36000 with no
            // chart counterpart.
            book.pillars.AddRange(new[] { EngineKit.Pillar("kZ1", 0), EngineKit.Pillar("kZ2", 6000), EngineKit.Pillar("kZ3", 12000), EngineKit.Pillar("kZ4", 30000), EngineKit.Pillar("kZ5", 36000) });
            book.beams.AddRange(new[] { EngineKit.Beam("kB1", 250, 5750), EngineKit.Beam("kB2", 6250, 11750), EngineKit.Beam("kB9", 30250, 35750) });
            book.commonMarks.Add(EngineKit.Text("kM1", "12-0-10", 2400, 250));
            book.commonMarks.Add(EngineKit.Text("kM2", "8", 2900, -500));
            book.commonMarks.Add(EngineKit.Text("kM9", "99-0-99", 32400, 250));   // 计算书里没有平法图对应的梁
            DrawingLoader.Fill(book, Fabric.semantic_RelationDic, Fabric.geometryLayerAllObjectList, Fabric.beamGeomHandleToSubGeomList, true);
            StructureRelation chart = new StructureRelation();
            chart.Start(0, 100);

            StructurePuteBookRelation relation = new StructurePuteBookRelation();
            // The chart's continuous beams are handed to the book step for pairing.
            relation.continuousBeams.AddRange(chart.allContinuousBeamList);
            relation.Start(0, 100);

            Root root = Newtonsoft.Json.JsonConvert.DeserializeObject<Root>(relation.postData);
            UnitItem unit = Assert.Single(root.unit);
            Assert.Equal("KL1(2) 300x600#e#2C20;3C22", unit.group);
            // One entry per span. Span 1 gets kM1 as vtm and kM2 as bottom; span 2 gets no values.
            Assert.Equal(2, unit.data.Count);
            Assert.Equal("12-0-10", unit.data[0].value.vtm.Single());
            Assert.Equal("8", unit.data[0].value.bottom.Single());
            Assert.Equal("4C20", unit.data[0].peijin.tl);
            Assert.Empty(unit.data[1].value.vtm);
            Assert.DoesNotContain("99-0-99", relation.postData);
        }

        [Fact]
        public void StructurePuteBookRelation_Start_SupportIsNearestPillarNotWallBehindIt()
        {
            // 计算书：梁右端的窄柱 Z2 后面紧挨一道墙
            EngineKit.Reset();
            Drawing book = new Drawing();
            book.pillars.Add(EngineKit.Pillar("hZ1", 0));
            // hZ2 is only 100 wide (5750..5850) and touches the beam end at 5750. The wall starts
            // 50 further on, at 5900.
            book.pillars.Add(new Outline { handle = "hZ2", points = new List<double[]> { new[] { 5750d, -250 }, new[] { 5850d, -250 }, new[] { 5850d, 250 }, new[] { 5750d, 250 } } });
            book.walls.Add(new Outline { handle = "hW", points = new List<double[]> { new[] { 5900d, -1000 }, new[] { 6100d, -1000 }, new[] { 6100d, 1000 }, new[] { 5900d, 1000 } } });
            book.beams.Add(EngineKit.Beam("hB1", 250, 5750));
            DrawingLoader.Fill(book, Fabric.semantic_RelationDic, Fabric.geometryLayerAllObjectList, Fabric.beamGeomHandleToSubGeomList, true);
            StructurePuteBookRelation relation = new StructurePuteBookRelation();
            relation.Start(0, 100);

            XZAppBeam beam = relation.beamList.Single();
            Assert.Equal("hZ1", beam.StartZhuHandle);
            Assert.Equal("hZ2", beam.EndZhuHandle);
            // Both ends must be pillars, not the wall.
            Assert.Equal("ZZ", beam.LCT + beam.RCT);
        }
    }
}
