/*
 * A singleton with no data: I() creates the instance on its first call and returns the same one
 * afterwards.
 */
namespace GalriVia.App.Common
{
    /// <summary>
    /// 启动时取的机器信息（全局一份；程序不读其内容）
    /// </summary>
    public class MachineInfo
    {
        private static MachineInfo instance;

        /// <summary>本机信息（第一次调用时建立）</summary>
        public static MachineInfo I()
        {
            if (instance == null)
            {
                instance = new MachineInfo();
            }
            return instance;
        }
    }
}
