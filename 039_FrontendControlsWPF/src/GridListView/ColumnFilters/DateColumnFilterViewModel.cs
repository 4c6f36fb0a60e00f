/*
 * Filters a date column by a condition operator and one or two picked dates. A per-operator rule
 * table decides whether the date picker is enabled, whether a second end-date picker is shown, and
 * when the picked dates are enough to apply the filter. Each change of either date re-checks that
 * rule: if it holds, the filter is applied with a two-element array of start and end date; if not,
 * it is cleared only when the change emptied that date. An operator change applies or clears the
 * same way, then updates the picker flags.
 */
using Infrastructure;
using System;
using System.Collections.Generic;
using System.Globalization;
using Languages;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public class DateColumnFilterViewModel : ColumnFilterViewModel
    {
        /// <summary>
        /// Keyed by operator. An operator missing from this table makes the constructor and later
        /// operator changes throw KeyNotFoundException at the lookup.
        /// </summary>
        private readonly Dictionary<ColumnFilterConditionOperator, ConfigurationForOperator> visibilityRules;
        private DateTime? selectedDate;
        private DateTime? selectedEndDate;
        private bool shouldShowEndDate;
        private bool canSelectDate;

        public DateColumnFilterViewModel(
            IEnumerable<object> filters,
            string stringId,
            string label,
            AttributeType type,
            IEnumerable<ColumnFilterConditionOperator> operators)
            : base(filters, stringId, label, type, operators)
        {
            shouldShowEndDate = false;
            canSelectDate = false;

            // Equals, After and Before need a start date. DateRange needs both dates and shows the
            // second picker. The other operators take no date and are always valid, so they apply
            // as soon as they are chosen.
            visibilityRules = new Dictionary<ColumnFilterConditionOperator, ConfigurationForOperator>
            {
                {
                    ColumnFilterConditionOperator.Equals,
                    new ConfigurationForOperator(
                      ColumnFilterConditionOperator.Equals,
                      CanPickDate.Yes,
                      ShowSecondDatePicker.No,
                      HasSingleDate)
                },
                {
                    ColumnFilterConditionOperator.After,
                    new ConfigurationForOperator(
                      ColumnFilterConditionOperator.After,
                      CanPickDate.Yes,
                      ShowSecondDatePicker.No,
                      HasSingleDate)
                },
                {
                    ColumnFilterConditionOperator.Before,
                    new ConfigurationForOperator(
                        ColumnFilterConditionOperator.Before,
                        CanPickDate.Yes,
                        ShowSecondDatePicker.No,
                        HasSingleDate)
                },
                {
                    ColumnFilterConditionOperator.Empty,
                    new ConfigurationForOperator(
                        ColumnFilterConditionOperator.Empty,
                        CanPickDate.No,
                        ShowSecondDatePicker.No)
                },
                {
                    ColumnFilterConditionOperator.NotEmpty,
                    new ConfigurationForOperator(
                        ColumnFilterConditionOperator.NotEmpty,
                        CanPickDate.No,
                        ShowSecondDatePicker.No)
                },
                {
                    ColumnFilterConditionOperator.Today,
                    new ConfigurationForOperator(
                        ColumnFilterConditionOperator.Today,
                        CanPickDate.No,
                        ShowSecondDatePicker.No)
                },
                {
                    ColumnFilterConditionOperator.Yesterday,
                    new ConfigurationForOperator(
                        ColumnFilterConditionOperator.Yesterday,
                        CanPickDate.No,
                        ShowSecondDatePicker.No)
                },
                {
                    ColumnFilterConditionOperator.LastWeek,
                    new ConfigurationForOperator(
                        ColumnFilterConditionOperator.LastWeek,
                        CanPickDate.No,
                        ShowSecondDatePicker.No)
                },
                {
                    ColumnFilterConditionOperator.LastThirtyDays,
                    new ConfigurationForOperator(
                        ColumnFilterConditionOperator.LastThirtyDays,
                        CanPickDate.No,
                        ShowSecondDatePicker.No)
                },
                {
                    ColumnFilterConditionOperator.SinceLastLogin,
                    new ConfigurationForOperator(
                        ColumnFilterConditionOperator.SinceLastLogin,
                        CanPickDate.No,
                        ShowSecondDatePicker.No)
                },
                {
                    ColumnFilterConditionOperator.DateRange,
                    new ConfigurationForOperator(
                        ColumnFilterConditionOperator.DateRange,
                        CanPickDate.Yes,
                        ShowSecondDatePicker.Yes,
                        HasBothDates)
                }
            };

            // Runs after the table exists, since it indexes the table with the operator the base
            // constructor set to the first in the list.
            UpdateDatePickerVisibility();
        }

        public DateTime? SelectedDate
        {
            get { return selectedDate; }
            set
            {
                selectedDate = value;
                Notify("SelectedDate");
                // Example: with DateRange and no end date, setting a start date is neither valid
                // nor null, so nothing is applied or cleared. Setting the end date afterwards
                // applies [start, end].
                if (!ShouldClear())
                {
                    Apply(GetCurrentValue());
                }
                else if (value == null)
                {
                    // A null date under an operator that stays valid, such as Today, is applied
                    // rather than cleared, since the valid branch is checked first.
                    Clear(false);
                }
            }
        }

        public DateTime? SelectedEndDate
        {
            get { return selectedEndDate; }
            set
            {
                selectedEndDate = value;
                Notify("SelectedEndDate");
                // Same rule as SelectedDate. For Equals, After and Before only the start date
                // counts, so changing the end date there re-applies the same start along with the
                // new end.
                if (!ShouldClear())
                {
                    Apply(GetCurrentValue());
                }
                else if (value == null)
                {
                    Clear(false);
                }
            }  
        }

        public bool ShouldShowEndDate
        {
            get { return shouldShowEndDate; }
            set
            {
                shouldShowEndDate = value;
                Notify("ShouldShowEndDate");
            }
        }

        public bool CanSelectDate
        {
            get { return canSelectDate; }
            set
            {
                canSelectDate = value;
                Notify("CanSelectDate");
            }
        }

        public override string Value()
        {
            // When the end picker is shown, gives both dates joined by the lower-cased localized
            // LANG_AND text, either side possibly empty. Otherwise it gives only the start date or
            // an empty string. Dates use the current culture's short format.
            return shouldShowEndDate 
                ? SelectedDate?.ToShortDateString() + " " + Languages.Language.GetLang("LANG_AND").ToLower(CultureInfo.CurrentCulture) + " " + selectedEndDate?.ToShortDateString() 
                : (selectedDate?.ToShortDateString() ?? "");
        }

        private enum CanPickDate
        {
            Yes,
            No
        }

        private enum ShowSecondDatePicker
        {
            Yes,
            No
        }

        /// <summary>
        /// Immutable rule for one operator; the enum arguments are turned into bools in the
        /// constructor.
        /// </summary>
        private sealed class ConfigurationForOperator
        {
            private readonly Func<bool> onlyValidWhen;

            internal ConfigurationForOperator(
                ColumnFilterConditionOperator @operator,
                CanPickDate canSelectDate,
                ShowSecondDatePicker showEndDate,
                Func<bool> onlyValidWhen = null)
            {
                // A missing predicate means the operator is valid whatever dates are set.
                this.onlyValidWhen = onlyValidWhen ?? (() => true);

                Operator = @operator;

                CanSelectDate = canSelectDate == CanPickDate.Yes;

                ShowEndDate = showEndDate == ShowSecondDatePicker.Yes;
            }

            internal bool CanSelectDate { get; }

            internal bool ShowEndDate { get; }

            private ColumnFilterConditionOperator Operator { get; }

            /// <summary>
            /// Formats the operator and both flags, e.g. "Empty: CanSelectDate=False,
            /// ShowEndDate=False".
            /// </summary>
            public override string ToString()
            {
                return $"{Operator}: CanSelectDate={CanSelectDate}, ShowEndDate={ShowEndDate}";
            }

            internal bool IsValid()
            {
                return onlyValidWhen();
            }
        }

        #region Override abstracts

        protected override void OnClear()
        {
            SelectedDate = null;
            SelectedEndDate = null;
        }

        protected override bool ShouldUpdateSearchImmediately()
        {
            return true;
        }

        protected override void OnCurrentOperatorChanged()
        {
            // Reached on every operator change, because ShouldUpdateSearchImmediately always
            // returns true here. Switching to an operator the current dates don't satisfy clears
            // the filter, e.g. DateRange with only a start date; otherwise the new operator is
            // applied at once.
            if (ShouldClear())
            {
                Clear(false);
            }
            else
            {
                Apply(GetCurrentValue());
            }

            // Picker state follows the new operator after the apply or clear. During Clear(true)
            // the nested Clear(false) above is ignored, but this line still runs.
            UpdateDatePickerVisibility();
        }

        #endregion

        private DateTime?[] GetCurrentValue()
        {
            // Always two slots, start then end, either of which may be null. Operators that ignore
            // the end date still receive it.
            return new[] { selectedDate, selectedEndDate };
        }

        private void UpdateDatePickerVisibility()
        {
            var config = visibilityRules[CurrentOperator];
            CanSelectDate = config.CanSelectDate;
            ShouldShowEndDate = config.ShowEndDate;
        }

        private bool ShouldClear()
        {
            return !IsValid();
        }

        private bool HasSingleDate()
        {
            return SelectedDate != null;
        }

        private bool HasBothDates()
        {
            return SelectedDate != null && SelectedEndDate != null;
        }

        private bool IsValid()
        {
            return visibilityRules[CurrentOperator].IsValid();
        }
    }
}
