/*
 * Code-behind for a XAML view that only builds its markup in InitializeComponent.
 */
namespace CaldaVex.Core.ManagementTool.Views
{
    internal partial class HttpProxyConfigurationView
    {
        #region Construction
        public HttpProxyConfigurationView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
