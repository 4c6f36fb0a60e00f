/*
 * Manages the rows of a view-type table, whose name is held in cTypeTable, behind the base admin
 * window's combobox. Load reads the rows, default types first and then by name, and fills oViewsCB
 * with pairs of display text and raw type. NewViewType inserts a row, and Edit renames a row or
 * changes its flags, each through a dialog with three fields: name, default flag and user-view
 * flag. After a successful write the list is reloaded, the new name is selected again and oViewWin
 * is told about the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using System.Windows.Forms;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vulcan.VO;
using Vo.Library;
using Vo.Library;

using Torvoza.Galtenix.ProjectLibrary;

[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class RFPViewFilterAdminDetailWindow : DynamicViewFilterAdminDetailWindow
{
    public RFPViewFilterAdminDetailWindow(params __Usual[] args) : base(args) { }
    
    /// <summary>
    /// Builds the empty dialog for NewViewType. The labels and the "C", "l", "l" type codes are
    /// listed in the same order, and NewViewType reads the values back by that position.
    /// </summary>
    public override   Desktop.Common.Dialogs.Legacy.IVulcanDialog  BuildNewViewTypeDialog (IntPtr oParentPointer, IEnumerable<object> oDialogParams) 
        
    {
        Desktop.Common.Dialogs.Legacy.IVulcanDialog oDialog;
        oDialog = new Vo.ProjectLibrary.DynamicGUIDialogNew(new __Usual[] {oParentPointer, 1, Languages.Language.GetLang("LANG_NEW_USER_VIEW_TYPE"), new __Array(new __Usual[] {Languages.Language.GetLang("LANG_NAME"), Languages.Language.GetLang("LANG_DEFAULT"), Languages.Language.GetLang("LANG_USER_VIEW")}), new __Array(new __Usual[] {"C", "l", "l"})});
        return oDialog;
        
    }
    
    
    [ClipperCallingConvention()]
    public override   void Edit (params __Usual[] args) 
    {
        
        
        string cType="";
        string cNewType="";
        SQLQuery oQuery=null;
        Vo.ProjectLibrary.DynamicGUIDialogNew oDialog=null;
        bool lDefault=false;
        bool lUserView=false;
        // Works on the entry currently selected in the combobox; an empty selection ends the edit
        // before any query runs.
        cType = VulcanRTFuncs.Functions.AsString(this.oViewsCB.Value);
        
        if (VulcanRTFuncs.Functions.Empty(cType))
        {
            return ;
        }
        
        oQuery = new SQLQuery(this.oProject.Connection, "SELECT default_type, user_view from "+ this.cTypeTable +" where type=?", new __Array(new __Usual[] {cType}), new __Array(new __Usual[] {false}));
        
        // Needs exactly one matching row. A failed query, no row or a duplicated type name all end
        // the edit without a message.
        if (!oQuery.Success || oQuery.RowCount != 1)
        {
            return ;
        }
        
        // These entries are passed through ShowDialog to BuildEditViewTypeDialog, which casts them
        // by position, so the order must stay name, default flag, user-view flag.
        List<object> oDialogParams = new List<object>();
        oDialogParams.Add(cType);
        oDialogParams.Add(Library.Functions.FromDBToLogic(oQuery.FieldGet(1)        ));
        oDialogParams.Add(Library.Functions.FromDBToLogic(oQuery.FieldGet(2)));
        
        
        
        oDialog = (Vo.ProjectLibrary.DynamicGUIDialogNew)(Desktop.Common.Dialogs.Legacy.VulcanDialogService.ShowDialog(this.BuildEditViewTypeDialog, oDialogParams));
        // Only a Result of 1 applies the edit. Values is zero-based, hence the indices 1-1, 2-1
        // and 3-1.
        if (oDialog.Result == 1)
        {
            cNewType = VulcanRTFuncs.Functions.AllTrim((string)oDialog.Values[1-1]);
            lDefault = ((bool)oDialog.Values[2-1]);
            lUserView = ((bool)oDialog.Values[3-1]);
            // The name is trimmed first, so a name made only of spaces is refused as well.
            if (VulcanRTFuncs.Functions.Empty(cNewType))
            {
                Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"), this);
            }
            else
            {
                // The WHERE clause matches the old name, so one statement both renames the row and
                // sets its flags. The second array has one entry per parameter, in the same order.
                oQuery = new SQLQuery(this.oProject.Connection, "UPDATE "+ this.cTypeTable +" SET type=?, default_type=?, user_view=? WHERE type=?", new __Array(new __Usual[] {cNewType, lDefault, lUserView, cType}), new __Array(new __Usual[] {false, true, true, false}));
                oQuery.Close();
                // The list is reloaded before Value is set so that the combobox already holds the
                // new name when it is selected.
                Load();
                this.oViewsCB.Value = cNewType;
                this.oViewWin.UserViewTypeChanged(cNewType);
            }
        }
        
        
    }
    
    
    [ClipperCallingConvention()]
    public override   bool Load (params __Usual[] args) 
    {
        
        
        // The list starts with one blank entry, and each row is then appended as a {display text,
        // type} pair.
        __Array aResult = new __Array(new __Usual[] {""});
        
        bool lResultValue = true;
        string cType="";
        SQLQuery oQuery=null;
        string cName="";
        // Default types sort first (default_type DESC), then types sort alphabetically.
        oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM "+ this.cTypeTable +" ORDER BY default_type DESC, type ASC", new __Array(new __Usual[0  ]), false);
        if (oQuery.Success)
        {
            while (!oQuery.EOF)
            {
                cType = Library.Functions.FromDBToString(oQuery.FieldGetByName("type"));
                
                cName = cType;
                if (Library.Functions.FromDBToLogic(oQuery.FieldGetByName("default_type")))
                {
                    // Example: a row with type "Main" that is both a default and a user view is
                    // shown as "Main [default text] [user view text]", using the language strings,
                    // while the pair's second element stays "Main".
                    cName = cName + " [" + Languages.Language.GetLang("LANG_DEFAULT") + "]";
                }
                
                if (Library.Functions.FromDBToLogic(oQuery.FieldGetByName("user_view")))
                {
                    cName = cName + " [" + Languages.Language.GetLang("LANG_USER_VIEW") + "]";
                }
                
                VulcanRTFuncs.Functions.AAdd(aResult, new __Array(new __Usual[] {cName, cType}));
                oQuery.Skip(1);
            }
            
        }
        else
        {
            // When the query fails, the combobox is still filled, with only the seed entry, and
            // false is returned.
            Library.Functions.DebugOutput(new __Usual[] {"ERROR: Unable to build userviews combobox"});
            lResultValue = false;
        }
        
        oQuery.Close();
        this.oViewsCB.FillUsing(aResult);
        // Selects item 1 after every reload; callers that need another entry set Value afterwards.
        this.oViewsCB.CurrentItemNo = (__Usual)1;
        return lResultValue;
        
    }
    
    
    [ClipperCallingConvention()]
    public override   void NewViewType (params __Usual[] args) 
    {
        
        
        string cType="";
        SQLQuery oQuery=null;
        // Follows the same flow as Edit, but the dialog starts empty and a new row is inserted.
        Vo.ProjectLibrary.DynamicGUIDialogNew oDialog = (Vo.ProjectLibrary.DynamicGUIDialogNew)(Desktop.Common.Dialogs.Legacy.VulcanDialogService.ShowDialog(this.BuildNewViewTypeDialog));
        if (oDialog.Result == 1)
        {
            cType = VulcanRTFuncs.Functions.AllTrim((string)oDialog.Values[1-1]);
            bool lDefault = ((bool)oDialog.Values[2-1]);
            bool lUserView = ((bool)oDialog.Values[3-1]);
            if (VulcanRTFuncs.Functions.Empty(cType))
            {
                Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"), this);
            }
            else
            {
                // The flags array matches Edit's UPDATE: false for the name and true for both
                // booleans.
                oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO "+ this.cTypeTable +" (type, default_type, user_view) VALUES (?,?,?)", new __Array(new __Usual[] {cType, lDefault, lUserView}), new __Array(new __Usual[] {false, true, true}));
                oQuery.Close();
                Load();
                this.oViewsCB.Value = cType;
                this.oViewWin.UserViewTypeChanged(cType);
            }
            
        }
        
        
    }
    
    /// <summary>
    /// Filled from the list Edit builds; unlike BuildNewViewTypeDialog, a fourth array of initial
    /// values fills in the fields.
    /// </summary>
    public override   Desktop.Common.Dialogs.Legacy.IVulcanDialog  BuildEditViewTypeDialog (IntPtr oParentPointer, IEnumerable<object> oDialogParams) 
        
    {
        Desktop.Common.Dialogs.Legacy.IVulcanDialog oDialog;
        List<object> aParams = oDialogParams.ToList();
        oDialog = new Vo.ProjectLibrary.DynamicGUIDialogNew(new __Usual[] {oParentPointer, 1, Languages.Language.GetLang("LANG_VIEW_FILTER"), new __Array(new __Usual[] {Languages.Language.GetLang("LANG_NAME"), Languages.Language.GetLang("LANG_DEFAULT"), Languages.Language.GetLang("LANG_USER_VIEW")}), new __Array(new __Usual[] {"C", "l", "l"}), new __Array(new __Usual[] {((string) aParams[0]), ((bool) aParams[1]), ((bool) aParams[2])})});
        return oDialog;

    }
    
}
