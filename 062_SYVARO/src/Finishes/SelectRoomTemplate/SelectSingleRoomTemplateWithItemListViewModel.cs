/*
 * Lets the user pick one room template with an item list for an equipment list type, using the
 * ItemSelectViewModel base. Templates are loaded once, sorted by room function number, and cached.
 * Every search change filters that cache again.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.ViewModels;
using Desktop.Common.Views;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM.Property.Mapper;

namespace SYVARO.Finishes.SelectRoomTemplate
{
	public class SelectSingleRoomTemplateWithItemListViewModel : ItemSelectViewModel<RoomTemplate>
	{
		private readonly IRoomTemplatesWithItemList roomTemplatesWithItemList;
		private readonly int equipmentListTypeId;
		private IList<RoomTemplate> roomTemplates;

		public SelectSingleRoomTemplateWithItemListViewModel(ItemSelectView view, IRoomTemplatesWithItemList roomTemplatesWithItemList, int equipmentListTypeId ) : base( view )
		{
			this.roomTemplatesWithItemList = roomTemplatesWithItemList;
			this.equipmentListTypeId = equipmentListTypeId;

			ColumnDefinitions = new ItemPropertyMapperGridListColumnBuilder<RoomTemplate>(
				Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<RoomTemplate>())
				.SetDefaultColumn( x => x.RoomFunctionNumber )
				.SetDefaultColumn( x => x.Name )
				.GetColumnDefinitions( GetType().FullName );
		}

		protected override void OnSearchValueChanged()
		{
			Refresh();
		}

		protected override IList<RoomTemplate> RefreshList()
		{
			// An id of zero or less returns an empty list without loading anything.
			if( equipmentListTypeId <= 0 )
			{
				return new List<RoomTemplate>();
			}

			// The cache is filled on the first call and never cleared, so later changes to the
			// templates are not shown.
			if ( roomTemplates == null )
			{
				roomTemplates = roomTemplatesWithItemList.GetAllWithItemList( equipmentListTypeId )
					.OrderBy( x => x.RoomFunctionNumber )
					.ToList();
			}

			if ( string.IsNullOrEmpty( SearchValue ) )
			{
				return roomTemplates;
			}

			// Matching ignores case, and Name is checked for null before it is compared.
			var searchValue = SearchValue.ToUpper();
			return roomTemplates.Where(
				rt => rt.RoomFunctionNumber.ToUpper().Contains( searchValue ) || ( rt.Name != null && rt.Name.ToUpper().Contains( searchValue ) ) ).ToList();
		}
	}
}
