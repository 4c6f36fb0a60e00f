using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.GridListView.Builders
{
	public class AttributeDefinitionGridListColumnBuilder : AttributeDefinitionGridListColumnBuilderBase
	{
		public AttributeDefinitionGridListColumnBuilder (IEnumerable<AttributeDefinition> availableAttributes)
		{
			AddAvailableColumns (availableAttributes);
		}

		/// <summary>
		/// Used only by Create, which returns a builder with no columns so callers can add them in
		/// stages.
		/// </summary>
		private AttributeDefinitionGridListColumnBuilder ()
		{

		}

		public static AttributeDefinitionGridListColumnBuilder Create()
		{
			return new AttributeDefinitionGridListColumnBuilder();
		}

		/// <summary>
		/// Looks up the column by StringId; an unknown id yields null, which the overload
		/// dereferences when it sets IncludeOption.
		/// </summary>
		public void SetDefaultColumn(string columnId, int? width = null)
		{
			AttributeGridListViewColumnDefinition column = ColumnDefinitions.FirstOrDefault(d => d.StringId == columnId);

			SetDefaultColumn(column, width);
		}

		/// <summary>
		/// The column of the property at the path (its id, or "ObjectPath.id" for a related item's
		/// property) becomes a default column, drawn with the given template when one is given.
		/// </summary>
		public override void SetDefaultColumnFromPropertyPath(string path, int? width = null, System.Windows.DataTemplate customTemplate = null)
		{
			var column = ColumnDefinitions.FirstOrDefault(d => d.StringId == path || d.ObjectPath + "." + d.StringId == path);

			SetDefaultColumn(column, width);
			if (customTemplate != null)
			{
				column.CustomTemplate = customTemplate;
			}
		}
	}
}
