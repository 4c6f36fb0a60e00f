/*
 * Shows the contact people of whichever firm is currently selected elsewhere in the scope and
 * keeps the list in step with that selection. The constructor fixes a first-name-then-last-name
 * sort, the initial load reads the firm selection already in the scope, and firm selection events
 * after that reload the list through a filter on the contact's firm. Contact selection events only
 * refresh the context menu. The context menu is rebuilt from the current selection on every read,
 * so each handler re-notifies it rather than caching anything.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.Firms.Providers;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.Firms
{
	public class FirmContactsListViewModel : ListViewModel<FirmContact>
	{
		private readonly IFirmContactListContextMenuItemsProvider contextMenuItemsProvider;
		private Firm firm;

		public FirmContactsListViewModel(Mediator scope,
			ParametricItemListConfiguration configuration,
			IPerspectiveModule module, IProject project,
			IDbItemBuilderFactory itemMapperBuilderFactory,
			IColumnBuilder<FirmContact> columnBuilder,
			ITitleGenerationRules titleGenerationRules,
			IFirmContactListContextMenuItemsProvider contextMenuItemsProvider,
			IListExporter listExporter) : base(scope, configuration, project, module, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, new ParametricItemViewModelFactory<FirmContact, ParametricItemListItemViewModel<FirmContact>>(), listExporter)
		{
			this.contextMenuItemsProvider = contextMenuItemsProvider;

			// Sorting uses the mapped string ids of the properties, so for example "Anna Berg",
			// "Anna Lund" and "Bo Ek" appear in that order: first names first, with last names
			// breaking ties.
			var firstNameProperty = LegacyItemPropertyMapperFactory.Create<FirmContact>().GetProperty(x => x.FirstName).StringId;
			var lastNameProperty = LegacyItemPropertyMapperFactory.Create<FirmContact>().GetProperty(x => x.LastName).StringId;

			SortDescription = new SortDescriptionCollection
			{
				new SortDescription(firstNameProperty, ListSortDirection.Ascending),
				new SortDescription(lastNameProperty, ListSortDirection.Ascending)
			};
		}

		public override string PaneName => Language.GetLang("LANG_CONTACT_PERSON");

		public override IList<ContextMenuItemViewModel> ContextMenuItems => contextMenuItemsProvider.GetContextMenuItems(Selection.SelectedItems);

		protected override void OnInitialDataLoad()
		{
			base.OnInitialDataLoad();

			// Pulls the firm selection that already exists when the list first loads, so the list
			// is filled without waiting for the next selection event.
			OnSelectedFirmChanged(Scope.For<Firm>().Selection.Get());
		}

		protected override void OnSubscribeToEvents()
		{
			base.OnSubscribeToEvents();

			SelectionEventHandler.Add<Firm>(OnSelectedFirmChanged);
			SelectionEventHandler.Add<FirmContact>(OnSelectedFirmContactChanged);
		}

		protected override void OnUnsubscribeFromEvents()
		{
			base.OnUnsubscribeFromEvents();

			SelectionEventHandler.RemoveAllHandlersFor<Firm>();
			SelectionEventHandler.RemoveAllHandlersFor<FirmContact>();
		}

		protected override void SetInitialDefaultColumns(IColumnBuilder<FirmContact> columnBuilder)
		{
			columnBuilder.SetDefaultColumn(x => x.Id);
			columnBuilder.SetDefaultColumn(x => x.FirstName);
			columnBuilder.SetDefaultColumn(x => x.LastName);
			columnBuilder.SetDefaultColumn(x => x.Position);
			columnBuilder.SetDefaultColumn(x => x.EmailAddress);
			columnBuilder.SetDefaultColumn(x => x.CellPhoneNumber);
		}

		/// <summary>
		/// With no firm selected the list is emptied, and Title and ContextMenuItems are still
		/// re-notified so bindings do not show stale values. With several firms selected only the
		/// first one is used, so the list holds that firm's contacts alone.
		/// </summary>
		private void OnSelectedFirmChanged(IList<Firm> selectedFirms)
		{
			var firms = selectedFirms.ToList();
			if (!firms.Any())
			{
				ClearList();
				Notify(() => Title);
				Notify(() => ContextMenuItems);
				return;
			}

			// The firm is stored before Title is re-notified and before the filtered load starts.
			firm = firms.FirstOrDefault();
			Notify(() => Title);
			Load(DbFilter.For<FirmContact>(f => f.Where(c => c.Firm).IsEqualTo(firm)));
			Notify(() => ContextMenuItems);
		}

		/// <summary>
		/// Nothing but the context menu depends on which contacts are picked, so that is all this
		/// refreshes.
		/// </summary>
		private void OnSelectedFirmContactChanged(IList<FirmContact> selectedFirmContacts)
		{
			Notify(() => ContextMenuItems);
		}
	}
}
