/*
 * Flattens engine table-recognition output into a JSON string for upload. The constructor takes
 * the table matrices and per-index path points from an XZTableModelData. Start must then be
 * called, because only BuildPostData fills postData, and Start also advances the shared progress
 * bar. For each top-level table, BuildPostData computes a bounding rectangle from all unit points.
 * It then walks the table and any tables nested inside its cells level by level, producing rows of
 * TEXT or TABLE items that mirror the original nesting.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using log4net;
using GalriVia.CM.Data;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.CM.Data.BaseEntity.Escape;
using GalriVia.CM.Data.BaseEntity.Structure;
using GalriVia.CM.Data.EngineOutPut;

namespace GalriVia.App.Service
{
    /// <summary>
    /// 后台服务数据
    /// </summary>
	public class EscapeTableAppData
	{
        /// <summary>
        /// Each entry is one table: a list of rows, each row a list of units. The constructor keeps
        /// the engine's list itself, not a copy, so changes made through either reference are seen
        /// by both.
        /// </summary>
        public List<List<List<XZTableUnit>>> tableArrayGroup;

        /// <summary>
        /// Filled by the constructor from the engine's dictionary. The dictionary is new, but the
        /// point lists it holds are the engine's own instances.
        /// </summary>
        public Dictionary<int, List<XZPoint>> indexToTablePathPointsDic = new Dictionary<int, List<XZPoint>>();
        
        /// <summary>
        /// 上传数据字符串
        /// </summary>
        public string postData = "";

		/// <summary>
        /// 初始化
        /// </summary>
        /// <param name="engineOutPutData"></param>
		public EscapeTableAppData(XZEngineData engineOutPutData)
		{
            // The as cast yields null for any other XZEngineData subtype, and the next line then
            // throws NullReferenceException.
            XZTableModelData tableModelData = engineOutPutData as XZTableModelData;
            tableArrayGroup = tableModelData.TableArrayGroup;
            foreach (var item in tableModelData.IndexToTablePathPointsDic)
            {
                var key = item.Key;
                var value = item.Value;
                this.indexToTablePathPointsDic.Add(key, value);
            }
		}

		/// <summary>
		/// postData stays empty until this runs. The progress bar is set to meter + step only after
		/// the JSON is built; for example, meter 40 and step 10 report 50.
		/// </summary>
		public void Start(int meter, int step, string tip = "审查中，请稍后")
		{
            this.BuildPostData();
            CommonVar.SetProgessBar(tip, meter + step);
		}

		/// <summary>
		/// 构建Order字符串
		/// </summary>
		private void BuildPostData()
		{
            XZTableAppData appData = new XZTableAppData();
            appData.tableGroup = new List<SingTable>();
            foreach (var singleTablePairs in tableArrayGroup)
            {
                SingTable table = new SingTable();
                List<List<XZTableUnit>> singleTableMatrix = singleTablePairs;

                List<XZTableUnit> units = new List<XZTableUnit>();
                foreach (var item in singleTableMatrix)
                {
                    // Rows are flattened into one unit list so the bounding box covers every cell
                    // of this table.
                    units.AddRange(item);
                }

                List<XZPoint> tableBunddingPoints = new List<XZPoint>();

                List<XZPoint> allPoints = new List<XZPoint>();
                foreach (IXZObject item in units)
                {
                    allPoints.AddRange(item.Points);
                }

                XZPoint min = new XZPoint();
                XZPoint max = new XZPoint();
                // Min and max on each axis come from two sorts, and First() throws if the table
                // has no unit points. Example: points (0,0), (10,5) and (3,8) give min (0,0) and
                // max (10,8).
                allPoints = allPoints.OrderBy(a => a.x).ToList();
                min.x = allPoints.First().x;
                max.x = allPoints.Last().x;
                allPoints = allPoints.OrderBy(a => a.y).ToList();
                min.y = allPoints.First().y;
                max.y = allPoints.Last().y;

                XZPoint min2 = new XZPoint(min.x, max.y);
                XZPoint max2 = new XZPoint(max.x, min.y);

                // Corners are added as (minX,minY), (minX,maxY), (maxX,maxY), (maxX,minY); for the
                // example that is (0,0), (0,8), (10,8), (10,0).
                tableBunddingPoints.Add(min);
                tableBunddingPoints.Add(min2);
                tableBunddingPoints.Add(max);
                tableBunddingPoints.Add(max2);

                table.bounding = new List<string>();
                foreach (XZPoint p in tableBunddingPoints)
                {
                    // The long cast truncates toward zero, so 3.7 becomes 3 and -2.5 becomes -2.
                    string pointStr = ((long)p.x) + "," + ((long)p.y);
                    table.bounding.Add(pointStr);
                }

                table.table = new List<RowItem>();

                // Work list for a breadth-first walk: each key is a table matrix still to convert,
                // and its value is the row list that receives the converted rows. List keys
                // compare by reference, so queuing the same matrix instance twice in one pass
                // makes Add throw.
                Dictionary<List<List<XZTableUnit>>, List<RowItem>> listParentRowList = new Dictionary<List<List<XZTableUnit>>, List<RowItem>>();

                listParentRowList.Add(singleTablePairs, table.table);

                while (listParentRowList.Count > 0)
                {
                    // Copy the current level, then clear the work list so that it only collects
                    // tables found nested in this level. The loop ends once a level contains no
                    // nested tables.
                    Dictionary<List<List<XZTableUnit>>, List<RowItem>> allRowList = new Dictionary<List<List<XZTableUnit>>, List<RowItem>>();
                    foreach (var item in listParentRowList)
                    {
                        allRowList.Add(item.Key, item.Value);
                    }
                    listParentRowList.Clear();
                    foreach (KeyValuePair<List<List<XZTableUnit>>, List<RowItem>> pair in allRowList)
                    {
                        List<List<XZTableUnit>> subTableMatrix = pair.Key;
                        List<RowItem> parentRowList = pair.Value;
                        foreach (var rowList in subTableMatrix)
                        {
                            RowItem rowItem = new RowItem();
                            rowItem.row = new List<TableItem>();
                            foreach (XZTableUnit column in rowList)
                            {
                                TableItem colItem = new TableItem();
                                colItem.data = new List<string>();
                                colItem.table = new List<RowItem>();
                                // A unit with exactly one semantic entry is TEXT, and only that
                                // entry's texts are used; an empty text list is sent as a single
                                // "--". Otherwise, a unit with sub-tables becomes TABLE, and its
                                // matrix is queued so that a later pass fills colItem.table. A
                                // unit matching neither keeps a null category and empty lists.
                                if (column.TableSemanticToInnerTextList.Count == 1)
                                {
                                    colItem.category = "TEXT";
                                    List<XZELText> textList = column.TableSemanticToInnerTextList.First().Value;
                                    if (textList.Count == 0)
                                    {
                                        colItem.data.Add("--");
                                    }
                                    else
                                    {
                                        foreach (XZELText text in textList)
                                        {
                                            colItem.data.Add(text.TextString);
                                        }
                                    }
                                }
                                else if (column.TableArray.Count >= 1)
                                {
                                    colItem.category = "TABLE";
                                    listParentRowList.Add(column.TableArray, colItem.table);
                                }
                                rowItem.row.Add(colItem);
                            }
                            parentRowList.Add(rowItem);
                        }
                    }
                }
                appData.tableGroup.Add(table);
            }
			// Serialized once after every table is converted, replacing any earlier postData.
			this.postData = JsonConvert.SerializeObject(appData);
		}

	}
}
