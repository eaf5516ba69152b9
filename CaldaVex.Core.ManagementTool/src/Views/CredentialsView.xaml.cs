/*
 * Code-behind for a XAML view whose constructor only calls InitializeComponent.
 */
namespace CaldaVex.Core.ManagementTool.Views
{
    internal partial class CredentialsView
    {
        #region Construction
        public CredentialsView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
