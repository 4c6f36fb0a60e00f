/*
 * Groups an import attribute with the checkbox element and text field element shown for it, so the
 * three are handled together as one entry.
 */
using System;
using Vulcan;
using Vulcan.VO;
using System.Windows.Forms;
using System.Windows;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ExcelImportAttribute
{
    Torvoza.Galtenix.Classes.ImportAttribute db;
    public virtual Torvoza.Galtenix.Classes.ImportAttribute Attribute
    {
        get
        {
            Torvoza.Galtenix.Classes.ImportAttribute a = db;
            return (Torvoza.Galtenix.Classes.ImportAttribute)a;
        }
        set
        {
            db=value;
        }
    }
    GUIElementLogical dc;
    public virtual GUIElementLogical CheckBox
    {
        get
        {
            GUIElementLogical a = dc;
            return (GUIElementLogical)a;
        }
        set
        {
            dc=value;
        }
    }
    GUIElementText dd;
    public virtual GUIElementText TextField
    {
        get
        {
            GUIElementText a = dd;
            return (GUIElementText)a;
        }
        set
        {
            dd=value;
        }
    }
    /// <summary>
    /// Each value goes through its virtual property, so a subclass overriding a setter sees it;
    /// nothing is checked, so any argument may be null.
    /// </summary>
    public ExcelImportAttribute(Torvoza.Galtenix.Classes.ImportAttribute oAttribute, GUIElementLogical oGEL, GUIElementText oGET)
    {
        this.Attribute=oAttribute;
        this.CheckBox=oGEL;
        this.TextField=oGET;
        return;
    }
}




}
