/*
 * Integer codes for relations between two drawing objects. RelationMethod casts them to int and
 * stores them in XZ_RelationEntity, so a stored value only has meaning alongside the enum it was
 * classified with.
 */
namespace GalriVia.Common.Relation
{
    /// <summary>两个对象之间的方位/相交关系</summary>
    public enum XZ_RelationDirection
    {
        None,
        XI,
        IX,
        YU,
        UY,
        Intersection_XZWithLine,
    }

    public enum XZ_RelationLineToLine
    {
        None,
        Intersect,
        OverLap,
        SubSense,
        LineParallel,
        /// <summary>
        /// Alias with the same value as OverLap, so the two can't be told apart once stored as an
        /// int.
        /// </summary>
        LineOverlap = OverLap,
    }

    public enum XZ_RelationRecToRec
    {
        None,
        TopProjected,
        MiddleProjected,
        BottomProjected,
        // 建筑审查：两矩形（门窗、墙）的相对关系
        EntityEntityUndefined,
        EntityNoneOverlap,
        EntityCollinear,
        EntityEntityOverlapIn,
        EntityEntityOverlapCross,
        EntityEntityOverlapSame,
        LeftContain,
        RightContain,
        垂直,
        /// <summary>
        /// These named members are aliases and add no new values: 相切, 相交 and 相等 equal
        /// EntityCollinear, EntityEntityOverlapCross and EntityEntityOverlapSame.
        /// </summary>
        相切 = EntityCollinear,
        相交 = EntityEntityOverlapCross,
        相等 = EntityEntityOverlapSame,
    }

    public enum XZ_RelationRecToParallel
    {
        None,
        IsProjected,
    }

    public enum XZ_RelationComGeometryToOther
    {
        None,
        IsProjected,
        VerticalMaxDistanceMatched,
        Embed,
        ByEmbed,
        悬空,
    }
}
