/*
 * Declares by hand part of Outlook's COM object model: two enums, plus interfaces for address
 * entries, attachments and item properties. Each interface is matched to its COM counterpart by
 * the Guid on ComImport. Each member's DispId, together with InternalCall, routes the call into
 * the COM object instead of managed code. Strings cross as BSTRs, object arguments as VARIANTs and
 * returned objects as interface pointers.
 */
namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Values are passed to Outlook unchanged, so they must equal its own constants; the numbers
    /// skip 2 and 3.
    /// </summary>
    public enum OlAttachmentType
    {
        olByValue = 1,
        olByReference = 4,
        olEmbeddeditem = 5,
        olOLE = 6
    }

    /// <summary>
    /// Values run from 0 to 25, each used once, though they are written out of order and partly in
    /// hex, for example DarkPeach 0x12 = 18.
    /// </summary>
    public enum OlCategoryColor
    {
        olCategoryColorNone = 0,
        olCategoryColorBlack = 15,
        olCategoryColorBlue = 8,
        olCategoryColorDarkBlue = 23,
        olCategoryColorDarkGray = 14,
        olCategoryColorDarkGreen = 20,
        olCategoryColorDarkMaroon = 25,
        olCategoryColorDarkOlive = 22,
        olCategoryColorDarkOrange = 17,
        olCategoryColorDarkPeach = 0x12,
        olCategoryColorDarkPurple = 0x18,
        olCategoryColorDarkRed = 0x10,
        olCategoryColorDarkSteel = 12,
        olCategoryColorDarkTeal = 0x15,
        olCategoryColorDarkYellow = 0x13,
        olCategoryColorGray = 13,
        olCategoryColorGreen = 5,
        olCategoryColorMaroon = 10,
        olCategoryColorOlive = 7,
        olCategoryColorOrange = 2,
        olCategoryColorPeach = 3,
        olCategoryColorPurple = 9,
        olCategoryColorRed = 1,
        olCategoryColorSteel = 11,
        olCategoryColorTeal = 6,
        olCategoryColorYellow = 4
    }

    /// <summary>
    /// Casting an Outlook object to this interface asks COM for the interface with this Guid;
    /// Address and Type have both getters and setters.
    /// </summary>
    [ComImport, Guid("0006304B-0000-0000-C000-000000000046")]
    public interface AddressEntry
    {
        [DispId(0x3003)]
        string Address { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3003)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3003)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x3002)]
        string Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3002)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3002)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Returns the Exchange user view of this entry as an interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xfaf1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ExchangeUser GetExchangeUser();
        [DispId(0xfaf2)]
        OlAddressEntryUserType AddressEntryUserType { [MethodImpl(MethodImplOptions.InternalCall), DispId(0xfaf2)] get; }
        [DispId(0xfafd)]
        PropertyAccessor PropertyAccessor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0xfafd)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, Guid("00063007-0000-0000-C000-000000000046")]
    public interface Attachment
    {
        [DispId(0x3704)]
        string FileName { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3704)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Writes the attachment to the given path, passed as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x68)]
        void SaveAsFile([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [DispId(0xfafd)]
        PropertyAccessor PropertyAccessor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0xfafd)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0xfbe9)]
        int Size { [MethodImpl(MethodImplOptions.InternalCall), DispId(0xfbe9)] get; }
    }

    /// <summary>
    /// Deriving from IEnumerable lets foreach walk the collection; Count and the indexer are
    /// read-only.
    /// </summary>
    [ComImport, Guid("0006303C-0000-0000-C000-000000000046")]
    public interface Attachments : IEnumerable
    {
        [DispId(0x50)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50)] get; }
        /// <summary>
        /// The index is sent as a VARIANT, so any boxed value can be passed; Outlook collections
        /// count from 1.
        /// </summary>
        [DispId(0)]
        Attachment this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Only Source is required; omitted Optional arguments reach COM as missing VARIANTs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x65)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Attachment Add([In, MarshalAs(UnmanagedType.Struct)] object Source, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Type, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Position, [In, Optional, MarshalAs(UnmanagedType.Struct)] object DisplayName);
    }

    /// <summary>
    /// DefaultMember and DispId 0 make Value the default property; it is typed dynamic, so members
    /// used on it bind at run time.
    /// </summary>
    [ComImport, DefaultMember("Value"), Guid("000630A7-0000-0000-C000-000000000046")]
    public interface ItemProperty
    {
        [DispId(0)]
        dynamic Value { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
    }

    [ComImport, Guid("000630A8-0000-0000-C000-000000000046")]
    public interface ItemProperties : IEnumerable
    {
        [DispId(0)]
        ItemProperty this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Adds a named user property of the given OlUserPropertyType; the last two arguments may
        /// be left out.
        /// </summary>
        [DispId(0x66), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ItemProperty Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In] OlUserPropertyType Type, [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToFolderFields, [In, Optional, MarshalAs(UnmanagedType.Struct)] object DisplayFormat);
    }
}
