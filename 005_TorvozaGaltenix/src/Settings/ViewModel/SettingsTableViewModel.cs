/*
 * Holds the rows of one settings table as row view models. It loads them from the mapping on
 * construction and on each Reload, and tracks the selected row. Pending changes are detected from
 * row states. When the mapping has a position column, a position view model reorders the rows and
 * hands back a new list, which replaces Rows. NormalizeRow gives a new row a position one past the
 * current maximum. Double-click and delete in the view are forwarded as Edit and Delete only while
 * a row is selected.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.View;
using Frontend.WPF.ViewModel;
using System.Windows;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsTableViewModel : ViewModelBase<SettingsTableView>
    {
        private readonly SettingsTable mapping;

        private SettingsRowViewModel selection;

        private string helpText;

        public SettingsTableViewModel(SettingsTable mapping, string helpText = null)
        :base(SettingsTableView.FromMapping(mapping))
        {
            View.DoubleClick += View_DoubleClick;
            View.Delete += View_Delete;
            this.mapping = mapping;
            this.HelpText = helpText ?? string.Empty;

            if (mapping.Columns.Any(x => x.IsA<PositionSettingsColumn>()))
            {
                // The index of the first position column, with getters that read Rows and
                // Selection at call time, so the position view model always sees the current
                // collection.
                var idx = mapping.Columns.ToList().IndexOf(mapping.Columns.First(x => x.IsA<PositionSettingsColumn>()));

                Position = new SettingsTablePositionViewModel(new SettingsTablePositionView(), () => this.Rows, () => Selection, idx);
                Position.ListChanged += (list) =>
                    {
                        Rows = new ObservableCollection<SettingsRowViewModel>(list);

                        Refresh();
                    };
            }

            // Reload runs after Position is set, so its Refresh also refreshes the positions.
            Reload();
        }

        public event Action Edit;

        public event Action Delete;

        public event Action<SettingsRow> SelectionChanged;        

        public SettingsTablePositionViewModel Position { get; private set; }

        public string HelpText
        {
            get
            {
                return helpText;
            }
            set
            {
                helpText = value;

                Notify(() => HelpText);
            }
        }

        public Visibility HelpTextVisibility
        {
            get
            {
                // Null, empty or whitespace-only help text hides the help area.
                if (string.IsNullOrWhiteSpace(HelpText))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public SettingsRowViewModel Selection
        {
            get
            {
                return selection;
            }
            set
            {
                selection = value;

                // Clearing the selection raises no SelectionChanged event, so the page keeps its
                // previous selection until it resets it itself.
                if (value != null)
                {
                    SelectionChanged(selection.Row);

                    if (Position != null)
                    {
                        Position.Refresh();
                    }
                }
            }
        }

        public ObservableCollection<SettingsRowViewModel> Rows { get; private set; }

        public bool IsDirty
        {
            get
            {
                // Rows marked deleted are still in Rows, so they also count as unsaved changes.
                return Rows.Any(x => x.Row.State != SettingsRowState.Default);
            }
        }

        public SettingsRow NormalizeRow(SettingsRow newRow)
        {
            // With no rows, the new row keeps its position value unchanged.
            if (!Rows.Any())
            {
                return newRow;
            }

            var columns = mapping.Columns.ToList();

            foreach (var x in columns)
            {
                if (x.IsA<PositionSettingsColumn>())
                {
                    var idx = columns.IndexOf(x);

                    // The maximum includes deleted rows. Convert.ToInt32 turns null into 0 and
                    // throws on non-numeric text. With positions 1, 4 and 2 and a new value of
                    // "0", the row gets "5"; a new value of "9" is kept.
                    var max = Rows.Select(r => r.Row).Select(y => y.Values.ElementAt(idx)).Select(y => Convert.ToInt32(y)).Max();

                    if (Convert.ToInt32(newRow.Values.ElementAt(idx)) <= max)
                    {
                        var newValues = newRow.Values.ToList();
                        newValues[idx] = (max + 1).ToString();
                        newRow.Edit(newValues);
                        // MarkAsNew follows Edit so the row ends in the New state whatever Edit
                        // does to it.
                        newRow.MarkAsNew();
                    }
                }
            }

            return newRow;
        }

        public void Reload()
        {
            // Each reload builds a new collection of wrappers; the selection field still points at
            // the old wrapper until the view changes it.
            Rows = new ObservableCollection<SettingsRowViewModel>(mapping.Read().Select(x => new SettingsRowViewModel(x)));
            Refresh();
        }

        public void Refresh()
        {
            foreach (var row in Rows)
            {
                row.Refresh();
            }

            Notify(() => Rows);

            if (Position != null)
            {
                Position.Refresh();
            }
        }

        public void Add(SettingsRow row)
        {
            Rows.Add(new SettingsRowViewModel(row));
            Notify(() => Rows);
        }

        public void Remove(SettingsRow row)
        {
            // The matches are copied before removal because the collection cannot change while it
            // is enumerated. No notification is raised here; the page calls Refresh afterwards.
            foreach (var rowViewModel in Rows.Where(x => x.Row == row).ToList()) Rows.Remove(rowViewModel);
        }

        private void View_DoubleClick()
        {
            if (Selection != null)
            {
                // Edit and Delete have subscribers only through the page, which attaches both in
                // its constructor.
                Edit();
            }
        }

        private void View_Delete()
        {
            if (Selection != null)
            {
                Delete();
            }
        }
    }
}
