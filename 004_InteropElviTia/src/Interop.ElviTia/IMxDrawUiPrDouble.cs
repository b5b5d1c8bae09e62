/*
 * Dual COM interface that repeats the IMxDrawUiPrBase members ahead of its own. Interop builds the
 * vtable only from members declared here, and the native layout puts the shared ones first.
 */
namespace ElviTia
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("CBBC180E-9830-431A-96CA-B7C34B5E0440")]
    [TypeLibType(4288)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMxDrawUiPrDouble : IMxDrawUiPrBase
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
        /// setDefault, setRange and value use 0x60030002, 0x60030003 and 0x60030008. Unlike
        /// IMxDrawUiPrDist, this interface puts setRange before value, and that order matters for
        /// vtable calls.
        /// </summary>
        [DispId(0x60030002)]
        void setDefault([In] double def);
        [DispId(0x60030003)]
        void setRange([In] double dMin, [In] double dMax);
        [DispId(0x60030008)]
        double value();
    }
}
