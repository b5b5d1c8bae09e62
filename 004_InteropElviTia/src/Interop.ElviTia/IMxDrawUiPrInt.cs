/*
 * Dual COM interface with integer members that repeats the IMxDrawUiPrBase members first. This
 * keeps its vtable slots aligned with the native object before its own three members.
 */
namespace ElviTia
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("B53F06C5-4E7B-491B-AAB2-1B4CEFC01FB1")]
    [TypeLibType(4288)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMxDrawUiPrInt : IMxDrawUiPrBase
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
        /// value, setRange and setDefault sit at 0x60030002 through 0x60030004. C# int is 32 bits,
        /// matching a COM long, so range bounds outside the Int32 range cannot be passed.
        /// </summary>
        [DispId(0x60030002)]
        int value();
        [DispId(0x60030003)]
        void setRange([In] int lMin, [In] int lMax);
        [DispId(0x60030004)]
        void setDefault([In] int def);
    }
}
