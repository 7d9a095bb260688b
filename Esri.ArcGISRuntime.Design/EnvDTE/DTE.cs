/*
 * Declares a minimal set of Visual Studio automation COM interfaces, used with DTE2 for reaching
 * the Output window. Each interface pairs ComImport and a Guid with TypeIdentifier, so the runtime
 * treats it as the same type as the interface with that GUID in other assemblies. Each DispId
 * names the member on the dispatch interface. Only the members listed here can be called. From
 * ToolWindows.OutputWindow, code reaches OutputWindowPanes, adds or looks up a pane, and writes
 * text to it with OutputString.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// Gives access to the window that hosts the Output window and to its collection of panes.
    /// </summary>
    [ComImport, Guid("EAB0A63D-C3A8-496E-9ACF-A82CEF6A43B3")]
    [TypeIdentifier]
    public interface OutputWindow
    {
        [DispId(3)]
        Window Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(4)]
        OutputWindowPanes OutputWindowPanes { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// Name has DispId 0 and is the default member. OutputString passes its text to COM as a BSTR.
    /// </summary>
    [ComImport, Guid("FFC9DFC4-61CA-4B0C-83C2-0703A24F5C16"), TypeIdentifier]
    [DefaultMember("Name")]
    public interface OutputWindowPane
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void OutputString([In, MarshalAs(UnmanagedType.BStr)] string Text);

        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void Activate();
    }

    /// <summary>
    /// Can be enumerated with foreach through IEnumerable. Add creates a pane with the given name
    /// and returns it.
    /// </summary>
    [ComImport, Guid("B02CF62A-9470-4308-A521-9675FBA395AB"), TypeIdentifier]
    [DefaultMember("Item")]
    public interface OutputWindowPanes : IEnumerable
    {
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        OutputWindowPane Add([In, MarshalAs(UnmanagedType.BStr)] string Name);

        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        OutputWindowPane Item([MarshalAs(UnmanagedType.Struct)] object index);
    }


    /// <summary>
    /// Caption can be read and set. AutoHides is a read/write flag, and Activate brings the window
    /// forward.
    /// </summary>
    [ComImport, Guid("0BEAB46B-4C07-4F94-A8D7-1626020E4E53")]
    [DefaultMember("Caption"), TypeIdentifier]
    public interface Window
    {

        [DispId(0)]
        string Caption { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get;[MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(136)]
        bool AutoHides
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(136)]
            get;[MethodImpl(MethodImplOptions.InternalCall), DispId(136)] [param: In]
            set;
        }

        [DispId(131), MethodImpl(MethodImplOptions.InternalCall)]
        void Activate();
    }


    /// <summary>
    /// Base automation interface, limited here to its Name property. DTE2 extends it.
    /// </summary>
    [ComImport, TypeIdentifier, DefaultMember("Name"), Guid("04A72314-32E9-48E2-9B87-A63603454F3E")]
    public interface _DTE
    {
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
