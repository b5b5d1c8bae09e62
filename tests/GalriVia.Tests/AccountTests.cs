using System.IO;
using GalriVia.Common;
using Newtonsoft.Json;
using Xunit;

namespace GalriVia.Tests
{
    public class AccountTests
    {
        /// <summary>The review-history reply (ReviewHistoryRecords' history/list) parses into its pages and records.</summary>
        [Fact]
        public void HistoryReply_ParsesPagesAndRecords()
        {
            string reply = "{\"errorcode\":-1,\"all_page\":3,\"checkhistory\":[{\"check_name\":\"梁配筋审查\",\"check_date\":\"20190305\",\"use_time\":12345,\"error_num\":4,\"file_url\":\"http://files.test/a.dwg\"}]}";

            ReviewRecordsRet ret = JsonConvert.DeserializeObject<ReviewRecordsRet>(reply);

            Assert.Equal(-1, ret.errorcode);
            Assert.Equal(3, ret.all_page);
            CheckHostory record = Assert.Single(ret.checkhistory);
            Assert.Equal("梁配筋审查", record.check_name);
            Assert.Equal("20190305", record.check_date);
            Assert.Equal(12345, record.use_time);
            Assert.Equal(4, record.error_num);
            Assert.Equal("http://files.test/a.dwg", record.file_url);
        }

        /// <summary>The invitation QR code (XZ_Campaign) is a PNG written to the stream, which is left at its start for Image.FromStream.</summary>
        [Fact]
        public void InviteQRCode_IsPngFromStreamStart()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ConSet.GetQRCode("http://invite.test/?code=42", ms);

                Assert.Equal(0, ms.Position);
                Assert.True(ms.Length > 100);
                byte[] head = new byte[8];
                ms.Read(head, 0, 8);
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, head);
            }
        }
    }
}
