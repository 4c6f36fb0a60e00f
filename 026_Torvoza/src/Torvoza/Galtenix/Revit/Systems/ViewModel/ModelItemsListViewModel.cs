/*
 * Holds the model-side system containers for the model items view. They are shown through their
 * default collection view, which groups by GroupLabel and sorts by GroupLabel, then Label.
 * SetCurrentSelection maps element unique ids to the matching containers and passes those
 * containers to the view to select.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Torvoza.Galtenix.Revit.Systems.View;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
	public class ModelItemsListViewModel : GenericListViewModel<ISystemContainer, ModelItemsList>
	{
		#region Private fields

		private ObservableCollection<ISystemContainer> listItemsCollection;

		#endregion

		#region Constructors

		public ModelItemsListViewModel(ModelItemsList view) : base(view)
		{
		}

		#endregion

		#region Public properties
		
		public override ObservableCollection<ISystemContainer> ListItems
		{
			get
			{
				if (listItemsCollection == null)
				{
					ListItems = new ObservableCollection<ISystemContainer>();
				}

				return listItemsCollection;
			}
			set
			{
				listItemsCollection = value;

				// The default view is the one bindings to this collection use, so the grouping and
				// sorting added here are what the list shows.
				var cv = CollectionViewSource.GetDefaultView(listItemsCollection);
				cv.GroupDescriptions.Add(new PropertyGroupDescription("GroupLabel"));
				cv.SortDescriptions.Add(new SortDescription("GroupLabel", System.ComponentModel.ListSortDirection.Ascending));
				// Sorting by group first keeps each group's items together, and Label then orders
				// them within the group.
				cv.SortDescriptions.Add(new SortDescription("Label", System.ComponentModel.ListSortDirection.Ascending));

				Notify(() => ListItems);
			}
		}

		public void SetCurrentSelection(IEnumerable<String> systemsIds)
		{
			// Ids with no matching container are ignored, and the matches keep the list's order
			// rather than the order of the ids.
			View.SetSelection(ListItems.Where(s => systemsIds.Contains(s.UniqueId)));
		}

		#endregion
	}
}
