/*
 * Lets callers show message boxes and dialogs, each dialog described by its view model, without
 * referring to window types.
 */
using CaldaVex.Core.ManagementTool.ViewModels;
using CaldaVex.Core.ManagementTool.ViewModels.Application;

namespace CaldaVex.Core.ManagementTool
{
	internal interface IMessageDisplayService
	{
		void Show( string title, string message );

		void Show( OpenFileViewModel openFileViewModel );

		void ShowInfo( string title, string message );

		void ShowError( string title, string message );

		void ShowWarning( string title, string message );

		/// <summary>
		/// The only query with an answer: returns the user's yes or no as a boolean.
		/// </summary>
		bool ShowYesNoQuery( string title, string message );

		void Show( SaveFileViewModel viewModel );

		void Show( SelectFolderViewModel viewModel );

		void Show( AboutViewModel viewModel );

		/// <summary>
		/// The port manager and validation warning dialogs have paired Hide calls, so the caller
		/// can close them itself.
		/// </summary>
		void Show( PortManagerViewModel viewModel );
		void Hide( PortManagerViewModel viewModel );

		void Show( ValidationWarningViewModel viewModel );
		void Hide( ValidationWarningViewModel viewModel );
	}
}
