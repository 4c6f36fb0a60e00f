/*
 * Turns the rows of an SQL query into the window's list items, one Room per row that
 * CanSeeEquipmentType accepts, and collects extra column data for each accepted row. Subclasses
 * override ChangeRoom, GetExtraDataFor, CanSeeEquipmentType and AddAdditionalColumns; the base
 * ChangeRoom only shows an error.
 */
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vulcan;
using Functions = Library.Functions;

namespace Torvoza.Galtenix.ProjectLibrary
{
	public class AbstractDependentListWindow : RoomItemListWindow
	{
		public virtual void ChangeRoom(StandardRoom oRoom)
		{
			Functions.ErrorMsgBox("", "AbstractDependentListWindow:ChangeRoom() Must be overwritten by subclasses", this);
		}

		public virtual __Array GetExtraDataFor(Torvoza.Galtenix.Classes.Room oRoom, SQLQuery oQuery)
		{

			return null;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oQueryIn" })]
		public virtual __Usual FillListView(params __Usual[] a)
		{
			__Usual result;
			__Usual oQueryIn = a != null && a.Length > 0 ? a[0] : default;
			SQLQuery oQuery;
			__Array lItems;
			Torvoza.Galtenix.Classes.Room oRoom;

			lItems = new __Array();
			oQuery = (SQLQuery)__Usual.ToObject(oQueryIn);
			// Reset on every fill so aExtraColData stays index-aligned with lItems: each accepted
			// row appends one entry to both, even when GetExtraDataFor returns null.
			aExtraColData = new __Array();

			while (!oQuery.EOF)
			{
				if ((bool)(CanSeeEquipmentType(oQuery)))
				{

					oRoom = new Torvoza.Galtenix.Classes.Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, true);
					oRoom.ProjectName = Functions.FromDBToString(oQuery.FieldGetByName("project_name"));

					VulcanRTFuncs.Functions.AAdd(aExtraColData, (__Usual)(GetExtraDataFor(oRoom, oQuery)));
					VulcanRTFuncs.Functions.AAdd(lItems, __Usual.op_Implicit(oRoom));
				}

				// Advances past rejected rows too; reading starts from the query's current
				// position.
				oQuery.Skip(1);
			}

			Items = lItems;

			result = __Usual.NIL;

			return result;
		}

		public virtual Vulcan.__Usual CanSeeEquipmentType(SQLQuery oQuery)
		{
			return true;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void AddAdditionalColumns(params __Usual[] a)
		{

		}
	}
}
