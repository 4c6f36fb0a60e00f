/*
 * Collects the settings of an entity list as a fluent builder: each method stores one setting and
 * returns the same instance. The constructor gives each setting a default that works as is, so a
 * list can be configured with only the calls it needs. The description and search functions are
 * stored in properties of the TypeParameters base type. By default, reloading uses the item
 * builder obtained from the factory passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.Lists
{
  public class ListParameters<TEntity> : TypeParameters<TEntity> where TEntity : DbParametricItem, new()
  {
    public ListParameters(IDbItemBuilderFactory factory)
    {
      SortProperty = null;
      // The default sort expression is the identity lambda entity => entity, so the entity itself
      // is the sort key. Because TEntity is a class, its body is assignable to object without a
      // conversion node.
      var xParam = Expression.Parameter(typeof(TEntity), "entity");
      SortExpression = Expression.Lambda<Func<TEntity, object>>(xParam, xParam);

      ColumnBuilderAction = propertyMapper =>
      {
      };

      // The default filter ignores the search text, sort and attributes and returns an empty list.
      FilterFactory = (s, sdc, attribs) => new List<TEntity>();
      // The factory is asked for the builder on each reload; the attribute collection is copied
      // into a list, and the third argument is passed as null.
      ReloadFactory = (items, attribs) => factory.Get<TEntity>().Reload(items, attribs.ToList(), null);

      // No entity is shown in italics by default.
      ItalicPredicate = x => false;

      LimitToList = new List<TEntity>();
    }

    public AttributeDefinition SortProperty { get; private set; }
    public Expression<Func<TEntity, object>> SortExpression { get; private set; }
    public Action<IColumnBuilder<TEntity>> ColumnBuilderAction { get; private set; }
    public Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>, IList<TEntity>> FilterFactory { get; private set; }
    public Action<IList<TEntity>, ICollection<AttributeDefinition>> ReloadFactory { get; private set; }
    public Func<TEntity, bool> ItalicPredicate { get; private set; }
    public List<TEntity> LimitToList { get; private set; }

    public ListParameters<TEntity> SortBy(AttributeDefinition sortProperty)
    {
      SortProperty = sortProperty;
      return this;
    }

    /// <summary>
    /// Unlike the other overload, this sets SortExpression and leaves SortProperty as it is; the
    /// two are independent settings.
    /// </summary>
    public ListParameters<TEntity> SortBy(Expression<Func<TEntity, object>> sortExpression)
    {
      SortExpression = sortExpression;
      return this;
    }

    public ListParameters<TEntity> DefaultColumns(Action<IColumnBuilder<TEntity>> columnBuilderAction)
    {
      ColumnBuilderAction = columnBuilderAction;
      return this;
    }

    public ListParameters<TEntity> FilterBy(Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>,
      IList<TEntity>> filterFactory)
    {
      FilterFactory = filterFactory;
      return this;
    }

    /// <summary>
    /// Writes the same FilterFactory as FilterBy, so whichever is called last applies.
    /// </summary>
    public ListParameters<TEntity> FilterByParameter(Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>,
      IList<TEntity>> filterFactory)
    {
      FilterFactory = filterFactory;
      return this;
    }

    public ListParameters<TEntity> ReloadBy(Action<IList<TEntity>, ICollection<AttributeDefinition>> reloadFactory)
    {
      ReloadFactory = reloadFactory;
      return this;
    }

    public ListParameters<TEntity> WithDescription(Func<TEntity, string> description)
    {
      DescriptionFunc = description;
      return this;
    }

    public ListParameters<TEntity> SearchBy(Func<TEntity, string, bool?> search)
    {
      SearchFunc = search;
      return this;
    }

    public ListParameters<TEntity> ItalicWhen(Func<TEntity, bool> italicPredicate)
    {
      ItalicPredicate = italicPredicate;
      return this;
    }

    public ListParameters<TEntity> LimitTo(List<TEntity> limitToList)
    {
      // The list is stored by reference, not copied.
      LimitToList = limitToList;
      return this;
    }
  }
}
