/*
 * Defines the view model for one occurrence row in a sortable hierarchical grid. It exposes row
 * state flags, change tracking, close requests, selection notification and attribute value lookup.
 * A generic variant binds the row to a concrete occurrence type.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Desktop.Rooms.EquipmentList.Finishes;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;

namespace Desktop.Rooms.EquipmentList
{
    public interface IOccurrenceViewModel : ISortableHierarchicalViewModel<IOccurrenceViewModel>
    {
        event Action RequestCloseAction;
        event EventHandler RequestCloseEventHandler;
        event PropertyChangedEventHandler PropertyChanged;
        bool IsNew { get; set; }
        bool IsReadOnly { get; }
        bool IsSubOccurrence { get; }
        string Status { get; }
        int? QuantityId { get; }
        int? ArticleId { get; }
        EquipmentListCategoryGroup Category { get; set; }
        Brush TextColor { get; }
        bool IsDeleted { get; set; }
        bool CanDelete { get; }
        bool HasChanges { get; set; }
        void RefreshHasChanges();
        bool HasComment { get; }
        bool DialogResult { get; set; }
        Action OnInit { get; }
        string ArticleNumber { get; }
        bool IsSelected { get; set; }
        WeakEvent<IOccurrenceViewModel> SelectionChanged { get; set; }
        /// <summary>
        /// Returns an untyped object for any attribute definition, so callers must cast the value
        /// themselves.
        /// </summary>
        object GetValue(AttributeDefinition definition);
    }

    /// <summary>
    /// The generic form still uses ISortableHierarchicalViewModel&lt;IOccurrenceViewModel&gt;, so
    /// children are typed as the non-generic interface whatever TOccurrenceType is; Refresh takes a
    /// replacement item.
    /// </summary>
    public interface IOccurrenceViewModel<TOccurrenceType> : IOccurrenceViewModel, ISortableHierarchicalViewModel<IOccurrenceViewModel> where TOccurrenceType : AbstractOccurrence
    {
        TOccurrenceType Item { get; set; }
        void Refresh(TOccurrenceType item);
    }
}
