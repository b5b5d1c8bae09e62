using System.Collections.Generic;

namespace GalriVia.Common.PublicEntity
{
    /// <summary>
    /// 应用对象（由语义转换出的构件、标注、跨、行梁、连续梁、房间……）的基类
    /// </summary>
    public class XZAppObject : XZObject
    {
    }
}
