/*
 * Holds one computed relation between a main object and a related object, filled by
 * RelationMethod. The lookup methods answer from a given object's side. They first consult
 * REntityPValueDict, which BuildTwoObjectRelation fills when asked, and otherwise fall back to the
 * PEntity and REntity fields and the P and R relation values.
 */
using System.Collections.Generic;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Common.Relation
{
    /// <summary>
    /// 两个对象（主对象 PEntity 与相关对象 REntity）之间的关系：关系值、夹角、距离、方位。
    /// 同一关系可挂在两个对象的关系列表里，REntityPValueDict 记录从各自一方看的关系值与夹角。
    /// </summary>
    public class XZ_RelationEntity
    {
        public XZObject PEntity { get; set; }
        public XZObject REntity { get; set; }

        /// <summary>从主对象看的关系值（XZ_RelationLineToLine / RecToRec / ... 的整数值）</summary>
        public int PRelationValue { get; set; }
        /// <summary>从相关对象看的关系值</summary>
        public int RRelationValue { get; set; }
        /// <summary>主对象方向到相关对象方向的夹角，[0, 2π)</summary>
        public float Angle { get; set; }
        /// <summary>两对象的最近距离</summary>
        public double NearDistance { get; set; }
        /// <summary>两对象中心的距离</summary>
        public double Distance { get; set; }
        /// <summary>相关对象中点到主对象所在直线的垂直距离</summary>
        public double VerticalDistance { get; set; }
        /// <summary>相关对象相对主对象的方位</summary>
        public XZ_RelationDirection Direction { get; set; }
        /// <summary>两对象相切、重合处的线（两方各自的边线）</summary>
        public List<XZObject> IntersectionObjects { get; set; } = new List<XZObject>();
        /// <summary>两对象各处重合段的端点</summary>
        public List<List<XZPoint>> IntersectionPointsGroupList { get; set; } = new List<List<XZPoint>>();

        /// <summary>对象 -> 从它看的（关系值，夹角）</summary>
        public Dictionary<XZObject, KeyValuePair<int, float>> REntityPValueDict { get; set; } = new Dictionary<XZObject, KeyValuePair<int, float>>();

        /// <summary>记录从 entity 看的关系值与夹角</summary>
        public void AddValueAndAngleToDict(XZObject entity, int value, float angle)
        {
            // The indexer overwrites, so recording the same entity twice keeps only the latest
            // value and angle.
            REntityPValueDict[entity] = new KeyValuePair<int, float>(value, angle);
        }

        /// <summary>关系中 entity 的另一方；entity 不在关系中时为 null</summary>
        public XZObject GetREntity(XZObject entity)
        {
            // This route needs at least two recorded objects with entity among them; it returns
            // the first key that is a different reference.
            if (REntityPValueDict.Count >= 2 && REntityPValueDict.ContainsKey(entity))
            {
                foreach (XZObject key in REntityPValueDict.Keys)
                {
                    if (!ReferenceEquals(key, entity))
                        return key;
                }
            }
            // Fallback by reference to the two fields; an object that is both PEntity and REntity
            // gets REntity, that is, itself.
            if (ReferenceEquals(entity, PEntity))
                return REntity;
            if (ReferenceEquals(entity, REntity))
                return PEntity;
            return null;
        }

        /// <summary>关系中与 entity 相对的另一方（entity 不是相关对象时即为相关对象）</summary>
        public XZObject GetAnotherREntity(XZObject entity)
        {
            // Unlike GetREntity this never returns null: any object that is not REntity, even one
            // outside the relation, gets REntity.
            return ReferenceEquals(entity, REntity) ? PEntity : REntity;
        }

        /// <summary>从 entity 看的关系值</summary>
        public int GetPRelationValue(XZObject entity)
        {
            if (REntityPValueDict.TryGetValue(entity, out KeyValuePair<int, float> value))
                return value.Key;
            // Without a dictionary entry, only an object that is REntity and not also PEntity gets
            // RRelationValue. Every other object, including unrelated ones, gets PRelationValue.
            if (ReferenceEquals(entity, REntity) && !ReferenceEquals(entity, PEntity))
                return RRelationValue;
            return PRelationValue;
        }
    }
}
