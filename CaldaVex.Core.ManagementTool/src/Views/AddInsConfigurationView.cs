namespace CaldaVex.Core.ManagementTool.Views {
    /// <summary>
    /// Interaction logic for AddInsConfigurationView.xaml
    /// </summary>
    internal partial class AddInsConfigurationView {

        /// <summary>
        /// Builds the visual tree declared in the markup; there is no other logic.
        /// </summary>
        public AddInsConfigurationView() {
            InitializeComponent();
        }
    }
}
