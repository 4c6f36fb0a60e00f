/*
 * Shows a selection field as radio buttons, one per entry of the field's DataEnum, each bound
 * two-way to Value with its entry as the converter parameter. Every button gets the field Id as
 * GroupName, so WPF lets only one of them be checked at a time. When GuiLogic is set, an extra
 * button clears the choice.
 */
namespace Desktop.Common.DynGui.GuiElements
{
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;

	using Frontend.WPF.Converters;

	using Infrastructure.DynGUI;

	public class GuiElementRadioButtons : GuiElementSelection
	{
		/// <summary>
		/// Holds only the radio buttons, which SetReadOnly and ClearSelection loop over; the
		/// optional clear button is kept in its own field.
		/// </summary>
		private readonly List<RadioButton> buttons = new List<RadioButton>();

		private Button clearButton;

		public GuiElementRadioButtons(IFieldDefinition fieldDefinition) : base(fieldDefinition)
		{
			var panel = new StackPanel();

			// Cas4630 - Switch to horizontal mode when number of radiobuttons exceeds 2
			if (fieldDefinition.GuiNumber > 2)
			{
				panel.Orientation = Orientation.Horizontal;
			}

			Control = panel;

			// DataEnum must be an object array: another type fails the cast, and a null value
			// makes the foreach throw.
			foreach (object item in (object[])fieldDefinition.DataEnum)
			{
				var button = new RadioButton
				{
					GroupName = fieldDefinition.Id,
					Content = item,
				};

				panel.Children.Add(button);
				this.buttons.Add(button);
				button.SetBinding(
					ToggleButton.IsCheckedProperty,
					new Binding("Value")
					{
						Converter = new EnumToBooleanConverter(),
						ConverterParameter = item,
						Mode = BindingMode.TwoWay,
						Source = this,
					});
			}

			// The clear button's label is GuiText, or the localized LANG_REMOVE_SELECTED text when
			// GuiText is null or empty.
			if (fieldDefinition.GuiLogic)
			{
				var button = new Button
				{
					Content = string.IsNullOrEmpty(fieldDefinition.GuiText) ? Languages.Language.GetLang("LANG_REMOVE_SELECTED") : fieldDefinition.GuiText,
				};

				button.SetResourceReference(Button.StyleProperty, "RemoveSelectionButton");
				button.Click += this.ClearSelection;
				panel.Children.Add(button);
				this.clearButton = button;
			}
		}

		protected override void SetReadOnly(bool value)
		{
			// The clear button is not in the list, so it is handled separately.
			this.buttons.ForEach(b => b.IsEnabled = !value);
			if (this.clearButton != null)
			{
				this.clearButton.IsEnabled = !value;
			}
		}

		private void ClearSelection(object sender, RoutedEventArgs args)
		{
			// Unchecks every button first, then sets Value to null, which leaves the field with no
			// selection.
			this.buttons.ForEach(b => b.IsChecked = false);
			this.Value = null;
		}
	}
}
