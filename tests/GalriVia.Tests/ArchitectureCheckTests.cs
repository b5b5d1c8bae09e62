using System.Collections.Generic;
using System.Linq;
using GalriVia.App.Service;
using GalriVia.App.Views.Architecture;
using GalriVia.Common;
using GalriVia.Common.AppEntity.Architecture;
using GalriVia.Common.DataStructure.EngineOutPut;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;
using Xunit;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Tests
{
    /// <summary>The client's architecture checks (fire check, area check, semantics standard) on rooms and lines made by hand.</summary>
    [Collection("Fabric")]
    public class ArchitectureCheckTests
    {
        /// <summary>
        /// A line between two points, in the same units as the room coordinates (the area test
        /// reads 10000 x 5000 as 50 m²).
        /// </summary>
        static XZLine L(double x1, double y1, double x2, double y2) => new XZLine(new XZPoint(x1, y1), new XZPoint(x2, y2));

        /// <summary>
        /// Axis-aligned rectangular room. Its edges run corner i to corner i+1, with % 4 closing
        /// the last edge back to the first corner: bottom, right, top, left.
        /// </summary>
        static XZAppRoom Room(XZ_ERoomType type, double x0, double y0, double x1, double y1)
        {
            var room = new XZAppRoom { Room_Type = type };
            var path = new List<XZPoint> { new XZPoint(x0, y0), new XZPoint(x1, y0), new XZPoint(x1, y1), new XZPoint(x0, y1) };
            room.Paths.Add(path);
            for (int i = 0; i < 4; i++)
                room.SubObjectList.Add(new XZLine(path[i], path[(i + 1) % 4]));
            return room;
        }

        static XZSemantic Door(double x) => new XZSemantic { OwnerObject = XZ_EAllObect.DOOR, SubObjectList = { L(x, 1000, x, 1900), L(x + 200, 1000, x + 200, 1900) } };

        /// <summary>卧室 0..3000，墙 200，入户门厅 3200..7000，入户门在 x = 7000</summary>
        static XZAppFamily Family(bool entryDoor)
        {
            // A 200 gap separates the bedroom (ends 3000) and the hall (starts 3200), and
            // Door(3000) spans it.
            XZAppRoom bed = Room(XZ_ERoomType.RT_BEDROOM, 0, 0, 3000, 3000), hall = Room(XZ_ERoomType.RT_ENTRANCE, 3200, 0, 7000, 3000);
            XZSemantic door = Door(3000);
            // The same door instance goes into both rooms' ObjectList.
            bed.ObjectList.Add(door);
            hall.ObjectList.Add(door);
            // The entry door stands on the hall's far edge, x = 7000.
            var family = new XZAppFamily { FamilyCategory = XZ_ERoomCategory.RC_RESIDENCE, EntryDoor = entryDoor ? Door(7000) : null };
            family.RoomList.AddRange(new[] { bed, hall });
            family.RoomPathList.Add(new List<XZAppRoom> { bed, hall });
            return family;
        }

        [Fact]
        public void FireCheck_EvacuationDistance_FromBedroomThroughHallToEntryDoor()
        {
            XZAppFamily family = Family(true);
            new ArchitectureFireCheck(new ArchitectureOutData { AllFamilyList = { family } });

            // MinEscapePath starts inside the bedroom and ends at x = 7000. MinEscapeDistance must
            // equal its summed segment lengths to 3 decimal places.
            Assert.True(family.MinEscapeDistance > 7000, "distance " + family.MinEscapeDistance);
            double length = 0;
            for (int i = 0; i + 1 < family.MinEscapePath.Count; i++)
                length += family.MinEscapePath[i].DistanceTo(family.MinEscapePath[i + 1]);
            Assert.Equal(family.MinEscapeDistance, length, 3);
            Assert.True(family.MinEscapePath.First().x < 3000);
            Assert.Equal(7000, family.MinEscapePath.Last().x, 3);
            Assert.Null(family.RoomList[0].FrontRoomShortLine); // 没有楼梯、电梯间的门：没有前室短边
        }

        [Fact]
        public void FireCheck_WithoutEntryDoor_LeavesNoEscapePath()
        {
            XZAppFamily family = Family(false);
            new ArchitectureFireCheck(new ArchitectureOutData { AllFamilyList = { family } });
            // With no EntryDoor, the check leaves distance 0 and an empty path.
            Assert.Equal(0, family.MinEscapeDistance);
            Assert.Empty(family.MinEscapePath);
        }

        /// <summary>卧室 0..2000 x 0..3000，门 x = 2000..2200、y = 2000..2900 通楼梯间：前室短边为门内点到对面墙，长 2000</summary>
        [Fact]
        public void FireCheck_FrontRoomShortLine_FromStairDoorAcrossBedroom()
        {
            // Bedroom 0..2000 and stairwell 2200..5000. The door fills the 200 gap between them.
            XZAppRoom bed = Room(XZ_ERoomType.RT_BEDROOM, 0, 0, 2000, 3000), stair = Room(XZ_ERoomType.RT_STAIRWELL, 2200, 0, 5000, 3000);
            var door = new XZSemantic { OwnerObject = XZ_EAllObect.DOOR, SubObjectList = { L(2000, 2000, 2000, 2900), L(2200, 2000, 2200, 2900) } };
            bed.ObjectList.Add(door);
            stair.ObjectList.Add(door);
            var family = new XZAppFamily { FamilyCategory = XZ_ERoomCategory.RC_RESIDENCE };
            family.RoomList.AddRange(new[] { bed, stair });
            new ArchitectureFireCheck(new ArchitectureOutData { AllFamilyList = { family } });
            // The short line crosses the bedroom's full width, 2000 - 0 = 2000.
            Assert.Equal(2000, bed.FrontRoomShortLine.GetLength2(), 3);
        }

        /// <summary>房间内净 0..4000 x 0..3000，四面 200 厚的墙；整栋建筑 10m x 5m；一个飘窗户型（面积 2m²）</summary>
        static ArchitectureAreaCheck AreaCheck()
        {
            var data = new ArchitectureOutData();
            XZAppRoom room = Room(XZ_ERoomType.RT_BEDROOM, 0, 0, 4000, 3000);
            // Outer wall faces lie 200 outside. They follow Room's edge order (bottom, right, top,
            // left), so outer[i] pairs with SubObjectList[i].
            var outer = new[] { L(-200, -200, 4200, -200), L(4200, -200, 4200, 3200), L(4200, 3200, -200, 3200), L(-200, 3200, -200, -200) };
            for (int i = 0; i < 4; i++)
                data.ElementToSemanticDic.Add(room.SubObjectList[i], new XZSemantic { OwnerObject = XZ_EAllObect.wall, MaxSide = 4400, SubObjectList = { room.SubObjectList[i], outer[i] } });
            data.AllRoomList.Add(room);
            // The drawing boundary is 10000 x 5000 = 50 m², the expected sigTotalArea.
            data.AllRoomList.Add(Room(XZ_ERoomType.Drawing, 0, 0, 10000, 5000));

            var normal = new XZAppFamily { FamilyCategory = XZ_ERoomCategory.normal };
            normal.RoomList.Add(room);
            var bay = new XZAppFamily { FamilyCategory = XZ_ERoomCategory.window, Area = 2 };
            var bayRoom = new XZAppRoom();
            // The sill is 1500 x 600, so 1.5 × 0.6 = 0.9 m², the expected bay window AxisArea.
            bayRoom.ObjectList.Add(new XZSemantic { OwnerObject = XZ_EAllObect.sill, Points = { new XZPoint(0, 3200), new XZPoint(1500, 3200), new XZPoint(1500, 3800), new XZPoint(0, 3800) } });
            bay.RoomList.Add(bayRoom);
            data.AllFamilyList.AddRange(new[] { normal, bay });
            return new ArchitectureAreaCheck(data);
        }

        [Fact]
        public void AreaCheck_AxisAreaAndPoolArea()
        {
            ArchitectureAreaCheck check = AreaCheck();
            check.start();

            XZAppFamily normal = check.allFamilyList[0], bay = check.allFamilyList[1];
            Assert.Equal(50, check.sigTotalArea, 3);
            // Midlines at -100..4100 x -100..3100 give 4.2 × 3.2 = 13.44 m².
            Assert.Equal(4.2 * 3.2, normal.AxisArea, 3);             // 墙中线围成 -100..4100 x -100..3100
            // bay.Area (2) × normal's axis area (13.44) / total area (50) = 0.5376.
            Assert.Equal(2 * 4.2 * 3.2 / 50, bay.PoolArea, 3);
            XZAppRoom bayWindow = Assert.Single(bay.WindowList);
            Assert.Equal(XZ_ERoomType.bayWindow, bayWindow.Room_Type);
            Assert.Equal("飘窗", bayWindow.RoomTitle);
            Assert.Equal(0.9, bayWindow.AxisArea, 3);
        }

        /// <summary>房间的线都不是墙（柱）：没有内轴线，面积为 0</summary>
        [Fact]
        public void AreaCheck_RoomWithoutWallLines_HasNoAxisArea()
        {
            var data = new ArchitectureOutData();
            XZAppRoom room = Room(XZ_ERoomType.RT_BEDROOM, 0, 0, 4000, 3000);
            foreach (XZObject line in room.SubObjectList)
                data.ElementToSemanticDic.Add(line, new XZSemantic { OwnerObject = XZ_EAllObect.Column, SubObjectList = { line } });
            data.AllRoomList.Add(room);
            data.AllRoomList.Add(Room(XZ_ERoomType.Drawing, 0, 0, 10000, 5000));
            var check = new ArchitectureAreaCheck(data);
            check.start();
            Assert.Equal(0, room.AxisArea);
        }

        /// <summary>
        /// Rectangle semantic. Its lines are bottom, right, top, left, each running from the
        /// smaller to the larger coordinate.
        /// </summary>
        static XZSemantic Rect(string type, XZ_EAllObect owner, XZ_GeometryType geometry, double x0, double y0, double x1, double y1)
        {
            var s = new XZSemantic { type = type, OwnerObject = owner, GeometryType = geometry, MinPoint = new XZPoint(x0, y0), MaxPoint = new XZPoint(x1, y1) };
            s.Points.AddRange(new[] { new XZPoint(x0, y0), new XZPoint(x1, y0), new XZPoint(x1, y1), new XZPoint(x0, y1) });
            s.SubObjectList.AddRange(new[] { L(x0, y0, x1, y0), L(x1, y0, x1, y1), L(x0, y1, x1, y1), L(x0, y0, x0, y1) });
            return s;
        }

        [Fact]
        public void SemanticsStandard_WindowLinesBecomeClosedRectangle()
        {
            // Fabric.semantic_RelationDic is static. It is cleared here so entries from other
            // tests do not leak in; the "Fabric" collection keeps these tests from running in
            // parallel.
            Fabric.semantic_RelationDic.Clear();
            XZLine top = L(0, 200, 1500, 200), bottom = L(0, 0, 1500, 0);
            // Only the two long sides, 1500 long and 200 apart, are given.
            var window = new XZSemantic { type = "window", OwnerObject = XZ_EAllObect.Window, SubObjectList = { top, bottom } };
            Fabric.semantic_RelationDic.Add(window, new List<XZ_RelationEntity>());

            new SemanticsStandard().DoorWindowRailingMakeRectangle();

            // The check should add the two short sides, leaving 4 lines, and move the original two
            // into UnusedSubObject.
            Assert.Equal(XZ_GeometryType.Rectangle, window.GeometryType);
            Assert.True(window.IsClosed);
            Assert.Equal(4, window.SubObjectList.Count);
            Assert.Contains(top, window.UnusedSubObject);
            Assert.Contains(bottom, window.UnusedSubObject);
            // 1500 × 200 = 300000.
            Assert.Equal(1500 * 200, ConSet.CalculateArea(window.Points), 3);
            Assert.Equal(new[] { 0.0, 0, 1500, 200 }, new[] { window.MinPoint.x, window.MinPoint.y, window.MaxPoint.x, window.MaxPoint.y });
        }

        /// <summary>两段墙在 x = 1000 相切：等长的切线两方都去掉（连成一体）；不等长时长线打断，只留出多出的一段</summary>
        [Theory]
        [InlineData(200, 3, 0)]
        [InlineData(400, 4, 200)]
        public void SemanticsStandard_TangentWalls_Connect(double heightB, int linesLeftInB, double newLineLength)
        {
            Fabric.semantic_RelationDic.Clear();
            // a spans 0..1000 and b spans 1000..2000, so they touch along x = 1000.
            XZSemantic a = Rect("wall", XZ_EAllObect.wall, XZ_GeometryType.LINE, 0, 0, 1000, 200);
            // heightB 200: both edges at x = 1000 run 0..200. heightB 400: b's edge runs 0..400,
            // and only 200..400 (length 200) should remain.
            XZSemantic b = Rect("wall", XZ_EAllObect.wall, XZ_GeometryType.LINE, 1000, 0, 2000, heightB);
            XZ_RelationEntity relation = null;
            // The relation is created through ref, within the Fabric distance tolerances.
            RelationMethod.RecToRecRelation(a, b, ref relation, Fabric.NearMaxDistance, Fabric.VerticalMaxDistance);
            // Each side records its own value: P for a, R for b.
            relation.AddValueAndAngleToDict(a, relation.PRelationValue, relation.Angle);
            relation.AddValueAndAngleToDict(b, relation.RRelationValue, relation.Angle);
            Fabric.semantic_RelationDic.Add(a, new List<XZ_RelationEntity> { relation });
            Fabric.semantic_RelationDic.Add(b, new List<XZ_RelationEntity> { relation });
            // Precondition: the geometry must come out as tangent, or the rest tests nothing.
            Assert.Equal((int)XZ_RelationRecToRec.相切, relation.PRelationValue);

            new SemanticsStandard().RemoveTangentAddConnection();

            // a drops its x = 1000 edge, 4 → 3.
            Assert.Equal(3, a.SubObjectList.Count);
            Assert.DoesNotContain(a.SubObjectList, l => l.MinPoint.x == 1000 && l.MaxPoint.x == 1000);
            // Equal heights: b also drops it, 4 → 3. Unequal heights: b keeps a 200 piece on x =
            // 1000, so it stays at 4.
            Assert.Equal(linesLeftInB, b.SubObjectList.Count);
            Assert.Equal(newLineLength, b.SubObjectList.Where(l => l.MinPoint.x == 1000 && l.MaxPoint.x == 1000).Sum(l => l.GetLength2()), 3);
        }
    }
}
