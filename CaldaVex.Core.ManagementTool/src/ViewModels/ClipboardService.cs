namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System.Windows;

	/// <summary>
	/// Service component implementation used to copy to clipboard.
	/// </summary>
	internal sealed class ClipboardService : IClipboardService
	{
		#region Public Methods

		/// <summary>
		/// Copies the given text to the clipboard.
		/// </summary>
		/// <param name="text">The text.</param>
		public void CopyToClipboard(string text)
		{
			// Clipboard calls in WPF must run on an STA thread, normally the UI thread.
			Clipboard.SetData(DataFormats.Text, text);
		}

		#endregion
	}
}
