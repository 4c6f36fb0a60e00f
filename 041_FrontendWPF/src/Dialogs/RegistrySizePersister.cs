/*
 * Saves and restores a window's size as invariant-culture strings under a per-user registry subkey
 * named after the tag. Load keeps the window's current size for any value that is missing, NaN,
 * infinite or outside 100 to 32767. It swallows any failure except in debug builds.
 */
namespace Frontend.WPF.Dialogs
{
	using System;
	using System.Globalization;
	using System.Windows;
	using Microsoft.Win32;

	public class RegistrySizePersister
	{
		private const string HeightKey = "height";
		private const string WidthKey = "width";
		private const int Min = 100;
		private const int Max = 32767;
		private readonly string tag;

		public RegistrySizePersister(string tag) {
			this.tag = tag;
		}

		public bool HasSize {
			get {
				// Checks only that the subkey exists; the height and width values may still be
				// missing, and Load then keeps the current size.
				return Registry.CurrentUser.OpenSubKey(this.KeyValue) != null;
			}
		}

		private string KeyValue {
			get {
				return "Software\\galteNix\\Dialogs\\" + this.tag;
			}
		}

		public void Save(Window window) {
			var key = this.GetRegistryKey();
			// ActualHeight and ActualWidth hold the rendered size, which is stored instead of the
			// requested Height and Width.
			key.SetValue(HeightKey, window.ActualHeight.ToString(CultureInfo.InvariantCulture));
			key.SetValue(WidthKey, window.ActualWidth.ToString(CultureInfo.InvariantCulture));
		}

		public void Load(Window window) {
			try {
				var key = this.GetRegistryKey();
				window.Height = RegToDouble(key.GetValue(HeightKey), window.Height);
				window.Width = RegToDouble(key.GetValue(WidthKey), window.Width);
			}

			catch (Exception) {
			    if (global::Infrastructure.GaltenixInfo.DebugBuild())
			    {
			        throw;
			    }
                // in live we don't want to crash if the load of size fails
			}
		}

		private static double RegToDouble(object regValue, double defaultValue) {
			if (regValue == null) {
				return defaultValue;
			}

			// Parses with the invariant culture to match Save, so "450.5" reads as 450.5 under any
			// user locale; a non-numeric string throws FormatException, which Load catches.
			var number = Convert.ToDouble(regValue, CultureInfo.InvariantCulture);

			if (Double.IsNaN(number) ||
			    Double.IsInfinity(number) ||
			    number < Min ||
			    number > Max) {
				return defaultValue;
			}

			return number;
		}

		private RegistryKey GetRegistryKey() {
			string key = this.KeyValue;
			// Opens the subkey for writing and creates it when it is absent, so Load can also
			// create an empty subkey.
			return Registry.CurrentUser.OpenSubKey(key, true) ??
			       Registry.CurrentUser.CreateSubKey(key, RegistryKeyPermissionCheck.ReadWriteSubTree);
		}
	}
}
