/*
 * Sets the fire-check thresholds for a chosen building category and grade, and draws the hidden
 * CAD markers that show where a check failed on the MxDraw control. bindSelectSetData stores the
 * selection on the view and writes limits, rule class ids and rule texts into the static
 * BuildingNorm fields, which code elsewhere reads when it runs checks. DrawQiangTiaoText,
 * DrawQiangTiaoPath and DrawDimAligned each create one entity for a check item and file it in
 * errorId2MxEntityDict under the item's errorId. Each drawing method first checks that dictionary,
 * so the first call for an errorId draws and later calls draw nothing. Every new entity starts
 * hidden.
 */
using AxMxDrawXLib;
using iTextSharp.text.pdf;
using Microsoft.Win32;
using ElviTia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GalriVia.App.Controls;
using GalriVia.Common;
using GalriVia.Common.AppEntity.Architecture;
using static GalriVia.Common.EnumRelation;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.Views.Architecture
{
    public partial class ArchitectureCheck_FireView : BaseClass
    {
        /// <summary>
        /// Picks one rule set from the category (jzlb) and grade (jzlx) strings. It writes three
        /// parallel groups of BuildingNorm fields: numeric limits, the ArchitectureClass id each
        /// limit belongs to, and the rule text shown with it. Each if tests a distinct
        /// category/grade pair, so at most one block runs. If no pair matches, BuildingNorm keeps
        /// whatever values an earlier call left there.
        /// </summary>
        private void bindSelectSetData(string jzlb, string jzlx)
        {
            // These fields are set before any match is tried, so they hold the caller's selection
            // even when no rule block matches.
            this.buildingType = jzlb;
            this.buildingGrade = jzlx;

            #region 住宅建筑
            // String.Equals here is an exact, case-sensitive comparison. A null jzlb throws before
            // any branch is tested, and a null jzlx throws once jzlb matches a category.
            if (jzlb.Equals("住宅建筑") && jzlx.Equals("一类高层"))
            {
                // Widths and distances are in millimetres, as the paired rule texts show. For
                // example, 1100 here goes with the 1.10m stair-width text.
                BuildingNorm.STAIR_MIN_WIDTH = 1100;
                BuildingNorm.AISLE_MIN_WIDTH = 1100;
                BuildingNorm.DOOR_MIN_WIDTH = 900;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH = 2400;
                BuildingNorm.EVACUATION_MAX_DISTANCE = 20000;
                // Areas are in square millimetres: 4.5 m² × 1,000,000 = 4,500,000, which matches
                // the 4.5 m2 rule text below.
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA = 4500000d;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000d;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA = 6000000d;

                // Each limit has a matching class id that ties a failure back to its rule entry.
                // Residential width limits share CLASS050530, and the evacuation distance uses
                // CLASS050529.
                BuildingNorm.STAIR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050530;
                BuildingNorm.AISLE_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050530;
                BuildingNorm.DOOR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050530;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.EVACUATION_MAX_DISTANCE_CLASSID = ArchitectureClass.CLASS050529;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;

                // These texts give the same limits as the numbers above in metres. If a number is
                // changed, its text must be changed to match, or the message will contradict the
                // check.
                BuildingNorm.STAIR_MIN_WIDTH_STANDARD = "住宅建筑疏散楼梯的净宽度不应小于1.10m";
                BuildingNorm.AISLE_MIN_WIDTH_STANDARD = "住宅建筑疏散走道的净宽度不应小于1.10m";
                BuildingNorm.DOOR_MIN_WIDTH_STANDARD = "住宅建筑户门和安全出口的净宽度不应小于0．9m。";
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD = "住宅建筑前室短边不应小于 2.4m。";
                BuildingNorm.EVACUATION_MAX_DISTANCE_STANDARD = "住宅建筑高层户内任一点至直通疏散走道的户门的直线距离不应大于20m";
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "住宅建筑防烟楼梯间前室的使用面积不应小于4.5 m2。";
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2。";
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "住宅建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于6.0m2。";
            }
            else if (jzlb.Equals("住宅建筑") && jzlx.Equals("二类高层"))
            {
                BuildingNorm.STAIR_MIN_WIDTH = 1100;
                BuildingNorm.AISLE_MIN_WIDTH = 1100;
                BuildingNorm.DOOR_MIN_WIDTH = 900;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH = 2400;
                BuildingNorm.EVACUATION_MAX_DISTANCE = 20000;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA = 4500000d;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000d;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA = 6000000d;

                BuildingNorm.STAIR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050530;
                BuildingNorm.AISLE_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050530;
                BuildingNorm.DOOR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050530;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.EVACUATION_MAX_DISTANCE_CLASSID = ArchitectureClass.CLASS050529;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;

                BuildingNorm.STAIR_MIN_WIDTH_STANDARD = "住宅建筑疏散楼梯的净宽度不应小于1.10m";
                BuildingNorm.AISLE_MIN_WIDTH_STANDARD = "住宅建筑疏散走道的净宽度不应小于1.10m";
                BuildingNorm.DOOR_MIN_WIDTH_STANDARD = "住宅建筑户门和安全出口的净宽度不应小于0．9m。";
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD = "住宅建筑前室短边不应小于 2.4m。";
                BuildingNorm.EVACUATION_MAX_DISTANCE_STANDARD = "住宅建筑高层户内任一点至直通疏散走道的户门的直线距离不应大于20m";
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "住宅建筑防烟楼梯间前室的使用面积不应小于4.5 m2。";
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2。";
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "住宅建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于6.0m2。";
            }
            else if (jzlb.Equals("住宅建筑") && jzlx.Equals("多层"))
            {
                BuildingNorm.STAIR_MIN_WIDTH = 1000;
                BuildingNorm.AISLE_MIN_WIDTH = 1100;
                BuildingNorm.DOOR_MIN_WIDTH = 900;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH = 2400;
                // 22000 mm matches the 22m limit in the multi-storey evacuation text at 110.
                BuildingNorm.EVACUATION_MAX_DISTANCE = 22000;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA = 4500000d;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000d;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA = 6000000d;

                BuildingNorm.STAIR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050530;
                BuildingNorm.AISLE_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050530;
                BuildingNorm.DOOR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050530;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.EVACUATION_MAX_DISTANCE_CLASSID = ArchitectureClass.CLASS050529;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;

                // This text limits the 1.0m stair allowance to residences no higher than 18m with
                // a railing on one side. The numeric check above does not test height or railings
                // itself.
                BuildingNorm.STAIR_MIN_WIDTH_STANDARD = "住宅建筑不大于18m的住宅中一边设置栏杆的疏散楼梯，其净宽度不应小于1．0m";
                BuildingNorm.AISLE_MIN_WIDTH_STANDARD = "住宅建筑疏散走道的净宽度不应小于1.10m";
                BuildingNorm.DOOR_MIN_WIDTH_STANDARD = "住宅建筑户门和安全出口的净宽度不应小于0．9m。";
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD = "住宅建筑前室短边不应小于 2.4m。";
                BuildingNorm.EVACUATION_MAX_DISTANCE_STANDARD = "住宅建筑多层户内任一点至直通疏散走道的户门的直线距离不应大于22m";
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "住宅建筑防烟楼梯间前室的使用面积不应小于4.5 m2。";
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2。";
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "住宅建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于6.0m2。";
            }
            #endregion

            #region 办公建筑
            // These tests are plain ifs rather than else-if. The category strings are different,
            // though, so a residential match can never also match here.
            if (jzlb.Equals("办公建筑") && jzlx.Equals("一类高层"))
            {
                BuildingNorm.STAIR_MIN_WIDTH = 1100;
                BuildingNorm.AISLE_MIN_WIDTH = 1100;
                BuildingNorm.DOOR_MIN_WIDTH = 900;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH = 2400;
                BuildingNorm.EVACUATION_MAX_DISTANCE = 22000;
                // Office rules set the smoke-proof stair front room to 6 m² (6,000,000 mm²), not
                // the residential 4.5 m².
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000;
                // A shared front room for office buildings needs 10 m², that is 10 × 1,000,000 =
                // 10,000,000 mm². Residential requires 6 m² for the same case.
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA = 10000000;

                // Office and commercial widths use CLASS050518 and evacuation distance uses
                // CLASS050517. The front-room ids are the same as the residential ones.
                BuildingNorm.STAIR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.AISLE_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.DOOR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.EVACUATION_MAX_DISTANCE_CLASSID = ArchitectureClass.CLASS050517;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;

                BuildingNorm.STAIR_MIN_WIDTH_STANDARD = "公共建筑内疏散楼梯的净宽度不应小于1．10m";
                BuildingNorm.AISLE_MIN_WIDTH_STANDARD = "公共建筑内疏散走道的净宽度不应小于1．10m";
                BuildingNorm.DOOR_MIN_WIDTH_STANDARD = "公共建筑内疏散门和安全出口的净宽度不应小于0．90m";
                // The front-room short-side text names office buildings. The commercial blocks use
                // a general public-building wording for the same 2.4m limit.
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD = "办公建筑前室短边不应小于 2.4m。";
                BuildingNorm.EVACUATION_MAX_DISTANCE_STANDARD = "公共建筑房间内任一点至房间直通疏散走道的疏散门的直线距离不应大于22m";
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "防烟楼梯间前室的使用面积不应小于6．0m2";
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2";
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "公共建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于10．0m2";
            }
            // Second-class office has the same values as first-class office, so a change to one of
            // these blocks usually needs the same change in the other two.
            if (jzlb.Equals("办公建筑") && jzlx.Equals("二类高层"))
            {
                BuildingNorm.STAIR_MIN_WIDTH = 1100;
                BuildingNorm.AISLE_MIN_WIDTH = 1100;
                BuildingNorm.DOOR_MIN_WIDTH = 900;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH = 2400;
                BuildingNorm.EVACUATION_MAX_DISTANCE = 22000;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA = 10000000;

                BuildingNorm.STAIR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.AISLE_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.DOOR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.EVACUATION_MAX_DISTANCE_CLASSID = ArchitectureClass.CLASS050517;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;

                BuildingNorm.STAIR_MIN_WIDTH_STANDARD = "公共建筑内疏散楼梯的净宽度不应小于1．10m";
                BuildingNorm.AISLE_MIN_WIDTH_STANDARD = "公共建筑内疏散走道的净宽度不应小于1．10m";
                BuildingNorm.DOOR_MIN_WIDTH_STANDARD = "公共建筑内疏散门和安全出口的净宽度不应小于0．90m";
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD = "办公建筑前室短边不应小于 2.4m。";
                BuildingNorm.EVACUATION_MAX_DISTANCE_STANDARD = "公共建筑房间内任一点至房间直通疏散走道的疏散门的直线距离不应大于22m";
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "防烟楼梯间前室的使用面积不应小于6．0m2";
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2";
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "公共建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于10．0m2";
            }
            // Multi-storey office keeps the 1100 stair width, unlike multi-storey residential,
            // which drops to 1000.
            if (jzlb.Equals("办公建筑") && jzlx.Equals("多层"))
            {
                BuildingNorm.STAIR_MIN_WIDTH = 1100;
                BuildingNorm.AISLE_MIN_WIDTH = 1100;
                BuildingNorm.DOOR_MIN_WIDTH = 900;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH = 2400;
                BuildingNorm.EVACUATION_MAX_DISTANCE = 22000;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA = 10000000;

                BuildingNorm.STAIR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.AISLE_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.DOOR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.EVACUATION_MAX_DISTANCE_CLASSID = ArchitectureClass.CLASS050517;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;

                BuildingNorm.STAIR_MIN_WIDTH_STANDARD = "公共建筑内疏散楼梯的净宽度不应小于1．10m";
                BuildingNorm.AISLE_MIN_WIDTH_STANDARD = "公共建筑内疏散走道的净宽度不应小于1．10m";
                BuildingNorm.DOOR_MIN_WIDTH_STANDARD = "公共建筑内疏散门和安全出口的净宽度不应小于0．90m";
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD = "办公建筑前室短边不应小于 2.4m。";
                BuildingNorm.EVACUATION_MAX_DISTANCE_STANDARD = "公共建筑房间内任一点至房间直通疏散走道的疏散门的直线距离不应大于22m";
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "防烟楼梯间前室的使用面积不应小于6．0m2";
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2";
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "公共建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于10．0m2";
            }
            #endregion

            #region 商业建筑
            // Commercial blocks have the same numbers and ids as the office blocks. Only the
            // front-room short-side text differs.
            if (jzlb.Equals("商业建筑") && jzlx.Equals("一类高层"))
            {
                BuildingNorm.STAIR_MIN_WIDTH = 1100;
                BuildingNorm.AISLE_MIN_WIDTH = 1100;
                BuildingNorm.DOOR_MIN_WIDTH = 900;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH = 2400;
                BuildingNorm.EVACUATION_MAX_DISTANCE = 22000;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA = 10000000;

                BuildingNorm.STAIR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.AISLE_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.DOOR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.EVACUATION_MAX_DISTANCE_CLASSID = ArchitectureClass.CLASS050517;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;

                BuildingNorm.STAIR_MIN_WIDTH_STANDARD = "公共建筑内疏散楼梯的净宽度不应小于1．10m";
                BuildingNorm.AISLE_MIN_WIDTH_STANDARD = "公共建筑内疏散走道的净宽度不应小于1．10m";
                BuildingNorm.DOOR_MIN_WIDTH_STANDARD = "公共建筑内疏散门和安全出口的净宽度不应小于0．90m";
                // This wording differs from the office text at 141, so a search for one text will
                // not find the other.
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD = "公共建筑前室短边不应小于2.4m。";
                BuildingNorm.EVACUATION_MAX_DISTANCE_STANDARD = "公共建筑房间内任一点至房间直通疏散走道的疏散门的直线距离不应大于22m";
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "防烟楼梯间前室的使用面积不应小于6．0m2";
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2";
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "公共建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于10．0m2";
            }
            // Second-class commercial is the same as the first-class commercial block.
            if (jzlb.Equals("商业建筑") && jzlx.Equals("二类高层"))
            {
                BuildingNorm.STAIR_MIN_WIDTH = 1100;
                BuildingNorm.AISLE_MIN_WIDTH = 1100;
                BuildingNorm.DOOR_MIN_WIDTH = 900;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH = 2400;
                BuildingNorm.EVACUATION_MAX_DISTANCE = 22000;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA = 10000000;

                BuildingNorm.STAIR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.AISLE_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.DOOR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.EVACUATION_MAX_DISTANCE_CLASSID = ArchitectureClass.CLASS050517;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;

                BuildingNorm.STAIR_MIN_WIDTH_STANDARD = "公共建筑内疏散楼梯的净宽度不应小于1．10m";
                BuildingNorm.AISLE_MIN_WIDTH_STANDARD = "公共建筑内疏散走道的净宽度不应小于1．10m";
                BuildingNorm.DOOR_MIN_WIDTH_STANDARD = "公共建筑内疏散门和安全出口的净宽度不应小于0．90m";
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD = "公共建筑前室短边不应小于2.4m。";
                BuildingNorm.EVACUATION_MAX_DISTANCE_STANDARD = "公共建筑房间内任一点至房间直通疏散走道的疏散门的直线距离不应大于22m";
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "防烟楼梯间前室的使用面积不应小于6．0m2";
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2";
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "公共建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于10．0m2";
            }
            // Multi-storey commercial is also the same, including the 22000 mm evacuation limit.
            if (jzlb.Equals("商业建筑") && jzlx.Equals("多层"))
            {
                BuildingNorm.STAIR_MIN_WIDTH = 1100;
                BuildingNorm.AISLE_MIN_WIDTH = 1100;
                BuildingNorm.DOOR_MIN_WIDTH = 900;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH = 2400;
                BuildingNorm.EVACUATION_MAX_DISTANCE = 22000;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA = 6000000;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA = 10000000;

                BuildingNorm.STAIR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.AISLE_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.DOOR_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS050518;
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.EVACUATION_MAX_DISTANCE_CLASSID = ArchitectureClass.CLASS050517;
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS070305;
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_CLASSID = ArchitectureClass.CLASS060403;

                BuildingNorm.STAIR_MIN_WIDTH_STANDARD = "公共建筑内疏散楼梯的净宽度不应小于1．10m";
                BuildingNorm.AISLE_MIN_WIDTH_STANDARD = "公共建筑内疏散走道的净宽度不应小于1．10m";
                BuildingNorm.DOOR_MIN_WIDTH_STANDARD = "公共建筑内疏散门和安全出口的净宽度不应小于0．90m";
                BuildingNorm.FRONT_ROOM_MIN_WIDTH_STANDARD = "公共建筑前室短边不应小于2.4m。";
                BuildingNorm.EVACUATION_MAX_DISTANCE_STANDARD = "公共建筑房间内任一点至房间直通疏散走道的疏散门的直线距离不应大于22m";
                BuildingNorm.STAIR_FRONT_ROOM_MIN_AREA_STANDARD = "防烟楼梯间前室的使用面积不应小于6．0m2";
                BuildingNorm.ELEVATOR_FRONT_ROOM_MIN_AREA_STANDARD = "消防电梯前室的使用面积不应小于6.0m2";
                BuildingNorm.COMMON_FRONT_ROOM_MIN_AREA_STANDARD = "公共建筑防烟楼梯间前室与消防电梯间前室合用时，合用前室的使用面积不应小于10．0m2";
            }
            #endregion
        }

        /// <summary>
        /// 绘制区域
        /// </summary>
        /// <param name="room"></param>
        /// <param name="cItem"></param>
        /// <param name="areaType"></param>
        /// <param name="addStr"></param>
        private void DrawQiangTiaoText(XZAppRoom room, ArchitectureClassListItem cItem, XZ_ERoomType areaType, string addStr)
        {
            //判断是否已绘制过
            if (!this.errorId2MxEntityDict.ContainsKey(cItem.errorId))
            {
                // The entity guard means only the first call for an errorId draws anything. An
                // outline is made from the room's first path only, so Paths must hold at least one
                // entry. The `as` cast gives null if DrawPLArea returns something that is not a
                // polyline, and the bounding-box call below would then fail.
                MxDrawPolyline areaText = this.DrawPLArea(this.axMxDrawX, room.Paths[0], true) as MxDrawPolyline;

                // Rounding to two decimals keeps the label short. For example, 12.3456 becomes
                // 12.35. The unit suffix is added later as text.
                double ar = Math.Round(room.Area, 2);

                MxDrawPoint lpt, rpt;
                MxDrawPoint point = new MxDrawPoint();
                MxDrawPoint point2 = new MxDrawPoint();

                // The outline's bounding box gives the lower-left and upper-right corners. The
                // position helper uses them together with the room type.
                areaText.GetBoundingBox(out lpt, out rpt);
                // point and point2 are filled in by reference. The label position below depends
                // only on what this helper returns.
                this.GetCloseAreaIdentificationPosition(areaType, this.axMxDrawX, areaText, lpt, rpt, ref point, ref point2);

                // x is the horizontal midpoint of the two returned points.
                double x = (point.x + point2.x) / 2;
                // The midpoint minus half the vertical gap equals the smaller y. For points at y
                // 500 and 1500: 1000 − 500 = 500, plus 100 gives 600. The label therefore sits 100
                // units above the lower point.
                double y = (point.y + point2.y) / 2 - Math.Abs(point2.y - point.y) / 2 + 100;
                long objIdText = 0;
                // Text height grows with Fabric.TEXT_HEIGHT up to a cap. Below 400 the height is
                // 3/7 of it, so 350 gives 150. From 400 upward the height is fixed at 200.
                if (Fabric.TEXT_HEIGHT / 2 < 200)
                {
                    // The suffix "\U+00B2" is the CAD text escape for superscript two, so the
                    // label reads like addStr followed by "12.35m²".
                    objIdText = this.axMxDrawX.DrawText(x, y, addStr + ar.ToString() + "m\\U+00B2", Fabric.TEXT_HEIGHT * 3 / 7, 0f, 1, 1);
                }
                else
                {
                    // This is the capped branch, with a fixed height of 200 whatever the
                    // TEXT_HEIGHT value.
                    objIdText = this.axMxDrawX.DrawText(x, y, addStr + ar.ToString() + "m\\U+00B2", 200, 0f, 1, 1);
                }
                // DrawText returns only an object id. It is turned into an entity here so its
                // visibility can be set and the entity stored.
                MxDrawEntity textDraw = (MxDrawEntity)this.axMxDrawX.ObjectIdToObject(objIdText);

                // Only the text entity goes into the list. The outline polyline is hidden below
                // but is not stored under the errorId.
                List<MxDrawEntity> _mxDrawEntityList = new List<MxDrawEntity>();
                _mxDrawEntityList.Add(textDraw);

                // Both entities start hidden. The visibility of the stored text can later be
                // changed through the dictionary entry.
                areaText.Visible = false;
                textDraw.Visible = false;

                // Registering the errorId here is what makes the guard skip later calls for this
                // item.
                this.errorId2MxEntityDict.Add(cItem.errorId, _mxDrawEntityList);
            }
        }

        /// <summary>
        /// 绘制加强部位
        /// </summary>
        /// <param name="cItem"></param>
        /// <param name="points"></param>
        private void DrawQiangTiaoPath(ArchitectureClassListItem cItem, List<XZPoint> points)
        {
            // This method shares the same errorId dictionary. If another method already drew for
            // this cItem, this path is not drawn.
            if (!this.errorId2MxEntityDict.ContainsKey(cItem.errorId))
            {
                // The path starts at points[0], so the list must have at least one point. Later
                // points extend it as straight segments.
                this.axMxDrawX.PathMoveTo(points[0].x, points[0].y);

                // LineWidth is a property of the control. It is set to 20 before the path becomes
                // a polyline, and it is not reset afterwards.
                this.axMxDrawX.LineWidth = 20;

                // The loop starts at 1 because the first point was already used by PathMoveTo. A
                // list of N points gives N − 1 segments.
                for (int j = 1; j < points.Count; j++)
                {
                    this.axMxDrawX.PathLineTo(points[j].x, points[j].y);
                }
                // This turns the path built above into one polyline entity and returns its object
                // id.
                long objectId = this.axMxDrawX.DrawPathToPolyline();
                // The id is turned into an entity so it can be hidden and stored like the text
                // markers.
                MxDrawEntity _obj = (MxDrawEntity)this.axMxDrawX.ObjectIdToObject(objectId);

                List<MxDrawEntity> _mxDrawEntityList = new List<MxDrawEntity>();
                _mxDrawEntityList.Add(_obj);
                // The path starts hidden, the same as the area label.
                _obj.Visible = false;

                // The single polyline is stored under the errorId, so later calls for this item do
                // nothing.
                this.errorId2MxEntityDict.Add(cItem.errorId, _mxDrawEntityList);
            }
        }

        /// <summary>
        /// 绘制加强部位标注
        /// </summary>
        /// <param name="cItem"></param>
        /// <param name="lPt"></param>
        /// <param name="rPt"></param>
        private void DrawDimAligned(ArchitectureClassListItem cItem, XZPoint lPt, XZPoint rPt)
        {
            // The guard is the same as in the other two methods: a cItem that already has entities
            // gets no dimension.
            if (!this.errorId2MxEntityDict.ContainsKey(cItem.errorId))
            {
                // The last two arguments place the dimension line at the midpoint of the measured
                // segment, so it has no offset from it. For points (0,0) and (1000,0) the line
                // passes through (500,0) and measures 1000.
                long dimLongId3 = this.axMxDrawX.DrawDimAligned(lPt.x, lPt.y, rPt.x, rPt.y, (lPt.x + rPt.x) / 2d, (lPt.y + rPt.y) / 2d);
                // The returned id is turned into an entity so the dimension can be hidden and
                // stored.
                MxDrawEntity _obj = (MxDrawEntity)this.axMxDrawX.ObjectIdToObject(dimLongId3);

                List<MxDrawEntity> _mxDrawEntityList = new List<MxDrawEntity>();
                _mxDrawEntityList.Add(_obj);
                // The dimension is created hidden, like every other marker in this file.
                _obj.Visible = false;

                // Storing it under the errorId completes the item's entry, and later drawing calls
                // for the same item are skipped.
                this.errorId2MxEntityDict.Add(cItem.errorId, _mxDrawEntityList);
            }
        }
    }
}
