/*
 * Base view model for an occurrence row in a parametric item list that can also act as a drag
 * source. It exposes read-only views of the wrapped AbstractOccurrence, such as article, quantity,
 * status and comment. It also holds row state (new, deleted, changed, category group, parent)
 * whose setters raise change notifications, including one for the TextColor that subclasses
 * compute. Read-only status is evaluated against the current project user on each access, and it
 * gates both deleting and dragging.
 */
namespace SYVARO.Finishes
{
    using System.ComponentModel;
    using Domain;
    using Frontend.Controls.WPF.ParametricItemList;
    using Frontend.WPF.DragAndDrop;
    using Infrastructure.ORM;
    using Torvoza.Galtenix.Classes;
    using Language = Torvoza.Galtenix.Language.Language;

    using System.Windows.Media;

    public abstract class OccurrenceViewModel : ParametricItemListItemViewModelBase<AbstractOccurrence>, IOccurrenceViewModel, IDraggableItem
    {
        /// <summary>
        /// Static brushes shared by every row and available to subclasses when they choose a
        /// TextColor.
        /// </summary>
        protected static readonly Brush Red = new SolidColorBrush(Color.FromRgb(170, 0, 0));

        protected static readonly Brush Grey = new SolidColorBrush(Color.FromRgb(110, 110, 110));

        protected static readonly Brush Orange = new SolidColorBrush(Color.FromRgb(204, 102, 0));

        private bool hasChanges;

        private bool isDeleted;

        private bool isNew;

        private EquipmentListCategoryGroup category;

        /// <summary>
        /// Assigning through the Category setter means a change notification is already raised
        /// during construction.
        /// </summary>
        protected OccurrenceViewModel(EquipmentListCategoryGroup categoryGroup)
        {
            this.isNew = false;
            this.isDeleted = false;
            this.Category = categoryGroup;
        }

        public int? QuantityId
        {
            get
            {
                return this.Item.QuantityId;
            }
        }

        /// <summary>
        /// Needs both Item and its Article to be set, or reading this throws.
        /// </summary>
        public int ArticleId
        {
            get
            {
                return this.Item.Article.Id;
            }
        }

        public bool IsNew
        {
            get
            {
                return this.isNew;
            }

            set
            {
                // Each state flag setter also notifies TextColor, so a bound row color updates
                // whenever the flag changes.
                this.isNew = value;
                this.Notify(() => this.IsNew);
                this.Notify(() => this.TextColor);
            }
        }

        public string Status
        {
            get
            {
                return this.Item.Status;
            }
        }

        public OccurrenceViewModel Parent { get; set; }

        public EquipmentListCategoryGroup Category
        {
            get
            {
                return this.category;
            }
            set
            {
                this.category = value;
                // Unlike the other setters, this one notifies by string, so the string must stay
                // equal to the property name.
                this.Notify("Category");
            }
        }

        public bool IsDeleted
        {
            get
            {
                return this.isDeleted;
            }

            set
            {
                this.isDeleted = value;
                this.Notify(() => this.IsDeleted);
                this.Notify(() => this.TextColor);
            }
        }

        public bool CanDelete
        {
            get
            {
                // A row that is already marked deleted cannot be deleted again.
                return !this.IsReadOnly && !this.IsDeleted;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Re-evaluated on every read against the current user rather than cached on the
                // row.
                return this.Item.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser);
            }
        }

        public bool HasChanges
        {
            get
            {
                return this.hasChanges;
            }
            set
            {
                this.hasChanges = value;
                this.Notify(() => this.HasChanges);
                this.Notify(() => this.TextColor);
                // ArticleNumber is notified as well, so its binding refreshes when the row is
                // marked changed.
                this.Notify(() => ArticleNumber);
            }
        }

        public bool HasComment
        {
            get
            {
                return !string.IsNullOrEmpty(this.Item.Comment);
            }
        }

        public string SortOrderString { get; private set; }
        
        public string ArticleNumber
        {
            get
            {
                return this.Item.Article.Number;
            }
        }

        public abstract Brush TextColor { get; }

        public bool CanDrag
        {
            get
            {
                // Only top-level rows, those with no Parent, can be dragged.
                return !this.IsReadOnly && this.Parent == null;
            }
        }

        public object DragSource
        {
            get
            {
                // The row itself is the drag payload.
                return this;
            }
        }

        /// <summary>
        /// The explicit interface implementation lets callers holding an IOccurrenceViewModel
        /// replace the wrapped item.
        /// </summary>
        AbstractOccurrence IOccurrenceViewModel.Item
        {
            get
            {
                return this.Item;
            }
            set
            {
                this.Item = value;
            }
        }

        void IOccurrenceViewModel.Refresh(AbstractOccurrence item)
        {
            this.Refresh(item);
        }

        /// <summary>
        /// Only ever sets the flag; an unmodified item leaves an earlier true value in place.
        /// </summary>
        public void RefreshHasChanges()
        {
            if (Item.IsModified)
            {
                this.HasChanges = true;
            }
        }

        public void Remove(object i)
        {
        }
    }
}
