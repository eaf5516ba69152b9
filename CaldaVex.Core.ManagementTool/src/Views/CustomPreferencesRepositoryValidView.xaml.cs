using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents a user interface giving feedback that the database is valid.
    /// </summary>
    public partial class CustomPreferencesRepositoryValidView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="CustomPreferencesRepositoryValidView"/> instance.
        /// </summary>
        public CustomPreferencesRepositoryValidView()
        {
            // Only loads the XAML markup; the feedback has no code-behind and no handlers are
            // wired here.
            InitializeComponent();
        }
        #endregion
    }
}
