/*
 * Backs a dialog in which the user builds the ordered list of columns for a report on items of
 * type TItem. Each column is a ListColumnViewModel wrapping a report field. The header, width and
 * unit settings shown in the editor are mirrored to whichever column is selected. New columns come
 * either from the default fields given to the constructor or from an attribute-selection dialog
 * published on the global messenger and filtered by the rule provider. Each change of selection
 * re-evaluates the delete, move and OK commands.
 */
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.AvailabilityRules;
using Infrastructure.Syntax;
using Languages;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Desktop.Rooms.ReportBuilder.ListColumnEditor
{
    public class ListColumnEditorViewModel<TItem> : ViewModelBase
        where TItem : DbParametricItem, new()
    {
        private readonly IReportFieldProvider fieldProvider;
        private readonly IHierarchyAvailabilityRuleProvider ruleProvider;

        private ListColumnViewModel selectedColumn;
        private bool useDefaultHeader;
        private bool specifyHeader;
        private bool useRemainingWidth;
        private bool specifyWidth;

        /// <summary>
        /// Order matters here: Columns and the commands exist before the default fields are added,
        /// and the editor flags start as true. Default fields are appended without being selected,
        /// so SelectedColumn is still null when construction ends.
        /// </summary>
        public ListColumnEditorViewModel(
            IReportFieldProvider fieldProvider,
            IHierarchyAvailabilityRuleProvider ruleProvider,
            IEnumerable<IReportField> defaultIncludedFields = null)
        {
            this.fieldProvider = fieldProvider;
            this.ruleProvider = ruleProvider;

            Columns = new ObservableCollection<ListColumnViewModel>();

            AvailableUnitTypes = ReportUnitType.GetUnitTypes().ToList();
            SelectedUnitType = AvailableUnitTypes.First();
            UseDefaultHeader = true;
            UseRemainingWidth = true;

            AddColumnCommand = new DelegateCommand(AddColumn);
            DeleteColumnCommand = new DelegateCommand(DeleteColumn, CanDelete);
            MoveColumnUpCommand = new DelegateCommand(MoveColumnUp, CanMoveColumnUp);
            MoveColumnDownCommand = new DelegateCommand(MoveColumnDown, CanMoveColumnDown);
            OkCommand = new DelegateCommand(Ok, CanOk);
            CancelCommand = new DelegateCommand(Cancel);

            if (defaultIncludedFields != null)
            {
                defaultIncludedFields.ForEach(field => AddColumn(field, false));
            }
        }

        public ObservableCollection<ListColumnViewModel> Columns { get; }

        public ListColumnViewModel SelectedColumn
        {
            get { return selectedColumn; }
            set
            {
                selectedColumn = value;
                Notify("SelectedColumn");

                // Loads the editor flags from the newly selected column. The UseDefaultHeader and
                // UseRemainingWidth setters write the same values straight back, so the column is
                // left unchanged. When the selection becomes null, the flags keep their last
                // values.
                if (selectedColumn != null)
                {
                    UseDefaultHeader = selectedColumn.UseDefaultHeader;
                    SpecifyHeader = !selectedColumn.UseDefaultHeader;

                    UseRemainingWidth = selectedColumn.UseRemainingWidth;
                    SpecifyWidth = !selectedColumn.UseRemainingWidth;

                    SelectedUnitType = selectedColumn.Unit;
                }

                Refresh();
            }
        }

        public IList<UnitType> AvailableUnitTypes { get; }

        /// <summary>
        /// Has no backing field: it reads and writes the selected column's Unit, and returns null
        /// when no column is selected.
        /// </summary>
        public UnitType SelectedUnitType
        {
            get
            {
                return selectedColumn == null ? null : selectedColumn.Unit;
            }
            set
            {
                if (selectedColumn != null)
                {
                    selectedColumn.Unit = value;
                }

                Notify("SelectedUnitType");
            }
        }

        public bool UseDefaultHeader
        {
            get { return useDefaultHeader; }
            set
            {
                useDefaultHeader = value;
                Notify("UseDefaultHeader");

                if (selectedColumn != null)
                {
                    selectedColumn.UseDefaultHeader = useDefaultHeader;
                }
            }
        }

        /// <summary>
        /// Holds the complement of UseDefaultHeader as set from SelectedColumn, and is never
        /// written to a column.
        /// </summary>
        public bool SpecifyHeader
        {
            get { return specifyHeader; }
            set
            {
                specifyHeader = value;
                Notify("SpecifyHeader");
            }
        }

        public bool UseRemainingWidth
        {
            get { return useRemainingWidth; }
            set
            {
                useRemainingWidth = value;
                Notify("UseRemainingWidth");

                if (selectedColumn != null)
                {
                    selectedColumn.UseRemainingWidth = value;
                }
            }
        }

        public bool SpecifyWidth
        {
            get { return specifyWidth; }
            set
            {
                specifyWidth = value;
                Notify("SpecifyWidth");
            }
        }

        public DelegateCommand AddColumnCommand { get; }
        public DelegateCommand DeleteColumnCommand { get; }
        public DelegateCommand MoveColumnUpCommand { get; }
        public DelegateCommand MoveColumnDownCommand { get; }
        public DelegateCommand OkCommand { get; }
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Each call runs GetReportField on every column, which writes the current label and width
        /// choices into the underlying fields. The fields are returned in on-screen order.
        /// </summary>
        public ICollection<IReportField> GetSelectedColumns()
        {
            return Columns
                .Select(column => column.GetReportField())
                .ToList();
        }

        private void AddColumn()
        {
            // Every descriptor passes this filter, so only the rule provider limits what can be
            // chosen.
            var attributeDialog = new RequestSelectSingleAttributeDialog(
                typeof(TItem),
                descriptor => true,
                Language.GetLang("LANG_CHOOSE_COLUMNS_TO_INCLUDE"),
                ruleProvider);

            Messenger.GlobalMessenger.Publish(attributeDialog);
            // The result is read as soon as Publish returns; if the dialog was not closed
            // successfully, nothing is added.
            if (!attributeDialog.WasDialogClosedSuccessfully)
            {
                return;
            }

            var attributeDescriptor = attributeDialog.SelectedAttribute;
            AddColumn(attributeDescriptor.Attribute, true);
        }

        private void DeleteColumn()
        {
            if (SelectedColumn == null || !Columns.Any())
            {
                return;
            }

            var column = SelectedColumn;
            // Selection moves to the column that slides into the removed one's slot, or else to
            // the new last column. For example, with A, B, C: removing B (index 1) selects C,
            // while removing C (index 2) selects B.
            var index = Columns.IndexOf(column);

            Columns.Remove(column);

            if (!Columns.Any())
            {
                SelectedColumn = null;
            }
            else if (index < Columns.Count)
            {
                SelectedColumn = Columns[index];
            }
            else
            {
                SelectedColumn = Columns.Last();
            }
        }

        private void MoveColumnUp()
        {
            if (SelectedColumn == null || !Columns.Any())
            {
                return;
            }

            var column = SelectedColumn;
            var index = Columns.IndexOf(column);

            // CanMoveColumnUp keeps the index above zero, since at index 0 Insert(-1) would throw.
            // Example: the column at index 2 is removed and reinserted at 1. Reassigning
            // SelectedColumn afterwards refreshes the command states for its new position.
            Columns.RemoveAt(index);
            Columns.Insert(index - 1, column);

            SelectedColumn = column;
        }

        private void MoveColumnDown()
        {
            if (SelectedColumn == null || !Columns.Any())
            {
                return;
            }

            var column = SelectedColumn;
            var index = Columns.IndexOf(column);

            // After RemoveAt the count drops by one, so Insert(index + 1) stays in range only
            // because CanMoveColumnDown requires index < Count - 1. With four columns, index 2
            // moves to 3, while index 3 would be out of range.
            Columns.RemoveAt(index);
            Columns.Insert(index + 1, column);

            SelectedColumn = column;
        }

        private void Ok()
        {
            DialogResult = true;
            Close();
        }

        private void Cancel()
        {
            DialogResult = false;
            Close();
        }

        private bool CanDelete()
        {
            return SelectedColumn != null;
        }

        private bool CanMoveColumnUp()
        {
            if (SelectedColumn == null)
            {
                return false;
            }

            return Columns.IndexOf(SelectedColumn) > 0;
        }

        private bool CanMoveColumnDown()
        {
            if (SelectedColumn == null)
            {
                return false;
            }

            return Columns.IndexOf(SelectedColumn) < Columns.Count - 1;
        }

        /// <summary>
        /// OK is enabled only while at least one column exists.
        /// </summary>
        private bool CanOk()
        {
            return Columns.Any();
        }

        private void Refresh()
        {
            DeleteColumnCommand.RaiseCanExecuteChanged();
            MoveColumnUpCommand.RaiseCanExecuteChanged();
            MoveColumnDownCommand.RaiseCanExecuteChanged();
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Turns a chosen attribute into a column. A null definition, or one the field provider
        /// cannot map, adds nothing. The new field takes the editor's current UseRemainingWidth
        /// flag and a 40 mm width.
        /// </summary>
        private void AddColumn(AttributeDefinition definition, bool setAsSelectedColumn)
        {
            if (definition == null)
            {
                return;
            }

            Maybe<IReportField> maybeField = fieldProvider.Get(definition);
            if (!maybeField.HasValue)
            {
                return;
            }

            var field = maybeField.Value;
            field.UseRemainingWidth = UseRemainingWidth;
            field.Width = new UnitValue(40, ReportUnitType.MilliMeter);

            AddColumn(field, setAsSelectedColumn);
        }

        /// <summary>
        /// Shared by the default fields and the attribute path, so the field's own settings decide
        /// the width. A remaining-width field marks the column. A field whose width is zero or
        /// negative gets 120 in the column's unit; this includes a field with no Width, which
        /// leaves the column at 0 with a null unit.
        /// </summary>
        private void AddColumn(IReportField reportField, bool setAsSelectedColumn)
        {
            var column = new ListColumnViewModel(reportField);
            Columns.Add(column);

            if (reportField.UseRemainingWidth)
            {
                column.UseRemainingWidth = true;
            }
            else if (column.Width <= 0)
            {
                column.Width = 120;
            }

            if (setAsSelectedColumn)
            {
                SelectedColumn = column;
                SelectedUnitType = column.Unit;
            }
        }
    }
}
