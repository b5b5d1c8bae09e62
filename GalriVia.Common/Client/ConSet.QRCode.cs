/*
 * Encodes content as a level-Q QR code and writes its PNG bytes, at 10 pixels per module, at the
 * stream's current position. It then rewinds the stream to 0 so the caller can read it, and leaves
 * the stream open.
 */
using System.IO;
using QRCoder;

namespace GalriVia.Common
{
    public static partial class ConSet
    {
        /// <summary>把 content 生成二维码（PNG 图片）写入 stream，写完后 stream 回到开头</summary>
        public static void GetQRCode(string content, Stream stream)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.Q))
            {
                byte[] png = new PngByteQRCode(data).GetGraphic(10);
                stream.Write(png, 0, png.Length);
            }
            stream.Position = 0;
        }
    }
}
