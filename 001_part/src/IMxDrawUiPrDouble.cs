/*
 * Exposes a native COM class, created through the CLSID in the Guid, and the runtime forwards
 * every extern member to the native object. Six members share ids with IMxDrawUiPrBase, and the
 * other three pass double values.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ElviTia
{
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C7C985FE-6CD3-40F4-A943-E704C82D7C95")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MxDrawUiPrDoubleClass : IMxDrawUiPrDouble, MxDrawUiPrDouble
    {
        /// <summary>
        /// keyWordPicked returns a COM BSTR that interop converts into a managed string. Its id,
        /// 1610743812 (0x60020004), is the same in every prompt class here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743812)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string keyWordPicked();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743813)]
        public virtual extern bool isKeyWordPicked([In][MarshalAs(UnmanagedType.BStr)] string matchKeyWord);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743818)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MxDrawCustomEntity InitUserDraw([In][MarshalAs(UnmanagedType.BStr)] string sGuid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743819)]
        public virtual extern void setExData([In][MarshalAs(UnmanagedType.Interface)] MxDrawResbuf pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743820)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MxDrawResbuf getExData();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743821)]
        [return: ComAliasName("ElviTia.MCAD_McUiPrStatus")]
        public virtual extern MCAD_McUiPrStatus go();
        /// <summary>
        /// setDefault, setRange and value use 1610809346, 1610809347 and 1610809352 (0x60030002,
        /// 0x60030003, 0x60030008), matching IMxDrawUiPrDouble. These differ from the ids in
        /// MxDrawUiPrDistClass, so they cannot be copied between the two classes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809346)]
        public virtual extern void setDefault([In] double def);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809347)]
        public virtual extern void setRange([In] double dMin, [In] double dMax);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809352)]
        public virtual extern double value();
    }
}
