/*
 * One-way converter that formats a DateTimeOffset as a short date string for display.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Data;

namespace CaldaVex.Core.ManagementTool.Converters
{
	internal sealed class LocalRegionDateConverter : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			DateTimeOffset timestamp;
			try
			{
				// Unboxing another type raises InvalidCastException, rethrown as
				// ArgumentException; a null value raises NullReferenceException instead and is not
				// caught.
				timestamp = (DateTimeOffset)value;
			}
			catch ( InvalidCastException )
			{
				throw new ArgumentException( "Cannot convert a value that is not a DateTimeOffset." );
			}

			// Uses the current thread's culture with the standard "d" short-date pattern, not the
			// culture argument supplied by the binding.
			var localRegionDate = timestamp.ToString( "d", Thread.CurrentThread.CurrentCulture );
			return localRegionDate;
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			throw new NotSupportedException( "Cannot convert back from a localized date." );
		}
	}
}
