/*
 * Edit widget for a comma-separated responsibilities setting, shown as checkable entries built
 * from the column's combo values. Rollback rebuilds the entries from the constructor's value. Each
 * entry's change event triggers Refresh and InvokeChanged, and Data joins the checked entries back
 * into one string.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.View;
using Torvoza.Galtenix.Settings.View.EditWidgets;
using System;
using System.Linq;

namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    public class ResponsibilitiesWidgetViewModel : WidgetViewModel<ResponsibilityWidgetView>
    {
        private readonly string originalValue;
        private readonly ISettingsColumn column;

        public ResponsibilitiesWidgetViewModel(ResponsibilityWidgetView view, string value, ISettingsColumn column)
            : base(view, column)
        {
            this.column = column;
            this.originalValue = value;

            Rollback();
        }

        public IEnumerable<ListBoxValue> Elements { get; private set; }

        public override bool IsValid
        {
            get { return true; }
        }

        public override bool IsDirty
        {
            get { return Elements.Any(x => x.Value.IsDirty); }
        }

        public override string Data
        {
            get
            {
                var data = Elements.Select(x => x.Data).Where(x => !string.IsNullOrWhiteSpace(x));
                if (!data.Any())
                {
                    return string.Empty;
                }

                // Joins the non-blank entry Data values with commas, so "X", "" and "Y" give
                // "X,Y". The empty check above is needed because Aggregate throws on an empty
                // sequence.
                return data.Aggregate((x1, x2) => x1 + "," + x2);
            }
        }

        public override void Refresh()
        {
            Notify(() => LabelForeground);
            Notify(() => Errors);
            Validation.Refresh();
            Notify(() => IsDirty);
            Notify(() => IsValid);
            Notify(() => Elements);
        }

        /// <summary>
        /// Sealed because the constructor calls it; requires the column to be a
        /// SettingsColumnDecorator.
        /// </summary>
        public sealed override void Rollback()
        {
            var c = ((SettingsColumnDecorator)column).As<ComboSettingsColumn>();
            var values = originalValue.Split(',');

            Elements = c.Values.Select(x =>
                {
                    // An entry starts checked when the trimmed text of its Data before
                    // Constants.EM_DASH appears among the original comma-separated values. The
                    // original values are not trimmed, so "A, B" checks an entry keyed "A" but not
                    // one keyed "B".
                    var item = new ListBoxValue(x.Data, values.Contains(x.Data.Split(Constants.EM_DASH).First().Trim()));
                    item.Value.Changed += () =>
                        {
                            Refresh();
                            InvokeChanged();
                        };
                    return item;
                }).ToList();
            
            Refresh();
        }
    }
}
