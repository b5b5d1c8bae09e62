/*
 * Defines the engine output types: an empty abstract base and the architecture result, which holds
 * the families, the rooms and a map from each object to its semantic. It also defines the enum of
 * architectural component kinds.
 */
using System.Collections.Generic;
using GalriVia.Common.AppEntity.Architecture;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Common.DataStructure.EngineOutPut
{
    /// <summary>引擎输出数据的基类，各审查取其子类</summary>
    public abstract class EngineBaseOutData
    {
    }

    /// <summary>建筑审查的引擎输出：户型、房间、构件线到其语义</summary>
    public class ArchitectureOutData : EngineBaseOutData
    {
        /// <summary>
        /// All three collections start empty, so an output with no results still has non-null lists
        /// and map.
        /// </summary>
        public List<XZAppFamily> AllFamilyList { get; set; } = new List<XZAppFamily>();
        public List<XZAppRoom> AllRoomList { get; set; } = new List<XZAppRoom>();
        public Dictionary<XZObject, XZSemantic> ElementToSemanticDic { get; set; } = new Dictionary<XZObject, XZSemantic>();
    }
}

namespace GalriVia.Common.Entity
{
    /// <summary>建筑构件语义的类型（XZObject.type 存其名字）</summary>
    public enum XZ_EComSemantic
    {
        /// <summary>
        /// The members are numbered 0 to 5 in the order listed, so inserting a member shifts the
        /// numbers of the later ones but not their names.
        /// </summary>
        wall,
        door,
        window,
        bayWindow,
        kookLight,
        spandrelGlassUnit,
    }
}
