namespace CaldaVex.Core.ManagementTool.ViewModels
{
    /// <summary>
    /// View model responsible for controlling the state of the select folder view.
    /// </summary>
    internal sealed class SelectFolderViewModel : ViewModelBase
    {
        #region Private Fields
        private string folder;
        private string title;
        #endregion

        #region Public Properties

        /// <summary>
        /// The selected folder returned by the browser to the underlying view model.
        /// </summary>
        public string Folder
        {
            get { return folder; }
            set
            {
                // Set by the folder browser. Notification is raised on every assignment, so the
                // owning view model sees the result even when the same folder is chosen again.
                folder = value;
                RaisePropertyChanged("Folder");
            }
        }

        /// <summary>
        /// The title of this folder browser dialog.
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
