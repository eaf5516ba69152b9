namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System;

	/// <summary>
	///		Contains information about an item in a collection that has been edited.
	/// </summary>
	/// <typeparam name="T">The type of item.</typeparam>
	internal sealed class ItemEditedEventArgs<T> : EventArgs
	{
		#region Constructors

		/// <summary>
		///		Initializes a new instance of the <see cref="ItemEditedEventArgs{T}"/> class.
		/// </summary>
		/// <param name="edited">The edited item.</param>
		public ItemEditedEventArgs(T edited)
		{
			// The item is stored as given, and null is not rejected.
			EditedItem = edited;
		}

		#endregion

		#region Properties

		/// <summary>
		///		Gets the edited item.
		/// </summary>
		public T EditedItem { get; }

		#endregion
	}
}
