namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System;
	using System.ComponentModel;

	using CaldaVex.Core.Common.Utilities;

	/// <summary>
	/// Base class for view models that implements editing behaviour.
	/// </summary>
	/// <remarks>
	/// This class provides notification for edits and will ignore
	/// 'erroneous EndEdit calls', for instance from the WPF framework
	/// where EndEdit will be invoked after a cell is exited.
	/// </remarks>
	internal abstract class AbstractEditableItemViewModel : ViewModelBase, IEditableObject
	{
		#region Fields

		/// <summary>
		///		Whether an 'EndEdit' call is not the first one and is therefore erroneous.
		/// </summary>
		private bool isErroneousEndEditCall;

		#endregion

		#region Events

		/// <summary>
		/// An item was edited.
		/// </summary>
		public event EventHandler<EventArgs> ItemEdited;

		#endregion

		#region Public Methods

		/// <summary>
		///		Begins an edit operation. A new edit starts a new pair of EndEdit calls.
		/// </summary>
		public virtual void BeginEdit()
		{
			isErroneousEndEditCall = false;
		}

		/// <summary>
		///		Cancels an edit operation.
		/// </summary>
		public abstract void CancelEdit();

		/// <summary>
		///		Handles completion of an edit operation.
		/// </summary>
		public void EndEdit()
		{
			// A known WPF bug causes EndEdit to be called on success of an edit but then
			// cancel is called automatically after (e.g. when exiting cells).
			if (!isErroneousEndEditCall)
			{
				// The item commits its own state before listeners hear of the edit, so handlers
				// see the finished values.
				DoCompleteEdit();
				EventUtilities.SafeRaise(this, ref ItemEdited, EventArgs.Empty);
			}

			// The flag alternates, so only the first, third, fifth call and so on after BeginEdit
			// take effect; a pair such as commit then cell exit yields one notification.
			isErroneousEndEditCall = !isErroneousEndEditCall;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		///		Handles completion of an edit.
		/// </summary>
		protected abstract void DoCompleteEdit();

		#endregion
	}
}
