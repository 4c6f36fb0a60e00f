/*
 * Describes a selected value whose SQL expression is built from a relation alias, optionally bound
 * to a property of the item class. When bound, CreateAttribute returns a DbPropertyAttribute, so
 * the value lives in that property; otherwise the plain DbAttribute from the base is used. The
 * inherited SelectAttrib uses the base alias. GetSelectAttrib and GetSelectAs rebuild the
 * expression and alias for any other alias.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Languages;
using Infrastructure.Property.Model;

namespace Infrastructure.ORM.Attribute
{
  public class DbContextSelectAttributeDefinition : DbSelectAttributeDefinition, IContextDbAttributeDefinition, IBoundProperty, ICanBindProperty, IDbReturningAttributeDefinition, IPersistedAttribute
  {
    private readonly Func<string, string> queryFunc;

    public DbContextSelectAttributeDefinition(FormattableString labelFormat, string baseRelationAlias, Func<string, string> selectQueryFunc, string selectAsId, AttributeType attributeType)
      : this(labelFormat, Language.Empty, baseRelationAlias, selectQueryFunc, selectAsId, attributeType)
    {
      this.queryFunc = selectQueryFunc;
    }

    /// <summary>
    /// Used by the builder to attach the PropertyInfo taken in BindTo. A null PropertyInfo leaves
    /// the definition unbound.
    /// </summary>
    internal DbContextSelectAttributeDefinition(FormattableString labelFormat, FormattableString labelDescriptionFormat, string baseRelationAlias, Func<string, string> selectQueryFunc, string selectAsId, AttributeType attributeType, PropertyInfo propertyInfo)
      : this(labelFormat, labelDescriptionFormat, baseRelationAlias, selectQueryFunc, selectAsId, attributeType)
    {
      this.PropertyInfo = propertyInfo;
    }

    /// <summary>
    /// Evaluates the select function with the base alias to produce the inherited SelectAttrib.
    /// </summary>
    private DbContextSelectAttributeDefinition(FormattableString labelFormat, FormattableString labelDescriptionFormat, string baseRelationAlias, Func<string, string> selectQueryFunc, string selectAsId, AttributeType attributeType)
      : base(labelFormat, labelDescriptionFormat, selectQueryFunc(baseRelationAlias), selectAsId, attributeType)
    {
      this.queryFunc = selectQueryFunc;
    }

    public PropertyInfo PropertyInfo { get; private set; }

    public bool IsBound
    {
      get
      {
        return this.PropertyInfo != null;
      }
    }

    public string GetSelectAttrib(string relationAlias)
    {
      return this.queryFunc(relationAlias);
    }

    public string GetSelectAs(string relationAlias)
    {
      // Alias "o" with SelectAs "total" gives "o_total".
      return string.Format("{0}_{1}", relationAlias, this.SelectAs);
    }

    public bool IsBoundTo(PropertyInfo propertyInfo)
    {
      // Compares by property name only, so any PropertyInfo with the same name counts as bound.
      if (this.PropertyInfo != null)
        return propertyInfo.Name == this.PropertyInfo.Name;
      return false;
    }

    public override IValueAttribute CreateAttribute(DbParametricItem forItem)
    {
      if (this.PropertyInfo != null)
        return new DbPropertyAttribute(this, forItem);
      return base.CreateAttribute(forItem);
    }
  }
}
