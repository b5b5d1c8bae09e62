using System.Linq;
using AxMxDrawXLib;
using ElviTia;
using GalriVia.App.BLL;
using GalriVia.App.Common;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.CM.Data.EngineInPut;
using GalriVia.Common;
using GalriVia.MX.Library;
using Xunit;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Tests
{
    /// <summary>The client's preparation of a drawing: cleaning, standardising layers, reading entities for the engine.</summary>
    [Collection("Fabric")]
    public class StructureLayerTests
    {
        /// <summary>
        /// Each test draws on its own control. The "Fabric" collection keeps these tests from
        /// running in parallel, because the constructor rewrites static fields.
        /// </summary>
        readonly AxMxDrawX ax = new AxMxDrawX();

        public StructureLayerTests()
        {
            // The code under test reaches the drawing only through these statics, so they must
            // point at this control before anything is drawn.
            MxOperation.axMxDrawX1 = Fabric.axMxDrawX1 = Fabric.axMxDrawXBeam = ax;
            Commons.CurNode = XZ_ENodes.FrameClean;
            Commons.CurSubject = XZ_ESubject.Plate;
            Commons.IsComputeBookChartStep = false;
            Commons.ChartOrderNumber = XZ_ChartOrderNumber.First;
            ax.MakeCurrentOcx();
        }

        MxDrawEntity Ent(long id) => (MxDrawEntity)ax.ObjectIdToObject(id);
        bool Gone(long id) => ax.ObjectIdToObject(id) == null;

        [Fact]
        public void PretreatmentLayer_ErasesShortLinesAndEmptyTextsAndNormalisesSizes()
        {
            // A 10-unit line is erased and a 3000-unit line kept. A text of blanks only is erased
            // as well.
            long shortLine = ax.DrawLine(0, 0, 10, 0);
            long line = ax.DrawLine(0, 0, 3000, 0);
            long empty = ax.DrawText(0, 500, "  ", 300, 0, 0, 0);
            // "300*600" is rewritten to "300x600". The pretreatment flags are set from what it
            // finds while scanning.
            long size = ax.DrawText(0, 900, "KL1(2) 300*600", 300, 0, 0, 0);
            var pre = new PretreatmentLayer();
            pre.Start();
            Assert.True(Gone(shortLine) && Gone(empty));
            Assert.False(Gone(line));
            Assert.Equal("KL1(2) 300x600", ((MxDrawText)Ent(size)).TextString);
            Assert.True(pre.hasJMMark && pre.hasJZBZMark && !pre.hasPJMark);
        }

        [Fact]
        public void PretreatmentLayer_PlainNumberIsNoSizeMark()
        {
            // A bare number must neither be rewritten nor counted as a size mark.
            long number = ax.DrawText(0, 900, "1070", 300, 0, 0, 0);
            var pre = new PretreatmentLayer();
            pre.Start();
            Assert.Equal("1070", ((MxDrawText)Ent(number)).TextString);
            Assert.False(pre.hasJMMark);
        }

        [Fact]
        public void StandardLayer_JoinsTouchingLinesAndDropsRepeats()
        {
            long a = ax.DrawLine(0, 0, 1000, 0);
            long b = ax.DrawLine(1000, 0, 2500, 0);
            // This line lies inside a and is dropped. a and b touch at x = 1000 and become one
            // line from 0 to 2500, while the line at y = 800 stays.
            long repeat = ax.DrawLine(200, 0, 800, 0);
            long other = ax.DrawLine(0, 800, 2500, 800);
            // The layer is set after the lines, so only the text lands on layer TEXT.
            ax.LayerName = "TEXT";
            ax.DrawText(0, 300, "KL1", 300, 0, 0, 0);
            new StandardLayer(new PretreatmentLayer(), XZ_ENodes.FrameClean).Start(0, 35);
            Assert.True(Gone(a) && Gone(b) && Gone(repeat));
            Assert.False(Gone(other));
            var set = new MxDrawSelectionSet();
            set.Select2(MCAD_McSelect.mcSelectionSetAll);
            // The joined line is found by y = 0 because the y = 800 line also remains.
            var joined = Enumerable.Range(0, set.Count).Select(set.Item).OfType<MxDrawLine>().Single(l => l.StartPoint.y == 0);
            Assert.Equal((0d, 2500d), (joined.StartPoint.x, joined.EndPoint.x));
        }

        [Fact]
        public void OrganizeEngineInData_ReadsLinesAndTextsIntoXZElements()
        {
            // The line is drawn right to left and expected back as 0 to 3000.
            ax.DrawLine(3000, 0, 0, 0);
            ax.LayerName = "TEXT";
            ax.DrawText(0, 500, "4%%13222", 300, 0, 0, 0);
            var input = new EGInData();
            new OrganizeEngineInData(input).Start(0, 10);
            var all = input.ElementInitialData.AllElementList;
            var line = all.OfType<XZELLine>().Single();
            Assert.Equal((0d, 3000d), (line.StartPoint.x, line.EndPoint.x));
            var text = all.OfType<XZELText>().Single();
            Assert.Equal(("4%%13222", "TEXT"), (text.TextString, text.Layer));
            Assert.Contains("continuous", input.ElementInitialData.ELFeature);
        }
    }
}
