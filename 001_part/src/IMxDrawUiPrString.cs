/*
 * Exposes a native COM class through its CLSID and forwards every extern member to the native
 * object. It adds one member to the shared set: value, which returns a string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ElviTia
{
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("95C44C28-22E0-4823-8C98-C3C0DA41DA3B")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MxDrawUiPrStringClass : IMxDrawUiPrString, MxDrawUiPrString
    {
        /// <summary>
        /// The six shared members keep ids 0x60020004, 0x60020005 and 0x6002000A through
        /// 0x6002000D, written here in decimal.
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
        /// value, at 1610809346 (0x60030002), converts the native BSTR to a managed string. This
        /// class declares no default or range setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809346)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string value();
    }
}
