namespace CaldaVex.Core.ManagementTool.ViewModels
{
    /// <summary>
    /// View model responsible for controlling the state of the save file dialog.
    /// </summary>
    internal sealed class SaveFileViewModel : ViewModelBase
    {
        #region Private Fields
        private string file;
        private string filter;
        private string title;
        #endregion

        #region Public Properties

        /// <summary>
        /// The selected save file from the dialog.
        /// </summary>
        public string File
        {
            get { return file; }
            set
            {
                // Every assignment raises change notification, even when the value is the same. No
                // selection event is raised here, unlike the open file view model.
                file = value;
                RaisePropertyChanged("File"); 
            }
        }

        /// <summary>
        /// The filter for this save file dialog.
        /// </summary>
        public string Filter
        {
            get { return filter; }
            set
            {
                filter = value;
                RaisePropertyChanged("Filter"); 
            }
        }
        
        /// <summary>
        /// The title of this save file dialog.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title"); 
            }
        }

        #endregion
    }
}
