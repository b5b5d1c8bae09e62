/*
 * Exposes a native COM class through its CLSID, and every extern member runs in the native object.
 * Alongside the shared members, it returns its result as an MxDrawPoint interface wrapper and
 * offers a bool switch, setUseBasePt.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ElviTia
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("CF44EC9F-20C3-447E-BD13-C8BDFCEAF7BF")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MxDrawUiPrPointClass : IMxDrawUiPrPoint, MxDrawUiPrPoint
    {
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
        /// value, at 1610809346 (0x60030002), returns an interface pointer wrapped as MxDrawPoint
        /// rather than a plain number or string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809346)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MxDrawPoint value();
        /// <summary>
        /// The bool has no MarshalAs, so COM interop passes it as a VARIANT_BOOL. Its id is
        /// 1610809347 (0x60030003).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809347)]
        public virtual extern void setUseBasePt([In] bool isUse);
    }
}
