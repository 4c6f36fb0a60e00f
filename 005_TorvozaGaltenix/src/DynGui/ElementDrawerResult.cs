/*
 * Records what was drawn for one group element: its label, the panel holding its fields, and one
 * FieldDrawerResult per field. It flattens the fields' GUI elements for callers. It can mark a
 * field by putting a red asterisk before its control and remembers each asterisk so that
 * RemoveMarks can take them out again.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui.GuiElements;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Torvoza.Galtenix.DynGui
{
	public class ElementDrawerResult
	{
		public ElementDrawerResult(GroupElementCache cache)
		{
			FieldDrawerResults = new List<FieldDrawerResult>();
			Cache = cache;
		}

		public FrameworkElement LabelElement { get; internal set; }
		public Panel FieldsPanel { get; internal set; }
		public GroupElementCache Cache { get; internal set; }
		public List<FieldDrawerResult> FieldDrawerResults { get; private set; }

		public List<GuiElement> GuiElements
		{
			get
			{
				var result = new List<GuiElement>();
				// Collects each field's data element followed by its label elements; DataElements
				// below keeps exactly one data element per field.
				FieldDrawerResults.ForEach(drawerResult => result.AddRange(drawerResult.GuiElements));
				return result;
			}
		}

		public List<GuiElement> DataElements
		{
			get
			{
				var result = new List<GuiElement>();
				FieldDrawerResults.ForEach(drawerResult => result.Add(drawerResult.DataElement));
				return result;
			}
		}

		public void MarkField(FieldCache fieldCache)
		{
			// Fields are matched by reference, and a field not drawn for this element is ignored
			// without any mark.
			var drawerResult = FieldDrawerResults.FirstOrDefault(f => f.Cache == fieldCache);
			if (drawerResult == null) return;
			var element = drawerResult.DataElement;
			var control = element.Control;
			// The control's own panel is FieldsPanel, or the dock panel inside it when the label is
			// stacked above the fields; the asterisk goes directly before the control there.
			var panel = (Panel)control.Parent;
			var index = panel.Children.IndexOf(control);
			var asteriskBlock = new TextBlock
			{
				Text = "*",
				Foreground = Brushes.Red
			};
			panel.Children.Insert(index, asteriskBlock);
			drawerResult.MarkElements.Add(asteriskBlock);
		}

		public void RemoveMarks()
		{
			foreach (var drawerResult in FieldDrawerResults)
			{
				// Each asterisk is removed from whatever panel it now sits in; one that is no
				// longer inside a panel is skipped.
				foreach (var markElement in drawerResult.MarkElements)
				{
					(markElement.Parent as Panel)?.Children.Remove(markElement);
				}
			}
		}
	}
}
