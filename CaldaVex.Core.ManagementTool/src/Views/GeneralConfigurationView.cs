namespace CaldaVex.Core.ManagementTool.Views {
    
    
    /// <summary>
    /// Interaction logic for GeneralConfigurationView.xaml
    /// </summary>
    internal partial class GeneralConfigurationView {
        
        /// <summary>
        /// Builds the visual tree declared in the markup; there is no other logic.
        /// </summary>
        public GeneralConfigurationView() {
            this.InitializeComponent();
        }
    }
}
