/*
 * Hosts a spell-checked multi-line rich text control whose Text is bound two-way to Value and
 * updated on every change. The spell-check language is the two-letter code of the client's current
 * spell-checking culture. F2 opens a popup editor only after SetupPopOutMode has been called,
 * because that method stores the background settings and hooks the KeyUp handler.
 */
namespace Desktop.Common.DynGui.GuiElements
{
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Markup;

	using Desktop.Common.DynGui.GuiElements.Popups;

	using Frontend.Controls.WPF.RichTextControl;
	using Frontend.Infrastructure;

	using Infrastructure.DynGUI;

	using Language = Languages.Language;

	public class GuiElementSimpleMultiLine : GuiElementMultiLine
	{
		/// <summary>
		/// The bindings give this converter no ConverterParameter, so Convert returns values
		/// unformatted and only null becomes empty text.
		/// </summary>
		internal static readonly GuiElementTextConverter TextConverter = new GuiElementTextConverter();

		private readonly RichTextBoxControl control;

		private PopUpBackgroundColor backgroundConfiguration;

		public GuiElementSimpleMultiLine(IFieldDefinition fieldDefinition) : base(fieldDefinition)
		{
			// A German spell-checking culture, for example, yields "de" for XmlLanguage.
			string cultureName = GaltenixClient.Current.SpellCheckingCulture.TwoLetterISOLanguageName;

			this.control = new RichTextBoxControl() 
			{
				Mode = RichTextBoxMode.MultiLine,
				Language = XmlLanguage.GetLanguage(cultureName),
			};

			this.Control = this.control;

			this.control.SpellCheck.IsEnabled = true;
			this.control.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

			this.SetCommonProperties(fieldDefinition);

			this.control.SetBinding(
				RichTextBoxControl.TextProperty,
				new Binding("Value")
				{
					Source = this,
					Converter = TextConverter,
					Mode = BindingMode.TwoWay,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
				});
		}

		internal void SetupPopOutMode(PopUpBackgroundColor configuration)
		{
			this.backgroundConfiguration = configuration;

			// Each call adds one more handler, so calling it twice makes a single F2 press open
			// two popups.
			this.control.KeyUp += this.ControlOnKeyUp;
			this.control.ToolTip = Language.GetLang("LANG_PRESS_F2_FOR_EXPAND_EDITING");
		}

		protected override void SetReadOnly(bool value)
		{
			this.control.IsReadOnly = value;
			// As with other editable elements, read-only mode also removes the control from the
			// tab order.
			this.control.SetValue(TextBox.IsTabStopProperty, !value);
		}

		private void ControlOnKeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F2)
			{
				var controller = new RichTextBoxPopupController();
				// The background settings are always set here, because this handler is attached
				// only by SetupPopOutMode.
				controller.ShowPopup(this.FieldDefinition, this.backgroundConfiguration, this);
			}
		}
	}
}
