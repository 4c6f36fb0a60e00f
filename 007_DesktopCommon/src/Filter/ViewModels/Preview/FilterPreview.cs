/*
 * Turns one `DbFilterFactory` into display text made of attribute label, operator label and value.
 * Any missing part shows a localized placeholder.
 */
using System.Linq;
using System.Windows;
using Desktop.Common.Filter.Views.Preview;
using Domain;
using Domain.Services.Filter;
using Domain.Services.Filter.Serialization;
using Infrastructure.ORM.Attribute;
using Frontend.WPF.ViewModel;
using Language = Languages.Language;

namespace Desktop.Common.Filter.ViewModels.Preview
{
    public class FilterPreview
    {
        /// <summary>
        /// Labels longer than this are cut. For example, a 60-character label becomes its first 50
        /// characters followed by the placeholder text.
        /// </summary>
        private const int MaxLength = 50;
        private readonly DbFilterFactory filter;
        private bool isLast;

        public FilterPreview(DbFilterFactory filter)
        {
            this.filter = filter;
        }

        public string Preview => Attribute + " " + Condition + " " + Value;

        public string Attribute
        {
            get
            {
                if (filter.Attribute == null)
                {
                    return Language.GetLang("LANG_FILTER_EMPTY_VALUE_PLACEHOLDER");
                }

                if (filter.Attribute.Label != null && filter.Attribute.Label.Length > MaxLength)
                {
                    return filter.Attribute.Label.Substring(0, MaxLength) + Language.GetLang("LANG_FILTER_EMPTY_VALUE_PLACEHOLDER");
                }

                return filter.Attribute.Label;
            }
        }

        public string Condition
        {
            get
            {
                if (filter.FilterOperator == null)
                {
                    return Language.GetLang("LANG_FILTER_EMPTY_VALUE_PLACEHOLDER");
                }

                return filter.FilterOperator.Label;
            }
        }

        public string Value
        {
            get
            {
                // A null operator also yields the placeholder here, since the branches below read
                // its `Index`.
                if (filter.Value == null || filter.FilterOperator == null)
                {
                    return Language.GetLang("LANG_FILTER_EMPTY_VALUE_PLACEHOLDER");
                }

                // Boolean values are shown only under `Equal`, as localized yes or no instead of
                // `True`/`False`.
                if (filter.FilterOperator.Index == OperatorIndex.Equal && filter.Value is bool)
                {
                    var res = (bool)filter.Value;
                    if (!res)
                    {
                        return Language.GetLang("LANG_ANSWER_NO");
                    }

                    return Language.GetLang("LANG_YES");
                }
                else if (filter.Attribute is DbRelationAttributeDefinition)
                {
                    // Only `Room`/`RoomGroup` option relations can resolve ids to names. Any other
                    // relation definition leaves `options` null and produces an empty string.
                    var relation = filter.Attribute as DbRelationOptionsAttributeDefinition<Room, RoomGroup>;
                    var options = relation?.Options;

                    if (filter.Value != null && !filter.Value.Equals(string.Empty) && options != null)
                    {
                        // The stored value is parsed into ids and matched against the options.
                        // Names are joined with commas, and ids with no matching option are
                        // dropped.
                        var intValues = StringToIntConverter.ToEnumerableInt(filter.Value.ToString());
                        var result = options.Where(x => intValues.Contains(x.Id)).Select(x => x.Name);
                        return string.Join(",", result);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }

                return filter.Value.ToString();
            }
        }

        public Visibility AndOrVisibility => isLast ? Visibility.Hidden : Visibility.Visible;

        public bool IsLast
        {
            get
            {
                return isLast;
            }

            set
            {
                // A plain field with no change notification, so set it before the preview is
                // bound.
                isLast = value;
            }
        }
    }
}
