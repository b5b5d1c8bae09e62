/*
 * Runs the two requests of a QR-code login. GetQRCode posts device, OS version and app version to
 * the qrcode endpoint and, on a 200 reply with a url, returns the scene and url. CheckScan posts
 * that scene to the scan endpoint and returns the parsed LoginRet. GetQRCode must therefore
 * succeed before CheckScan has a scene to send. For both requests, Parse turns blank or malformed
 * replies into null.
 */
using System.Collections.Specialized;
using GalriVia.App.Model.Structure;
using Newtonsoft.Json;

namespace GalriVia.App.Common
{
    /// <summary>
    /// 微信扫码登录（LogonView）：向服务器申请登录二维码（场景号 scene 与二维码内容 url），
    /// 用户用微信扫码关注公众号后，以场景号换取登录令牌与用户信息（与令牌登录同一种返回 LoginRet）。
    /// 提交的 sign 与令牌登录一样：各字段按提交顺序拼接后的 MD5
    /// </summary>
    public static class Logon
    {
        /// <summary>申请登录二维码</summary>
        public static string API_SUB_LoginQRCode = "/api/v3.5.5/account/qrcode";
        /// <summary>查询扫码结果</summary>
        public static string API_SUB_LoginScan = "/api/v3.5.5/account/scan";

        /// <summary>申请二维码的表单：设备号、系统版本、产品版本</summary>
        public static NameValueCollection QRCodeForm()
        {
            string device = Device.GetDevice();
            string machineOS = Device.GetOsVersion();

            NameValueCollection form = new NameValueCollection();
            form.Add("device", device);
            form.Add("machineOS", machineOS);
            form.Add("version", Commons.APP_VERSION);
            // The values are joined with no separator, so the server must concatenate them in the
            // same order; for example, A, B and C are signed as ABC.
            form.Add("sign", Encryption.GetMD5X2(device + machineOS + Commons.APP_VERSION));
            return form;
        }

        /// <summary>查询扫码结果的表单：场景号、系统版本、产品版本</summary>
        public static NameValueCollection ScanForm(string scene)
        {
            // Unlike QRCodeForm, this form neither sends nor signs a device id.
            string machineOS = Device.GetOsVersion();

            NameValueCollection form = new NameValueCollection();
            form.Add("scene", scene);
            form.Add("machineOS", machineOS);
            form.Add("version", Commons.APP_VERSION);
            form.Add("sign", Encryption.GetMD5X2(scene + machineOS + Commons.APP_VERSION));
            return form;
        }

        /// <summary>申请登录二维码；失败（无网络、返回码不是 200）时为 null</summary>
        public static LoginQRCode GetQRCode()
        {
            ResultModel<LoginQRCode> ret = Parse<ResultModel<LoginQRCode>>(HTTP.Post(Commons.API_ROOT + API_SUB_LoginQRCode, QRCodeForm(), 45000));
            // Any failure returns null, whether an empty reply that Parse maps to null or a reply
            // without data or url, so callers only need to test for null.
            if (ret == null || ret.code != 200 || ret.data == null || string.IsNullOrEmpty(ret.data.url))
                return null;
            return ret.data;
        }

        /// <summary>查询扫码结果；没有返回时为 null（下次再查）</summary>
        public static LoginRet CheckScan(string scene)
        {
            return Parse<LoginRet>(HTTP.Post(Commons.API_ROOT + API_SUB_LoginScan, ScanForm(scene), 5000));
        }

        /// <summary>解析服务器返回的 Json：空串或不是 Json 时为 null</summary>
        public static T Parse<T>(string json) where T : class
        {
            if (string.IsNullOrWhiteSpace(json))
                return null;
            try
            {
                // JsonReaderException and JsonSerializationException derive from JsonException, so
                // malformed or mismatched JSON returns null while other exceptions still
                // propagate.
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    /// <summary>登录二维码：场景号与二维码内容</summary>
    public class LoginQRCode
    {
        public string scene;
        public string url;
    }
}
