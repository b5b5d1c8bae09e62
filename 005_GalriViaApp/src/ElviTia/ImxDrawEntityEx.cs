/*
 * Declares managed bindings to COM interfaces for drawing entities: a line, a polyline, a result
 * buffer, a selection set and a linetype table, plus the integer enums their members take. No
 * member has a managed body, so every property read, write or call goes straight to the underlying
 * COM object and nothing is cached on the .NET side. The enums tie the pieces together: MCAD_COLOR
 * and MCAD_LWEIGHT are the types of IMxDrawLine's colour and weight properties, MCAD_McSelect is
 * the mode passed to IMxDrawSelectionSet.Select2, and IMxDrawPolyline.GetProp hands back an
 * MxDrawResbuf.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ElviTia
{
    /// <summary>
    /// ComImport with this Guid means the runtime never builds an instance of the interface itself;
    /// it obtains the interface from an existing COM object by that identifier and forwards each
    /// InternalCall stub to it.
    /// </summary>
    [Guid("63366EDD-8F22-4BB8-9D5B-A5B47211B559")]
    [ComImport]
    public interface IMxDrawLine : IMxDrawCurve
    {
        /// <summary>
        /// Read-only: the BSTR the COM side returns is converted to a managed string on each read.
        /// </summary>
        [DispId(1610809345)]
        string handle
        {
            [DispId(1610809345)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610809349)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Erase();

        /// <summary>
        /// The getter and setter share one DispId because COM treats them as a single dispatch
        /// property.
        /// </summary>
        [DispId(1610874880)]
        MCAD_COLOR colorIndex
        {
            [DispId(1610874880)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610874880)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1610874884)]
        string Layer
        {
            [DispId(1610874884)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610874884)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1610874886)]
        double LinetypeScale
        {
            [DispId(1610874886)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610874886)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1610874890)]
        MCAD_LWEIGHT Lineweight
        {
            [DispId(1610874890)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610874890)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Both corners come back through out parameters as interface pointers, so one call yields
        /// two separate MxDrawPoint objects.
        /// </summary>
        [DispId(1610874901)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetBoundingBox([MarshalAs(UnmanagedType.Interface)] out MxDrawPoint minPoint, [MarshalAs(UnmanagedType.Interface)] out MxDrawPoint maxPoint);

        [DispId(1610874908)]
        string LineType
        {
            [DispId(1610874908)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610874908)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1610940448)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        double GetLength2();

        /// <summary>
        /// The setter takes the point as an incoming interface pointer, while the getter returns
        /// one.
        /// </summary>
        [DispId(1611005952)]
        MxDrawPoint StartPoint
        {
            [DispId(1611005952)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1611005952)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1611005954)]
        MxDrawPoint EndPoint
        {
            [DispId(1611005954)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1611005954)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
    }

    /// <summary>
    /// Declares polyline members in the same style as IMxDrawLine and repeats Erase, Layer and
    /// LineType with the same DispIds used there.
    /// </summary>
    [Guid("0D5B311A-21E4-44B7-B6EB-71489F920077")]
    [ComImport]
    public interface IMxDrawPolyline : IMxDrawCurve
    {
        /// <summary>
        /// The property name crosses as a BSTR and the result comes back as an MxDrawResbuf
        /// interface.
        /// </summary>
        [DispId(1610743813)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        MxDrawResbuf GetProp([In] [MarshalAs(UnmanagedType.BStr)] string pszName);

        [DispId(1610809349)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Erase();

        [DispId(1610874884)]
        string Layer
        {
            [DispId(1610874884)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610874884)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1610874908)]
        string LineType
        {
            [DispId(1610874908)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610874908)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1610940416)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsClosed();

        /// <summary>
        /// The area is delivered through pArea, not the return value, so callers read the out
        /// variable after the call.
        /// </summary>
        [DispId(1610940444)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetArea(out double pArea);

        /// <summary>
        /// This DispId equals IMxDrawLine.EndPoint's; dispatch ids are resolved per interface, so
        /// the two do not clash.
        /// </summary>
        [DispId(1611005954)]
        bool IsClosedStatus
        {
            [DispId(1611005954)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1611005954)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Callers that omit the trailing arguments pass bulge 0.0 and both widths -1.0, the
        /// defaults written here.
        /// </summary>
        [DispId(1611005962)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddVertexAt([In] [MarshalAs(UnmanagedType.Interface)] MxDrawPoint point, [In] double bulge = 0.0, [In] double startWidth = -1.0, [In] double endWidth = -1.0);

        /// <summary>
        /// Getter only, so the vertex count cannot be assigned through this interface.
        /// </summary>
        [DispId(1611005964)]
        int NumVerts
        {
            [DispId(1611005964)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1611005965)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        MxDrawPoint GetPointAt([In] int index);
    }

    /// <summary>
    /// Values are added and read through typed pairs: AddLong/AtLong use a 32-bit int while
    /// AddObjectId/AtObjectId use a 64-bit long, so storing an object id as a long needs an
    /// explicit cast before AddLong will accept it.
    /// </summary>
    [Guid("29575A7B-944D-4228-ABC3-31B54D887E3A")]
    [ComImport]
    public interface IMxDrawResbuf
    {
        [DispId(1610743808)]
        int Count
        {
            [DispId(1610743808)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610743810)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int AtLong([In] int lItem);

        [DispId(1610743811)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string AtString([In] int lItem);

        [DispId(1610743816)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddLong([In] int lVal);

        /// <summary>
        /// When lDataType is omitted the value -10 is passed, so AddStringEx("x") sends the pair
        /// ("x", -10).
        /// </summary>
        [DispId(1610743817)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddStringEx([In] [MarshalAs(UnmanagedType.BStr)] string pszVal, [In] int lDataType = -10);

        [DispId(1610743818)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddString([In] [MarshalAs(UnmanagedType.BStr)] string pszVal);

        [DispId(1610743826)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        long AtObjectId([In] int lItem);

        [DispId(1610743827)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddObjectId([In] long lVal);

        [DispId(1610743829)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        MxDrawMcDbObject AtObject([In] int lItem);
    }

    /// <summary>
    /// Count and Item(index) expose the set's contents by integer index, each item returned as an
    /// MxDrawEntity interface.
    /// </summary>
    [Guid("A020BE47-FE0C-4D58-BEAE-85B50F147079")]
    [ComImport]
    public interface IMxDrawSelectionSet
    {
        [DispId(1610743808)]
        int Count
        {
            [DispId(1610743808)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610743809)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        MxDrawEntity Item([In] int index);

        /// <summary>
        /// The points and filters are marshalled as VARIANTs, so any boxed value can be passed;
        /// filterType and filterData are marked optional and may be left out by the caller.
        /// </summary>
        [DispId(1610743813)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Select2([In] MCAD_McSelect mode, [In] [MarshalAs(UnmanagedType.Struct)] object point1, [In] [MarshalAs(UnmanagedType.Struct)] object point2, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object filterType, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object filterData);
    }

    [Guid("AB2B6069-AB35-4D23-AEAF-9AEC27EF397B")]
    [ComImport]
    public interface IMxDrawLinetypeTable : IMxDrawSymbolTable
    {
        /// <summary>
        /// isGetErased defaults to false when a caller passes only the record name.
        /// </summary>
        [DispId(1610940418)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        MxDrawLinetypeTableRecord GetAt([In] [MarshalAs(UnmanagedType.BStr)] string pName, [In]  bool isGetErased = false);
    }

    /// <summary>
    /// Each positive member's value equals the digits in its name, for example mcLnWt025 is 25 and
    /// mcLnWt211 is 211, so casting the int back gives the named member.
    /// </summary>
    [Guid("88856392-C4AD-4051-AD18-8933959AE16C")]
    public enum MCAD_LWEIGHT : int
    {
        mcLnWt000 = 0,
        mcLnWt005 = 5,
        mcLnWt009 = 9,
        mcLnWt013 = 13,
        mcLnWt015 = 15,
        mcLnWt018 = 18,
        mcLnWt020 = 20,
        mcLnWt025 = 25,
        mcLnWt030 = 30,
        mcLnWt035 = 35,
        mcLnWt040 = 40,
        mcLnWt050 = 50,
        mcLnWt053 = 53,
        mcLnWt060 = 60,
        mcLnWt070 = 70,
        mcLnWt080 = 80,
        mcLnWt090 = 90,
        mcLnWt100 = 100,
        mcLnWt106 = 106,
        mcLnWt120 = 120,
        mcLnWt140 = 140,
        mcLnWt158 = 158,
        mcLnWt200 = 200,
        mcLnWt211 = 211,
        /// <summary>
        /// The three By* members are negative, which keeps them apart from every positive weight
        /// value.
        /// </summary>
        mcLnWtByLayer = -1,
        mcLnWtByBlock = -2,
        mcLnWtByLwDefault = -3,
    }

    /// <summary>
    /// Values 1 to 7 name fixed colours, with the two By* members at 0 and 256 outside that run, so
    /// (MCAD_COLOR)3 is mcGreen.
    /// </summary>
    [Guid("7678A357-0465-4845-A357-BB38F81A9E52")]
    public enum MCAD_COLOR : int
    {
        mcByBlock = 0,
        mcRed = 1,
        mcYellow = 2,
        mcGreen = 3,
        mcCyan = 4,
        mcBlue = 5,
        mcMagenta = 6,
        mcWhite = 7,
        mcByLayer = 256,
    }

    /// <summary>
    /// Four consecutive status values, starting at 0 for mcCancel.
    /// </summary>
    [Guid("C88886F0-30B1-46CC-9687-7A586E824AE6")]
    public enum MCAD_McUiPrStatus : int
    {
        mcCancel = 0,
        mcOk = 1,
        mcNone = 2,
        mcKeyWord = 3,
    }

    /// <summary>
    /// Members run consecutively from 0 to 9 and are passed as the int mode argument of Select2, so
    /// mcSelectionSetAll sends 5.
    /// </summary>
    [Guid("0B30E0A6-45A9-4BD9-AB82-411FDDAC085B")]
    public enum MCAD_McSelect : int
    {
        mcSelectionSetWindow = 0,
        mcSelectionSetCrossing = 1,
        mcSelectionSetFence = 2,
        mcSelectionSetPrevious = 3,
        mcSelectionSetLast = 4,
        mcSelectionSetAll = 5,
        mcSelectionSetWindowPolygon = 6,
        mcSelectionSetCrossingPolygon = 7,
        mcSelectionSetUserSelect = 8,
        mcSelectionImpliedSelectSelect = 9,
    }
}
