/*
 * Drives a consignation equipment search window from a search-options dialog. Search fills a new
 * filter from the dialog's container and hands it over, export goes straight to that window, and
 * an Excel import is followed by a fresh search.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using System.Runtime.CompilerServices;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ConsignationEquipmentSearchOptionWindow : DialogWindow
	{
		private Project oProject;
		protected GUIElementDBItemContainer oContainer;
		protected ConsignationEquipmentSearchWindow oSearchWin;
		protected GUIElement oGE;

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual FocusChange(params __Usual[] a)
		{
			__Usual functionReturnValue, oEvent = default(__Usual);
			//
			if (a != null && a.Length > 0)
			{
				oEvent = a[0];
			}
			Library.Functions.DebugOutput(Functions.IVarGet(__Usual.ToObject(oEvent), "GotFocus"));
			// When the dialog gains focus, focus is passed on to the stored element before the
			// base handler runs.
			if ((bool) Functions.IVarGet(__Usual.ToObject(oEvent), "GotFocus"))
			{
				oGE.SetFocus();
			}
			functionReturnValue = base.FocusChange(oEvent);
			return functionReturnValue;
		}

		[ClipperCallingConvention(new string[] { })]
		public override void Export2Excel(params __Usual[] a)
		{
			oSearchWin.Export2Excel();
		}

		[ClipperCallingConvention(new string[] { })]
		public override void Search(params __Usual[] a)
		{
			ConsignationEquipmentFilter oFilter;
			Library.Functions.ShowWaitCursor();
			oFilter = new ConsignationEquipmentFilter();
			// SaveToItem copies the entered options into the new filter, so each search starts
			// from a blank filter plus what is on screen.
			oContainer.SaveToItem(oFilter);
			oSearchWin.Search(oFilter);
			Library.Functions.ShowNormalCursor();
		}

		public override void ImportFromExcel()
		{
			ConsignationExcelUpdaterDialogStarter updaterStarter;
			updaterStarter = new ConsignationExcelUpdaterDialogStarter();
			updaterStarter.Start(oProject);
			this.Search();
		}
	}
