/*
 * Lays out a flag's groups in a grid of columns, with each column holding its groups stacked by
 * PosRow. Draw turns on cyclic tab navigation and calls DrawColumns, which creates one column per
 * PosColumn value. DrawRows then builds a nested grid for each column with one auto-height row per
 * group, optionally wrapped in a GroupBox. ElementsDrawer fills each group's inner grid. The
 * returned results run column by column, top to bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui
{
    /// <summary>
    ///     Zeichnet die Gruppen bzw. die GUI-Elemente der Felder
    /// </summary>
    public class GroupsDrawer : AbstractDynamicGroupsDrawer
    {
        /// <summary>
        /// Groups cast from the flag cache once in the constructor, kept in the cache's order.
        /// </summary>
        private readonly List<GroupCache> groups;

        #region Construction
        public GroupsDrawer(FlagCache cache) : base(cache)
        {
            object[] cacheGroups = cache.GroupsAsArray;
            groups = new List<GroupCache>();
            foreach (object o in cacheGroups)
            {
                // Any entry that is not a GroupCache throws InvalidCastException here.
                groups.Add((GroupCache) o);
            }
        }
        #endregion

        #region Scope: Internal Methods
        /// <summary>
        ///     Die Gruppen auf dem Flag zeichnen
        /// </summary>
        internal override List<GroupDrawerResult> Draw(ContentControl window)
        {
            // Cycle makes Tab wrap from the last control back to the first inside this flag's
            // content instead of leaving it.
            KeyboardNavigation.SetTabNavigation(window, KeyboardNavigationMode.Cycle);
            return DrawColumns(window);
        }
        #endregion

        #region Scope: Private Methods
        #region Scope: Columns
        /// <summary>
        ///     Die Gruppen in Spalten aufteilen
        /// </summary>
        /// <param name="window">Das Window auf dem gezeichnet werden soll</param>
        /// <returns>-</returns>
        private List<GroupDrawerResult> DrawColumns(ContentControl window)
        {
            // PosColumn is 1-based, so its highest value is the column count. For example, groups
            // in columns 1 and 3 give three columns, and the middle one stays empty; a flag with
            // no groups gets no columns.
            int maxColumnCount = groups.Count == 0 ? 0 : groups.Max(g => g.PosColumn);
            Grid columnGrid = new Grid();
            window.Content = columnGrid;
            for (int i = 0; i < maxColumnCount; i++)
            {
                columnGrid.ColumnDefinitions.Add(new ColumnDefinition());
            }
            // A single row holds all the column grids side by side.
            columnGrid.RowDefinitions.Add(new RowDefinition());
            return DrawRows(columnGrid);
        }
        #endregion

        #region Scope: Rows
        /// <summary>
        ///     Die Gruppen in Zeilen aufteilen
        /// </summary>
        /// <param name="columnGrid">Die Spalten-Grid auf der gezeichnet werden soll</param>
        /// <returns>-</returns>
        private List<GroupDrawerResult> DrawRows(Grid columnGrid)
        {
            // The column count comes from DrawColumns, so DrawRows has to run on the grid that
            // method built.
            int maxColumnCount = columnGrid.ColumnDefinitions.Count;
            List<GroupDrawerResult> groupResults = new List<GroupDrawerResult>();
            for (int col = 0; col < maxColumnCount; col++)
            {
                Grid rowGrid = new Grid();
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition());
                Grid.SetColumn(rowGrid, col);
                Grid.SetRow(rowGrid, 0);
                columnGrid.Children.Add(rowGrid);
                // Grids inside this column that use matching SharedSizeGroup names size together,
                // so field columns can line up across the column's groups.
                Grid.SetIsSharedSizeScope(rowGrid, true);

                // PosColumn is 1-based while col is 0-based. Groups with PosColumn below 1 match
                // no column and produce no result.
                GroupCache[] columnGroups =
                    groups
                        .Where(g => g.PosColumn == col + 1)
                        .OrderBy(g => g.PosRow)
                        .ToArray();

                // The row index is the position in the sorted list, not PosRow itself: PosRow 2
                // and 5 land in rows 0 and 1. OrderBy is stable, so groups with equal PosRow keep
                // their cache order.
                for (int row = 0; row < columnGroups.Count(); row++)
                {
                    rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    GroupCache currentGroup = columnGroups[row];
                    Grid grid = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch };
                    grid.SetResourceReference(FrameworkElement.StyleProperty, "GroupGrid");

                    // For a framed group the GroupBox goes into the row grid, but elements are
                    // still drawn into the inner grid.
                    FrameworkElement container = grid;
                    if ( currentGroup.HasFrame )
                    {
                        GroupBox group = new GroupBox();
                        container = group;
                        group.Header = currentGroup.Label;

                        group.Content = grid;

                        group.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    }
                    Grid.SetColumn(container, 0);
                    Grid.SetRow(container, row);
                    rowGrid.Children.Add(container);

                    ElementsDrawer drawer = new ElementsDrawer(currentGroup);
                    var elementResults = drawer.Draw(grid);
                    // GroupContainer is the inner grid even when a GroupBox wraps it.
                    GroupDrawerResult result = new GroupDrawerResult(currentGroup) { GroupContainer = grid };
                    result.ElementResults.AddRange(elementResults);
                    groupResults.Add(result );
                }
            }
            return groupResults;
        }
        #endregion
        #endregion
    }
}
