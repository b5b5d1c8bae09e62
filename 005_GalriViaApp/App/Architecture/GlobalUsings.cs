// 建筑审查各版本文件对同一模型的旧名：语义 SemanticsNew、几何 XZ_GeometryEnity、房间 XZ_Room、户型 XZ_Family
// 即 GalriVia.Common 的 XZSemantic、XZGeometryEnity、XZAppRoom、XZAppFamily
global using SemanticsNew = GalriVia.Common.PublicEntity.XZSemantic;
global using XZ_GeometryEnity = GalriVia.Common.PublicEntity.XZGeometryEnity;
global using XZ_Room = GalriVia.Common.AppEntity.Architecture.XZAppRoom;
global using XZ_Family = GalriVia.Common.AppEntity.Architecture.XZAppFamily;
