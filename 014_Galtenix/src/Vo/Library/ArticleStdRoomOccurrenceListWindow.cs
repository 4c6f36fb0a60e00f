/*
 * Lists the standard rooms in which an article occurs and opens a quantity window for the chosen
 * room. FillListViewFromID queries the database by article ID and passes the result to the
 * inherited FillListView. Double-click and Return both lead to OpenRoomArticleQuantityWindow,
 * which reads the selected row's ID and EQUIPMENT_LIST_TYPE_ID columns. oProject provides the
 * connection and managers, so it must be set before either path runs.
 */
using Vulcan;
using Functions = VulcanRTFuncs.Functions;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Vulcan.Internal;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.Library;

#pragma warning disable 1591

namespace Vo.Library {
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class ArticleStdRoomOccurrenceListWindow : ListWindow {
		public ArticleStdRoomOccurrenceListWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected Project oProject;
		
		public virtual void FillListViewFromID(int nArticleID) {
			// An ID of zero counts as empty, so nothing is queried and the list stays unchanged.
			if (!Functions.Empty((Usual) (nArticleID)))
			{
				// room_id is aliased to id so that the ID column later read from a selected row
				// holds the room ID.
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT ao.*, room_id as id, eq.name as equipment_list_name FROM article_occurence('article-only-stdroom', ?) as ao JOIN equipment_list_type eq ON eq.id = ao.equipment_list_type_id ORDER BY room_func_no", new Vulcan.__Array((Usual) (nArticleID)), (Usual) false);
				// A failed query is still closed, and the list is left as it was.
				if (!oQuery.Success)
				{
					oQuery.Close();
					return ;
				}
				FillListView((Usual)((object)(oQuery)));
				oQuery.Close();
			}
		}
		
		[ClipperCallingConvention(Vulcan.CallingConvention.Clipper)]
		public virtual void OpenRoomArticleQuantityWindow(params Usual[] a) {
			Vulcan.VO.ListViewItem oItem = this.GetSelectedItem();
			// With no row selected, no window opens.
			if (Functions.Empty(oItem)) return;
			int nRoomID = (int) Functions.Val(oItem.GetText((Symbol) (__Symbol.F("ID"))));
			Domain.EquipmentListType equipmentListType = this.oProject.RoomPreferencesManager.EquipmentListTypeByID((int) Functions.Val(oItem.GetText((Symbol) (__Symbol.F("EQUIPMENT_LIST_TYPE_ID"))))) ;
			StandardRoom oRoom = new StandardRoom(nRoomID, this.oProject);
			RoomManager oRoomManager = (RoomManager) this.oProject.RoomManager;
			oRoomManager.OpenRoomArticleQuantityWindow(oRoom, this, equipmentListType, true);
		}

		[ClipperCallingConvention(Vulcan.CallingConvention.Clipper)]
		public override Usual ListViewMouseButtonDoubleClick(params Usual[] a) {
			OpenRoomArticleQuantityWindow();
			return Vulcan.__Usual._NIL;
		}
		
		[ClipperCallingConvention(Vulcan.CallingConvention.Clipper)]
		public override Usual OnReturnKeyDown(params Usual[] a) {
			OpenRoomArticleQuantityWindow();
			return Vulcan.__Usual._NIL;
		}
	}
}
#pragma warning restore 1591
