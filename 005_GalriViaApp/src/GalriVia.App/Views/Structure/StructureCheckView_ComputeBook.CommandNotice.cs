/*
 * Handles command events from the left-hand reinforcement drawing control and picks the action by
 * command id. Command 0 takes a rectangle the user draws and shades it with a semi-transparent
 * hatch. It then cleans and flattens the drawing inside it in fixed stages: hidden layers and
 * entities are removed, block references, proxy entities, polylines and multi-line text are broken
 * up, and non-basic entities are erased. The remaining entities go into allEntitysDict, their
 * combined extent goes into the shared Commons bounds, and openParam is called. Each stage
 * re-queries the rectangle because the previous stage added or erased entities. Commands 1 and 4
 * delete a picked entity or everything crossing a rectangle, and command 3 sends "U" to the
 * control.
 */
using log4net;
using ElviTia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GalriVia.App.CAD;
using GalriVia.App.Common;
using GalriVia.App.Controls;
using GalriVia.App.Views.Pop;
using Task = System.Threading.Tasks.Task;
using Point = System.Windows.Point;
using CursorType = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using GalriVia.Common;
using AxMxDrawXLib;

namespace GalriVia.App.Views.Structure
{
    // LiangJD 即梁配筋校对窗口 StructureCheckView_ComputeBook 的另一个名字：这一份是左侧配筋图控件的命令处理
    public partial class StructureCheckView_ComputeBook : BaseClass
    {
        /// <summary>
        /// Entry point for the control's ImplementCommandEvent; ids 0, 1, 3 and 4 are handled and
        /// any other id passes through the switch with no action.
        /// </summary>
        private void commandNotice(object sender, _DMxDrawXEvents_ImplementCommandEventEvent e)
        {
            var cmdID = e.iCommandId;

            switch (cmdID)
            {
                // Case 0 starts from the last left-button-down position held in
                // mouseLeftButtonDownPoint, so that field must already hold the first corner when
                // the command fires.
                case 0:

                    MxDrawPoint pointF1 = new MxDrawPoint();
                    MxDrawPoint pointF2 = new MxDrawPoint();
                    pointF1.x = mouseLeftButtonDownPoint.X;
                    pointF1.y = mouseLeftButtonDownPoint.Y;

                    // The user picks the opposite corner; if the pick returns false nothing else
                    // in this case runs, so no mask or progress bar appears.
                    if (OCXUI.selectAnotherPointForRectangle(ref pointF1, ref pointF2))
                    {
                        //清除临时填充图层
                        clearMask(1);

                        string globalBaoItemCaption = "正在初始化框选内容，";
                        Ini ini = new Ini(Commons.INI_FILE);
                        // Path is a comma-separated list of directories that are searched later
                        // for block files referenced by path; blank entries are skipped there.
                        var paths = ini.Read("Setting", "Path").Split(',');
                        //清空全部图元
                        allEntitysDict.Clear();

                        // mxPoint1 and mxPoint2 turn the two picked corners into min and max
                        // corners whatever direction was dragged. For example, picks (500, 800)
                        // and (100, 200) give (100, 200) and (500, 800); every later GetRectEnt
                        // query and the inside test use these.
                        MxDrawPoint mxPoint1 = new MxDrawPoint();
                        mxPoint1.x = pointF1.x > pointF2.x ? pointF2.x : pointF1.x;
                        mxPoint1.y = pointF1.y > pointF2.y ? pointF2.y : pointF1.y;

                        MxDrawPoint mxPoint2 = new MxDrawPoint();
                        mxPoint2.x = pointF1.x < pointF2.x ? pointF2.x : pointF1.x;
                        mxPoint2.y = pointF1.y < pointF2.y ? pointF2.y : pointF1.y;

                        // Collects handles of entities whose bounding box reaches outside the
                        // rectangle; those entities stay in the drawing but are kept out of
                        // allEntitysDict.
                        List<string> tempDeleteHandle = new List<string>();

                        //扩大框选范围
                        double wh = 1000d;

                        MxDrawDatabase mxDb = axMxDrawX.GetDatabase() as MxDrawDatabase;
                        MxDrawSelectionSet mxEntSSet = null;

                        // The bounds start at the opposite extremes so the first entity with a
                        // bounding box sets all four; if no entity yields one they stay at
                        // MaxValue/MinValue.
                        Commons.m_AXMinX = double.MaxValue;
                        Commons.m_AXMinY = double.MaxValue;
                        Commons.m_AXMaxX = double.MinValue;
                        Commons.m_AXMaxY = double.MinValue;



                        // Draws a closed path through the four corners in the order they were
                        // picked and turns it into a hatch; the hatch becomes mxDrawMask, which
                        // clearMask(1) removes on every early exit below.
                        axMxDrawX.PathMoveTo(pointF1.x, pointF1.y);
                        axMxDrawX.PathLineTo(pointF1.x, pointF2.y);
                        axMxDrawX.PathLineTo(pointF2.x, pointF2.y);
                        axMxDrawX.PathLineTo(pointF2.x, pointF1.y);
                        axMxDrawX.PathLineTo(pointF1.x, pointF1.y);
                        axMxDrawX.DrawCADColorIndex = 5;

                        long lNewPath = axMxDrawX.DrawPathToHatch(1);

                        var buf = new MxDrawResbuf() as MxDrawResbuf;

                        mxDrawMask = axMxDrawX.ObjectIdToObject(lNewPath) as MxDrawEntity;

                        // The value 50 is set as the hatch's "transparency" property so the
                        // drawing stays visible under the shading.
                        buf.AddLong(50);
                        mxDrawMask.SetProp("transparency", buf);
                        axMxDrawX.UpdateDisplay();



                        // Zooms to the rectangle plus a fixed 1000-unit margin on each side, e.g.
                        // corners (0, 0) and (42000, 29700) zoom to (-1000, -1000) to (43000,
                        // 30700).
                        axMxDrawX.ZoomWindow(mxPoint1.x - wh, mxPoint1.y - wh, mxPoint2.x + wh, mxPoint2.y + wh);

                        // The progress bar is owned by and centred on this window; the stages
                        // below move it to 1, 2, 11, 21, 30, 45, 65, 80 and finally 100.
                        progressBarView.Owner = this;
                        progressBarView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        Fabric.SetProgessBar(globalBaoItemCaption, 1);
                        progressBarView.ShowInTaskbar = false;
                        progressBarView.Show();

                        //删除所有隐藏图层内的图元
                        var mxLayerTable = mxDb.GetLayerTable();

                        //先让0图层可见
                        var mxLayerRecord = mxLayerTable.GetAt("0", true);
                        // Layer "0" is switched on before the loop so its entities are not caught
                        // by the off-layer erase that follows.
                        if (mxLayerRecord != null)
                        {
                            mxLayerRecord.IsOff = false;
                        }

                        MxDrawLayerTableIterator mxLayerRecordIterator = mxLayerTable.NewIterator() as MxDrawLayerTableIterator;
                        if (mxLayerRecordIterator != null)
                        {
                            // Walks every layer. A layer that is off has every entity on it erased
                            // across the whole drawing, not only inside the rectangle. A layer
                            // that is on but locked is unlocked so the later erase and explode
                            // steps can change its entities.
                            while (!mxLayerRecordIterator.Done())
                            {
                                var layerRecord = mxLayerRecordIterator.GetRecord();
                                //关闭的图层则删除图层内所有实体
                                if (layerRecord.IsOff)
                                {
                                    //对图层记录进行操作
                                    var oSelSet = new MxDrawSelectionSetClass();
                                    var buff = new MxDrawResbuf() as MxDrawResbuf;
                                    // The selection filter is built from the layer's name, and
                                    // mcSelectionSetAll selects from the whole drawing rather than
                                    // a window.
                                    buff.AddStringEx(layerRecord.Name, 8);
                                    oSelSet.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, buff);
                                    for (int i = 0; i < oSelSet.Count; i++)
                                    {
                                        oSelSet.Item(i).Erase();
                                    }
                                }
                                else if (layerRecord.IsLocked)//锁定的图层解锁
                                {
                                    layerRecord.IsLocked = false;
                                }
                                mxLayerRecordIterator.Step(true, false);
                            }
                        }

                        Fabric.SetProgessBar(globalBaoItemCaption, 2);

                        // Compares the diagonal of the picked rectangle with 5000 drawing units;
                        // corners (0, 0) and (3000, 3000) give a diagonal of about 4243 and are
                        // rejected.
                        if (pointF1 == null || pointF2 == null || pointF1.DistanceTo(pointF2) < 5000)
                        {
                            progressBarView.Hide();
                            MessageBox.Show("框选的范围太小，请框选一张完整的图纸进行审查", "提示");
                            clearMask(1);
                            return;
                        }
                        // Entities in the rectangle that are not Visible are erased. The progress
                        // value uses integer division, e.g. 400 entities at index 200 give 2 +
                        // 1600 / 400 = 6.
                        mxEntSSet = GetRectEnt(axMxDrawX, mxPoint1, mxPoint2);
                        for (int i = 0; i < mxEntSSet.Count; i++)
                        {
                            Fabric.SetProgessBar(globalBaoItemCaption, 2 + i * 8 / mxEntSSet.Count);
                            MxDrawEntity mxEntRect = mxEntSSet.Item(i);
                            if (!mxEntRect.Visible)
                            {
                                mxEntRect.Erase();
                            }
                        }
                        // A fresh selection is taken after the erasures; a null result ends the
                        // flow with a message.
                        mxEntSSet = GetRectEnt(axMxDrawX, mxPoint1, mxPoint2);
                        if (mxEntSSet == null)
                        {
                            progressBarView.Hide();
                            System.Windows.MessageBox.Show("没有框选任何内容，请框选一张完整的图纸进行审查", "提示");
                            clearMask(1);
                            return;
                        }

                        // When hasTianZhenObject reports such content, the user is asked whether
                        // to continue, and any answer but Yes removes the mask and stops. On Yes
                        // the progress bar is shown again and the window hosting Grid_Title is
                        // brought back to the front after the dialog.
                        if (OCXUI.hasTianZhenObject(axMxDrawX))
                        {
                            progressBarView.Hide();
                            if (MessageBox.Show($"检测到天正内容，由于天正数据为加密格式无法正常读取，建议将图纸转为T3格式后再审查，继续审查可能导致审查结果不准确，是否需要继续？", "警告",
                                MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                            {
                                clearMask(1);
                                return;
                            }
                            progressBarView.Show();
                            SetForegroundWindow((int)((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(Grid_Title)).Handle);
                        }
                        Fabric.SetProgessBar(globalBaoItemCaption, 11);
                        //解除所有图块的关联
                        mxEntSSet = GetRectEnt(axMxDrawX, mxPoint1, mxPoint2);
                        // eblock records that any block reference failed; the loop still visits
                        // every entity, and the flow stops only after the loop ends.
                        bool eblock = false;
                        for (int i = 0; i < mxEntSSet.Count; i++)
                        {
                            Fabric.SetProgessBar(globalBaoItemCaption, 11 + i * 10 / mxEntSSet.Count);
                            MxDrawEntity mxEnt = mxEntSSet.Item(i);
                            if (mxEnt is MxDrawBlockReference)
                            {
                                try
                                {
                                    var mxBlkRef = mxEnt as MxDrawBlockReference;
                                    // The block record's "pathName" property may hold several
                                    // paths. Each non-blank one is cut to its file name with a
                                    // leading backslash and appended to each configured directory;
                                    // "lib\col.dwg" and "col.dwg" both give "\col.dwg".
                                    var resbuf = mxBlkRef.BlockTableRecord.GetProp("pathName");
                                    if (resbuf != null && resbuf.Count > 0)
                                    {
                                        for (int j = 0; j < resbuf.Count; j++)
                                        {
                                            //图块路径
                                            string blockPath = resbuf.AtString(j);
                                            if (!string.IsNullOrWhiteSpace(blockPath))
                                            {

                                                string newblockPath = string.Empty;
                                                string dllPath = string.Empty;
                                                //取出路径的dwg名+.dwg结尾
                                                if (blockPath.IndexOf("\\") != -1)
                                                {
                                                    dllPath = blockPath.Substring(blockPath.LastIndexOf("\\"));
                                                }
                                                else
                                                {
                                                    dllPath = "\\" + blockPath;
                                                }

                                                if (paths != null && paths.Length > 0)

                                                    for (int m = 0; m < paths.Length; m++)
                                                    {

                                                        if (!string.IsNullOrWhiteSpace(paths[m]))
                                                        {
                                                            newblockPath = paths[m] + dllPath;


                                                            // For each directory where the file exists, it is
                                                            // inserted as a new block under a GUID-based name so
                                                            // repeated inserts never clash. A reference is drawn
                                                            // at the original's position, x scale and rotation,
                                                            // then exploded with the same directory list. A file
                                                            // found in several directories is inserted once per
                                                            // directory.
                                                            if (File.Exists(newblockPath))
                                                            {
                                                                var blockName = $"xzBlk{Guid.NewGuid()}";

                                                                if (axMxDrawX.InsertBlock(newblockPath, blockName) != 0)
                                                                {

                                                                    var blockRef = axMxDrawX.DrawBlockReference(mxBlkRef.Position.x, mxBlkRef.Position.y, blockName, mxBlkRef.ScaleFactors.sx, mxBlkRef.Rotation);
                                                                    var realBlk = axMxDrawX.ObjectIdToObject(blockRef) as MxDrawBlockReference;
                                                                    if (realBlk != null)
                                                                        ExplodBlock(axMxDrawX, realBlk, paths);

                                                                }
                                                            }
                                                        }

                                                    }



                                            }
                                        }
                                    }

                                    // The original reference is exploded as well, whether or not
                                    // any file was found for it.
                                    ExplodBlock(axMxDrawX, mxEnt as MxDrawBlockReference, paths);
                                }
                                catch (Exception ex)
                                {
                                    // Any exception from reading or exploding this block is logged
                                    // and marks the whole stage as failed.
                                    ApplicationLogHelper.Error(ex);
                                    eblock = true;
                                }
                            }
                        }
                        if (eblock)
                        {
                            progressBarView.Hide();
                            // The failure message appears once after the loop, then the mask is
                            // removed and the flow stops; the proxy and polyline stages below
                            // follow the same pattern.
                            System.Windows.MessageBox.Show("处理图块或外部参照时遇到错误，请按照以下提示，选择任意一种方式进行修复：\n1、关闭小智审图并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n2、卸载小智审图并退出杀毒软件，然后重新安装小智审图最新版本\n\n如通过以上措施仍不能修复，请在小智审图公众号或官方群内联系客服获取支持", "错误提示");
                            clearMask(1);
                            return;
                        }
                        //打散代理实体
                        mxEntSSet = GetRectEnt(axMxDrawX, mxPoint1, mxPoint2);
                        // Proxy entities are exploded through ExpProxyEnt, each in its own try, so
                        // one failure does not stop the rest.
                        bool eproxy = false;
                        for (int i = 0; i < mxEntSSet.Count; i++)
                        {
                            Fabric.SetProgessBar(globalBaoItemCaption, 21 + i * 9 / mxEntSSet.Count);
                            try
                            {
                                MxDrawEntity mxEnt = mxEntSSet.Item(i);
                                if (mxEnt is MxDrawProxyEntity)
                                {
                                    ExpProxyEnt(axMxDrawX, mxEnt as MxDrawProxyEntity);
                                }
                            }
                            catch (Exception ex)
                            {
                                ApplicationLogHelper.Error(ex);
                                eproxy = true;
                            }
                        }
                        if (eproxy)
                        {
                            progressBarView.Hide();
                            System.Windows.MessageBox.Show("处理代理实体时遇到错误，请按照以下提示，选择任意一种方式进行修复：\n1、关闭小智审图并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n2、卸载小智审图并退出杀毒软件，然后重新安装小智审图最新版本\n\n如通过以上措施仍不能修复，请在小智审图公众号或官方群内联系客服获取支持", "错误提示");
                            clearMask(1);
                            return;
                        }
                        //打散多义线
                        mxEntSSet = GetRectEnt(axMxDrawX, mxPoint1, mxPoint2);
                        // Polylines are broken up by expPolyLine; a failure here sets epoly but,
                        // unlike the two stages above, is not logged.
                        bool epoly = false;
                        for (int i = 0; i < mxEntSSet.Count; i++)
                        {
                            Fabric.SetProgessBar(globalBaoItemCaption, 30 + i * 15 / mxEntSSet.Count);
                            MxDrawEntity mxEnt = mxEntSSet.Item(i);
                            if (mxEnt is MxDrawPolyline)
                            {
                                try
                                {
                                    expPolyLine(axMxDrawX, mxEnt as MxDrawPolyline);
                                }
                                catch (Exception)
                                {
                                    epoly = true;
                                

                                }
                            }
                        }
                        if (epoly)
                        {
                            progressBarView.Hide();
                            System.Windows.MessageBox.Show("处理多义线时遇到错误，请按照以下提示，选择任意一种方式进行修复：\n1、关闭小智审图并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n2、卸载小智审图并退出杀毒软件，然后重新安装小智审图最新版本\n\n如通过以上措施仍不能修复，请在小智审图公众号或官方群内联系客服获取支持", "错误提示");
                            clearMask(1);
                            return;
                        }
                        //炸开多行文本
                        mxEntSSet = GetRectEnt(axMxDrawX, mxPoint1, mxPoint2);
                        // Each multi-line text is exploded through its "ExplodeEx" property. Every
                        // returned piece is drawn as a new entity with the source's layer, colour
                        // index and text style, and a piece that fails to draw is skipped. The
                        // source text is erased afterwards.
                        for (int i = 0; i < mxEntSSet.Count; i++)
                        {
                            Fabric.SetProgessBar(globalBaoItemCaption, 45 + i * 20 / mxEntSSet.Count);
                            MxDrawEntity mxEnt = mxEntSSet.Item(i);
                            if (mxEnt is MxDrawMText)
                            {
                                MxDrawMText mText = (MxDrawMText)mxEnt;
                                var buff = mText.GetProp("ExplodeEx");
                                for (int k = 0; k < buff.Count; k++)
                                {
                                    var bb = buff.AtObject(k);
                                    if (bb != null)
                                    {
                                        try
                                        {
                                            var lEntId = axMxDrawX.DrawEntity(bb);
                                            var mxEntity = axMxDrawX.ObjectIdToObject(lEntId) as MxDrawEntity;
                                            mxEntity.Layer = mText.Layer;
                                            mxEntity.colorIndex = mText.colorIndex;
                                            mxEntity.TextStyle = mText.TextStyle;
                                        }
                                        catch (Exception)
                                        {
                                        }

                                    }

                                }
                                mxEnt.Erase();
                            }
                        }

                        //记录边界框外的图元，删除边界框内除基本类型外的图元
                        mxEntSSet = GetRectEnt(axMxDrawX, mxPoint1, mxPoint2);
                        // An entity counts as outside if any corner of its bounding box lies
                        // beyond the rectangle; an entity with no bounding box is treated as
                        // inside.
                        for (int i = 0; i < mxEntSSet.Count; i++)
                        {
                            Fabric.SetProgessBar(globalBaoItemCaption, 65 + i * 15 / mxEntSSet.Count);
                            MxDrawEntity mxEnt = mxEntSSet.Item(i);
                            var box = mxEnt.GetBoundingBox2();

                            bool bDel = true;

                            //判断点是否在范围外
                            if (box != null)
                            {
                                for (int j = 0; j < box.Count; j++)
                                {
                                    if (box.Item(j).x < mxPoint1.x || box.Item(j).x > mxPoint2.x || box.Item(j).y < Math.Min(mxPoint1.y, mxPoint2.y) || box.Item(j).y > Math.Max(mxPoint1.y, mxPoint2.y))
                                    {
                                        bDel = false;
                                        break;
                                    }
                                }
                            }
                            // Outside entities are only remembered, not erased. Inside entities of
                            // any type other than line, arc, circle, curve, ellipse, text, hatch,
                            // solid or aligned dimension are erased, and the display refreshes
                            // after each erase.
                            if (!bDel)
                            {
                                tempDeleteHandle.Add(mxEnt.handle);
                            }
                            else if (!(mxEnt is MxDrawLine ||
                                mxEnt is MxDrawArc ||
                                mxEnt is MxDrawCircle ||
                                mxEnt is MxDrawCurve ||
                                mxEnt is MxDrawEllipse ||
                                mxEnt is MxDrawText ||
                                mxEnt is MxDrawHatch ||
                                mxEnt is MxDrawSolid
                                || mxEnt is MxDrawDimAligned
                                ))
                            {
                                mxEnt.Erase();
                                axMxDrawX.UpdateDisplay();
                            }



                        }

                        mxEntSSet = GetRectEnt(axMxDrawX, mxPoint1, mxPoint2);

                        // Fewer than 10 entities left in the rectangle counts as too little
                        // content and ends the flow.
                        if (mxEntSSet.Count < 10)
                        {
                            progressBarView.Hide();
                            MessageBox.Show("框选的内容太少，请框选一张完整的图纸进行审查", "提示");
                            clearMask(1);
                            return;
                        }


                        //筛选所有边界内的图元
                        for (int i = 0; i < mxEntSSet.Count; i++)
                        {
                            Fabric.SetProgessBar(globalBaoItemCaption, 80 + i * 20 / mxEntSSet.Count);
                            MxDrawEntity mxEnt = mxEntSSet.Item(i);
                            // Entities not marked as outside go into allEntitysDict keyed by
                            // handle; Dictionary.Add throws if a handle repeats.
                            if (!tempDeleteHandle.Contains(mxEnt.handle))
                            {
                                allEntitysDict.Add(mxEnt.handle, mxEnt);

                                #region 获取边界范围
                                MxDrawPoint minPoint, maxPoint;
                                // Each kept entity widens the shared Commons bounds to cover its
                                // bounding box. For example, boxes (0, 0)-(10, 5) and (-3, 2)-(4,
                                // 9) leave min (-3, 0) and max (10, 9).
                                mxEnt.GetBoundingBox(out minPoint, out maxPoint);
                                if (minPoint != null && maxPoint != null)
                                {
                                    Commons.m_AXMinX = minPoint.x < Commons.m_AXMinX ? minPoint.x : Commons.m_AXMinX;
                                    Commons.m_AXMinY = minPoint.y < Commons.m_AXMinY ? minPoint.y : Commons.m_AXMinY;
                                    Commons.m_AXMaxX = maxPoint.x > Commons.m_AXMaxX ? maxPoint.x : Commons.m_AXMaxX;
                                    Commons.m_AXMaxY = maxPoint.y > Commons.m_AXMaxY ? maxPoint.y : Commons.m_AXMaxY;
                                }
                                #endregion
                            }

                        }
                        // Setting ORTHOMODE to 0 switches orthogonal drawing off in the control
                        // before the parameter step starts.
                        axMxDrawX.SetSysVarLong("ORTHOMODE", 0);

                        Fabric.SetProgessBar(globalBaoItemCaption, 100);
                        progressBarView.Hide();

                        // isPeijinSelect is set to mark that a prepared selection exists before
                        // openParam is called.
                        isPeijinSelect = true;

                        openParam();
                    }
                    break;





                // Case 1 prompts for one entity and passes it to DeleteEntOrLayer. After a
                // successful pick it requests command 1 again so another pick follows, and an
                // empty pick clears lastClearTypeString instead.
                case 1:

                    var dmxEnt = OCXUI.selectEnt("请选择要删除的图元");
                    if (dmxEnt != null)
                    {
                        DeleteEntOrLayer(dmxEnt, axMxDrawX);
                        axMxDrawX.DoCommand(1);
                        // "liangpeijin" is added to closeListOCX after each deletion, with no
                        // check for an existing entry here.
                        closeListOCX.Add("liangpeijin");
                    }
                    else
                    {
                        lastClearTypeString = string.Empty;
                    }

                    break;


                case 3:

                    // Case 3 sends the "U" command string to the control with an empty argument
                    // buffer.
                    var buffFlag = new MxDrawResbuf() as MxDrawResbuf;

                    axMxDrawX.SendStringToExecuteFun("U", buffFlag);
                    break;

                case 4://BOX命令




                    // Case 4 does nothing unless isDeleteStep is set; the first corner again comes
                    // from mouseLeftButtonDownPoint.
                    if (isDeleteStep)
                    {
                        MxDrawPoint mouseUpPoint1 = new MxDrawPoint();
                        MxDrawPoint mouseUpPoint2 = new MxDrawPoint();
                        mouseUpPoint1.x = mouseLeftButtonDownPoint.X;
                        mouseUpPoint1.y = mouseLeftButtonDownPoint.Y;

                        if (OCXUI.selectAnotherPointForRectangle(ref mouseUpPoint1, ref mouseUpPoint2))
                        {

                            // The rectangle is ignored when rectangle deletion is not checked, a
                            // corner is missing, or both corners coincide; return here leaves the
                            // whole handler directly.
                            if (rb_deleteAsRectangle.IsChecked != true || mouseUpPoint1 == null || mouseUpPoint2 == null || mouseUpPoint1.x == mouseUpPoint2.x && mouseUpPoint1.y == mouseUpPoint2.y)
                            {
                                return;
                            }

                            double minX = mouseUpPoint1.x > mouseUpPoint2.x ? mouseUpPoint2.x : mouseUpPoint1.x;
                            double minY = mouseUpPoint1.y > mouseUpPoint2.y ? mouseUpPoint2.y : mouseUpPoint1.y;
                            double maxX = mouseUpPoint1.x < mouseUpPoint2.x ? mouseUpPoint2.x : mouseUpPoint1.x;
                            double maxY = mouseUpPoint1.y < mouseUpPoint2.y ? mouseUpPoint2.y : mouseUpPoint1.y;

                            MxDrawPoint mousePtMin = new MxDrawPoint();
                            MxDrawPoint mousePtMax = new MxDrawPoint();
                            // The window shrinks by 2 units on each side before the crossing
                            // selection, so entities lying only on the drawn border are not
                            // caught; for example (10, 10) to (110, 60) becomes (12, 12) to (108,
                            // 58).
                            mousePtMin.x = minX + 2;
                            mousePtMin.y = minY + 2;
                            mousePtMax.x = maxX - 2;
                            mousePtMax.y = maxY - 2;

                            var ssets = CADSSet.GetEntsBySSetByWindowCrossing(mousePtMin, mousePtMax);

                            if (ssets != null)
                            {
                                // Every entity the crossing selection returns goes through
                                // DeleteEntOrLayer, and the key is recorded once per rectangle
                                // however many entities were deleted.
                                for (int i = 0; i < ssets.Count; i++)
                                {
                                    MxDrawEntity ent = ssets.Item(i);
                                    DeleteEntOrLayer(ent, axMxDrawX);
                                }
                            }
                            closeListOCX.Add("liangpeijin");

                        }
                    }
                    break;


            }










        }

    }
}
