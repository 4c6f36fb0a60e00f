/*
 * Fills an occurrence comparison list of article rows for the room currently selected in the room
 * perspective. It reacts to two kinds of selection: linked room items are turned into rows at
 * once, on the calling thread, while external rooms have their rows built asynchronously. Both
 * paths clear and refill the shared Items collection, so the newest selection replaces the
 * previous rows. The column layout comes from an article column builder and is saved under a fixed
 * key; its selected attribute definitions decide which values the linked-room rows get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Rooms;
using Languages;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences.ExternalComparison.Rows;
using Desktop.Common.Occurrences.ExternalComparison.Rows.RowImplementations;
using Desktop.Common.PaneTitles;

namespace Desktop.Common.Occurrences.ExternalComparison {
	public class OccurrenceMatchListInRoomPerspectivePaneViewModel : OccurrenceMatchListPaneViewModelBase {
		private readonly IColumnBuilder<Article> articleColumnBuilder;

		public OccurrenceMatchListInRoomPerspectivePaneViewModel( Mediator scope, IOccurrenceMatchResultRowViewModelProvider rowProvider, IExternalDataSourceRegistry externalDataSourceRegistry, IAsyncHelper asyncHelper, IPerspectiveModule module, IColumnBuilder<Article> articleColumnBuilder, ITitleGenerationRules titleGenerationRules, IItemPropertyMapperFactory itemPropertyMapperFactory ) : base( scope, rowProvider, externalDataSourceRegistry, asyncHelper, module, titleGenerationRules, itemPropertyMapperFactory ) {
			this.articleColumnBuilder = articleColumnBuilder;

			// Only attribute descriptors whose Attribute is an IContextDbAttributeDefinition are
			// offered by the builder as available columns.
			this.articleColumnBuilder.RegisterIsAttributeAvailableFunc( desc => desc.Attribute is IContextDbAttributeDefinition );
		}

		/// <summary>
		/// Key under which the column manager stores this pane's column layout, kept apart from the
		/// layouts of other panes.
		/// </summary>
		private static string SaveKey { get { return "OccurrenceMatchListInRoomPerspectivePane"; } }

		protected sealed override void OnSubscribeToEvents() {
			base.OnSubscribeToEvents();

			Scope.For<ILinkedItem<IExternalRoom, Room>>().Selection.Changed.After += OnLinkedItemSelectionChanged;

			// SelectionEventHandler is created here and OnUnsubscribeFromEvents uses it, so
			// subscribing has to happen before unsubscribing.
			SelectionEventHandler = new SelectionEventHandler( Scope, GetType(), new List<Type> { typeof( BaseRowViewModel ) } );
			SelectionEventHandler.Add<IExternalRoom>( OnExternalRoomSelectionChanged );
			// Selecting a room level empties the list instead of loading rows.
			SelectionEventHandler.Add<RoomLevel>( selection => ClearItems() );
		}

		protected sealed override void OnUnsubscribeFromEvents() {
			base.OnUnsubscribeFromEvents();

			Scope.For<ILinkedItem<IExternalRoom, Room>>().Selection.Changed.After -= OnLinkedItemSelectionChanged;
			SelectionEventHandler.RemoveAllHandlersFor<IExternalRoom>();
			SelectionEventHandler.RemoveAllHandlersFor<RoomLevel>();
		}

		protected override void SetupColumns() {
			// Icon column, 35 wide, placed at position 1 ahead of the attribute columns.
			articleColumnBuilder.SetDefaultColumn( new GridListColumnDefinition( "Icon", string.Empty, ListViewColumnDataFormat.ImageSource, 35, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON ) { GroupName = "BIM", IsIncluded = true, DefaultPosition = 1 } );

			var mapper = ItemPropertyMapperFactory.Get<Article>();

			AttributeDefinition articleNumberDefinition = mapper.GetProperty( article => article.Number );
			articleColumnBuilder.SetDefaultColumn( articleNumberDefinition, 80 );
			articleColumnBuilder.SetDefaultColumn( mapper.GetProperty( article => article.Name ), 140 );

			var columns = new List<GridListColumnDefinition> {
				new GridListColumnDefinition( "CountInDb", Language.GetLang( "LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_IN_DATABASE" ), ListViewColumnDataFormat.AbsoluteNumber, 100, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON ) { GroupName = "BIM", IsIncluded = true },
				new GridListColumnDefinition( "CountInModel", Language.GetLang( "LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_IN_MODEL" ), ListViewColumnDataFormat.AbsoluteNumber, 100, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON ) { GroupName = "BIM", IsIncluded = true },
				new GridListColumnDefinition( "StatusCode", Language.GetLang( "LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_CODE" ), ListViewColumnDataFormat.AbsoluteNumber, 40, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON ) { GroupName = "BIM", IsIncluded = true },
				new GridListColumnDefinition( "StatusMessage", Language.GetLang( "LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_STATUS" ), ListViewColumnDataFormat.String, 350, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON ) { GroupName = "BIM", IsIncluded = true }
			};

			articleColumnBuilder.SetDefaultColumns( columns );
			ColumnDefinitions = articleColumnBuilder.CreateColumnManager( SaveKey );

			// Sorts by the article number column by default; this is null if no column in the
			// manager matches that attribute.
			CurrentSortColumn = ColumnDefinitions.ColumnCollection.FirstOrDefault( col => col.StringId.TechnicalEquals( articleNumberDefinition.StringId ) );
		}

		protected override void FireLinkedItemSelectionChanged() {
			// Replays the current linked-room selection through the same handler used for live
			// selection changes.
			OnLinkedItemSelectionChanged( Scope.For<ILinkedItem<IExternalRoom, Room>>().Selection.Get() );
		}

		private void OnExternalRoomSelectionChanged( IEnumerable<IExternalRoom> selectedExternalItems ) {
			// A selection change is ignored while this pane has focus, so the list is not rebuilt
			// by a selection raised during work in this pane.
			if( Scope.Focus.GetFocusedPaneViewModelType() == typeof( OccurrenceMatchListInRoomPerspectivePaneViewModel ) )
				return;

			// Reuses the sequence when it already is a list, so it is enumerated only once.
			IList<IExternalRoom> selectedExternalItemsList = selectedExternalItems as IList<IExternalRoom> ?? selectedExternalItems.AsList();
			if( selectedExternalItemsList.IsNullOrEmpty() || !IsConnected ) {
				ClearItems();
				return;
			}

			IEnumerable<BaseRowViewModel> viewModels = null;
			// The first delegate builds the rows off the UI path and the second then swaps them
			// into Items; viewModels is the variable the two delegates share.
			AsyncHelper.Async( View, () => { viewModels = RowProvider.GetRowViewModelsForUnlinkedRooms( selectedExternalItemsList ); }, () => {
				Items.Clear();
				Items.AddRangeUnique( viewModels );
			} );
		}

		private void OnLinkedItemSelectionChanged( IEnumerable<ILinkedItem<IExternalRoom, Room>> selectedLinkedItems ) {
			// Materialised once because the selection is enumerated several times below.
			var selectionListLocal = selectedLinkedItems as ILinkedItem<IExternalRoom, Room>[] ?? selectedLinkedItems.ToArray();
			// The title is updated before the empty check, so it also follows an empty selection.
			TitleController.UpdateSelectionTitleBasedOn( selectionListLocal.Select( linkedItem => linkedItem.GaltenixItem ) );

			if( selectionListLocal.IsNullOrEmpty() || !IsConnected ) {
				ClearItems();
				return;
			}

			var listRows = new List<BaseRowViewModel>();
			// Splits the selection by ExternalElement: for example, three items where one has no
			// external element give two linked items and one plain room. Each group is handed to
			// its own provider method.
			List<ILinkedItem<IExternalRoom, Room>> linkedItems = selectionListLocal.Where( l => l.ExternalElement != null ).ToList();
			List<Room> roomItems = selectionListLocal.Where( l => l.ExternalElement == null ).Select( l => l.GaltenixItem ).ToList();
			// The attributes of the current columns are passed along so the rows carry values for
			// exactly those columns.
			List<AttributeDefinition> selectedColumnAttributes = ColumnDefinitions.ColumnCollection.GetAttributeDefinitionsFrom().AsList();

			if( roomItems.Any() ) {
				listRows.AddRange( RowProvider.GetRowViewModelsForRooms( roomItems, selectedColumnAttributes ) );
			}
			if( linkedItems.Any() ) {
				listRows.AddRange( RowProvider.GetRowViewModelsForLinkedRooms( linkedItems, selectedColumnAttributes ) );
			}

			// Unlike the external-room path, rows here are replaced at once, on the calling
			// thread.
			Items.Clear();
			Items.AddRangeUnique( listRows );

			// Raises change notifications for the loading state after the rows are replaced.
			Notify( () => IsNotCompleted );
			Notify( () => LoadingStatus );
		}
	}
}
