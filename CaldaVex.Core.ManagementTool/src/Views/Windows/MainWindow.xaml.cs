/*
 * Code-behind that passes tree selection changes, window closing and command execution to the
 * ApplicationViewModel in DataContext. Each handler does nothing when DataContext is not that
 * type.
 */
namespace CaldaVex.Core.ManagementTool.Views.Windows;

using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using CaldaVex.Core.ManagementTool.ViewModels.Application;

internal partial class MainWindow : Window
{
    public MainWindow() => this.InitializeComponent();

    private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> routedPropertyChangedEventArgs)
    {
        var viewModel = this.DataContext as ApplicationViewModel;

        if (viewModel is not null)
        {
            // A selected item that is not a ConfigurationTreeItem sets Selected to null.
            viewModel.Selected = routedPropertyChangedEventArgs.NewValue as ConfigurationTreeItem;
        }
    }

    private void OnWindowClosing(object sender, CancelEventArgs cancelEventArgs)
    {
        var viewModel = this.DataContext as ApplicationViewModel;
        // The view model receives the CancelEventArgs, so it can keep the window open by
        // cancelling the close.
        viewModel?.HandleClose(cancelEventArgs);
    }

    private void OnCommandBindingExecuted(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
    {
        var viewModel = this.DataContext as ApplicationViewModel;
        // Every command bound to this handler runs SaveCommand, whichever command raised it.
        viewModel?.SaveCommand.Execute(null);
    }
}
