/*
 * Turns the JSON replies of three structure-check services into one shape: a code, a check id and
 * a flat list of items grouped as 错误 or 警告. ReadLQT, ReadLPJ and ReadQZ each deserialize their own
 * model with Newtonsoft.Json, copy the code, then add the error list before the warning list, so
 * errors always come first. Every reader passes its raw position strings through ParsePoints.
 * VoidMessage then decides from the normalized code whether the answer may be shown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GalriVia.App.Model.Structure;
using Newtonsoft.Json;

namespace GalriVia.App.Views.Structure
{
    /// <summary>结构审查结果中的一条：分类（错误/警告）、说明、在图上的位置点</summary>
    public class StructureCheckItem
    {
        /// <summary>
        /// The readers set this to either 错误 or 警告; the view draws 警告 items orange and every other
        /// group red.
        /// </summary>
        public string group { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Starts as an empty list, and ParsePoints never returns null, so callers can test Count
        /// without a null check.
        /// </summary>
        public List<XZPoint> points { get; set; } = new List<XZPoint>();
    }

    /// <summary>
    /// 结构审查窗口（梁强条、梁截面、墙柱）不经界面的规则：审查应答的判读与作废提示
    /// </summary>
    public class StructureCheckAnswer
    {
        /// <summary>
        /// Normalized so that 200 means success for every reply shape, which lets VoidMessage use a
        /// single switch.
        /// </summary>
        public int code { get; set; }
        public int checkId { get; set; }
        public List<StructureCheckItem> items { get; set; } = new List<StructureCheckItem>();

        /// <summary>审查应答码不是 200 时本次审查无效，返回给用户的提示；200 返回 null</summary>
        public static string VoidMessage(int code)
        {
            // Example: code 500 falls to the default case, and the text ends with 错误码：500. Only
            // 200 yields null.
            switch (code)
            {
                case 200:
                    return null;
                case 1101:
                    return "登录信息过期，请重新登录后再试，本次审查无效。";
                case 1301:
                    return "当前设备未授权，请确认是否已被其它设备占有使用权限，或账号在别处登录使用，本次审查无效。";
                case 1801:
                    return "你的账号使用权限已过期，请续费后再使用，本次审查无效。";
                default:
                    return "提交审查时遇到错误，本次审查无效。请联系客服，错误码：" + code;
            }
        }

        /// <summary>梁强条（梁挠度）的应答：error、unkown 两类，每类下的每一条</summary>
        public static StructureCheckAnswer ReadLQT(string json)
        {
            var root = JsonConvert.DeserializeObject<LQTCheckRoot>(json);
            if (root == null)
                return null;
            // 带 errorcode 的应答以 -1 表示成功（同审查记录、上传等应答）
            var answer = new StructureCheckAnswer { code = root.errorcode == -1 ? 200 : root.errorcode, checkId = root.check_id };
            addLQT(answer, root.error, "错误");
            addLQT(answer, root.unkown, "警告");
            return answer;
        }

        /// <summary>
        /// Adds one item per entry in each class, with the class title and a full-width colon
        /// before the entry's description. A null list, or a class with no entries, adds nothing.
        /// </summary>
        private static void addLQT(StructureCheckAnswer answer, List<LQTErrorOrWarn> list, string group)
        {
            if (list == null)
                return;
            foreach (var cls in list)
            {
                if (cls.classList == null)
                    continue;
                foreach (var item in cls.classList)
                    answer.items.Add(new StructureCheckItem { group = group, message = cls.classTitle + "：" + item.description, points = ParsePoints(item.position) });
            }
        }

        /// <summary>梁截面（与梁配筋同一 skuId）的应答：result 为错误、unkonwn 为警告</summary>
        public static StructureCheckAnswer ReadLPJ(string json)
        {
            var root = JsonConvert.DeserializeObject<LPJRoot>(json);
            if (root == null)
                return null;
            // A reply without data keeps its code but has checkId 0 and no items.
            var answer = new StructureCheckAnswer { code = root.code };
            if (root.data == null)
                return answer;
            answer.checkId = root.data.checkId;
            // Null result or unkonwn lists count as empty. The message is alertMsg, or message
            // when alertMsg is null or empty.
            foreach (var item in root.data.result ?? new List<LPJItem>())
                answer.items.Add(new StructureCheckItem { group = "错误", message = string.IsNullOrEmpty(item.alertMsg) ? item.message : item.alertMsg, points = ParsePoints(item.liangPosition) });
            foreach (var item in root.data.unkonwn ?? new List<LPJItem>())
                answer.items.Add(new StructureCheckItem { group = "警告", message = string.IsNullOrEmpty(item.alertMsg) ? item.message : item.alertMsg, points = ParsePoints(item.liangPosition) });
            return answer;
        }

        /// <summary>墙柱（强柱弱梁、剪力墙）的应答：result 为错误、warn 为警告，位置取平面图上的路径</summary>
        public static StructureCheckAnswer ReadQZ(string json)
        {
            var root = JsonConvert.DeserializeObject<QZCheck1>(json);
            if (root == null)
                return null;
            var answer = new StructureCheckAnswer { code = root.code };
            if (root.data == null)
                return answer;
            answer.checkId = root.data.checkId;
            foreach (var item in root.data.result ?? new List<QZResult1>())
                answer.items.Add(new StructureCheckItem { group = "错误", message = item.title + "：" + item.message, points = ParsePoints(item.plane?.path ?? item.path) });
            foreach (var item in root.data.warn ?? new List<QZResult1>())
                answer.items.Add(new StructureCheckItem { group = "警告", message = item.title + "：" + item.message, points = ParsePoints(item.plane?.path ?? item.path) });
            return answer;
        }

        /// <summary>
        /// 位置串（如梁配筋校对的 "x1,y1|x2,y2"）里的点：每串按 | 或 ; 分段，每段 "x,y" 或 "(x,y)"，只有一对 "x|y" 的串是一个点；读不出的段跳过
        /// </summary>
        public static List<XZPoint> ParsePoints(List<string> position)
        {
            var points = new List<XZPoint>();
            if (position == null)
                return points;
            foreach (string text in position)
            {
                if (string.IsNullOrWhiteSpace(text))
                    continue;
                // 墙柱审查的路径与中心一串一点 "x|y"
                string[] parts = text.IndexOf(',') < 0 && text.Split('|').Length == 2 ? new[] { text.Replace('|', ',') } : text.Split('|', ';');
                foreach (string part in parts)
                {
                    string[] xy = part.Trim().TrimStart('(').TrimEnd(')').Split(',');
                    double x, y;
                    // Parsing uses the invariant culture, so a period is the decimal mark and the
                    // comma only separates x from y. A segment like "(3,4)" parses once its
                    // parentheses are trimmed.
                    if (xy.Length == 2 && double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        && double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                        points.Add(new XZPoint(x, y));
                }
            }
            return points;
        }
    }
}
