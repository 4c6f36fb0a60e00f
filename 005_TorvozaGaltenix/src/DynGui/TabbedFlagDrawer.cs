/*
 * Builds the window as a tab control with one scrollable tab per flag, each titled with the flag's
 * record name. A GroupDrawer fills each tab, setting the flag's groups into columns taken from
 * PosColumn and stacking them within a column by PosRow. Each group then goes to an ElementDrawer.
 * The same Resources is handed down at every level and must be set before Draw, or the style
 * lookups fail.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DynGUI
{
	public class TabbedFlagDrawer : DynamicDrawer
	{
		public TabbedFlagDrawer(WindowCache cache, ContentControl window)
		{
			Cache = cache;
			Window = window;
		}

		public void Draw()
		{
			TabControl tabControl = new TabControl();
			// Assigning Content replaces whatever the window showed before.
			Window.Content = tabControl;

			foreach (FlagCache flagCache in ((WindowCache)Cache).FlagsAsArray)
			{
				TabItem tabItem = new TabItem();
				tabItem.Header = ((DBRecord)flagCache).Name;
				tabControl.Items.Add(tabItem);

				ScrollViewer scrollViewer = new ScrollViewer();
				tabItem.Content = scrollViewer;
				scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
				scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
				GroupDrawer groupDrawer = new GroupDrawer(flagCache, scrollViewer)
				{
					Resources = Resources
				};
				groupDrawer.Draw();
			}
		}
	}

	public class GroupDrawer : DynamicDrawer
	{
		private List<GroupCache> groups;

		public GroupDrawer(FlagCache cache, ContentControl window)
		{
			Cache = cache;
			Window = window;
			object[] groupsAsArray = ((FlagCache)Cache).GroupsAsArray;
			groups = new List<GroupCache>();
			foreach (object item in groupsAsArray)
			{
				groups.Add((GroupCache)item);
			}
		}

		public void Draw()
		{
			DrawColumns();
		}

		private void DrawColumns()
		{
			// PosColumn is treated as 1-based, so the largest value is the column count; a flag
			// with no groups gets no columns.
			int val = groups.Count == 0 ? 0 : groups.Max(g => g.PosColumn);
			Grid grid = new Grid();
			Window.Content = grid;
			for (int i = 0; i < val; i++)
			{
				grid.ColumnDefinitions.Add(new ColumnDefinition());
			}
			grid.RowDefinitions.Add(new RowDefinition());
			grid.ShowGridLines = true;
			DrawRows(grid);
		}

		private void DrawRows(Grid columnGrid)
		{
			// Each outer column gets one inner grid in the single outer row, and that grid stacks
			// the column's groups in auto-height rows.
			int count = columnGrid.ColumnDefinitions.Count;
			for (int i = 0; i < count; i++)
			{
				Grid grid = new Grid();
				grid.ShowGridLines = true;
				grid.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = GridLength.Auto
				});
				Grid.SetColumn(grid, i);
				Grid.SetRow(grid, 0);
				columnGrid.Children.Add(grid);
				int column = i;
				// Example: groups with PosColumn 2 and PosRow 3 and 1 land in column index 1, with
				// the PosRow 1 group first. A PosColumn of 0 or less matches no column, so that
				// group is never drawn.
				GroupCache[] columnGroups = groups.Where(g => g.PosColumn == column + 1).OrderBy(g => g.PosRow).ToArray();
				for (int j = 0; j < columnGroups.Count(); j++)
				{
					grid.RowDefinitions.Add(new RowDefinition
					{
						Height = GridLength.Auto
					});
					GroupCache groupCache = columnGroups[j];
					Grid groupGrid = new Grid
					{
						Style = (Style)Resources["GroupGrid"]
					};
					FrameworkElement frameworkElement = groupGrid;
					// A framed group is wrapped in a group box titled with its label; the grid
					// inside still receives the elements.
					if (groupCache.HasFrame)
					{
						GroupBox groupBox = new GroupBox();
						frameworkElement = groupBox;
						groupBox.Header = groupCache.Label;
						groupBox.Content = groupGrid;
					}
					Grid.SetColumn(frameworkElement, 0);
					Grid.SetRow(frameworkElement, j);
					grid.Children.Add(frameworkElement);
					ElementDrawer elementDrawer = new ElementDrawer(groupCache, groupGrid)
					{
						Resources = Resources
					};
					elementDrawer.Draw();
				}
			}
		}
	}
}
