namespace CaldaVex.Core.ManagementTool.Views {
    
    
    /// <summary>
    /// Interaction logic for LicenseConfigurationView.xaml
    /// </summary>
    internal partial class LicenseConfigurationView {
        
        /// <summary>
        /// Builds the visual tree declared in the markup; there is no other logic.
        /// </summary>
        public LicenseConfigurationView() {
            this.InitializeComponent();
        }
    }
}
