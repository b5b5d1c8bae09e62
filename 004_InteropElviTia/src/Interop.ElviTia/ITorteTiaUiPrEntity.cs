namespace ElviTia
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("5BA5F9C4-708D-4E21-8F7D-9737DAA46D2A")]
    [TypeLibType(4288)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITorteTiaUiPrEntity : ITorteTiaUiPrBase
    {
        [DispId(0x60020004)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string keyWordPicked();
        [DispId(0x60020005)]
        bool isKeyWordPicked([In, MarshalAs(UnmanagedType.BStr)] string matchKeyWord);
        [DispId(0x6002000a)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TorteTiaCustomEntity InitUserDraw([In, MarshalAs(UnmanagedType.BStr)] string sGuid);
        [DispId(0x6002000b)]
        void setExData([In, MarshalAs(UnmanagedType.Interface)] TorteTiaResbuf pVal);
        [DispId(0x6002000c)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TorteTiaResbuf getExData();
        [DispId(0x6002000d)]
        [return: ComAliasName("ElviTia.MCAD_McUiPrStatus")]
        MCAD_McUiPrStatus go();
        [DispId(0x60030002)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TorteTiaPoint pickPoint();
        [DispId(0x60030003)]
        void setFilter([In, MarshalAs(UnmanagedType.Interface)] TorteTiaResbuf pFilter);
        [DispId(0x60030004)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TorteTiaEntity Entity();
    }
}
