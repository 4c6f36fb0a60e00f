/*
 * Declares how grid list columns are built from attribute definitions: a column set is fetched by
 * key, columns are mapped back to database attribute definitions, and a default column is set.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.GridListView.Builders
{
    public interface IAttributeDefinitionGridListColumnBuilderBase
    {
    	GridListViewColumnDefinitionsManager GetColumnDefinitions(string key);
    	IEnumerable<DbAttributeDefinition> GetAttributesForColumnDefinitions(IEnumerable<IGridListViewColumnDefinition> columns);
    	/// <summary>
    	/// Width is nullable, so a default column can be set without an explicit width.
    	/// </summary>
    	void SetDefaultColumn(AttributeDefinition attributeDefinition, int? width, System.Windows.DataTemplate template);
    }
}
