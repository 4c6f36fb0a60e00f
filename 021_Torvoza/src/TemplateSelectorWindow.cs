/*
 * Abstract selector listing template rooms by code and name; each subclass supplies TemplateType,
 * which is stamped on every new room. Copying asks for a count, then runs a database copy once per
 * requested copy, stops at the first failure and refreshes the list. When the list becomes empty,
 * the owner is told to show no room.
 */
using System.Runtime.InteropServices;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Languages;
using System.Windows;
using TemplateWindow = Torvoza.Galtenix.Desktop.TemplateWindow;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public abstract class TemplateSelectorWindow : AbstractStandardRoomSelectorWindow
{
  #region Attributes

  protected TemplateWindow oTemplateWin;

  #endregion

  #region Properties

  #endregion

  #region Methods
  public virtual void AddMenuCommand()
  {
    // ID 0 makes a new record; it joins the list only if saving it succeeds.
    StandardRoom oRoom = new StandardRoom(0, this.oProject);
    oRoom.TemplateType = this.TemplateType;
    if (oRoom.Save())
      base.Add(oRoom);
  }

  [ClipperCallingConvention(new string[] { })]
  public override __Usual ListViewMouseButtonDoubleClick(params  __Usual[] a)
  {
    // Double-clicks are swallowed and return NIL.
    __Usual Retval = __Usual._NIL;
    return Retval;
  }

  public TemplateSelectorWindow(TemplateWindow oOwner, Project oProject)
    : base(oOwner, oProject, "")
  {
    this.oTemplateWin = oOwner;
    DBRecordListWindowProperties properties = new DBRecordListWindowProperties();
    properties.lEnableDelete = true;
    this.SetProperties(properties);
    // The columns have to exist before BuildListView runs at the end of the constructor.
    this.AddSimpleColumn(Language.GetLang("LANG_CODE"), new __Symbol("ROOMFUNCTIONNUMBER"), 10, "C", 1);
    this.AddSimpleColumn(Language.GetLang("LANG_NAME"), new __Symbol("NAME"), 16, "C", 1);
    this.BuildListView();
  }

  [ClipperCallingConvention(new string[] { })]
  public override __Usual ListViewSelectionChanged(params  __Usual[] a)
  {
    base.ListViewSelectionChanged();

    // With no items left, the owner gets ChangeRoom(null), which clears its detail pane.
    if (Functions.ALen(this.Items) == 0)
    {
      Functions.__InternalSend(this.Owner, "ChangeRoom", new __Usual[] { new __Usual((object)null) });
    }
    
    __Usual Retval = __Usual._NIL;
    return Retval;
  }

  protected virtual void CopyTemplate(int nTemplateId, string cTemplateName)
  {
    // A zero ID returns without showing the dialog.
    if (Functions.Empty(nTemplateId))
    {
      return;
    }

    __Usual[] acDialog = new __Usual[] { __Usual.op_Implicit(this), 1, Language.GetLang("LANG_COPY_TEMPLATE"), __Usual._NIL, __Usual._NIL, __Usual._NIL };
    // Slots 3 to 5 each hold a one-element array: the localized count label, the code "I" and the
    // text "1".
    acDialog[3] = (__Usual)new __Array(new __Usual[] { Language.GetLang("LANG_COUNT") });
    acDialog[4] = (__Usual)new __Array(new __Usual[] { "I" });
    acDialog[5] = (__Usual)new __Array(new __Usual[] { "1" });

    DynamicGUIDialog oDlg = new DynamicGUIDialog(acDialog);
    oDlg.Show(3);

    if (oDlg.Result == 1)
    {
      // Copies run only when the dialog returns 1. For example, a count of 3 calls the private
      // overload up to three times.
      int numberOfCopies = (int)oDlg.Values.__GetElement(0);

      for (int i = 1; i <= numberOfCopies; i++)
      {
        if (!this.CopyTemplate(nTemplateId))
        {
          // If the second of 3 copies fails, the message reports 1 copy done out of 3, and the
          // loop ends.
          if (numberOfCopies == 1)
          {
            MessageBox.Show(string.Format(Language.GetLang("LANG_COPY_TEMPLATE_FAILED"),
              cTemplateName), Language.GetLang("LANG_COPY_TEMPLATE"), MessageBoxButton.OK, MessageBoxImage.Error);
          }
          else
          {
            MessageBox.Show(string.Format(Language.GetLang("LANG_COPY_MULTIPLE_TEMPLATE_FAILED"),
                 cTemplateName, i - 1, numberOfCopies), Language.GetLang("LANG_COPY_TEMPLATE"), MessageBoxButton.OK, MessageBoxImage.Error);
          }

          break;
        }
      }

      // The list is refreshed after any copies, including after a failure.
      this.RefreshListView();
    }
  }

  private bool CopyTemplate(int nTemplateID)
  {
    bool Retval = default(bool);
    if (Functions.Empty(nTemplateID))
    {
      Retval = false;
    }
    else
    {
      // Calls the database function copy_standard_room with the ID as the bound parameter; the
      // result is whether the query succeeded, and the query is closed afterwards.
      SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT copy_standard_room(?)", new __Array(new __Usual[] { nTemplateID }), false); Retval = oQuery.Success;
      oQuery.Close();
    }
    return Retval;
  }
  #endregion
}
