/*
 * Builds a right-aligned numeric text box for one field definition. It takes digit and decimal
 * counts from the defaults derived for that field and turns them into an input mask, a maximum
 * length and an integer or decimal value type on the box. Its text is bound two-way to the
 * element's Value through a converter.
 */
namespace Desktop.Common.DynGui.GuiElements
{
	using System.Windows.Controls;
	using System.Windows.Data;

	using Domain.DynGui;

	using Frontend.WPF.Behaviors;

	using Infrastructure.DynGUI;
	using Infrastructure.Extensions;

	public class GuiElementNumeric : GuiElement
	{
		/// <summary>
		/// One converter instance serves every numeric element, so each binding passes its own text
		/// box as ConverterParameter.
		/// </summary>
		private static readonly IValueConverter Converter = new NumericConverter();

		private readonly TextBox control;

		public GuiElementNumeric(IFieldDefinition fieldDefinition) : base(fieldDefinition)
		{
			this.control = new TextBox() 
			{
				Text = "0",
				TextAlignment = System.Windows.TextAlignment.Right,
			};

			NumericElementDefaultValues values = NumericElementDefaultRules.GetDefaults(fieldDefinition);

			TextBoxMaskBehavior.ValueTypes valueType;
			// With Decimals 0 the mask stays "0:#,0." and the type is Integer; with Decimals 2 it
			// grows to "0:#,0." plus two "0" characters.
			string mask = "0:#,0.";

			if (values.Decimals == 0)
			{
				valueType = TextBoxMaskBehavior.ValueTypes.Integer;
			}
			else
			{
				valueType = TextBoxMaskBehavior.ValueTypes.Decimal;
				mask += "0".RepeatString(values.Decimals);
			}

			TextBoxMaskBehavior.SetMask(this.control, mask);
			TextBoxMaskBehavior.SetMaximumLength(this.control, values.NumberOfDigits);
			TextBoxMaskBehavior.SetValueType(this.control, valueType);
			// The PropertyChanged trigger writes Value on every edit, not only when focus leaves
			// the box.
			this.control.SetBinding(
				TextBox.TextProperty,
				new Binding("Value")
				{
					Source = this,
					Converter = Converter,
					ConverterParameter = this.control,
					Mode = BindingMode.TwoWay,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
				});

			this.Control = this.control;

			// SetResourceReference looks up the "NumericField" style by key at runtime instead of
			// binding a fixed instance.
			this.Control.SetResourceReference(TextBox.StyleProperty, "NumericField");
		}

		public override bool IsResizable
		{
			get
			{
				return false;
			}
		}

		protected override double DefaultWidth
		{
			get
			{
				return 60;
			}
		}

		protected override void SetReadOnly(bool value)
		{
			this.control.IsReadOnly = value;
			// A read-only box is also dropped from the tab order, so keyboard focus skips it.
			this.control.SetValue(TextBox.IsTabStopProperty, !value);
		}
	}
}
