/*
 * Stores and restores grid list layouts in the registry, with one key per tag obtained through
 * IRegistryProxy. A layout has two parallel multi-string values, column ids and widths, covering
 * the included columns in display order. A third, single string value holds the sort column and
 * its direction. Column ids are written as ObjectPath.StringId when a path exists, and loading the
 * sort column matches the full id first and then only its last dotted segment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Frontend.Controls.WPF.GridListView;
using Infrastructure.Extensions;
using Microsoft.Win32;

namespace Desktop.Common.Lists.Saver
{
    public class GridListViewRegistrySaver : IGridListViewUserSaver, IGridListViewSaver
    {
        private const string ColumnsKeyName = "columns";
        private const string WidthsKeyName = "widths";
        private const string SortColumnKeyName = "sortby";
        private readonly IRegistryProxy registryProxy;

        public GridListViewRegistrySaver(IRegistryProxy registryProxy)
        {
            this.registryProxy = registryProxy;
        }

        public void SaveColumnsAndWidth(string tag, IList<IGridListViewColumnDefinition> definitions)
        {
            var rootKey = registryProxy.GetRegistryKey(tag);

            // Only included columns are stored, ordered by their current position, so the index in
            // both arrays is the display index. For example, Number at position 0 with ObjectPath
            // "Article" and Name at position 1 give columns {"Article.Number", "Name"}.
            var orderedIncludedDefinitions = definitions.Where(d => d.IsIncluded).OrderBy(d => d.CurrentPosition).AsList();

            var columnValues = orderedIncludedDefinitions.Select(d => (d.HasObjectPath ? d.ObjectPath + "." : string.Empty) + d.StringId).ToArray();
            // Widths use the invariant culture, so the stored text does not depend on the user's
            // number format.
            var widthValues = orderedIncludedDefinitions.Select(d => d.CurrentWidth.ToString(CultureInfo.InvariantCulture)).ToArray();

            rootKey.SetValueMultiString(ColumnsKeyName, columnValues);
            rootKey.SetValueMultiString(WidthsKeyName, widthValues);
        }

        public void SaveSortColumn(string tag, IGridListViewColumnDefinition definition, ListSortDirection direction)
        {
            var rootKey = registryProxy.GetRegistryKey(tag);

            var definitionValue = FormatColumnDefinition(definition);
            // Stored as the id, a space and the enum name, for example "Article.Number
            // Descending".
            var combinedValue = definitionValue + " " + direction;

            rootKey.SetValue(SortColumnKeyName, combinedValue, RegistryValueKind.String);
        }

        private string FormatColumnDefinition(IGridListViewColumnDefinition definition)
        {
            return (string.IsNullOrEmpty(definition.ObjectPath) ? string.Empty : definition.ObjectPath + ".") + definition.StringId;
        }

        public SortColumn LoadSortColumn(string tag, IList<IGridListViewColumnDefinition> fromDefinitions)
        {
            var rootKey = registryProxy.GetRegistryKey(tag);

            var sortColumn = rootKey.GetStringValue(SortColumnKeyName);
            // When nothing is stored the result is an empty SortColumn.
            if (sortColumn == null)
                return new SortColumn();

            var split = sortColumn.Split(' ');
            // Any value that doesn't split into exactly two parts, such as an id that contains a
            // space, also gives an empty SortColumn.
            if (split.Length != 2)
                return new SortColumn();

            var definition = fromDefinitions.FirstOrDefault(col => col.StringId == split[0]);
            // When no exact match is found, the lookup retries with the part after the last dot,
            // so "Article.Number" finds a column whose StringId is "Number". Definition can still
            // end up null.
            if (definition == null)
            {
                var stringIdSplitByPath = split[0].Split('.');
                definition = fromDefinitions.FirstOrDefault(col => col.StringId == stringIdSplitByPath.Last());
            }

            // Any text other than "Ascending" is read as Descending.
            var direction = split[1] == "Ascending" ? ListSortDirection.Ascending : ListSortDirection.Descending;

            return new SortColumn
            {
                Definition = definition,
                Direction = direction,
            };
        }

        public IEnumerable<RegistryColumnValue> LoadDefaults(string tag)
        {
            var rootKey = registryProxy.GetRegistryKey(tag);
            if (rootKey == null)
                return Enumerable.Empty<RegistryColumnValue>();

            var columns = rootKey.GetValueMultiString(ColumnsKeyName).ToList();
            // With no stored columns, nothing is returned and the widths are not read.
            if (columns.Empty())
                return Enumerable.Empty<RegistryColumnValue>();
            var widths = rootKey.GetValueMultiString(WidthsKeyName).ToList();

            var registryDefaults = new List<RegistryColumnValue>();
            columns.ForEach((col, i) =>
            {
                int width;
                // Relies on widths holding an entry for each column, as SaveColumnsAndWidth writes
                // them. Text that isn't an integer, such as "120.5", falls back to
                // ColumnDefaultValues.DefaultWidth.
                if (!int.TryParse(widths[i], out width))
                {
                    registryDefaults.Add(new RegistryColumnValue(col, ColumnDefaultValues.DefaultWidth));
                }
                else
                {
                    registryDefaults.Add(new RegistryColumnValue(col, width));
                }
            });

            return registryDefaults.ToList();
        }

        public void LoadSortColumn(string tag, IGridListViewColumnDefinition fromDefinition)
        {
            throw new NotImplementedException();
        }

        public void DeleteColumnsAndWidth(string tag)
        {
            var rootKey = registryProxy.GetRegistryKey(tag);
            // The false argument keeps a missing value from raising an error, and the stored sort
            // column is left in place.
            rootKey.DeleteValue(ColumnsKeyName, false);
            rootKey.DeleteValue(WidthsKeyName, false);
        }

        public void Delete(string tag)
        {
            // Removes the same two values as DeleteColumnsAndWidth, and the stored sort column
            // stays.
            var rootKey = registryProxy.GetRegistryKey(tag);
            rootKey.DeleteValue(ColumnsKeyName, false);
            rootKey.DeleteValue(WidthsKeyName, false);
        }
    }
}
