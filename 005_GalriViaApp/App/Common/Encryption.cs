/*
 * Returns the MD5 hex digest of a string's UTF-8 bytes; it is used for request signs and the
 * device id.
 */
using System.Security.Cryptography;
using System.Text;

namespace GalriVia.App.Common
{
    /// <summary>
    /// 签名：提交参数拼接后的 MD5
    /// </summary>
    public static class Encryption
    {
        /// <summary>UTF-8 字节的 MD5，每字节两位小写十六进制（32 位）</summary>
        public static string GetMD5X2(string myString)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] fromData = Encoding.UTF8.GetBytes(myString);
            byte[] targetData = md5.ComputeHash(fromData);
            string byte2String = null;

            for (int i = 0; i < targetData.Length; i++)
            {
                // Each byte becomes two lower-case hex digits, for example 10 → "0a", so the
                // 16-byte hash gives 32 characters.
                byte2String += targetData[i].ToString("x2");
            }
            return byte2String;
        }
    }
}
