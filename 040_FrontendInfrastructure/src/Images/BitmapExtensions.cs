/*
 * Converts GDI+ bitmaps, icons, encoded byte arrays and icon resources from a native DLL into WPF
 * ImageSource objects. The GDI paths copy the image through an HBITMAP handle, which is released
 * in a finally block once WPF has built its own BitmapSource. Those results are frozen when
 * possible, so they can be used from threads other than the one that made them. The native loader
 * maps the DLL as a data file, reads one icon, and afterwards frees whichever of the module and
 * icon handles it obtained.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Frontend.Infrastructure.Images {

	public static class BitmapExtensions {

		public static ImageSource ToImageSource(this System.Drawing.Bitmap bitmap) {
			// GetHbitmap creates a new GDI object on each call, so it must be deleted in the
			// finally block or the process leaks GDI handles.
			var handle = bitmap.GetHbitmap();
			try {
				// Int32Rect.Empty takes the whole bitmap, and the size options keep the bitmap's
				// own pixel width and height.
				var source = Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty,
					BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height));
				if(source.CanFreeze) {
					source.Freeze();
				}
				return source;
			} finally {
				NativeMethods.DeleteObject(handle);
			}
		}

		/// <summary>
		/// Decoding is left to BitmapImage reading from the in-memory bytes; unlike the other
		/// overloads, the result is not frozen.
		/// </summary>
		public static ImageSource ToImageSource(this byte[] bitmap) {
			var img = new BitmapImage();
			var stream = new MemoryStream(bitmap);

			img.BeginInit();
			img.StreamSource = stream;
			img.EndInit();
			return img;
		}

		public static ImageSource ToImageSource(this Icon icon) {
			// The icon is first rendered to a GDI+ bitmap so that it can take the same HBITMAP
			// route; FromEmptyOptions keeps the bitmap's own size.
			var handle = icon.ToBitmap().GetHbitmap();
			try {
				var source = Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty,
					BitmapSizeOptions.FromEmptyOptions());
				if(source.CanFreeze) {
					source.Freeze();
				}
				return source;
			} finally {
				NativeMethods.DeleteObject(handle);
			}
		}

		public static ImageSource BitmapToImageSource(Bitmap bitmap) {
			return bitmap.ToImageSource();
		}

		/// <summary>
		/// resourceId is passed as the icon name to LoadIcon, and size sets both sides of the
		/// result, so the default 16 gives a 16×16 image.
		/// </summary>
		public static ImageSource LoadNativeIcon(string resourceId, int size = 16, string dll = "Resources.dll") {
			IntPtr module = IntPtr.Zero;
			IntPtr icon = IntPtr.Zero;
			try {
				// LOAD_LIBRARY_AS_DATAFILE maps the file only to read its resources, without
				// running its code.
				module = NativeMethods.LoadLibraryEx(dll, IntPtr.Zero, NativeMethods.LoadLibraryFlags.LOAD_LIBRARY_AS_DATAFILE);
				icon = NativeMethods.LoadIcon(module, resourceId);
				return Imaging.CreateBitmapSourceFromHIcon(icon, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(size, size));
			} finally {
				if(module != IntPtr.Zero) {
					NativeMethods.FreeLibrary(module);
				}
				if(icon != IntPtr.Zero) {
					NativeMethods.DestroyIcon(icon);
				}
			}
		}

		/// <summary>
		/// P/Invoke declarations for the GDI, kernel and user calls above; of the flags enum, only
		/// LOAD_LIBRARY_AS_DATAFILE is used.
		/// </summary>
		static class NativeMethods {
			[DllImport("gdi32")]
			internal static extern int DeleteObject(IntPtr hObject);

			[Flags]
			public enum LoadLibraryFlags : uint {
				DONT_RESOLVE_DLL_REFERENCES = 0x00000001,
				LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x00000010,
				LOAD_LIBRARY_AS_DATAFILE = 0x00000002,
				LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE = 0x00000040,
				LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x00000020,
				LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008
			}

			
			[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
			internal static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, LoadLibraryFlags dwFlags);

			[DllImport("kernel32", SetLastError = true)]
			internal static extern bool FreeLibrary(IntPtr hModule);

			[DllImport("User32.dll", CharSet = CharSet.Unicode)]
			internal static extern IntPtr LoadIcon(IntPtr hInstance, string lpIconName);

			[DllImport("user32.dll", SetLastError = true)]
			internal static extern bool DestroyIcon(IntPtr hIcon);
		}
	}


}
