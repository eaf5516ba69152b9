/*
 * Code-behind for the Ucma adaptor settings view. Opening the certificate drop-down makes the view
 * model reload its certificates, so the list is current whenever the user opens it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CaldaVex.Core.ManagementTool.ViewModels.Ucma;

namespace CaldaVex.Core.ManagementTool.Views {

    /// <summary>
    /// Interaction logic for UcmaAdaptorConfigurationView.xaml
    /// </summary>
    internal partial class UcmaAdaptorConfigurationView {

        public UcmaAdaptorConfigurationView() {
            this.InitializeComponent();
        }

        private void OnCertificatesDropDownOpened(object sender, System.EventArgs eventArgs) {
            var viewModel = (UcmaAdaptorConfigurationViewModel) this.DataContext;
            viewModel.ReloadCertificates();
        }
    }
}
