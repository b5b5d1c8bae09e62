using System.IO;
using GalriVia.App.Common;
using GalriVia.Common;
using Xunit;

namespace GalriVia.Tests
{
    public class AppHelpersTests
    {
        /// <summary>HttpUtility.Init reads the log-on token and the server root from layer.ini's [Setting] (not from another section); posts sign with the MD5 of their fields.</summary>
        [Fact]
        public void Init_ReadsTokenAndDomainFromLayerIni_AndSignIsMd5()
        {
            string iniPath = HttpUtility.INI_PATH, token = Commons.TOKEN, root = Commons.API_ROOT;
            string dir = Path.Combine(Path.GetTempPath(), "galrivia-apphelpers-" + Path.GetRandomFileName());
            try
            {
                HttpUtility.INI_PATH = dir;
                Ini ini = new Ini(Commons.INI_FILE);
                ini.Write("Other", "token", "wrong");
                ini.Write("Setting", "token", "old");
                ini.Write("Setting", "domain", "http://local.test");
                ini.Write("setting", "TOKEN", "t0k");

                HttpUtility.Init();

                Assert.Equal("t0k", HttpUtility.TOKEN);
                Assert.Equal("http://local.test/api/upload/file", HttpUtility.UPLOAD_URL);
                Assert.Equal("wrong", ini.Read("Other", "token"));
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HttpUtility.GetMD5X2("abc"));
            }
            finally
            {
                HttpUtility.INI_PATH = iniPath;
                Commons.TOKEN = token;
                Commons.API_ROOT = root;
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
