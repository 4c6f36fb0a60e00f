/*
 * Builds and runs the modal editor for one settings row, with one widget per value. The
 * constructor pairs each value with the column at the same index and picks a widget type from that
 * column. Each widget's Changed event triggers Refresh, which re-reads the dirty and valid state.
 * The Ok, Cancel and Undo handlers decide whether edits are committed, rolled back or dropped, and
 * Commit hands the edited strings to the owner.
 */
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.View;
using Torvoza.Galtenix.Settings.View.EditWidgets;
using Torvoza.Galtenix.Settings.ViewModel.EditWidgets;
using PGK.Extensions;
using Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using Frontend.WPF.ViewModel;
using Languages;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    using Language = Languages.Language;
    public class SettingsEditViewModel : ViewModelBase<IEditView>
    {
        /// <summary>
        /// Widgets are held in the same order as the row's values and the columns, so any
        /// index-based result lines up with the columns passed in.
        /// </summary>
        private readonly IList<IWidget> widgets = new List<IWidget>();

        public SettingsEditViewModel(IEditView view, IEnumerable<ISettingsColumn> columns, SettingsRow value) : base(view)
        {
            view.Ok += View_Ok;
            view.Cancel += View_Cancel;
            view.Undo += View_Undo;
            view.Displayed += View_Displayed;

            // Loops over the values, not the columns, so the column sequence must have at least as
            // many entries as the row or ElementAt throws.
            for (var i = 0; i < value.Values.Count(); i++)
            {
                var widget = CreateWidgetFrom(value.Values.ElementAt(i), columns.ElementAt(i));
                widget.Changed += Widget_Changed;

                widgets.Add(widget);
            }

            Notify(() => WidgetViews);
        }

        /// <summary>
        /// Raised from View_Ok only when the editor is valid and dirty, with every widget's Data in
        /// column order, not just the changed ones.
        /// </summary>
        public event Action<IEnumerable<string>> Commit;

        public IEnumerable<IWidgetView> WidgetViews
        {
            get
            {
                return widgets.Select(x => x.View);
            }
        }

        public bool IsDirty
        {
            get
            {
                return widgets.Any(x => x.IsDirty);
            }
        }

        public bool IsValid
        {
            get
            {
                return widgets.All(x => x.IsValid);
            }
        }

        public void CommitChanges()
        {
            View_Ok();
        }

        /// <summary>
        /// With allValues false, an unchanged widget yields null and a dirty widget whose Data is
        /// null yields an empty string, so null only ever means "not edited": widgets clean, dirty
        /// with Data null, and clean give null, "", null.
        /// </summary>
        public IEnumerable<string> EditedValues(bool allValues = true)
        {
            return widgets.Select(x => allValues ? x.Data : x.IsDirty ? x.Data ?? string.Empty : null);
        }

        /// <summary>
        /// Nothing is shown when the view is not a SettingsEditView.
        /// </summary>
        public void ShowDialog()
        {
            (View as SettingsEditView)?.ShowDialog();
        }

        /// <summary>
        /// Re-evaluates each widget before the aggregate flags are announced, so bindings to
        /// IsDirty and IsValid see the refreshed widget state.
        /// </summary>
        public void Refresh()
        {
            widgets.ForEach(x => x.Refresh());

            Notify(() => IsDirty);
            Notify(() => IsValid);
        }

        private void View_Displayed()
        {
            if (widgets.Any())
            {
                widgets.First().Focus();
            }
        }

        private void Widget_Changed()
        {
            Refresh();
        }

        private void View_Cancel()
        {
            // A clean editor closes at once; a dirty one asks first. Cancel keeps the dialog open,
            // Yes goes through View_Ok, and any other answer closes and drops the edits.
            if (IsDirty)
            {
                var result = AskFor(Language.GetLang("LANG_DATA_CHANGED_DESC"));

                if (result == MessageBoxResult.Cancel)
                {
                    return;
                }
                else if (result == MessageBoxResult.Yes)
                {
                    // If the data is invalid, View_Ok returns without closing, so the dialog stays
                    // open after a Yes.
                    View_Ok();
                    return;
                }
            }

            View.Close();
        }

        private void View_Ok()
        {
            // An invalid editor neither commits nor closes; a valid but clean one closes without
            // raising Commit.
            if (!IsValid)
            {
                return;
            }

            if (IsDirty)
            {
                Commit(widgets.Select(x => x.Data));
            }

            View.Close();
        }

        private void View_Undo()
        {
            // Rollback runs on every widget only after the user confirms; declining leaves all
            // edits in place.
            if (AskForBool(Language.GetLang("LANG_CONFIRM_UNDO")))
            {
                foreach (var widget in widgets)
                {
                    widget.Rollback();
                }

                Notify(() => WidgetViews);
                Notify(() => IsDirty);
            }
        }

        private IWidget CreateWidgetFrom(string value, ISettingsColumn column)
        {
            // The checks run in order, so hidden and position columns get a hidden widget before
            // any type-based choice is tried.
            if (column.IsA<HiddenSettingsColumn>() || column.IsA<PositionSettingsColumn>())
            {
                return new HiddenWidgetViewModel(new HiddenWidgetView(), value, column);
            }
            else if (column.IsA<MultiSelectSettingsColumn>())
            {
                return new MultiSelectWidgetViewModel(new MultiSelectWidgetView(), value, column);
            }
            else if (column.IsA<ComboSettingsColumn>())
            {
                return new ComboWidgetViewModel(new ComboWidgetView(), value, column);
            }
            else if (column.GetType().IsGenericType && column.GetType() == typeof(ArraySettingsColumn<>).MakeGenericType(column.GetType().GenericTypeArguments))
            {
                return (IWidget)typeof(ColumnSelectWidgetViewModel<>).MakeGenericType(column.GetType().GenericTypeArguments).CreateInstance(new ColumnSelectWidgetView(), column, value);
            }

            // The remaining columns are chosen by DataType. Boolean gets a check box view, UInt32
            // maps to a nullable int text widget, and any other DbType throws KeyNotFoundException
            // from the lookup below.
            var widgetCreators = new Dictionary<DbType, Func<string, IWidget>>
            {
                { DbType.String, x => new TextWidgetViewModel<string>(new TextWidgetView(), x, column) },
                { DbType.Int32, x => new TextWidgetViewModel<int>(new TextWidgetView(), x, column) },
                { DbType.Double, x => new TextWidgetViewModel<double>(new TextWidgetView(), x, column) },
                { DbType.Boolean, x => new TextWidgetViewModel<bool>(new CheckBoxWidgetView(), x, column) },
                { DbType.UInt32, x => new TextWidgetViewModel<int?>(new TextWidgetView(), x, column) },
            };

            return widgetCreators[column.DataType](value);
        }
    }
}
