// 梁配筋校对窗口的文件对引擎输出的旧名：梁平法图结果 StructureForceCheckOutData、计算书对比结果 StructureBookOutData，
// 即结构检查类所取的 XZBeamModelData、XZBeamBookModelData
global using StructureForceCheckOutData = GalriVia.MD.Control.OutData.Structure.XZBeamModelData;
global using StructureBookOutData = GalriVia.MD.Control.OutData.Structure.XZBeamBookModelData;
// 主窗口的【梁配筋】按钮打开的 LiangPeiJin 即梁配筋校对窗口（skuId 30，梁配筋）
global using LiangPeiJin = GalriVia.App.Views.Structure.StructureCheckView_ComputeBook;
