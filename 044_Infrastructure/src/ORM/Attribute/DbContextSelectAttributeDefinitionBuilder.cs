/*
 * A fluent builder for DbContextSelectAttributeDefinition. Each With, As and Set method calls
 * Invalidate, records one option and returns the builder. BindTo can also bind the definition to
 * an item property and infer its type. DoBuild passes the select function, base alias, recorded
 * options and the optional PropertyInfo to the definition. Public id, digit count and precision
 * are applied only when set. Unlike the external builder, no from-part function is needed.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Languages;
using Infrastructure.Property.Model;

namespace Infrastructure.ORM.Attribute
{
  public class DbContextSelectAttributeDefinitionBuilder<TItem> : AttributeDefinitionBuilderBase<DbContextSelectAttributeDefinition, DbContextSelectAttributeDefinitionBuilder<TItem>>, IAttributeDefinitionBuilderFluent<DbContextSelectAttributeDefinitionBuilder<TItem>>, IAttributeDefinitionBuilderFluentBasic<DbContextSelectAttributeDefinitionBuilder<TItem>>
  {
    private readonly Func<string, string> queryFunc;
    private readonly string baseRelationAlias;
    private PropertyInfo propertyInfo;
    private FormattableString labelFormat;
    private FormattableString descriptionFormat;
    private FormattableString helpTextFormat;
    private FormattableString longLabelFormat;
    private FormattableString attributeGroupFormat;
    private bool asReturning;
    private string publicId;
    private bool asDefaultIncludedInLoad;

    /// <summary>
    /// Label, description and group default to Language.Empty. Help text, long label and the bound
    /// property stay null until set.
    /// </summary>
    public DbContextSelectAttributeDefinitionBuilder(
      string stringId,
      Func<string, string> selectQueryFunc,
      string baseRelationAlias)
    {
      this.StringId = stringId;
      this.baseRelationAlias = baseRelationAlias;
      this.queryFunc = selectQueryFunc;
      this.labelFormat = Language.Empty;
      this.descriptionFormat = Language.Empty;
      this.attributeGroupFormat = Language.Empty;
    }

    /// <summary>
    /// Takes the property from a lambda such as x =&gt; x.Price. Only when no attribute type is set
    /// yet does it derive one from the property's CLR type. So a type set earlier with
    /// WithAttributeType is kept, and one set later replaces the derived type.
    /// </summary>
    public DbContextSelectAttributeDefinitionBuilder<TItem> BindTo<TProperty>(
      Expression<Func<TItem, TProperty>> sourcePropertyLambda)
    {
      this.Invalidate();
      this.propertyInfo = ReflectionHelper.GetPropertyInfo<TItem, TProperty>(sourcePropertyLambda);
      if (this.AttributeType == null)
      {
        Type propertyType = this.propertyInfo.PropertyType;
        this.AttributeType = AttributeType.CreateFromSystemType(propertyType);
      }
      return this;
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> WithLabel(FormattableString labelFormat)
    {
      this.Invalidate();
      this.labelFormat = labelFormat;
      return this;
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> WithPublicId(string publicId)
    {
      this.Invalidate();
      this.publicId = publicId;
      return this;
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> WithDescription(FormattableString descriptionFormat)
    {
      this.Invalidate();
      this.descriptionFormat = descriptionFormat;
      return this;
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> WithHelpText(FormattableString helpTextFormat)
    {
      this.Invalidate();
      this.helpTextFormat = helpTextFormat;
      return this;
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> WithLongLabel(FormattableString longLabelFormat)
    {
      this.Invalidate();
      this.longLabelFormat = longLabelFormat;
      return this;
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> AsReturning()
    {
      return this.AsReturning(true);
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> AsReturning(bool isReturning)
    {
      this.Invalidate();
      this.asReturning = isReturning;
      return this;
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> AsDefaultIncludedInLoad()
    {
      return this.AsDefaultIncludedInLoad(true);
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> AsDefaultIncludedInLoad(bool isDefaultIncludedInLoad)
    {
      this.Invalidate();
      this.asDefaultIncludedInLoad = isDefaultIncludedInLoad;
      return this;
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> WithGroupLabel(FormattableString groupLabelFormat)
    {
      this.Invalidate();
      this.attributeGroupFormat = groupLabelFormat;
      return this;
    }

    /// <summary>
    /// Volatility is judged on the new type, and SetVolatile is called only when that type is
    /// volatile.
    /// </summary>
    public DbContextSelectAttributeDefinitionBuilder<TItem> WithAttributeType(AttributeType at)
    {
      if (this.IsVolatileAttributeType(at))
        this.SetVolatile();
      this.Invalidate();
      this.AttributeType = at;
      return this;
    }

    /// <summary>
    /// Wraps the data type in a new AttributeType and goes through the overload above, so the
    /// volatility check still applies.
    /// </summary>
    public DbContextSelectAttributeDefinitionBuilder<TItem> WithAttributeType(AttributeDataType unitType)
    {
      this.Invalidate();
      return this.WithAttributeType(new AttributeType(unitType));
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> WithVisibility(AttributeTypeVisibility visibility)
    {
      this.Invalidate();
      this.Visibility = new AttributeTypeVisibility?(visibility);
      return this;
    }

    public DbContextSelectAttributeDefinitionBuilder<TItem> SetNumberOfDigits(int numberOfDigits)
    {
      this.Invalidate();
      this.NumberOfDigits = new int?(numberOfDigits);
      return this;
    }

    /// <summary>
    /// Stored on the builder only. As the note in DoBuild says, AssertBuilder moves it into the
    /// attribute type.
    /// </summary>
    public DbContextSelectAttributeDefinitionBuilder<TItem> SetDecimalPrecision(int decimalPrecision)
    {
      this.Invalidate();
      this.DecimalPrecision = new int?(decimalPrecision);
      return this;
    }

    protected override DbContextSelectAttributeDefinition DoBuild()
    {
      // With no BindTo call, propertyInfo is null and the definition is built unbound. When no
      // help text was set, the help text falls back to the description.
      DbContextSelectAttributeDefinition definition = new DbContextSelectAttributeDefinition(this.labelFormat, this.descriptionFormat, this.baseRelationAlias, this.queryFunc, this.StringId, this.AttributeType, this.propertyInfo)
      {
        IsReturningAttribute = this.asReturning,
        HelpTextFormat = this.helpTextFormat ?? this.descriptionFormat,
        AttributeGroupFormat = this.attributeGroupFormat,
        LongLabelFormat = this.longLabelFormat
      };
      // Stays false unless AsDefaultIncludedInLoad was called with true.
      definition.IsDefaultIncludedInLoad = this.asDefaultIncludedInLoad;
      // A null or empty public id leaves the definition's own PublicId in effect.
      if (!string.IsNullOrEmpty(this.publicId))
        definition.OverridePublicId(this.publicId);
      // Only an explicitly set digit count replaces the definition's default.
      if (this.NumberOfDigits.HasValue)
        definition.NumberOfDigits = this.NumberOfDigits.Value;
      // Build's AssertBuilder has already put the configured value into the attribute type, so
      // Precision takes it from there.
      if (this.DecimalPrecision.HasValue && definition.Precision != definition.AttributeType.DecimalPrecision)
        definition.Precision = definition.AttributeType.DecimalPrecision;
      return definition;
    }
  }
}
