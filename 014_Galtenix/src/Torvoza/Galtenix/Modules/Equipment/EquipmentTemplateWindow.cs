/*
 * Hosts an equipment-template editor for one equipment list type in two panes: pane 1 holds the
 * template selector list and pane 2 a detail window for the selected template. The constructor
 * chooses the detail window once: a FinishesWindow when the list type has a Type, otherwise a
 * StdRoomArticleQuantityWindow, so only one of the two fields is set. ChangeRoom, also called at
 * the end of construction with the current selection, swaps pane 2 between that detail window and
 * an empty placeholder dialog. OpenDependentRooms opens a separate window for rooms tied to the
 * selected template.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vo.Library;
using Vo.ProjectLibrary;
using System;
using System.Drawing;
using System.Windows.Forms;
using Domain;
using Vulcan;
using static VulcanRTFuncs.Functions;
using FinishesWindow = ProjectLibrary.FinishesWindow;
using TemplateWindow = Torvoza.Galtenix.Desktop.TemplateWindow;



namespace Torvoza.Galtenix.Modules.Equipment
{
	public class EquipmentTemplateWindow:TemplateWindow
	{
		protected StdRoomArticleQuantityWindow oQuantityWin;
		protected DependentEquipmentListWindow oDependentListWindow;
		private EquipmentListType oEquipmentListType;
		private FinishesWindow oNewFinishesWindow;

		public override __Usual ChangeRoom(params __Usual[] a)
		{
			__Usual oItem = default(__Usual);
			if (a != null && a.Length >= 1)
				oItem = a[0];

			// Quantity mode: with no item, pane 2 shows the empty IDD_DEFDLG dialog; with an item,
			// it shows the quantity window loaded through FillDataItemSavingFirst. The list window
			// link is set again afterwards in both cases.
			if (!Empty(__Usual.op_Implicit(this.oQuantityWin)))
			{
				if (Empty(oItem))
					this.SetPaneClient(new Vulcan.VO.DialogWindow( __Usual.op_Implicit(this), "IDD_DEFDLG", false ), 2);
				else
				{
					this.SetPaneClient(__Usual.op_Implicit(this.oQuantityWin), 2);
					this.oQuantityWin.FillDataItemSavingFirst(oItem);
				}

				this.oQuantityWin.ListWindow = (ListWindowCommon)this.oListWindow;
			}
			else if (!Empty(this.oNewFinishesWindow))
			{
				// Finishes mode sets the list window link before filling, the reverse of the
				// quantity branch.
				this.oNewFinishesWindow.SetListWindow((ListWindowCommon)this.oListWindow);
				if (Empty(oItem))
					this.SetPaneClient(new Vulcan.VO.DialogWindow( __Usual.op_Implicit(this), "IDD_DEFDLG", false), 2);
				else
				{
					this.SetPaneClient(this.oNewFinishesWindow, 2);
					this.oNewFinishesWindow.FillDataSavingFirst(oItem);
				}
			}
			
			return __Usual._NIL;
		}

		public EquipmentTemplateWindow(Vulcan.VO.Window oOwner,Project oProject,EquipmentListType oEquipmentListType):base(oOwner,__Usual.op_Implicit(oProject))
		{
			this.oEquipmentListType = oEquipmentListType;
			// The selector must exist before either detail window, since both are given it as
			// their list window.
			this.oListWindow = new EquipmentTemplateSelectorWindow(this, oProject, oEquipmentListType);
		
			this.SetPaneClient(__Usual.op_Implicit(this.oListWindow), 1);

			this.oListWindow.Show();

			// A non-empty Type selects the finishes editor; otherwise the article quantity editor
			// is used.
			if (!Empty(oEquipmentListType.Type))
			{
				this.oNewFinishesWindow = new FinishesWindow(this, FinishesWindowMode.Template, oEquipmentListType);
				this.SetPaneClient(this.oNewFinishesWindow, 2);
				this.oNewFinishesWindow.SetListWindow((ListWindowCommon)this.oListWindow);
				this.oNewFinishesWindow.Show();
			}
			else
			{
				this.oQuantityWin = new StdRoomArticleQuantityWindow(this.GetHandle(), oProject, true, oEquipmentListType, true);
				this.oQuantityWin.ListWindow = (ListWindowCommon)this.oListWindow;
				this.oQuantityWin.Background = global::Library.Functions.GetSysBrush(15u);
				this.SetPaneClient(__Usual.op_Implicit(this.oQuantityWin), 2);
				this.oQuantityWin.Show();
			}

			this.Caption = String.Concat(Language.Language.GetLang("LANG_TEMPLATES"),
									 	     " - ", oEquipmentListType.Name );

			// Brings pane 2 in line with the list's current selection; with no selection the
			// placeholder dialog is shown.
			this.ChangeRoom(__Usual.op_Implicit(((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord()));
		}

		public override void OpenDependentRooms(params __Usual[] a)
		{
			// Does nothing when no template is selected.
			if (!Empty(((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord()))
			{
				// The pointer is changed while the dependent window is built and changed again
				// once it is shown.
				this.Pointer = new Vulcan.VO.Pointer(5);
				
				// The new window is owned by this window's owner rather than by this window, and
				// it opens at 800 by 400 for the chosen room.
				DependentEquipmentListWindow oListWin = 
					new DependentEquipmentListWindow(this.Owner, this.oProject, this.oEquipmentListType);
				
				StandardRoom oRoom = (StandardRoom)((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord();
				oListWin.ChangeRoom(oRoom);
				oListWin.Size = new Vulcan.VO.Dimension(800, 400);
				oListWin.Caption = String.Concat(Language.Language.GetLang("LANG_EQUIPMENT_DEPENDENT_ROOMS"), ": ",
											     oRoom.RoomFunctionNumber, " - ", oRoom.Name);
				oListWin.Show();
				
				this.Pointer = new Vulcan.VO.Pointer(6);
			}
		}

		public virtual __Usual SendCloseWindow(params __Usual[] a)
		{
			this.EndWindow();
			return __Usual._NIL;
		}
	}
}
