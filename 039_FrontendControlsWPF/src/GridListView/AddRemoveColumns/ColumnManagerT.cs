/*
 * Builds grid column definitions for one entity type from attribute descriptors, extending the
 * shared ColumnManager. A filter manager and an object path are registered after construction; the
 * path shapes column ids, and filters are fetched only when a column first needs them.
 */
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
	internal class ColumnManagerT<TEntity> : ColumnManager, IColumnManagerT<TEntity>
		where TEntity : DbParametricItem
	{
		private readonly IAttributeDataProvider<TEntity> attributeDataProvider;
		private IColumnFilterManager<TEntity> filterManager;
		/// <summary>
		/// Empty means no path prefix, so ids are used as given.
		/// </summary>
		private string objectPath = string.Empty;

		public ColumnManagerT (IColumnPersisterManager persisterManager, IAttributeDataProvider<TEntity> attributeDataProvider, IAttributePickerService attributePickerService)
			: base (persisterManager, attributeDataProvider, attributePickerService)

		{
			this.attributeDataProvider = attributeDataProvider;
		}

		public void RegisterColumnFilterManager (IColumnFilterManager<TEntity> newFilterManager)
		{
			filterManager = newFilterManager;
		}

		public void RegisterObjectPath (string objectPath)
		{
			this.objectPath = objectPath;
		}

		public IAttributeDataProvider<TEntity> GetAttributeDataProvider ()
		{
			return attributeDataProvider;
		}

		protected override IGridListViewColumnDefinition CreateColumnFromDescriptor (IAttributeDescriptor descriptor)
		{
			// The filter list is lazy, so filterManager only has to be registered before a
			// column's filters are first read, not before the column is built.
			var column = AttributeGridListViewColumnDefinition.CreateFromDefinitionWithoutContext (descriptor.Attribute, descriptor.GroupName, "", "", "", objectPath, new Lazy<FiltersViewModel> (() => new FiltersViewModel (filterManager.GetApplicableFilters (descriptor.StringId))), "");

			if (ColumnHeaderOverrides.ContainsKey (descriptor.StringId))
				column.Label = ColumnHeaderOverrides [descriptor.StringId];

			return column;
		}

		protected override string GetStringId (IDefaultGridListViewColumnInfo defaultInfo)
		{
			var prefix = objectPath + ".";
			// Strips a case-insensitive path prefix: with objectPath "Order", "order.Date" becomes
			// "Date"; ids lacking the prefix are returned unchanged.
			if (string.IsNullOrEmpty (objectPath) || !defaultInfo.StringId.StartsWith (prefix, StringComparison.OrdinalIgnoreCase))
				return defaultInfo.StringId;
			return defaultInfo.StringId.Substring (prefix.Length);
		}
	}
}
