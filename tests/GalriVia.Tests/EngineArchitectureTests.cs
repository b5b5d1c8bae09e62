using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalriVia.Common.AppEntity.Architecture;
using GalriVia.Common.PublicEntity;
using GalriVia.Service;
using Xunit;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Tests
{
    /// <summary>
    /// Runs serially with the other engine tests in the "Fabric" collection.
    /// </summary>
    [Collection("Fabric")]
    public class EngineArchitectureTests
    {
        private static XZLine L(double x1, double y1, double x2, double y2) => new XZLine(new XZPoint(x1, y1), new XZPoint(x2, y2));

        /// <summary>
        /// Axis-aligned room x0..x1 by 0..3000. Edge i runs from point i to point i+1, and (i + 1)
        /// % 4 closes the last edge back to the first point.
        /// </summary>
        private static XZAppRoom Room(XZ_ERoomType type, double x0, double x1)
        {
            XZAppRoom room = new XZAppRoom { Room_Type = type };
            List<XZPoint> path = new List<XZPoint> { new XZPoint(x0, 0), new XZPoint(x1, 0), new XZPoint(x1, 3000), new XZPoint(x0, 3000) };
            room.Paths.Add(path);
            for (int i = 0; i < 4; i++)
                room.SubObjectList.Add(new XZLine(path[i], path[(i + 1) % 4]));
            return room;
        }

        /// <summary>门：墙两面各一条门洞线，从 y 起 900 长</summary>
        private static XZSemantic Door(double x, double y = 1000) => new XZSemantic { OwnerObject = XZ_EAllObect.XZ_EAO_Door, SubObjectList = { L(x, y, x, y + 900), L(x + 200, y, x + 200, y + 900) } };

        [Fact]
        public void ArchitectureRelation_EvacuationDistance_RunsFromBedroomThroughLivingToEntryDoor()
        {
            // 卧室 0..3000，墙 200，客厅 3200..7000，入户门在客厅右墙 x = 7000
            XZAppRoom bed = Room(XZ_ERoomType.XZ_ERT_BEDROOM, 0, 3000), living = Room(XZ_ERoomType.XZ_ERT_LIVING, 3200, 7000);
            // Door lines at x = 3000 and 3200 span the 200 wall. The same door object is added to
            // both rooms, which is what links them.
            XZSemantic door = Door(3000);
            bed.ObjectList.Add(door);
            living.ObjectList.Add(door);
            // The entry door's lines are at x = 7000 and 7200, over y 1000..1900.
            XZAppFamily family = new XZAppFamily { EntryDoor = Door(7000) };
            family.RoomList.AddRange(new[] { bed, living });
            family.RoomPathList.Add(new List<XZAppRoom> { bed, living });

            // The constructor does all the work and writes the results onto the family.
            new ArchitectureRelation(XZ_ENodes.XZ_EN_LayoutReasonableness_2_3_4, new List<XZAppFamily> { family });

            Assert.True(family.MinEscapeDistance > 7000, "distance " + family.MinEscapeDistance);
            double length = 0;
            for (int i = 0; i + 1 < family.MinEscapePath.Count; i++)
                length += family.MinEscapePath[i].DistanceTo(family.MinEscapePath[i + 1]);
            // The reported distance must equal the summed segment lengths of the reported path, to
            // 3 decimals.
            Assert.Equal(family.MinEscapeDistance, length, 3);
            Assert.True(family.MinEscapePath.First().x < 3000);
            // The path must end on the entry door line at x = 7000.
            Assert.Equal(7000, family.MinEscapePath.Last().x, 3);
        }

        [Fact]
        public void ArchitectureRelation_FrontRoomShortLine_IsTheShorterInnerLine()
        {
            // 楼梯前室 0..2000，通向楼梯间的门在前室右墙 x = 2000 的上部，靠近上墙
            XZAppRoom front = Room(XZ_ERoomType.XZ_ERT_STAIR_FRONT_ROOM, 0, 2000), stair = Room(XZ_ERoomType.XZ_ERT_STAIR, 2200, 5000);
            // Door lines at x = 2000 and 2200, over y 2000..2900, just under the top wall at 3000.
            XZSemantic door = Door(2000, 2000);
            front.ObjectList.Add(door);
            stair.ObjectList.Add(door);
            XZAppFamily family = new XZAppFamily { FamilyCategory = XZ_ERoomCategory.XZ_ERC_Residential };
            family.RoomList.AddRange(new[] { front, stair });

            new ArchitectureRelation(XZ_ENodes.XZ_EN_LayoutReasonableness_2_3_4, new List<XZAppFamily> { family });

            // 门所在的墙整段 3000 与门洞线延到左墙的 2000：取短的
            Assert.Equal(2000, front.FrontRoomShortLine.MinPoint.DistanceTo(front.FrontRoomShortLine.MaxPoint), 3);
        }

        [Fact]
        public void ArchitectureRelation_EvacuationDistance_PathWithoutLivingRoomIsSkipped()
        {
            // 卧室—厨房的路径里没有客厅：不算疏散距离
            XZAppRoom bed = Room(XZ_ERoomType.XZ_ERT_BEDROOM, 0, 3000), kitchen = Room(XZ_ERoomType.XZ_ERT_KITCHEN, 3200, 7000);
            XZSemantic door = Door(3000);
            bed.ObjectList.Add(door);
            kitchen.ObjectList.Add(door);
            XZAppFamily family = new XZAppFamily { EntryDoor = Door(7000) };
            family.RoomList.AddRange(new[] { bed, kitchen });
            family.RoomPathList.Add(new List<XZAppRoom> { bed, kitchen });

            new ArchitectureRelation(XZ_ENodes.XZ_EN_LayoutReasonableness_2_3_4, new List<XZAppFamily> { family });

            // A skipped path leaves the distance at 0 and the path empty.
            Assert.Equal(0, family.MinEscapeDistance);
            Assert.Empty(family.MinEscapePath);
        }

        [Theory]
        [InlineData("主卧室", XZ_ERoomType.XZ_ERT_BEDROOM)]
        [InlineData("客厅", XZ_ERoomType.XZ_ERT_LIVING)]
        [InlineData("电梯前室", XZ_ERoomType.XZ_ERT_ELEVATOR_FRONT_ROOM)]
        [InlineData("厨房", XZ_ERoomType.XZ_ERT_KITCHEN)]
        public void ArchitectureRelation_MarkRoomType(string text, XZ_ERoomType type)
        {
            // With XZ_ENodes.None and no families, this is built only to call MarkRoomType.
            ArchitectureRelation relation = new ArchitectureRelation(XZ_ENodes.None, new List<XZAppFamily>());
            // The room starts as a storage room, so the assertion proves the type was rewritten.
            XZAppRoom room = new XZAppRoom { Room_Type = XZ_ERoomType.XZ_ERT_STORAGE_ROOM };
            // Private method looked up by name. Renaming it makes GetMethod return null and the
            // test fail at run time.
            typeof(ArchitectureRelation).GetMethod("MarkRoomType", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(relation, new object[] { room, text });
            Assert.Equal(type, room.Room_Type);
        }
    }
}
