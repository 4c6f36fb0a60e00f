/*
 * Groups extension methods over IAttributeDefinition and AttributeDefinition. The dynamic GUI
 * helpers look for a RelatedDbAttributeDefinitionProxy whose related object definition is an
 * IDynGuiAttributeDefinition. If it is not one, the As-variant returns null and the Get-variants
 * throw. Further helpers answer null, key and property-binding questions and pick a label. The
 * Override helpers set the protected internal metadata of a definition and return it typed for
 * chaining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.DynGUI;
using Infrastructure.ORM.Attribute;
using Infrastructure.Extensions;

namespace Infrastructure.ORM.Attribute
{
  public static class AttributeDefinitionExtensions
  {
    public static bool IsDynGui(this IAttributeDefinition def)
    {
      def.ThrowIfNull(nameof(def));

      RelatedDbAttributeDefinitionProxy relationProxy = def as RelatedDbAttributeDefinitionProxy;
      if (relationProxy == null)
      {
        return false;
      }

      // Only a relation proxy to a dynamic GUI definition qualifies; any other definition gives
      // false.
      return relationProxy.RelatedObjectDefinition is IDynGuiAttributeDefinition;
    }

    public static IFieldDefinition AsDynGui(this IAttributeDefinition def)
    {
      def.ThrowIfNull(nameof(def));

      RelatedDbAttributeDefinitionProxy relationProxy = def as RelatedDbAttributeDefinitionProxy;
      if (relationProxy == null)
      {
        return null;
      }

      // Returns null both for definitions that are not proxies and for proxies to other kinds of
      // related definition.
      return (relationProxy.RelatedObjectDefinition as IDynGuiAttributeDefinition)?.Field;
    }

    public static IDynGuiAttributeDefinition GetDynGuiRelationDefinition(this IAttributeDefinition def)
    {
      def.ThrowIfNull(nameof(def));

      if(!def.IsDynGui())
      {
        throw new ArgumentException("Attribute definition is not a dynamic gui attribute");
      }

      // IsDynGui has already confirmed both the proxy type and the related definition type, so
      // these casts match.
      return (IDynGuiAttributeDefinition)((RelatedDbAttributeDefinitionProxy)def).RelatedObjectDefinition;
    }

    public static IFieldDefinition GetDynGuiFieldDefinition(this IAttributeDefinition def)
    {
      def.ThrowIfNull(nameof(def));

      if(!def.IsDynGui())
      {
        throw new ArgumentException("Attribute definition is not a dynamic gui attribute");
      }

      return (def.GetDynGuiRelationDefinition()).Field;
    }

    /// <summary>
    /// Checks if the attribute may contain null values.
    /// Only a <see cref="DbValueAttributeDefinition"/> that does not replace empty values with null can not contain null.
    /// </summary>
    public static bool AllowNull(this IAttributeDefinition def)
    {
      def.ThrowIfNull(nameof(def));
      var valDef = def as DbValueAttributeDefinition;
      // Any definition that is not a DbValueAttributeDefinition allows null, the same rule
      // Attribute.AcceptsNullValues applies outside loading.
      return valDef == null || valDef.ReplaceEmptyWithNull;
    }


    public static bool IsKey(this IAttributeDefinition def)
    {
      def.ThrowIfNull(nameof(def));
      // ForeignKeyId is a separate data type, so foreign key attributes do not count as keys.
      return def.AttributeType.DataType == AttributeDataType.Id;
    }

    public static bool IsBound(this IAttributeDefinition def)
    {
      def.ThrowIfNull(nameof(def));
      var boundDefinition = def as IBoundProperty;
      return boundDefinition != null && boundDefinition.PropertyInfo != null;
    }

    public static bool IsBoundTo(this IAttributeDefinition def, System.Reflection.PropertyInfo propertyInfo)
    {
      def.ThrowIfNull(nameof(def));
      var boundDefinition = def as IBoundProperty;
      // Compares property names only, so a property with the same name on another type also
      // matches. A null propertyInfo throws NullReferenceException when the definition is bound.
      return boundDefinition != null && boundDefinition.PropertyInfo != null && propertyInfo.Name == boundDefinition.PropertyInfo.Name;
    }

    public static string FullLabel(this AttributeDefinition def)
    {
      def.ThrowIfNull(nameof(def));
      // Uses LongLabel, falling back to Label when the long label is null or empty.
      return string.IsNullOrEmpty(def.LongLabel) ? def.Label : def.LongLabel;
    }

    public static TDef OverrideLabel<TDef>(this TDef me, FormattableString label) where TDef : AttributeDefinition
    {
      // The Override helpers set properties that are protected internal and return the same
      // instance typed as TDef, so calls chain, as in
      // def.OverrideLabel(...).OverrideIsReadOnly(true).
      me.LabelFormat = label;
      return me;
    }

    public static TDef OverrideLabelConstant<TDef>(this TDef me, string langConstant) where TDef : AttributeDefinition
    {
      // The Constant variants take the format from Languages.Language.Get for the given constant.
      me.LabelFormat = Languages.Language.Get(langConstant);
      return me;
    }

    public static TDef OverrideHelpText<TDef>(this TDef me, FormattableString helpText)
      where TDef : AttributeDefinition
    {
      me.HelpTextFormat = helpText;
      return me;
    }

    public static TDef OverrideHelpTextConstant<TDef>(this TDef me, string langConstant)
      where TDef : AttributeDefinition
    {
      me.HelpTextFormat = Languages.Language.Get(langConstant);
      return me;
    }

    public static TDef OverrideNumberOfDigits<TDef>(this TDef me, int numberOfDigits) where TDef : AttributeDefinition
    {
      // Setting digits above zero, or for decimal-like types either digits or precision, stops the
      // control type lookup from filling in its defaults of 7 and 2.
      me.NumberOfDigits = numberOfDigits;
      return me;
    }

    public static TDef OverridePrecision<TDef>(this TDef me, int precision) where TDef : AttributeDefinition
    {
      me.Precision = precision;
      return me;
    }

    public static TDef OverrideLongLabel<TDef>(this TDef me, FormattableString longLabelFormat) where TDef : AttributeDefinition
    {
      me.LongLabelFormat = longLabelFormat;
      return me;
    }

    public static TDef OverrideLongLabelConstant<TDef>(this TDef me, string langConstant) where TDef : AttributeDefinition
    {
      me.LongLabelFormat = Languages.Language.Get(langConstant);
      return me;
    }

    public static TDef OverrideAttributeGroup<TDef>(this TDef me, FormattableString attributeGroupFormat) where TDef : AttributeDefinition
    {
      me.AttributeGroupFormat = attributeGroupFormat;
      return me;
    }

    public static TDef OverrideAttributeGroupConstant<TDef>(this TDef me, string langConstant) where TDef : AttributeDefinition
    {
      me.AttributeGroupFormat = Languages.Language.Get(langConstant);
      return me;
    }

    public static TDef OverrideIsReadOnly<TDef>(this TDef me, bool isReadOnly) where TDef : AttributeDefinition
    {
      me.IsReadOnly = isReadOnly;
      return me;
    }


    public static IEnumerable<DbAttributeDefinition> ToDbAttributes(this IAttributeDefinition me)
    {
      // A definition that is not an AttributeDefinition yields an empty sequence rather than null.
      return (me as AttributeDefinition)?.ToDbAttributes() ?? Enumerable.Empty<DbAttributeDefinition>();
    }
  }
}
