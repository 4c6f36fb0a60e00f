/*
 * Builds the search conditions the filter UI offers for an attribute. The attribute type is first
 * reduced to a filter data type, with selection attributes treated as their storage type. That
 * data type picks a fixed list of conditions. Each condition has a localized label, an index and a
 * curried factory: given a value, it returns a function that turns an attribute definition into a
 * database filter. Conditions that test for null set RequireValue to false, since they need no
 * value.
 */
using System;
using PGK.Extensions;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using LG = Torvoza.Galtenix.Language.Language;

namespace Domain.Services.Filter
{
    public class ConditionFactory
    {
        /// <summary>
        /// funcFactory is called first with the user's value, then with the attribute definition to
        /// filter on.
        /// </summary>
        public ConditionFactory(ConditionIndex index, string labelConstant,
            Func<object, Func<DbAttributeDefinition, DbFilterAttribute>> funcFactory, bool requireValue = true)
        {
            LabelConstant = labelConstant;
            FuncFactory = funcFactory;
            Index = index;
            RequireValue = requireValue;
        }

        public string Label
        {
            // The label is looked up on each read, so it follows the current language.
            get { return LG.GetLang(LabelConstant); }
        }

        public ConditionIndex Index { get; private set; }

        public Func<object, Func<DbAttributeDefinition, DbFilterAttribute>> FuncFactory { get; private set; }

        public bool RequireValue { get; private set; }

        private string LabelConstant { get; set; }

        /// <summary>
        /// Selection (foreign key) attributes are searched by the type their values are stored as,
        /// e.g. a selection stored as Integer is filtered as a Number. Other data types pass
        /// through unchanged.
        /// </summary>
        public static AttributeDataType FilterTypeFor(AttributeType type)
        {
            var dataType = type.DataType;
            if (dataType == AttributeDataType.ForeignKeyId || dataType == AttributeDataType.ForeignKey)
            {
                switch (type.StorageType)
                {
                    case AttributeStorageType.String:
                        dataType = AttributeDataType.Text;
                        break;
                    case AttributeStorageType.Integer:
                        dataType = AttributeDataType.Number;
                        break;
                    case AttributeStorageType.Decimal:
                        dataType = AttributeDataType.Decimal;
                        break;
                    case AttributeStorageType.Boolean:
                        dataType = AttributeDataType.Boolean;
                        break;
                    case AttributeStorageType.Timestamp:
                        dataType = AttributeDataType.Date;
                        break;

                    // Selection attributes with any other storage type have no condition set, so
                    // building factories for them fails.
                    default:
                        throw new ArgumentOutOfRangeException(String.Format("Unsupported storage type to build ConditionFactories for: DataType: {0}, StorageType: {1}", type.DataType, type.StorageType));
                }
            }
            return dataType;
        }

        public static IList<ConditionFactory> For(AttributeType type)
        {
            var dataType = FilterTypeFor(type);

            switch (dataType)
            {
                case AttributeDataType.Boolean:
                    // Booleans only support equality.
                    return new List<ConditionFactory> { new ConditionFactory(ConditionIndex.EqualsBool, "LANG_SEARCH_EQUALS", value => attribute => new DbFilterAttribute(attribute, "=", value)) };
                case AttributeDataType.Decimal:
                case AttributeDataType.Integer:
                case AttributeDataType.Area:
                case AttributeDataType.Length:
                case AttributeDataType.Currency:
                    // Numeric types get less-than, greater-than and equals, each passing the value
                    // through unchanged.
                    return new List<ConditionFactory>
						{
							new ConditionFactory(ConditionIndex.LessThan, "LANG_SEARCH_LESS_THAN", value => attribute => new DbFilterAttribute(attribute, "<", value)),
							new ConditionFactory(ConditionIndex.MoreThan, "LANG_SEARCH_GREATER_THAN", value => attribute => new DbFilterAttribute(attribute, ">", value)),
							new ConditionFactory(ConditionIndex.Equals, "LANG_SEARCH_EQUALS", value => attribute => new DbFilterAttribute(attribute, "=", value))
						};
                case AttributeDataType.Date:
                case AttributeDataType.Time:
                    // Date conditions cast the value to DateTime when the attribute function runs,
                    // so any other value type fails at that point. The null test ignores the
                    // value.
                    return new List<ConditionFactory>
						{
							new ConditionFactory(ConditionIndex.SearchBefore, "LANG_SEARCH_BEFORE", value => attribute=>new DbDateFilterAttribute(attribute, "<", (DateTime)value)),
							new ConditionFactory(ConditionIndex.SearchAfter, "LANG_SEARCH_AFTER", value => attribute=>new DbDateFilterAttribute(attribute, ">", ((DateTime)value))),
							new ConditionFactory(ConditionIndex.Equals, "LANG_SEARCH_EQUALS", value => attribute=>new DbDateFilterAttribute(attribute, "=", ((DateTime)value))),
							new ConditionFactory(ConditionIndex.EqualsNull, "LANG_SEARCH_IS_NULL", value => attribute=>new DbFilterAttribute(attribute, "IS", null), false)
						};
            default:
                    // Text conditions trim the value and double backslashes so that they match
                    // literally in ILIKE patterns. Contains wraps the value as %value%, so " abc "
                    // becomes "%abc%". Pattern maps the user wildcards * to % and ? to _, so
                    // "ab*c?" becomes "ab%c_". Any % or _ the user types still acts as a wildcard.
                    return new List<ConditionFactory>
						{
							new ConditionFactory(ConditionIndex.Contains, "LANG_SEARCH_CONTAINS", value => attribute=>new DbFilterAttribute(attribute, "ILIKE", "%{0}%".FormatWith(value.ToString().Trim().Replace("\\", "\\\\")))),
							new ConditionFactory(ConditionIndex.NotContains, "LANG_SEARCH_NOT_CONTAINS", value => attribute=>new DbFilterAttribute(attribute, "NOT ILIKE", "%{0}%".FormatWith(value.ToString().Trim().Replace("\\", "\\\\")))),
							new ConditionFactory(ConditionIndex.Pattern, "LANG_PATTERN", value => attribute=>new DbFilterAttribute(attribute, "ILIKE", value.ToString().Trim().Replace("\\", "\\\\").Replace("*", "%").Replace("?", "_"))),
							new ConditionFactory(ConditionIndex.NotPattern, "LANG_NOT_PATTERN", value => attribute=>new DbFilterAttribute(attribute, "NOT ILIKE", value.ToString().Trim().Replace("\\", "\\\\").Replace("*", "%").Replace("?", "_"))),
							new ConditionFactory(ConditionIndex.RegEx, "LANG_REG_EXP", value => attribute=>new DbFilterAttribute(attribute, new DbFilterAttribute(attribute, "~", value.ToString().Trim().Replace("\\", "\\\\")))),
							new ConditionFactory(ConditionIndex.EqualsNull, "LANG_SEARCH_IS_NULL", value => attribute=>new DbFilterAttribute(attribute, "IS", null), false),
							new ConditionFactory(ConditionIndex.EqualsNotNull, "LANG_SEARCH_IS_NOT_NULL", value => attribute=>new DbFilterAttribute(attribute, "IS NOT", null), false)
						};
            }
        }
    }
}
