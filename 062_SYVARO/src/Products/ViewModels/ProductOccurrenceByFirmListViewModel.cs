/*
 * Lists the occurrences whose product is made or supplied by the single selected firm, sorted by
 * room function number. The firm selection drives loading both when it changes and when the pane
 * is shown; selecting no firm or several firms empties the list. The list offers no context menu
 * items.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.Lists;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Firm = Domain.Firm;
using Occurrence = Domain.Occurrence;
using Product = Domain.Product;
using ProjectBase = Torvoza.Galtenix.Classes.ProjectBase;

namespace SYVARO.Products.ViewModels
{
	public class ProductOccurrenceByFirmListViewModel : ListViewModel<Occurrence>
	{
		public ProductOccurrenceByFirmListViewModel(Mediator scope, ParametricItemListConfiguration configuration) : base(scope, configuration)
		{
			SelectionEventHandler.Add<Firm>(OnFirmSelected);

			var properties = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();
			var sort = new SortDescriptionCollection();
			sort.Add(new SortDescription(properties.GetRelatedMapper(x => x.Room).GetProperty(y => y.RoomFunctionNumber).StringId, ListSortDirection.Ascending));
			SortDescription = sort;

			Configuration.AllowMemberCrossgridSort = true;
			Initialize();
		}

		public override IList<ContextMenuItemViewModel> ContextMenuItems => new List<ContextMenuItemViewModel>();
		public override string PaneName => Language.GetLang("LANG_OCCURRENCES");

		protected override void OnShown()
		{
			base.OnShown();
			// Loads from the firm selection as it stands when the pane is shown, not only when
			// that selection changes.
			OnFirmSelected(Scope.For<Firm>().Selection.Get());
		}

		protected override void OnUnsubscribeFromEvents()
		{
			SelectionEventHandler.RemoveAllHandlersFor<Firm>();
		}

		protected override void SetInitialDefaultColumns(Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Occurrence> columnBuilder)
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
			if (selectedFirms.Count == 0 || selectedFirms.Count > 1)
			{
				ClearContextFilter();
				ClearList();
				// Clears the product selection in the scope, not the occurrence selection, along
				// with the filter and the list.
				Scope.For<Product>().Selection.Clear();
				return;
			}

			Firm currentSelectedFirm = selectedFirms.First();

			// The firm id is bound once under the name firm_id and used twice in the subquery,
			// once for manufacturer and once for supplier; an occurrence with no product does not
			// match the IN clause.
			var parameters = new Dictionary<string, object> { {"firm_id", currentSelectedFirm.Id} };
			DbFilter filter = new DbFilter("occurrence.product_id IN (SELECT id FROM product WHERE manufacturer_id =:firm_id OR supplier_id =:firm_id)", parameters);
			Load(filter);
		}
	}
}
