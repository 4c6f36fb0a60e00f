/*
 * Shows a colour swatch on a button and keeps it in step with the CurrentColor dependency
 * property. A click opens the Windows Forms colour dialog with the current colour. Confirming the
 * dialog writes the chosen colour back to CurrentColor. That property's change callback repaints
 * the swatch and raises both routed events with the old and new colour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Frontend.Controls.WPF.ColorPicker
{
	/// <summary>
	/// A button showing the current colour; a click opens the colour dialog, and a chosen colour
	/// becomes CurrentColor and raises CurrentColorChanged (also raised as ColorChanged).
	/// </summary>
	public class ColorPicker : Button
	{
		/// <summary>
		/// Black is the default. The callback runs only when the value really changes, so setting
		/// the same colour raises no event.
		/// </summary>
		public static readonly DependencyProperty CurrentColorProperty = DependencyProperty.Register(
			nameof(CurrentColor), typeof(Color), typeof(ColorPicker),
			new FrameworkPropertyMetadata(Colors.Black, OnCurrentColorChanged));

		public static readonly RoutedEvent CurrentColorChangedEvent = EventManager.RegisterRoutedEvent(
			nameof(CurrentColorChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

		public static readonly RoutedEvent ColorChangedEvent = EventManager.RegisterRoutedEvent(
			nameof(ColorChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

		/// <summary>
		/// A fixed 16 by 16 swatch with a gray outline is the button's whole content.
		/// </summary>
		private readonly Rectangle swatch = new Rectangle { Width = 16, Height = 16, Stroke = Brushes.Gray };

		public ColorPicker()
		{
			Content = swatch;
			// The change callback does not run for the default value, so the swatch is painted
			// from it here.
			swatch.Fill = new SolidColorBrush(CurrentColor);
		}

		public event RoutedPropertyChangedEventHandler<Color> CurrentColorChanged
		{
			add => AddHandler(CurrentColorChangedEvent, value);
			remove => RemoveHandler(CurrentColorChangedEvent, value);
		}

		public event RoutedPropertyChangedEventHandler<Color> ColorChanged
		{
			add => AddHandler(ColorChangedEvent, value);
			remove => RemoveHandler(ColorChangedEvent, value);
		}

		public Color CurrentColor
		{
			get => (Color)GetValue(CurrentColorProperty);
			set => SetValue(CurrentColorProperty, value);
		}

		protected override void OnClick()
		{
			// The base runs first, which raises Click and any bound Command before the dialog
			// opens.
			base.OnClick();
			var current = CurrentColor;
			// WPF and Windows Forms colours are converted channel by channel, alpha included.
			// FullOpen opens the dialog with its custom-colour section already expanded.
			using (var dialog = new System.Windows.Forms.ColorDialog
			{
				Color = System.Drawing.Color.FromArgb(current.A, current.R, current.G, current.B),
				FullOpen = true
			})
			{
				// Any result other than OK, such as Cancel, leaves CurrentColor and the swatch
				// unchanged.
				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					var chosen = dialog.Color;
					CurrentColor = Color.FromArgb(chosen.A, chosen.R, chosen.G, chosen.B);
				}
			}
		}

		private static void OnCurrentColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var picker = (ColorPicker)d;
			var oldColor = (Color)e.OldValue;
			var newColor = (Color)e.NewValue;
			// The swatch is repainted before the events are raised, so handlers already see the
			// new colour on the button. Both events carry the same old and new values.
			picker.swatch.Fill = new SolidColorBrush(newColor);
			picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>(oldColor, newColor, CurrentColorChangedEvent));
			picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>(oldColor, newColor, ColorChangedEvent));
		}
	}
}
