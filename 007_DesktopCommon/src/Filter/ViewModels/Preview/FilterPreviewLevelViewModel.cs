/*
 * Shows one filter condition as attribute, condition and value texts, using a localized
 * placeholder for whichever part is missing. Attribute labels are cut to a fixed length, and the
 * last level in a group hides its AND/OR connector.
 */
using System.Windows;
using Desktop.Common.Filter.Views.Preview;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Language;

namespace Desktop.Common.Filter.ViewModels.Preview
{
    public class FilterPreviewLevelViewModel : ViewModelBase<FilterPreviewLevelView>
    {
        private readonly DbFilterFactory filterVm;

        /// <summary>
        /// The number of label characters kept before truncation.
        /// </summary>
        private const int MaxLength = 50;

        public FilterPreviewLevelViewModel(FilterPreviewLevelView view, DbFilterFactory filterVm) : base(view)
        {
            this.filterVm = filterVm;
        }

        public string Attribute
        {
            get
            {
                if (filterVm.Attribute == null) return Language.GetLang("LANG_FILTER_EMPTY_VALUE_PLACEHOLDER");
                if (filterVm.Attribute.Label != null && filterVm.Attribute.Label.Length > MaxLength)
                {
                    // A label longer than MaxLength is cut and the placeholder text appended. A
                    // 60-character label shows its first 50 characters followed by the
                    // placeholder.
                    return filterVm.Attribute.Label.Substring(0, MaxLength) + Language.GetLang("LANG_FILTER_EMPTY_VALUE_PLACEHOLDER");
                }
                // An attribute whose label is null passes through as null, not as the placeholder.
                return filterVm.Attribute.Label;
            }
        }

        public string Condition
        {
            get
            {
                if (filterVm.Condition == null) return Language.GetLang("LANG_FILTER_EMPTY_VALUE_PLACEHOLDER");
                return filterVm.Condition.Label;
            }
        }
        public string Value
        {
            get
            {
                if (filterVm.Value == null) return Language.GetLang("LANG_FILTER_EMPTY_VALUE_PLACEHOLDER");
                // Non-null values are shown through ToString, so the text depends on the value's
                // own type.
                return filterVm.Value.ToString();
            }
        }

        public Visibility AndOrVisibility
        {
            get { return IsLast ? Visibility.Collapsed : Visibility.Visible; }
        }

        private bool isLast;
        public bool IsLast
        {
            get { return isLast; }
            set { isLast = value; }
        }
    }
}
