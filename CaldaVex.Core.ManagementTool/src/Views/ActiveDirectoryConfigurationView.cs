/*
 * Code-behind for the Active Directory settings view. It fills the group-name auto-complete box
 * from the view model instead of letting the box populate itself.
 */
using System.Windows.Controls;
using CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory;

namespace CaldaVex.Core.ManagementTool.Views {

    /// <summary>
    /// Interaction logic for ActiveDirectoryConfigurationView.xaml
    /// </summary>
    internal partial class ActiveDirectoryConfigurationView {

        public ActiveDirectoryConfigurationView() {
            this.InitializeComponent();
        }

        private async void OnGroupNameBoxPopulating(object sender, PopulatingEventArgs populatingEventArgs) {
            populatingEventArgs.Cancel = true; // We populate asynchronously and then call PopulateComplete.
            var viewModel = this.DataContext as ActiveDirectoryConfigurationViewModel;
            if (viewModel != null) await viewModel.SafeUpdateGroupAutoCompleteResultsAsync();
            // This runs whether or not the data context is the expected view model, so the box is
            // not left waiting after its populate was cancelled.
            this.GroupNameBox.PopulateComplete();
        }
    }
}
