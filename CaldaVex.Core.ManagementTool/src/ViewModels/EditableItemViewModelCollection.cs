namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System;
	using System.Collections.ObjectModel;

	using CaldaVex.Core.Common.Utilities;

	/// <summary>
	///		Represents a collection of editable items.
	/// </summary>
	/// <typeparam name="TItem">The type of an item in the list.</typeparam>
	internal sealed class EditableItemViewModelCollection<TItem>
		: ObservableCollection<TItem>
		where TItem : AbstractEditableItemViewModel
	{
		#region Events

		/// <summary>
		///		An item in the collection has been edited.
		/// </summary>
		public event EventHandler<ItemEditedEventArgs<TItem>> ItemEdited;

		#endregion

		#region Protected Methods

		/// <summary>
		///		Inserts an item into the collection.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		protected override void InsertItem(int index, TItem item)
		{
			base.InsertItem(index, item);
			// Subscribe only after the base insert, so an edit event never arrives for an item
			// that is not yet in the collection.
			item.ItemEdited += OnItemEdited;
		}

		/// <summary>
		///     Removes an item from the collection at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		protected override void RemoveItem(int index)
		{
			TItem item = this[index];
			if (item != null)
			{
				// Unsubscribing before removal stops a removed item from raising edits through
				// this collection and keeps the collection from holding a reference back into the
				// item.
				item.ItemEdited -= OnItemEdited;
			}

			base.RemoveItem(index);
		}

		#endregion

		#region Event Handling

		/// <summary>
		///		Handles notification that an item in the collection has been edited.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="eventArgs">The event arguments.</param>
		private void OnItemEdited(
			object sender,
			EventArgs eventArgs)
		{
			// Only items added through InsertItem are subscribed, so the sender is always a TItem
			// and the cast holds.
			EventUtilities.SafeRaise(this, ref ItemEdited, new ItemEditedEventArgs<TItem>((TItem)sender));
		}

		#endregion
	}
}
