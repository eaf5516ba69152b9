/*
 * Code-behind for the Foundation API settings view. Opening the certificate drop-down makes the
 * view model reload its certificate list, so the choices are refreshed each time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CaldaVex.Core.ManagementTool.ViewModels.FoundationApi;

namespace CaldaVex.Core.ManagementTool.Views {

    /// <summary>
    /// Interaction logic for FoundationApiConfigurationView.xaml
    /// </summary>
    internal partial class FoundationApiConfigurationView {

        public FoundationApiConfigurationView() {
            this.InitializeComponent();
        }

        private void OnCertificatesDropDownOpened(object sender, System.EventArgs eventArgs) {
            // This is a hard cast. A data context of another type throws here, and a null one
            // throws on the next line.
            var viewModel = (FoundationApiFeatureConfigurationViewModel)this.DataContext;
            viewModel.ReloadCertificates();
        }
    }
}
