/*
 * A fluent builder for DbContextExternalSelectAttributeDefinition. Each With, As and Set method
 * calls Invalidate, records one option and returns the builder for chaining. DoBuild creates the
 * definition from the select function, the base alias and the recorded options. It applies the
 * public id, digit count and precision only when they were set. AssertBuilder adds one rule on top
 * of the base checks: a from-part function must be present.
 */
using System;
using Languages;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM.Attribute
{
  public class DbContextExternalSelectAttributeDefinitionBuilder<TItem> : AttributeDefinitionBuilderBase<DbContextExternalSelectAttributeDefinition, DbContextExternalSelectAttributeDefinitionBuilder<TItem>>, IAttributeDefinitionBuilderFluent<DbContextExternalSelectAttributeDefinitionBuilder<TItem>>, IAttributeDefinitionBuilderFluentBasic<DbContextExternalSelectAttributeDefinitionBuilder<TItem>>
  {
    /// <summary>
    /// Maps a relation alias to the SQL select expression and is passed to the definition
    /// unchanged.
    /// </summary>
    private readonly Func<string, string> queryFunc;
    private readonly string baseRelationAlias;
    /// <summary>
    /// Optional at construction but required by AssertBuilder. Supply it through the four-argument
    /// constructor or WithFromPartFunc.
    /// </summary>
    private Func<string, string> fromPartFunc;
    private FormattableString labelFormat;
    private FormattableString descriptionFormat;
    private FormattableString helpTextFormat;
    private FormattableString longLabelFormat;
    private FormattableString attributeGroupFormat;
    private bool asReturning;
    private string publicId;
    private bool asDefaultIncludedInLoad;

    /// <summary>
    /// Leaves the from-part function null, so WithFromPartFunc must be called before building or
    /// AssertBuilder throws.
    /// </summary>
    public DbContextExternalSelectAttributeDefinitionBuilder(
      string stringId,
      Func<string, string> selectQueryFunc,
      string baseRelationAlias)
      : this(stringId, selectQueryFunc, baseRelationAlias, null)
    {
    }

    public DbContextExternalSelectAttributeDefinitionBuilder(
      string stringId,
      Func<string, string> selectQueryFunc,
      string baseRelationAlias,
      Func<string, string> fromPartFunc)
    {
      this.StringId = stringId;
      this.baseRelationAlias = baseRelationAlias;
      this.queryFunc = selectQueryFunc;
      this.fromPartFunc = fromPartFunc;
      // Label, description and group default to Language.Empty, while help text and long label
      // stay null until set.
      this.labelFormat = Language.Empty;
      this.descriptionFormat = Language.Empty;
      this.attributeGroupFormat = Language.Empty;
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> WithFromPartFunc(Func<string, string> fromPartFunc)
    {
      this.Invalidate();
      this.fromPartFunc = fromPartFunc;
      return this;
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> WithLabel(FormattableString labelFormat)
    {
      this.Invalidate();
      this.labelFormat = labelFormat;
      return this;
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> WithPublicId(string publicId)
    {
      this.Invalidate();
      this.publicId = publicId;
      return this;
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> WithDescription(FormattableString descriptionFormat)
    {
      this.Invalidate();
      this.descriptionFormat = descriptionFormat;
      return this;
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> WithHelpText(FormattableString helpTextFormat)
    {
      this.Invalidate();
      this.helpTextFormat = helpTextFormat;
      return this;
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> WithLongLabel(FormattableString longLabelFormat)
    {
      this.Invalidate();
      this.longLabelFormat = longLabelFormat;
      return this;
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> AsReturning()
    {
      // The parameterless forms of AsReturning and AsDefaultIncludedInLoad pass true to the bool
      // overloads.
      return this.AsReturning(true);
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> AsReturning(bool isReturning)
    {
      this.Invalidate();
      this.asReturning = isReturning;
      return this;
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> AsDefaultIncludedInLoad()
    {
      return this.AsDefaultIncludedInLoad(true);
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> AsDefaultIncludedInLoad(bool isDefaultIncludedInLoad)
    {
      this.Invalidate();
      this.asDefaultIncludedInLoad = isDefaultIncludedInLoad;
      return this;
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> WithGroupLabel(FormattableString groupLabelFormat)
    {
      this.Invalidate();
      this.attributeGroupFormat = groupLabelFormat;
      return this;
    }

    /// <summary>
    /// Volatility is judged on the new type, and SetVolatile is called only when that type is
    /// volatile; the new type then replaces the current one.
    /// </summary>
    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> WithAttributeType(AttributeType at)
    {
      if (this.IsVolatileAttributeType(at))
        this.SetVolatile();
      this.Invalidate();
      this.AttributeType = at;
      return this;
    }

    /// <summary>
    /// Wraps the data type in a new AttributeType and goes through the overload above, so the
    /// volatility check still runs.
    /// </summary>
    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> WithAttributeType(AttributeDataType unitType)
    {
      this.Invalidate();
      return this.WithAttributeType(new AttributeType(unitType));
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> WithVisibility(AttributeTypeVisibility visibility)
    {
      this.Invalidate();
      this.Visibility = new AttributeTypeVisibility?(visibility);
      return this;
    }

    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> SetNumberOfDigits(int numberOfDigits)
    {
      this.Invalidate();
      this.NumberOfDigits = new int?(numberOfDigits);
      return this;
    }

    /// <summary>
    /// Stored on the builder only. As the note in DoBuild says, AssertBuilder moves it into the
    /// attribute type, from which Precision is copied.
    /// </summary>
    public DbContextExternalSelectAttributeDefinitionBuilder<TItem> SetDecimalPrecision(int decimalPrecision)
    {
      this.Invalidate();
      this.DecimalPrecision = new int?(decimalPrecision);
      return this;
    }

    protected override DbContextExternalSelectAttributeDefinition DoBuild()
    {
      // The initializer assigns FromPartFunc, whose setter calls the function with the base alias
      // at once; AssertBuilder has already rejected a null function. When no help text was set,
      // the help text falls back to the description.
      DbContextExternalSelectAttributeDefinition definition = new DbContextExternalSelectAttributeDefinition(this.labelFormat, this.descriptionFormat, this.baseRelationAlias, this.queryFunc, this.StringId, this.AttributeType)
      {
        FromPartFunc = this.fromPartFunc,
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
      // Build's AssertBuilder has already put the configured DecimalPrecision into the attribute
      // type, so Precision takes it from there.
      if (this.DecimalPrecision.HasValue && definition.Precision != definition.AttributeType.DecimalPrecision)
        definition.Precision = definition.AttributeType.DecimalPrecision;
      return definition;
    }

    protected override void AssertBuilder()
    {
      base.AssertBuilder();
      // Checked before DoBuild because the definition evaluates this function as soon as it is
      // assigned.
      if (this.fromPartFunc == null)
        throw new OrmException("Missing from-part builder on DbContextExternalSelectAttributeDefinition." + this.StringId);
    }
  }
}
