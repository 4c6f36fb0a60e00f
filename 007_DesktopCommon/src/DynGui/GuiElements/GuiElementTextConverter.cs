/*
 * Converts values for text bindings: null shows as empty text, and a string parameter acts as a
 * format specifier. On the way back, empty text becomes null so the bound value is cleared.
 */
namespace Desktop.Common.DynGui.GuiElements
{
	using System;

	using System.Globalization;
	using System.Windows.Data;

	public class GuiElementTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return string.Empty;
			}

			var format = parameter as string;

			if (string.IsNullOrEmpty(format))
			{
				return value;
			}

			// A format of "N2" with 3.5 gives "3.50", formatted with the current culture and not
			// the culture argument.
			return string.Format("{0:" + format + "}", value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Cas2822 - Clear item text property when text is empty
			var stringValue = value as string;
			if (stringValue != null && string.IsNullOrEmpty(stringValue))
			{
				return null;
			}

			// Values that are not strings, and non-empty text, pass back unchanged.
			return value;
		}
	}
}
