/*
 * Code-behind for the logging settings view. It only loads its XAML-defined layout when
 * constructed.
 */
using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views {

    /// <summary>
    /// Interaction logic for LoggingConfigurationView.xaml
    /// </summary>
    internal partial class LoggingConfigurationView {

        public LoggingConfigurationView() {
            this.InitializeComponent();
        }
    }
}
