/*
 * Specializes the column manager for one entity type. Columns built from descriptors carry the
 * registered object path and a filters view model that is created lazily from the registered
 * filter manager. Stored default ids that start with the object path and a dot have that prefix
 * removed before the descriptor lookup.
 */
using System;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
	internal class ColumnManager<TEntity> : ColumnManager, IColumnManager<TEntity>
		where TEntity : DbParametricItem
	{
		private readonly IAttributeDataProvider<TEntity> attributeDataProvider;
		private IColumnFilterManager<TEntity> filterManager;
		private string objectPath = string.Empty;

		public ColumnManager(IColumnPersisterManager persisterManager, IAttributeDataProvider<TEntity> attributeDataProvider, IAttributePickerService attributePickerService) : base(persisterManager, attributeDataProvider, attributePickerService)
		{
			this.attributeDataProvider = attributeDataProvider;
		}

		public void RegisterColumnFilterManager(IColumnFilterManager<TEntity> newFilterManager)
		{
			filterManager = newFilterManager;
		}

		public void RegisterObjectPath(string objectPath)
		{
			this.objectPath = objectPath;
		}

		/// <summary>
		/// Hides the base method. A reference typed as the base class gets the same object, but
		/// untyped.
		/// </summary>
		public new IAttributeDataProvider<TEntity> GetAttributeDataProvider() => attributeDataProvider;

		protected override IGridListViewColumnDefinition CreateColumnFromDescriptor(IAttributeDescriptor descriptor)
		{
			// The filter manager is read only when the lazy value is first created. It may be
			// registered after the columns are built, but it must be set before their filters are
			// used.
			var columnDefinition = new AttributeGridListViewColumnDefinition(
				descriptor, objectPath, new Lazy<FiltersViewModel>(() => new FiltersViewModel(filterManager.GetApplicableFilters(descriptor.StringId))));
			if (ColumnHeaderOverrides.ContainsKey(descriptor.StringId))
			{
				columnDefinition.Label = ColumnHeaderOverrides[descriptor.StringId];
			}
			return columnDefinition;
		}

		protected override string GetStringId(IDefaultGridListViewColumnInfo defaultInfo)
		{
			string stringIdWithoutPrefix = objectPath + ".";
			// With objectPath "Order", "order.Number" becomes "Number", since the match ignores
			// case. An empty path leaves every id unchanged.
			if (!string.IsNullOrEmpty(objectPath) && defaultInfo.StringId.StartsWith(stringIdWithoutPrefix, StringComparison.OrdinalIgnoreCase))
			{
				return defaultInfo.StringId.Substring(stringIdWithoutPrefix.Length);
			}
			return defaultInfo.StringId;
		}
	}
}
