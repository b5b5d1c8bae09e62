/*
 * Code-behind for a fire-check architecture view that finds where a room's label box can sit
 * inside an area without overlapping drawing entities, and reacts to window load, keyboard and
 * CAD-control mouse events. The label search runs crossing selections on the drawing control,
 * starting from a box centred on the area and then stepping outward in eight directions until a
 * candidate box crosses nothing. The load handler must run in its fixed order: maximise the
 * window, start the CAD control, then check the account's permission, closing the window if the
 * permission check fails. Mouse double-clicks record the click point and issue a drawing-control
 * command that depends on which step panel is visible.
 */
using ElviTia;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using GalriVia.Common;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Input;
using GalriVia.App.Views;
using GalriVia.App.Controls;
using System.Xml.Linq;

namespace GalriVia.App.Views.Architecture
{
    /// <summary>
    /// ArchitectureCheck_FireView.xaml 的交互逻辑
    /// </summary>
    public partial class ArchitectureCheck_FireView : BaseClass
    {
        /// <summary>
        /// 计算闭合区域标识位置
        /// </summary>
        private void GetCloseAreaIdentificationPosition(GalriVia.Common.EnumRelation.XZ_ERoomType areaType,AxMxDrawXLib.AxMxDrawX axMxDrawX1, MxDrawPolyline polyLine, MxDrawPoint pt1, MxDrawPoint pt2, ref MxDrawPoint outMinPoint, ref MxDrawPoint outMaxPoint)
        {
            //标识宽度A
            double areaSignWidthA = 600;
            //标识高度B
            double areaSignHeightB = 300;
            //标识偏移量C
            double areaSignOffsetC = 100;
            //是否为首层或地下室
            if (areaType == GalriVia.Common.EnumRelation.XZ_ERoomType.LC1 || areaType == GalriVia.Common.EnumRelation.XZ_ERoomType.LC2 || areaType == GalriVia.Common.EnumRelation.XZ_ERoomType.LC3)
            {
                // LC1, LC2 and LC3 area types get a wider, taller box and keep the default 100
                // step; other types use 500 by 300 with a 50 step. For example, with centre
                // (1000,1000) and a 500 by 300 box, the first left candidate spans x 700 to 1200
                // and y 850 to 1150.
                areaSignWidthA = 1600;
                areaSignHeightB = 400;                
            }
            else
            {
                areaSignWidthA = 500;
                areaSignHeightB = 300;
                areaSignOffsetC = 50;
            }
            //矩形1
            MxDrawPoint originRECT1SignPointMin = new MxDrawPoint();
            MxDrawPoint originRECT1SignPointMax = new MxDrawPoint();
            MxDrawPoint originRECT1SignCenterPoint = new MxDrawPoint();
            MxDrawPoint rect1CenterPointToLineStartPoint = new MxDrawPoint();
            MxDrawPoint rect1CenterPointToLineEndPoint = new MxDrawPoint();
            // Centre of the pt1/pt2 box. A vertical segment through it, from the lower to the
            // upper y, is used both to count crossing LINE entities and to intersect with the
            // polyline.
            originRECT1SignCenterPoint.x = (pt1.x + pt2.x) / 2;
            originRECT1SignCenterPoint.y = (pt1.y + pt2.y) / 2;
            rect1CenterPointToLineStartPoint.x = originRECT1SignCenterPoint.x;
            rect1CenterPointToLineStartPoint.y = Math.Min(pt1.y, pt2.y);
            rect1CenterPointToLineEndPoint.x = originRECT1SignCenterPoint.x;
            rect1CenterPointToLineEndPoint.y = Math.Max(pt1.y, pt2.y);
            ElviTia.MxDrawLine line = new MxDrawLine();
            line.StartPoint = rect1CenterPointToLineStartPoint;
            line.EndPoint = rect1CenterPointToLineEndPoint;
            // Crossing selection along the vertical centre segment, filtered by the resbuf to LINE
            // entities only. Its count decides whether the label is centred on the box or on the
            // polyline intersections.
            IMxDrawSelectionSet mxDrawSelectionSet = new MxDrawSelectionSet();
            MxDrawResbuf resbufLine = new MxDrawResbuf();
            resbufLine.AddStringEx("LINE", (int)Hanlder_Code.DXF_CAD_LX);
            mxDrawSelectionSet.Select2(MCAD_McSelect.mcSelectionSetCrossing, rect1CenterPointToLineStartPoint, rect1CenterPointToLineEndPoint, null, resbufLine);
            // Intersections of the polyline with the vertical centre segment, with no extension of
            // either entity. Items 0 and 1 are read below only when the selection found two or
            // more lines.
            MxDrawPoints pointss = polyLine.IntersectWith(line, MCAD_McExtendOption.mcExtendNone);
            MxDrawPoint aPoints = new MxDrawPoint();
            MxDrawPoint bPoints = new MxDrawPoint();
            // With fewer than two crossing lines the box is centred on the pt1/pt2 midpoint.
            // Otherwise it is centred on the midpoint of the first two intersection points, so
            // that it sits between the polyline's crossings.
            if (mxDrawSelectionSet.Count < 2)
            {
                aPoints.x = originRECT1SignCenterPoint.x - areaSignWidthA / 2;
                aPoints.y = originRECT1SignCenterPoint.y - areaSignHeightB / 2;
                bPoints.x = aPoints.x + areaSignWidthA;
                bPoints.y = aPoints.y + areaSignHeightB;
            }
            else
            {
                aPoints.x = (pointss.Item(0).x + pointss.Item(1).x) / 2 - areaSignWidthA / 2;
                aPoints.y = (pointss.Item(0).y + pointss.Item(1).y) / 2 - areaSignHeightB / 2;
                bPoints.x = aPoints.x + areaSignWidthA;
                bPoints.y = aPoints.y + areaSignHeightB;
            }
            // Unfiltered crossing selection over the first candidate box. A count of zero means
            // nothing crosses it, and that box is returned at once.
            IMxDrawSelectionSet mxDrawSelectionSet1 = new MxDrawSelectionSet();
            MxDrawResbuf resbufText = new MxDrawResbuf();
            mxDrawSelectionSet1.Select2(MCAD_McSelect.mcSelectionSetCrossing, aPoints, bPoints, null, null);
            if (mxDrawSelectionSet1.Count == 0)
            {
                outMinPoint = aPoints;
                outMaxPoint = bPoints;
                return;
            }
            // Index roles: 0 left, 1 upper right, 2 upper left, 3 up, 4 lower left, 5 lower right,
            // 6 right, 7 down. The a array normally holds the minimum corners and the b array the
            // maximum corners.
            MxDrawPoint[] aRect1 = { new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint() };
            MxDrawPoint[] bRect1 = { new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint(), new MxDrawPoint() };
            // One flag per direction. A flag is set once that direction's candidate leaves the
            // pt1/pt2 box, and the direction is then skipped for every later step.
            bool rect1Ok = false;
            bool rect2Ok = false;
            bool rect3Ok = false;
            bool rect4Ok = false;
            bool rect5Ok = false;
            bool rect6Ok = false;
            bool rect7Ok = false;
            bool rect8Ok = false;
            // Steps xx from 1 to 59. Within each step the directions are tried in a fixed order,
            // and the first box that crosses nothing wins via break, so earlier directions take
            // priority at equal distance.
            for (int xx = 1; xx < 60; xx++)//尝试60次
            {
                //左
                if (!rect1Ok)
                {
                    aRect1[0].x = originRECT1SignCenterPoint.x - areaSignWidthA / 2 - xx * areaSignOffsetC;
                    bRect1[0].x = aRect1[0].x + areaSignWidthA;
                    aRect1[0].y = originRECT1SignCenterPoint.y - areaSignHeightB / 2;
                    bRect1[0].y = aRect1[0].y + areaSignHeightB;
                    // The left move is abandoned once the box's left edge passes the area's
                    // smaller x. Checking only that edge lets the box still overhang the other
                    // sides.
                    if (aRect1[0].x<Math.Min(pt1.x,pt2.x))
                    {
                        rect1Ok = true;
                    }
                    else
                    {
                        IMxDrawSelectionSet mxDrawSelectionSetsArray1 = new MxDrawSelectionSet();
                        mxDrawSelectionSetsArray1.Select2(MCAD_McSelect.mcSelectionSetCrossing, aRect1[0], bRect1[0], null, null);
                        if (mxDrawSelectionSetsArray1.Count == 0)
                        {
                            outMinPoint = aRect1[0];
                            outMaxPoint = bRect1[0];
                            break;
                        }
                    }
                }
                //左上
                if (!rect2Ok)
                {
                    aRect1[2].x = originRECT1SignCenterPoint.x - areaSignWidthA / 2 - xx * areaSignOffsetC;
                    bRect1[2].x = aRect1[2].x + areaSignWidthA;
                    aRect1[2].y = originRECT1SignCenterPoint.y - areaSignHeightB / 2 + xx * areaSignOffsetC;
                    bRect1[2].y = aRect1[2].y + areaSignHeightB;
                    // Diagonal moves stop when either shifted edge leaves the area. Here that is
                    // the left edge or the top edge.
                    if (aRect1[2].x < Math.Min(pt1.x, pt2.x) || bRect1[2].y> Math.Max(pt1.y, pt2.y))
                    {
                        rect2Ok = true;
                    }
                    else
                    {
                        IMxDrawSelectionSet mxDrawSelectionSetsArray1 = new MxDrawSelectionSet();
                        mxDrawSelectionSetsArray1.Select2(MCAD_McSelect.mcSelectionSetCrossing, aRect1[2], bRect1[2], null, null);
                        if (mxDrawSelectionSetsArray1.Count == 0)
                        {
                            outMinPoint = aRect1[2];
                            outMaxPoint = bRect1[2];
                            break;
                        }
                    }
                }
                //左下
                if (!rect3Ok)
                {
                    // For lower-left the roles swap: bRect1[4] holds the minimum corner and
                    // aRect1[4] the maximum. The selection and outputs below use them in that
                    // order.
                    bRect1[4].x = originRECT1SignCenterPoint.x - areaSignWidthA / 2 - xx * areaSignOffsetC;
                    aRect1[4].x = bRect1[4].x + areaSignWidthA;
                    bRect1[4].y = originRECT1SignCenterPoint.y - areaSignHeightB / 2 - xx * areaSignOffsetC;
                    aRect1[4].y = bRect1[4].y + areaSignHeightB;
                    // Stops when the minimum corner falls left of or below the area.
                    if (bRect1[4].x < Math.Min(pt1.x, pt2.x) || bRect1[4].y < Math.Min(pt1.y,pt2.y))
                    {
                        rect3Ok = true;
                    }
                    else
                    {
                        IMxDrawSelectionSet mxDrawSelectionSetsArray1 = new MxDrawSelectionSet();
                        mxDrawSelectionSetsArray1.Select2(MCAD_McSelect.mcSelectionSetCrossing, bRect1[4], aRect1[4], null, null);
                        if (mxDrawSelectionSetsArray1.Count == 0)
                        {
                            outMinPoint = bRect1[4];
                            outMaxPoint = aRect1[4];
                            break;
                        }
                    }
                }
                //右
                if (!rect4Ok)
                {
                    // Right move; abandoned when the box's right edge passes the area's larger x.
                    aRect1[6].x = originRECT1SignCenterPoint.x - areaSignWidthA / 2 + xx * areaSignOffsetC;
                    bRect1[6].x = aRect1[6].x + areaSignWidthA;
                    aRect1[6].y = originRECT1SignCenterPoint.y - areaSignHeightB / 2;
                    bRect1[6].y = aRect1[6].y + areaSignHeightB;
                    if (bRect1[6].x > Math.Max(pt1.x,pt2.x))
                    {
                        rect4Ok = true;
                    }
                    else
                    {
                        IMxDrawSelectionSet mxDrawSelectionSetsArray1 = new MxDrawSelectionSet();
                        mxDrawSelectionSetsArray1.Select2(MCAD_McSelect.mcSelectionSetCrossing, aRect1[6], bRect1[6], null, null);
                        if (mxDrawSelectionSetsArray1.Count == 0)
                        {
                            outMinPoint = aRect1[6];
                            outMaxPoint = bRect1[6];
                            break;
                        }
                    }
                }
                //斜上
                if (!rect5Ok)
                {
                    // Upper-right diagonal, shifting by the same amount in x and y. At xx = 2 with
                    // a step of 50 the box moves 100 right and 100 up.
                    aRect1[1].x = originRECT1SignCenterPoint.x - areaSignWidthA / 2 + xx * areaSignOffsetC;
                    bRect1[1].x = aRect1[1].x + areaSignWidthA;
                    aRect1[1].y = originRECT1SignCenterPoint.y - areaSignHeightB / 2 + xx * areaSignOffsetC;
                    bRect1[1].y = aRect1[1].y + areaSignHeightB;
                    if (bRect1[1].x > Math.Max(pt1.x, pt2.x) || bRect1[1].y >  Math.Max(pt1.y, pt2.y))
                    {
                        rect5Ok = true;
                    }
                    else
                    {
                        IMxDrawSelectionSet mxDrawSelectionSetsArray1 = new MxDrawSelectionSet();
                        mxDrawSelectionSetsArray1.Select2(MCAD_McSelect.mcSelectionSetCrossing, aRect1[1], bRect1[1], null, null);
                        if (mxDrawSelectionSetsArray1.Count == 0)
                        {
                            outMinPoint = aRect1[1];
                            outMaxPoint = bRect1[1];
                            break;
                        }
                    }
                }
                // Lower-right diagonal; abandoned when the right edge passes the area or the
                // bottom edge falls below it.
                if (!rect6Ok)
                {                    
                    aRect1[5].x = originRECT1SignCenterPoint.x - areaSignWidthA / 2 + xx * areaSignOffsetC;
                    bRect1[5].x = aRect1[5].x + areaSignWidthA;
                    aRect1[5].y = originRECT1SignCenterPoint.y - areaSignHeightB / 2 - xx * areaSignOffsetC;
                    bRect1[5].y = aRect1[5].y + areaSignHeightB;
                    if (bRect1[5].x > Math.Max(pt1.x,pt2.x) || aRect1[5].y<Math.Min(pt1.y,pt2.y))
                    {
                        rect6Ok = true;
                    }
                    else
                    {
                        IMxDrawSelectionSet mxDrawSelectionSetsArray1 = new MxDrawSelectionSet();
                        mxDrawSelectionSetsArray1.Select2(MCAD_McSelect.mcSelectionSetCrossing, aRect1[5], bRect1[5], null, null);
                        if (mxDrawSelectionSetsArray1.Count == 0)
                        {
                            outMinPoint = aRect1[5];
                            outMaxPoint = bRect1[5];
                            break;
                        }
                    }
                }
                //上
                if (!rect7Ok)
                {                    
                    // Straight up and straight down keep the centred x and move only in y.
                    aRect1[3].x = originRECT1SignCenterPoint.x - areaSignWidthA / 2;
                    bRect1[3].x = aRect1[3].x + areaSignWidthA;
                    aRect1[3].y = originRECT1SignCenterPoint.y - areaSignHeightB / 2 + xx * areaSignOffsetC;
                    bRect1[3].y = aRect1[3].y + areaSignHeightB;
                    if (bRect1[3].y > Math.Max(pt1.y, pt2.y))
                    {
                        rect7Ok = true;
                    }
                    else
                    {
                        IMxDrawSelectionSet mxDrawSelectionSetsArray1 = new MxDrawSelectionSet();
                        mxDrawSelectionSetsArray1.Select2(MCAD_McSelect.mcSelectionSetCrossing, aRect1[3], bRect1[3], null, null);
                        if (mxDrawSelectionSetsArray1.Count == 0)
                        {
                            outMinPoint = aRect1[3];
                            outMaxPoint = bRect1[3];
                            break;
                        }
                    }
                }
                //下
                if (!rect8Ok)
                {
                    aRect1[7].x = originRECT1SignCenterPoint.x - areaSignWidthA / 2;
                    bRect1[7].x = aRect1[7].x + areaSignWidthA;
                    aRect1[7].y = originRECT1SignCenterPoint.y - areaSignHeightB / 2 - xx * areaSignOffsetC;
                    bRect1[7].y = aRect1[7].y + areaSignHeightB;
                    if (aRect1[7].y < Math.Min(pt1.y, pt2.y))
                    {
                        rect8Ok = true;
                    }
                    else
                    {
                        IMxDrawSelectionSet mxDrawSelectionSetsArray1 = new MxDrawSelectionSet();
                        mxDrawSelectionSetsArray1.Select2(MCAD_McSelect.mcSelectionSetCrossing, aRect1[7], bRect1[7], null, null);
                        if (mxDrawSelectionSetsArray1.Count == 0)
                        {
                            outMinPoint = aRect1[7];
                            outMaxPoint = bRect1[7];
                            break;
                        }
                    }
                }
            }
            // This runs whether or not the loop broke on a free box. When the left, right, up and
            // down flags are all set, the outputs become pt1 and pt2, the whole area, even if a
            // diagonal box was found. The non-short-circuit & operators still give a plain AND on
            // bools.
            if (rect1Ok & rect4Ok & rect7Ok & rect8Ok)
            {
                outMinPoint = pt1;
                outMaxPoint = pt2;
            }
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            // Opens the hidden grid popup only for an exact Ctrl+H (no other modifiers held) and
            // only while isDebugStatus is set.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.H && isDebugStatus)
            {
                pop_gridview.IsOpen = true;
            }
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //设置窗口为全屏
            SetMaxmizeWindow();
            //初始化CAD组件
            InitAxMxDrawX();
            //检查当前账户权限
            CheckUserPowerInfo();
            // parsePower is run when the permission code is not 200 or fewer than 31 days remain.
            // The code is then checked again, so the window closes only if the permission is still
            // not 200 afterwards.
            if (powerCode != 200 || powerExpDays <= 30)
                parsePower();
            if (powerCode != 200)
                this.Close();
            //进度事件订阅
            GalriVia.Common.Fabric.SetProgessBar += SetProgressBarValue;
        }


        /// <summary>
        /// 组件事件
        /// </summary>
        private void AxMxDrawX_MouseEvent(object sender, AxMxDrawXLib._DMxDrawXEvents_MouseEventEvent e)
        {
            //鼠标按下
            if (e.lType == 1)
            {
                //预处理阶段
                if (Step_Pretreated.Visibility == Visibility.Visible)
                {
                    //清除图纸
                    CheckClearType();
                }
            }
            //鼠标左键双击
            if (e.lType == 2)
            {
                //选择图框
                if (Step_SelectDrawing.Visibility == Visibility.Visible)
                {
                    // The double-click position is saved on the instance field before the picking
                    // command is issued. The return keeps the pretreatment branch from also acting
                    // on the same double-click when both panels are visible.
                    this.mouseLeftButtonDownPoint.X = e.dX;
                    this.mouseLeftButtonDownPoint.Y = e.dY;

                    this.axMxDrawX.DoCommand((short)CommandEx.PickBoxObject);
                    return;
                }
                //预处理
                if (Step_Pretreated.Visibility == Visibility.Visible)
                {
                    // IsChecked is a nullable bool, so comparing with true treats null as
                    // unchecked. Rectangle deletion is issued only when that radio button is
                    // selected.
                    if (rb_deleteAsRectangle.IsChecked == true)
                    {
                        this.mouseLeftButtonDownPoint.X = e.dX;
                        this.mouseLeftButtonDownPoint.Y = e.dY;
                        this.axMxDrawX.DoCommand((short)CommandEx.DeleteAsRectangle);
                    }
                }
            }
        }
    }
}
