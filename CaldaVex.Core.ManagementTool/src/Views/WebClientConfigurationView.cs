/*
 * Code-behind for the web client settings view. Each time its certificate drop-down opens, the
 * view model reloads the certificate list before the choices appear.
 */
using System.Windows;
using System.Windows.Controls;
using CaldaVex.Core.ManagementTool.ViewModels.Web;

namespace CaldaVex.Core.ManagementTool.Views {

    internal partial class WebClientConfigurationView {

        public WebClientConfigurationView() {
            this.InitializeComponent();
        }

        private void HandleCertificateDropDownOpened(object sender, System.EventArgs eventArgs) {
            var viewModel = (WebClientConfigurationViewModel)this.DataContext;
            viewModel.ReloadCertificates();
        }
    }
}
