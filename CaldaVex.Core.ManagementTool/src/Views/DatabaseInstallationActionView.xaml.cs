using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents a user interface allowing the user to select whether to proceed
    /// with the installation or revert back to a previously known good configuration.
    /// </summary>
    internal partial class DatabaseInstallationActionView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="DatabaseInstallationActionView"/> instance.
        /// </summary>
        public DatabaseInstallationActionView()
        {
            // Only loads the XAML markup; no event handlers are wired in code, so the proceed or
            // revert choice is handled there.
            InitializeComponent();
        }
        #endregion
    }
}
