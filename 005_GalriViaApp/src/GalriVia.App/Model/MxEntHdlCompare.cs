/*
 * Equality comparer that matches drawing entities by handle alone, so hash sets and Distinct treat
 * entities with the same handle as one.
 */
using System.Collections.Generic;
using ElviTia;

namespace GalriVia.App.Model
{
    public class MxEntHdlCompare : IEqualityComparer<MxDrawEntity>
    {
        public bool Equals(MxDrawEntity x, MxDrawEntity y)
        {
            return x.handle == y.handle;
        }
        public int GetHashCode(MxDrawEntity obj)
        {
            return obj.handle.GetHashCode();
        }
    }
}
