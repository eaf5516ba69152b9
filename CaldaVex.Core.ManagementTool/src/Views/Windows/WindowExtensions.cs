/*
 * Turns a WPF Window into a Windows Forms IWin32Window by taking the native handle of the window's
 * HwndSource. Windows Forms dialogs and APIs can then use the WPF window as their owner.
 */
namespace CaldaVex.Core.ManagementTool.Views.Windows;

using System;

using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;

using CaldaVex.Core.Common.Utilities;

internal static class WindowExtensions
{
    public static System.Windows.Forms.IWin32Window ToLegacyHandle(this Window window)
    {
        // FromVisual returns null when the window is not connected to a presentation source, for
        // example before it is first shown. In that case this method throws instead of returning a
        // wrapper.
        var source = PresentationSource.FromVisual(window) as HwndSource;
        
        if (source is null)
        {
            throw new System.InvalidOperationException("Cannot get a legacy handle for a window that has no visual.");
        }

        return new Win32Window(source.Handle);
    }
}
