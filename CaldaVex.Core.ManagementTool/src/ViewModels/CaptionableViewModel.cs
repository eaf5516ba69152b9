namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System.Collections.Generic;

	/// <summary>
	///		Encapsulates a view model together with a caption.
	/// </summary>
	/// <typeparam name="TItem">The type of the item wrapped.</typeparam>
	internal sealed class CaptionableViewModel<TItem> : ViewModelBase
	{
		#region Fields

		/// <summary>
		///		The underlying item.
		/// </summary>
		private TItem item;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CaptionableViewModel{TItem}"/> class.
		/// </summary>
		/// <param name="item">The item to wrap.</param>
		/// <param name="caption">The caption to associate with the view model.</param>
		public CaptionableViewModel(TItem item, string caption)
		{
			Item = item;
			Caption = caption;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the item.
		/// </summary>
		public TItem Item
		{
			get
			{
				return this.item;
			}
			set
			{
				// The default comparer handles null, and setting an equal value raises no change
				// notification.
				if (EqualityComparer<TItem>.Default.Equals(value, this.item))
				{
					return;
				}

				this.item = value;
				RaisePropertyChanged("Item");
			}
		}

		/// <summary>
		/// Gets the caption.
		/// </summary>
		public string Caption { get; }

		#endregion
	}
}
