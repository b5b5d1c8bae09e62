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
    }

    public enum XZ_RelationRecToRec
    {
        None,
        TopProjected,
        MiddleProjected,
        BottomProjected,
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
    }
}
