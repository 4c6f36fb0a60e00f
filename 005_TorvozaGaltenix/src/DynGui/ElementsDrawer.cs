/*
 * Draws a group's elements into a grid with a label column and a field column, one row per
 * element, and returns one ElementDrawerResult for each element. An element is moved up when its
 * first field has type X or D and either has GuiLogic set or the element has no label. Its label
 * then sits above its fields in a stack panel that spans both columns. The fields are drawn into a
 * dock panel by FieldsDrawer.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.DynGui
{
	public class ElementsDrawer : AbstractDynamicElementsDrawer
	{
		private readonly List<GroupElementCache> cacheElements;

		public ElementsDrawer(GroupCache cache)
			: base(cache)
		{
			Cache = cache;
			cacheElements = ((GroupCache)cache).ElementsAsArray.Cast<GroupElementCache>().ToList();
		}

		internal override List<ElementDrawerResult> Draw(Grid groupGrid)
		{
			var result = new List<ElementDrawerResult>();
			// SharedSizeGroup lets the label columns of sibling group grids take one common width
			// when an ancestor enables a shared size scope.
			groupGrid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = GridLength.Auto,
				SharedSizeGroup = "ElementLabelWidth"
			});
			groupGrid.ColumnDefinitions.Add(new ColumnDefinition());
			for (int i = 0; i < cacheElements.Count; i++)
			{
				GroupElementCache groupElementCache = cacheElements[i];
				var elementResult = new ElementDrawerResult(groupElementCache);
				groupGrid.RowDefinitions.Add(new RowDefinition());

				var moveUp = false;
				StackPanel panelForLabelAndFieldPanel = null;

				var fields = groupElementCache.FieldsAsArray.Cast<FieldCache>().ToList();
				var firstField = fields.FirstOrDefault();
				if (firstField != null)
				{
					if ((firstField.Type == "X" || firstField.Type == "D") && (firstField.GuiLogic || string.IsNullOrEmpty(groupElementCache.Label)))
					{
						moveUp = true;
					}
				}

				if (groupElementCache.Label != string.Empty)
				{
					var label = new TextBlock
					{
						Text = groupElementCache.Label,
					};

					label.SetResourceReference(FrameworkElement.StyleProperty, "ElementLabel");

					elementResult.LabelElement = label;

					if (moveUp)
					{
						panelForLabelAndFieldPanel = new StackPanel();
						panelForLabelAndFieldPanel.Children.Add(label);
					}
					else
					{
						Grid.SetRow(label, i);
						Grid.SetColumn(label, 0);
						groupGrid.Children.Add(label);
					}
				}

				var fieldPanel = new DockPanel();

				// FieldsPanel becomes the stack panel when the label moved up, and the dock panel
				// otherwise; in both cases it is the element placed in the grid.
				Panel parentOfFieldpanel = fieldPanel;
				if (panelForLabelAndFieldPanel != null)
				{
					panelForLabelAndFieldPanel.Children.Add(fieldPanel);
					parentOfFieldpanel = panelForLabelAndFieldPanel;
				}

				Grid.SetRow(parentOfFieldpanel, i);
				// Example: a first field of type D and an empty label set moveUp, but no label
				// block is created, so the bare dock panel spans columns 0 and 1.
				if (moveUp)
				{
					Grid.SetColumn(parentOfFieldpanel, 0);
					Grid.SetColumnSpan(parentOfFieldpanel, 2);
				}
				else
				{
					Grid.SetColumn(parentOfFieldpanel, 1);
				}

				groupGrid.Children.Add(parentOfFieldpanel);
				elementResult.FieldsPanel = parentOfFieldpanel;


				var fieldsDrawer = new FieldsDrawer(groupElementCache);
				IList<FieldDrawerResult> drawerResults = fieldsDrawer.Draw(fieldPanel);

				// AddRangeUnique keeps a result that the drawer returns twice from being listed
				// twice.
				elementResult.FieldDrawerResults.AddRangeUnique(drawerResults);
				result.Add(elementResult);
			}
			return result;
		}
	}
}
