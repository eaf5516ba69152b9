using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents a user interface giving feedback that the enabled user count calculation is complete.
    /// </summary>
    internal partial class EnabledUserCountCompleteView : UserControl
    {
        #region Construction
        /// <summary>
        /// Initializes a new <see cref="EnabledUserCountCompleteView"/> instance.
        /// </summary>
        public EnabledUserCountCompleteView()
        {
            // Only loads the XAML markup; the completion feedback has no code-behind and no
            // handlers are wired here.
            InitializeComponent();
        }
        #endregion
    }

}
