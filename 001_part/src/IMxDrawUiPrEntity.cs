/*
 * Exposes a native COM class through its CLSID, and each extern member is forwarded to the native
 * object. Besides the shared prompt members, it has a message property and an isAllowNone flag. It
 * also has three calls that exchange COM interface wrappers: pickPoint and Entity return
 * MxDrawPoint and MxDrawEntity, while setFilter takes an MxDrawResbuf.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ElviTia
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("DAB7F310-1519-4131-80AC-918B4564A213")]
    public class MxDrawUiPrEntityClass : IMxDrawUiPrEntity, MxDrawUiPrEntity
    {
        /// <summary>
        /// message carries DispId 1610743808 (0x60020000), below the 0x60020004 start of the shared
        /// block. The getter converts the returned BSTR to a string, and the setter converts the
        /// assigned string to a BSTR.
        /// </summary>
        [DispId(1610743808)]
        public virtual extern string message
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// isAllowNone takes 1610809344 (0x60030000). No interface in this document lists message
        /// or isAllowNone. pickPoint, setFilter and Entity, at 0x60030002 through 0x60030004, match
        /// IMxDrawUiPrEntity.
        /// </summary>
        [DispId(1610809344)]
        public virtual extern bool isAllowNone
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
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
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809346)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MxDrawPoint pickPoint();
        /// <summary>
        /// setFilter passes the MxDrawResbuf as an interface pointer marked In only, so no changed
        /// pointer comes back through this argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809347)]
        public virtual extern void setFilter([In][MarshalAs(UnmanagedType.Interface)] MxDrawResbuf pFilter);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809348)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MxDrawEntity Entity();
    }
}
