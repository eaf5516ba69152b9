using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CaldaVex.Core.ManagementTool.ViewModels
{
    /// <summary>
    /// View model responsible for re-configuring firewall or other port related
    /// changes if a port changes.
    /// </summary>
    internal sealed class PortManagerViewModel : ViewModelBase
    {
        #region Public Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="PortManagerViewModel"/> class.
        /// </summary>
        public PortManagerViewModel()
        {
            // Initialize action list
            ActionList = new ObservableCollection<string>();

            // Set up commands
            SaveAndUpdateBindingsCommand = new ViewModelRelayCommand(SaveAndUpdateBindings);
            SaveAndDontUpdateBindingsCommand = new ViewModelRelayCommand(SaveAndDontUpdateBindings);
            CancelCommand = new ViewModelRelayCommand(Cancel);
            
            // Set title
            Title = Properties.TextResources.PortManagerViewTitle;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Callback provided by the view to close dialog and pass back result of the operation.
        /// </summary>
        public Action<bool> ResultCallback { get; set; }

		/// <summary>
		/// Callback for when the current operation is cancelled.
		/// </summary>
		public Action<PortManagerViewModel> CancelCallback { get; set; }

        /// <summary>
        /// List of actions shown in this view.
        /// </summary>
        public ObservableCollection<string> ActionList { get; private set; }

        /// <summary>
        /// Title of this view.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Command to save and update bindings for the configuration.
        /// </summary>
        public ICommand SaveAndUpdateBindingsCommand { get; private set; }

        /// <summary>
        /// Command to save but to not update bindings for the configuration.
        /// </summary>
        public ICommand SaveAndDontUpdateBindingsCommand { get; private set; }

        /// <summary>
        /// Command to cancel out of warning screen.
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// True means save and update the port bindings. With no callback set, the command does
        /// nothing.
        /// </summary>
        private void SaveAndUpdateBindings()
        {
            if (ResultCallback != null)
            {
                ResultCallback(true);
            }
        }

        /// <summary>
        /// Reports false through the same callback. Declining to update bindings still counts as a
        /// save, unlike Cancel.
        /// </summary>
        private void SaveAndDontUpdateBindings()
        {
            if (ResultCallback != null)
            {
                ResultCallback(false);
            }
        }


		/// <summary>
		/// Cancel uses its own callback and passes this view model rather than going through
		/// ResultCallback. The view can then tell a cancel apart from either save choice.
		/// </summary>
		private void Cancel()
		{
			if (CancelCallback != null)
			{
				CancelCallback(this);
			}
		}
		#endregion
    }
}
