/*
 * Dual COM interface holding the members common to every prompt interface in this document. It can
 * be called through its vtable or through IDispatch with the listed DispIds.
 */
namespace ElviTia
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("15489E96-33B9-4835-A070-88138B0557AF")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(4288)]
    public interface IMxDrawUiPrBase
    {
        /// <summary>
        /// Member order fixes the vtable slots. Inserting or reordering members shifts every later
        /// call onto another native method.
        /// </summary>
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
    }
}
