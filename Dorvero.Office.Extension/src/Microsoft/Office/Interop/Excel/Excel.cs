/*
 * Declares a minimal COM view of three Excel automation interfaces. The application object exposes
 * its Workbooks collection, DisplayAlerts and Quit; Workbooks can Add a workbook; and Range reads
 * and writes cell values and the number format. Members carry the DispId and GUID values Excel
 * registers for them.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declared dispatch-only, so NumberFormat and Value2 are invoked through IDispatch using the
    /// DispId on each accessor. Values travel as VARIANTs (UnmanagedType.Struct), so callers pass
    /// and receive plain objects.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), DefaultMember("_Default"), Guid("00020846-0000-0000-C000-000000000046")]
    public interface Range : IEnumerable
    {
        [DispId(0xc1)]
        object NumberFormat { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xc1)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xc1)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        [DispId(0x56c)]
        object Value2 { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x56c)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x56c)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
    }

    [ComImport, Guid("000208DB-0000-0000-C000-000000000046"), DefaultMember("_Default")]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// Template is optional. LCIDConversion(1) makes the runtime pass the locale id as the
        /// unmanaged argument that follows Template.
        /// </summary>
        [DispId(0xb5), MethodImpl(MethodImplOptions.InternalCall), LCIDConversion(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Add([In, Optional, MarshalAs(UnmanagedType.Struct)] object Template);
    }

    [ComImport, DefaultMember("_Default"), Guid("000208D5-0000-0000-C000-000000000046")]
    public interface _Application
    {
        [DispId(0x23c)]
        Workbooks Workbooks { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x23c)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0)]
        string _Default { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x157)]
        bool DisplayAlerts { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x157), LCIDConversion(0)] get; [MethodImpl(MethodImplOptions.InternalCall), LCIDConversion(0), DispId(0x157)] [param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12e)]
        void Quit();
    }
}
