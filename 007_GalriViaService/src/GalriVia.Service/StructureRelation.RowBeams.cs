using System;
using System.Collections.Generic;
using System.Linq;
using AxMxDrawXLib;
using GalriVia.Common;
using GalriVia.Common.AppEntity;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.AppEntity.Structure;

namespace GalriVia.Service
{
    public partial class StructureRelation
    {
        /// <summary>
        /// 全局beamList
        /// </summary>
        #if false // declared, initialized, in StructureRelation.cs
        public List<XZAppBeam> beamList;
        #endif

        /// <summary>
        /// 构建建筑单元的 行梁
        /// </summary>
        #if false // declared, initialized, in StructureRelation.cs
        public List<XZ_BeamRow> allRowBeamList;
        #endif

        /// <summary>
        /// 起始块编号,找到的块编号集合
        /// </summary>
        #if false // declared, initialized, in StructureRelation.cs
        Dictionary<string, List<string>> startBeamHandleToFindedBeamHandlesDic;
        #endif
        /// <summary>
        /// 构建 行梁
        /// </summary>
        private void BuildRowBeam()
        {
            #region 开始 如果程序是调试

            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info(".................................Enter BuildBeam .................................");
            }

            #endregion

            #region 如果是调试程序并设置了显示拓扑关系 需要更新关系然后判断是否需要显示拓扑关系

            if (Fabric.DebugStatus && Fabric.DebugSaveFileShowConnectBearSemantics)
            {
                List<XZ_EAllObect> tempColorList = new List<XZ_EAllObect>();
                tempColorList.Add(XZ_EAllObect.Border);
                tempColorList.Add(XZ_EAllObect.Beam);
                //显示建筑单元拓扑关系
                ConSet.DebugShowSemanticOrGeometry(Fabric.semantic_RelationDic.Keys.ToList(), null, tempColorList);
            }

            #endregion

            #region 重新构建 行梁 的几个对象

            allRowBeamList.Clear();

            #endregion

            #region 梁集合的预处理

            //当前已经找到过的梁集合
            List<string> firstTimeFoundBeamHandleList = new List<string>();

            #region 首先清除线条有异常的块

            beamList.RemoveAll((a) => { return a.TopLineList.Count == 0 || a.BottomLineList.Count == 0; });

            #endregion

            #region 将横梁和竖梁独立出来进行排列方向

            //创建横梁,并按照X的坐标进行升序
            List<XZAppBeam> HorizontalLiangList = new List<XZAppBeam>();
            //创建竖梁,按照Y的坐标进行升序
            List<XZAppBeam> VerticalLiangList = new List<XZAppBeam>();

            HorizontalLiangList = beamList.FindAll((a) => { return a.IsHorizontal; });
            VerticalLiangList = beamList.FindAll((a) => { return !a.IsHorizontal; });

            HorizontalLiangList = HorizontalLiangList.OrderBy((a) => { return a.Centroid.x; }).ToList();
            VerticalLiangList = VerticalLiangList.OrderBy((a) => { return a.Centroid.y; }).ToList();

            beamList.Clear();
            //横梁和竖梁的顺序很重要涉及到行梁的边顺序关系
            beamList.AddRange(HorizontalLiangList);
            beamList.AddRange(VerticalLiangList);

            #endregion

            #region 挂接集中标注

            SetConcentratedMarkToBeam();

            #endregion

            #endregion

            #region 通过所有梁的集合做遍历,来构建行梁对象

            foreach (XZAppBeam startBeam in beamList)
            {
                //判断是否需要调试
                bool isDebug = false;
                if (Fabric.DebugStatus && Fabric.functionBuildRowBeamOpenDebug)
                {
                    if (ConSet.IsPointInPolyLine(Fabric.functionBuildRowBeamCheckPoint.x, Fabric.functionBuildRowBeamCheckPoint.y, startBeam.Points, 10))
                    {
                        ApplicationLogHelper.Info("***************Build rowBeam start search beam handle = " + startBeam.handle);
                        isDebug = true;
                    }
                }

                #region Debug 入板钢筋,显示异形板线

                bool beamInHatch = false;

                if (Fabric.CurSubject == XZ_ESubject.Plate && !Fabric.IsComputeBookChartStep)
                {
                    //入板钢筋的中间房
                    foreach (List<XZPoint> hatchPath in Fabric.areaHatch)
                    {
                        List<XZPoint> leftBottomPointList = new List<XZPoint>();
                        leftBottomPointList.AddRange(hatchPath);
                        XZPoint pathLeftBottom = new XZPoint();
                        XZPoint pathRightTop = new XZPoint();
                        leftBottomPointList = leftBottomPointList.OrderBy((a) => { return a.x; }).ToList();
                        pathLeftBottom.x = leftBottomPointList.First().x;
                        pathRightTop.x = leftBottomPointList.Last().x;
                        leftBottomPointList = leftBottomPointList.OrderBy((a) => { return a.y; }).ToList();
                        pathLeftBottom.y = leftBottomPointList.First().y;
                        pathRightTop.y = leftBottomPointList.Last().y;

                        List<XZPoint> lineLeftBottomPointList = startBeam.Points;
                        List<XZPoint> lineRightTopPointList = new List<XZPoint>();
                        lineRightTopPointList.AddRange(lineLeftBottomPointList);
                        XZPoint lineLeftBottom = new XZPoint();
                        XZPoint lineRightTop = new XZPoint();

                        lineRightTopPointList = lineRightTopPointList.OrderBy((a) => { return a.x; }).ToList();
                        lineLeftBottom.x = lineRightTopPointList.First().x;

                        lineRightTop.x = lineRightTopPointList.Last().x;

                        lineRightTopPointList = lineRightTopPointList.OrderBy((a) => { return a.y; }).ToList();
                        lineLeftBottom.y = lineRightTopPointList.First().y;

                        lineRightTop.y = lineRightTopPointList.Last().y;

                        if (!(pathLeftBottom.x > lineRightTop.x || pathRightTop.x < lineLeftBottom.x || pathLeftBottom.y > lineRightTop.y || pathRightTop.y < lineLeftBottom.y))
                        {

                            List<XZPoint> findPointList = lineLeftBottomPointList.FindAll((a) =>
                            {

                                return ConSet.IsPointInPolyLine(a.x, a.y, hatchPath, 10);
                            });
                            if (lineLeftBottomPointList.Count == findPointList.Count)
                            {
                                if (isDebug)
                                {
                                    ApplicationLogHelper.Info("debug beam in areaHatch and continue");
                                }
                                beamInHatch = true;
                                break;
                            }

                        }

                    }
                }
                #endregion
                if (beamInHatch)
                {
                    continue;
                }
                //如果本块已经在之前的行梁的分组中的梁集合中
                //因为行梁的分组,是构成系统的主要编程部分,
                //说明本块必然是前面某行梁的中间,或者是最后的一块,在行梁集合allRowBeamList中分组不在创建
                //只需要进入在行梁的内部进行循环判断
                //另一种可能前面的分离线干扰,导致形成起始块的不是同一个块,最后生成的行梁同前面生成的行梁信息是相同的
                if (firstTimeFoundBeamHandleList.Contains(startBeam.handle))
                {
                    #region 是否满足调试条件,则只显示

                    if (isDebug)
                    {
                        var find = startBeamHandleToFindedBeamHandlesDic.FirstOrDefault((a) => { return a.Value.Contains(startBeam.handle); });
                        if (find.Key != null)
                        {
                            ApplicationLogHelper.Info("×××××××××allFindedBeamHandles contain it and continue" + ", contain list start search handle = " + find.Key);
                        }
                    }

                    #endregion

                    continue;
                }
                //构建行梁前已被找到的块的集合
                List<string> handleListWillSetNull = new List<string>();

                //构建行梁的前块的被找到的块的集合
                //便于查找出本次新增的块
                handleListWillSetNull.AddRange(firstTimeFoundBeamHandleList);

                //创建行梁
                XZ_BeamRow allRowBeam = new XZ_BeamRow();
                //向行梁中添加,前面的起始块
                allRowBeam.BeamList.Add(startBeam);
                //构建行梁时找到的第一块,起始块也设置为被找到
                firstTimeFoundBeamHandleList.Add(startBeam.handle);

                XZLine tempStartMaxXmlEle = new XZLine();
                tempStartMaxXmlEle.MinPoint = startBeam.TopLineList.First().MinPoint;
                tempStartMaxXmlEle.MaxPoint = startBeam.TopLineList.First().MaxPoint;

                allRowBeam.IsHorizontalLiang = ConSet.isHorizLineXZ(tempStartMaxXmlEle.StartPoint, tempStartMaxXmlEle.EndPoint);


                //构建的第一块需要从上而下进行遍历
                FindNextBeamNew(startBeam, allRowBeam, true, firstTimeFoundBeamHandleList, startBeam.EndZhuHandle, isDebug, allRowBeam.IsHorizontalLiang);

                //当从上而下遍历结束时,求出本次新找到的块
                List<string> downFoundHandleList = firstTimeFoundBeamHandleList.Except(handleListWillSetNull).ToList();

                //构建的块,需要从下而上遍历
                FindNextBeamNew(startBeam, allRowBeam, false, firstTimeFoundBeamHandleList, startBeam.StartZhuHandle, isDebug, allRowBeam.IsHorizontalLiang);

                //获取从下而上新找到的块
                List<XZAppBeam> list1 = allRowBeam.BeamList.FindAll((a) => { return !(downFoundHandleList.Contains(a.handle)); });

                #region 行梁的块排序

                if (list1.Count >= 2)
                {
                    list1.Reverse();
                }
                //求出原始的行梁集合和新生成列表的差集
                allRowBeam.BeamList = allRowBeam.BeamList.Except(list1).ToList();
                //按照顺序把集合插入到队列的最前端
                allRowBeam.BeamList.InsertRange(0, list1);

                //添加块信息,记录本次行梁找到的所有块
                startBeamHandleToFindedBeamHandlesDic.Add(startBeam.handle, firstTimeFoundBeamHandleList.Except(handleListWillSetNull).ToList());

                #endregion


                #region Debug 显示行梁的所有汉德子

                if (isDebug)
                {
                    ApplicationLogHelper.Info("found rowBeam handle = " + allRowBeam.handle);
                    for (int i = 0; i < allRowBeam.BeamList.Count - 1; i++)
                    {
                        XZAppBeam tempBeamItem = allRowBeam.BeamList[i];
                        XZAppBeam tempBeamItem2 = allRowBeam.BeamList[i + 1];
                        ApplicationLogHelper.Info("subBeam handle = " + tempBeamItem.handle);
                        if (tempBeamItem.IsBreakCross)
                        {
                            ApplicationLogHelper.Info("@@@@@@@@@@@@@@@@ Break cross " + tempBeamItem.handle + " with " + tempBeamItem2.handle);
                        }
                        if (i == allRowBeam.BeamList.Count - 2)
                        {
                            //在循环结束是输出最后一个块,但是轮训中不输输出
                            ApplicationLogHelper.Info("subBeam handle = " + tempBeamItem2.handle);
                        }
                    }
                }

                #endregion


                #region 集中标注,跨数,首尾柱的处理

                #region 第1步,求出行梁中块的边标注的集中标注数字的累加
                List<string> beamStartZhuList = new List<string>();

                int concentratedNumberSum = 0;
                //定义临时的梁集合
                List<XZAppBeam> tempBeamList = allRowBeam.BeamList;
                //遍历临时的梁集合
                for (int i = 0; i < tempBeamList.Count; i++)
                {

                    //求出边块的集中标注
                    XZAppTextGroup textGroupItem = tempBeamList[i].ConcentratedTexts;

                    //求出集中标注数目
                    int currentConcentratedNumber = GetCrossNumber(textGroupItem);

                    //求出集中标注数目的累加
                    concentratedNumberSum += currentConcentratedNumber;
                    //判断,并增加始柱
                    if (tempBeamList[i].IsStartZhu && !beamStartZhuList.Contains(tempBeamList[i].StartZhuHandle))
                    {
                        beamStartZhuList.Add(tempBeamList[i].StartZhuHandle);
                    }
                    //判断并增加尾柱
                    if (tempBeamList[i].IsEndZhu && !beamStartZhuList.Contains(tempBeamList[i].EndZhuHandle))
                    {
                        beamStartZhuList.Add(tempBeamList[i].EndZhuHandle);
                    }
                }

                //把所有的集中标注的数目求出,汇总到行梁中
                allRowBeam.ConcentratedNumber = concentratedNumberSum;

                #endregion

                #region 第2步,通过柱的个数求出是否是主梁

                if (beamStartZhuList.Count >= 2)
                {
                    allRowBeam.IsMainRowBeam = true;
                }

                #endregion

                #region 更新行梁的上边线集合和下边线集合

                if (allRowBeam.BeamList.Count > 0)
                {
                    allRowBeam.TopMinPoint = allRowBeam.BeamList.First().TopLineList.First().MinPoint;
                    allRowBeam.TopMaxPoint = allRowBeam.BeamList.Last().TopLineList.Last().MaxPoint;
                    allRowBeam.BottomMinPoint = allRowBeam.BeamList.First().BottomLineList.First().MinPoint;
                    allRowBeam.BottomMaxPoint = allRowBeam.BeamList.Last().BottomLineList.Last().MaxPoint;
                    allRowBeam.IsHorizontalLiang = ConSet.isHorizLineXZ(allRowBeam.TopMinPoint, allRowBeam.TopMaxPoint);
                }

                #endregion

                #region 调试信息显示

                if (isDebug)
                {
                    ApplicationLogHelper.Info("rowBeam.IsHorizontalLiang = " + allRowBeam.IsHorizontalLiang);
                    ApplicationLogHelper.Info("rowBeam.IsMainRowBeam = " + allRowBeam.IsMainRowBeam);
                    ApplicationLogHelper.Info("rowBeam.ConcentratedNumber = " + allRowBeam.ConcentratedNumber);
                }

                #endregion

                #endregion

                //增加行梁
                allRowBeamList.Add(allRowBeam);
            }

            #endregion

            #region 定位生成的行梁是否正确

            if (Fabric.DebugStatus && Fabric.functionBuildRowBeamOpenDebug)
            {
                AxMxDrawX tempUIObj = Fabric.axMxDrawX1;
                if (Fabric.CurNode == XZ_ENodes.Beam)
                {
                    tempUIObj = Fabric.axMxDrawXBeam;
                }
                //设置显示颜色
                tempUIObj.DrawCADColorIndex = 2;

                //挂接梁前把所有的对象变为灰色               
                ConSet.DebugMakeAllElementColorGray();

                bool debugShowRowBeam = false;
                //循环所有行梁
                for (int i = 0; i < allRowBeamList.Count; i++)
                {
                    //取出行梁
                    XZ_BeamRow rowBeam = allRowBeamList[i];
                    //通过子梁的方向来判断水平梁
                    bool isHorizLin = ConSet.isHorizLineXZ(rowBeam.BeamList.First().TopLineList.First());

                    #region Debug 检测给定点是否包含在某个Beam内

                    if (Fabric.DebugStatus)
                    {
                        //设置检测点
                        XZPoint secView = new XZPoint(0, 0);

                        //查找包含这个点的子梁
                        XZAppBeam findBeam = rowBeam.BeamList.Find((a) => { return ConSet.IsPointInPolyLine(secView.x, secView.y, a.Points, 10); });

                        if (findBeam != null)
                        {
                            foreach (XZAppBeam findSubBeam in rowBeam.BeamList)
                            {
                                ApplicationLogHelper.Info("rowBeam subBeam.handle = " + findSubBeam.handle);
                            }
                        }
                    }

                    #endregion

                    #region 求出行梁子梁上边线的点集合

                    //所有线点坐标的集合，包含最大点和最小点
                    List<XZPoint> topBottomLinePointsList = new List<XZPoint>();

                    for (int j = 0; j < rowBeam.BeamList.Count; j++)//遍历行梁子梁
                    {
                        XZAppBeam itemBeam = rowBeam.BeamList[j];
                        foreach (XZAppBeam item in rowBeam.BeamList)
                        {
                            //求出最大点和最小点
                            XZPoint lineMin = item.TopLineList.First().MinPoint;
                            XZPoint lineMax = item.TopLineList.First().MaxPoint;

                            XZLine tempSecLine = new XZLine(lineMin, lineMax);
                            XZPoint tempMinPoint = new XZPoint();
                            XZPoint tempMaxPoint = new XZPoint();

                            //求出矩形的最大点和最小点
                            if (ConSet.isHorizLineXZ(tempSecLine))
                            {
                                if (lineMin.x < lineMax.x)
                                {
                                    tempMinPoint = lineMin;
                                    tempMaxPoint = lineMax;
                                }
                                else
                                {
                                    tempMinPoint = lineMax;
                                    tempMaxPoint = lineMin;
                                }

                            }
                            else
                            {
                                if (lineMin.y < lineMax.y)
                                {
                                    tempMinPoint = lineMin;
                                    tempMaxPoint = lineMax;
                                }
                                else
                                {
                                    tempMinPoint = lineMax;
                                    tempMaxPoint = lineMin;
                                }
                            }

                            //将子梁的两点放到矩形的集合中，最终生成矩形
                            topBottomLinePointsList.Add(tempMinPoint);
                            topBottomLinePointsList.Add(tempMaxPoint);
                        }
                    }

                    #endregion

                    #region Debug 检测原点是否在相邻两点构成的边上

                    bool findOtherPoint = false;

                    for (int j = 0; j < topBottomLinePointsList.Count; j++)
                    {
                        XZPoint birdgePoint = topBottomLinePointsList[j];
                        //取得下一个点,最后一个点同第一个点相连
                        XZPoint borderPoint = j == topBottomLinePointsList.Count - 1 ? topBottomLinePointsList[0] : topBottomLinePointsList[j + 1];
                        if (ConSet.IsPtInLineNewXZ(new XZPoint(0, 0), birdgePoint, borderPoint, 0.1))
                        {
                            findOtherPoint = true;
                        }
                    }

                    if (findOtherPoint)
                    {
                        foreach (XZAppBeam item in rowBeam.BeamList)
                        {
                            ApplicationLogHelper.Info("subBeam.handle = " + item.handle);
                        }
                    }

                    #endregion

                    #region 定位显示梁

                    if (!debugShowRowBeam || rowBeam.ConcentratedNumber != rowBeam.CrossList.Count)
                    {
                        //判断线是否是水平线
                        if (ConSet.isHorizLineXZ(rowBeam.BeamList.First().TopLineList.First()))
                        {
                            //将水平按照X大小进行排序
                            topBottomLinePointsList = topBottomLinePointsList.OrderBy((a) => { return a.x; }).ToList();
                        }
                        else
                        {
                            //将垂直按照Y大小进行排序
                            topBottomLinePointsList = topBottomLinePointsList.OrderBy((a) => { return a.y; }).ToList();
                        }

                        ConSet.DrawPLArea(topBottomLinePointsList, false, null);

                        XZPoint textPoint = new XZPoint();
                        textPoint.x = (topBottomLinePointsList.First().x + topBottomLinePointsList.Last().x) / 2;
                        textPoint.y = (topBottomLinePointsList.First().y + topBottomLinePointsList.Last().y) / 2;

                        //非页面元素文字之类直接显示
                        tempUIObj.DrawCADColorIndex = 2;
                        if (isHorizLin)
                        {
                            tempUIObj.DrawText(textPoint.x, textPoint.y, "C=" + rowBeam.ConcentratedNumber + ",L=" + rowBeam.CrossList.Count, 200, 0, 1, 2);

                        }
                        else
                        {
                            tempUIObj.DrawText(textPoint.x, textPoint.y, "C=" + rowBeam.ConcentratedNumber + ",L=" + rowBeam.CrossList.Count, 200, 90, 1, 2);
                        }
                    }

                    #endregion

                }
                #region 如果调试信息,将文件输出

                tempUIObj.SaveDwgFile(@"e:/调试显示行梁图.dwg");


                #endregion
            }

            #endregion

            #region 结束 如果是调试状态 显示结束信息

            if (Fabric.DebugStatus)
            {
                ApplicationLogHelper.Info(".................................Leave BuildBeam .................................");
            }

            #endregion
        }


    }
}
