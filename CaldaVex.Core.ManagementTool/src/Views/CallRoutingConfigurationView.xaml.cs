/*
 * Code-behind for a XAML view that only builds its markup in InitializeComponent.
 */
namespace CaldaVex.Core.ManagementTool.Views
{
    internal partial class CallRoutingConfigurationView
    {
        #region Construction
        public CallRoutingConfigurationView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
