namespace CaldaVex.Core.ManagementTool.Views.Windows {

    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    internal partial class AboutWindow {

        /// <summary>
        /// Builds the visual tree declared in the markup; there is no other logic.
        /// </summary>
        public AboutWindow() {
            this.InitializeComponent();
        }
    }
}
