// 客户端与引擎共用一种点和一组枚举：客户端文件里的 XZPoint、EnumRelation 即 GalriVia.Common 的这两个类型
global using XZPoint = GalriVia.Common.PublicEntity.XZPoint;
global using EnumRelation = GalriVia.Common.EnumRelation;
