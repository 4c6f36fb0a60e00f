using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using VulcanVOWin32APILibrary;
using BoundingBox=Vulcan.VO.BoundingBox;
using Color=System.Drawing.Color;
using Dimension=Vulcan.VO.Dimension;
using Point=Vulcan.VO.Point;
using Range=Vulcan.VO.Range;
using RT=VulcanRTFuncs.Functions;
using LibraryFunctions=Library.Functions;

namespace Vo.ProjectLibrary
{
	public class LevelItemTreeWinWithDragAndDrop : LevelItemTreeWindow
	{
		private const int SHOW_CENTERED = 3;

		public virtual void DoMouseButtonUp(MouseEvent oMouseEvent, __Array aObjects, int nOffset)
		{
			TreeViewItem oTreeItem;

			// The offset arrives in the split window's coordinates; subtracting this window's Y
			// origin turns it into a vertical shift for the tree's own coordinates.
			nOffset = (int)((__Usual)nOffset - RT.IVarGet(__Usual.ToObject(Origin), "Y"));

			oTreeItem = (TreeViewItem)__Usual.ToObject(TreeView.GetItemAtPosition(new Point(oMouseEvent.Position.X, oMouseEvent.Position.Y + nOffset)));

			if (!RT.Empty(oTreeItem))
			{
				// Only real level items accept a drop, and an empty drag list does nothing; both
				// return early and leave the drop highlight in place.
				if (!RT.IsInstanceOfUsual(oTreeItem.Value, "LEVELITEM") || RT.ALen(aObjects) == 0)
				{
					return;
				}

				if (DoMove(aObjects, (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(oTreeItem.Value)))
				{
					TreeView.SelectItem(oTreeItem);
				}
			}

			// Clears the drop highlight left by DoMouseDrag whether or not the drop landed on a
			// node.
			TreeView.SelectItem(__Usual._NIL, new __Symbol("DROPHIGHLIGHT"), false);
		}


		public virtual bool DoMove(__Array aObjects, Torvoza.Galtenix.Classes.LevelItem oToLevelItem)
		{
			bool lReturn = false;
			Vo.Library.ProgressBarDialog oProgressDialog;
			uint nMaxCount = 0;
			Torvoza.Galtenix.Classes.DBRecord oDBRecord;
			uint n;

			// Nothing moves unless the user confirms; declining returns false.
			if (LibraryFunctions.YesNoBox(Languages.Language.GetLang("LANG_MOVE"), Languages.Language.GetLang("LANG_MOVE"), this))
			{
				lReturn = true;

				oProgressDialog = new Vo.Library.ProgressBarDialog(this);

				nMaxCount = RT.ALen(aObjects);

				// The range runs from 0 to the record count, so Position n means n records
				// handled, e.g. 3 of 10 shows 30%.
				oProgressDialog.Range = new Range(0, nMaxCount);
				oProgressDialog.Caption = Languages.Language.GetLang("LANG_MOVING");
				oProgressDialog.Show(SHOW_CENTERED);

				for (n = 1; n <= nMaxCount; n++)
				{
					oDBRecord = (Torvoza.Galtenix.Classes.DBRecord)__Usual.ToObject(aObjects.__GetElement((int)n - 1));

					oProgressDialog.Position = (int)n;
					oProgressDialog.AppendProgress(oDBRecord.Name);

					// Stops at the first record that fails to move; records already moved stay
					// moved, and the method returns false.
					if (!oToLevelItem.MoveTo(oDBRecord))
					{
						lReturn = false;
						break;
					}
				}

				oProgressDialog.EndDialog(1);
			}

			return lReturn;
		}


		public virtual bool DoMouseDrag(MouseEvent oMouseEvent, __Array aObjects, int nOffset)
		{
			TreeViewItem oTreeItem;
			bool lOk;

			// Same coordinate shift as in DoMouseButtonUp, so the drag highlight and the drop hit
			// the same node.
			nOffset = (int)((__Usual)nOffset - RT.IVarGet(__Usual.ToObject(Origin), "Y"));

			oTreeItem = (TreeViewItem)__Usual.ToObject(TreeView.GetItemAtPosition(new Point(oMouseEvent.Position.X, oMouseEvent.Position.Y + nOffset)));

			if (oTreeItem != null)
			{
				TreeView.EnsureVisible(oTreeItem.NameSym);
				TreeView.SelectItem(oTreeItem.NameSym, new __Symbol("DROPHIGHLIGHT"));
				lOk = true;
			}
			else
			{
				TreeView.SelectItem(__Usual._NIL, new __Symbol("DROPHIGHLIGHT"), false);
				lOk = false;
			}

			return lOk;
		}
	}
}
