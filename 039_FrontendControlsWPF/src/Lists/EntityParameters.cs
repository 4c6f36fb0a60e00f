/*
 * Holds the settings for an entity list in fluent form: the constructor fills every setting with a
 * harmless default, and each method replaces one setting and returns the same instance so calls
 * chain. The setters are private, so after construction only these chain methods change the
 * values. ItemsListViewModel reads the sort settings, the column builder and the reload action.
 * DescriptionFunc and SearchFunc are inherited from TypeParameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Frontend.Controls.WPF.Lists
{
   public class EntityParameters<TEntity> : TypeParameters<TEntity> where TEntity : DbParametricItem, new()
   {
      private readonly IDbItemMapperBuilderFactory factory;

      public EntityParameters(IDbItemMapperBuilderFactory factory)
      {
         this.factory = factory;
         SortProperty = null;
         // The default sort expression is the identity lambda entity => entity.
         var entityParam = Expression.Parameter(typeof(TEntity), "entity");
         SortExpression = Expression.Lambda<Func<TEntity, object>>(entityParam, entityParam);
         // The no-op default adds no default columns.
         ColumnBuilderAction = propertyMapper => { };
         // The default filter ignores the search text, sort and attributes and returns an empty
         // list.
         FilterFactory = (s, sdc, attribs) => new List<TEntity>();
         ReloadFactory = (items, attribs) =>
         {
             // The default reload captures the constructor's factory and copies the attributes
             // into a new list before calling Reload.
             factory.Get<TEntity>().Reload(items, attribs.ToList());
         };
         // By default no entity is shown italic; the default limit list is empty.
         ItalicPredicate = x => false;
         LimitToList = new List<TEntity>();
      }
      public AttributeDefinition SortProperty { get; private set; }
      public Expression<Func<TEntity, object>> SortExpression { get; private set; }
      public Action<ColumnBuilder<TEntity>> ColumnBuilderAction { get; private set; }
      public Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>, IList<TEntity>> FilterFactory { get; private set; }
      public Action<IList<TEntity>, ICollection<AttributeDefinition>> ReloadFactory { get; private set; }
      public Func<TEntity, bool> ItalicPredicate { get; private set; }
      public List<TEntity> LimitToList { get; private set; }

      /// <summary>
      /// ItemsListViewModel uses this property when it is non-null, ahead of SortExpression.
      /// </summary>
      public EntityParameters<TEntity> SortBy(AttributeDefinition sortProperty)
      {
         SortProperty = sortProperty;
         return this;
      }

      /// <summary>
      /// This expression is only used when SortProperty is null.
      /// </summary>
      public EntityParameters<TEntity> SortBy(Expression<Func<TEntity, object>> sortExpression)
      {
         SortExpression = sortExpression;
         return this;
      }

      public EntityParameters<TEntity> DefaultColumns(Action<ColumnBuilder<TEntity>> columnBuilderAction)
      {
         ColumnBuilderAction = columnBuilderAction;
         return this;
      }

      public EntityParameters<TEntity> FilterBy(Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>, IList<TEntity>> filterFactory)
      {
         FilterFactory = filterFactory;
         return this;
      }

      public EntityParameters<TEntity> ReloadBy(Action<IList<TEntity>, ICollection<AttributeDefinition>> reloadFactory)
      {
         ReloadFactory = reloadFactory;
         return this;
      }

      public EntityParameters<TEntity> WithDescription(Func<TEntity, string> description)
      {
         DescriptionFunc = description;
         return this;
      }

      public EntityParameters<TEntity> SearchBy(Func<TEntity, string, bool?> search)
      {
         SearchFunc = search;
         return this;
      }
      public EntityParameters<TEntity> ItalicWhen(Func<TEntity, bool> italicPredicate)
      {
         ItalicPredicate = italicPredicate;
         return this;
      }

      public EntityParameters<TEntity> LimitTo(List<TEntity> limitToList)
      {
         LimitToList = limitToList;
         return this;
      }
   

   }
}
