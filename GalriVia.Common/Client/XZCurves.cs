/*
 * Curve and text records used by the engine. Arcs and circles set their Type in the constructor,
 * and an arc derives its end points from centre, radius and angles on demand. CDBText bundles a
 * text with its midpoint, its forward baseline ends and its width during standardisation.
 */
using System;
using System.Collections.Generic;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Common.PublicEntity
{
    /// <summary>圆弧：起止点由圆心、半径与起止角（弧度）得出</summary>
    public class XZArc : XZObject
    {
        public XZArc()
        {
            Type = XZ_ECadItem.Arc;
        }

        public XZPoint Center { get; set; } = new XZPoint();
        public float StartAngle { get; set; }
        public float EndAngle { get; set; }
        public float Radius { get; set; }

        /// <summary>
        /// Computed on each read: Center (0,0), Radius 10 and StartAngle 0 give (10,0). A fresh
        /// point is returned each time, so editing it changes nothing stored.
        /// </summary>
        public XZPoint StartPoint => new XZPoint(Center.x + Radius * Math.Cos(StartAngle), Center.y + Radius * Math.Sin(StartAngle));
        public XZPoint EndPoint => new XZPoint(Center.x + Radius * Math.Cos(EndAngle), Center.y + Radius * Math.Sin(EndAngle));
    }

    /// <summary>圆</summary>
    public class XZCircle : XZObject
    {
        public XZCircle()
        {
            Type = XZ_ECadItem.Circle;
        }

        public XZPoint Center { get; set; } = new XZPoint();
        public float Radius { get; set; }
        /// <summary>外包框四角（左下、右下、右上、左上）</summary>
        public List<XZPoint> BoundingBox { get; set; } = new List<XZPoint>();
    }

    /// <summary>标准化时整理的单行文字：外包框中点、正向的基线两端与宽度</summary>
    public class CDBText
    {
        public XZText Text1 { get; set; }
        public XZPoint PtTextMid1 { get; set; }
        public XZPoint MinPoint1 { get; set; }
        public XZPoint MaxPoint1 { get; set; }
        public double Width { get; set; }
    }
}
