/*
 * Code-behind for the mobile chat server pooling settings view. It has no handlers and only loads
 * the XAML-defined layout when constructed.
 */
using CaldaVex.Core.ManagementTool.ViewModels.Mobile;
using System.Windows;
using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views {
    /// <summary>
    /// Interaction logic for MobileChatServerPoolingConfigurationView.xaml
    /// </summary>
    internal partial class MobileChatServerPoolingConfigurationView {

        public MobileChatServerPoolingConfigurationView() {
            this.InitializeComponent();
        }
    }
}
