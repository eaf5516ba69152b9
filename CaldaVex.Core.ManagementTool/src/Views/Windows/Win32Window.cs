/*
 * Wraps a native window handle in the Windows Forms IWin32Window interface, for APIs that take an
 * owner window.
 */
namespace CaldaVex.Core.ManagementTool.Views.Windows;

using System;

using System.Windows.Forms;
using System.Windows;
using System.Windows.Interop;

internal sealed class Win32Window : System.Windows.Forms.IWin32Window
{
    public Win32Window(IntPtr handle)
    {
        this.Handle = handle;
    }

    public IntPtr Handle { get; }
}
