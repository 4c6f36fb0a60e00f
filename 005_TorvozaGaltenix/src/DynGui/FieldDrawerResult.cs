/*
 * Holds the controls drawn for one field: its data element, any label elements, and the red
 * asterisks added when the field is marked.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui.GuiElements;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Torvoza.Galtenix.DynGui
{
	public class FieldDrawerResult
	{
		public FieldDrawerResult()
		{
			LableElements = new List<GuiElement>();
			MarkElements = new List<TextBlock>();
		}

		public FieldCache Cache { get; internal set; }

		public List<GuiElement> GuiElements
		{
			get
			{
				// The data element always comes first, followed by any label elements.
				var result = new List<GuiElement> { DataElement };

				if (LableElements.Any())
				{
					result.AddRange(LableElements);
				}

				return result;
			}
		}

		public GuiElement DataElement { get; set; }
		public List<GuiElement> LableElements { get; private set; }
		public List<TextBlock> MarkElements { get; private set; }
	}
}
