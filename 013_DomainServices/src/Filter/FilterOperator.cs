/*
 * Describes the comparison operators offered when filtering on an attribute, and turns a chosen
 * operator plus a value into a database filter condition. For picks the operator set for one
 * attribute definition in a fixed order: array storage first, then a non-empty value-choice list,
 * then the filter data type from FilterTypeFor. Each operator holds a two-stage factory,
 * FuncFactory, which binds the user's value first and later, given a database attribute
 * definition, builds the DbFilterAttribute. Label is looked up on every read, and equality and
 * hashing use only Index and RequireValue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.Property.Model;
using Languages;

namespace Domain.Services.Filter
{
  [DebuggerDisplay ("FilterOperator: {Index}")]
  public sealed class FilterOperator : IEquatable<FilterOperator>
  {
    /// <summary>
    /// First stage of an operator's factory: it captures the user's value and returns a
    /// FilterFactory that still waits for the attribute definition, so one bound value can be
    /// applied to several attributes.
    /// </summary>
    public delegate FilterFactory FilterFactoryFactory(object value);

    public delegate DbFilterAttribute FilterFactory(DbAttributeDefinition attribute);

    /// <summary>
    /// Holds the language key only; Label calls Language.GetLang on every read, so no translated
    /// text is stored.
    /// </summary>
    private string LabelConstant { get; }

    public string Label => Language.GetLang(LabelConstant);

    public OperatorIndex Index { get; }

    /// <summary>
    /// Null for the ArrayIn operator built in For, so invoking it for that operator throws
    /// NullReferenceException.
    /// </summary>
    public FilterFactoryFactory FuncFactory { get; }

    /// <summary>
    /// False only for the IS NULL and IS NOT NULL operators, whose factories ignore the value and
    /// pass null to DbFilterAttribute.
    /// </summary>
    public bool RequireValue { get; }

    public FilterOperator(OperatorIndex index, string labelConstant, FilterFactoryFactory funcFactory, bool requireValue = true)
    {
      LabelConstant = labelConstant;
      FuncFactory = funcFactory;
      Index = index;
      RequireValue = requireValue;
    }

    public static bool operator == (FilterOperator lhs, FilterOperator rhs)
    {
      // The casts to object make these reference checks rather than recursive calls to this
      // operator; the same reference, including two nulls, counts as equal.
      if (lhs == (object) rhs)
        return true;

      if (lhs == (object) null || rhs == (object) null)
        return false;

      // Two distinct operators match when Index and RequireValue agree; label and factory are not
      // compared.
      return lhs.Equals (rhs);
    }

    public static bool operator != (FilterOperator lhs, FilterOperator rhs)
    {
      return !(lhs == rhs);
    }

    /// <summary>
    /// Reference (foreign key) attributes are filtered by how they are stored, not by their
    /// declared type; other types pass through unchanged.
    /// </summary>
    public static AttributeDataType FilterTypeFor (IAttributeDefinition def)
    {
      var type = def.AttributeType;
      var filterType = type.DataType;

      // Example: a ForeignKey attribute stored as Integer filters as Number, one stored as Text
      // filters as Text.
      if (filterType == AttributeDataType.Reference
          || filterType == AttributeDataType.ForeignKey)
      {
        switch (def.AttributeType.StorageType)
        {
          case AttributeStorageType.Text :
            filterType = AttributeDataType.Text;
            break;
          case AttributeStorageType.Integer :
            filterType = AttributeDataType.Number;
            break;
          case AttributeStorageType.Double :
            filterType = AttributeDataType.Real;
            break;
          case AttributeStorageType.Bool :
            filterType = AttributeDataType.Bool;
            break;
          case AttributeStorageType.Date :
            filterType = AttributeDataType.Date;
            break;
          default:
            // Array and any other unlisted storage type end here; For returns early for Array
            // storage, so it never reaches this throw for arrays.
            throw new ArgumentOutOfRangeException (string.Format ("Unsupported storage type to build ConditionFactories for: DataType: {0}, StorageType: {1}", type.DataType, type.StorageType));
        }
      }

      return filterType;
    }

    /// <summary>
    /// An array attribute gets only ArrayIn, and any attribute with value choices gets membership,
    /// equality and null-check operators whatever its data type; only the remaining attributes are
    /// switched on type. Data types matched by no case return an empty list, and operators appear
    /// in the order they are added.
    /// </summary>
    public static IList<FilterOperator> For(AttributeDefinition def)
    {
      var list = new List<FilterOperator>();
      if (def.AttributeType.StorageType == AttributeStorageType.Array)
      {
        // Built with no factory; RequireValue keeps its default of true.
        list.Add (
          new FilterOperator (
            OperatorIndex.ArrayIn,
            "LANG_IN",
            null));
        return list;
      }

      // IsNullOrEmpty sends both a null and an empty choice list on to the type switch.
      if (!def.AsDisplayableAttributeDefinition().ValueChoices.IsNullOrEmpty())
      {
        list.Add (
          new FilterOperator (
            OperatorIndex.In, 
            "LANG_IN", 
            value => attribute => new DbFilterAttribute (attribute, "IN", value)));

        list.Add (
          new FilterOperator (
            OperatorIndex.Equals, 
            "LANG_SEARCH_EQUALS", 
            value => attribute => new DbFilterAttribute (attribute, "=", value)));

        list.Add(
          new FilterOperator(
            OperatorIndex.NotEquals,
            "LANG_SEARCH_NOT_EQUALS",
            value => attribute => new DbFilterAttribute(attribute, "<>", value)));

        // The null checks are built with requireValue false, marking them as needing no value.
        list.Add (
          new FilterOperator (
            OperatorIndex.EqualsNull, 
            "LANG_SEARCH_IS_NULL", 
            value => attribute => new DbFilterAttribute (attribute, "IS", null), 
            false));

        list.Add (
          new FilterOperator (
            OperatorIndex.EqualsNotNull, 
            "LANG_SEARCH_IS_NOT_NULL", 
            value => attribute => new DbFilterAttribute (attribute, "IS NOT", null), 
            false));

        return list;
      }

      switch (FilterTypeFor(def))
      {
        case AttributeDataType.Bool:
          list.AddRange (
            new List<FilterOperator>
            {
              new FilterOperator (
                OperatorIndex.EqualsBool,
                "LANG_SEARCH_EQUALS", 
                value => attribute => new DbFilterAttribute (attribute, "=", value))
            });
          break;

        // for numerical types:
        // =, >, <
        case AttributeDataType.Date:
        // Date is grouped with numbers, not with DateTime, so it compares with plain operators and
        // has no null check.
        case AttributeDataType.Integer:
        case AttributeDataType.Numeric:
        case AttributeDataType.Area:
        case AttributeDataType.Length:
        case AttributeDataType.Currency:
          // Only this numeric set sets CoalesceToDefault; the Bool, DateTime, text and
          // value-choice operators leave it unset.
          list.AddRange (
            new List<FilterOperator>
            {
              new FilterOperator (
                OperatorIndex.Equals, 
                "LANG_SEARCH_EQUALS", 
                value => attribute => new DbFilterAttribute (attribute, "=", value){ CoalesceToDefault = true}),
              new FilterOperator (
                OperatorIndex.MoreThan, 
                "LANG_SEARCH_GREATER_THAN", 
                value => attribute => new DbFilterAttribute (attribute, ">", value){ CoalesceToDefault = true}),
              new FilterOperator (
                OperatorIndex.LessThan, 
                "LANG_SEARCH_LESS_THAN", 
                value => attribute => new DbFilterAttribute (attribute, "<", value){ CoalesceToDefault = true})
            });
          break;

        // for datetime types
        // before, afters, =
        case AttributeDataType.DateTime:
          // Each factory unboxes the value as DateTime, so a null or non-DateTime value throws
          // when the factory is invoked, not when this list is built.
          list.AddRange (
            new List<FilterOperator>
            {
              new FilterOperator (
                OperatorIndex.SearchBefore, 
                "LANG_SEARCH_BEFORE", 
                value => attribute => new DbDateFilterAttribute (attribute, "<", (DateTime) value)),
              new FilterOperator (
                OperatorIndex.SearchAfter, 
                "LANG_SEARCH_AFTER", 
                value => attribute => new DbDateFilterAttribute (attribute, ">", (DateTime) value)),
              new FilterOperator (
                OperatorIndex.Equals, 
                "LANG_SEARCH_EQUALS", 
                value => attribute => new DbDateFilterAttribute (attribute, "=", (DateTime) value)),
              new FilterOperator (
                OperatorIndex.EqualsNull, 
                "LANG_SEARCH_IS_NULL", 
                value => attribute => new DbFilterAttribute (attribute, "IS", null), 
                false),
            });
          break;

        // for text types only
        // contains, pattern, regex
        case AttributeDataType.Text:
          // Values are trimmed, then backslashes are doubled before underscores are escaped, so
          // the backslash added for an underscore is not doubled again: for Contains, " a_b "
          // becomes %a\_b%. Pattern and NotPattern then turn * into % and ? into _ after that
          // escaping, so the new wildcards stay active: a_b* becomes a\_b%. RegEx only doubles
          // backslashes and uses the ~ operator; StartsWith and EndsWith add % on one side only.
          list.AddRange (
            new List<FilterOperator>
            {
              new FilterOperator (
                OperatorIndex.Contains, 
                "LANG_CONTAINS", 
                value => attribute => new DbFilterAttribute (attribute, "ILIKE", 
                  string.Format ("%{0}%",
                  value.ToString().Trim().Replace("\\", "\\\\").Replace("_", "\\_")))),
              new FilterOperator (
                OperatorIndex.NotContains, 
                "LANG_NOT_CONTAINS", 
                value => attribute => new DbFilterAttribute (attribute, "NOT ILIKE", 
                  string.Format ("%{0}%", value.ToString().Trim().Replace("\\", "\\\\").Replace("_", "\\_")))),
              new FilterOperator (
                OperatorIndex.Pattern, 
                "LANG_PATTERN", 
                value => attribute => new DbFilterAttribute (attribute, "ILIKE", 
                  value.ToString().Trim().Replace("\\", "\\\\").Replace("_", "\\_").Replace("*", "%").Replace("?", "_"))),
              new FilterOperator (
                OperatorIndex.NotPattern, 
                "LANG_NOT_PATTERN", 
                value => attribute => new DbFilterAttribute (attribute, "NOT ILIKE", 
                  value.ToString().Trim().Replace("\\", "\\\\").Replace("_", "\\_").Replace("*", "%").Replace("?", "_"))),
              new FilterOperator (
                OperatorIndex.RegEx, 
                "LANG_REG_EXP", 
                value => attribute => new DbFilterAttribute (attribute, "~", value.ToString().Trim().Replace("\\", "\\\\"))),
              new FilterOperator (
                OperatorIndex.EqualsNull, 
                "LANG_SEARCH_IS_NULL", 
                value => attribute => new DbFilterAttribute (attribute, "IS", null), 
                false),
              new FilterOperator (
                OperatorIndex.EqualsNotNull, 
                "LANG_SEARCH_IS_NOT_NULL", 
                value => attribute => new DbFilterAttribute (attribute, "IS NOT", null), 
                false),
              new FilterOperator (
                OperatorIndex.StartsWith, 
                "LANG_STARTING_WITH", 
                value => attribute => new DbFilterAttribute (attribute, "ILIKE", string.Format ("{0}%", value.ToString().Trim().Replace("\\", "\\\\").Replace("_", "\\_")))),
              new FilterOperator (
                OperatorIndex.EndsWith, 
                "LANG_ENDING_WITH", 
                value => attribute => new DbFilterAttribute (attribute, "ILIKE", string.Format ("%{0}", value.ToString().Trim().Replace("\\", "\\\\").Replace("_", "\\_"))))
            });
          break;
      }

      return list;
    }

    /// <summary>
    /// A failed cast, including a null argument, makes the objects unequal before the typed
    /// overload is reached.
    /// </summary>
    public override bool Equals (object obj)
    {
      var op = obj as FilterOperator;
      if (op == null)
        return false;

      return Equals (op);
    }

    public bool Equals (FilterOperator other)
    {
      // This null test uses the overloaded ==, whose object casts keep it from calling back into
      // Equals.
      if (other == null)
        return false;

      return Index == other.Index
        && RequireValue == other.RequireValue;
    }

    /// <summary>
    /// Hashes the same two fields Equals compares, so equal operators share a hash code.
    /// </summary>
    public override int GetHashCode()
    {
      return HashCodeHelper.Generate (Index, RequireValue);
    }
  }
}
