/*
 * Dual COM interface whose own members handle strings. It redeclares the IMxDrawUiPrBase members
 * first because interop takes vtable slots only from the members listed in the interface itself.
 */
namespace ElviTia
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("5849C2B1-89A5-41C3-BD01-0899DC2A430D")]
    [TypeLibType(4288)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMxDrawUiPrKeyWord : IMxDrawUiPrBase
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
        /// value, at 0x60030000, returns a BSTR as a string. setDefault, at 0x60030001, takes def
        /// then pszDefKeyPrompt, both In only.
        /// </summary>
        [DispId(0x60030000)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string value();
        [DispId(0x60030001)]
        void setDefault([In, MarshalAs(UnmanagedType.BStr)] string def, [In, MarshalAs(UnmanagedType.BStr)] string pszDefKeyPrompt);
    }
}
