using System.Collections.Generic;
using System.Linq;
using GalriVia.App.AppData.Structure;
using GalriVia.App.Service;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.CM.Data.BaseEntity.Escape;
using GalriVia.CM.Data.BaseEntity.Structure;
using GalriVia.CM.Data.EngineOutPut;
using GalriVia.Common.PublicEntity;
using GalriVia.MD.Control.ComSemantic.Structure;
using GalriVia.MD.Control.OutData.Structure;
using Newtonsoft.Json;
using Xunit;

namespace GalriVia.Tests
{
    /// <summary>The structure check classes, each through its Start, on engine output made by hand.</summary>
    public class StructureCheckTests
    {
        /// <summary>
        /// Every text gets the same two-point base line (0,0)-(100,0), so code that reads text
        /// positions has points. The handle is null unless given.
        /// </summary>
        static XZELText T(string s, string handle = null) => new XZELText { TextString = s, handle = handle, Points = { new XZPoint(0, 0), new XZPoint(100, 0) } };

        /// <summary>A continuous beam of one span (0,0)-(6000,300), top marks at its left and centre.</summary>
        static XZComBeamContinuous Beam(string startZhu)
        {
            // StartZhuHandle decides whether the beam counts as a main continuous beam. A null
            // handle leaves it out.
            var beam = new XZSEBeam { handle = "B1", StartZhuHandle = startZhu, Points = { new XZPoint(0, 0), new XZPoint(6000, 0), new XZPoint(6000, 300), new XZPoint(0, 300) } };
            beam.TopLineList.Add(new XZELLine(new XZPoint(0, 300), new XZPoint(6000, 300)));
            beam.BottomLineList.Add(new XZELLine(new XZPoint(0, 0), new XZPoint(6000, 0)));
            // TopMaxPoint.y of 900.7 checks the written coordinate: the output expects "6000,900",
            // so the fraction is dropped rather than rounded up to 901.
            var cross = new XZComBeamCross { handle = "C1", LCT = "KL1", RCT = "300x600", TopMinPoint = new XZPoint(0, 300), TopMaxPoint = new XZPoint(6000, 900.7) };
            cross.BeamList.Add(beam);
            cross.top_left_texts.Add(T("2%%13225"));
            cross.top_center_texts.Add(T("4%%13222\\P2/2"));
            cross.top_group_texts.Add(T("KL1(2)"));
            var cb = new XZComBeamContinuous { handle = "CB1" };
            cb.BeamList.Add(beam);
            cb.CrossList.Add(cross);
            return cb;
        }

        [Theory]
        [InlineData("Z1", 1)]   // a beam on a pillar is a main continuous beam
        [InlineData(null, 0)]   // an independent beam is left out
        public void StructureBeamCheck_BuildsOneUnitPerMainContinuousBeam(string startZhu, int units)
        {
            var data = new XZBeamModelData();
            data.AllContinuousBeamList.Add(Beam(startZhu));
            var check = new StructureBeamCheck(data);
            check.Start(0, 10);
            // The checks are read back only through the postData JSON, so these tests depend on
            // the serialised field names.
            var app = JsonConvert.DeserializeObject<XZBeamAppData>(check.postData);
            Assert.Equal(units, app.unit.Count);
            if (units == 0) return;
            var item = app.unit[0].data.Single();
            Assert.Equal("KL1(2)", app.unit[0].group);
            // "2%%13225" is expected as "2#3#25". In "4%%13222\P2/2" the \P sequence becomes
            // "#e#", giving "4#3#22#e#2/2".
            Assert.Equal(("KL1", "300x600", "2#3#25", "4#3#22#e#2/2"), (item.lc, item.rc, item.tl, item.tm));
            Assert.Equal("0,300|6000,900", item.p[0]);
        }

        [Fact]
        public void StructureBeamBookCheck_PairsDrawingMarksWithBookValues()
        {
            var data = new XZBeamBookModelData();
            var book = Beam("Z1");
            // The book copy loses its left top text and has its centre text replaced by a plain
            // value. Marks come from the drawing beam and values from the book beam, so vtl is
            // empty and vtm holds "1200".
            book.CrossList[0].top_left_texts.Clear();
            book.CrossList[0].top_center_texts[0].TextString = "1200";
            data.BeamChartToBookChartContinuousBeamDic.Add(Beam("Z1"), book);
            var check = new StructureBeamBookCheck(data);
            check.Start(0, 10);
            var unit = JsonConvert.DeserializeObject<XZBeamBookAppData>(check.postData).unit.Single();
            var item = unit.data.Single();
            Assert.Equal("KL1(2)", unit.group);
            Assert.Equal("2#3#25", item.peijin.tl);
            Assert.Equal(new[] { "1200" }, item.value.vtm);
            Assert.Empty(item.value.vtl);
        }

        [Fact]
        public void StructureBeamBookCheck_GroupNameOfTwoCrossesIsReadOnce()
        {
            var data = new XZBeamBookModelData();
            var drawing = Beam("Z1");
            // The second cross carries the same group text "KL1(2)". The unit must hold two items
            // but report the group once, not concatenated.
            drawing.CrossList.Add(Beam("Z1").CrossList[0]);
            data.BeamChartToBookChartContinuousBeamDic.Add(drawing, Beam("Z1"));
            var check = new StructureBeamBookCheck(data);
            check.Start(0, 10);
            var unit = JsonConvert.DeserializeObject<XZBeamBookAppData>(check.postData).unit.Single();
            Assert.Equal(2, unit.data.Count);
            Assert.Equal("KL1(2)", unit.group);
        }

        [Fact]
        public void StructureBeamSectionCheck_PairsDrawingWithSection()
        {
            var data = new XZBeamSectionModelData();
            var section = Beam("Z1");
            // The section keeps its left text unconverted ("3%%13225") in value.vl. peijin.tl
            // carries the drawing's converted mark.
            section.CrossList[0].top_left_texts[0].TextString = "3%%13225";
            data.BeamChartToSectionChartContinuousBeamDic.Add(Beam("Z1"), section);
            var check = new StructureBeamSectionCheck(data);
            check.Start(0, 10);
            var unit = JsonConvert.DeserializeObject<XZBeamSectionAppData>(check.postData).unit.Single();
            Assert.Equal("KL1(2)", unit.group);
            Assert.Contains("2#3#25", unit.data.Single().peijin.tl);
            Assert.Contains("3%%13225", string.Join("|", unit.data.Single().value.vl));
        }

        [Fact]
        public void StructureBeamSectionCheck_GroupNameOfTwoCrossesIsReadOnce()
        {
            var data = new XZBeamSectionModelData();
            var drawing = Beam("Z1");
            drawing.CrossList.Add(Beam("Z1").CrossList[0]);
            data.BeamChartToSectionChartContinuousBeamDic.Add(drawing, Beam("Z1"));
            var check = new StructureBeamSectionCheck(data);
            check.Start(0, 10);
            var unit = JsonConvert.DeserializeObject<XZBeamSectionAppData>(check.postData).unit.Single();
            Assert.Equal(2, unit.data.Count);
            Assert.Equal("KL1(2)", unit.group);
        }

        /// <summary>
        /// The mark "8%%13216+4%%13214" holds 8 + 4 = 12 bars. The check compares that count with
        /// DetailZongJingNumber.
        /// </summary>
        static XZComWallPillarDaYangModelUnit WallPillar(int detailZongJing) => new XZComWallPillarDaYangModelUnit
        {
            handle = "CU7", ID = "GBZ1", IsFoundBookID = true, IsSameOutlineSize = true, HighText = T("-0.050~3.550"),
            ZongJingText = T("8%%13216+4%%13214"), GuJingText = T("%%1308@100"), DetailZongJingNumber = detailZongJing,
            Points = { new XZPoint(0, 0), new XZPoint(400, 0), new XZPoint(400, 400), new XZPoint(0, 400) },
        };

        [Theory]
        [InlineData(12, 1)]   // 8 + 4 bars in the mark = 12 in the detail
        [InlineData(10, 0)]
        public void StructureWallPillarCheck_ChecksBarCountAgainstDetail(int detailZongJing, int reinforcement)
        {
            var data = new XZWallPillarDaYangModelData();
            data.WallPillarCompareUnitList.Add(WallPillar(detailZongJing));
            var check = new StructureWallPillarCheck(data);
            check.Start(0, 10);
            var item = JsonConvert.DeserializeObject<XZWallPillarAppData>(check.postData).data.Single();
            // The id takes the handle's number with a "WP" prefix ("CU7" gives "WP7"). The centre
            // of the 400 x 400 outline is "200|200".
            Assert.Equal(("WP7", 1, reinforcement, "GBZ1", "200|200"), (item.id, item.style, item.reinforcement, item.detail.group, item.plane.center));
        }

        /// <summary>
        /// Each cell is a two-point box (0,0)-(1000,500) whose texts all sit under the one semantic
        /// key "T".
        /// </summary>
        static XZTableUnit Cell(params string[] texts) => new XZTableUnit
        {
            Points = { new XZPoint(0, 0), new XZPoint(1000, 500) },
            TableSemanticToInnerTextList = { { "T", texts.Select(t => T(t)).ToList() } },
        };

        static XZTableModelData WallTable()
        {
            var data = new XZTableModelData();
            data.TableArrayGroup.Add(new List<List<XZTableUnit>>
            {
                new List<XZTableUnit> { Cell("编号"), Cell("墙厚"), Cell("水平分布筋") },
                new List<XZTableUnit> { Cell("Q1"), Cell("200mm"), Cell("%%13210@200") },
            });
            data.IndexToTablePathPointsDic.Add(0, new List<XZPoint> { new XZPoint(0, 0), new XZPoint(3000, 1000) });
            return data;
        }

        [Fact]
        public void EscapeTableAppData_WritesTablesAsRowsOfTextCells()
        {
            var check = new EscapeTableAppData(WallTable());
            check.Start(0, 10);
            var table = JsonConvert.DeserializeObject<XZTableAppData>(check.postData).tableGroup.Single();
            // The bounding is expected as the four corners of the 1000 x 500 cell box, starting at
            // (0,0) and going up first.
            Assert.Equal(new[] { "0,0", "0,500", "1000,500", "1000,0" }, table.bounding);
            // table[1].row[1] is the second row's second cell. Here "200mm" stays text, while the
            // wall-pillar book check reads it as thickness 200.
            Assert.Equal(new[] { "200mm" }, table.table[1].row[1].data);
        }

        [Fact]
        public void StructureWallPillarBookCheck_ReadsWallTableAndFramePillar()
        {
            var dayang = new XZWallPillarDaYangModelData();
            dayang.WallPillarCompareUnitList.Add(WallPillar(12));
            var book = new XZWallPillarBookModelData();
            book.WallPillarPlaneChartAllWallList.Add(new XZComWallPillarDaYangWall { handle = "SE9", ID = "KZ1", IsRec = true, Points = { new XZPoint(0, 0), new XZPoint(600, 600) } });
            // The frame-pillar text "1.5" is keyed by the wall's handle SE9 and comes out as
            // kzdata.side. With no inside value given, inside is "-1".
            book.KuangJiaPillarHandleToXTextDic.Add("SE9", T("1.5"));
            var check = new StructureWallPillarBookCheck(dayang, book, new EscapeTableAppData(WallTable()));
            check.Start(0, 10);
            var app = JsonConvert.DeserializeObject<XZWallPillarBookAppData>(check.postData);
            var row = app.pdata.table.Single();
            Assert.Equal(("Q1", 200, "%%13210@200"), (row.group, row.thick, row.hdata));
            var union = app.uniondata.Single();
            Assert.Equal(("WP9", "1", "-1"), (union.id, union.plane.iskz, union.calculation.kzdata.inside));
            Assert.Equal(new[] { 1.5 }, union.calculation.kzdata.side);
        }

        /// <summary>表头的一格有两组文字都含“编号”：该列仍读作墙编号</summary>
        [Fact]
        public void StructureWallPillarBookCheck_HeaderCellWithTwoNumberTexts()
        {
            var table = WallTable();
            // A second text group in the header cell also contains "编号". The column must still be
            // read once as the wall number.
            table.TableArrayGroup[0][0][0].TableSemanticToInnerTextList.Add("U", new List<XZELText> { T("编号") });
            var check = new StructureWallPillarBookCheck(new XZWallPillarDaYangModelData(), new XZWallPillarBookModelData(), new EscapeTableAppData(table));
            check.Start(0, 10);
            var row = JsonConvert.DeserializeObject<XZWallPillarBookAppData>(check.postData).pdata.table.Single();
            Assert.Equal(("Q1", 200), (row.group, row.thick));
        }
    }
}
