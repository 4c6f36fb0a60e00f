/*
 * Turns an IDisplayablePropertyDefinition into a field definition for the dynamic GUI. The
 * constructor maps the control type to a FieldDataType and copies layout and help values. It then
 * adds settings by type: value lists and button kinds for combo boxes, a layout number and value
 * list for radio buttons, a format text for time spans, and a minimum height for multi-line
 * fields. Value choices are copied into an observable collection; DataEnum returns an array
 * snapshot of it.
 */
using System;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.Property.Model;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Linq;

namespace Desktop.Common.Property.Model
{
	public sealed class PropertyField : IButtonFieldDefinition, IComboBoxFieldDefinition
	{
		/// <summary>
		/// BindData clears and refills this collection; it is exposed as DataEnumCollection.
		/// </summary>
		private readonly ObservableCollection<object> dataList = new ObservableCollection<object>();

		public PropertyField(IDisplayablePropertyDefinition definition)
		{
			// A control type that is not listed throws ArgumentOutOfRangeException. Both radio
			// button control types map to RadioButtons and differ only in GuiNumber below.
			switch (definition.ControlType)
			{
				case ControlType.CheckBox:
					Type = FieldDataType.CheckBox;
					break;
				// BrowseFileButton is shown as a combo box. Setting ButtonType.Normal here makes
				// the Find and FindWithList branch below skip it.
				case ControlType.BrowseFileButton:
					Type = FieldDataType.ComboBox;
					GuiText = definition.ButtonLabel;
					ButtonType = ButtonType.Normal;
					break;
				case ControlType.ComboBox:
					Type = FieldDataType.ComboBox;
					break;
				case ControlType.ComboBoxWithButton:
					Type = FieldDataType.ComboBoxWithCommandButton;
					break;
				case ControlType.RadioButtonsVertical:
					Type = FieldDataType.RadioButtons;
					break;
				case ControlType.RadioButtons:
					Type = FieldDataType.RadioButtons;
					break;
				case ControlType.Text:
					Type = FieldDataType.TextBox;
					break;
				case ControlType.Date:
					Type = FieldDataType.DatePicker;
					break;
				case ControlType.Listbox:
					Type = FieldDataType.ListBox;
					break;
				case ControlType.MultilineTextbox:
					Type = FieldDataType.MultilineTextbox;
					break;
				case ControlType.TimeSpan:
					Type = FieldDataType.TimeSpan;
					break;
				case ControlType.RichtextBox:
					Type = FieldDataType.RichTextBox;
					break;
				case ControlType.DisplayOnly:
					Type = FieldDataType.Label;
					break;
				case ControlType.Button:
					Type = FieldDataType.Button;
					break;
				case ControlType.Password:
					Type = FieldDataType.Password;
					break;
				default:
					throw new ArgumentOutOfRangeException("definition");
			}

			// When the definition has no Id, its Label is used as the field Id.
			Id = definition.Id ?? definition.Label;
			DisplayablePropertyDefinition = definition;
			Description = definition.HelpText;
			Width = definition.Width;
			Height = definition.Height;
			EnabledDisabledById = definition.EnabledDisabledById;
			StringFormat = definition.StringFormat;

			// BindDataList reads Type and DisplayablePropertyDefinition, so it has to run after
			// both are set.
			if (Type == FieldDataType.ComboBox || Type == FieldDataType.ComboBoxWithCommandButton)
			{
				Command = definition.Command;
				DisplayMemberPath = definition.DisplayMemberPath;
				BindDataList();

				if (Type == FieldDataType.ComboBoxWithCommandButton)
				{
					// An empty button label is ignored, so ButtonLabel stays null.
					if (!string.IsNullOrEmpty(definition.ButtonLabel))
					{
						ButtonLabel = definition.ButtonLabel;
					}

					ButtonType = ButtonType.ComboBoxWithCommandButton;
				}
				else if (ButtonType != ButtonType.Normal)
				{
					// Find when the definition has no value choices, FindWithList when it has a
					// list.
					ButtonType = definition.ValueChoices == null ? ButtonType.Find : ButtonType.FindWithList;
				}
			}
			else if (Type == FieldDataType.RadioButtons)
			{
				// Horizontal RadioButtons get GuiNumber 6 and RadioButtonsVertical get 4.
				GuiNumber = definition.ControlType == ControlType.RadioButtons
					? 6
					: 4;
				DisplayMemberPath = definition.DisplayMemberPath;
				BindDataList();
			}
			else if (Type == FieldDataType.TimeSpan)
			{
				// The braces are escaped, so NumberOfDigits 10 and Precision 2 give the text
				// "{10,2}". Ten digits is more than 8, so a Width below 120 is then raised to 120.
				GuiText = "{{{0},{1}}}".FormatWith(definition.NumberOfDigits, definition.Precision);

				if (definition.NumberOfDigits > 8 && Width < 120)
				{
					Width = 120;
				}
			}

			if (Type == FieldDataType.MultilineTextbox || Type == FieldDataType.RichTextBox || Type == FieldDataType.ListBox)
			{
				// These field types get a height of at least 3; a definition Height of 1 becomes
				// 3.
				if (Height < 3)
				{
					Height = 3;
				}
			}

			ReadOnly = definition.IsReadOnly;
		}

		public bool ReadOnly { get; }

		public string StringFormat { get; }

		public bool ValueIsLazyBound
		{
			get { return false; }
		}

		public int Width { get; }

		public int Height { get; }

		public double PercentageHeight { get; set; }

		public bool HeightIsPercentage
		{
			get
			{
				// True only when GuiNumber is 1 and the type is multi-line text, rich text or a
				// list box.
				return GuiNumber == 1 && (Type == FieldDataType.MultilineTextbox || Type == FieldDataType.RichTextBox || Type == FieldDataType.ListBox);
			}
		}

		public string Description { get; }

		public object[] DataEnum
		{
			// Each read copies the current choices into a new array, so later changes to the
			// collection do not affect arrays already returned.
			get { return DataEnumCollection == null ? null : DataEnumCollection.ToArray(); }
		}

		public IList<object> DataEnumCollection
		{
			get { return dataList; }
		}

		public int GuiNumber { get; }

		public bool GuiLogic
		{
			get { return false; }
		}

		public string GuiText { get; }

		public string Label { get; set; }

		public FieldDataType Type { get; }

		public int LabelShow { get; set; }

		public string Id { get; }

		public string EnabledDisabledById { get; }

		public IDisplayablePropertyDefinition DisplayablePropertyDefinition { get; }

		public ICommand Command { get; }

		public string DisplayMemberPath { get; }

		public ButtonType ButtonType { get; }

		public string ButtonLabel { get; }

		public ValueUpdateBehavior ValueUpdateBehavior
		{
			// Without a definition, values are updated on lost focus.
			get { return DisplayablePropertyDefinition == null ? ValueUpdateBehavior.OnLostFocus : DisplayablePropertyDefinition.ValueUpdateBehavior; }
		}

		/// <summary>
		/// Combo types bind ValueChoices as given. For radio buttons, an empty string is put at the
		/// front of a new list when IncludeEmptyValueChoice is set and no null or empty entry
		/// exists. Otherwise, null entries in the definition's own ValueChoices list are replaced
		/// in place with empty strings.
		/// </summary>
		private void BindDataList()
		{
			if (Type == FieldDataType.ComboBox || Type == FieldDataType.ComboBoxWithCommandButton)
			{
				BindData(DisplayablePropertyDefinition.ValueChoices);
			}
			else if (Type == FieldDataType.RadioButtons)
			{
				var displayablePropertyDefinition = this.DisplayablePropertyDefinition;

				if (displayablePropertyDefinition.ValueChoices != null)
				{
					if (displayablePropertyDefinition.IncludeEmptyValueChoice && !displayablePropertyDefinition.ValueChoices.Contains(null) && !displayablePropertyDefinition.ValueChoices.Contains(string.Empty))
					{
						var list = new List<object>() { string.Empty };
						list.AddRange(displayablePropertyDefinition.ValueChoices);
						BindData(list);
					}
					else
					{
						var data = displayablePropertyDefinition.ValueChoices;

						for (int i = 0; i < data.Count; i++)
						{
							if (data[i] == null)
							{
								data[i] = string.Empty;
							}
						}

						BindData(data);
					}
				}
				else
				{
					BindData(displayablePropertyDefinition.ValueChoices);
				}
			}
		}

		/// <summary>
		/// The collection is always cleared first, so a null source leaves it empty rather than
		/// keeping earlier values.
		/// </summary>
		private void BindData(IEnumerable<object> dataParam)
		{
			DataEnumCollection.Clear();

			if (dataParam != null)
			{
				DataEnumCollection.AddRangeUnique(dataParam);
			}
		}
	}
}
