/*
 * Stores and restores a grid list's column layout in a registry key chosen by tag. The ids and
 * widths of the included columns are saved as two parallel multi-string values, and the sort
 * column as one string. Ids are written as ObjectPath.StringId when a path exists. Loading
 * tolerates duplicate ids and missing or unparsable widths. The sort-column lookup falls back from
 * the full stored id to its last path segment.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Infrastructure.Extensions;
using Frontend.Controls.WPF.GridListView;
using Microsoft.Win32;


namespace Desktop.Common.Lists.Saver
{
   public class ListSettingsRegistryPersister : IListSettingsRegistryPersister
   {
      /// <summary>
      /// These are value names inside the tag's key; the two arrays share indices, so widths[i]
      /// belongs to columns[i].
      /// </summary>
      public const string ColumnsKeyName = "columns";
      public const string WidthsKeyName = "widths";
      private const string SortColumnKeyName = "sortby";

      private readonly IRegistryProxy registryProxy;

      public ListSettingsRegistryPersister(IRegistryProxy registryProxy)
      {
         this.registryProxy = registryProxy;
      }

      public void SaveColumnsAndWidth(string tag, IList<IGridListViewColumnDefinition> definitions)
      {
         var key = registryProxy.GetRegistryKey(tag);

         // Example: two columns with StringId "number", at positions 4 and 1, keep only the first
         // one in list order. The survivors are then sorted by CurrentPosition.
         var visibleColumnsSortedByPosition = definitions
            .Where(d => d.IsIncluded)
            .GroupBy(d => d.StringId) // Separate duplicates from overlapping properties on sub items
            .Select(d => d.First())
            .OrderBy(d => d.CurrentPosition)
            .AsList();

         // With ObjectPath "article" and StringId "articleNumber", the id is
         // "article.articleNumber". Widths use the invariant culture so the stored text does not
         // depend on locale.
         var ids = visibleColumnsSortedByPosition.Select(d => (d.HasObjectPath ? d.ObjectPath + "." : string.Empty) + d.StringId).ToArray();
         var widths = visibleColumnsSortedByPosition.Select(d => d.CurrentWidth.ToString(CultureInfo.InvariantCulture)).ToArray();

         key.SetValueMultiString(ColumnsKeyName, ids);
         key.SetValueMultiString(WidthsKeyName, widths);
      }

      public void SaveSortColumn(string tag, IGridListViewColumnDefinition definition, ListSortDirection direction)
      {
         var key = registryProxy.GetRegistryKey(tag);
         // Stored as e.g. "article.articleNumber Ascending". LoadSortColumn splits on the space,
         // so an id containing a space fails to load.
         var serializedSortColum = FormatColumnDefinition(definition) + " " + direction;
         key.SetValue(SortColumnKeyName, serializedSortColum, RegistryValueKind.String);
      }

      public SortColumn LoadSortColumn(string tag, IList<IGridListViewColumnDefinition> fromDefinitions)
      {
         var key = registryProxy.GetRegistryKey(tag);
         var serializedSortColumn = key.GetStringValue(SortColumnKeyName);
         // A missing or malformed value gives a SortColumn with no definition set.
         if (serializedSortColumn == null)
         {
            return new SortColumn();
         }

         var split = serializedSortColumn.Split(' ');
         if (split.Length != 2)
         {
            return new SortColumn();
         }

         var sortColumn = fromDefinitions.FirstOrDefault(col => col.StringId == split[0]);
         if (sortColumn == null)
         {
            // In case of nested object we have "article.articleNumber" as a stringId. We want to check before if we have this stringId.
            // If we don't find it, we'll search for a column with stringId "articleNumber".
            var stringIdSplitByPath = split[0].Split('.');
            sortColumn = fromDefinitions.FirstOrDefault(col => col.StringId == stringIdSplitByPath.Last());
         }

         // Any text other than "Ascending", including "ascending", loads as Descending.
         var direction = split[1] == "Ascending" ? ListSortDirection.Ascending : ListSortDirection.Descending;
         return new SortColumn { Definition = sortColumn, Direction = direction };
      }

      public IEnumerable<RegistryColumnValue> LoadDefaults(string tag)
      {
         var key = registryProxy.GetRegistryKey(tag);
         // Nothing stored yet means no defaults.
         if (key == null)
         {
            return Enumerable.Empty<RegistryColumnValue>();
         }

         var ids = key.GetValueMultiString(ColumnsKeyName).ToList();
         if (ids.Empty())
         {
            return Enumerable.Empty<RegistryColumnValue>();
         }

         var widths = key.GetValueMultiString(WidthsKeyName).ToList();

         var registryDefaults = new Dictionary<string, RegistryColumnValue>(System.StringComparer.Ordinal);
         // Example: ids ["a", "b", "a"] with widths ["120"] give a=120 and b=DefaultWidth, since
         // there is no width at index 1. The second "a" is skipped.
         ids.ForEach((id, i) =>
         {
            if (registryDefaults.ContainsKey(id))
            {
               return;
            }

            var width = ColumnDefaultValues.DefaultWidth;
            int parsedWidth;
            // Keeps the default when the widths list is shorter than the ids or the text is not an
            // integer.
            if (widths.Count >= i + 1 && int.TryParse(widths[i], out parsedWidth))
            {
               width = parsedWidth;
            }

            registryDefaults.Add(id, new RegistryColumnValue(id, width));
         });

         return registryDefaults.Values.ToList();
      }

      public void DeleteColumnsAndWidth(string tag)
      {
         var key = registryProxy.GetRegistryKey(tag);
         // With false, removing a value that is absent does not throw.
         key.DeleteValue(ColumnsKeyName, false);
         key.DeleteValue(WidthsKeyName, false);
      }

      public void Delete(string tag)
      {
         // Removes the same two values as DeleteColumnsAndWidth; the sort-column value is left in
         // place.
         var key = registryProxy.GetRegistryKey(tag);
         key.DeleteValue(ColumnsKeyName, false);
         key.DeleteValue(WidthsKeyName, false);
      }

      private string FormatColumnDefinition(IGridListViewColumnDefinition definition)
      {
         // Produces the same path-prefixed format as the ids in SaveColumnsAndWidth, but tests for
         // an empty ObjectPath instead of HasObjectPath.
         return (string.IsNullOrEmpty(definition.ObjectPath) ? string.Empty : definition.ObjectPath + ".") + definition.StringId;
      }
   }
}
