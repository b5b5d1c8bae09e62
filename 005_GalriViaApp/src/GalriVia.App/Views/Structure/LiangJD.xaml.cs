/*
 * Handles the events of two side-by-side drawing controls used to compare drawings: commands
 * raised by the second control, load completion of either control, and entity selection in either
 * control. The rectangle-selection command prepares the second drawing in stages. Each stage
 * selects the rectangle again because the stage before it erased or added entities. Together they
 * remove hidden content, explode blocks and referenced files, break up proxy entities, polylines
 * and multiline text, and drop out-of-range or unsupported entities. The survivors go into
 * allEntitysDict2, and their overall extents go into the shared Commons bounds. The two load
 * handlers each rebuild a chunked user-data string and set a flag and sign, so whichever finishes
 * second binds the results when both signs match, or opens the selection prompt when neither
 * drawing has data.
 */
using AxMxDrawXLib;
using ElviTia;
using Newtonsoft.Json;
using GalriVia.App.CAD;
using GalriVia.App.Common;
using GalriVia.App.Controls;
using GalriVia.App.Model;
using GalriVia.App.Views.Pop;
using GalriVia.Common;
using GalriVia.Common.Entity;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace GalriVia.App.Views.Structure
{
	/// <summary>
	/// LiangJD.xaml 的交互逻辑
	/// </summary>
	public partial class LiangJD : BaseClass
    {
        #region 事件

        /// <summary>
        /// 两张图纸对比的功能监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandNotice2(object sender, _DMxDrawXEvents_ImplementCommandEventEvent e)
        {
            // The command id is matched against eCommandType values. The DeleteStep id is handled
            // after the switch, so a case that returns early never reaches that block.
            var type = e.iCommandId;
            switch (type)
            {
                case (short)eCommandType.SelectMask://自定义选择范围
                    MxDrawPoint pntFirst0 = new MxDrawPoint();
                    MxDrawPoint pntSecond0 = new MxDrawPoint();
                    pntFirst0.x = mouseLeftButtonDownPoint.X;
                    pntFirst0.y = mouseLeftButtonDownPoint.Y;
                    // The first corner is the last left-button-down point and the user picks the
                    // opposite corner. Nothing runs unless that pick returns true.
                    if (OCXUI.SelectAnotherPointForRectangle(ref pntFirst0, ref pntSecond0))
                    {
                        // Any earlier mask on the second control is cleared before a new one is
                        // drawn. The same clearMask(2) call undoes the mask on every early return
                        // below.
                        clearMask(2);
                        string pgString = "正在初始化框选内容，";
                        Ini ini = new Ini(GalriVia.App.Common.Commons.INI_FILE);
                        // Setting/Path in the ini file is a comma-separated list of directories,
                        // searched later for referenced block files. Blank entries are skipped
                        // there.
                        string[] path = ini.Read("Setting", "Path").Split(',');
                        //存储当前Ocx中已有的图元
                        allEntitysDict2.Clear();
                        try
                        {
                            MxDrawPoint pntSecond = new MxDrawPoint();
                            // pntSecond becomes the lower-left corner and pntfirst the
                            // upper-right, whatever order the user clicked in. Clicks at (100,
                            // 900) and (700, 200) give pntSecond (100, 200) and pntfirst (700,
                            // 900). Every later range check relies on this ordering.
                            pntSecond.x = pntFirst0.x > pntSecond0.x ? pntSecond0.x : pntFirst0.x;
                            pntSecond.y = pntFirst0.y > pntSecond0.y ? pntSecond0.y : pntFirst0.y;
                            MxDrawPoint pntfirst = new MxDrawPoint();
                            pntfirst.x = pntFirst0.x < pntSecond0.x ? pntSecond0.x : pntFirst0.x;
                            pntfirst.y = pntFirst0.y < pntSecond0.y ? pntSecond0.y : pntFirst0.y;

                            List<string> strSameList = new List<string>();
                            // Margin in drawing units added on every side when zooming to the
                            // selection.
                            double buffer = 1000;

                            MxDrawDatabase db = (MxDrawDatabase)axMxDrawX2.GetDatabase();
                            MxDrawSelectionSet ssWhole = null;

                            // The shared extents start at the opposite extremes, so the first
                            // entity measured at the end of this handler replaces all four values.
                            GalriVia.App.Common.Commons.m_AXMinX_Book = double.MaxValue;
                            GalriVia.App.Common.Commons.m_AXMinY_Book = double.MaxValue;
                            GalriVia.App.Common.Commons.m_AXMaxX_Book = double.MinValue;
                            GalriVia.App.Common.Commons.m_AXMaxY_Book = double.MinValue;

                            // The outline follows the corners as clicked and returns to the first,
                            // giving a closed path for DrawPathToHatch to fill.
                            axMxDrawX2.PathMoveTo(pntFirst0.x, pntFirst0.y);
                            axMxDrawX2.PathLineTo(pntFirst0.x, pntSecond0.y);
                            axMxDrawX2.PathLineTo(pntSecond0.x, pntSecond0.y);
                            axMxDrawX2.PathLineTo(pntSecond0.x, pntFirst0.y);
                            axMxDrawX2.PathLineTo(pntFirst0.x, pntFirst0.y);
                            axMxDrawX2.DrawCADColorIndex = 5;
                            var handleNumber = axMxDrawX2.DrawPathToHatch(1.0);

                            MxDrawResbuf xa = new MxDrawResbuf();
                            // The hatch is kept in the mxDrawMask2 field and given a transparency
                            // value of 50 through a resbuf.
                            mxDrawMask2 = (MxDrawEntity)(axMxDrawX2.ObjectIdToObject(handleNumber));
                            xa.AddLong(50);
                            mxDrawMask2.SetProp("transparency", xa);
                            axMxDrawX2.UpdateDisplay();
                            //mask缩放
                            axMxDrawX2.ZoomWindow(pntSecond.x - buffer, pntSecond.y - buffer, pntfirst.x + buffer, pntfirst.y + buffer);
                            #region 进度条
                            // The progress window is owned by this window and centred on it.
                            // SetProgessBar takes the message and a percentage, and each stage
                            // below reports within its own range.
                            progressBarView.Owner = this;
                            progressBarView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 1);
                            progressBarView.ShowInTaskbar = false;
                            progressBarView.Show();
                            #endregion

                            MxDrawLayerTable layTbl = db.GetLayerTable();
                            #region 关闭隐藏图层，解锁锁定图层
                            // Layer 0 is switched on before the loop, so its entities are never
                            // erased by the loop even if it was off.
                            MxDrawLayerTableRecord lay = layTbl.GetAt("0", true);
                            if (lay != null)
                            {
                                lay.IsOff = false;
                            }
                            // Each layer that is off loses every entity on it across the whole
                            // drawing, not only inside the rectangle. Each locked layer is
                            // unlocked, since the later stages erase and add entities on whatever
                            // layer they find.
                            MxDrawLayerTableIterator iter = layTbl.NewIterator();
                            if (iter != null)
                            {
                                while (!iter.Done())
                                {
                                    MxDrawLayerTableRecord layer = iter.GetRecord();
                                    if (layer.IsOff)
                                    {
                                        //删除隐藏图层上的全部图元
                                        MxDrawSelectionSet ss = (MxDrawSelectionSet)new MxDrawSelectionSet();
                                        MxDrawResbuf resb = (MxDrawResbuf)new MxDrawResbuf();
                                        resb.AddStringEx(layer.Name, (int)(eMcDxfCodeType.kDxfLayerName));
                                        // mcSelectionSetAll with a layer-name filter collects
                                        // every entity of that layer.
                                        ss.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, resb);
                                        for (int j = 0; j < ss.Count; j++)
                                        {
                                            MxDrawEntity dyt = ss.Item(j);
                                            dyt.Erase();
                                        }
                                    }
                                    else if (layer.IsLocked)
                                    {
                                        layer.IsLocked = false;
                                    }
                                    // Advances to the next layer record; without this step the
                                    // loop would not end.
                                    iter.Step(true, false);
                                }
                            }
                            #endregion
                            GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 2);
                            // The selection is refused when the diagonal between the clicked
                            // corners is under 5000 units. A 3000 by 3000 rectangle has a diagonal
                            // of about 4243 and is refused. This check runs after the hidden-layer
                            // cleanup, so those erasures stay even when the selection is refused.
                            if (pntSecond0 == null || pntFirst0 == null || pntSecond0.DistanceTo(pntFirst0) < 5000)
                            {
                                progressBarView.Hide();
                                MessageBox.Show("框选的范围太小，请框选一张完整的图纸进行审查", "提示");
                                clearMask(2);
                                return;
                            }

                            #region 选出框选区内所有实体,不可见图层干掉
                            // This pass erases entities in the rectangle that are invisible or
                            // whose layer is off.
                            ssWhole = GetRectEnt(axMxDrawX2, pntSecond, pntfirst);
                            for (int e02 = 0; e02 < ssWhole.Count; e02++)
                            {
                                // Integer arithmetic spreads this pass over 2 to 10 percent. With
                                // 40 entities, entity 20 reports 2 + 20 * 8 / 40 = 6.
                                GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 2 + e02 * (10 - 2) / ssWhole.Count);
                                MxDrawEntity entity = ssWhole.Item(e02);
                                if (!entity.Visible)
                                {
                                    entity.Erase();
                                    continue;
                                }
                                else if (((MxDrawDatabase)axMxDrawX2.GetDatabase()).GetLayerTable().GetAt(entity.Layer, true).IsOff == true)
                                {
                                    entity.Erase();
                                    continue;
                                }
                            }
                            // The rectangle is selected again because the earlier set would still
                            // list the erased entities.
                            ssWhole = GetRectEnt(axMxDrawX2, pntSecond, pntfirst);
                            if (ssWhole == null)
                            {
                                progressBarView.Hide();
                                MessageBox.Show("没有框选任何内容，请框选一张完整的图纸进行审查", "提示");
                                clearMask(2);
                                return;
                            }
                            #endregion

                            #region 检查是否存在天正数据
                            //判断是否有天正数据
                            if (hasTianZhenObject(axMxDrawX2))
                            {
                                // The progress window is hidden while the user answers. Any answer
                                // but Yes clears the mask and stops the preparation.
                                progressBarView.Hide();
                                if (MessageBox.Show("检测到天正内容，由于天正数据为加密格式无法正常读取，建议将图纸转为T3格式后再审查，继续审查可能导致审查结果不准确，是否需要继续？",
                                    "警告", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                                {
                                    clearMask(2);
                                    return;
                                }
                                else
                                {
                                    // On Yes the progress window returns, and the window holding
                                    // Grid_Title is brought back to the foreground.
                                    progressBarView.Show();
                                    SetForegroundWindow((int)((HwndSource)HwndSource.FromVisual(Grid_Title)).Handle);
                                }

                            }
                            #endregion
                            GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 11);
                            #region 块解析
                            // Block stage, reporting 11 to 21 percent.
                            ssWhole = GetRectEnt(axMxDrawX2, pntSecond, pntfirst);
                            // Block errors are collected instead of stopping the loop, so every
                            // block is tried before a single error message is shown.
                            bool isCopyErrorExp = false;
                            for (int blk = 0; blk < ssWhole.Count; blk++)
                            {
                                GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 11 + blk * (21 - 11) / ssWhole.Count);
                                MxDrawEntity ellk = ssWhole.Item(blk);
                                if (ellk is MxDrawBlockReference)
                                {
                                    try
                                    {
                                        MxDrawBlockReference bf = ellk as MxDrawBlockReference;
                                        // The block record's pathName property lists the file
                                        // paths recorded for the block. When it is null or empty,
                                        // only the explode at the end of this branch runs.
                                        MxDrawResbuf boFile = bf.BlockTableRecord.GetProp("pathName");
                                        if (boFile != null && boFile.Count > 0)
                                        {
                                            for (int fb = 0; fb < boFile.Count; fb++)
                                            {
                                                string paths = boFile.AtString(fb);
                                                if (!string.IsNullOrWhiteSpace(paths))
                                                {
                                                    string endPath = string.Empty;
                                                    string endPath2 = string.Empty;
                                                    // Only the file name is kept, with a leading
                                                    // backslash. A stored path ending in ref\a.dwg gives
                                                    // \a.dwg, and a bare a.dwg also gives \a.dwg.
                                                    if (paths.IndexOf("\\") != -1)
                                                    {
                                                        endPath2 = paths.Substring(paths.LastIndexOf("\\"));
                                                    }
                                                    else
                                                    {
                                                        endPath2 = "\\" + paths;
                                                    }

                                                    if (path != null && path.Length > 0)
                                                    {
                                                        // Each configured directory is tried in turn. With
                                                        // Path set to dir1,dir2 the candidates are
                                                        // dir1\a.dwg and dir2\a.dwg. Every candidate that
                                                        // exists is inserted, so a file present in both
                                                        // directories is inserted twice.
                                                        for (int fi = 0; fi < path.Length; fi++)
                                                        {
                                                            if (!string.IsNullOrWhiteSpace(path[fi]))
                                                            {
                                                                endPath = path[fi] + endPath2;
                                                                if (System.IO.File.Exists(endPath))
                                                                {
                                                                    // A fresh GUID gives each inserted file its own
                                                                    // block name, so repeated inserts of the same file
                                                                    // never share a name.
                                                                    string ntName2 = "xzBlk" + Guid.NewGuid().ToString();
                                                                    //加载Nt时会存在实体数据读取不到的情况，导致UI上无法正常响应选中，故在此处已经对Nt进行读取，这样在
                                                                    //对象化是可以正常读取
                                                                    if (axMxDrawX2.InsertBlock(endPath, ntName2) != 0)
                                                                    {
                                                                        // The new reference takes the original's position,
                                                                        // its x scale factor as the single scale, and its
                                                                        // rotation. It is then exploded with the same
                                                                        // directory list.
                                                                        var ntHandle = axMxDrawX2.DrawBlockReference(bf.Position.x, bf.Position.y, ntName2, bf.ScaleFactors.sx, bf.Rotation);
                                                                        var blk2 = (MxDrawBlockReference)axMxDrawX2.ObjectIdToObject(ntHandle);
                                                                        if (blk2 != null)
                                                                        {
                                                                            ExplodBlock(axMxDrawX2, blk2, path);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                }



                                            }
                                        }

                                        // The original reference is exploded in every case,
                                        // whether or not any file was found.
                                        ExplodBlock(axMxDrawX2, ellk as MxDrawBlockReference, path);

                                    }
                                    catch (Exception ex)
                                    {
                                        ApplicationLogHelper.Error(ex);
                                        isCopyErrorExp = true;
                                    }
                                }
                            }
                            // Any block failure aborts the preparation after the loop, with the
                            // mask cleared. Content already exploded stays in the drawing.
                            if (isCopyErrorExp)
                            {
                                progressBarView.Hide();
                                MessageBox.Show("处理图块或外部参照时遇到错误，请按照以下提示，选择任意一种方式进行修复：" +
                                                "\n1、关闭青禾客户端并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件" +
                                                "\n2、卸载青禾客户端并退出杀毒软件，然后重新安装青禾客户端最新版本" +
                                                "\n\n如通过以上措施仍不能修复，请在青禾客户端公众号或官方群内联系客服获取支持", "错误提示");
                                clearMask(2);
                                return;
                            }
                            #endregion

                            #region 代理实体解析
                            // Proxy entity stage, reporting 21 to 30 percent.
                            ssWhole = GetRectEnt(axMxDrawX2, pntSecond, pntfirst);
                            bool isPxExp = false;
                            for (int fht = 0; fht < ssWhole.Count; fht++)
                            {
                                GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 21 + fht * (30 - 21) / ssWhole.Count);

                                // The try is per entity, so one failing proxy does not stop the
                                // rest. Any failure still aborts after the loop.
                                try
                                {
                                    MxDrawEntity ell = ssWhole.Item(fht);

                                    if (ell is MxDrawProxyEntity)
                                    {
                                        //解析天正Node，以便能获取到天正节点数据
                                        ExpProxyEnt(axMxDrawX2, ell as MxDrawProxyEntity);

                                    }
                                }
                                catch (Exception ex)
                                {
                                    ApplicationLogHelper.Error(ex);
                                    isPxExp = true;
                                }

                            }
                            if (isPxExp)
                            {
                                progressBarView.Hide();
                                MessageBox.Show("处理代理实体时遇到错误，请按照以下提示，选择任意一种方式进行修复：" +
                                                "\n1、关闭青禾客户端并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件" +
                                                "\n2、卸载青禾客户端并退出杀毒软件，然后重新安装青禾客户端最新版本" +
                                                "\n\n如通过以上措施仍不能修复，请在青禾客户端公众号或官方群内联系客服获取支持", "错误提示");
                                clearMask(2);
                                return;
                            }
                            #endregion
                            #region 爆炸分解用于迭加的图形
                            // Polyline stage, reporting 30 to 45 percent.
                            ssWhole = GetRectEnt(axMxDrawX2, pntSecond, pntfirst);
                            bool isPolyLineErr = false;
                            for (int fh = 0; fh < ssWhole.Count; fh++)
                            {
                                GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 30 + fh * (45 - 30) / ssWhole.Count);
                                MxDrawEntity em = ssWhole.Item(fh);
                                //强制爆炸多段线,忽略填充
                                if (em is MxDrawPolyline)
                                {
                                    try
                                    {
                                        // Errors here set the flag without logging, and abort
                                        // after the loop the same way.
                                        expPolyLine(axMxDrawX2, em as MxDrawPolyline);

                                    }
                                    catch (Exception)
                                    {

                                        isPolyLineErr = true;
                                    }

                                }
                            }
                            if (isPolyLineErr)
                            {
                                progressBarView.Hide();
                                MessageBox.Show("处理多义线时遇到错误，请按照以下提示，选择任意一种方式进行修复：" +
                                                "\n1、关闭青禾客户端并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件" +
                                                "\n2、卸载青禾客户端并退出杀毒软件，然后重新安装青禾客户端最新版本" +
                                                "\n\n如通过以上措施仍不能修复，请在青禾客户端公众号或官方群内联系客服获取支持", "错误提示");
                                clearMask(2);
                                return;
                            }
                            #endregion
                            #region 爆炸处理文字内容
                            // Multiline text stage, reporting 45 to 65 percent.
                            ssWhole = GetRectEnt(axMxDrawX2, pntSecond, pntfirst);
                            for (int ft = 0; ft < ssWhole.Count; ft++)
                            {
                                GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 45 + ft * (65 - 45) / ssWhole.Count);
                                MxDrawEntity entEach = ssWhole.Item(ft);
                                #region 文字
                                if (entEach is MxDrawMText)
                                {
                                    MxDrawMText mt = (MxDrawMText)entEach;
                                    MxDrawDatabase dtFile = (MxDrawDatabase)axMxDrawX2.GetDatabase();
                                    // The ExplodeEx property returns the pieces of the multiline
                                    // text as objects. Each piece is drawn as a new entity and
                                    // given the original's layer, colour index and text style.
                                    MxDrawResbuf file = mt.GetProp("ExplodeEx");
                                    for (int ddf = 0; ddf < file.Count; ddf++)
                                    {
                                        MxDrawMcDbObject objs = file.AtObject(ddf);
                                        if (objs != null)
                                        {
                                            // A piece that fails to draw or convert is skipped,
                                            // and the loop goes on to the next piece.
                                            try
                                            {
                                                long newMTHandB = axMxDrawX2.DrawEntity(objs);
                                                MxDrawEntity ent = (MxDrawEntity)axMxDrawX2.ObjectIdToObject(newMTHandB);
                                                ent.Layer = mt.Layer;
                                                ent.colorIndex = mt.colorIndex;
                                                ent.TextStyle = mt.TextStyle;
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    // The original is erased after its pieces are drawn, including
                                    // when none of them could be drawn.
                                    entEach.Erase();
                                }
                                #endregion
                            }
                            #endregion
                            #region 清除超出范围的图元判断是否隐藏并存图元
                            // Range stage, reporting 65 to 80 percent.
                            ssWhole = GetRectEnt(axMxDrawX2, pntSecond, pntfirst);

                            for (int e04 = 0; e04 < ssWhole.Count; e04++)
                            {
                                GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 65 + e04 * (80 - 65) / ssWhole.Count);
                                MxDrawEntity entity = ssWhole.Item(e04);

                                // GetBoundingBox2 returns the box's corner points. When it returns
                                // null, the entity counts as inside the rectangle.
                                MxDrawPoints pts = entity.GetBoundingBox2();
                                bool isVaild = true;
                                if (pts != null)
                                {
                                    for (int pts2 = 0; pts2 < pts.Count; pts2++)
                                    {
                                        // Any corner outside the rectangle marks the entity as out
                                        // of range. With the rectangle (100, 200)–(700, 900), an
                                        // entity whose box reaches x = 750 fails.
                                        if (pts.Item(pts2).x < pntSecond.x || pts.Item(pts2).x > pntfirst.x ||
                                            pts.Item(pts2).y < Math.Min(pntSecond.y, pntfirst.y) || pts.Item(pts2).y > Math.Max(pntSecond.y, pntfirst.y ))
                                        {
                                            isVaild = false;
                                            break;
                                        }
                                    }
                                }

                                // An out-of-range entity is only recorded, never erased. An
                                // in-range entity is kept when it is a line, arc, circle, curve,
                                // ellipse, single-line text, hatch, solid or aligned dimension,
                                // and erased otherwise.
                                if (!isVaild)
                                {
                                    // Handles in strSameList are kept out of allEntitysDict2 and
                                    // out of the extents below.
                                    strSameList.Add(entity.handle);
                                    continue;
                                }
                                else if (entity is MxDrawLine || entity is MxDrawArc || entity is MxDrawCircle || entity is MxDrawCurve ||
                                    entity is MxDrawEllipse || entity is MxDrawText || entity is MxDrawHatch || entity is MxDrawSolid ||
                                    entity is MxDrawDimAligned)
                                {
                                    continue;
                                }
                                else
                                {
                                    entity.Erase();
                                    // The display is refreshed after each erase.
                                    axMxDrawX2.UpdateDisplay();
                                }

                            }
                            #endregion
                            ssWhole = GetRectEnt(axMxDrawX2, pntSecond, pntfirst);
                            // Fewer than 10 entities left after all the cleanup counts as too
                            // little content. Out-of-range entities still count toward the 10
                            // here.
                            if (ssWhole.Count < 10)
                            {
                                progressBarView.Hide();
                                MessageBox.Show("框选的内容太少，请框选一张完整的图纸进行审查", "提示");
                                clearMask(2);
                                return;
                            }
                            #region 存在审图对象
                            //存在审图对象
                            for (int dft = 0; dft < ssWhole.Count; dft++)
                            {
                                // Final stage, reporting 80 to 100 percent.
                                GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 80 + dft * (100 - 80) / ssWhole.Count);
                                MxDrawEntity entity = ssWhole.Item(dft);
                                // Every entity not recorded as out of range is stored under its
                                // handle and widens the shared extents.
                                if (!strSameList.Contains(entity.handle))
                                {
                                    allEntitysDict2.Add(entity.handle, entity);
                                    #region 计算包围盒
                                    MxDrawPoint mxDPS, mxDPE;
                                    // mxDPS is compared against the minimums and mxDPE against the
                                    // maximums. An entity with no box is still stored but leaves
                                    // the extents unchanged.
                                    entity.GetBoundingBox(out mxDPS, out mxDPE);
                                    if (mxDPS != null && mxDPE != null)
                                    {
                                        // For boxes (0, 0)–(10, 5) and (-3, 2)–(8, 9), the extents
                                        // end as minimum (-3, 0) and maximum (10, 9).
                                        GalriVia.App.Common.Commons.m_AXMinX_Book  = mxDPS.x < GalriVia.App.Common.Commons.m_AXMinX_Book  ? mxDPS.x : GalriVia.App.Common.Commons.m_AXMinX_Book ;
                                        GalriVia.App.Common.Commons.m_AXMinY_Book  = mxDPS.y < GalriVia.App.Common.Commons.m_AXMinY_Book  ? mxDPS.y : GalriVia.App.Common.Commons.m_AXMinY_Book ;
                                        GalriVia.App.Common.Commons.m_AXMaxX_Book  = mxDPE.x > GalriVia.App.Common.Commons.m_AXMaxX_Book  ? mxDPE.x : GalriVia.App.Common.Commons.m_AXMaxX_Book ;
                                        GalriVia.App.Common.Commons.m_AXMaxY_Book  = mxDPE.y > GalriVia.App.Common.Commons.m_AXMaxY_Book  ? mxDPE.y : GalriVia.App.Common.Commons.m_AXMaxY_Book ;
                                    }
                                    #endregion
                                }

                            }
                            #endregion
                            //图纸比较中需要设置OrthoMode为0，否则validPoint.DistanceTo在图纸比较模式下永远等一True
                            axMxDrawX2.SetSysVarLong("ORTHOMODE", 0);
                            GalriVia.Common.Fabric.SetProgessBar.Invoke(pgString, 100);
                            progressBarView.Hide();
                            // isJssSelect is set and openParam called only on this fully
                            // successful path.
                            isJssSelect = true;
                            openParam();
                        }
                        catch (Exception ex)
                        {
                            // Any unexpected error is logged, the mask removed and the progress
                            // window hidden. No message is shown to the user.
                            ApplicationLogHelper.Error(ex);
                            clearMask(2);
                            progressBarView.Hide();
                            return;
                        }
                    }
                    break;
                case (short)eCommandType.SelectDeleteEnt://从图纸中删除局部内容
                    #region 执行原有命令
                    // The user picks one entity. A cancelled pick clears lastClearTypeString and
                    // ends the repeat.
                    MxDrawEntity e2 = OCXUI.SelectEnt("请选择要删除的图元");
                    if (e2 == null)
                    {
                        lastClearTypeString = String.Empty;
                        return;
                    }
                    else
                    {
                        // After the entity or its layer is removed, the same command is issued
                        // again. This lets the user keep deleting until a pick is cancelled.
                        DeleteEntOrLayer(e2, this.axMxDrawX2);
                        axMxDrawX2.DoCommand((short)eCommandType.SelectDeleteEnt);
                        closeListOCX.Add("jisuanshu");
                    }
                    #endregion
                    break;
                case (short)eCommandType.UnDoStep2://后退一步
                    MxDrawResbuf outRb = (MxDrawResbuf)new MxDrawResbuf();
                    // Undo works by sending the U command string to the second control.
                    axMxDrawX2.SendStringToExecuteFun("U", outRb);
                    break;
                default:
                    break;
            }

            //框选删除第二张图纸中的图元
            if (isDeleteStep && type == (short)eCommandType.DeleteStep)
            {
                // Box deletion runs outside the switch, and only while isDeleteStep is set. Its
                // rectangle starts at the last left-button-down point.
                MxDrawPoint point1 = new MxDrawPoint();
                MxDrawPoint point2 = new MxDrawPoint();
                point1.x = mouseLeftButtonDownPoint.X;
                point1.y = mouseLeftButtonDownPoint.Y;
                if (OCXUI.SelectAnotherPointForRectangle(ref point1, ref point2))
                {
                    // Nothing is deleted unless the rectangle option is checked and the two
                    // corners differ.
                    if (rb_deleteAsRectangle.IsChecked != true || point1 == null || point2 == null || (point1.x == point2.x && point1.y == point2.y))
                    {
                        return;
                    }
                    // max_X and max_Y take the smaller coordinates, and min_X and min_Y the larger
                    // ones.
                    double max_X = point1.x > point2.x ? point2.x : point1.x;
                    double max_Y = point1.y > point2.y ? point2.y : point1.y;
                    double min_X = point1.x < point2.x ? point2.x : point1.x;
                    double min_Y = point1.y < point2.y ? point2.y : point1.y;
                    MxDrawPoint drawPoint1 = new MxDrawPoint();
                    MxDrawPoint drawPoint2 = new MxDrawPoint();
                    // The window shrinks by 2 units on every side. Corners (0, 0) and (100, 50)
                    // give a crossing window from (2, 2) to (98, 48).
                    drawPoint1.x = max_X + 2;
                    drawPoint1.y = max_Y + 2;
                    drawPoint2.x = min_X - 2;
                    drawPoint2.y = min_Y - 2;
                    //选取第二张图纸框选区的图元
                    MxDrawSelectionSet selectionSet = OCXDATA.GetEntsBySSetByWindowCrossing(drawPoint1, drawPoint2);
                    if (selectionSet != null)
                    {
                        // Each entity in the crossing window goes to DeleteEntOrLayer, the same
                        // path as single-entity deletion.
                        for (int i = 0; i < selectionSet.Count; i++)
                        {
                            MxDrawEntity ent = selectionSet.Item(i);
                            DeleteEntOrLayer(ent, this.axMxDrawX2);
                        }
                    }
                    // jisuanshu is added to closeListOCX even when the window held no entities.
                    closeListOCX.Add("jisuanshu");
                }

            }

            
        }
        /// <summary>
        /// 第一张图纸Ocx加图完成后加载底层信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void openFileComplete(object sender, EventArgs e)
        {
            #region 加载图纸完成后配置底层系统
            // The first completed load shows the drawing host grid and hides its placeholder
            // panel.
            if (Grid_windowsFormHost.Visibility != System.Windows.Visibility.Visible)
            {
                Pannel_windowsFormHost.Visibility = System.Windows.Visibility.Hidden;
                Grid_windowsFormHost.Visibility = System.Windows.Visibility.Visible;
            }
            //扩展数据达到一定长度会分割，通过信息单元个数完成数据取值,Ocx最多存储507字符串的自定义扩展,故通过计算补偿每个系统扩展的个数完成总数的提高
            string jssOpenFile2 = string.Empty;
            //判断是否鉴定文件
            string pjtValue = OCXUI.ReadUserData(axMxDrawX, "xzjsscount");
            // With no xzjsscount entry, the data comes from the single xzstjss entry. Otherwise
            // xzjsscount gives the number of chunks, xzstjss0, xzstjss1 and so on, joined in
            // order. A count of 3 reads three entries, and a count of 0 leaves the string empty,
            // so the no-data branch runs.
            if (string.IsNullOrEmpty(pjtValue))
            {
                jssOpenFile2 = OCXUI.ReadUserData(axMxDrawX, "xzstjss");
            }
            else
            {
                int ss = System.Convert.ToInt32(pjtValue);
                for (int jsscount = 0; jsscount < ss; jsscount++)
                {
                    jssOpenFile2 += OCXUI.ReadUserData(axMxDrawX, "xzstjss" + jsscount);
                }
            }
            // The control is made current before ExApp_RotatePaper runs, the view switches to
            // model space and the display is redrawn.
            axMxDrawX.MakeCurrentOcx();

            axMxDrawX.Cal("ExApp_RotatePaper");
            if (!axMxDrawX.IsModelSpace())
            {
                //判断是否为模型空间，如果不是则切换至模型空间
                axMxDrawX.SendStringToExecute("MxLayoutTablSelChange");
            }
            axMxDrawX.UpdateDisplay();
            #endregion
            #region 信息匹配成功
            // Non-empty data means this drawing carries results. upNumber and lowNumber are read
            // when present, and the flag and GetMD5X2 sign are set for comparison with the second
            // drawing.
            if (!string.IsNullOrEmpty(jssOpenFile2))
            {
                string pjtOpenFile = OCXUI.ReadUserData(axMxDrawX, "xzjssupnum");
                string pjtOpenFile2 = OCXUI.ReadUserData(axMxDrawX, "xzjsslownum");
                if (!string.IsNullOrWhiteSpace(pjtOpenFile))
                {
                    upNumber = Convert.ToInt32(pjtOpenFile);
                }
                if (!string.IsNullOrWhiteSpace(pjtOpenFile2))
                {
                    lowNumber = Convert.ToInt32(pjtOpenFile2);
                }

                isPJTReadData = true;
                pjtReadDataSign = Encryption.GetMD5X2(jssOpenFile2);
                // Results are bound only when both drawings have loaded data with equal signs.
                // Whichever load handler completes second is the one that sees both flags set. It
                // then clears isNeedListen, refreshes the viewer, binds this drawing's data, shows
                // the detail list and calls setUI(6).
                if (isPJTReadData && isJSSReadData && pjtReadDataSign == jssReadDataSign)
                {
                    isNeedListen = false;
                    axMxDrawX.DoCommand((int)eCommandType.RefreshViewer);
                    BindResultData(jssOpenFile2, false);
                    SetForegroundWindow((int)((HwndSource)HwndSource.FromVisual(Grid_Title)).Handle);
                    showUpListDetail(true);
                    setUI(6);
                }
                else
                {
                    // Without a match, line width and type are reset and the handler returns
                    // without binding.
                    axMxDrawX.LineWidth = 0;
                    axMxDrawX.LineType = "Continuous";
                }
                return;
            }
            #endregion
            #region 信息还未匹配
            else
            {
                // With no data, this drawing is marked loaded. The selection prompt opens only
                // once both drawings have loaded without data and isAlertSelect is set.
                isPeijinLoad = true;
                if (isJssLoad && isPeijinLoad && isAlertSelect)
                {
                    openSelectAlert();
                }
                axMxDrawX.LineWidth = 0;
                axMxDrawX.LineType = "Continuous";
            }
            #endregion
        }

        /// <summary>
        /// 第二张图纸Ocx加图完成后加载底层信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void openFileComplete2(object sender, EventArgs e)
        {
            #region 加载图纸完成后配置底层系统
            // Works like openFileComplete but on the second control. It sets isJSSReadData and
            // jssReadDataSign, reads no upNumber or lowNumber, and marks isJssLoad when no data is
            // found.
            if (Grid_windowsFormHost2.Visibility != System.Windows.Visibility.Visible)
            {
                Pannel_windowsFormHost2.Visibility = System.Windows.Visibility.Hidden;
                Grid_windowsFormHost2.Visibility = System.Windows.Visibility.Visible;
            }
            //扩展数据达到一定长度会分割，通过信息单元个数完成数据取值,Ocx最多存储507字符串的自定义扩展,故通过计算补偿每个系统扩展的个数完成总数的提高
            string jssOpenFile2 = string.Empty;
            //判断是否鉴定文件
            string pjtValue = OCXUI.ReadUserData(axMxDrawX2, "xzjsscount");
            if (string.IsNullOrEmpty(pjtValue))
            {
                jssOpenFile2 = OCXUI.ReadUserData(axMxDrawX2, "xzstjss");
            }
            else
            {
                int ss = Convert.ToInt32(pjtValue);
                for (int jsscount = 0; jsscount < ss; jsscount++)
                {
                    jssOpenFile2 += OCXUI.ReadUserData(axMxDrawX2, "xzstjss" + jsscount);
                }
            }
            axMxDrawX2.MakeCurrentOcx();

            // ExApp_RotatePaper runs on the second control only after MakeCurrentOcx has made it
            // current.
            axMxDrawX2.Cal("ExApp_RotatePaper");
            if (!axMxDrawX2.IsModelSpace())
            {
                //判断是否为模型空间，如果不是则切换至模型空间
                axMxDrawX2.SendStringToExecute("MxLayoutTablSelChange");
            }
            axMxDrawX2.UpdateDisplay();
            #endregion
            #region 信息匹配成功
            if (!string.IsNullOrEmpty(jssOpenFile2))
            {
                isJSSReadData = true;
                jssReadDataSign = Encryption.GetMD5X2(jssOpenFile2);
                // The same three-part test as in openFileComplete, so binding happens here only
                // when the first drawing's data arrived earlier.
                if (isPJTReadData && isJSSReadData && pjtReadDataSign == jssReadDataSign)
                {
                    isNeedListen = false;
                    //刷新第二张图纸的视图
                    axMxDrawX2.DoCommand((int)eCommandType.RefreshViewer);
                    BindResultData(jssOpenFile2, false);
                    SetForegroundWindow((int)((HwndSource)HwndSource.FromVisual(Grid_Title)).Handle);
                    showUpListDetail(true);
                    setUI(6);

                }
                else
                {
                    axMxDrawX2.LineWidth = 0;
                    axMxDrawX2.LineType = "Continuous";
                }
                return;
            }
            #endregion
            #region 信息还未匹配
            else
            {
                // isJssLoad pairs with isPeijinLoad from the first handler. The prompt waits for
                // whichever of the two arrives later.
                isJssLoad = true;
                if (isJssLoad && isPeijinLoad && isAlertSelect)
                {
                    openSelectAlert();
                }
                axMxDrawX2.LineWidth = 0;
                axMxDrawX2.LineType = "Continuous";

            }
            #endregion
        }

        #endregion

        /// <summary>
        /// 图纸对比模式下的图元选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectNotice(object sender, _DMxDrawXEvents_SelectModifiedEvent e)
        {
            // Only the first selected id is handled, because the loop breaks after it. An empty
            // selection does nothing.
            var ids = (MxDrawResbuf)e.pAryId;
            int count = ids.Count;
            for (int i = 0; i < count; i++)
            {
                var handle = ids.AtObjectId(i);
                MxDrawEntity mxdraw = (MxDrawEntity)axMxDrawX.ObjectIdToObject(handle);
                string nst;
                // The tip extended data is the text passed to showDetail, and pkey is the key used
                // to find the error lines.
                mxdraw.GetxDataString("tip", 0, out nst);
                string pkey;
                mxdraw.GetxDataString("pkey", 1, out pkey);
                // Keys containing @1 belong to first-drawing markers. drawMapLToCB gives the
                // paired key in drawErrorLineDict2, the second control zooms to that line, then
                // the first control zooms to its own line in drawErrorLineDict, each with a 2500
                // margin.
                if (pkey.Contains("@1"))
                {
                    // A missing map or line entry returns before showDetail. A missing
                    // first-drawing line returns after the second control has already zoomed.
                    if (!drawMapLToCB.ContainsKey(pkey))
                    {
                        return;
                    }
                    if (!drawErrorLineDict2.ContainsKey(drawMapLToCB[pkey]))
                    {
                        return;
                    }
                    MxDrawLine ll1 = drawErrorLineDict2[drawMapLToCB[pkey]];
                    if (ll1 != null)
                    {
                        ZoomMxDraw(ll1.StartPoint.x, ll1.StartPoint.y, ll1.EndPoint.x, ll1.EndPoint.y, 2500, axMxDrawX2);
                    }
                    if (!drawErrorLineDict.ContainsKey(pkey))
                    {
                        return;
                    }
                    MxDrawLine ll = drawErrorLineDict[pkey];
                    if (ll != null)
                    {
                        ZoomMxDraw(ll.StartPoint.x, ll.StartPoint.y, ll.EndPoint.x, ll.EndPoint.y, 2500, axMxDrawX);
                    }
                }
                // Keys without @1 skip the zooming and only show the detail.
                showDetail(nst, false);
                break;
            }
        }
        private void selectNotice2(object sender, _DMxDrawXEvents_SelectModifiedEvent e)
        {
            var ids = (MxDrawResbuf)e.pAryId;
            int count = ids.Count;
            for (int i = 0; i < count; i++)
            {
                var handle = ids.AtObjectId(i);
                MxDrawEntity mxdraw = (MxDrawEntity)axMxDrawX2.ObjectIdToObject(handle);
                string nst;
                mxdraw.GetxDataString("tip", 0, out nst);
                string pkey;
                mxdraw.GetxDataString("pkey", 1, out pkey);
                if (pkey.Contains("@2"))
                {
                    if (!drawErrorLineDict2.ContainsKey(pkey))
                    {
                        return;
                    }
                    if (!drawMapLToCB2.ContainsKey(pkey))
                    {
                        return;
                    }
                    if (!drawErrorLineDict.ContainsKey(drawMapLToCB2[pkey]))
                    {
                        return;
                    }
                    MxDrawLine ll = drawErrorLineDict[drawMapLToCB2[pkey]];
                    if (ll != null)
                    {
                        ZoomMxDraw(ll.StartPoint.x, ll.StartPoint.y, ll.EndPoint.x, ll.EndPoint.y, 2500, axMxDrawX);
                    }
                    MxDrawLine ll1 = drawErrorLineDict2[pkey];
                    if (ll1 != null)
                    {
                        ZoomMxDraw(ll1.StartPoint.x, ll1.StartPoint.y, ll1.EndPoint.x, ll1.EndPoint.y, 2500, axMxDrawX2);
                    }
                }
                // Reached for keys without @2, or after both zooms, to show the tip text.
                showDetail(nst, false);
                break;
            }
        }
    }
}
