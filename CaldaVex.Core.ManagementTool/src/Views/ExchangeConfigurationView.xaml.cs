/*
 * Code-behind for a XAML view that only loads its markup through InitializeComponent.
 */
namespace CaldaVex.Core.ManagementTool.Views
{
    internal partial class ExchangeConfigurationView
    {
        #region Construction
        public ExchangeConfigurationView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
