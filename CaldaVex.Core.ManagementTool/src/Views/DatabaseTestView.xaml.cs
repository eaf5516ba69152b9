using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents a step to test the connection to the <i>CaldaVex</i> database.
    /// </summary>
    internal partial class DatabaseTestView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="DatabaseTestView"/> instance.
        /// </summary>
        public DatabaseTestView()
        {
            // Only loads the XAML markup; the connection test has no code-behind or handlers here.
            InitializeComponent();
        }
        #endregion
    }
}
