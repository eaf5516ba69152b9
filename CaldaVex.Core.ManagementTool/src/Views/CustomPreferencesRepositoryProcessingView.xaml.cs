using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents a step that checks for the presence of the <i>CaldaVex</i> database.
    /// </summary>
    public partial class CustomPreferencesRepositoryProcessingView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="CustomPreferencesRepositoryProcessingView"/> instance.
        /// </summary>
        public CustomPreferencesRepositoryProcessingView()
        {
            // Only loads the XAML markup; progress display has no code-behind and no handlers are
            // wired here.
            InitializeComponent();
        }
        #endregion
    }
}
