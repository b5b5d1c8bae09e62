/*
 * Dual COM interface that derives from IMxDrawUiPrBase yet repeats its six members first, because
 * COM interop does not put inherited interface methods into a derived interface's vtable. Leaving
 * them out would move setDefault, value and setRange onto slots the native object uses for the
 * shared members.
 */
namespace ElviTia
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("E1B32720-68A8-49C6-82E1-4B920714B7C5")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(4288)]
    public interface IMxDrawUiPrDist : IMxDrawUiPrBase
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
        /// The interface's own members take 0x60030000, 0x60030003 and 0x60030004, in the order
        /// setDefault, value, setRange.
        /// </summary>
        [DispId(0x60030000)]
        void setDefault([In] double def);
        [DispId(0x60030003)]
        double value();
        [DispId(0x60030004)]
        void setRange([In] double dMin, [In] double dMax);
    }
}
