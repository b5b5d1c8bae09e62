using System.Threading.Tasks;

namespace GalriVia.App.Controls
{
    /// <summary>
    /// 异步的 Delay（Microsoft.Bcl.Async 的 TaskEx 在 .NET 4.5 之后即 Task 的同名方法）
    /// </summary>
    public static class TaskEx
    {
        public static Task Delay(int millisecondsDelay)
        {
            return Task.Delay(millisecondsDelay);
        }
    }
}
