/*
 * Lists surface-treatment templates, which are rooms marked with template type "S". Copying and
 * deleting happen only when the user's RoomSurfaceTreatmentRights is All; other users get no
 * message. MenuInit sets which menu items are enabled according to whether an item is selected.
 */
using System.Linq;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using System.Windows;
using Languages;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Domain;

[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class RoomSurfaceTreatmentTemplateSelectorWindow : TemplateSelectorWindow
{
  #region Methods

  public virtual void CopyCoveringTemplate()
  {
    // A copy needs both a selected room and full rights; otherwise nothing happens.
    if (!Functions.Empty(__Usual.op_Implicit(this.oSelectedStandardRoom)) && this.oProject.User.RoomSurfaceTreatmentRights == PermissionLevel.All)
    {
      base.CopyTemplate(this.oSelectedStandardRoom.ID, this.oSelectedStandardRoom.Name);
    }
  }

  [ClipperCallingConvention(new string[] { })]
  public override void Delete(params __Usual[] a)
  {
    if (oProject.User.RoomSurfaceTreatmentRights == PermissionLevel.All)
      base.Delete();
  }

  public override string TemplateType
  {
    get
    {
      // AddMenuCommand stamps this code on every room it creates from this selector.
      string Retval = "S";
      return Retval;
    }
  }

  [ClipperCallingConvention(new string[] { "oME" })]
  public override __Usual MenuInit(params __Usual[] a)
  {
    __Usual Retval = default(__Usual), oME = default(__Usual);
    if (a != null && a.Length > 0)
    {
      oME = a[0];
    }

    // oME:Menu
    _Menu oMenu = (_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oME), "Menu"));

    // With a selection, all five items are enabled; without one, only 1181 stays enabled. The base
    // MenuInit is not called here.
    if (!Functions.Empty(this.GetSelectedItem()))
    {
      oMenu.EnableItem(1181);
      oMenu.EnableItem(1182);
      oMenu.EnableItem(1382);
      oMenu.EnableItem(1183);
      oMenu.EnableItem(1126);
    }
    else
    {
      oMenu.EnableItem(1181);
      oMenu.DisableItem(1182);
      oMenu.DisableItem(1382);
      oMenu.DisableItem(1183);
      oMenu.DisableItem(1126);
    }

    Retval = __Usual._NIL;
    return Retval;
  }

  #endregion
}
