/*
 * Maps a CustomMessageWindowType to the icon shown in a message window, loading the image as a
 * BitmapImage from the application's resources through a pack URI.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using CaldaVex.Core.ManagementTool.ViewModels;

namespace CaldaVex.Core.ManagementTool.Converters
{
	internal sealed class WindowTypeToImageSourceConverter : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			CustomMessageWindowType windowType;
			try
			{
				// A value of another type fails the unboxing cast and is reported as
				// ArgumentException.
				windowType = (CustomMessageWindowType)value;
			}
			catch ( InvalidCastException )
			{
				throw new ArgumentException( "Cannot convert a value that is not a CustomMessageWindowType." );
			}

			string image;
			// Simple and Info share the information icon, and any value not listed also falls back
			// to it, so every enum value yields an image name.
			switch ( windowType )
			{
				case CustomMessageWindowType.Simple:
				case CustomMessageWindowType.Info:
					image = "information.png";
					break;
				case CustomMessageWindowType.Warning:
					image = "warning.png";
					break;
				case CustomMessageWindowType.Error:
					image = "error.png";
					break;
				case CustomMessageWindowType.YesNoQuery:
					image = "yesnoquery.png";
					break;
				default:
					image = "information.png";
					break;
			}

			// The pack URI resolves the file name under Assets/Images inside the
			// CaldaVex.Core.ManagementTool assembly.
			var bitmapImage = new BitmapImage( new Uri( "pack://application:,,,/CaldaVex.Core.ManagementTool;component/Assets/Images/" + image ) );
			return bitmapImage;
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			throw new NotSupportedException( "Cannot convert back from an image." );
		}
	}
}
