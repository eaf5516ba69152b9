/*
 * WPF value converter that negates a boolean for one-way bindings and refuses conversion back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CaldaVex.Core.ManagementTool.Converters
{
	internal sealed class InverseBooleanConverter : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			// Only the target property type is checked, not the source; a source that is not a
			// boxed bool fails at the unboxing cast below.
			if ( targetType != typeof( bool ) )
			{
                throw new InvalidOperationException( "Cannot invert value that is not a boolean." );
			}

            return !(bool)value;
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
            throw new NotSupportedException( "Cannot convert back from an inverted boolean." );
		}
	}
}
