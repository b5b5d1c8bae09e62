/*
 * Builds text-group semantic objects out of text rectangles on the geometry layer. It takes the
 * enabled semantics owned by TGBG, Mark or TG, ordered by level, along with their items ordered by
 * sequence. It then collects the text rectangles whose geometry ID appears in any of those items.
 * Candidates that match a semantic's first item are handled before the rest. Each candidate tries
 * the semantics in turn until one yields a group, using either a single-item match, an ordered
 * horizontal search for TGBG, or an undirected search for the others. The shared foundList and
 * textHandleList stop a rectangle or text from joining more than one group. Finished groups go
 * into semanticIDListDic and Fabric.semantic_RelationDic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using System.Windows;
using GalriVia.EngineModel;
using System.Windows.Forms;
using System.Diagnostics;
using GalriVia.Common.Relation;
using GalriVia.EngineModel.RuleEntity;
using static GalriVia.Common.EnumRelation;
using ElviTia;
namespace GalriVia.Service
{
    //////////////////////////////////////////////////////////////////////////
    ///实体构建类
    public  partial class Build
    {
        /// <summary>
        /// 文字群
        /// </summary>
        /// <param name="YXLineList"></param>
        public  static void BuildTextGroup(List<XZObject> YXLineList, Dictionary<string, List<XZObject>> semanticIDListDic)
        {
            // Turns on verbose logging once a text with the fixed debug handle has been met.
            // Nothing sets it back to false, so it stays on for every later candidate in this
            // call.
            bool debug = false;
            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info("......................Enter BuildTextGroup......................");
            }
            // Global semantic definitions and their items. Items point to their semantic through
            // Semantic_ID.
            List<SemanticsObject> SemanticsObjectItems = DataUtility.GSemanticsObject;
            List<SemanticsItem> SemanticsItemList = DataUtility.GSemanticsItemList;
            // Keeps only enabled semantics owned by TGBG, Mark or TG, sorted ascending by
            // SemanticsLevel. They are added to gidSubList and gidFisrtSubID in this order, which
            // sets the order in which a candidate tries them below.
            var SemanticsObjectItemsTextGroup = (from a in SemanticsObjectItems
                                                  where a.IsEnable && (a.OwnerObject == XZ_EAllObect.TGBG
                                                  || a.OwnerObject == XZ_EAllObect.Mark
                                                  || a.OwnerObject == XZ_EAllObect.TG)
                                                  orderby a.SemanticsLevel
                                                  select a).ToList();

            //文字群ID，语义子图元集合；
            Dictionary<SemanticsObject, List<SemanticsItem>> gidSubList = new Dictionary<SemanticsObject, List<SemanticsItem>>();
            // Union of every geometry ID referenced by any item of the selected semantics. It
            // filters the layer objects down to the relevant text rectangles.
            HashSet<string> geometryIDList = new HashSet<string>();
            //文字群ID，语义第一个子类ID
            Dictionary<SemanticsObject, string> gidFisrtSubID = new Dictionary<SemanticsObject, string>();
            // For each semantic, its items are sorted by Sequence, so index 0 is the item a TGBG
            // group must start from.
            foreach (var semantic in SemanticsObjectItemsTextGroup)
            {
                var SemanticsItems = SemanticsItemList.FindAll(a => a.Semantic_ID.Equals(semantic.ID)).OrderBy(a => a.Sequence).ToList();
                gidSubList.Add(semantic, SemanticsItems);
                foreach (var singlesemantic in SemanticsItems)
                {
                    geometryIDList.Add(singlesemantic.Geometry_ID);
                }
                // First throws InvalidOperationException when no item carries this semantic's ID,
                // so every selected semantic needs at least one item.
                gidFisrtSubID.Add(semantic, SemanticsItems.First().Geometry_ID);
            }

            List<XZObject> allTGList = new List<XZObject>();
            Dictionary<string, List<XZObject>> allTgDic = new Dictionary<string, List<XZObject>>();
            // Scans every layer object and keeps text rectangles whose geometry ID is referenced
            // by some semantic item. Each such rectangle is cast to XZGeometryEnity to read that
            // ID.
            foreach (var item in Fabric.geometryLayerAllObjectList)
            {
                if (item.Type == XZ_ECadItem.XZCADTEXTRECTANGLE)
                {
                    var geo = (XZGeometryEnity)item;
                    if (geometryIDList.Contains(geo.Geometry_ID))
                    {
                        allTGList.Add(geo);
                    }
                }
            }
            // Gathers, per semantic, the rectangles whose geometry ID equals that semantic's first
            // item. If two semantics share a first geometry ID, the same rectangle lands in
            // finalfoundFirstList twice; the foundList check below skips the second pass.
            List<XZObject> finalfoundFirstList = new List<XZObject>();
            Dictionary<SemanticsObject, List<XZObject>> geoID_subObjs = new Dictionary<SemanticsObject, List<XZObject>>();
            foreach (var semantic in gidFisrtSubID)
            {
                string firstGeoID = semantic.Value;
                var curGeoIDObjs = allTGList.Where(a => ((XZGeometryEnity)a).Geometry_ID == firstGeoID).ToList();
                if (curGeoIDObjs.Count >= 0)
                {
                    geoID_subObjs.Add(semantic.Key, curGeoIDObjs);
                    finalfoundFirstList.AddRange(curGeoIDObjs);
                }
            }


            //处理GEOMETRY的线条中存在一个或多个文字的情况；
            //先处理，在FindTextGroup.TextBuildGroup中处理；
            //先过滤魔框中用到的文字，在TextBuildGroup中获取文字和魔框的父子类关系，否则岛魔框是在头框和尾框之后处理；
            var searchSingleGeoItems = new List<XZObject>();
            // Rectangles matching some first item come first, so a group is started from its head
            // rather than from a middle member.
            searchSingleGeoItems.AddRange(finalfoundFirstList);
            // The remaining rectangles follow. Except also yields each of them only once.
            searchSingleGeoItems.AddRange(allTGList.Except(finalfoundFirstList).ToList());

            // foundList holds rectangles already placed in a group. textHandleList collects text
            // handles that FindTextGroup records through its ref argument; candidates whose text
            // handle is in it are skipped.
            var foundList = new List<XZObject>();
            var textHandleList = new List<string>();

            foreach (var singleItem in searchSingleGeoItems)
            {

                // Each text rectangle is expected to carry its XZText at sub-object index 0. Code
                // below reads indices 1 to 4 as its four XZLine sides.
                XZText ctext = (XZText)((XZGeometryEnity)singleItem).SubObjectList[0];
                // Created once per candidate, so every FindTextGroup call made for this candidate
                // across the semantic loop receives the same list.
                List<XZObject> finalfoundSubList = new List<XZObject>();
                // Enables debug output when debug status is on and this text's handle equals the
                // fixed debug value.
                if (Fabric.DebugStatus && ctext.handle == "0000")
                {
                    debug = true;
                    ApplicationLogHelper.Info("Debug currentText handle = " + ctext.handle);
                }

                // A rectangle already consumed by an earlier group is skipped. In debug mode, the
                // Mark or TGBG group that holds it is logged together with the handles of its
                // texts.
                if (foundList.Contains(singleItem))
                {
                    //图元已经处理过
                    if (debug)
                    {
                        var textSemantic = Fabric.semantic_RelationDic.Keys.ToList().FindAll(a => ((XZSemantic)a).OwnerObject == XZ_EAllObect.Mark || ((XZSemantic)a).OwnerObject == XZ_EAllObect.TGBG).Find(a => ((XZSemantic)a).SubObjectList.Contains(singleItem));
                        if (textSemantic != null)
                        {
                            ApplicationLogHelper.Info("Find textSemantic handle = " + textSemantic.handle);
                            foreach (XZGeometryEnity single in ((XZSemantic)textSemantic).SubObjectList)
                            {
                                ApplicationLogHelper.Info("Sub text handle = " + single.SubObjectList.First().handle);
                            }
                        }
                    }

                    continue;
                }
                // Skips texts that an earlier FindTextGroup search already recorded, even if their
                // rectangle is not in foundList.
                if (textHandleList.Contains(ctext.handle))
                {
                    continue;
                }

                // Set by whichever branch builds a group. The next semantic iteration then breaks,
                // so a candidate produces at most one group.
                bool hasFound = false;
                foreach (var singlesemantic in gidSubList)
                {
                    if (hasFound)
                    {
                        break;
                    }
                    SemanticsObject semantic = singlesemantic.Key;
                    List<SemanticsItem> SemanticsItem = singlesemantic.Value;
                    // Fixed value passed to both FindTextGroup calls.
                    double baseLine = 1;
                    bool needSort = false;


                    // needSort is true only for TGBG owners. It routes multi-item semantics into
                    // the ordered head-to-tail branch, and every other owner into the unordered
                    // branch.
                    if (semantic.OwnerObject == XZ_EAllObect.TGBG)
                    {
                        needSort = true;
                    }
                    Dictionary<int, List<List<XZPoint>>> splitLinePointsList = new Dictionary<int, List<List<XZPoint>>>();

                    // A fresh XZSemantic is built on every semantic attempt, but it is registered
                    // only when hasFound ends up true.
                    XZSemantic texstegeometry = new XZSemantic();
                    texstegeometry.Geometry_ID = semantic.ID;
                    texstegeometry.OwnerObject = semantic.OwnerObject;
                    // Applies to any owner. The semantic has exactly one item and this rectangle
                    // carries its geometry ID, so the group is the rectangle itself, sharing its
                    // points and bounds.
                    if (SemanticsItem.Count == 1 && SemanticsItem.First().Geometry_ID == ((XZGeometryEnity)singleItem).Geometry_ID)
                    {
                        //一个线条对应一个Text的情况
                        texstegeometry.SubObjectList.Add(singleItem);
                        List<List<XZPoint>> tempPoints1 = new List<List<XZPoint>>();
                        tempPoints1.Add(singleItem.Points);
                        texstegeometry.Points = singleItem.Points;
                        texstegeometry.MinPoint = singleItem.MinPoint;
                        texstegeometry.MaxPoint = singleItem.MaxPoint;

                        List<XZ_RelationEntity> myrelations = new List<XZ_RelationEntity>();

                        foundList.Add(singleItem);
                        hasFound = true;
                        texstegeometry.GeometryType = XZ_GeometryType.Text;
                        // Adds every sub-object of the rectangle, the text at index 0 as well as
                        // its sides.
                        texstegeometry.TextGroupRecLineList.AddRange(((XZGeometryEnity)singleItem).SubObjectList);
                    }
                    else if (SemanticsItem.Count > 1 & needSort)
                    {
                        //一个线条对应多个Text的情况
                        if (SemanticsItem[0].Geometry_ID == ((XZGeometryEnity)singleItem).Geometry_ID)
                        {

                            // This branch is reached only when the candidate matches the first
                            // item in Sequence order; a TGBG group never starts from a later item.
                            bool sidesmallerslope = false;
                            // Holds the geometry IDs of the first two items, the head and the
                            // tail. With needSort set the owner is TGBG here, so both IDs are
                            // always added.
                            List<String> ValuesHeaderFooter = new List<string>();
                            if (semantic.OwnerObject == XZ_EAllObect.TGBG)
                            {
                                ValuesHeaderFooter.Add(SemanticsItem[0].Geometry_ID);
                                ValuesHeaderFooter.Add(SemanticsItem[1].Geometry_ID);
                            }
                            // Searches horizontally from this rectangle. Objects found are written
                            // into finalfoundSubList through ref, and search lines are written
                            // into texstegeometry.LineList.
                            FindTextGroup(singleItem, XZ_TEXTSearchDirection.Horizontal, baseLine, sidesmallerslope, texstegeometry.LineList, foundList, ref textHandleList, ref finalfoundSubList);

                            // j is kept across found objects, so each found rectangle must match
                            // an item later than the previous match. For items [A,B,C] and found
                            // [A,C,B]: A matches j=0, C skips B and matches j=2, and B finds no
                            // item left, so the scan stops with [A,C].
                            int j = 0;
                            List<XZObject> listToSubList = new List<XZObject>();

                            for (int i = 0; i < finalfoundSubList.Count; i++)
                            {
                                bool canContinueToFind = true;
                                XZGeometryEnity geo = new XZGeometryEnity();
                                for (; j < SemanticsItem.Count; j++)
                                {
                                    // When the found object is not a geometry entity,
                                    // canContinueToFind is true and the outer scan ends.
                                    if (finalfoundSubList[i] is XZGeometryEnity)
                                    {
                                        geo = (XZGeometryEnity)finalfoundSubList[i];
                                        if (geo.Geometry_ID == SemanticsItem[j].Geometry_ID)
                                        {
                                            listToSubList.Add(geo);
                                            canContinueToFind = false;
                                            j++;
                                            break;
                                        }
                                        continue;
                                    }
                                    canContinueToFind = true;
                                    break;

                                }
                                // Also true when the items ran out without a match, which ends the
                                // scan at the first object that fits no remaining item.
                                if (canContinueToFind)
                                {
                                    break;
                                }
                            }

                            // The test passes only when exactly two objects matched and they are
                            // the head and tail items in order. For items [H,F,...] with
                            // listToSubList [H,F], the tail F is then dropped and the group keeps
                            // only H.
                            bool headerFooterQualified = true;
                            if (ValuesHeaderFooter.Count > 0 && ValuesHeaderFooter.Count == listToSubList.Count)
                            {
                                for (int i = 0; i < listToSubList.Count; i++)
                                {
                                    if (((XZGeometryEnity)listToSubList[i]).Geometry_ID != ValuesHeaderFooter[i])
                                    {
                                        headerFooterQualified = false;
                                    }
                                }
                            }
                            else
                            {
                                headerFooterQualified = false;
                            }
                            if (headerFooterQualified)
                            {
                                //非头框尾框才会在下面处理，多减一个进行处理；
                                listToSubList.RemoveAt(listToSubList.Count - 1);
                            }
                            List<List<XZPoint>> tempPoints = new List<List<XZPoint>>();

                            // Builds the outline of the matched rectangles. Only the first path is
                            // used, so at least one path is required.
                            GetTextGroupPaths(listToSubList, ref tempPoints);


                            texstegeometry.SubObjectList.AddRange(listToSubList);
                            texstegeometry.Points = tempPoints[0];
                            // Bounding box of the outline, taken from the smallest and largest x
                            // and y after sorting the points on each axis.
                            List<XZPoint> sortList = new List<XZPoint>();
                            sortList.AddRange(texstegeometry.Points);
                            sortList = sortList.OrderBy(a => a.x).ToList();
                            texstegeometry.MinPoint.x = sortList.First().x;
                            texstegeometry.MaxPoint.x = sortList.Last().x;
                            sortList = sortList.OrderBy(a => a.y).ToList();
                            texstegeometry.MinPoint.y = sortList.First().y;
                            texstegeometry.MaxPoint.y = sortList.Last().y;
                            foundList.AddRange(listToSubList);
                            hasFound = true;
                            texstegeometry.GeometryType = XZ_GeometryType.TextGroup;
                            // The first member rectangle supplies the reference sides used to
                            // orient the group's outline.
                            XZGeometryEnity firstObjrecTangle = (XZGeometryEnity)texstegeometry.SubObjectList.First();

                            // For a one-rectangle group, its own side lines at sub-object indices
                            // 1 to 4 and its own centroid are reused.
                            if (texstegeometry.SubObjectList.Count == 1)
                            {
                                XZLine xZLine1 = (XZLine)firstObjrecTangle.SubObjectList[1];
                                XZLine xZLine2 = (XZLine)firstObjrecTangle.SubObjectList[2];
                                XZLine xZLine3 = (XZLine)firstObjrecTangle.SubObjectList[3];
                                XZLine xZLine4 = (XZLine)firstObjrecTangle.SubObjectList[4];

                                texstegeometry.TextGroupRecLineList.Add(xZLine1);
                                texstegeometry.TextGroupRecLineList.Add(xZLine2);
                                texstegeometry.TextGroupRecLineList.Add(xZLine3);
                                texstegeometry.TextGroupRecLineList.Add(xZLine4);

                                texstegeometry.Centroid.x = firstObjrecTangle.Centroid.x;
                                texstegeometry.Centroid.y = firstObjrecTangle.Centroid.y;

                            }
                            else
                            {
                                // Otherwise four sides are built from outline points 0 to 3,
                                // closing back to 0. The centroid is the midpoint of diagonal
                                // points 0 and 2; corners (0,0),(10,0),(10,4),(0,4) give (5,2).
                                XZLine xZLine1 = new XZLine(texstegeometry.Points[0], texstegeometry.Points[1]);
                                XZLine xZLine2 = new XZLine(texstegeometry.Points[1], texstegeometry.Points[2]);
                                XZLine xZLine3 = new XZLine(texstegeometry.Points[2], texstegeometry.Points[3]);
                                XZLine xZLine4 = new XZLine(texstegeometry.Points[3], texstegeometry.Points[0]);

                                texstegeometry.Centroid.x = (texstegeometry.Points[0].x + texstegeometry.Points[2].x) / 2;
                                texstegeometry.Centroid.y = (texstegeometry.Points[0].y + texstegeometry.Points[2].y) / 2;

                                List<XZLine> xZLineList = new List<XZLine>();

                                xZLineList.Add(xZLine1);
                                xZLineList.Add(xZLine2);
                                xZLineList.Add(xZLine3);
                                xZLineList.Add(xZLine4);

                                XZLine firstTextSideshorter = (XZLine)firstObjrecTangle.SubObjectList[1];
                                XZLine firstTextSideLonger = (XZLine)firstObjrecTangle.SubObjectList[3];
                                XZLine firstTextDownSideLonger = (XZLine)firstObjrecTangle.SubObjectList[4];
                                XZPoint outPt = new XZPoint();

                                // Extends the first rectangle's side at index 4 by 10000 at both
                                // ends and keeps the outline sides that intersect it, with
                                // tolerances 1 and 0.005.
                                XZLine headTextDownSideLonger = ConSet.LongerLineXZ(firstTextDownSideLonger, 10000, 10000);

                                var findlist = xZLineList.FindAll(a => ConSet.GetIntersection(a.StartPoint, a.EndPoint, headTextDownSideLonger.MinPoint,
                                  headTextDownSideLonger.MaxPoint, ref outPt, 1, 0.005));

                                // The side list is ordered only when exactly two outline sides
                                // cross the extended line. Otherwise TextGroupRecLineList stays
                                // empty for this group.
                                if (findlist.Count == 2)
                                {
                                    XZLine newLeftLine = null;
                                    //离第一个文字群最小点过远的线条; 
                                    XZPoint firstobjrecMinPoint = firstTextSideshorter.MinPoint;
                                    XZPoint lastobjrecMinPoint = firstTextSideLonger.MinPoint;

                                    // Measures the distance from the min point of side 1 to the
                                    // first crossing side and from the min point of side 3 to the
                                    // second. findlist[0] is chosen only when the first distance
                                    // is strictly smaller.
                                    if (ConSet.GetCXDistLine(firstobjrecMinPoint.x, firstobjrecMinPoint.y, findlist[0].StartPoint.x, findlist[0].StartPoint.y, findlist[0].EndPoint.x, findlist[0].EndPoint.y)
                                    < ConSet.GetCXDistLine(lastobjrecMinPoint.x, lastobjrecMinPoint.y, findlist[1].StartPoint.x, findlist[1].StartPoint.y, findlist[1].EndPoint.x, findlist[1].EndPoint.y)
                                    )
                                    {
                                        newLeftLine = findlist[0];
                                    }
                                    else
                                    {
                                        newLeftLine = findlist[1];
                                    }

                                    // Rotates the four outline sides so that the chosen side comes
                                    // first while the cyclic order is kept. With index 2 the order
                                    // is 2,3,0,1.
                                    int index = xZLineList.FindIndex(a => ((XZObject)a).handle == ((XZObject)newLeftLine).handle);
                                    for (int i = index; i < xZLineList.Count; i++)
                                    {
                                        texstegeometry.TextGroupRecLineList.Add(xZLineList[i]);
                                    }
                                    for (int j1 = 0; j1 < index; j1++)
                                    {
                                        texstegeometry.TextGroupRecLineList.Add(xZLineList[j1]);
                                    }
                                }

                            }
                            // Only the TGBG branch passes the group with vertical location and the
                            // caller's YXLineList to GetMarkLineList.
                            var sideMarkType = XZ_ELineTextLocation.Vertical;
                            GetMarkLineList(texstegeometry, sideMarkType, YXLineList);

                        }
                    }
                    else if (SemanticsItem.Count > 1 && !needSort)
                    {

                        // Unlike TGBG, this group can start from any item whose geometry ID
                        // matches the candidate, not only the first. The loop breaks after the
                        // first matching item.
                        foreach (var singlePoint in SemanticsItem)
                        {
                            if (singlePoint.Geometry_ID == ((XZGeometryEnity)singleItem).Geometry_ID)
                            {

                                // The side-slope flag is true for TG owners and false for Mark
                                // owners.
                                bool sidesmallerslope = true;
                                if (semantic.OwnerObject == XZ_EAllObect.Mark)
                                {
                                    sidesmallerslope = false;
                                }

                                // The search has no fixed direction, and its results land in the
                                // shared finalfoundSubList.
                                FindTextGroup(singleItem, XZ_TEXTSearchDirection.None, baseLine,
                                      sidesmallerslope, texstegeometry.LineList, foundList, ref textHandleList, ref finalfoundSubList);
                                List<XZObject> foundSubList = new List<XZObject>();

                                // Takes the leading run of found rectangles whose geometry ID
                                // matches any item, in any order. Non-matching objects before the
                                // first match are skipped. The first non-match after a match ends
                                // the run.
                                foreach (var item in finalfoundSubList)
                                {
                                    bool subFoundOne = false;

                                    for (int i = 0; i < SemanticsItem.Count; i++)
                                    {
                                        if (((XZGeometryEnity)item).Geometry_ID == SemanticsItem[i].Geometry_ID)
                                        {
                                            texstegeometry.SubObjectList.Add(((XZGeometryEnity)item));
                                            foundSubList.Add(item);
                                            subFoundOne = true;

                                            break;
                                        }
                                    }

                                    if (!subFoundOne && foundSubList.Count > 0)
                                    {
                                        break;
                                    }
                                }
                                //解决文字之间相隔的线条返回时没有去掉的问题
                                if (!foundSubList.Contains(singleItem))
                                {
                                    // The first run did not include the candidate, so everything
                                    // up to and including the run's last object is dropped and the
                                    // rest is scanned again. Found [A1,X,A2] with A2 the candidate
                                    // gives a first run [A1] and a rescan of [X,A2] that yields
                                    // [A2]. This step needs the first pass to have matched at
                                    // least one object.
                                    int FirstFoundIndex = finalfoundSubList.FindIndex(a => a.handle == foundSubList[foundSubList.Count - 1].handle);
                                    finalfoundSubList.RemoveRange(0, FirstFoundIndex + 1);
                                    foundSubList.Clear();
                                    texstegeometry.SubObjectList.Clear();
                                    foreach (var item in finalfoundSubList)
                                    {
                                        bool subFoundOne = false;

                                        for (int i = 0; i < SemanticsItem.Count; i++)
                                        {
                                            if (((XZGeometryEnity)item).Geometry_ID == SemanticsItem[i].Geometry_ID)
                                            {
                                                texstegeometry.SubObjectList.Add(((XZGeometryEnity)item));
                                                foundSubList.Add(item);
                                                subFoundOne = true;

                                                break;
                                            }
                                        }

                                        if (!subFoundOne && foundSubList.Count > 0)
                                        {
                                            break;
                                        }
                                    }
                                }

                                // As in the TGBG branch, only the first outline path is used.
                                List<List<XZPoint>> tempPoints = new List<List<XZPoint>>();

                                GetTextGroupPaths(foundSubList, ref tempPoints);
                                texstegeometry.Points = tempPoints[0];
                                // For a TGBG owner that has search lines, the bounds come from the
                                // last line. All other cases use the outline points.
                                if (texstegeometry.OwnerObject == XZ_EAllObect.TGBG && texstegeometry.LineList.Count > 0)
                                {
                                    XZObject lineobj = texstegeometry.LineList.Last();
                                    XZPoint MinPoint = new XZPoint();
                                    XZPoint MaxPoint = new XZPoint();
                                    // Orders the line's corners per axis, so Min (5,1) and Max
                                    // (2,3) become (2,1) and (5,3).
                                    MinPoint.x = lineobj.MinPoint.x < lineobj.MaxPoint.x ? lineobj.MinPoint.x : lineobj.MaxPoint.x;
                                    MinPoint.y = lineobj.MinPoint.y < lineobj.MaxPoint.y ? lineobj.MinPoint.y : lineobj.MaxPoint.y;

                                    MaxPoint.x = lineobj.MinPoint.x > lineobj.MaxPoint.x ? lineobj.MinPoint.x : lineobj.MaxPoint.x;
                                    MaxPoint.y = lineobj.MinPoint.y > lineobj.MaxPoint.y ? lineobj.MinPoint.y : lineobj.MaxPoint.y;

                                    texstegeometry.MinPoint = MinPoint;
                                    texstegeometry.MaxPoint = MaxPoint;
                                }
                                else
                                {
                                    List<XZPoint> sortList = new List<XZPoint>();
                                    sortList.AddRange(texstegeometry.Points);
                                    sortList = sortList.OrderBy(a => a.x).ToList();
                                    texstegeometry.MinPoint.x = sortList.First().x;
                                    texstegeometry.MaxPoint.x = sortList.Last().x;
                                    sortList = sortList.OrderBy(a => a.y).ToList();
                                    texstegeometry.MinPoint.y = sortList.First().y;
                                    texstegeometry.MaxPoint.y = sortList.Last().y;

                                }

                                // Marks every member as consumed so none can seed or join another
                                // group.
                                foundList.AddRange(foundSubList);

                                hasFound = true;

                                // Non-Mark owners stop here. They are still registered, but
                                // without the TextGroup type, side lines or centroid set below.
                                if (texstegeometry.OwnerObject != XZ_EAllObect.Mark)
                                {
                                    break;
                                }
                                texstegeometry.GeometryType = XZ_GeometryType.TextGroup;
                                XZGeometryEnity firstObjrecTangle = (XZGeometryEnity)texstegeometry.SubObjectList.First();

                                // Mark groups get the same side-line and centroid setup as the
                                // TGBG branch, without the GetMarkLineList call.
                                if (texstegeometry.SubObjectList.Count == 1)
                                {
                                    XZLine xZLine1 = (XZLine)firstObjrecTangle.SubObjectList[1];
                                    XZLine xZLine2 = (XZLine)firstObjrecTangle.SubObjectList[2];
                                    XZLine xZLine3 = (XZLine)firstObjrecTangle.SubObjectList[3];
                                    XZLine xZLine4 = (XZLine)firstObjrecTangle.SubObjectList[4];

                                    texstegeometry.TextGroupRecLineList.Add(xZLine1);
                                    texstegeometry.TextGroupRecLineList.Add(xZLine2);
                                    texstegeometry.TextGroupRecLineList.Add(xZLine3);
                                    texstegeometry.TextGroupRecLineList.Add(xZLine4);

                                    texstegeometry.Centroid.x = firstObjrecTangle.Centroid.x;
                                    texstegeometry.Centroid.y = firstObjrecTangle.Centroid.y;

                                }
                                else
                                {
                                    XZLine xZLine1 = new XZLine(texstegeometry.Points[0], texstegeometry.Points[1]);
                                    XZLine xZLine2 = new XZLine(texstegeometry.Points[1], texstegeometry.Points[2]);
                                    XZLine xZLine3 = new XZLine(texstegeometry.Points[2], texstegeometry.Points[3]);
                                    XZLine xZLine4 = new XZLine(texstegeometry.Points[3], texstegeometry.Points[0]);

                                    texstegeometry.Centroid.x = (texstegeometry.Points[0].x + texstegeometry.Points[2].x) / 2;
                                    texstegeometry.Centroid.y = (texstegeometry.Points[0].y + texstegeometry.Points[2].y) / 2;

                                    List<XZLine> xZLineList = new List<XZLine>();

                                    xZLineList.Add(xZLine1);
                                    xZLineList.Add(xZLine2);
                                    xZLineList.Add(xZLine3);
                                    xZLineList.Add(xZLine4);

                                    XZLine firstTextSideshorter = (XZLine)firstObjrecTangle.SubObjectList[1];
                                    XZLine firstTextSideLonger = (XZLine)firstObjrecTangle.SubObjectList[3];
                                    XZLine firstTextDownSideLonger = (XZLine)firstObjrecTangle.SubObjectList[4];
                                    XZPoint outPt = new XZPoint();

                                    XZLine headTextDownSideLonger = ConSet.LongerLineXZ(firstTextDownSideLonger, 10000, 10000);

                                    var findlist = xZLineList.FindAll(a => ConSet.GetIntersection(a.StartPoint, a.EndPoint, headTextDownSideLonger.MinPoint,
                                      headTextDownSideLonger.MaxPoint, ref outPt, 1, 0.005));

                                    // As above, side ordering happens only when exactly two
                                    // outline sides cross the extended reference side.
                                    if (findlist.Count == 2)
                                    {
                                        XZLine newLeftLine = null;
                                        //离第一个文字群最小点过远的线条; 
                                        XZPoint firstobjrecMinPoint = firstTextSideshorter.MinPoint;
                                        XZPoint lastobjrecMinPoint = firstTextSideLonger.MinPoint;

                                        if (ConSet.GetCXDistLine(firstobjrecMinPoint.x, firstobjrecMinPoint.y, findlist[0].StartPoint.x, findlist[0].StartPoint.y, findlist[0].EndPoint.x, findlist[0].EndPoint.y)
                                        < ConSet.GetCXDistLine(lastobjrecMinPoint.x, lastobjrecMinPoint.y, findlist[1].StartPoint.x, findlist[1].StartPoint.y, findlist[1].EndPoint.x, findlist[1].EndPoint.y)
                                        )
                                        {
                                            newLeftLine = findlist[0];
                                        }
                                        else
                                        {
                                            newLeftLine = findlist[1];
                                        }

                                        // Rotates the outline sides so that the chosen side leads,
                                        // keeping their cyclic order.
                                        int index = xZLineList.FindIndex(a => ((XZObject)a).handle == ((XZObject)newLeftLine).handle);
                                        for (int i = index; i < xZLineList.Count; i++)
                                        {
                                            texstegeometry.TextGroupRecLineList.Add(xZLineList[i]);
                                        }
                                        for (int j = 0; j < index; j++)
                                        {
                                            texstegeometry.TextGroupRecLineList.Add(xZLineList[j]);
                                        }
                                    }

                                }
                                // Stops after the first item that matches the candidate, so one
                                // search is made per semantic.
                                break;
                            }

                        }
                    }

                    // Appends the group to the caller's list under its semantic ID, creating the
                    // list on first use. It also registers the group in
                    // Fabric.semantic_RelationDic with an empty relation list for later relation
                    // building.
                    if (hasFound)
                    {
                        if (semanticIDListDic.ContainsKey(semantic.ID))
                        {
                            semanticIDListDic[semantic.ID].Add(texstegeometry);
                        }
                        else
                        {
                            semanticIDListDic.Add(semantic.ID, new List<XZObject>() { texstegeometry });
                        }
                        Fabric.semantic_RelationDic.Add(texstegeometry, new List<XZ_RelationEntity>());
                    }

                }
            }
            // Logs the exit only when debug status is on, matching the entry log.
            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info("......................Leave BuildTextGroup......................");
            }
        }
    }
}
