using System;
using System.Windows;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.ManagementTool.ViewModels
{
    /// <summary>
    /// View model responsible for controlling the state of the open file view.
    /// </summary>
    internal sealed class OpenFileViewModel : ViewModelBase
    {
        #region Private Fields

        private string file;

        #endregion

        #region Public Events

        /// <summary>  
        /// Notifies listeners when a file is selected.
        /// </summary>
        public event EventHandler<EventArgs> FileSelected;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="OpenFileViewModel"/> class.
        /// </summary>
        /// <param name="title">Title of the open file dialog.</param>
        /// <param name="filter">Filter for the open file dialog.</param>
        public OpenFileViewModel(string title, string filter)
        {
            // Title and filter cannot be changed after construction, so they are checked once
            // here.
            AssertionHelper.NotNull(title, "title");
            AssertionHelper.NotNull(filter, "filter");

            Title = title;
            Filter = filter;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The selected file from the dialog.
        /// </summary>
        public string File
        {
            get { return file; }
            set
            {
                // Compare before assigning while the old value is still available. The comparison
                // is ordinal, so a path that differs only in letter case counts as a different
                // file.
                bool fileChanged = !String.Equals(file, value, StringComparison.Ordinal);
                file = value;

                // Notify listeners that a file has been selected
                EventUtilities.SafeRaise(this, ref FileSelected, EventArgs.Empty);

                // Raise property changed only if the file has changed
                if (fileChanged)
                {
                    // FileSelected fires on every assignment, even when the same path is chosen
                    // again, so listeners still see a repeated pick. Property change is raised
                    // only for a real change.
                    RaisePropertyChanged("File");
                }
            }
        }

        /// <summary>
        /// The filter for this open file dialog.
        /// </summary>
        public string Filter { get; private set; }

        /// <summary>
        /// The title of this open file dialog.
        /// </summary>
        public string Title { get; private set; }

        #endregion
    }
}
