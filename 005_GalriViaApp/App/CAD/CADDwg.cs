/*
 * Point geometry on MxDrawPoint values. The segment test copies only x and y into XZPoint values
 * and leaves the decision to ConSet.IsPtInLineNewXZ, while the angle helper works straight from
 * the coordinates. Two short-based enums list text alignment codes.
 */
using System;
using ElviTia;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;

namespace GalriVia.App.CAD
{
    /// <summary>CAD 点的几何判断</summary>
    public static class CADDwg
    {
        /// <summary>CAD 点 p 是否在线段 a-b 上（到线段的距离不大于 tolerance）</summary>
        public static bool IsPtInLineNew(MxDrawPoint p, MxDrawPoint a, MxDrawPoint b, double tolerance)
        {
            return ConSet.IsPtInLineNewXZ(new XZPoint(p.x, p.y), new XZPoint(a.x, a.y), new XZPoint(b.x, b.y), tolerance);
        }

        /// <summary>从 a 指向 b 的方向角（弧度，0~2π）</summary>
        public static double GetAngleByTwoPt(MxDrawPoint a, MxDrawPoint b)
        {
            double angle = Math.Atan2(b.y - a.y, b.x - a.x);
            // Atan2 gives a value from -π to π, and negative angles gain 2π. For example, a=(0,0)
            // and b=(0,-1) give -π/2, which is returned as 3π/2; equal points give 0.
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }
    }

    /// <summary>DrawText 的水平对齐方式</summary>
    public enum TextHorzMode : short
    {
        /// <summary>
        /// Explicit numbers keep each code fixed regardless of member order.
        /// </summary>
        TextLeft = 0,
        TextCenter = 1,
        TextRight = 2,
        TextAlign = 3,
        TextMid = 4,
        TextFit = 5,
    }

    /// <summary>DrawText 的垂直对齐方式</summary>
    public enum TextVertMode : short
    {
        BaseLine = 0,
        BottomLine = 1,
        VertMid = 2,
        TopLine = 3,
    }
}
