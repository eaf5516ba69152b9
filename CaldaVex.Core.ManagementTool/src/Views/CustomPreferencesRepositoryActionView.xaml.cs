using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents the action allow the user to select if he or she wishes to continue with
    /// the configuration of the customisable data store or revert back to the previously known
    /// good configuration.
    /// </summary>
    public partial class CustomPreferencesRepositoryActionView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="CustomPreferencesRepositoryActionView"/> instance.
        /// </summary>
        public CustomPreferencesRepositoryActionView()
        {
            // Only loads the XAML markup; no event handlers are wired in code, so the continue or
            // revert choice is handled there.
            InitializeComponent();
        }
        #endregion
    }
}
