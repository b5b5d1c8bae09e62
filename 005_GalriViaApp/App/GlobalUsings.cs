// 客户端与引擎共用一种点和一组枚举：客户端文件里的 XZPoint、EnumRelation 即 GalriVia.Common 的这两个类型
global using XZPoint = GalriVia.Common.PublicEntity.XZPoint;
global using EnumRelation = GalriVia.Common.EnumRelation;
// 客户端的 HTTP（联网检测、提交表单）与 IWebClient 即安装工具的 HttpUtilitycs 与 IWebClient（006_Setting/src/Setting/HttpUtilitycs.cs，编入本程序）
global using HTTP = GetMachineInfo.HttpUtilitycs;
global using IWebClient = GetMachineInfo.IWebClient;
