/*
 * Data shapes for check results, report lists and drawing markers, with one computed title as
 * their only logic. ResultRoot nests ResultData, which sorts ResultItem entries into result and
 * unkonwn lists. CheckResult2018 groups ErrorOrWarn classes, each holding ClassList entries, and
 * QZRErrorOrWarn1 groups QZRClassList1 entries that carry plane and detail objects. Data is one
 * page of DataItem rows together with its paging counts.
 */
using ElviTia;
using System.Collections.Generic;

namespace GalriVia.App.Model.Structure
{
    public class QZRErrorOrWarn1
    {
        public int classId { get; set; }
        public string showTitle { get; set; }
        public List<QZRClassList1> classList { get; set; }
    }

    public class QZRClassList1
    {
        public int id { get; set; }
        public int classId { get; set; }
        public string description { get; set; }
        public List<string> path { get; set; }
        public QZPlane1 plane { get; set; }
        public QZDetail1 detail { get; set; }
    }


    //计算书显示列表

    public class Data
    {
        public int pageSize { get; set; }
        public int pageNo { get; set; }
        public int totalCount { get; set; }
        public int totalPage { get; set; }
        public List<DataItem> data { get; set; }
    }
    public class DataItem
    {
        public int checkId { get; set; }
        public string fileURL { get; set; }
        public string liangFile { get; set; }
        public string jssFile { get; set; }
        public string fileName { get; set; }
        public int kzLevel { get; set; }
        public string hntChar { get; set; }
        public int checkNum { get; set; }
        public string checkTime { get; set; }
    }
    //强条
    public class QiangTListItem
    {
        public string id { get; set; }
        public string title { get; set; }
        /// <summary>
        /// line holds MxDrawLine values, and minPoint and maxPoint hold two MxDrawPoint values;
        /// item_border uses the WPF Thickness type, so this model depends on System.Windows.
        /// </summary>
        public List<MxDrawLine> line { get; set; }
        public System.Windows.Thickness item_border { get; set; }
        public int errorId { get; set; }
        public List<string> childidList { get; set; }
        public MxDrawPoint minPoint { get; set; }
        public MxDrawPoint maxPoint { get; set; }
    }


    public class ErrorOrWarnDetail
    {
        public int num { get; set; }
        public int objectId { get; set; }
        public string message { get; set; }
    }

    public class CheckResult2018
    {
        public int errorcode { get; set; }
        public int check_id { get; set; }
        /// <summary>
        /// unkown and error share the ErrorOrWarn shape, so only the list a group sits in tells
        /// them apart.
        /// </summary>
        public List<ErrorOrWarn> unkown { get; set; }
        public List<ErrorOrWarn> error { get; set; }
    }

    public class ErrorOrWarn
    {
        public int classId { get; set; }
        public string classTitle { get; set; }
        public string classInfo { get; set; }

        /// <summary>
        /// Built on each read from classTitle and classInfo with one space between. For example,
        /// "A1" and "bar" give "A1 bar", and a null part reads as empty, so a null classInfo gives
        /// "A1 ". With no setter, a deserializer cannot fill it.
        /// </summary>
        public string showTitle
        {
            get { return $"{classTitle} {classInfo}"; }
        }

        public List<ClassList> classList { get; set; }
    }

    public class ClassList
    {
        public int errorId { get; set; }

        public int listId { get; set; }
        public string liangId { get; set; }

        public string description { get; set; }
        public List<string> position { get; set; }
    }
    
    public class ResultRoot
    {
        public int code { get; set; }
        public string info { get; set; }
        public ResultData data { get; set; }
    }

    public class ResultData
    {
        public int checkId { get; set; }
        /// <summary>
        /// result and unkonwn share ResultItem, and each item keeps separate liangPosition and
        /// jssPosition string lists.
        /// </summary>
        public List<ResultItem> result { get; set; }

        public List<ResultItem> unkonwn { get; set; }
    }

    public class ResultItem
    {
        public int errorCode { get; set; }
        public string message { get; set; }
        public string liangId { get; set; }

        public string alertMsg { get; set; }
        /// <summary>
        /// 跨数的数目，待定
        /// </summary>
        public int kuaNum { get; set; }

        public List<string> liangPosition { get; set; }

        public List<string> jssPosition { get; set; }
    }
}
