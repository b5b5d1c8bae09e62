using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using GalriVia.App.Common;
using GalriVia.App.Model.Structure;
using Newtonsoft.Json;
using Xunit;

namespace GalriVia.Tests
{
    public class StartTests
    {
        private static string Md5(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s)))
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>The log-on posts (LogonView's QR code and scan check) sign the MD5 of their fields in posting order.</summary>
        [Fact]
        public void LogonForms_SignFieldsInOrder()
        {
            NameValueCollection qr = Logon.QRCodeForm();
            NameValueCollection scan = Logon.ScanForm("sc-42");

            Assert.Equal(new[] { "device", "machineOS", "version", "sign" }, qr.AllKeys);
            Assert.Equal(Md5(qr["device"] + qr["machineOS"] + "3.5.5"), qr["sign"]);
            Assert.Equal(new[] { "scene", "machineOS", "version", "sign" }, scan.AllKeys);
            Assert.Equal("3.5.5", scan["version"]);
            Assert.Equal(Md5("sc-42" + scan["machineOS"] + "3.5.5"), scan["sign"]);
        }

        /// <summary>A log-on answer gives the user, token and expiry dates per skuId; an empty or non-JSON answer is no answer.</summary>
        [Theory]
        [InlineData("{\"code\":200,\"info\":\"ok\",\"data\":{\"userId\":7,\"token\":\"tk\",\"userName\":\"张工\",\"wechatSubscribe\":1,\"window_open_login\":1,\"expDate\":[{\"skuId\":\"10\",\"date\":\"2027-01-01\"},{\"skuId\":60,\"date\":\"2027-02-01\"}]}}", true)]
        [InlineData("", false)]
        [InlineData("<html>502</html>", false)]
        public void LogonAnswer_Parses(string json, bool parsed)
        {
            LoginRet ret = Logon.Parse<LoginRet>(json);

            Assert.Equal(parsed, ret != null);
            if (!parsed)
                return;
            Assert.Equal(200, ret.code);
            Assert.Equal("tk", ret.data.token);
            Assert.Equal(1, ret.data.window_open_login);
            Assert.Equal(new[] { "10", "60" }, ret.data.expDate.ConvertAll(e => e.skuId).ToArray());
            Assert.Equal("2027-02-01", ret.data.expDate[1].date);
        }

        /// <summary>The start-up config and the version answers carry what MainWindow compares with the client's version.</summary>
        [Fact]
        public void ConfigAndVersionAnswers_Parse()
        {
            ResultModel<BootUpLoadConfig> config = JsonConvert.DeserializeObject<ResultModel<BootUpLoadConfig>>(
                "{\"code\":200,\"data\":{\"version_code\":\"3.6.0.12\",\"version_type\":\"1\",\"version_url\":\"http://dl.test/s.exe\",\"window_open\":1,\"window_title\":\"通知\",\"notice_tourl\":\"http://n.test\",\"qq_name\":\"群\",\"qq_number\":\"123\"}}");
            Update update = JsonConvert.DeserializeObject<Update>(
                "{\"errorcode\":-1,\"versionInfo\":{\"version\":\"3.5.5.3\",\"url\":\"http://dl.test/u.exe\",\"mold\":0}}");

            Assert.Equal(200, config.code);
            Assert.Equal(1, config.data.window_open);
            Assert.Equal("http://n.test", config.data.notice_tourl);
            Assert.True(string.Compare(Commons.APP_VERSION, new System.Version(config.data.version_code).ToString(3)) < 0);
            Assert.False(string.Compare(Commons.APP_VERSION, new System.Version(update.versionInfo.version).ToString(3)) < 0);
            Assert.Equal(0, update.versionInfo.mold);
        }
    }
}
