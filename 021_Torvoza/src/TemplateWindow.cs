/*
 * Abstract split window holding the template selector list and the project. A NOTECHANGED
 * notification refreshes the selected list items, and Edit lets the user change the selected
 * room's code and name, then saves it and updates its row. ChangeRoom, OpenDependentRooms and
 * Print are empty hooks. ArticleMenuOpenArticle passes its two arguments on to Owner.
 */
using System.Runtime.InteropServices;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using System.Windows;
using Torvoza.Galtenix.Classes;
using Languages;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public abstract class TemplateWindow : FixedSplitWindow
{
  #region Attributes

  protected TemplateSelectorWindow oListWindow;
  protected Project oProject;

  #endregion

  #region Methods

  [ClipperCallingConvention(new string[] { "oArticle", "oWin" })]
  public virtual __Usual ArticleMenuOpenArticle(params __Usual[] a)
  {
    __Usual Retval = default(__Usual), oArticle = default(__Usual), oWin = default(__Usual);
    if (a != null && a.Length > 0)
    {
      oArticle = a[0];
      if (a.Length > 1)
        oWin = a[1];
    }
    Functions.__InternalSend(this.Owner, "ArticleMenuOpenArticle", oArticle, oWin);
    Retval = __Usual._NIL;
    return Retval;
  }

  [ClipperCallingConvention(new string[] { "sEvent" })]
  public override void Notify(params __Usual[] a)
  {
    __Usual sEvent = default;
    if (a != null && a.Length > 0)
      sEvent = a[0];
    // Only the NOTECHANGED symbol triggers a refresh, and only once the list window exists.
    if ((sEvent == (__Usual)new __Symbol("NOTECHANGED") && this.oListWindow != null))
    {
      NoteChanged();
    }
  }

  [ClipperCallingConvention(new string[] { })]
  public virtual void OpenDependentRooms(params __Usual[] a)
  {
  }

  [ClipperCallingConvention(new string[] { })]
  public override __Usual Print(params __Usual[] a)
  {
    __Usual Retval = __Usual._NIL;
    return Retval;
  }
  #endregion

  #region Functions
  [ClipperCallingConvention(new string[] { })]
  public virtual void Edit(params __Usual[] a)
  {
    StandardRoom oRoom = (StandardRoom)this.oListWindow.GetSelectedDBRecord();

    // Without a selected room, no dialog is shown.
    if (!Functions.Empty(__Usual.op_Implicit(oRoom)))
    {
      __Usual[] sParams = new __Usual[] { __Usual.op_Implicit(this), 1, Language.GetLang("LANG_EDIT"), __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL };
      sParams[3] = (__Usual)new __Array(new __Usual[] { Language.GetLang("LANG_CODE"), Language.GetLang("LANG_NAME") });
      sParams[4] = (__Usual)new __Array(new __Usual[] { "C", "C" });
      // The dialog opens prefilled with the room's current code and name, in the same order as the
      // labels.
      sParams[5] = (__Usual)new __Array(new __Usual[] { oRoom.RoomFunctionNumber, oRoom.Name });
      sParams[6] = true;
      sParams[7] = __Usual._NIL;
      sParams[8] = (__Usual)new __Array(new __Usual[] { 30, 200 });

      DynamicGUIDialog oDlg = new DynamicGUIDialog(sParams);
      oDlg.Show();

      if (oDlg.Result == 1)
      {
        __Array aResult = oDlg.Values;
        // Values come back in label order: element 0 is the code and element 1 is the name.
        oRoom.RoomFunctionNumber = (string)(aResult.__GetElement(0));
        oRoom.Name = (string)(aResult.__GetElement(1));
        
        // The list row is updated only when the save succeeds.
        if (oRoom.Save())
          this.oListWindow._UpdateItem(oRoom, new __Symbol("UPDATE"));
      }
    }
  }

  [ClipperCallingConvention(new string[] { })]
  public virtual void NoteChanged(params __Usual[] a)
  {
    oListWindow.UpdateSelectedItems();
  }

  [ClipperCallingConvention(new string[] { "oItem" })]
  public virtual __Usual ChangeRoom(params  __Usual[] a)
  {
    __Usual Retval = default(__Usual);
    __Usual oItem = default(__Usual);
    if (a != null && a.Length > 0)
      oItem = a[0];
    Retval = __Usual._NIL;
    return Retval;
  }

  [ClipperCallingConvention(new string[] { })]
  public virtual __Usual EndWindowParent(params  __Usual[] a)
  {
    // Closes this window and returns NIL.
    this.EndWindow();
    __Usual Retval = __Usual._NIL;
    return Retval;
  }

  #endregion
}
