using GalriVia.App.Views.Structure;
using Xunit;

namespace GalriVia.Tests
{
    /// <summary>The structure check windows' rules that run without a window: void answers, answer reading.</summary>
    public class StructureWindowTests
    {
        [Theory]
        [InlineData(200, null)]
        [InlineData(1101, "登录信息过期")]
        [InlineData(1301, "未授权")]
        [InlineData(1801, "过期")]
        [InlineData(1901, "1901")]
        public void A_code_other_than_200_voids_the_check(int code, string contains)
        {
            // Only 200 gives null here. Codes 1101, 1301 and 1801 have their own messages, and an
            // unlisted code such as 1901 puts the number itself in the message.
            string msg = StructureCheckAnswer.VoidMessage(code);
            if (contains == null)
                Assert.Null(msg);
            else
                Assert.Contains(contains, msg);
        }

        [Fact]
        public void Answers_are_read_into_items_with_their_points()
        {
            // "bad" yields no point, so two points come from the first string. Items under "error"
            // are grouped as 错误 and those under "unkown" as 警告. A message is classTitle and
            // description joined by a full-width colon.
            var lqt = StructureCheckAnswer.ReadLQT("{\"errorcode\":200,\"check_id\":7,\"error\":[{\"classTitle\":\"挠度\",\"classList\":[{\"description\":\"超限\",\"position\":[\"100,200|300.5,400\",\"bad\"]}]}],"
                + "\"unkown\":[{\"classTitle\":\"未识别\",\"classList\":[{\"description\":\"KL1\",\"position\":[]}]}]}");
            Assert.Equal(7, lqt.checkId);
            Assert.Equal(new[] { "错误", "警告" }, lqt.items.ConvertAll(i => i.group));
            Assert.Equal("挠度：超限", lqt.items[0].message);
            Assert.Equal(2, lqt.items[0].points.Count);
            Assert.Equal(300.5, lqt.items[0].points[1].x);

            // errorcode answers use -1 for success; positions may be written "(x,y)" as the fire view's parser reads them
            var ok = StructureCheckAnswer.ReadLQT("{\"errorcode\":-1,\"error\":[{\"classTitle\":\"挠度\",\"classList\":[{\"description\":\"超限\",\"position\":[\"(100,200)|(300.5,400)\"]}]}]}");
            Assert.Null(StructureCheckAnswer.VoidMessage(ok.code));
            Assert.Equal(400, ok.items[0].points[1].y);

            // The item's three points come from plane.path split on ';', not from the top-level
            // path. A null warn must be accepted.
            var qz = StructureCheckAnswer.ReadQZ("{\"code\":1301,\"data\":{\"checkId\":3,\"result\":[{\"title\":\"墙\",\"message\":\"m\",\"path\":[\"0,0\"],\"plane\":{\"path\":[\"1,1;2,2;3,3\"]}}],\"warn\":null}}");
            Assert.Equal(1301, qz.code);
            Assert.Equal(3, qz.items[0].points.Count);

            // the wall checks post one point per string, "x|y"
            var wall = StructureCheckAnswer.ReadQZ("{\"code\":200,\"data\":{\"result\":[{\"title\":\"墙\",\"message\":\"m\",\"plane\":{\"path\":[\"10|20\",\"30|40\"]}}]}}");
            Assert.Equal(new[] { 10.0, 30.0 }, wall.items[0].points.ConvertAll(p => p.x));
            Assert.Equal(40, wall.items[0].points[1].y);
        }
    }
}
