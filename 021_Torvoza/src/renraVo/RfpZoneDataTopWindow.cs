/*
 * Tab page for a single zone's data. The first Load builds its menu and toolbar, including a save
 * button with a drop-down for users with edit rights and a print drop-down offering one PDF
 * report. The three save buttons all go through DoButtonSave. It opens change-list logging before
 * saving, rolls the logging back if the save fails, and commits it if the save succeeds.
 * PrintReport and ShowRFPLogWindow act on the item that Load last stored in oCurrentItem.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Vulcan.VO;
using Vulcan;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;

namespace renraVo
{
        public class RfpZoneDataTopWindow : DynFlatTabPageWrapper
        {
            public RfpZoneDataTopWindow(params Vulcan.__Usual[] args) : base(args) { }

          /// <summary>
          /// Created in _AddToolbar only for users whose rights allow editing. DoButtonSave records
          /// the last chosen save action on it as the default.
          /// </summary>
          protected SaveDropDownMenu oSaveDDMenu;

          [ClipperCallingConvention]
          public override void _AddToolbar(params __Usual[] a)
          {
            // Load calls this on every load, so the flag makes every call after the first do
            // nothing.
            if (lToolbarAdded) return;
            lToolbarAdded = true;
            Vo.ProjectLibrary._Menu oMenu = new Vo.ProjectLibrary._Menu(__Usual.op_Implicit(oProject),888);
            Menu = oMenu;
            // Rights at or below Edit count as admin, so lower values carry more rights.
            // RfpZoneDataWindow uses the same boundary to switch to read-only.
            bool lAdmin = (int)oProject.User.RoomRights <= (int)Domain.PermissionLevel.Edit;
            Vo.ProjectLibrary._DropDownToolBar oToolBar = new Vo.ProjectLibrary._DropDownToolBar(Vulcan.__Usual.op_Implicit(oProject), 2);
            int btn = 0;
            if (lAdmin)
            {
              // The save button is added first, and its index is kept in btn, which remains 0 for
              // non-admins. The SaveDropDownMenu is attached to that index later.
              btn = oToolBar.AddItem("dummy text", "", new __Symbol("DUMMYMETHOD"), 3, 2, 14);
            }
            oToolBar.AppendItem(new __Usual(1090));
            oToolBar.AppendItemAndRegister(1040, oMenu);
            ToolBar = oToolBar;
            if (lAdmin)
            {
              // The save drop-down is wired to the menu, the toolbar and the save button index,
              // and then takes its stored default action.
              oSaveDDMenu = new SaveDropDownMenu(__Usual.op_Implicit(oProject), 2, oMenu, oToolBar, btn,"force-log-to-change-list-rfp");
              oToolBar.EnableButtonDropDown(btn, oSaveDDMenu, false);
              oSaveDDMenu.SetDefaultAction(oSaveDDMenu.GetDefaultActionSym());
            }
              // A single PDF report, ID 67, is listed on the print button, which uses the same
              // 1090 ID it was appended with above.
              List<JrxmlReportInfo> oReportList = new List<JrxmlReportInfo>();
              oReportList.Add(new JrxmlReportInfo(67, "PDF"));
              oToolBar.EnablePrintDropDown(1090, oMenu,oReportList, null, true);
          }

          [ClipperCallingConvention]
          public virtual void ButtonSave(params __Usual[] a)
          {
            DoButtonSave(false, false);
          }

          [ClipperCallingConvention]
          public virtual void ButtonSaveChangeList(params __Usual[] a)
          {
            DoButtonSave(true, false);
          }

          [ClipperCallingConvention]
          public virtual void ButtonSaveNote(params __Usual[] a)
          {
            DoButtonSave(false, true);
          }

          /// <summary>
          /// Change-list saves and plain saves become the drop-down default. Note saves leave the
          /// default as it was. Logging is started before Save so that the save is captured. If
          /// Begin fails, nothing is saved and false is returned. Otherwise the result is Save's
          /// outcome, or on success the outcome of Commit.
          /// </summary>
          public virtual bool DoButtonSave(bool lChangeList, bool lLogNote)
          {
            if (lChangeList)
              oSaveDDMenu.SetDefaultAction(new __Symbol("BUTTONSAVECHANGELIST"));
            else if (!lLogNote)
              oSaveDDMenu.SetDefaultAction(new __Symbol("BUTTONSAVE"));
            ChangeListManager oManager = null;
            bool lLogSuccess = false;
            if (lChangeList || lLogNote)
            {
              oManager = (ChangeListManager)oProject.ChangeListManager;
              if (!oManager.BeginLogToChangeList(lLogNote, this))
                return false;
              lLogSuccess = true;
            }
            // The rollback on failure runs only when logging was actually started. This closes the
            // log that Begin opened.
            if (!this.Save())
            {
              if (lLogSuccess)
                oManager.RollbackLogToChangeList();
              return false;
            }
            else
            {
              if (lLogSuccess)
                return oManager.CommitLogToChangeList();
              else
                return true;
            }
          }


          /// <summary>
          /// Returns true without reloading when the same item is passed again, unless lForceReload
          /// is set. The toolbar is still ensured first.
          /// </summary>
          public virtual bool Load(
                        DBItem oItem,
                        bool lForceReload)
          {

            _AddToolbar();
            if (oItem ==oCurrentItem && !lForceReload) return true;
            oCurrentItem = (LevelItem)oItem;
            return oFlatWindow.Load(oItem, true);
          }

          /// <summary>
          /// For example, a zone of type "Office" named "Z1" gives
          /// "&amp;zone-type-selection=Office&amp;zone-selection=Z1". The cast assumes the current
          /// item is a Zone.
          /// </summary>
          public override void PrintReport(JrxmlReportInfo oReport)
          {
            string strParams = "";

            Zone oCurrentZone = (Zone)oCurrentItem;
            strParams = "&zone-type-selection=" + VulcanRTFuncs.Functions.AsString(oCurrentZone.ZoneTypeName) +
                        "&zone-selection=" + VulcanRTFuncs.Functions.AsString(oCurrentZone.Name);
            JrxmlReportManager oReports = (JrxmlReportManager)oProject.ReportManager;
            oReports.RunReport(oReport.ReportID, strParams);
          }

          [ClipperCallingConvention]
          public virtual void ShowRFPLogWindow(params __Usual[] a)
          {
            // Does nothing when no item has been loaded yet.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oCurrentItem))) return;
            LogViewWindowItem oLogView = new LogViewWindowItem(Library.Functions.GetWpfMainWindowHandler(), __Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_ZONE", __Usual.op_Implicit(oCurrentItem));
            oLogView.Show();
          }


        }
}
