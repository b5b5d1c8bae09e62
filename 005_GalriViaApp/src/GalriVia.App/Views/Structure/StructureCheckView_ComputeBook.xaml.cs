/*
 * Handles events from two MxDraw CAD controls shown side by side, axMxDrawX and axMxDrawX2. A
 * command on the second control either deletes entities or preprocesses a user-drawn rectangle of
 * its drawing in several passes. The region is re-queried after each pass, and the surviving
 * entities and their extents end up in allEntitysDict2 and the Commons *_Book fields. The two
 * file-load handlers each read stored result text from their drawing and hash it, and whichever
 * finds the other's matching hash already set binds the results. The two selection handlers use
 * "pkey" extended data and the drawMapLToCB maps to zoom both controls to linked error lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using AxMxDrawXLib;
using ElviTia;
using GalriVia.Common;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.IO;
using GalriVia.App.CAD;
using GalriVia.App.Common;
using GalriVia.App.Controls;
using GalriVia.App.Views.Structure;

namespace GalriVia.App.Views.Structure
{
	public partial class StructureCheckView_ComputeBook : BaseClass
	{
		//完成指令识别(完成外部传递进来的指令，进行及时通知) 
		private void commandNotice2(object sender, AxMxDrawXLib._DMxDrawXEvents_ImplementCommandEventEvent e)
		{
			// Command ids 0, 1, 3 and 4 are handled; any other id falls through the switch and
			// does nothing.
			System.Int16 co = e.iCommandId;
			switch (co)
			{
				case 0:

					// The first corner comes from the stored mouse-down position and
					// selectAnotherPointForRectangle fills secPoint with the opposite corner; a
					// false return ends the command with nothing changed.
					MxDrawPoint mouseLeftButtonDownPoint = new MxDrawPoint();
					MxDrawPoint secPoint = new MxDrawPoint();
					mouseLeftButtonDownPoint.x = this.mouseLeftButtonDownPoint.X;
					mouseLeftButtonDownPoint.y = this.mouseLeftButtonDownPoint.Y;
					if (!OCXUI.selectAnotherPointForRectangle(ref mouseLeftButtonDownPoint, ref secPoint))
					{
						break;
					}

					#region 框选
					{
						//先清理第二张图上的遮罩
						clearMask(2);
						string progress = "正在初始化框选内容，";

						// Comma-separated folder list from layer.ini; the block pass below
						// searches each folder for the file names of referenced drawings.
						Ini fileINI = new Ini(System.IO.Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
						string[] pathArr = fileINI.Read("Setting", "Path").Split(',');
						// Cleared before any early exit, so a rejected selection leaves the
						// dictionary empty.
						allEntitysDict2.Clear();

						MxDrawPoint leftTop = new MxDrawPoint();
						// leftTop and rightBottom hold the per-axis minimum and maximum of the two
						// corners, so despite its name leftTop has the smaller y. Example: corners
						// (100, 900) and (800, 200) give leftTop (100, 200) and rightBottom (800,
						// 900).
						leftTop.x = mouseLeftButtonDownPoint.x > secPoint.x ? secPoint.x : mouseLeftButtonDownPoint.x;
						leftTop.y = mouseLeftButtonDownPoint.y > secPoint.y ? secPoint.y : mouseLeftButtonDownPoint.y;
						MxDrawPoint rightBottom = new MxDrawPoint();
						rightBottom.x = mouseLeftButtonDownPoint.x < secPoint.x ? secPoint.x : mouseLeftButtonDownPoint.x;
						rightBottom.y = mouseLeftButtonDownPoint.y < secPoint.y ? secPoint.y : mouseLeftButtonDownPoint.y;
						List<string> hasDeletedIDList = new List<string>();

						// Drawing units added on each side when zooming, so the view shows 1000
						// units beyond the rectangle.
						double zoomMargin = 1000;


						MxDrawDatabase database = (MxDrawDatabase)axMxDrawX2.GetDatabase();
						MxDrawSelectionSet selSet = null;

						#region 计算书-window控件2框选识别
						// Reset to the opposite extremes so the first bounding box compared at the
						// end replaces them; if no entity yields a bounding box they keep these
						// values.
						Commons.m_AXMinX_Book = double.MaxValue;
						Commons.m_AXMinY_Book = double.MaxValue;
						Commons.m_AXMaxX_Book = double.MinValue;
						Commons.m_AXMaxY_Book = double.MinValue;
						#endregion

						List<string> ignoreDimStyle = new List<string>();
						List<string> resetDimStyle = new List<string>();


						// Traces the rectangle as a closed path, turns it into a hatch in color
						// index 5 and sets its transparency to 50, leaving a tinted mask over the
						// selected area held in mxDrawMask2.
						axMxDrawX2.PathMoveTo(mouseLeftButtonDownPoint.x, mouseLeftButtonDownPoint.y);
						axMxDrawX2.PathLineTo(mouseLeftButtonDownPoint.x, secPoint.y);
						axMxDrawX2.PathLineTo(secPoint.x, secPoint.y);
						axMxDrawX2.PathLineTo(secPoint.x, mouseLeftButtonDownPoint.y);
						axMxDrawX2.PathLineTo(mouseLeftButtonDownPoint.x, mouseLeftButtonDownPoint.y);
						axMxDrawX2.DrawCADColorIndex = 5;
						long jdz123 = axMxDrawX2.DrawPathToHatch(1);
						MxDrawResbuf taskconjdzcol = new MxDrawResbuf();
						mxDrawMask2 = (MxDrawEntity)axMxDrawX2.ObjectIdToObject(jdz123);
						taskconjdzcol.AddLong(50);
						mxDrawMask2.SetProp("transparency", taskconjdzcol);
						axMxDrawX2.UpdateDisplay();
						axMxDrawX2.ZoomWindow(leftTop.x - zoomMargin, leftTop.y - zoomMargin, rightBottom.x + zoomMargin, rightBottom.y + zoomMargin);

						// The progress window is owned by this view and centred on it; each early
						// exit below hides it before showing its message and calling clearMask(2).
						progressBarView.Owner = this;
						progressBarView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
						Fabric.SetProgessBar(progress, 1, 10);
						progressBarView.ShowInTaskbar = false;
						progressBarView.Show();
						//图层解锁
						MxDrawLayerTable layers = database.GetLayerTable();
						// Layer "0" is switched on first so the loop below never treats it as an
						// off layer and erases its entities.
						MxDrawLayerTableRecord layerRecord = layers.GetAt("0");
						if (layerRecord != null)
						{
							layerRecord.IsOff = false;
						}
						MxDrawLayerTableIterator layerIterator = layers.NewIterator();
						if (layerIterator != null)
						{
							while (!layerIterator.Done())
							{
								MxDrawLayerTableRecord record = layerIterator.GetRecord();
								// Entities on an off layer are erased through a drawing-wide
								// selection filtered by layer name, while locked layers are
								// unlocked so the later passes can erase, explode and edit their
								// entities.
								if (record.IsOff)
								{
									MxDrawSelectionSet selectionSet = new MxDrawSelectionSet();
									MxDrawResbuf tvs = new MxDrawResbuf();
									tvs.AddStringEx(record.Name, (int)AcDxfCode.acDxfCode.acdxfcode_Layer);
									selectionSet.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, tvs);
									for (int h = 0; h < selectionSet.Count; h++)
									{
										selectionSet.Item(h).Erase();
									}
								}
								else
								{
									if (record.IsLocked)
									{
										record.IsLocked = false;
									}
								}
								layerIterator.Step(true, false);
							}
						}

						Fabric.SetProgessBar(progress, 2, 10);
						// The rectangle's diagonal must be at least 5000 drawing units; corners
						// (0, 0) and (3000, 4000) give exactly 5000 and pass, anything shorter is
						// rejected.
						if (mouseLeftButtonDownPoint == null || secPoint == null || mouseLeftButtonDownPoint.DistanceTo(secPoint) < 5000)
						{
							progressBarView.Hide();
							MessageBox.Show("框选的范围太小，请框选一张完整的图纸进行审查", "提示");
							clearMask(2);
							break;
						}
						// The region is selected again after each pass because erasing and
						// exploding replace the entities the previous set held.
						selSet = GetRectEnt(axMxDrawX2, leftTop, rightBottom);
						#region 第一次、擦除必须的实体
						for (int i = 0; i < selSet.Count; i++)
						{
							// Integer arithmetic: with 10 entities, i = 5 gives 2 + 40 / 10 = 6.
							Fabric.SetProgessBar(progress, 2 + i * 8 / selSet.Count, 10);
							MxDrawEntity item = selSet.Item(i);

							//预处理：至少擦除两种实体(不可见实体，图层被隐藏的实体)
							if (!item.Visible)
							{
								item.Erase();
								continue;
							}
							else
							{
								MxDrawLayerTableRecord layer = ((MxDrawDatabase)axMxDrawX2.GetDatabase()).GetLayerTable().GetAt(item.Layer);
								if (layer.IsOff)
								{
									item.Erase();
								}
							}
						}
						#endregion
						selSet = GetRectEnt(axMxDrawX2, leftTop, rightBottom);//第一次擦除后

						if (selSet == null)
						{
							progressBarView.Hide();
							MessageBox.Show("没有框选任何内容，请框选一张完整的图纸进行审查", "提示");
							clearMask(2);
							break;
						}
						// When hasTianZhenObject reports such content the user must confirm; any
						// answer other than Yes clears the mask and ends the command, while Yes
						// re-shows the progress window and brings this window back to the
						// foreground.
						if (OCXUI.hasTianZhenObject(axMxDrawX2))
						{
							progressBarView.Hide();
							if ("Yes" != MessageBox.Show("检测到天正内容，由于天正数据为加密格式无法正常读取，建议将图纸转为T3格式后再审查，继续审查可能导致审查结果不准确，是否需要继续？", "警告", MessageBoxButton.YesNo).ToString())
							{
								clearMask(2);
								break;
							}
							else
							{
								progressBarView.Show();
								IntPtr hWnd = new IntPtr(0);
								SetForegroundWindow(((HwndSource)HwndSource.FromVisual(Grid_Title)).Handle.ToInt32());
							}
						}
						Fabric.SetProgessBar(progress, 11, 10);
						selSet = GetRectEnt(axMxDrawX2, leftTop, rightBottom);
						#region 第2次,图块炸开
						bool isExplodeYes = false;
						for (int i = 0; i < selSet.Count; i++)
						{
							Fabric.SetProgessBar(progress, 11 + i * 10 / selSet.Count, 10);
							MxDrawEntity item = selSet.Item(i);
							// A block reference whose record carries "pathName" values is handled
							// as an external reference: each non-blank path's file name is
							// appended to every configured folder, and each file found is inserted
							// under a fresh "xzBlk" name, placed with the reference's position, x
							// scale and rotation, and passed to ExplodBlock. The original
							// reference goes to ExplodBlock afterwards in every case.
							if (item is MxDrawBlockReference)
							{
								try
								{
									MxDrawBlockReference blockRef = item as MxDrawBlockReference;

									MxDrawResbuf tr = blockRef.BlockTableRecord.GetProp("pathName");
									if (tr != null && tr.Count > 0)
									{
										for (int ti = 0; ti < tr.Count; ti++)
										{
											string pathFileName = tr.AtString(ti);
											if (!string.IsNullOrWhiteSpace(pathFileName))
											{
												string xref = string.Empty;
												string jbstr = string.Empty;

												// The name part keeps its leading backslash so it
												// can be appended to a folder directly:
												// "D:\ref\a.dwg" gives "\a.dwg", a bare "a.dwg" is
												// given one, and folder "E:\lib" then yields
												// "E:\lib\a.dwg".
												if (pathFileName.IndexOf("\\") != -1)
												{
													jbstr = pathFileName.Substring(pathFileName.LastIndexOf("\\"));
												}
												else
												{
													jbstr = @"\" + pathFileName;
												}


												if (pathArr.Length > 0)
												{
													for (int j = 0; j < pathArr.Length; j++)
													{
														if (!string.IsNullOrWhiteSpace(pathArr[j]))
														{
															xref = pathArr[j] + jbstr;
															if (File.Exists(xref))
															{
																// A new GUID per insertion keeps block names unique,
																// so several references to the same file never
																// collide in the block table.
																string xzblockname = "xzBlk" + System.Guid.NewGuid().ToString();
																if (axMxDrawX2.InsertBlock(xref, xzblockname) != 0)
																{
																	long id = axMxDrawX2.DrawBlockReference(blockRef.Position.x, blockRef.Position.y, xzblockname, blockRef.ScaleFactors.sx, blockRef.Rotation);

																	MxDrawBlockReference blockRef1 = (MxDrawBlockReference)axMxDrawX2.ObjectIdToObject(id);

																	if (blockRef1 != null)
																	{
																		ExplodBlock(axMxDrawX2, blockRef1, pathArr);
																	}
																}
															}
														}
													}
												}
											}
										}

									}
									ExplodBlock(axMxDrawX2, item as MxDrawBlockReference, pathArr);
								}
								catch(Exception ev) {
									ApplicationLogHelper.Error(ev);
									isExplodeYes = true; 
								}
							}
						}
						if (isExplodeYes)
						{
							progressBarView.Hide();
							MessageBox.Show("处理图块或外部参照时遇到错误，请按照以下提示，选择任意一种方式进行修复：\n1、关闭图纸校核助手并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n2、卸载图纸校核助手并退出杀毒软件，然后重新安装图纸校核助手最新版本\n\n如通过以上措施仍不能修复，请在图纸校核助手公众号或官方群内联系客服获取支持", "错误提示");
							clearMask(2);
							break;
						}
						#endregion

						selSet = GetRectEnt(axMxDrawX2, leftTop, rightBottom);//图块炸开后
						#region 第3次,处理代理实体
						bool isTureYes = false;
						for (int i = 0; i < selSet.Count; i++)
						{
							// Same flag-then-report pattern as the block pass: every proxy entity
							// is attempted, and one failure ends the command after the loop.
							Fabric.SetProgessBar(progress, 21 + i * 9 / selSet.Count, 10);
							try
							{
								MxDrawEntity item = selSet.Item(i);
								if (item is MxDrawProxyEntity)
								{
									ExpProxyEnt(axMxDrawX2, item as MxDrawProxyEntity);
								}
							}
							catch(Exception ev) {
								ApplicationLogHelper.Error(ev);
								isTureYes = true; 
							}
						}
						if (isTureYes)
						{
							progressBarView.Hide();
							MessageBox.Show("处理代理实体时遇到错误，请按照以下提示，选择任意一种方式进行修复：\n1、关闭图纸校核助手并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n2、卸载图纸校核助手并退出杀毒软件，然后重新安装图纸校核助手最新版本\n\n如通过以上措施仍不能修复，请在图纸校核助手公众号或官方群内联系客服获取支持", "错误提示");
							clearMask(2);
							break;
						}
						#endregion

						selSet = GetRectEnt(axMxDrawX2, leftTop, rightBottom);//代理实体处理后
						#region 第4次，炸开多义线
						bool isPolyLine = false;
						for (int i = 0; i < selSet.Count; i++)
						{
							Fabric.SetProgessBar(progress, 30 + i * 15 / selSet.Count, 10);
							MxDrawEntity item = selSet.Item(i);
							if (item is MxDrawPolyline)
							{
								try
								{
									// Exceptions here are caught without logging; only the flag
									// records that one occurred.
									expPolyLine(axMxDrawX2, item as MxDrawPolyline);
								}
								catch (System.Exception)
								{
									isPolyLine = true; 
								}
							}
						}
						if (isPolyLine)
						{
							progressBarView.Hide();
							MessageBox.Show("处理多义线时遇到错误，请按照以下提示，选择任意一种方式进行修复：\n1、关闭图纸校核助手并退出杀毒软件，以管理员身份运行安装目录下的Reg.Bat文件\n2、卸载图纸校核助手并退出杀毒软件，然后重新安装图纸校核助手最新版本\n\n如通过以上措施仍不能修复，请在图纸校核助手公众号或官方群内联系客服获取支持", "错误提示");
							clearMask(2);
							break;
						}
						#endregion

						selSet = GetRectEnt(axMxDrawX2, leftTop, rightBottom);//多义线处理后
						#region 第5次，处理文字，多线文字炸开
						for (int i = 0; i < selSet.Count; i++)
						{
							Fabric.SetProgessBar(progress, 45 + i * 20 / selSet.Count, 10);
							MxDrawEntity item = selSet.Item(i);
							// ExplodeEx returns the pieces of the multiline text; each is drawn as
							// a new entity inheriting the source's layer, color index and text
							// style, and a piece that fails to draw is skipped silently. The
							// source text is erased even if no piece was drawn.
							if (item is MxDrawMText)
							{
								MxDrawMText mtext = (MxDrawMText)item;
								MxDrawDatabase mdb = (MxDrawDatabase)axMxDrawX2.GetDatabase();
								MxDrawResbuf tr = mtext.GetProp("ExplodeEx");
								for (int k = 0; k < tr.Count; k++)
								{
									MxDrawMcDbObject objs = tr.AtObject(k);
									if (objs != null)
									{
										try
										{
											long id = axMxDrawX2.DrawEntity(objs);
											MxDrawEntity itemx = (MxDrawEntity)axMxDrawX2.ObjectIdToObject(id);
											itemx.Layer = mtext.Layer;
											itemx.colorIndex = mtext.colorIndex;
											itemx.TextStyle = mtext.TextStyle;
										}
										catch { }
									}
								}
								item.Erase();
							}
						}
						#endregion

						selSet = GetRectEnt(axMxDrawX2, leftTop, rightBottom);//文字炸开后
						#region 第6次，记录超出范围的实体，擦除范围内不参与识别的实体
						for (int sj = 0; sj < selSet.Count; sj++)
						{
							Fabric.SetProgessBar(progress, 65 + sj * 15 / selSet.Count, 10);
							MxDrawEntity item = selSet.Item(sj);
							// An entity counts as inside only if every corner of its bounding box
							// lies within the rectangle; when no bounding box is returned it is
							// treated as inside.
							MxDrawPoints roundPoints = item.GetBoundingBox2();
							bool isContrinue = true;
							if (roundPoints != null)
							{
								//实体是否全部包围在框选范围内
								for (int sz = 0; sz < roundPoints.Count; sz++)
								{
									if (roundPoints.Item(sz).x < leftTop.x || roundPoints.Item(sz).x > rightBottom.x || roundPoints.Item(sz).y < Math.Min(leftTop.y, rightBottom.y) || roundPoints.Item(sz).y > Math.Max(leftTop.y, rightBottom.y))
									{
										isContrinue = false;
										break;
									}
								}
							}
							// Entities reaching outside the rectangle are not erased, but their
							// handles are recorded so the final loop leaves them out of
							// allEntitysDict2 and the extents.
							if (!isContrinue)
							{
								hasDeletedIDList.Add(item.handle);
							}
							else
							{
								// Inside the rectangle only lines, arcs, circles, curves,
								// ellipses, single-line text, hatches, solids and aligned
								// dimensions are kept; everything else is erased and the display
								// refreshed after each erasure.
								if (
									!(item is MxDrawLine) && !(item is MxDrawArc) && !(item is MxDrawCircle) && !(item is MxDrawCurve)
									&& !(item is MxDrawEllipse) && !(item is MxDrawText) && !(item is MxDrawHatch) && !(item is MxDrawSolid)
									&& !(item is MxDrawDimAligned)
									)
								{
									item.Erase();
									axMxDrawX2.UpdateDisplay();
								}
							}
						}
						#endregion

						selSet = GetRectEnt(axMxDrawX2, leftTop, rightBottom);//实体擦除后
						// The count is taken before outside entities are excluded; fewer than 10
						// ends the command as too little content.
						if (selSet.Count < 10)
						{
							progressBarView.Hide();
							MessageBox.Show("框选的内容太少，请框选一张完整的图纸进行审查", "提示");
							clearMask(2);
							break;
						}
						// Each entity not recorded as outside is keyed by handle into
						// allEntitysDict2 and widens the Commons *_Book extents with its bounding
						// box; entities without a bounding box are stored but do not affect the
						// extents.
						for (int ik = 0; ik < selSet.Count; ik++)
						{
							Fabric.SetProgessBar(progress, 80 + ik * 20 / selSet.Count, 10);
							MxDrawEntity item = selSet.Item(ik);
							//跳过超范围的实体
							if (!hasDeletedIDList.Contains(item.handle))
							{
								allEntitysDict2.Add(item.handle, item);

								MxDrawPoint minPoint;
								MxDrawPoint maxPoint;
								item.GetBoundingBox(out minPoint, out maxPoint);

								if (minPoint != null && maxPoint != null)
								{
									Commons.m_AXMinX_Book = minPoint.x < Commons.m_AXMinX_Book ? minPoint.x : Commons.m_AXMinX_Book;
									Commons.m_AXMinY_Book = minPoint.y < Commons.m_AXMinY_Book ? minPoint.y : Commons.m_AXMinY_Book;
									Commons.m_AXMaxX_Book = maxPoint.x > Commons.m_AXMaxX_Book ? maxPoint.x : Commons.m_AXMaxX_Book;
									Commons.m_AXMaxY_Book = maxPoint.y > Commons.m_AXMaxY_Book ? maxPoint.y : Commons.m_AXMaxY_Book;
								}
							}
						}

						// ORTHOMODE is turned off on the second control once preprocessing is
						// done.
						axMxDrawX2.SetSysVarLong("ORTHOMODE", 0);
					}

					#endregion

					Fabric.SetProgessBar("正在初始化框选内容，", 100, 10);
					progressBarView.Hide();
					//选择了两个点进行识别
					isJssSelect = true;
					openParam();

					break;

				case 1://删除实体
					// A picked entity goes to DeleteEntOrLayer, and DoCommand(1) issues command 1
					// again so the user can keep picking; cancelling the pick clears
					// lastClearTypeString instead.
					MxDrawEntity entity = OCXUI.selectEnt("请选择要删除的图元");
					if (entity != null)
					{
						DeleteEntOrLayer(entity, axMxDrawX2);
						axMxDrawX2.DoCommand((short)1);
						// Each deletion adds another "jisuanshu" entry, so the list can hold
						// duplicates.
						closeListOCX.Add("jisuanshu");
						break;
					}
					else
					{
						//清空原有类型记录
						lastClearTypeString = string.Empty;
					}
					break;
				case 3:
					// The COM object created from this class id is cast to a result buffer and
					// passed as the argument of the "U" command string sent to the second control.
					MxDrawResbuf back = (MxDrawResbuf)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("1F9AC4CF-183E-4F49-A677-F9B201808635")));
					axMxDrawX2.SendStringToExecuteFun("U", back);
					break;

				case 4://删图
					//属于删除命令时的操作
					if (isDeleteStep)
					{

						// Runs only while isDeleteStep is set; otherwise command 4 does nothing.
						MxDrawPoint batchDelMouseLeftButtonDownPoint = new MxDrawPoint();
						MxDrawPoint batchDelSecPoint = new MxDrawPoint();
						batchDelMouseLeftButtonDownPoint.x = this.mouseLeftButtonDownPoint.X;
						batchDelMouseLeftButtonDownPoint.y = this.mouseLeftButtonDownPoint.Y;
						if (OCXUI.selectAnotherPointForRectangle(ref batchDelMouseLeftButtonDownPoint, ref batchDelSecPoint))
						{
							// The rectangle is used only when rectangle deletion is selected and
							// the two corners differ; a single click with identical corners
							// deletes nothing.
							if (rb_deleteAsRectangle.IsChecked != true || batchDelMouseLeftButtonDownPoint == null || batchDelSecPoint == null ||
								(batchDelMouseLeftButtonDownPoint.x == batchDelSecPoint.x && batchDelMouseLeftButtonDownPoint.y == batchDelSecPoint.y))
							{
								break;
							}
							//当鼠标左键松开的时候，判断框选的起点和终点的位置
							double leftpoint = batchDelMouseLeftButtonDownPoint.x > batchDelSecPoint.x ? batchDelSecPoint.x : batchDelMouseLeftButtonDownPoint.x;
							double toppoint = batchDelMouseLeftButtonDownPoint.y > batchDelSecPoint.y ? batchDelSecPoint.y : batchDelMouseLeftButtonDownPoint.y;
							double rightpoint = batchDelMouseLeftButtonDownPoint.x < batchDelSecPoint.x ? batchDelSecPoint.x : batchDelMouseLeftButtonDownPoint.x;
							double bottompoint = batchDelMouseLeftButtonDownPoint.y < batchDelSecPoint.y ? batchDelSecPoint.y : batchDelMouseLeftButtonDownPoint.y;

							MxDrawPoint point1 = new MxDrawPoint();
							MxDrawPoint point2 = new MxDrawPoint();

							// Each side is pulled in by 2 units before selecting: corners (0, 0)
							// and (100, 50) become (2, 2) and (98, 48).
							point1.x = leftpoint + 2;
							point1.y = toppoint + 2;
							point2.x = rightpoint - 2;
							point2.y = bottompoint - 2;

							MxDrawSelectionSet mxDrawSelectionSet = CADSSet.GetEntsBySSetByWindowCrossing(point1, point2);
							if (mxDrawSelectionSet != null)
							{
								for (int i = 0; i < mxDrawSelectionSet.Count; i++)
								{
									MxDrawEntity item = mxDrawSelectionSet.Item(i);
									DeleteEntOrLayer(item, axMxDrawX2);
								}
							}
							closeListOCX.Add("jisuanshu");
						}
					}
					break;
			}
		}
		/// <summary>
		/// Load handler for the first control: swaps its placeholder panel for the drawing grid,
		/// rebuilds stored result text from user data, and applies orientation and layout. It then
		/// either matches that text against the second control's or records that the first drawing
		/// loaded without results.
		/// </summary>
		private void openFileComplete(object sender, EventArgs e)
		{
			if (Grid_windowsFormHost.Visibility != Visibility.Visible)
			{
				Pannel_windowsFormHost.Visibility = Visibility.Collapsed;
				Grid_windowsFormHost.Visibility = Visibility.Visible;
			}
			string value = string.Empty;
			// With a stored count, the text was split across keys xzstjss0 to xzstjss(count-1) and
			// is joined in order, so count "3" joins xzstjss0, xzstjss1 and xzstjss2; without a
			// count the whole text is read from xzstjss. A non-numeric count makes Convert.ToInt32
			// throw.
			string oCountStr = OCXUI.readUserData(axMxDrawX, "xzjsscount");
			if (string.IsNullOrEmpty(oCountStr))
			{
				value = OCXUI.readUserData(axMxDrawX, "xzstjss");
			}
			else
			{
				int oCount = Convert.ToInt32(oCountStr);
				for (int i = 0; i < oCount; i++)
				{
					value += OCXUI.readUserData(axMxDrawX, "xzstjss" + i);
				}
			}
			axMxDrawX.MakeCurrentOcx();
			axMxDrawX.Cal("ExApp_RotatePaper");
			if (!axMxDrawX.IsModelSpace())
			{
				axMxDrawX.SendStringToExecute("MxLayoutTablSelChange");
			}
			axMxDrawX.UpdateDisplay();

			if (!string.IsNullOrEmpty(value))
			{
				string upNumberStr = OCXUI.readUserData(axMxDrawX, "xzjssupnum");
				string lowNumberStr = OCXUI.readUserData(axMxDrawX, "xzjsslownum");
				// The up and low numbers are read only here, from the first control's drawing;
				// blank values leave upNumber and lowNumber unchanged.
				if (!string.IsNullOrWhiteSpace(upNumberStr))
				{
					upNumber = Convert.ToInt32(upNumberStr);
				}
				if (!string.IsNullOrWhiteSpace(lowNumberStr))
				{
					lowNumber = Convert.ToInt32(lowNumberStr);
				}
				isPJTReadData = true;
				// Results are bound only once both drawings have reported result text with equal
				// hashes. The handler that finds the other's flag already set does the binding: it
				// turns off isNeedListen, issues command 2, fills the result list and switches the
				// UI to state 6.
				pjtReadDataSign = GalriVia.Common.HttpUtility.GetMD5X2(value);              
				if (isPJTReadData && isJSSReadData && pjtReadDataSign == jssReadDataSign)
				{
					isNeedListen = false;
					axMxDrawX.DoCommand(2);
					BindResultData(value, false);
					IntPtr hWnd = new IntPtr(0);
					SetForegroundWindow(((HwndSource)HwndSource.FromVisual(this.Grid_Title)).Handle.ToInt32());

					showUpListDetail(true);
					setUI(6);
                }
                else {
					axMxDrawX.LineWidth = 0;
					axMxDrawX.LineType = "Continuous";
				}
			}
			else
			{
				// Without stored results, openSelectAlert runs only after both drawings have
				// loaded and isAlertSelect is set, whichever drawing loaded first.
				isPeijinLoad = true;
				if (isJssLoad && isPeijinLoad && isAlertSelect)
				{
					openSelectAlert();
				}
				axMxDrawX.LineWidth = 0;
				axMxDrawX.LineType = "Continuous";
			}

		}
		/// <summary>
		/// Mirror of openFileComplete for the second control, setting the isJSSReadData and
		/// isJssLoad side of the shared flags; it does not read the up and low numbers.
		/// </summary>
		private void openFileComplete2(object sender, EventArgs e)
		{
			if (Grid_windowsFormHost2.Visibility != Visibility.Visible)
			{
				Pannel_windowsFormHost2.Visibility = Visibility.Collapsed;
				Grid_windowsFormHost2.Visibility = Visibility.Visible;
			}
			string value = string.Empty;
			string oCountStr = OCXUI.readUserData(axMxDrawX2, "xzjsscount");
			if (string.IsNullOrEmpty(oCountStr))
			{
				value = OCXUI.readUserData(axMxDrawX2, "xzstjss");
			}
			else
			{
				int oCount = Convert.ToInt32(oCountStr);
				for (int i = 0; i < oCount; i++)
				{
					value += OCXUI.readUserData(axMxDrawX2, "xzstjss" + i);
				}
			}
			axMxDrawX2.MakeCurrentOcx();
			axMxDrawX2.Cal("ExApp_RotatePaper");
			if (!axMxDrawX2.IsModelSpace())
			{
				axMxDrawX2.SendStringToExecute("MxLayoutTablSelChange");
			}
			axMxDrawX2.UpdateDisplay();

			if (!string.IsNullOrEmpty(value))
			{
				isJSSReadData = true;
				jssReadDataSign = GalriVia.Common.HttpUtility.GetMD5X2(value);
				if (isPJTReadData && isJSSReadData && pjtReadDataSign == jssReadDataSign)
				{
					isNeedListen = false;
					axMxDrawX2.DoCommand(2);
					BindResultData(value, false);
					IntPtr hWnd = new IntPtr(0);
					SetForegroundWindow(((HwndSource)HwndSource.FromVisual(this.Grid_Title)).Handle.ToInt32());

					showUpListDetail(true);
					setUI(6);
                }
                else
                {
					axMxDrawX2.LineWidth = 0;
					axMxDrawX2.LineType = "Continuous";
				}
			}
			else
			{
				isJssLoad = true;

				if (isJssLoad && isPeijinLoad && isAlertSelect)
				{
					openSelectAlert();
				}
				axMxDrawX2.LineWidth = 0;
				axMxDrawX2.LineType = "Continuous";

			}
			
		}
		private void selectNotice(object sender, AxMxDrawXLib._DMxDrawXEvents_SelectModifiedEvent e)
		{
			MxDrawResbuf rbuf = (MxDrawResbuf)e.pAryId;
			int count = rbuf.Count;
			for (int i = 0; i < count; i++)
			{
				long id = rbuf.AtObjectId(i);
				MxDrawEntity entity = (MxDrawEntity)axMxDrawX.ObjectIdToObject(id);
				String tipString = string.Empty;
				//识别出是的哪个内容
				entity.GetxDataString("tip", 0, out tipString);
				//@1，计算书左边标号
				string pkeyString = string.Empty;
				entity.GetxDataString("pkey", 1, out pkeyString);

				//如果被选中的是超梁审计算书，只有左边的图形才显示对右边的标记
				//且都想将选中项移动到屏幕中间区域
				if (pkeyString.Contains(@"@1"))
				{
					// A missing key or mapping returns early and skips showDetail; a missing own
					// line in drawErrorLineDict returns only after the second control has already
					// zoomed.
					if (!drawMapLToCB.ContainsKey(pkeyString))
					{
						return;
					}
					if (!drawErrorLineDict2.ContainsKey(drawMapLToCB[pkeyString]))
					{
						return;
					}
					MxDrawLine currLine = drawErrorLineDict2[drawMapLToCB[pkeyString]];
					if (currLine != null)
					{
						ZoomMxDraw(currLine.StartPoint.x, currLine.StartPoint.y, currLine.EndPoint.x, currLine.EndPoint.y, 2500, axMxDrawX2);
					}


					if (!drawErrorLineDict.ContainsKey(pkeyString))
					{
						return;
					}
					MxDrawLine currLine2 = drawErrorLineDict[pkeyString];
					if (currLine2 != null)
					{
						ZoomMxDraw(currLine2.StartPoint.x, currLine2.StartPoint.y, currLine2.EndPoint.x, currLine2.EndPoint.y, 2500, axMxDrawX);
					}

				}
				showDetail(tipString, false);
				break;
			}


		}
		private void selectNotice2(object sender, AxMxDrawXLib._DMxDrawXEvents_SelectModifiedEvent e)
		{
			MxDrawResbuf rbuf = (MxDrawResbuf)e.pAryId;
			int count = rbuf.Count;
			for (int i = 0; i < count; i++)
			{
				long id = rbuf.AtObjectId(i);
				MxDrawEntity entity = (MxDrawEntity)axMxDrawX2.ObjectIdToObject(id);
				String tipString = string.Empty;
				//识别出是的哪个内容
				entity.GetxDataString("tip", 0, out tipString);
				//@1，计算书左边标号
				string pkeyString = string.Empty;
				entity.GetxDataString("pkey", 1, out pkeyString);

				//如果被选中的是超梁审计算书，只有左边的图形才显示对右边的标记
				//且都想将选中项移动到屏幕中间区域
				if (pkeyString.Contains(@"@2"))
				{
					if (!drawErrorLineDict2.ContainsKey(pkeyString))
					{
						return;
					}
					if (!drawMapLToCB2.ContainsKey(pkeyString))
					{
						return;
					}

					if (!drawErrorLineDict.ContainsKey(drawMapLToCB2[pkeyString]))
					{
						return;
					}
					MxDrawLine currLine = drawErrorLineDict[drawMapLToCB2[pkeyString]];
					if (currLine != null)
					{
						ZoomMxDraw(currLine.StartPoint.x, currLine.StartPoint.y, currLine.EndPoint.x, currLine.EndPoint.y, 2500, axMxDrawX);
					}
					MxDrawLine currLine2 = drawErrorLineDict2[pkeyString];
					if (currLine2 != null)
					{
						ZoomMxDraw(currLine2.StartPoint.x, currLine2.StartPoint.y, currLine2.EndPoint.x, currLine2.EndPoint.y, 2500, axMxDrawX2);
					}
				}

				showDetail(tipString, false);
				break;
			}


		}
	}
}
