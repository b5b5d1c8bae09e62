// 主窗口的【梁挠度】按钮打开的 LiangQT 即梁平法施工图强条审查窗口 StructureCheckView（skuId 10，审查记录里的强条审查也由它查看）
global using LiangQT = GalriVia.App.Views.Structure.StructureCheckView;

using System.Windows;
using GalriVia.App.Service;
using GalriVia.CM.Data.EngineInPut;
using GalriVia.CM.Data.EngineOutPut;
using GalriVia.EngineControl;
using GalriVia.MD.Control.OutData.Structure;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.App.Views.Structure
{
    /// <summary>梁截面审查（skuId 30，与梁配筋同一权限）：设置框 LiangJieMianSetting，检查类 StructureBeamSectionCheck</summary>
    public class LiangJieMian : StructureCheckView
    {
        /// <summary>
        /// Each subclass supplies these values to StructureCheckView. SaveRoute is null in all four
        /// classes here.
        /// </summary>
        protected override string CheckTitle => "梁平法施工图截面审查";
        protected override int SkuId => 30;
        protected override XZ_ENodes CheckNode => XZ_ENodes.BeamCross;
        protected override string CheckRoute => "/api/v3.4.8/check/liangjiemian/build.php";
        protected override string SaveRoute => null;
        /// <summary>
        /// The result data name is different in each class: xzstljm, xzstbpj, xzstqz and xzstjlq.
        /// </summary>
        protected override string ResultDataName => "xzstljm";

        protected override bool OpenSetting()
        {
            // The dialog is modal and centred on this window; cancelling returns false and adds
            // nothing to settingValues.
            var setting = new LiangJieMianSetting { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            if (setting.ShowDialog() != true)
                return false;
            settingValues.Add("qsjm", setting.qsjm);
            return true;
        }

        protected override string RunCheck(EGInData engineInPutData, int meter, int step, string tip)
        {
            var outData = new XZBeamSectionModelData();
            // Recognition uses the first half of the progress span and the check uses the second
            // half. For example, meter 20 and step 40 give 20 to 40 for recognition and 40 to 60
            // for the check.
            new Recognition(engineInPutData, outData).DoRecognition(meter, step / 2, tip);
            var check = new StructureBeamSectionCheck(outData);
            check.Start(meter + step / 2, step / 2, tip);
            // The check's postData is the string returned to the base class.
            return check.postData;
        }

        protected override StructureCheckAnswer ReadAnswer(string json) => StructureCheckAnswer.ReadLPJ(json);
    }

    /// <summary>板配筋审查（skuId 20）：设置框 BanPeiJinSetting；没有板的检查类，审查不可用</summary>
    public class BanPeiJin : StructureCheckView
    {
        protected override string CheckTitle => "板配筋审查";
        protected override int SkuId => 20;
        /// <summary>
        /// Unlike the other classes, this one overrides neither CheckRoute nor ReadAnswer.
        /// </summary>
        protected override XZ_ENodes CheckNode => XZ_ENodes.Slab;
        protected override string SaveRoute => null;
        protected override string ResultDataName => "xzstbpj";

        protected override bool OpenSetting()
        {
            var setting = new BanPeiJinSetting { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            if (setting.ShowDialog() != true)
                return false;
            // The dialog's two values are stored under the keys "setting" and "hntbh".
            settingValues.Add("setting", setting.setting);
            settingValues.Add("hntbh", setting.hntbh);
            return true;
        }

        /// <summary>
        /// Returns null without running any recognition or check.
        /// </summary>
        protected override string RunCheck(EGInData engineInPutData, int meter, int step, string tip) => null;
    }

    /// <summary>
    /// 强柱弱梁（墙柱平面）审查：设置框 WallPlaneSetting，检查类 StructureWallPillarCheck；
    /// 没有文件写出它的 skuId，用墙柱检查共用的剪力墙 skuId 60
    /// </summary>
    public class WallPlane : StructureCheckView
    {
        protected override string CheckTitle => "强柱弱梁审查";
        /// <summary>
        /// Shares skuId 60 and CheckNode with Wall.
        /// </summary>
        protected override int SkuId => 60;
        protected override XZ_ENodes CheckNode => XZ_ENodes.BuildingStructure;
        protected override string CheckRoute => "/api/v3.4.8/check/qiangzhu/build.php";
        protected override string SaveRoute => null;
        protected override string ResultDataName => "xzstqz";

        protected override bool OpenSetting()
        {
            var setting = new WallPlaneSetting { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            if (setting.ShowDialog() != true)
                return false;
            settingValues.Add("dibu", setting.dibu);
            settingValues.Add("hunningtu", setting.hunningtu);
            settingValues.Add("kangzhen", setting.kangzhen);
            // Numeric settings are stored as strings through ToString, matching the other
            // settingValues entries.
            settingValues.Add("baohuceng", setting.baohuceng.ToString());
            settingValues.Add("peigulv", setting.peigulv.ToString());
            return true;
        }

        protected override string RunCheck(EGInData engineInPutData, int meter, int step, string tip)
        {
            // Uses the same half-and-half progress split as LiangJieMian.
            var outData = new XZWallPillarDaYangModelData();
            new Recognition(engineInPutData, outData).DoRecognition(meter, step / 2, tip);
            var check = new StructureWallPillarCheck(outData);
            check.Start(meter + step / 2, step / 2, tip);
            return check.postData;
        }

        /// <summary>
        /// Parses the answer with ReadQZ, the same reader that Wall uses.
        /// </summary>
        protected override StructureCheckAnswer ReadAnswer(string json) => StructureCheckAnswer.ReadQZ(json);
    }

    /// <summary>
    /// 剪力墙审查（skuId 60）：设置框 WallModel，检查类 StructureWallPillarBookCheck
    /// （墙柱平面与大样、与计算书的识别结果，加表格的转义 EscapeTableAppData）
    /// </summary>
    public class Wall : StructureCheckView
    {
        protected override string CheckTitle => "剪力墙审查";
        protected override int SkuId => 60;
        protected override XZ_ENodes CheckNode => XZ_ENodes.BuildingStructure;
        protected override string CheckRoute => "/api/v3.4.8/check/jianliqiang/build.php";
        protected override string SaveRoute => null;
        protected override string ResultDataName => "xzstjlq";

        protected override bool OpenSetting()
        {
            var setting = new WallModel { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            if (setting.ShowDialog() != true)
                return false;
            settingValues.Add("defaultGroup", setting.defaultGroup);
            return true;
        }

        protected override string RunCheck(EGInData engineInPutData, int meter, int step, string tip)
        {
            var daYang = new XZWallPillarDaYangModelData();
            var book = new XZWallPillarBookModelData();
            var table = new XZTableModelData();
            // The stages fill the progress span back to back. For example, meter 0 and step 80
            // give 0 to 20 for the detail drawings, 20 to 40 for the book, 40 to 50 for the table,
            // 50 to 60 for the escape and 60 to 80 for the check.
            new Recognition(engineInPutData, daYang).DoRecognition(meter, step / 4, tip);
            new Recognition(engineInPutData, book).DoRecognition(meter + step / 4, step / 4, tip);
            new Recognition(engineInPutData, table).DoRecognition(meter + step / 2, step / 8, tip);
            // The table result is converted by EscapeTableAppData's own Start before the check
            // receives it.
            var escapeTable = new EscapeTableAppData(table);
            escapeTable.Start(meter + step * 5 / 8, step / 8, tip);
            var check = new StructureWallPillarBookCheck(daYang, book, escapeTable);
            check.Start(meter + step * 3 / 4, step / 4, tip);
            return check.postData;
        }

        protected override StructureCheckAnswer ReadAnswer(string json) => StructureCheckAnswer.ReadQZ(json);
    }
}
