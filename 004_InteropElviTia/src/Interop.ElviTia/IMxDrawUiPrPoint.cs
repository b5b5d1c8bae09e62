/*
 * Dual COM interface that repeats the IMxDrawUiPrBase members ahead of its own so the vtable
 * matches the native layout. It then adds a point result and a base-point switch.
 */
namespace ElviTia
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("EF590D97-DCC9-46ED-A025-E54EE7E91348")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(4288)]
    public interface IMxDrawUiPrPoint : IMxDrawUiPrBase
    {
        [DispId(0x60020004)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string keyWordPicked();
        [DispId(0x60020005)]
        bool isKeyWordPicked([In, MarshalAs(UnmanagedType.BStr)] string matchKeyWord);
        [DispId(0x6002000a)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawCustomEntity InitUserDraw([In, MarshalAs(UnmanagedType.BStr)] string sGuid);
        [DispId(0x6002000b)]
        void setExData([In, MarshalAs(UnmanagedType.Interface)] MxDrawResbuf pVal);
        [DispId(0x6002000c)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawResbuf getExData();
        [DispId(0x6002000d)]
        [return: ComAliasName("ElviTia.MCAD_McUiPrStatus")]
        MCAD_McUiPrStatus go();
        /// <summary>
        /// value returns an MxDrawPoint interface wrapper at 0x60030002. setUseBasePt, at
        /// 0x60030003, passes its bool as a VARIANT_BOOL.
        /// </summary>
        [DispId(0x60030002)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawPoint value();
        [DispId(0x60030003)]
        void setUseBasePt([In] bool isUse);
    }
}
