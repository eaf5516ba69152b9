/*
 * Code-behind that only loads the window's XAML. Its content and bindings come from the markup.
 */
namespace CaldaVex.Core.ManagementTool.Views.Windows;

using System.Windows;
using System.Windows.Controls;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.ManagementTool.ViewModels.Application;

internal partial class ValidationWarningWindow : Window
{
    public ValidationWarningWindow() => this.InitializeComponent();
}
