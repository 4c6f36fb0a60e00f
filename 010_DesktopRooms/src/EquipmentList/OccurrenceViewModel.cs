/*
 * Serves as the base grid row view model for an occurrence in an equipment list. It wraps the
 * occurrence Item and shows its state flags: new, deleted, changed, selected and read-only. Each
 * setter raises change notifications for bindings. Selection changes are published through a
 * per-instance weak event. Drag-and-drop and deletion rights come from the user's permissions and
 * the row's parent. Subclasses supply the unique row id.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Media;
using Desktop.Rooms.EquipmentList.Finishes;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.WPF.DragAndDrop;
using Infrastructure.Notification;

namespace Desktop.Rooms.EquipmentList
{
    public abstract class OccurrenceViewModel<TOccurrenceType> : ParametricItemListItemViewModelBase<TOccurrenceType>, IOccurrenceViewModel<TOccurrenceType>
        where TOccurrenceType : AbstractOccurrence
    {
        private bool hasChanges;
        private bool isDeleted;
        private bool isNew;
        private EquipmentListCategoryGroup category;
        private bool isSelected;

        protected OccurrenceViewModel(EquipmentListCategoryGroup categoryGroup, IUserPermission userPermission)
        {
            isNew = false;
            isDeleted = false;
            Category = categoryGroup;
            UserPermission = userPermission;
            // Each instance has its own selection event, and IsSelected fires it.
            SelectionChanged = new WeakEvent<IOccurrenceViewModel>();
        }

        /// <summary>
        /// Raised by RefreshHasChanges after a modified item is marked as changed.
        /// </summary>
        public event EventHandler RefreshItem;

        public bool IsSubOccurrence => Item.IsSubOccurrence;
        
        public int? QuantityId => Item.QuantityId;

        public int? ArticleId => Item.Article?.Id;

        public bool IsNew
        {
            get => isNew;
            set
            {
                isNew = value;
                Notify(() => IsNew);
                // Setting IsNew also raises a change for TextColor, so bindings re-read the row
                // color.
                Notify(() => TextColor);
            }
        }

        public string Status => Item.Status;

        /// <summary>
        /// Only sub-occurrences are treated as having a parent row.
        /// </summary>
        public bool HasParent => IsSubOccurrence;

        public IOccurrenceViewModel Parent { get; set; }

        public EquipmentListCategoryGroup Category
        {
            get => category;
            set
            {
                category = value;
                Notify(() => Category);
            }
        }

        public bool IsDeleted
        {
            get => isDeleted;
            set
            {
                isDeleted = value;
                Notify(() => IsDeleted);
                Notify(() => TextColor);
            }
        }

        /// <summary>
        /// A row can be deleted only if it is editable for the user and not already marked deleted.
        /// </summary>
        public bool CanDelete => !IsReadOnly && !IsDeleted;

        protected IUserPermission UserPermission { get; }

        /// <summary>
        /// The item checks read-only against the permissions passed to the constructor.
        /// </summary>
        public bool IsReadOnly => Item.IsReadOnly(UserPermission);

        public bool HasChanges
        {
            get => hasChanges;
            set
            {
                hasChanges = value;
                Notify(() => HasChanges);
                Notify(() => TextColor);
                // A change to HasChanges also notifies TextColor and ArticleNumber, so both
                // displays refresh.
                Notify(() => ArticleNumber);
            }
        }

        public bool HasComment => !string.IsNullOrEmpty(Item.Comment);

        public string ArticleNumber => Item.Article.Number;

        /// <summary>
        /// Only editable top-level rows can be dragged. Rows with a Parent assigned cannot.
        /// </summary>
        public bool CanDrag => !IsReadOnly && Parent == null;

        public object DragSource => this;

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                Notify(() => IsSelected);
                // The event fires on every set, even when the value stays the same.
                SelectionChanged.Fire(this);
            }
        }

        public WeakEvent<IOccurrenceViewModel> SelectionChanged { get; set; }

        /// <summary>
        /// Marks the row as changed only if the underlying item reports a modification. It never
        /// resets HasChanges to false.
        /// </summary>
        public void RefreshHasChanges()
        {
            if (!Item.IsModified)
            {
                return;
            }
            HasChanges = true;
            RefreshItem?.Invoke(this, EventArgs.Empty);
        }

        public abstract string UniqueRowId { get; }

        /// <summary>
        /// These brushes are static, so all instances share them.
        /// </summary>
        protected static readonly Brush Red = new SolidColorBrush(Color.FromRgb(170, 0, 0));
        protected static readonly Brush Grey = new SolidColorBrush(Color.FromRgb(110, 110, 110));
        protected static readonly Brush Orange = new SolidColorBrush(Color.FromRgb(204, 102, 0));
        /// <summary>
        /// The explicit interface implementation forwards to the base Item property, both reading
        /// and writing.
        /// </summary>
        TOccurrenceType IOccurrenceViewModel<TOccurrenceType>.Item { get => Item; set => Item = value; }
    }
}
