/*
 * Contract for one occurrence row in the finishes views: its state flags, article, category,
 * parent view model and the AbstractOccurrence item behind it. Two close-request events and
 * PropertyChanged let the view react to the row. RefreshHasChanges and Refresh update the row, and
 * GetValue reads an attribute value by its definition.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Domain;
using Torvoza.Galtenix.Classes;
using Action = System.Action;

namespace SYVARO.Finishes
{
    public interface IOccurrenceViewModel
    {
        event Action RequestCloseAction;
        event EventHandler RequestCloseEventHandler;
        event PropertyChangedEventHandler PropertyChanged;
        bool IsNew { get; set; }
        bool IsReadOnly { get; }
        string Status { get; }
        int? QuantityId { get; }
        int ArticleId { get; }
        OccurrenceViewModel Parent { get; set; }
        EquipmentListCategoryGroup Category { get; set; }
        Brush TextColor { get; }
        bool IsDeleted { get; set; }
        bool CanDelete { get; }
        bool HasChanges { get; set; }
        bool HasComment { get; }
        string SortOrderString { get; }
        AbstractOccurrence Item { get; set; }
        bool DialogResult { get; set; }
        Action OnInit { get; }
        string ArticleNumber { get; }

        void RefreshHasChanges();
        void Refresh(AbstractOccurrence item); 
        object GetValue(Infrastructure.ORM.Attribute.AttributeDefinition definition);

    }
}
