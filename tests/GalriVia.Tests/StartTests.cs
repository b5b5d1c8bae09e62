using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using GalriVia.App.Common;
using GalriVia.App.Model.Structure;
using Xunit;

namespace GalriVia.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Lowercase hex, two digits per byte, of the UTF-8 bytes. The sign values below are
        /// compared against this exact form.
        /// </summary>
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

            // The key order is asserted because the sign covers the fields in posting order,
            // concatenated with no separator, with "sign" itself last.
            Assert.Equal(new[] { "device", "machineOS", "version", "sign" }, qr.AllKeys);
            Assert.Equal(Md5(qr["device"] + qr["machineOS"] + "3.5.5"), qr["sign"]);
            Assert.Equal(new[] { "scene", "machineOS", "version", "sign" }, scan.AllKeys);
            Assert.Equal("3.5.5", scan["version"]);
            // The scene passed in ("sc-42") takes the place of device in the signed string. The
            // version is fixed at "3.5.5" in both forms.
            Assert.Equal(Md5("sc-42" + scan["machineOS"] + "3.5.5"), scan["sign"]);
        }

        /// <summary>A log-on answer gives the user, token and expiry dates per skuId; an empty or non-JSON answer is no answer.</summary>
        [Theory]
        [InlineData("{\"code\":200,\"info\":\"ok\",\"data\":{\"userId\":7,\"token\":\"tk\",\"userName\":\"张工\",\"wechatSubscribe\":1,\"window_open_login\":1,\"expDate\":[{\"skuId\":\"10\",\"date\":\"2027-01-01\"},{\"skuId\":60,\"date\":\"2027-02-01\"}]}}", true)]
        [InlineData("", false)]
        [InlineData("<html>502</html>", false)]
        public void LogonAnswer_Parses(string json, bool parsed)
        {
            // Parse must return null rather than throw for an empty body or an HTML error page.
            LoginRet ret = Logon.Parse<LoginRet>(json);

            Assert.Equal(parsed, ret != null);
            if (!parsed)
                return;
            Assert.Equal(200, ret.code);
            Assert.Equal("tk", ret.data.token);
            Assert.Equal(1, ret.data.window_open_login);
            // skuId comes once as a JSON string ("10") and once as a number (60), and both must
            // read back as strings.
            Assert.Equal(new[] { "10", "60" }, ret.data.expDate.ConvertAll(e => e.skuId).ToArray());
            Assert.Equal("2027-02-01", ret.data.expDate[1].date);
        }
    }
}
