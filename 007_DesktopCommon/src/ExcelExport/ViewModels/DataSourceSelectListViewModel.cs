/*
 * Keeps the editable, ordered list of export columns for one item type and turns user actions into
 * changes to that list. The add commands open an attribute picker through the global messenger and
 * append one plain column per chosen attribute, or a single composite holding them all. The
 * fixed-value command needs no picker. Delete and move act on SelectedColumn and are enabled only
 * through the CanDelete, CanUp and CanDown checks. Every change sets IsDirty, which raises
 * Changed. Every selection raises SelectionChanged so an owner can show an editor for the chosen
 * column.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using static Frontend.Infrastructure.Notification.Messenger;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Integration.Office.ExcelExport;
using Integration.Office.ExcelExport.ExcelColumns;
using Desktop.Common.Events;
using Desktop.Common.ViewModels;
using System.Collections;

namespace Desktop.Common.ExcelExport.ViewModels
{
    /// <summary>
    /// TItem picks the property mapper whose attributes the picker offers.
    /// </summary>
    public class DataSourceSelectListViewModel<TItem> : ViewModelBase, ISaveable
        where TItem : DbParametricItem, new()
    {
        private IExcelColumn selectedColumn;

        public bool IsEditable { get; }

        public IList<IExcelColumn> Columns { get; private set; }

        public DelegateCommand AddCommand { get; private set; }

        public DelegateCommand AddFixedCommand { get; private set; }

        public DelegateCommand AddComplexCommand { get; private set; }

        public DelegateCommand DeleteCommand { get; private set; }

        public DelegateCommand UpCommand { get; private set; }

        public DelegateCommand DownCommand { get; private set; }

        /// <summary>
        /// Raised on every assignment to SelectedColumn, including null after a delete and a
        /// reassignment of the same column.
        /// </summary>
        public WeakEvent<IExcelColumn> SelectionChanged { get; set; } = new WeakEvent<IExcelColumn>();

        /// <summary>
        /// Raised only when IsDirty is set to true, not when it is cleared.
        /// </summary>
        public WeakEvent Changed { get; set; } = new WeakEvent();

        public IExcelColumn SelectedColumn
        {
            get
            {
                return selectedColumn;
            }

            set
            {
                // The value is stored before SelectionChanged fires, so listeners that read
                // SelectedColumn see the new column, and Refresh runs last so the command states
                // match it.
                this.selectedColumn = value;
                this.SelectionChanged.Fire(this.selectedColumn);
                this.Refresh();
            }
        }

        private bool isDirty;

        public bool IsDirty
        {
            get
            {
                return this.isDirty;
            }

            set
            {
                this.isDirty = value;
                this.Notify(() => this.IsDirty);

                // Only setting true counts as a change, so clearing the flag after a save does not
                // signal one.
                if (value)
                {
                    this.Changed.Fire();
                }
            }
        }

        public DataSourceSelectListViewModel(IEnumerable<IExcelColumn> model, bool isEditable)
        {
            this.IsEditable = isEditable;
            this.AddCommand = new DelegateCommand(o => this.OnAdd());
            this.AddFixedCommand = new DelegateCommand(o => this.OnAddFixed());
            this.AddComplexCommand = new DelegateCommand(o => this.OnAddComplex());
            this.DeleteCommand = new DelegateCommand(o => this.OnDelete(), p => this.CanDelete);
            this.UpCommand = new DelegateCommand(o => this.OnUp(), p => this.CanUp);
            this.DownCommand = new DelegateCommand(o => this.OnDown(), p => this.CanDown);
            // The input is copied into an ObservableCollection, so adds, removes and swaps show in
            // the bound list without a rebuild.
            this.Columns = new ObservableCollection<IExcelColumn>(model);

            this.Refresh();
        }

        /// <summary>
        /// Builds a mapper and column builder for TItem, publishes a picker request and returns
        /// whether the dialog closed successfully together with the attributes chosen in it. The
        /// result is read from the request object right after Publish returns.
        /// </summary>
        private Tuple<bool, IEnumerable<IAttributeDescriptor>> AskUserForAttributeDescriptors(bool populateCurrentAttributeDescriptors)
        {
            var mapper = LegacyItemPropertyMapperFactory.Create<TItem>();
            var builder = new ItemPropertyMapperExcelColumnBuilder<TItem>(
                AvailableAttributeHierarchyBuilder.Create(mapper, new ExcelExportAvailableAttributeRuleProvider()),
                ItemPropertyMapperAttributeDescriptorBuilder.Create(mapper));

            var attributeDescriptors = builder.GetAllAttributeDescriptors();
            // The picker may add an attribute only if its StringId matches one of the descriptors
            // the builder offers for TItem.
            Func<IAttributeDescriptor, bool> canAddAttribute = descriptor =>
                attributeDescriptors.Any(legalDesc => legalDesc.Attribute.StringId == descriptor.Attribute.StringId);

            // Both callers pass false, so the picker starts with nothing preselected.
            var attributeDescriptorsForCurrentColumns = populateCurrentAttributeDescriptors
                ? GetAttributeDescriptorsForCurrentColumns(attributeDescriptors)
                : Enumerable.Empty<IAttributeDescriptor>();

            var attributes = new AttributeFactory(builder.SingleAttributeBuilder)
                .CreateFrom(attributeDescriptorsForCurrentColumns);

            var requestSelectMultipleAttributesDialog = new RequestSelectMultipleAttributesDialog(typeof(TItem), attributes,
                    canAddAttribute, Languages.Language.GetLang("LANG_CHOOSE_COLUMNS_TO_INCLUDE"),
                    new ExcelExportAvailableAttributeRuleProvider());

            GlobalMessenger.Publish(requestSelectMultipleAttributesDialog);

            return new Tuple<bool, IEnumerable<IAttributeDescriptor>>(
                requestSelectMultipleAttributesDialog.WasDialogClosedSuccessfully,
                requestSelectMultipleAttributesDialog.SelectedAttributes);
        }

        /// <summary>
        /// The query is deferred, so it matches against Columns as they stand when it is
        /// enumerated, not when it is built.
        /// </summary>
        private IEnumerable<IAttributeDescriptor> GetAttributeDescriptorsForCurrentColumns(
            IEnumerable<IAttributeDescriptor> attributeDescriptors)
        {
            var currentColumnStringIds = this.Columns
                .SelectMany(c => c.AttributeDefinitions)
                .Select(ad => ad.StringId);
            return attributeDescriptors.Where(ad => currentColumnStringIds.Contains(ad.StringId));
        }

        private void OnAdd()
        {
            var dialogInfo = this.AskUserForAttributeDescriptors(populateCurrentAttributeDescriptors: false);

            if (!dialogInfo.Item1)
            {
                return;
            }

            // Each chosen descriptor becomes its own plain column, appended after the existing
            // ones in the order the dialog returns them.
            dialogInfo.Item2.ForEach(desc => this.Columns.Add(new ExcelColumn(desc)));

            this.IsDirty = true;

            this.Refresh();
        }

        private void OnAddComplex()
        {
            var dialogInfo = this.AskUserForAttributeDescriptors(populateCurrentAttributeDescriptors: false);

            if (!dialogInfo.Item1)
            {
                return;
            }

            var simpleColumns = new List<IExcelColumn>();
            dialogInfo.Item2.ForEach(desc => simpleColumns.Add(new ExcelColumn(desc)));

            // All chosen attributes go into one composite column, created with an empty string as
            // its second argument.
            var c = new CompositeExcelColumn(simpleColumns, string.Empty);

            this.Columns.Add(c);
            this.IsDirty = true;
            this.Refresh();
            // Selecting the new composite raises SelectionChanged, which lets an owner open the
            // editor for it.
            this.SelectedColumn = c;
        }

        private void OnAddFixed()
        {
            // A fixed-value column needs no picker. It starts empty and is selected at once so its
            // value can be edited.
            var c = new FixedValueExcelColumn(string.Empty);
            this.Columns.Add(c);

            this.IsDirty = true;
            this.SelectedColumn = c;
        }

        private void OnDelete()
        {
            // DeleteCommand runs only when CanDelete holds, so a column is selected here. Clearing
            // the selection afterwards disables Delete, Up and Down through the setter's Refresh.
            this.Columns.Remove(this.SelectedColumn);
            this.IsDirty = true;
            this.SelectedColumn = null;
        }

        private void OnUp()
        {
            this.MoveColumn(-1);
        }

        private void OnDown()
        {
            this.MoveColumn(+1);
        }

        /// <summary>
        /// Swaps the selected column with its neighbour at i + step. With [A, B, C] and B selected,
        /// step -1 gives i = 1 and temp = A, then [B, A, C], and B is reselected at index 0.
        /// </summary>
        private void MoveColumn(int step)
        {
            var i = this.Columns.IndexOf(this.SelectedColumn);
            // i + step stays in range because Up and Down are enabled only when the selection is
            // not already first or last.
            var temp = this.Columns[i + step];
            this.Columns[i + step] = this.SelectedColumn;
            this.Columns[i] = temp;
            this.IsDirty = true;
            this.Refresh();
            // Reassigning the selection fires SelectionChanged again for the moved column.
            this.SelectedColumn = this.Columns[i + step];
        }

        /// <summary>
        /// Replaces Columns with a fresh copy of the same items and announces it, so bindings
        /// re-read every entry. The parent passes this to the fixed-column editor as a callback.
        /// </summary>
        public void RefreshList()
        {
            this.Columns = new ObservableCollection<IExcelColumn>(this.Columns.ToList());
            this.Notify(() => this.Columns);
        }

        public bool CanDelete
        {
            get
            {
                return this.SelectedColumn != null;
            }
        }

        public bool CanUp
        {
            get
            {
                // False for the first column and for no selection. CanDown does the same for the
                // last column.
                return this.CanDelete && this.SelectedColumn != this.Columns.First();
            }
        }

        public bool CanDown
        {
            get
            {
                return this.CanDelete && this.SelectedColumn != this.Columns.Last();
            }
        }

        /// <summary>
        /// Announces Columns and SelectedColumn and re-queries the three commands whose enabled
        /// state depends on the selection.
        /// </summary>
        private void Refresh()
        {
            this.Notify(() => this.Columns);
            this.Notify(() => this.SelectedColumn);

            DeleteCommand.RaiseCanExecuteChanged();
            UpCommand.RaiseCanExecuteChanged();
            DownCommand.RaiseCanExecuteChanged();
        }
    }
}
