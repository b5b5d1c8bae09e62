using System.Collections.Generic;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.EngineModel.RuleEntity;
using GalriVia.Service;
using Xunit;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Tests
{
    [Collection("Fabric")]
    public class EngineBuildTests
    {
        [Fact]
        public void Build_TransferSingleTextToRec_MakesTextRectangleGeometry()
        {
            EngineKit.Reset();
            // 竖排文字（旋转 90 度），基线 (100,0)-(100,1000)，字高 250
            XZText text = new XZText { handle = "T1", TextString = "KL1", Height = 250, Rotation = System.Math.PI / 2, Position = new XZPoint(100, 0), MinPoint = new XZPoint(100, 0), MaxPoint = new XZPoint(100, 1000), Layer = "标注" };
            Dictionary<string, List<XZObject>> idDic = new Dictionary<string, List<XZObject>>();
            List<XZObject> searched = new List<XZObject>();

            Build.TransferSingleTextToRec(new GeometryNew { GeometryType = XZ_GeometryType.Text, IsClosed = true }, idDic, new GraphicItems { Geometry_ID = "G-TEXT" }, text, null, ref searched);

            XZGeometryEnity rec = (XZGeometryEnity)Assert.Single(idDic["G-TEXT"]);
            Assert.Same(text, rec.SubObjectList[0]);
            Assert.Contains(rec, Fabric.geometryLayerAllObjectList);
            // 左下、左上、右上、右下：字高方向为 -x
            double[] expected = { 100, 0, -150, 0, -150, 1000, 100, 1000 };
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(expected[2 * i], rec.Points[i].x, 6);
                Assert.Equal(expected[2 * i + 1], rec.Points[i].y, 6);
            }
            Assert.Equal(new[] { "标注" }, rec.LayerList);
        }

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
    }
}
