/*
 * Exposes a native COM class through its CLSID and forwards each extern member to the native
 * object. Its own members deal only in strings: value returns one and setDefault takes two, all
 * marshaled as BSTRs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ElviTia
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7829D46C-7A7F-4BBB-9F14-84A3D6CE4ABF")]
    public class MxDrawUiPrKeyWordClass : IMxDrawUiPrKeyWord, MxDrawUiPrKeyWord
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
        /// value uses 1610809344 (0x60030000) and setDefault uses 1610809345 (0x60030001), the same
        /// ids as in IMxDrawUiPrKeyWord.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809344)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string value();
        /// <summary>
        /// Both strings are In only. def and pszDefKeyPrompt reach the native side as two separate
        /// BSTRs in this order, so swapping the arguments changes what it receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809345)]
        public virtual extern void setDefault([In][MarshalAs(UnmanagedType.BStr)] string def, [In][MarshalAs(UnmanagedType.BStr)] string pszDefKeyPrompt);
    }
}
