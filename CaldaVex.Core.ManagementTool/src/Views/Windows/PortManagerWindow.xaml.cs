/*
 * Code-behind for a window whose content comes entirely from its XAML.
 */
namespace CaldaVex.Core.ManagementTool.Views.Windows;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

internal partial class PortManagerWindow : Window
{
    public PortManagerWindow() => this.InitializeComponent();
}
