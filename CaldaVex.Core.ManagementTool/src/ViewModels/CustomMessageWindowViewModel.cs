namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System;
	using System.Windows.Input;

	using CaldaVex.Core.Common.Logging;
	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// Encapsulates the view and model for a custom MessageWindow.
	/// </summary>
	internal sealed class CustomMessageWindowViewModel
	{
		#region Fields

		/// <summary>
		/// The service component used to copy text to clipboard.
		/// </summary>
		private readonly IClipboardService clipboardService;

		/// <summary>
		/// The message text that is displayed on the button.
		/// </summary>
		private const string Ok = "OK";

		/// <summary>
		/// The message text that is displayed on the button.
		/// </summary>
		private const string Copy = "Copy";

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomMessageWindowViewModel"/> class and sets its title and message body.
		/// </summary>
		/// <param name="title">The title for the alert.</param>
		/// <param name="message">The message body that describes the warning.</param>
		/// <param name="windowType">The type of Window.</param>
		/// <param name="clipboardService">The service component used to copy text to clipboard.</param>
		public CustomMessageWindowViewModel(string title, string message, CustomMessageWindowType windowType, IClipboardService clipboardService)
		{
			// Title and message are required because the dialog binds them directly and the copy
			// command reads the message length.
			AssertionHelper.NotNull(title, "title");
			AssertionHelper.NotNull(message, "message");
			AssertionHelper.NotNull(clipboardService, "clipboardService");

			Title = title;
			Message = message;
			WindowType = windowType;
			this.clipboardService = clipboardService;

			// Button setup depends only on the window type, so it is fixed for the dialog's
			// lifetime.
			InitializeMembers(windowType);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the result callback.
		/// </summary>
		public Action<bool> ResultCallback { get; set; }

		/// <summary>
		/// Gets the title of the alert.
		/// </summary>
		public string Title { get; }

		/// <summary>
		/// Gets or sets the message body that describes the warning.
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Gets the icon visibility state.
		/// </summary>
		public bool IsIconVisible { get; private set; }

		/// <summary>
		/// Gets the window type.
		/// </summary>
		public CustomMessageWindowType WindowType { get; }

		/// <summary>
		/// Gets the right button text.
		/// </summary>
		public string BtnRightText { get; private set; }

		/// <summary>
		/// Gets the right button command.
		/// </summary>
		public ICommand BtnRightCommand { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the left button is visible.
		/// </summary>
		public bool IsBtnLeftActive { get; private set; }

		/// <summary>
		/// Gets the left button text.
		/// </summary>
		public string BtnLeftText { get; private set; }

		/// <summary>
		/// Gets the left button command.
		/// </summary>
		public ICommand BtnLeftCommand { get; private set; }

		#endregion

		#region Private Methods

		/// <summary>
		/// Initializes the Window parameters (IsIconVisible, ButtonTitle, ButtonCommand,...) based on input window type (WindowType)
		/// </summary>
		/// <param name="type">The window type.</param>
		private void InitializeMembers(CustomMessageWindowType type)
		{
			switch (type)
			{
				case CustomMessageWindowType.YesNoQuery:
					IsIconVisible = true;
					BtnRightText = "No";
					// On a yes/no query the right button answers false and the left button answers
					// true.
					BtnRightCommand = new ViewModelRelayCommand(HandleCloseWithoutAction);
					IsBtnLeftActive = true;
					BtnLeftText = "Yes";
					BtnLeftCommand = new ViewModelRelayCommand(HandleCloseWithAction);
					break;
				case CustomMessageWindowType.Simple:
				case CustomMessageWindowType.Warning:
					// Simple and Warning share one button layout and differ only in whether the
					// icon shows.
					SetIconVisible(type);
					BtnRightText = Ok;
					BtnRightCommand = new ViewModelRelayCommand(HandleCloseWithoutAction);
					// The left button is hidden, so its text and command are set only to keep them
					// non-null.
					IsBtnLeftActive = false;
					BtnLeftText = Ok;
					BtnLeftCommand = new ViewModelRelayCommand(HandleCloseWithoutAction);
					break;
				case CustomMessageWindowType.Info:
				case CustomMessageWindowType.Error:
					IsIconVisible = true;
					BtnRightText = Ok;
					BtnRightCommand = new ViewModelRelayCommand(HandleCloseWithoutAction);
					// Info and Error dialogs swap the left button for copying the message; that
					// button does not close the window.
					IsBtnLeftActive = true;
					BtnLeftText = Copy;
					BtnLeftCommand = new ViewModelRelayCommand(CopyMessage);
					break;
			}
		}

		/// <summary>
		/// Sets the icon visibilty according to the window type.
		/// </summary>
		/// <param name="type">The window type.</param>
		private void SetIconVisible(CustomMessageWindowType type)
		{
			// Types other than Simple and Warning leave the icon state unchanged.
			switch (type)
			{
				case CustomMessageWindowType.Simple:
					IsIconVisible = false;
					break;
				case CustomMessageWindowType.Warning:
					IsIconVisible = true;
					break;
			}
		}

		/// <summary>
		/// Handles the delegate to close the Window
		/// </summary>
		private void HandleCloseWithoutAction()
		{
			// Without a callback the result is dropped; closing the window is left to whoever sets
			// the callback.
			ResultCallback?.Invoke(false);
		}

		/// <summary>
		/// Handles the delegate to close the Window given an action
		/// </summary>
		private void HandleCloseWithAction()
		{
			ResultCallback?.Invoke(true);
		}

		/// <summary>
		/// Writes the Message attribute to the clipboard
		/// </summary>
		private void CopyMessage()
		{
			// We are logging at verbose level here to protect against the possibility of massive messages.
			Logger.Verbose("Handling invocation of copy button by copying message of length '{0}' to clipboard.", Message.Length);
			// The message is read when the button is pressed, so a later change to Message is what
			// gets copied.
			this.clipboardService.CopyToClipboard(Message);
		}

		#endregion
	}
}
