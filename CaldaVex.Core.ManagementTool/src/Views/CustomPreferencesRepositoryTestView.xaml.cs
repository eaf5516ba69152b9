using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents a step to test the connection to the <i>CaldaVex</i> database.
    /// </summary>
    public partial class CustomPreferencesRepositoryTestView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="CustomPreferencesRepositoryTestView"/> instance.
        /// </summary>
        public CustomPreferencesRepositoryTestView()
        {
            // Only loads the XAML markup; the connection test has no code-behind and no handlers
            // are wired here.
            InitializeComponent();
        }
        #endregion
    }
}
