using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents a step that calculates the enabled user count.
    /// </summary>
    internal partial class EnabledUserCountProcessingView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="EnabledUserCountProcessingView"/> instance.
        /// </summary>
        public EnabledUserCountProcessingView()
        {
            // Only loads the XAML markup; the count progress has no code-behind or handlers here.
            InitializeComponent();
        }
        #endregion
    }
}
