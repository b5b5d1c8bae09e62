/*
 * Dual COM interface whose only own member returns a string. The six IMxDrawUiPrBase members are
 * declared again before it because interop builds the vtable from this declaration alone.
 */
namespace ElviTia
{
    using System.Runtime.InteropServices;

    [ComImport]
    [TypeLibType(4288)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("5C59D4EC-0758-48F6-ADFB-04D2B1EA3D9C")]
    public interface IMxDrawUiPrString : IMxDrawUiPrBase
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
        /// value, at 0x60030002, follows the shared block, so it occupies the vtable slot right
        /// after go.
        /// </summary>
        [DispId(0x60030002)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string value();
    }
}
