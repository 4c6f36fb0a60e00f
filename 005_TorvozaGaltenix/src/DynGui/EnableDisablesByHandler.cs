/*
 * Ties each GUI element's enabled state to the logic checkbox named by its field's DisabledBy
 * entries. The constructor indexes the flag result's elements by field key. Attach then looks up
 * each element's DisabledBy key, and when that field has a GuiElementLogic, it follows that
 * field's checkbox.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui.GuiElements;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.DynGui
{
	internal class EnableDisablesByHandler
	{
		private readonly List<GuiElement> elements;
		private readonly IDictionary<string, List<GuiElement>> elementMap;

		public EnableDisablesByHandler(FlagDrawerResult result)
		{
			elements = result.GuiElements;
			// Key is FieldNo, GroupElementNo and GroupNo joined with "|", so 1,12,3 and 11,2,3 stay
			// apart.
			elementMap = elements.GroupBy(e => e.Field)
				.ToDictionary(g => "{0}|{1}|{2}".FormatWith(g.Key.FieldNo, g.Key.GroupElementNo, g.Key.GroupNo), g => g.ToList());
		}

		public void Attach()
		{
			foreach (var element in elements)
			{
				// DisabledBy must join to the same three parts, in the same order, as the map key;
				// otherwise there is no match and the element is left unchanged.
				var key = ListExtensions.Join<string>(element.Field.DisabledBy, "|");
				if (string.IsNullOrEmpty(key) || !elementMap.ContainsKey(key)) continue;
				var logicElement = elementMap[key].FirstOrDefault(e => e is GuiElementLogic);
				if (logicElement == null) continue;
				// Starts enabled only when the checkbox is already ticked.
				element.Control.IsEnabled = ((CheckBox)logicElement.Control).IsChecked ?? false;
				var el = element;

				var checkBox = (CheckBox)logicElement.Control;
				checkBox.Checked += (sender, args) => { el.Control.IsEnabled = true; };
				// Unticking also clears the element's value, while ticking only enables it again.
				checkBox.Unchecked += (sender, args) =>
				{
					el.Control.IsEnabled = false;
					el.Value = null;
				};
			}
		}
	}
}
