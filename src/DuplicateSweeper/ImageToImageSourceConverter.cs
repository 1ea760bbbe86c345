using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace DuplicateSweeper
{
	/// <summary>
	/// I only need this class to convert System.Drawing.Images to the WPF Image class. There are other classes made by the community to do the conversion, but they tend to be slow and have garbage collection issues.
	/// </summary>
	public class ImageToImageSourceConverter: IValueConverter
	{
		#region Public Methods
		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object Convert(object value, Type targetType,
			object parameter, CultureInfo culture)
		{
			try
			{
				// A null or non-Image value yields null, so the binding shows no image.
				var icon = value as Image;
				if (icon == null)
				{
					return null;
				}
				// GetHbitmap is a Bitmap method, so any Image is first copied into a Bitmap.
				using (var convertImage = new Bitmap(icon))
				{
					// The GDI handle is not released by garbage collection and has to be freed with
					// DeleteObject.
					var hBitmap = convertImage.GetHbitmap();
					try
					{
						return Imaging.CreateBitmapSourceFromHBitmap(
							hBitmap,
							IntPtr.Zero,
							Int32Rect.Empty,
							BitmapSizeOptions.FromEmptyOptions());
					}
					finally
					{
						// CreateBitmapSourceFromHBitmap copies the pixels, so the handle can be
						// freed right after the call, and is freed also when the call throws.
						DeleteObject(hBitmap);
					}
				}
			}
			catch (Exception)
			{
				// Any conversion failure shows as no image rather than a binding error.
				return null;
			}
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object ConvertBack(object value, Type targetType,
			object parameter, CultureInfo culture)
		{
			// One-way conversion only; nothing converts back.
			return null;
		}

		/// <summary>
		/// Deletes the object.
		/// </summary>
		/// <param name="hObject">The h object.</param>
		/// <returns></returns>
		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);
		#endregion
	}
}
