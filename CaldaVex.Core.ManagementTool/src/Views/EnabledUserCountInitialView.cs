namespace CaldaVex.Core.ManagementTool.Views {
    
    
    /// <summary>
    /// Interaction logic for EnabledUsersCountInitialView.xaml
    /// </summary>
    internal partial class EnabledUserCountInitialView {
        
        /// <summary>
        /// Builds the visual tree declared in the markup; there is no other logic.
        /// </summary>
        public EnabledUserCountInitialView() {
            this.InitializeComponent();
        }
    }
}
