/*
 * Holds two groups of plain data classes for wall and column data. The first is rooted at
 * XZWallPillarBookAppData: pdata holds plane tables, paths and WallPillarPlaneWall entries, ddata
 * holds an elevation with a list of path lists, and uniondata holds WallPillarUnionChart entries
 * that bundle plane, detail and calculation parts under one id and group. The second is rooted at
 * XZWallPillarAppData, which repeats the elevation fields and lists WallPillarUnitItem entries,
 * each split into PlaneInfo and DetailInfo. Group strings recur at several levels, and nothing
 * here checks that they agree.
 */
using System.Collections.Generic;

namespace GalriVia.App.AppData.Structure
{
    #region 墙柱数大样表
    public class XZWallPillarBookAppData
    {
        public XZWallPillarPlaneData pdata { get; set; }
        public WallPillarDaYangChart ddata { get; set; }
        /// <summary>
        /// 注意该列表中的ID
        /// </summary>
        public List<WallPillarUnionChart> uniondata { get; set; }
    }
    /// <summary>
    /// Paths here and below are typed as string lists, so any conversion of points to numbers
    /// happens outside these classes.
    /// </summary>
    public class XZWallPillarPlaneData
    {
        public List<PlaneChartTable> table { get; set; }
        public List<string> tpath { get; set; }
        /// <summary>
        /// 墙平面布置图 
        /// </summary>
        public List<WallPillarPlaneWall> wall { get; set; }
    }
    /// <summary>
    /// 受涉墙柱对布置图
    /// </summary>
    public class PlaneChartTable
    {
        /// <summary>
        /// Each row has one int thickness and five free-text strings, and no format is enforced on
        /// them.
        /// </summary>
        public string group { get; set; }
        public int thick { get; set; }
        public string edata { get; set; }
        public string hdata { get; set; }
        public string vdata { get; set; }
        public string ldata { get; set; }
        public string rdata { get; set; }
    }

    /// <summary>
    /// 墙柱平面布置图
    /// </summary>
    public class WallPillarPlaneWall
    {
        /// <summary>
        /// 墙或者柱的id，用于点击自动跳转到相应位置
        /// 前端根据这个ID进行判断是柱子全局布置图还是墙柱对组局布置图
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 组名 对应到大样表的相应位置
        /// </summary>
        public string group { get; set; }
        /// <summary>
        /// 坐标点
        /// </summary>
        public List<string> path { get; set; }
    }
    /// <summary>
    /// DaYangChart
    /// </summary>
    public class WallPillarDaYangChart
    {
        /// <summary>
        /// This int elevation and list of string lists form the same pair of shapes that
        /// XZWallPillarAppData repeats.
        /// </summary>
        public int elevation { get; set; }
        /// <summary>
        /// elevationPath
        /// </summary>
        public List<List<string>> elevationPath { get; set; }
    }
    /// <summary>
    /// 墙柱对联合图
    /// </summary>
    public class WallPillarUnionChart
    {
        /// <summary>
        /// 联合图唯一ID，逗号间隔，`paramA,paramB` 前端用这个ID发起查询请求
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// The class sets no defaults, so any of plane, detail and calculation may be null.
        /// </summary>
        public string group { get; set; }
        /// <summary>
        /// plane
        /// </summary>
        public WallPillarUnionPlaneChart plane { get; set; }
        /// <summary>
        /// detail
        /// </summary>
        public WallPillarUnionDaYangChart detail { get; set; }
        /// <summary>
        /// calculation
        /// </summary>
        public WallPillarUnionBookChart calculation { get; set; }
    }
    public class WallPillarUnionPlaneChart
    {
        /// <summary>
        /// 是否绘制成抗震柱 按钮的类型 推给前端上下标
        /// </summary>
        public string iskz { get; set; }
        /// <summary>
        /// 暗柱形状 矩形or 扇形未正在使用
        /// </summary>
        public string isrect { get; set; }
        /// <summary>
        /// 涉及到周围的墙体信息情况
        /// </summary>
        public List<PillarNearbyWallInfo> wall { get; set; }
        /// <summary>
        /// 暗柱中心点到图底线的绘制路径
        /// </summary>
        public List<string> path { get; set; }
        /// <summary>
        /// 中心点坐标
        /// </summary>
        public string center { get; set; }
    }
    /// <summary>
    /// Links to a wall only through the wid string; no reference to a wall object is held.
    /// </summary>
    public class PillarNearbyWallInfo
    {
        /// <summary>
        /// 墙体ID
        /// </summary>
        public string wid { get; set; }
        /// <summary>
        /// 钢筋信息 G10@200
        /// </summary>
        public string gdata { get; set; }
        /// <summary>
        /// 转角信息
        /// </summary>
        public int zdata { get; set; }
        /// <summary>
        /// path
        /// </summary>
        public List<string> path { get; set; }
    }
    /// <summary>
    /// Gathers in one class the fields that the layout group below spreads out: style and
    /// reinforcement on WallPillarUnitItem, and path, center, sample, lrmark, smark, fullarea,
    /// mainarea and length on DetailInfo.
    /// </summary>
    public class WallPillarUnionDaYangChart
    {
        /// <summary>
        /// 暗柱类型
        /// </summary>
        public int style { get; set; }
        public int reinforcement { get; set; }
        public int sample { get; set; }
        public List<string> path { get; set; }
        public string center { get; set; }
        public string lrmark { get; set; }
        public string smark { get; set; }
        public int fullarea { get; set; }
        public int mainarea { get; set; }
        public int length { get; set; }
    }
    public class WallPillarUnionBookChart
    {
        /// <summary>
        /// ParamC,ParamD,ParamE
        /// </summary>
        public List<string> path { get; set; }
        public KuangJiaZhuInfo kzdata { get; set; }
        public NormalZhuInfo gzdata { get; set; }
    }
    /// <summary>
    /// side and corner1 are lists of doubles, while inside and corner2 are single strings.
    /// </summary>
    public class KuangJiaZhuInfo
    {
        public string inside { get; set; }
        public List<double> side { get; set; }
        public List<double> corner1 { get; set; }
        public string corner2 { get; set; }
    }
    public class NormalZhuInfo
    {
        public string gdata { get; set; }
        public int zdata { get; set; }
    }
    #endregion
    #region 墙柱布置数据

    /// <summary>
    /// Repeats elevation and elevationPath from WallPillarDaYangChart, then adds the per-item data
    /// list.
    /// </summary>
    public class XZWallPillarAppData
    {
        public int elevation { get; set; }
        public List<List<string>> elevationPath { get; set; }
        public List<WallPillarUnitItem> data { get; set; }
    }

    /// <summary>
    /// style and reinforcement are stored at this level, while group appears separately in both
    /// PlaneInfo and DetailInfo, so the two copies can differ.
    /// </summary>
    public class WallPillarUnitItem
    {
        public string id { get; set; }

        /// <summary>
        /// 暗柱类型
        /// </summary>
        public int style { get; set; }

        /// <summary>
        /// 配筋样式
        /// </summary>
        public int reinforcement { get; set; }

        public PlaneInfo plane { get; set; }
        public DetailInfo detail { get; set; }
    }

    public class DetailInfo
    {
        public string group { get; set; }

        public List<string> path { get; set; }
        public string center { get; set; }
        public int sample { get; set; }
        public string lrmark { get; set; }
        public string smark { get; set; }
        public int fullarea { get; set; }
        public int mainarea { get; set; }
        public int length { get; set; }
    }

    /// <summary>
    /// Carries the same group, path and center fields that begin DetailInfo.
    /// </summary>
    public class PlaneInfo
    {
        public string group { get; set; }

        public List<string> path { get; set; }
        public string center { get; set; }
    }
    #endregion
}
