/*
 * Turns measured room geometry into building-code violations ("强条") and shows them in the check
 * result view. CheckQiangTiao handles one room per call. It compares the room's area, front-room
 * short side, stair width, entry door width, aisle width or escape distance with limits in
 * BuildingNorm. On a failure it appends an ArchitectureClassListItem to the matching category and
 * calls a drawing helper to mark the spot. Each item draws its id from the shared counter
 * m_errorID. BindingCheckResult reads only what the checks have already appended to
 * m_AllArchitectureErrorList, so it has to run after them to show their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.AppEntity.Architecture;
using GalriVia.Common;
using Newtonsoft.Json;
using GalriVia.App.Controls;
using ErrorItem = GalriVia.App.Model.Structure.ErrorOrWarn;
using ClassListItem = GalriVia.App.Model.Structure.ClassList;

namespace GalriVia.App.Views.Architecture
{
    public partial class ArchitectureCheck_FireView : BaseClass
    {
         #region " 绑定审核结果 "
        /// <summary>
        /// Rebuilds the strong-clause list from the error categories, then refreshes both tab
        /// headers and list bindings.
        /// </summary>
        private void BindingCheckResult()
        {
            // Clearing first keeps a repeated call from listing the same categories twice.
            strongStripList.Clear();
            foreach (var item in m_AllArchitectureErrorList)
            {
                ErrorItem errorItem = new ErrorItem();
                errorItem.classId = (int)item.classId;
                errorItem.classTitle = item.classTitle;
                errorItem.classInfo = "";

                List<ClassListItem> classItems = new List<ClassListItem>();
                foreach (var classItem in item.classList)
                {
                    ClassListItem listItem = new ClassListItem();
                    listItem.errorId = classItem.errorId;
                    List<string> positionPoints = new List<string>();
                    // The whole position collection is serialized with Json.NET into one string,
                    // so the display item's position list always has exactly one element, however
                    // many points the entry holds.
                    positionPoints.Add(JsonConvert.SerializeObject(classItem.position));
                    listItem.position = positionPoints;
                    // The error id is prefixed with a "$" separator, so id 7 with description "X"
                    // becomes "7$X".
                    listItem.description = classItem.errorId.ToString() + "$" + classItem.description;
                    classItems.Add(listItem);
                }
                errorItem.classList = classItems;

                // Categories with no entries are skipped, so the header count is the number of
                // violated categories, not the number of individual violations.
                if (classItems.Count > 0)
                {
                    strongStripList.Add(errorItem);
                }
            }



            tabItemHeader_StrongStrip.Header = string.Format("违反强条({0})", strongStripList.Count);
            // warningList is not rebuilt here; its count and contents are shown as they already
            // stand.
            tabItemHeader_Warn.Header = string.Format("警告({0})     ", warningList.Count); ;
            listBox_FinishStrongStrip.ItemsSource = strongStripList;
            listBox_FinishWarning.ItemsSource = warningList;

        }
        #endregion

        #region " 房间强条审核 "
        /// <summary>
        /// 房间强条审核
        /// </summary>
        /// <param name="room">房间</param>
        /// <param name="polylineHandle">房间多段线句柄</param>
        private void CheckQiangTiao(XZAppRoom room, string polylineHandle)
        {
            // This item is prepared before any rule is tested and takes the next id even when
            // nothing fails, so recorded ids can have gaps.
            ArchitectureClassListItem errorItem = new ArchitectureClassListItem();
            errorItem.errorId = m_errorID++;
            errorItem.handle = polylineHandle;
            // With no paths the item's position stays empty.
            if (room.Paths.Count > 0)
            {
                errorItem.position.AddRange(room.Paths[0]);
            }
            // Only the first matching branch of this chain runs. The stair, PS room and living
            // room branches include their failing test in the condition, so a room of those types
            // that passes falls through to the later tests, down to the escape-distance test.
            EnumRelation.XZ_ERoomType roomType = room.Room_Type;
            if (roomType == EnumRelation.XZ_ERoomType.RoomType_StairFrontRoom)
            {
                bool isAreaStrongStrip = false;
                // The minimum-area constant is divided by 1,000,000 before the comparison, because
                // the description reports room.Area in m2.
                if (room.Area < BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA / 1000000)
                {
                    // Find returns null when this category is not in the list; then nothing is
                    // recorded and isAreaStrongStrip stays false.
                    ArchitectureErrorItem item = m_AllArchitectureErrorList.Find(a => a.classId == (BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_CLASSID));
                    if (item != null)
                    {
                        errorItem.description = BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_STANDARD + "，当前面积为：" + room.Area + "m2";
                        item.classList.Add(errorItem);
                        
                        // The label passed here prefixes the text drawn at the room.
                        DrawQiangTiaoText(room, errorItem, roomType, "楼梯前室:");
                        isAreaStrongStrip = true;
                    }
                }

                // The width check runs whether or not the area check failed. A room with no short
                // line skips it.
                if (room.FrontRoomShortLine != null && room.FrontRoomShortLine.GetLength2() < BuildingNorm.FRONT_ROOM_MIN_WIDTH)
                {
                    ArchitectureErrorItem item = m_AllArchitectureErrorList.Find(a => a.classId == (BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID));
                    if (item != null)
                    {
                        // If errorItem already sits in the area category, a separate item with its
                        // own id, handle and position is built, so each category entry keeps its
                        // own id and dimension. Otherwise errorItem itself is reused.
                        if (isAreaStrongStrip)
                        {
                            ArchitectureClassListItem tempErrItem = new ArchitectureClassListItem();
                            tempErrItem.errorId = m_errorID++;
                            tempErrItem.handle = polylineHandle;
                            if (room.Paths.Count > 0)
                            {
                                tempErrItem.position.AddRange(room.Paths[0]);
                            }
                            // The length is divided by 1000 and rounded to two decimals for the
                            // "m" text.
                            tempErrItem.description = BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD + "，而当前前室短边长度为："
                                    + Math.Round(room.FrontRoomShortLine.GetLength2() / 1000, 2) + "m";
                            item.classList.Add(tempErrItem);

                            // Marks the short side with an aligned dimension between the line's
                            // two end points.
                            DrawDimAligned(tempErrItem, room.FrontRoomShortLine.MinPoint, room.FrontRoomShortLine.MaxPoint);
                        }
                        else
                        {
                            errorItem.description = BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD + "，而当前前室短边长度为："
                                    + Math.Round(room.FrontRoomShortLine.GetLength2() / 1000, 2) + "m";
                            item.classList.Add(errorItem);

                            DrawDimAligned(errorItem, room.FrontRoomShortLine.MinPoint, room.FrontRoomShortLine.MaxPoint);
                        }
                    }
                }
            }
            else if (roomType == EnumRelation.XZ_ERoomType.RoomType_ElevatorFrontRoom)   //如果前室是为电梯服务的
            {
                // Same two checks as the stair front room, but with the elevator front room's area
                // limit and label. The width limit and category are shared.
                bool isAreaStrongStrip = false;
                //检查面积
                if (room.Area < BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA / 1000000)
                {
                    // A missing category leaves the flag false, so a failing width check then
                    // reuses errorItem.
                    ArchitectureErrorItem item = m_AllArchitectureErrorList.Find(a => a.classId == (BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID));
                    if (item != null)
                    {
                        errorItem.description = BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD + "，当前面积为：" + room.Area + "m2";
                        item.classList.Add(errorItem);
                        DrawQiangTiaoText(room, errorItem, roomType, "电梯前室:");
                        isAreaStrongStrip = true;
                    }
                }

                if (room.FrontRoomShortLine != null && room.FrontRoomShortLine.GetLength2() < BuildingNorm.FRONT_ROOM_MIN_WIDTH)
                {
                    ArchitectureErrorItem item = m_AllArchitectureErrorList.Find(a => a.classId == (BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID));
                    if (item != null)
                    {
                        //如果面积审核失败了，则也增加一个错误点
                        if (isAreaStrongStrip)
                        {
                            ArchitectureClassListItem tempItem = new ArchitectureClassListItem();
                            tempItem.errorId = m_errorID++;
                            tempItem.handle = polylineHandle;
                            if (room.Paths.Count > 0)
                            {
                                tempItem.position.AddRange(room.Paths[0]);
                            }
                            tempItem.description = BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD + "，而当前前室短边长度为："
                                + Math.Round(room.FrontRoomShortLine.GetLength2() / 1000, 2) + "m";
                            item.classList.Add(tempItem);

                            DrawDimAligned(tempItem, room.FrontRoomShortLine.MinPoint, room.FrontRoomShortLine.MaxPoint);
                        }
                        else
                        {
                            errorItem.description = BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD + "，而当前前室短边长度为："
                                + Math.Round(room.FrontRoomShortLine.GetLength2() / 1000, 2) + "m";
                            item.classList.Add(errorItem);

                            DrawDimAligned(errorItem, room.FrontRoomShortLine.MinPoint, room.FrontRoomShortLine.MaxPoint);
                        }
                    }
                }
            }
            else if (roomType == EnumRelation.XZ_ERoomType.RoomType_CommonFrontRoom)   //如果前室是共用的
            {
                // Same two checks again, with the shared front room's area limit and label.
                bool isAreaStrongStrip = false;
                //检查面积
                if (room.Area < BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA / 1000000)
                {
                    // As above, a missing area category means errorItem goes to the width category
                    // instead.
                    ArchitectureErrorItem item = m_AllArchitectureErrorList.Find(a => a.classId == (BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_CLASSID));
                    if (item != null)
                    {
                        errorItem.description = BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_STANDARD + "，当前面积为：" + room.Area + "m2";
                        item.classList.Add(errorItem);
                        DrawQiangTiaoText(room, errorItem, roomType, "合用前室:");
                        isAreaStrongStrip = true;
                    }
                }

                if (room.FrontRoomShortLine != null && room.FrontRoomShortLine.GetLength2() < BuildingNorm.FRONT_ROOM_MIN_WIDTH)
                {
                    ArchitectureErrorItem item = m_AllArchitectureErrorList.Find(a => a.classId == (BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID));
                    if (item != null)
                    {
                        // A separate item keeps one object from being added to two categories
                        // under one id.
                        if (isAreaStrongStrip)
                        {
                            ArchitectureClassListItem tempErrItem = new ArchitectureClassListItem();
                            tempErrItem.errorId = m_errorID++;
                            tempErrItem.handle = polylineHandle;
                            if (room.Paths.Count > 0)
                            {
                                tempErrItem.position.AddRange(room.Paths[0]);
                            }
                            tempErrItem.description = BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD + "，而当前前室短边长度为："
                                    + Math.Round(room.FrontRoomShortLine.GetLength2() / 1000, 2) + "m";
                            item.classList.Add(tempErrItem);

                            DrawDimAligned(tempErrItem, room.FrontRoomShortLine.MinPoint, room.FrontRoomShortLine.MaxPoint);
                        }
                        else
                        {
                            errorItem.description = BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD + "，而当前前室短边长度为："
                                + Math.Round(room.FrontRoomShortLine.GetLength2() / 1000, 2) + "m";
                            item.classList.Add(errorItem);

                            DrawDimAligned(errorItem, room.FrontRoomShortLine.MinPoint, room.FrontRoomShortLine.MaxPoint);
                        }
                    }
                }
            }
            else if (roomType == EnumRelation.XZ_ERoomType.RoomType_Stair && room.StairLine != null && room.StairLine.GetLength2() + 2 < BuildingNorm.STAIR_MIN_WIDTH)
            {
                // Reached only when the stair line plus a margin of 2 is still below
                // STAIR_MIN_WIDTH. With a limit of 1100, a length of 1098 gives 1100 and passes,
                // while 1097 gives 1099 and fails.
                ArchitectureErrorItem item = m_AllArchitectureErrorList.Find(a => a.classId == (BuildingNorm.STAIR_MIN_WIDTH_CLASSID));
                if (item != null)
                {
                    // The reported figure is the measured stair line, converted and rounded the
                    // same way as the front-room width.
                    errorItem.description = BuildingNorm.STAIR_MIN_WIDTH_STANDARD + "，而当前最大净宽度可为："
                            + Math.Round(room.StairLine.GetLength2() / 1000, 2) + "m";

                    item.classList.Add(errorItem);
                    // The dimension spans the stair line's end points.
                    DrawDimAligned(errorItem, room.StairLine.MinPoint, room.StairLine.MaxPoint);
                }
            }
            else if (roomType == EnumRelation.XZ_ERoomType.RoomType_PSRoom && room.EntryDoor != null && room.EntryDoorWidth + 2 < BuildingNorm.DOOR_MIN_WIDTH)
            {
                // A width of zero or less records nothing. Because this branch has already
                // matched, no later test runs for such a room.
                if (room.EntryDoorWidth > 0)
                {
                    ArchitectureErrorItem item = m_AllArchitectureErrorList.Find(a => a.classId == (BuildingNorm.DOOR_MIN_WIDTH_CLASSID));
                    if (item != null)
                    {
                        errorItem.description = BuildingNorm.DOOR_MIN_WIDTH_STANDARD + "，当前净宽度为："
                                + Math.Round(room.EntryDoorWidth / 1000, 2) + "m";

                        item.classList.Add(errorItem);
                        // Uses the first two entry door points as the dimension ends.
                        DrawDimAligned(errorItem, room.EntryDoorPoints[0], room.EntryDoorPoints[1]);
                    }
                }
            }
            else if (roomType == EnumRelation.XZ_ERoomType.RoomType_LivingRoom && room.MinMarginWidth + 2 < BuildingNorm.AISLE_MIN_WIDTH)  //疏散走道检查
            {
                // The margin of 2 works as in the stair test, so a width 2 below AISLE_MIN_WIDTH
                // is not flagged.
                ArchitectureErrorItem item=null;
                // Widths under 395 are filed under the CLASSU1002 category of
                // m_AllArchitectureUnknowList. Anything from 395 up to the limit goes to the
                // aisle-width error category.
                if (room.MinMarginWidth < 395)
                {
                    item = m_AllArchitectureUnknowList.Find(a => a.classId == (ArchitectureClass.CLASSU1002));
                }
                else
                {
                    item = m_AllArchitectureErrorList.Find(a => a.classId == (BuildingNorm.AISLE_MIN_WIDTH_CLASSID));
                }

                // The description uses the aisle standard text whichever list the category came
                // from.
                if (item != null)
                {
                    errorItem.description = BuildingNorm.AISLE_MIN_WIDTH_STANDARD + "，当前疏散走道净宽度为："
                            + Math.Round(room.MinMarginWidth / 1000, 2) + "m";

                    item.classList.Add(errorItem);
                    // The dimension is drawn between the two points where the narrowest width was
                    // measured.
                    DrawDimAligned(errorItem, room.MinWdithPoints[0], room.MinWdithPoints[1]);
                }
            }
            else if (room is XZAppFamily && ((XZAppFamily)room).MinEscapeDistance + 2 > BuildingNorm.EVACUATION_MAX_DISTANCE)//疏散距离
            {
                // Here the margin makes the test stricter. With a maximum of 30000, a distance of
                // 29999 gives 30001 and is flagged, while 29998 gives exactly 30000 and is not.
                XZAppFamily family = (XZAppFamily)room;
                ArchitectureErrorItem item = m_AllArchitectureErrorList.Find(a => a.classId == (BuildingNorm.EVACUATION_MAX_DISTANCE_CLASSID));
                if (item != null)
                {
                    errorItem.description = BuildingNorm.EVACUATION_MAX_DISTANCE_STANDARD + "，当前疏散距离为："
                            + Math.Round(family.MinEscapeDistance / 1000, 2) + "m";
                    item.classList.Add(errorItem);
                    // Draws the escape path the distance was measured along, rather than a
                    // dimension.
                    DrawQiangTiaoPath(errorItem, family.MinEscapePath);
                }
            }
            
        }
        #endregion

    }
}
