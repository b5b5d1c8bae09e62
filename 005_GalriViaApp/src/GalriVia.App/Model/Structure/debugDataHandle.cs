/*
 * Carrier lists for debugging: one of handle strings, one of unused engine objects.
 */
using System.Collections.Generic;
using GalriVia.CM.Data.EngineOutPut;

namespace GalriVia.App.Model.Structure
{
    public class debugDataHandle
    {
        public List<string> handle;
    }

    public class debugDataObject
    {
        public List<XZEngineUnUsedObject> obj;
    }
}
