/*
 * Extends the base automation interface with access to tool windows, including the Output window.
 * DTE2 inherits from EnvDTE._DTE and adds ToolWindows. ToolWindows in turn exposes OutputWindow
 * from the EnvDTE declarations.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EnvDTE80
{
    [ComImport, Guid("2EE1E9FA-0AFE-4348-A89F-ED9CB45C99CF"), DefaultMember("Name"), TypeIdentifier]
    public interface DTE2 : EnvDTE._DTE
    {
        [DispId(0)]
        new string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(300)]
        ToolWindows ToolWindows { [MethodImpl(MethodImplOptions.InternalCall), DispId(300)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, TypeIdentifier, Guid("19AC6F68-3019-4D65-8D98-404DFB96B8E2"), DefaultMember("GetToolWindow")]
    public interface ToolWindows
    {
        /// <summary>
        /// The result is marshaled as IDispatch and typed as object, so callers must cast it to the
        /// interface they expect.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetToolWindow([MarshalAs(UnmanagedType.BStr)] string Name);

        [DispId(7)]
        EnvDTE.OutputWindow OutputWindow { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
