/*
 * Runs a two-list dialog for choosing room templates. Available templates for an equipment list
 * type are loaded sorted by room function number and wrapped in row view models. The commands move
 * rows between the private available list and SelectedItems. RoomTemplatesSelection and
 * SelectedItemsSelection hold the highlighted rows on each side. Refresh re-raises the bound
 * properties and the Ok state after every change. Load must run before Ok, since Ok hands the
 * chosen templates to the callback given to Load and then closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;

namespace SYVARO.Finishes.SelectRoomTemplate
{
	public class SelectMultipleRoomTemplatesWithItemListViewModel : ViewModelBase
	{
		private readonly IRoomTemplatesWithItemList roomTemplatesWithItemList;
		private int equipmentListTypeId;
		/// <summary>
		/// Stays null until Load sets it, and Ok would then throw on Invoke.
		/// </summary>
		private Action<IEnumerable<RoomTemplate>> onOkAction;
		/// <summary>
		/// Holds the available rows. The move commands remove a row from one side when adding it to
		/// the other.
		/// </summary>
		private IList<RoomTemplateViewModel> roomTemplates;
		private string searchValue = string.Empty;

		public SelectMultipleRoomTemplatesWithItemListViewModel(IRoomTemplatesWithItemList roomTemplatesWithItemList)
		{
			this.roomTemplatesWithItemList = roomTemplatesWithItemList;

			roomTemplates = new List<RoomTemplateViewModel>();

			RoomTemplatesSelection = new ObservableCollection<RoomTemplateViewModel>();
			// Highlight changes refresh the enabled flags of the Add and Remove buttons.
			RoomTemplatesSelection.CollectionChanged += (s, args) => { Refresh(); };

			SelectedItems = new ObservableCollection<RoomTemplateViewModel>();

			SelectedItemsSelection = new ObservableCollection<RoomTemplateViewModel>();
			SelectedItemsSelection.CollectionChanged += (s, args) => { Refresh(); };

			ColumnDefinitions = new ItemPropertyMapperGridListColumnBuilder<RoomTemplate>(
				Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<RoomTemplate>())
				.SetDefaultColumn(x => x.RoomFunctionNumber)
				.SetDefaultColumn(x => x.Name)
				.GetColumnDefinitions( GetType().FullName );

			AddAllCommand = new DelegateCommand(AddAll);
			AddCommand = new DelegateCommand(Add);
			RemoveAllCommand = new DelegateCommand(RemoveAll);
			RemoveCommand = new DelegateCommand(Remove);
			CancelCommand = new DelegateCommand(Cancel);
			// Ok can run only while at least one row is chosen. Refresh re-evaluates this through
			// RaiseCanExecuteChanged.
			OkCommand = new DelegateCommand(Ok, a => SelectedItems.Any());
			RoomTemplatesDoubleClickedCommand = new DelegateCommand(RoomTemplatesDoubleClicked);
		}

		public DelegateCommand AddCommand { get; private set; }
		public DelegateCommand AddAllCommand { get; private set; }
		public DelegateCommand CancelCommand { get; private set; }
		public DelegateCommand OkCommand { get; private set; }
		public DelegateCommand RemoveCommand { get; private set; }
		public DelegateCommand RemoveAllCommand { get; private set; }
		public DelegateCommand RoomTemplatesDoubleClickedCommand { get; private set; }

		public bool AddEnabled
		{
			get { return RoomTemplatesSelection.Any(); }
		}

		public bool AddAllEnabled
		{
			get { return RoomTemplates.Any(); }
		}

		public bool RemoveEnabled
		{
			get { return SelectedItemsSelection.Any(); }
		}

		public bool RemoveAllEnabled
		{
			get { return SelectedItems.Any(); }
		}

		public string SearchValue
		{
			get { return searchValue; }
			set
			{
				searchValue = value;
				Notify(() => RoomTemplates);
			}
		}

		public GridListViewColumnDefinitionsManager ColumnDefinitions { get; private set; }

		public IList<RoomTemplateViewModel> RoomTemplates
		{
			get
			{
				// Reads the field, so a null or empty search shows the whole list itself rather
				// than a copy.
				if (string.IsNullOrEmpty( this.searchValue ))
				{
					return roomTemplates;
				}

				// Matching ignores case through ToUpper on both sides. A search for "a1" matches
				// RoomFunctionNumber "A10". Name is checked for null first, and every call returns
				// a new filtered list.
				var searchValue = SearchValue.ToUpper();
				return roomTemplates.Where(
					rt => rt.RoomTemplate.RoomFunctionNumber.ToUpper().Contains( searchValue )
						|| ( rt.RoomTemplate.Name != null && rt.RoomTemplate.Name.ToUpper().Contains(searchValue ) ) ).ToList();
			}
		}

		public ObservableCollection<RoomTemplateViewModel> RoomTemplatesSelection { get; private set; }
		public ObservableCollection<RoomTemplateViewModel> SelectedItems { get; private set; }
		public ObservableCollection<RoomTemplateViewModel> SelectedItemsSelection { get; private set; }

		public void Load(int equipmentListTypeId, Action<IEnumerable<RoomTemplate>> onOkAction)
		{
			this.equipmentListTypeId = equipmentListTypeId;
			this.onOkAction = onOkAction;
			// Replaces the available list, but SelectedItems keeps whatever it already held.
			roomTemplates = LoadRoomTemplates()
				.Select(x => new RoomTemplateViewModel(x))
				.ToList();

			Notify(() => RoomTemplates);
		}

		private void Add(object param)
		{
			if (!RoomTemplatesSelection.Any())
			{
				return;
			}

			// ToList gives a List for ForEach and a snapshot that does not depend on the bound
			// selection collection.
			var selectionList = RoomTemplatesSelection.ToList();

			selectionList.ForEach(x => SelectedItems.Add(x));
			selectionList.ForEach(x => roomTemplates.Remove(x));
			// Clearing a non-empty selection raises CollectionChanged, which also refreshes.
			RoomTemplatesSelection.Clear();

			Refresh();
		}

		private void AddAll(object param)
		{
			if (!RoomTemplates.Any())
			{
				return;
			}

			// Moves only the rows the current search shows, and rows hidden by the search stay
			// available.
			var listedTemplates = RoomTemplates.ToList();
			listedTemplates.ForEach(x => SelectedItems.Add(x));
			listedTemplates.ForEach(x => roomTemplates.Remove(x));
			RoomTemplatesSelection.Clear();

			Refresh();
		}

		private void Cancel(object param)
		{
			Close();
		}

		private IList<RoomTemplate> LoadRoomTemplates()
		{
			return roomTemplatesWithItemList.GetAllWithItemList( equipmentListTypeId )
				.OrderBy( x => x.RoomFunctionNumber )
				.ToList();
		}

		private void Ok(object param)
		{
			onOkAction.Invoke(SelectedItems.Select(x => x.RoomTemplate));
			Close();
		}

		private void Refresh()
		{
			OkCommand.RaiseCanExecuteChanged();

			Notify(() => RoomTemplates);
			Notify(() => AddAllEnabled);
			Notify(() => AddEnabled);
			Notify(() => RemoveAllEnabled);
			Notify(() => RemoveEnabled);
		}

		private void Remove(object param)
		{
			if (!SelectedItemsSelection.Any())
			{
				return;
			}

			var selectionList = SelectedItemsSelection.ToList();

			// Returned rows are appended at the end, so the available list is no longer sorted by
			// room function number.
			selectionList.ForEach(x => roomTemplates.Add(x));
			selectionList.ForEach(x => SelectedItems.Remove(x));

			SelectedItemsSelection.Clear();

			Refresh();
		}

		private void RemoveAll(object param)
		{
			if (!SelectedItems.Any())
			{
				return;
			}

			// Every chosen row goes back to the end of the available list, and both chosen
			// collections are emptied.
			SelectedItems.ForEach(x => roomTemplates.Add(x));
			SelectedItems.Clear();
			SelectedItemsSelection.Clear();

			Refresh();
		}

		private void RoomTemplatesDoubleClicked(object param)
		{
			// A parameter that is not a row view model is ignored.
			var roomTemplateViewModel = param as RoomTemplateViewModel;
			if (roomTemplateViewModel == null)
			{
				return;
			}

			SelectedItems.Add( roomTemplateViewModel );
			roomTemplates.Remove( roomTemplateViewModel );
			// Taking the row out of the highlight set raises CollectionChanged, so the view
			// refreshes from there as well.
			RoomTemplatesSelection.Remove( roomTemplateViewModel );

			Refresh();
		}
	}
}
