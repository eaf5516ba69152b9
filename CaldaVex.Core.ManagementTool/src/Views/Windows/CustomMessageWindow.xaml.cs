/*
 * WPF window whose constructor only loads the layout declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace CaldaVex.Core.ManagementTool.Views.Windows
{
    internal partial class CustomMessageWindow : Window
    {
        public CustomMessageWindow()
        {
            InitializeComponent();
        }
    }
}
