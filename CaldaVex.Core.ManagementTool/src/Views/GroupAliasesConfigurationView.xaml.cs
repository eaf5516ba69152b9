/*
 * Code-behind for a XAML view whose constructor only calls InitializeComponent.
 */
namespace CaldaVex.Core.ManagementTool.Views
{
    internal partial class GroupAliasesConfigurationView
    {
        #region Construction
        public GroupAliasesConfigurationView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
