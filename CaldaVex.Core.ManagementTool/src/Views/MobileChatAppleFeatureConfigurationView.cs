/*
 * Code-behind for the Apple mobile chat settings view. Opening the Apns certificate drop-down asks
 * the view model to reload its certificate list, so the choices are refreshed each time the list
 * opens.
 */
using System.Windows;
using System.Windows.Controls;
using CaldaVex.Core.ManagementTool.ViewModels.Mobile;

namespace CaldaVex.Core.ManagementTool.Views {

    /// <summary>
    /// Interaction logic for MobileChatAppleFeatureConfigurationView.xaml
    /// </summary>
    internal partial class MobileChatAppleFeatureConfigurationView {

        public MobileChatAppleFeatureConfigurationView() {
            this.InitializeComponent();
        }

        private void OnApnsCertificatesDropDownOpened(object sender, System.EventArgs eventArgs) {
            var viewModel = (MobileChatAppleFeatureConfigurationViewModel) this.DataContext;
            viewModel.ReloadCertificates();
        }
    }
}
