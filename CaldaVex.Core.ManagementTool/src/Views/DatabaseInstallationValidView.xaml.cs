using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents a user interface giving feedback that the upgrade is complete.
    /// </summary>
    internal partial class DatabaseInstallationValidView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="DatabaseInstallationValidView"/> instance.
        /// </summary>
        public DatabaseInstallationValidView()
        {
            // Only loads the XAML markup; the completion feedback has no code-behind and no
            // handlers are wired here.
            InitializeComponent();
        }
        #endregion
    }
}
