using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// The column editor's list: one row per column of the list window, in its order, checked while
	/// the column is shown; a column that can't be hidden or shown keeps its state.
	/// </summary>
	public class DBRecordListColumnEditorListWin : ListView
	{
		protected __Array aColumns;

		public DBRecordListColumnEditorListWin(Window oOwner, __Array aColumns)
			: base(new __Usual((object)oOwner), -1, new __Usual((object)new Point(10, 44)), new __Usual((object)new Dimension(290, 330)))
		{
			this.aColumns = aColumns;
			CheckBoxes = true;
			AddColumn(new ListViewColumn(40, new __Symbol("NAME")));
			foreach (__Usual uCol in aColumns)
			{
				DBRecordListColumn oCol = (DBRecordListColumn)__Usual.ToObject(uCol);
				var oItem = new ListViewItem();
				oItem.SetText(oCol.Name, new __Symbol("NAME"));
				oItem.SetValue(uCol, new __Symbol("NAME"));
				oItem.Checked = oCol.ShowCol;
				AddItem(oItem);
			}
			Show();
		}

		/// <summary>
		/// The columns, each shown as its row's check box says.
		/// </summary>
		public virtual __Array Items
		{
			get
			{
				for (int n = 1; n <= ItemCount; n++)
				{
					ListViewItem oItem = (ListViewItem)GetItemAttributes(n);
					DBRecordListColumn oCol = (DBRecordListColumn)__Usual.ToObject(oItem.GetValue(new __Symbol("NAME")));
					if (oCol.CanBeEdited)
					{
						oCol.ShowCol = oItem.Checked;
					}
				}
				return aColumns;
			}
		}
	}
}
