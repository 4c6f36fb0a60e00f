/*
 * Lays out one group's elements as rows of a two-column grid, with an auto-width label column and
 * a field column. Each element gets the row matching its position, an optional styled label, and a
 * horizontal stack panel. A FieldDrawer fills that panel with controls and is handed the same
 * Resources, so it finds the same style keys.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DynGUI
{
	public class ElementDrawer : DynamicDrawer
	{
		private List<GroupElementCache> elements;
		private Grid groupGrid;

		public ElementDrawer(GroupCache cache, Grid groupGrid)
		{
			Cache = cache;
			this.groupGrid = groupGrid;
			elements = Enumerable.ToList(ListExtensions.Cast<GroupElementCache>(cache.ElementsAsArray));
		}

		public void Draw()
		{
			groupGrid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = GridLength.Auto
			});
			groupGrid.ColumnDefinitions.Add(new ColumnDefinition());
			for (int i = 0; i < elements.Count; i++)
			{
				GroupElementCache groupElementCache = elements[i];
				groupGrid.RowDefinitions.Add(new RowDefinition());
				// An element with an empty label gets no text block, so column 0 of its row stays
				// blank while the field panel still fills column 1.
				if (((WindowCacheObject)groupElementCache).Label != string.Empty)
				{
					TextBlock textBlock = new TextBlock();
					textBlock.Text = ((WindowCacheObject)groupElementCache).Label;
					textBlock.Style = (Style)Resources["ElementLabel"];
					Grid.SetRow(textBlock, i);
					Grid.SetColumn(textBlock, 0);
					groupGrid.Children.Add(textBlock);
				}
				Panel panel = new StackPanel
				{
					Orientation = Orientation.Horizontal
				};
				Grid.SetRow(panel, i);
				Grid.SetColumn(panel, 1);
				groupGrid.Children.Add(panel);
				FieldDrawer fieldDrawer = new FieldDrawer(groupElementCache, panel)
				{
					Resources = Resources
				};
				fieldDrawer.Draw();
			}
		}
	}
}
