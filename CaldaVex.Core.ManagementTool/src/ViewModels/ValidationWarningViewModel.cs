using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CaldaVex.Core.ManagementTool.ViewModels
{
    /// <summary>
    /// View model responsible for showing validation warnings to the user.
    /// </summary>
    internal sealed class ValidationWarningViewModel : ViewModelBase
    {
        #region Public Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="ValidationWarningViewModel"/> class.
        /// </summary>
        public ValidationWarningViewModel()
        {
            // Setup action list
            ValidationWarningList = new ObservableCollection<string>();
            
            // Setup commands
            ContinueSaveWithWarningsCommand = new ViewModelRelayCommand(ContinueSaveWithWarnings);
            CancelSaveWithWarningsCommand = new ViewModelRelayCommand(CancelSaveWithWarnings);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Callback to provide result to the window so that it can be dialoged.
        /// </summary>
        public Action<bool> ResultCallback { get; set; }

        /// <summary>
        /// List of validation warnings shown to the user.
        /// </summary>
        public ObservableCollection<string> ValidationWarningList { get; private set; }

        /// <summary>
        /// Command to continue the save with warnings.
        /// </summary>
        public ICommand ContinueSaveWithWarningsCommand { get; private set; }

        /// <summary>
        /// Command to cancel the save with warnings.
        /// </summary>
        public ICommand CancelSaveWithWarningsCommand { get; private set; }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// True tells the window the user accepts the warnings and the save should go ahead.
        /// Without a callback the command does nothing.
        /// </summary>
        private void ContinueSaveWithWarnings()
        {
            if (ResultCallback != null)
            {
                ResultCallback(true);
            }
        }

        /// <summary>
        /// False cancels the save. Both commands share one callback, so the window gets a single
        /// boolean answer per click.
        /// </summary>
        private void CancelSaveWithWarnings()
        {
            if (ResultCallback != null)
            {
                ResultCallback(false);
            }
        }

        #endregion
    }
}
