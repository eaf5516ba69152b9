/*
 * Code-behind for the mobile chat settings view. Two drop-downs each trigger their own reload: the
 * token certificate list and the SSL certificate list are refreshed separately when their box
 * opens.
 */
using System.Windows;
using System.Windows.Controls;
using CaldaVex.Core.ManagementTool.ViewModels.Mobile;

namespace CaldaVex.Core.ManagementTool.Views {
    /// <summary>
    /// Interaction logic for MobileChatFeatureConfigurationView.xaml
    /// </summary>
    internal partial class MobileChatFeatureConfigurationView {

        public MobileChatFeatureConfigurationView() {
            this.InitializeComponent();
        }

        private void OnTokenCertificatesDropDownOpened(object sender, System.EventArgs eventArgs) {
            // Both handlers cast the data context to this view model, so a data context of another
            // type throws.
            var viewModel = (MobileChatFeatureConfigurationViewModel)this.DataContext;
            viewModel.ReloadTokenCertificates();
        }

        private void OnSslCertificatesDropDownOpened(object sender, System.EventArgs eventArgs) {
            var viewModel = (MobileChatFeatureConfigurationViewModel)this.DataContext;
            viewModel.ReloadSslCertificates();
        }
    }
}
