/*
 * Adds attribute-type checks to the fluent build. Before each Build the type must have been set.
 * Any Visibility or DecimalPrecision given to the builder is then applied through
 * AttributeType.Mutate, whose result replaces the stored AttributeType.
 */
using System;
using Infrastructure.Extensions;
using Infrastructure.Units;

namespace Infrastructure.ORM.Attribute
{
  public abstract class AttributeDefinitionBuilderBase<TDefinition, TFluent>
    : AttributeDefinitionBuilderFluentBasicBase<TDefinition, TFluent>
    where TDefinition : class
    where TFluent : AttributeDefinitionBuilderBase<TDefinition, TFluent>
  {
    internal string StringId { get; private protected set; }
    internal AttributeType AttributeType { get; private protected set; }

    protected AttributeTypeVisibility? Visibility { get; set; }

    protected int? NumberOfDigits { get; set; }
    protected int? DecimalPrecision { get; set; }

    /// <summary>
    /// The Hidden and Password data types count as volatile; every other data type does not.
    /// </summary>
    protected bool IsVolatileAttributeType(AttributeType attributeType)
    {
      switch (attributeType.DataType)
      {
        case AttributeDataType.Hidden:
        case AttributeDataType.Password:
          return true;

        default:
          return false;
      }
    }

    protected override void AssertBuilder()
    {
      base.AssertBuilder();
      // Runs on every Build, so a missing type fails even when a cached result would be returned.
      BuildAndValidateAttributeType();
    }

    protected override void AssertShouldBeVolatile()
    {
    }

    private AttributeType BuildAndValidateAttributeType()
    {
      if (AttributeType == null)
      {
        throw new OrmException($"No attribute type defined! Must be set explicitly for attribute: '{StringId}'");
      }

      if (Visibility != null)
      {
        // Visibility is applied first and DecimalPrecision is applied to that result, each
        // replacing AttributeType.
        AttributeType = AttributeType.Mutate(visibility: Visibility.Value);
      }

      if (DecimalPrecision != null)
      {
        AttributeType = AttributeType.Mutate(decimalPrecision: DecimalPrecision.Value);
      }

      return AttributeType;
    }
  }
}
