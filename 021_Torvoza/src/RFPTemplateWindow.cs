/*
 * Manages the RFP detail pane of a template split window, which sits beside the inherited room
 * list. ChangeRoom fills pane 2 with either a placeholder dialog or oRFPWin loaded with the chosen
 * item. MenuCommand, MenuInit, the copy methods and Save hand their work to oRFPWin, so they rely
 * on that field already being set. The two log-menu calls are passed to Owner by late-bound send.
 * OpenDependentRooms opens a separate list window for the selected room.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Languages;
using TemplateWindow = Torvoza.Galtenix.Desktop.TemplateWindow;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RFPTemplateWindow : TemplateWindow
{
	/// <summary>
	/// All arguments go to the base constructor unchanged; no field is set here.
	/// </summary>
	public RFPTemplateWindow(params Vulcan.__Usual[] args) : base(args) { }

  #region Attributes

  /// <summary>
  /// When this is empty, ChangeRoom leaves the panes as they are and only returns NIL.
  /// </summary>
  protected RFPStandardWindow oRFPWin;
  protected DependentRFPListWindow oDependentListWindow;

  #endregion

  #region Methods

  [ClipperCallingConvention(new string[] { "oItem" })]
  public override __Usual ChangeRoom(params  __Usual[] a)
  {
    __Usual Retval = default(__Usual), oItem = default(__Usual);
    if (a != null && a.Length > 0)
      oItem = a[0];
    if (!Functions.Empty(__Usual.op_Implicit(oRFPWin)))
    {//show default screen
      // An empty oItem, such as NIL or the null the selector sends when its list empties, puts the
      // placeholder dialog "IDD_DEFDLG" in pane 2 instead of the RFP window.
      if (Functions.Empty(oItem))
      {
        this.SetPaneClient(new __Usual[] { new DialogWindow(__Usual.op_Implicit(this), "IDD_DEFDLG", false), 2 });
      }
      else
      {
        this.SetPaneClient(new __Usual[] { __Usual.op_Implicit(oRFPWin), 2 });
        // The pane is switched before Load runs, so the RFP window is already on screen while it
        // reads the item.
        oRFPWin.Load((Torvoza.Galtenix.Classes.DBItem)__Usual.ToObject(oItem), true, true);
      }
      // Focus goes back to the list, and the list reference is handed to the RFP window again on
      // every call that reaches this point.
      oListWindow.SetFocus();
      oRFPWin.ListWindow = oListWindow;
    }
    Retval = __Usual._NIL;
    return Retval;
  }

  [ClipperCallingConvention(new string[] { })]
  public virtual void CopyRFPFromUnique(params  __Usual[] a)
  {
    oRFPWin.CopyRFPFromUnique();
  }

  [ClipperCallingConvention(new string[] { "oEvent" })]
  public override __Usual MenuCommand(params  __Usual[] a)
  {
    __Usual Retval = default(__Usual), oEvent = default(__Usual);
    if (a != null && a.Length > 0)
      oEvent = a[0];
    // The RFP window sees each command first, and the base dispatch still runs afterwards whatever
    // it does.
    oRFPWin.MenuCommand(oEvent);
    Retval = base.MenuCommand(oEvent);
    return Retval;
  }

  [ClipperCallingConvention(new string[] { "oRoom", "l" })]
  public virtual void LogMenuShowRFPLogWindow(params  __Usual[] a)
  {
    __Usual oRoom = default(__Usual), l = default(__Usual);
    if (a != null && a.Length > 0)
    {
      oRoom = a[0];
      if (a.Length > 1)
      {
        l = a[1];
      }
    }
    // An empty room stops the forward; a missing second argument is sent on as NIL.
    if (Functions.Empty(oRoom))
      return;
    Functions.__InternalSend(this.Owner, "LogMenuShowRFPLogWindow", oRoom, l);
  }

  [ClipperCallingConvention(new string[] { "oRoom", "l" })]
  public virtual void LogMenuShowRoomLogWindow(params  __Usual[] a)
  {
    __Usual oRoom = default(__Usual), l = default(__Usual);
    if (a != null && a.Length > 0)
    {
      oRoom = a[0];
      if (a.Length > 1)
      {
        l = a[1];
      }
    }
    if (Functions.Empty(oRoom))
      return;
    Functions.__InternalSend(this.Owner, "LogMenuShowRoomLogWindow", oRoom, l);
  }

  [ClipperCallingConvention(new string[] { "oEvent" })]
  public override __Usual MenuInit(params  __Usual[] a)
  {
    __Usual Retval = default(__Usual), oEvent = default(__Usual);
    if (a != null && a.Length > 0)
      oEvent = a[0];
    // Only a menu whose class is RFPVIEWFILTERMENU is rebuilt against oRFPWin; the base MenuInit
    // runs for every menu.
    if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"), "RFPVIEWFILTERMENU"))
    {
      // oEvent:Menu
      RfpViewFilterMenu oMenu = (RfpViewFilterMenu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"));
      
      // oMenu:Rebuild(oRFPWin)
      oMenu.Rebuild(oRFPWin);
    }

    Retval = base.MenuInit(oEvent);
    return Retval;
  }

  [ClipperCallingConvention(new string[] { })]
  public virtual void CopyRFPFrom(params  __Usual[] a)
  {
    oRFPWin.CopyRFPFrom();
  }

  [ClipperCallingConvention(new string[] { })]
  public override void OpenDependentRooms(params  __Usual[] a)
  {
    // Nothing happens when the list has no selected record.
    if (!Functions.Empty(oListWindow.GetSelectedDBRecord()))
    {
      Library.Functions.ShowWaitCursor();
      DependentRFPListWindow oWin = new DependentRFPListWindow(this.Owner, oProject);
      Torvoza.Galtenix.Classes.StandardRoom oRoom = (Torvoza.Galtenix.Classes.StandardRoom)oListWindow.GetSelectedDBRecord();
      oWin.ChangeRoom(oRoom);
      oWin.Size = new Vulcan.VO.Dimension((__Usual)800, (__Usual)400);
      // For example, room number "12" named "Kitchen" gives the localized label followed by ": 12
      // - Kitchen".
      oWin.Caption = (__Usual)(Language.GetLang("LANG_RFP_DEPENDENT_ROOMS") + ": " + oRoom.RoomFunctionNumber + " - " + oRoom.Name);
      oWin.Show();
      Library.Functions.ShowNormalCursor();
    }
  }

  [ClipperCallingConvention(new string[] { })]
  public virtual bool Save(params  __Usual[] a)
  {
    bool Retval = default(bool);
    // Returns whatever the RFP window's own Save reports.
    Retval = oRFPWin.Save();
    return Retval;
  }

  #endregion
}
