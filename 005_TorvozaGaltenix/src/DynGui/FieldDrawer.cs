/*
 * Creates one control per field of a group element and adds the controls in order to the given
 * panel. The field type code picks the control and its style key: l gives a checkbox, N a 60-wide
 * numeric text box starting at 0, D a wrapping multi-line text box, and R a combo box. Any other
 * code gives a plain 140-wide text box.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DynGUI
{
	public class FieldDrawer : DynamicDrawer
	{
		private List<FieldCache> fields;
		private Panel fieldPanel;

		public FieldDrawer(GroupElementCache cache, Panel panel)
		{
			Cache = cache;
			fieldPanel = panel;
			fields = Enumerable.ToList(ListExtensions.Cast<FieldCache>(cache.FieldsAsArray));
		}

		public void Draw()
		{
			foreach (FieldCache field in fields)
			{
				Control control;
				switch (field.Type)
				{
					case "l":
						control = new CheckBox
						{
							Style = (Style)Resources["LogicField"]
						};
						break;
					case "N":
						control = new TextBox
						{
							Width = 60.0,
							Text = "0",
							Style = (Style)Resources["NumericField"]
						};
						break;
					case "D":
						control = new TextBox
						{
							Width = 140.0,
							AcceptsReturn = true,
							TextWrapping = TextWrapping.Wrap,
							Style = (Style)Resources["DescriptionField"]
						};
						break;
					case "R":
						control = new ComboBox
						{
							Width = 140.0,
							Style = (Style)Resources["RadioField"]
						};
						break;
					default:
						control = new TextBox
						{
							Width = 140.0
						};
						break;
				}

				// A positive Width or Height from the field overrides the type's default size;
				// zero or less keeps the default.
				if (field.Width > 0)
				{
					control.Width = (double)field.Width;
				}
				if (field.Height > 0)
				{
					control.Height = (double)field.Height;
				}
				fieldPanel.Children.Add(control);
			}
		}
	}
}
