using System.Reflection;

// 客户端版本：Commons.APP_VERSION（取前三段）随令牌登录提交、与服务器的版本比较；即接口路径 /api/v3.5.5/ 的版本
[assembly: AssemblyVersion("3.5.5.0")]
[assembly: AssemblyTitle("GalriVia.App")]
