/*
 * Holds the observable list of linked system pairs for the linked items view. Any change to that
 * list is raised again as CollectionChangedEvent, carrying the whole current list. The collection
 * is created on first read, and each assignment hooks the change handler and raises a property
 * change for ListItems.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using Torvoza.Galtenix.Revit.Systems.View;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
	public class LinkedItemsListViewModel : GenericListViewModel<LinkedSystemViewModel, LinkedItemsList>
	{
		#region Private fields

		private ObservableCollection<LinkedSystemViewModel> listItemsCollection;

		#endregion

		#region Constructors

		public LinkedItemsListViewModel(LinkedItemsList view) : base(view)
		{
		}

		#endregion

		#region Public methods

		public override ObservableCollection<LinkedSystemViewModel> ListItems
		{
			get
			{
				if (listItemsCollection == null)
				{
					// Assigning through the setter rather than the field means the new collection
					// is also hooked to OnCollectionChanged and announced.
					ListItems = new ObservableCollection<LinkedSystemViewModel>();
				}

				return listItemsCollection;
			}
			set
			{
				listItemsCollection = value;
				listItemsCollection.CollectionChanged += OnCollectionChanged;
				Notify(() => ListItems);
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			// Copied to a local so the null check and the call see the same delegate even if a
			// handler is removed in between.
			var handler = CollectionChangedEvent;
			if (handler != null)
			{
				handler(ListItems);
			}
		}

		/// <summary>
		/// Listeners receive the full list after each change, not the individual items added or
		/// removed.
		/// </summary>
		public event Action<IEnumerable<LinkedSystemViewModel>> CollectionChangedEvent;

		#endregion
	}
}
