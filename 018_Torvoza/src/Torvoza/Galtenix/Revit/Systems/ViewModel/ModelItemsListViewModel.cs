/*
 * Holds the model system containers offered for selection, grouped and sorted for display, and
 * selects the ones whose ids are given. Assigning ListItems sets grouping by GroupLabel, and
 * sorting by GroupLabel then Label, on the collection's default view. Bound lists therefore show
 * one section per group in alphabetical order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Autodesk.Revit.DB.Electrical;
using Torvoza.Galtenix.Revit.Systems.View;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    public class ModelItemsListViewModel : GenericListViewModel<ISystemContainer, ModelItemsList>
    {
        private ObservableCollection<ISystemContainer> listItemsCollection;

        public ModelItemsListViewModel(ModelItemsList view) : base(view)
        {
        }

        public override ObservableCollection<ISystemContainer> ListItems
        {
            get
            {
                if (listItemsCollection == null)
                {
                    // Uses the setter so that even the lazily created collection gets its grouping
                    // and sorting.
                    ListItems = new ObservableCollection<ISystemContainer>();
                }
                return listItemsCollection;
            }

            set
            {
                listItemsCollection = value;

                // The default view is shared by every binding to this collection, so the
                // descriptions apply wherever it is shown.
                ICollectionView view = CollectionViewSource.GetDefaultView(listItemsCollection);
                view.GroupDescriptions.Add(new PropertyGroupDescription("GroupLabel"));
                view.SortDescriptions.Add(new SortDescription("GroupLabel", ListSortDirection.Ascending));
                view.SortDescriptions.Add(new SortDescription("Label", ListSortDirection.Ascending));
                
                Notify(() => ListItems);
            }
        }

        public void SetCurrentSelection(IEnumerable<string> systemsIds)
        {
            // Matches on element UniqueId, and ids with no matching item are ignored; systemsIds
            // is searched once for each list item.
            View.SetSelection(ListItems.Where(s => systemsIds.Contains(s.UniqueId)));
        }
    }
}
