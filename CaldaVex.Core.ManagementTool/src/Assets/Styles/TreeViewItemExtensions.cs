/*
 * Computes how deeply a TreeViewItem is nested by walking the WPF visual tree upward and adding
 * one for each TreeViewItem ancestor found before the owning TreeView.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CaldaVex.Core.ManagementTool.Assets.Styles
{
  internal static class TreeViewItemExtensions
  {
    public static int GetDepth( this TreeViewItem item )
    {
      TreeViewItem parent;
      while ( ( parent = GetParent( item ) ) != null )
      {
        return GetDepth( parent ) + 1;
      }

      return 0;
    }

    private static TreeViewItem GetParent( TreeViewItem item )
    {
      var parent = VisualTreeHelper.GetParent( item );

      // Stops at the owning TreeView as well as at a TreeViewItem, so the cast below gives null
      // there and a top-level item gets depth 0 while its child gets 1.
      while ( parent != null && !( parent is TreeViewItem || parent is TreeView ) )
      {
        parent = VisualTreeHelper.GetParent( parent );
      }

      return parent as TreeViewItem;
    }
  }
}
