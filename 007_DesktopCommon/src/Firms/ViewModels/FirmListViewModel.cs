/*
 * Lists every firm, unfiltered, in a pane that cannot be closed. The items come from a database
 * provider built from the stored builder factory. The sort by firm name is set during
 * initialisation rather than in the constructor, and a change in firm selection only re-notifies
 * the context menu, which is rebuilt from the selected items on each read.
 */
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;

namespace Desktop.Common.Firms.ViewModels
{
	using System.Collections.Generic;
	using System.ComponentModel;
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

	public class FirmListViewModel : ListViewModel<Firm>
	{
		private readonly IFirmListContextMenuItemsProvider contextMenuItemsProvider;
		private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

		public FirmListViewModel(Mediator scope, ParametricItemListConfiguration configuration, IPerspectiveModule module, IFirmListContextMenuItemsProvider contextMenuItemsProvider, IDbItemBuilderFactory itemMapperBuilderFactory, IColumnBuilder<Firm> columnBuilder, ITitleGenerationRules titleGenerationRules, IProject project, IListExporter listExporter) : base(scope, configuration, project, module, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, new ParametricItemViewModelFactory<Firm, ParametricItemListItemViewModel<Firm>>(), listExporter)
		{
			this.contextMenuItemsProvider = contextMenuItemsProvider;
			// The factory is kept because CreateItemsProvider needs it after construction, not
			// only the base constructor.
			this.itemMapperBuilderFactory = itemMapperBuilderFactory;
			CanClosePane = false;
		}

		public override IList<ContextMenuItemViewModel> ContextMenuItems => contextMenuItemsProvider.GetContextMenuItems(Selection.SelectedItems);

		public override string PaneName => Languages.Language.GetLang("LANG_COMPANY");

		protected override void OnInitialDataLoad()
		{
			base.OnInitialDataLoad();

			// The parameterless load reads all firms, unlike the contact list, which loads only
			// through a firm filter.
			Load();
		}

		/// <summary>
		/// Builds the provider from the item builder that the factory returns for Firm. That
		/// builder is what ties the list to the database.
		/// </summary>
		protected override IItemsProvider<Firm> CreateItemsProvider()
		{
			var builder = itemMapperBuilderFactory.Get<Firm>();

			var provider = this.CreateDbItemsProvider(builder);

			return provider;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			// The sort has a single key, the firm name, in ascending order.
			SortDescription = new SortDescriptionCollection
			{
				new SortDescription(LegacyItemPropertyMapperFactory.Create<Firm>().GetProperty(x => x.Name).StringId, ListSortDirection.Ascending)
			};
		}

		protected override void OnSubscribeToEvents()
		{
			base.OnSubscribeToEvents();

			SelectionEventHandler.Add<Firm>(OnSelectedFirmChanged);
		}

		protected override void OnUnsubscribeFromEvents()
		{
			base.OnUnsubscribeFromEvents();

			SelectionEventHandler.RemoveAllHandlersFor<Firm>();
		}

		protected override void SetInitialDefaultColumns(IColumnBuilder<Firm> columnBuilder)
		{
			// These three columns are the defaults; columns for other properties can still be
			// built through the column builder.
			columnBuilder.SetDefaultColumn(x => x.Name);
			columnBuilder.SetDefaultColumn(x => x.StreetAddress);
			columnBuilder.SetDefaultColumn(x => x.Country);
		}

		/// <summary>
		/// Firm selection here changes only what the context menu offers, so the handler
		/// re-notifies just that property.
		/// </summary>
		private void OnSelectedFirmChanged(IList<Firm> selectedFirms)
		{
			Notify(() => ContextMenuItems);
		}
	}
}
