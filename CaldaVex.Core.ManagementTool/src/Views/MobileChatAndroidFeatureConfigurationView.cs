/*
 * Code-behind for the Android mobile chat settings view. It only loads its XAML-defined layout
 * when constructed.
 */
using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views {

    /// <summary>
    /// Interaction logic for MobileChatAndroidFeatureConfigurationView.xaml
    /// </summary>
    internal partial class MobileChatAndroidFeatureConfigurationView {

        public MobileChatAndroidFeatureConfigurationView() {
            this.InitializeComponent();
        }
    }
}
