using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents a step that installs the <i>CaldaVex</i> database.
    /// </summary>
    internal partial class DatabaseInstallationProcessingView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="DatabaseInstallationProcessingView"/> instance.
        /// </summary>
        public DatabaseInstallationProcessingView()
        {
            // Only loads the XAML markup; the installation progress has no code-behind and no
            // handlers are wired here.
            InitializeComponent();
        }
        #endregion
    }
}
