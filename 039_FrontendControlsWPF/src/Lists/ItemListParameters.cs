/*
 * Holds the settings of a database-backed item list as a fluent builder: each method stores one
 * value and returns the same instance, so calls can be chained. The constructor sets defaults for
 * the column action, search filter and default selection. The context filter, column saver key and
 * sort property stay null until they are set. The item property mapper is used only to turn a sort
 * expression into an attribute definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Frontend.Controls.WPF.Lists
{
  public class ItemListParameters<TItem> where TItem : DbParametricItem, new()
  {
    private readonly IItemPropertyMapper<TItem> itemPropertyMapper;

    /// <summary>
    /// Starts empty rather than null, so consumers can union it without a null check.
    /// </summary>
    public IEnumerable<DbAttributeDefinition> DbAttributeDefinitions { get; set; } = Enumerable.Empty<DbAttributeDefinition>();


    /// <summary>
    /// With the item type's own mapper (ItemPropertyMapperFactory.Create), for 011's lists that sort by an attribute.
    /// </summary>
    public ItemListParameters() : this(ItemPropertyMapperFactory.Create<TItem>())
    {
    }

    public ItemListParameters(IItemPropertyMapper<TItem> itemPropertyMapper)
    {
      this.itemPropertyMapper = itemPropertyMapper;
      // Default column setup does nothing, so invoking ColumnBuilderAction without configuring it
      // adds no columns.
      ColumnBuilderAction = columnBuilder =>
      {
      };

      // The default search ignores the text and yields a constant filter built from "TRUE".
      SearchFilterFunction = searchText => new DbFilter("TRUE");

      DefaultSelection = Enumerable.Empty<TItem>();
    }

    public Action<IColumnBuilder<TItem>> ColumnBuilderAction { get; private set; }
    public DbFilter ContextFilter { get; set; }
    public string ColumnSaverKey { get; private set; }
    public IEnumerable<TItem> DefaultSelection { get; private set; }
    public Func<string, DbFilter> SearchFilterFunction { get; private set; }
    public AttributeDefinition SortProperty { get; private set; }

    public ItemListParameters<TItem> DefaultColumns(Action<IColumnBuilder<TItem>> columnBuilderAction)
    {
      ColumnBuilderAction = columnBuilderAction;
      return this;
    }

    public ItemListParameters<TItem> DefineContextFilter(DbFilter contextFilter)
    {
      ContextFilter = contextFilter;
      return this;
    }

    public ItemListParameters<TItem> DefineDbAttributeDefinitions(IEnumerable<DbAttributeDefinition> dbAttributeDefinitions)
    {
      // Null or empty input is ignored, so the previous definitions are kept instead of cleared.
      if (!dbAttributeDefinitions.IsNullOrEmpty())
        DbAttributeDefinitions = dbAttributeDefinitions;

      return this;
    }

    public ItemListParameters<TItem> DefineColumnSaverKey(string columnSaverKey)
    {
      ColumnSaverKey = columnSaverKey;
      return this;
    }

    public ItemListParameters<TItem> DefineDefaultSelection(IEnumerable<TItem> defaultSelection)
    {
      DefaultSelection = defaultSelection;
      return this;
    }

    public ItemListParameters<TItem> SearchFilter(Func<string, DbFilter> searchFilterFunction)
    {
      SearchFilterFunction = searchFilterFunction;
      return this;
    }

    public ItemListParameters<TItem> SortBy(AttributeDefinition sortProperty)
    {
      SortProperty = sortProperty;
      return this;
    }

    public ItemListParameters<TItem> SortBy(Expression<Func<TItem, object>> sortExpression)
    {
      // Resolves the expression to the mapper's attribute definition. Both overloads write the
      // same property, so the last call wins.
      SortProperty = itemPropertyMapper.GetProperty(sortExpression);
      return this;
    }
  }
}
