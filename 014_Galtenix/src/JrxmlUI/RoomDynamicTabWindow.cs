/*
 * Room editing window built on DynamicTabWindow that adds an optional pictures-and-documents tab,
 * an info area and a toggled yellow-note window for the current room. Menu events either switch
 * the RFP view filter, which is kept both here and on oRoomManager as the last used one, or run
 * Jrxml reports for the room with that filter's view type appended. Saving can be wrapped in a
 * change-list log, and closing saves the note and notifies the shell window.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

namespace JrxmlUI
{
	public class RoomDynamicTabWindow : DynamicTabWindow
	{
		public RoomDynamicTabWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected AbstractRoom oRoom;

		protected RoomManager oRoomManager;

		protected InfoWindowDrawer oInfoWindow;

		protected RoomYellowNoteWindow oNoteWindow;

		/// <summary>
		/// Read only in DrawDynamicTabDialog, where true adds the pictures-and-documents tab.
		/// </summary>
		protected bool lAddPictures;

		public override void DrawDynamicTabDialog(params __Usual[] _)
		{
			if (lAddPictures)
			{
				DynamicTabDialog dynamicTabDialog = oTabDialog;
				TabDialogPage oPicturePage = new RoomPictureAndDocumentsTabPage(new __Usual[2]
				{
					oTabDialog,
					__Usual.op_Implicit(oProject)
				});
				dynamicTabDialog.AppendTab(oPicturePage, Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"));
			}
			// Canvas height less 160 (90 + 40 + 30); a 600-pixel canvas gives a tab control 440
			// high.
			nTabControlHeight = (int)(Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - (__Usual)90 - (__Usual)40 - (__Usual)30);
			base.DrawDynamicTabDialog();
			__Usual[] aInfoArgs = new __Usual[2];
			aInfoArgs[0] = oTabDialog;
			// The info window's top sits at canvas height less 110, which is 490 for a 600-pixel
			// canvas.
			aInfoArgs[1] = new Point(new __Usual[2]
			{
				0,
				Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - (__Usual)80 - (__Usual)30
			});
			oInfoWindow = new InfoWindowDrawer(aInfoArgs);
		}

		public virtual InfoWindowDrawer InfoWindow
		{
			get
			{
				return oInfoWindow;
			}
		}

		public virtual void Export2Excel()
		{
			// The tab dialog is cast to OfficeExportDynDataDialog, so it must be one whenever it
			// is not empty.
			if (!Functions.Empty(oTabDialog))
			{
				((OfficeExportDynDataDialog)oTabDialog).Export2Excel();
			}
		}

		public override __Usual MenuInit(params __Usual[] _)
		{
			__Usual oEvent = default(__Usual);
			if (_ != null && _.Length > 0)
			{
				oEvent = _[0];
			}
			// Only an RfpViewFilterMenu is rebuilt against this window's menu; every event still
			// reaches the base handler.
			if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"), "RFPVIEWFILTERMENU"))
			{
				RfpViewFilterMenu rfpViewFilterMenu = (RfpViewFilterMenu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"));
				rfpViewFilterMenu.Rebuild(this, (_Menu)__Usual.ToObject(((Window)this).Menu));
			}
			return base.MenuInit(oEvent);
		}

		public override __Usual MenuCommand(params __Usual[] _)
		{
			__Usual oEvent = default(__Usual);
			if (_ != null && _.Length > 0)
			{
				oEvent = _[0];
			}
			__Usual oHyperLabel = Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel");
			if (Functions.IsInstanceOfUsual(oHyperLabel, "HYPERLABELWITHCARGO"))
			{
				if (Functions.IVarGet(__Usual.ToObject(oHyperLabel), "NameSym") == (__Usual)new __Symbol("VIEWFILTER"))
				{
					HyperLabelWithCargo hyperLabelWithCargo = (HyperLabelWithCargo)__Usual.ToObject(oHyperLabel);
					if (_QuerySave())
					{
						// Choosing the filter already in use clears it when the user's AdmRights
						// is 1; any other choice installs a fresh filter for the chosen view type.
						// Nothing changes if _QuerySave returns false.
						if ((!Functions.Empty(Vulcan.__Usual.op_Implicit(oDynamicCacheFilter))) && (__Usual)oDynamicCacheFilter.ViewType == hyperLabelWithCargo.Cargo && (int)oProject.User.AdmRights == 1)
						{
							DynamicCacheFilter = null;
							oRoomManager.LastUsedRfpViewFilter = null;
						}
						else
						{
							RfpViewFilter rfpViewFilter = new RfpViewFilter(oProject);
							rfpViewFilter.SetViewType((string)hyperLabelWithCargo.Cargo);
							DynamicCacheFilter = rfpViewFilter;
							oRoomManager.LastUsedRfpViewFilter = rfpViewFilter;
						}
					}
				}
				else if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oHyperLabel), "Cargo"), "JRXMLREPORTINFO"))
				{
					// A hyper label whose cargo is a JrxmlReportInfo prints that report.
					PrintReport((JrxmlReportInfo)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oHyperLabel), "Cargo")));
				}
			}
			return base.MenuCommand(oEvent);
		}

		public virtual void PrintReport(JrxmlReportInfo oReport)
		{
			// Without a room there is nothing to report on, so no report runs.
			if (Functions.Empty(__Usual.op_Implicit(oRoom)))
			{
				return;
			}
			JrxmlReportManager jrxmlReportManager = (JrxmlReportManager)(object)oProject.ReportManager;
			if (oReport.ShowOptionsDialog)
			{
				jrxmlReportManager.RunReportShowDialog(oReport.ReportID, oRoom);
				return;
			}
			string cReportOptions = "";
			cReportOptions = oReport.ExtraOption;
			// With ExtraOption empty, room number 12 and filter view type "A", the options become
			// "&room-number=12&dyn-filter-table=rfp_view&rds-dyn-filter-type=A".
			cReportOptions += "&room-number=" + oRoom.RoomFunctionNumber;
			if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oDynamicCacheFilter)))
			{
				cReportOptions = cReportOptions + "&dyn-filter-table=" + "rfp_view" + "&rds-dyn-filter-type=" + (string)oDynamicCacheFilter.ViewType;
			}
			jrxmlReportManager.RunReport(oReport.ReportID, cReportOptions);
		}

		public virtual void Export2Word()
		{
			if (!Functions.Empty(oTabDialog))
			{
				((OfficeExportDynDataDialog)oTabDialog).Export2Word();
			}
		}

		public virtual void OpenYellowNote(params __Usual[] _)
		{
			// A visible note is saved and hidden and the info text returns; a hidden note replaces
			// the info text and loads the current room without a forced reload, so unsaved edits
			// for the same room survive. Toolbar item 1125 is pressed or unpressed to follow the
			// note's state.
			if (!Functions.Empty(__Usual.op_Implicit(oNoteWindow)))
			{
				if ((bool)oNoteWindow.IsVisible())
				{
					oNoteWindow.Save();
					oNoteWindow.Hide();
					oInfoWindow.ShowText(new __Usual[0]);
					Functions.__InternalSend(ToolBar, "UnPressItem", 1125);
				}
				else
				{
					oInfoWindow.HideText(new __Usual[0]);
					oNoteWindow.Load(oRoom, false);
					oNoteWindow.Show();
					Functions.__InternalSend(ToolBar, "PressItem", 1125);
				}
			}
		}

		public override __Usual QueryClose(params __Usual[] _)
		{
			__Usual oEvent = default(__Usual);
			if (_ != null && _.Length > 0)
			{
				oEvent = _[0];
			}
			if (!Functions.Empty(__Usual.op_Implicit(oNoteWindow)))
			{
				// The notify goes to the shell window whenever a note window exists, whether or
				// not Save wrote anything.
				oNoteWindow.Save();
				Functions.Send(oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED"), Vulcan.__Usual.op_Implicit(Room));
			}
			return base.QueryClose(oEvent);
		}

		public virtual AbstractRoom Room
		{
			get
			{
				return oRoom;
			}
		}

		public override bool Save(params __Usual[] _)
		{
			bool result;
			// Either flag wraps base.Save in a change-list log; if the log cannot begin, no save
			// happens and false is returned. Commit or rollback follows base.Save's result.
			if (oTabDialog.SaveUsingChangeList || oTabDialog.SaveUsingLogNote)
			{
				ChangeListManager changeListManager = (ChangeListManager)(object)oProject.ChangeListManager;
				if (!changeListManager.BeginLogToChangeList(oTabDialog.SaveUsingLogNote, this))
				{
					result = false;
				}
				else
				{
					bool lSaved = base.Save();
					if (lSaved)
					{
						changeListManager.CommitLogToChangeList();
					}
					else
					{
						changeListManager.RollbackLogToChangeList();
					}
					result = lSaved;
				}
			}
			else
			{
				result = base.Save();
			}
			return result;
		}

		public virtual void ShowRoomLogWindow(params __Usual[] _)
		{
			oRoomManager.ShowRoomLog(oRoom);
		}
	}
}
