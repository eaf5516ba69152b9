using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents the user interface for the configuration of a customisable data store.
    /// </summary>
    public partial class CustomPreferencesRepositoryConfigurationView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="CustomPreferencesRepositoryConfigurationView"/> instance.
        /// </summary>
        public CustomPreferencesRepositoryConfigurationView()
        {
            // Only loads the XAML markup; no handlers or data context are set in code.
            InitializeComponent();
        }
        #endregion
    }
}
