/*
 * Declares COM interop interfaces through which managed code reaches a native drawing component: a
 * dictionary of named objects, a dimension entity with text and named properties, a general entity
 * with display attributes, and a layer table with its iterator. Every member is marked
 * InternalCall and carries a DispId, so calls go through the runtime's COM interop layer rather
 * than managed code. Strings cross that boundary as BSTRs. The dictionary and entity interfaces
 * extend a shared database-object interface, the dimension extends the entity, and the layer table
 * hands out an iterator for walking its records.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ElviTia
{
    /// <summary>
    /// ComImport with this Guid binds the interface to the native interface of that identifier; the
    /// runtime casts a COM object to it by querying for the Guid, so the Guid has to match the
    /// native type.
    /// </summary>
    [ComImport]
    [Guid("9D534308-91B2-4F11-8585-E3664B808850")]
    public interface IMxDrawDictionary : IMxDrawMcDbObject
    {
        /// <summary>
        /// Returns nothing, so the outcome is not reported by a result; a failing COM call surfaces
        /// as an exception instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610874880)]
        void Remove([In, MarshalAs(UnmanagedType.BStr)] string pszName);
        //
        // 摘要:
        //     将实体指定成员名。获取切换到的字典
        //
        // 参数:
        //   pszKeyWord:
        //
        //   pszClassName:
        //
        // 返回结果:
        //     IMxDrawMcDBObject 的新实例 可以将IMxDrawMcDbObject转换为IMxDrawEntity使用
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610874883)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawMcDbObject AddObject([In, MarshalAs(UnmanagedType.BStr)] string pszKeyWord, [In, MarshalAs(UnmanagedType.BStr)] string pszClassName);
        //
        // 摘要:
        //     将实体指定成员名。Xrecord对象
        //
        // 参数:
        //   pszKeyWord:
        //
        // 返回结果:
        //     IMxDrawMcDBObject 的新实例 可以将IMxDrawMcDBObject转换为IMxDrawXRecord使用，也可以调用IMxDrawMcDBObject::QueryX直接获得IMxDrawXrecord
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610874884)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawXRecord AddXRecord([In, MarshalAs(UnmanagedType.BStr)] string pszKeyWord);
        /// <summary>
        /// isGetErased defaults to false here, and C# writes default values into each call site, so
        /// GetAt("x") passes false. The layer table's GetAt defaults the same flag to true, so the
        /// two lookups differ when the flag is omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610874886)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawMcDbObject GetAt([In, MarshalAs(UnmanagedType.BStr)] string pName, [In] bool isGetErased = false);
    }
    // 摘要:
    //     MxDrawKMDimension封装类
    [ComImport]
    [Guid("8A9CBCF3-EC92-438B-8AD7-9266865BC6BA")]
    public interface IMxDrawDimension : IMxDrawEntity
    {
        /// <summary>
        /// Reads a named property as an MxDrawResbuf; it is the counterpart of SetProp on
        /// IMxDrawEntity, which takes the same kind of name plus an MxDrawResbuf value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743813)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawResbuf GetProp([In, MarshalAs(UnmanagedType.BStr)] string pszName);

        /// <summary>
        /// The property and both of its accessors share one DispId, because dispatch-based property
        /// access uses a single id for get and put.
        /// </summary>
        [DispId(1610940416)]
        string DimensionText
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610940416)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610940416)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
    // 摘要:
    //     MxDrawKMEntity封装类
    [ComImport]
    [Guid("0FF37334-4356-4A2F-B70E-06EFDF62AE94")]
    public interface IMxDrawEntity : IMxDrawMcDbObject
    {
        /// <summary>
        /// Only a getter is declared for ObjectName, Dxf0 and handle, so assigning them from
        /// managed code does not compile.
        /// </summary>
        [DispId(1610743808)]
        string ObjectName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743808)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1610743809)]
        string Dxf0
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743809)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Returns a bool, so callers learn the outcome from the result rather than from an
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743812)]
        bool SetProp([In, MarshalAs(UnmanagedType.BStr)] string pszName, [In, MarshalAs(UnmanagedType.Interface)] MxDrawResbuf pVal);

        [DispId(1610809345)]
        string handle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610809345)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809349)]
        void Erase();

        /// <summary>
        /// colorIndex and Lineweight use enum types, which marshal as their underlying integer
        /// values and need no MarshalAs attribute.
        /// </summary>
        [DispId(1610874880)]
        MCAD_COLOR colorIndex
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874880)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874880)]
            [param: In]
            set;
        }

        [DispId(1610874884)]
        string Layer
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874884)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874884)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610874888)]
        bool Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874888)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874888)]
            [param: In]
            set;
        }

        [DispId(1610874890)]
        MCAD_LWEIGHT Lineweight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874890)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874890)]
            [param: In]
            set;
        }

        [DispId(1610874892)]
        string TextStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874892)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874892)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Both corners come back through out parameters, so the method has no return value and the
        /// caller receives two MxDrawPoint references.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610874901)]
        void GetBoundingBox([MarshalAs(UnmanagedType.Interface)] out MxDrawPoint minPoint, [MarshalAs(UnmanagedType.Interface)] out MxDrawPoint maxPoint);

        [DispId(1610874908)]
        string LineType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874908)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610874908)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
    /// <summary>
    /// Extends IMxDrawSymbolTable with an iterator factory and a GetAt that is typed to return
    /// layer records.
    /// </summary>
    [ComImport]
    [Guid("62BD4338-5C10-43B4-AD46-8BBBA0E2AC72")]
    public interface IMxDrawLayerTable : IMxDrawSymbolTable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610940417)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawLayerTableIterator NewIterator();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610940418)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawLayerTableRecord GetAt([In, MarshalAs(UnmanagedType.BStr)] string pName, [In] bool isGetErased = true);
    }
    [ComImport]
    [Guid("E940808A-3D8D-449D-8FE1-474A865B93C2")]
    public interface IMxDrawLayerTableIterator
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743809)]
        bool Done();
        /// <summary>
        /// Both flags default to true, so a bare Step() passes forward=true and skipDeleted=true;
        /// moving backward or visiting deleted records needs explicit arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743810)]
        void Step([In] bool forward = true, [In] bool skipDeleted = true);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743811)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawLayerTableRecord GetRecord();
    }
}
