/*
 * Lists the occurrences of products whose manufacturer or supplier is the single selected firm,
 * sorted by the room's function number. The view reads the current firm selection on its first
 * load and then follows later firm selection events. Exactly one selected firm loads a database
 * filter. No firm, or several firms, clears the filter, the list and the product selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.Lists;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Common.Products
{
	public class ProductOccurrenceByFirmListViewModel : ListViewModel<Occurrence>
	{
		public ProductOccurrenceByFirmListViewModel(Mediator scope, ParametricItemListConfiguration configuration, Desktop.Common.MainViews.IPerspectiveModule perspectiveModule, IProject project,
			IColumnBuilder<Occurrence> columnBuilder, Desktop.Common.PaneTitles.ITitleGenerationRules titleGenerationRules, IDbItemBuilderFactory itemMapperBuilderFactory, IListExporter listExporter)
			: base(scope, configuration, project, perspectiveModule, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, new ParametricItemViewModelFactory<Occurrence, ParametricItemListItemViewModel<Occurrence>>(), listExporter)
		{
			// The sort key is the StringId of Room.RoomFunctionNumber, reached through the mapper
			// of the related Room.
			var mapper = LegacyItemPropertyMapperFactory.Create<Occurrence>();
			var sortDescriptions = new SortDescriptionCollection();
			sortDescriptions.Add(new SortDescription(mapper.GetRelatedMapper<Room>(x => x.Room).GetProperty<string>(y => y.RoomFunctionNumber).StringId, ListSortDirection.Ascending));
			SortDescription = sortDescriptions;
		}

		public override IList<ContextMenuItemViewModel> ContextMenuItems
		{
			// A new empty list is returned on each read, so this pane offers no context menu
			// entries.
			get { return new List<ContextMenuItemViewModel>(); }
		}

		public override string PaneName
		{
			get { return Language.GetLang("LANG_OCCURRENCES"); }
		}

		protected override void OnInitialDataLoad()
		{
			base.OnInitialDataLoad();

			// Applies the firm that is already selected, since the subscription only reacts to
			// selection changes made after it is set up.
			OnFirmSelected(Scope.For<Firm>().Selection.Get());
		}

		protected override void OnSubscribeToEvents()
		{
			base.OnSubscribeToEvents();

			SelectionEventHandler.Add<Firm>(OnFirmSelected);
		}

		protected override void OnUnsubscribeFromEvents()
		{
			base.OnUnsubscribeFromEvents();

			// This removes every Firm selection handler registered on this SelectionEventHandler,
			// not only OnFirmSelected.
			SelectionEventHandler.RemoveAllHandlersFor<Firm>();
		}

		protected override void SetInitialDefaultColumns(IColumnBuilder<Occurrence> columnBuilder)
		{
			columnBuilder.SetDefaultColumn(x => x.Room, y => y.RoomFunctionNumber);
			columnBuilder.SetDefaultColumn(x => x.Room, y => y.Number);
			columnBuilder.SetDefaultColumn(x => x.Room, y => y.Name);
			columnBuilder.SetDefaultColumn(x => x.Quantity);
			columnBuilder.SetDefaultColumn(x => x.ExistingQuantity);
			columnBuilder.SetDefaultColumn(x => x.EquipmentListType, y => y.Name);
		}

		private void OnFirmSelected(IList<Firm> selectedFirms)
		{
			// Zero firms or several firms both count as no usable choice.
			if (selectedFirms.Count == 0 || selectedFirms.Count > 1)
			{
				ClearContextFilter();
				ClearList();
				// The product selection is cleared as well, so nothing stays selected from rows
				// that are no longer shown.
				Scope.For<Product>().Selection.Clear();

				return;
			}

			var selectedFirm = selectedFirms.First();

			var paramDictionary = new ParamDictionary()
			{
				{ "firm_id", selectedFirm.Id }
			};

			// The subquery matches a product if the firm is its manufacturer or its supplier; the
			// one firm_id parameter is bound to both placeholders.
			Load(new DbFilter("occurrence.product_id IN (SELECT id FROM product WHERE manufacturer_id =:firm_id OR supplier_id =:firm_id)", paramDictionary));
		}
	}
}
