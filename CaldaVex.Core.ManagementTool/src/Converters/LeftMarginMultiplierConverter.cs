/*
 * Turns a TreeViewItem into a left margin proportional to its nesting depth, so each level of the
 * tree is indented by Length more than its parent.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CaldaVex.Core.ManagementTool.Assets.Styles;

namespace CaldaVex.Core.ManagementTool.Converters
{
	internal sealed class LeftMarginMultiplierConverter : IValueConverter
	{
		public double Length { get; set; }

		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			var item = value as TreeViewItem;

			// Any other value, including null, gets a zero margin rather than an error.
			if ( item == null )
			{
				return new Thickness( 0 );
			}

			// Example: with Length 19 and an item two levels below the top, GetDepth returns 2 and
			// the margin is Thickness(38, 0, 0, 0).
			return new Thickness( Length * item.GetDepth(), 0, 0, 0 );
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			throw new NotSupportedException( "Backwards conversion of margin multiplier is not supported." );
		}
	}
}
