/*
 * Dual COM interface that first repeats the six IMxDrawUiPrBase members so their vtable slots line
 * up with the native object. It then adds three calls that pass COM interface wrappers.
 */
namespace ElviTia
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("5BA5F9C4-708D-4E21-8F7D-9737DAA46D2A")]
    [TypeLibType(4288)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMxDrawUiPrEntity : IMxDrawUiPrBase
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
        /// pickPoint returns an MxDrawPoint, setFilter takes an MxDrawResbuf, and Entity returns an
        /// MxDrawEntity, all as interface pointers at 0x60030002 through 0x60030004.
        /// </summary>
        [DispId(0x60030002)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawPoint pickPoint();
        [DispId(0x60030003)]
        void setFilter([In, MarshalAs(UnmanagedType.Interface)] MxDrawResbuf pFilter);
        [DispId(0x60030004)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MxDrawEntity Entity();
    }
}
