/*
 * Copies the given text to the clipboard, behind an interface.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels
{
    internal interface IClipboardService
    {
        void CopyToClipboard(string text);
    }
}
