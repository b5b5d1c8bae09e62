/*
 * Binds a native COM class, identified by the Guid as its CLSID, to a managed type. Using new on
 * this class asks COM to create that object. No extern member has a managed body, so the runtime
 * forwards each call to the native instance. The class implements IMxDrawUiPrDist and
 * MxDrawUiPrDist, so one instance can be cast to either.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ElviTia
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("CC86B28F-0EDC-42FF-A1EB-B5194A68E4F9")]
    public class MxDrawUiPrDistClass : IMxDrawUiPrDist, MxDrawUiPrDist
    {
        /// <summary>
        /// The decimal DispIds equal the interface's hex ones; for example, 1610743812 is
        /// 0x60020004. If they drift apart, late-bound calls reach a different member.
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
        /// Ids jump from 1610743821 (0x6002000D) to 1610809344 (0x60030000), where this class's own
        /// members begin. value and setRange follow at 0x60030003 and 0x60030004.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809344)]
        public virtual extern void setDefault([In] double def);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809347)]
        public virtual extern double value();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809348)]
        public virtual extern void setRange([In] double dMin, [In] double dMax);
    }
}
