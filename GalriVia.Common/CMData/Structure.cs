/*
 * Describes recognised structural members as a handle plus an outline. Walls and pillars add
 * nothing to the shared handle, corner points and point list. A beam also keeps its top and bottom
 * edge lines and the handles of the pillars at its two ends.
 */
using System.Collections.Generic;
using GalriVia.CM.Data.BaseEntity;
using GalriVia.Common.PublicEntity;

namespace GalriVia.CM.Data.BaseEntity.Structure
{
    /// <summary>语义构件（墙、柱、梁）：句柄与轮廓点</summary>
    public abstract class XZSEObject : IXZObject
    {
        public string handle { get; set; }
        /// <summary>
        /// Both corners start as fresh point instances, not null, so callers can write their
        /// coordinates directly.
        /// </summary>
        public XZPoint MinPoint { get; set; } = new XZPoint();
        public XZPoint MaxPoint { get; set; } = new XZPoint();
        public List<XZPoint> Points { get; set; } = new List<XZPoint>();
    }

    public class XZSEWall : XZSEObject
    {
    }

    public class XZSEPillar : XZSEObject
    {
    }

    /// <summary>梁：上下边线与两端支承的柱</summary>
    public class XZSEBeam : XZSEObject
    {
        public List<XZELLine> TopLineList { get; set; } = new List<XZELLine>();
        public List<XZELLine> BottomLineList { get; set; } = new List<XZELLine>();
        public string StartZhuHandle { get; set; }
        public string EndZhuHandle { get; set; }
    }
}
