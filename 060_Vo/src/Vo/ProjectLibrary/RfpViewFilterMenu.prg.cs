/*
 * Lists the project's view filters as menu items. Rebuild deletes the items it added last time,
 * whose IDs are kept in aIds, and reloads the filter data from the project. It then appends one
 * enabled item per filter and checks the item whose name matches the window's current cache filter
 * view type. It can also register each new item with a second menu.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Vulcan;

using Languages;
using Library;
namespace Vo.ProjectLibrary
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class RfpViewFilterMenu : _Menu
    {
        public RfpViewFilterMenu(params Vulcan.__Usual[] args) : base(args) { }
        /// <summary>
        /// This constructor adds no filter items; they appear only after Rebuild is called.
        /// </summary>
        public RfpViewFilterMenu(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup) { }

        protected __Array aIds;
        
        /// <summary>Rebuild the menu with data from the project.</summary>
        /// <param name="oWin" />
        public virtual void Rebuild(DynamicTabWindow oWin) 
        {
            // This rebuilds without registering the items with another menu.
            Rebuild(oWin, null) ;
        }
        
        /// <summary>Rebuild the menu options with data of the current loaded obejcts.</summary>
        /// <param name="oWin"></param>
        /// <param name="oMenuToRegister"></param>
        public virtual void Rebuild(DynamicTabWindow oWin, _Menu oMenuToRegister) 
        {
            Int32 nCounter ;
            // remove all menu items
            for (nCounter = 1; nCounter <= (Int32)ALen(aIds); nCounter++)
            {
                DeleteItem(aIds.__GetElement(nCounter - 1));
            }
            aIds = new __Array();
        
            // update GalteNixProject:RFPViewFilterData in case it has been modified
            oProject.LoadRfpViewFilterData();
        
            Torvoza.Galtenix.Classes.Action oAction;
            Vo.Library.HyperLabelWithCargo oHl;
            Int32 nId ;
            __Array aFilterData = oProject.RfpViewFilterData;
        
            for (nCounter = 1; nCounter <= (Int32)ALen(aFilterData); nCounter++)
            {
                nId = _NextMenuId;
                object oFilter = __Usual.ToObject(aFilterData.__GetElement(nCounter - 1));
                string cLabel = (string)IVarGet(oFilter, "Label");
                oHl = new Vo.Library.HyperLabelWithCargo(new __Symbol("VIEWFILTER"), cLabel, __Usual._NIL, cLabel);
                // The caption shows the filter's Label, while its Name travels in the hyperlabel's
                // cargo, so the item identifies its filter by name.
                oHl.Cargo = IVarGet(oFilter, "Name");
                oAction = new Torvoza.Galtenix.Classes.Action(nId, 132, 0, "", 3, 2, oHl);
                AppendItem(__Usual.op_Implicit(oAction));
                EnableItem(nId);
            
                // An item is checked only when the window has a cache filter and that filter's
                // view type equals this filter's Name; otherwise no item is checked.
                if (oWin.DynamicCacheFilter != null && (__Usual)oWin.DynamicCacheFilter.ViewType == IVarGet(oFilter, "Name"))
                {
                    CheckItem(nId);
                }
                AAdd(aIds, nId);
                // Registering passes the new item's ID and hyperlabel to the other menu.
                if (!Empty(oMenuToRegister))
                {
                    oMenuToRegister.RegisterItem(oAction.AID, oAction.HyperLabel);
                }
            }
        }
    }
}
