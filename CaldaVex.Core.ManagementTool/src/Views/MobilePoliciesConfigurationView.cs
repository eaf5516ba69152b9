/*
 * Code-behind for the mobile policies settings view. It only loads its XAML-defined layout.
 */
namespace CaldaVex.Core.ManagementTool.Views {
    
    
    /// <summary>
    /// Interaction logic for MobilePoliciesConfigurationView.xaml
    /// </summary>
    internal partial class MobilePoliciesConfigurationView {
        
        public MobilePoliciesConfigurationView() {
            this.InitializeComponent();
        }
    }
}
