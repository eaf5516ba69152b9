/*
 * Code-behind that refreshes the certificate list each time its drop-down opens, by asking the
 * WebAuthenticationViewModel in the data context to reload.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using CaldaVex.Core.ManagementTool.ViewModels.Web;

namespace CaldaVex.Core.ManagementTool.Views
{
    internal partial class WebAuthenticationView
    {
        #region Construction
        public WebAuthenticationView()
        {
            InitializeComponent();
        }
        #endregion
        #region Private methods
        #region Event handling
        private void OnCertificatesDropDownOpened(object sender, EventArgs eventArgs)
        {
            // The DataContext must be a WebAuthenticationViewModel. Any other type makes this cast
            // throw.
            var viewModel = (WebAuthenticationViewModel)DataContext;
            viewModel.ReloadCertificates();
        }
        #endregion
        #endregion
    }
}
