namespace CaldaVex.Core.ManagementTool.ViewModels
{
    /// <summary>
    /// View model responsible for wrapping a string value in a selectable control.
    /// </summary>
    internal sealed class SelectableStringViewModel : ViewModelBase
    {
        #region Private Fields

        private bool isSelected;
        
        #endregion
        
        #region Public Constructors
        
        /// <summary>
        /// Creates a new instance of the <see cref="SelectableStringViewModel"/> class.
        /// </summary>
        public SelectableStringViewModel(string item)
        {
            // Item is fixed at construction and never raises change notification.
            Item = item;
        }
        
        #endregion

        #region Public Properties

        /// <summary>
        /// The string representation of this item.
        /// </summary>
        public string Item { get; private set; }

        /// <summary>
        /// Whether this item is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Notification is raised on every set, including when the value is unchanged.
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        #endregion
    }
}
