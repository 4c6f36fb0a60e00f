/*
 * Builds a print submenu from report descriptions and fixed export entries, and mirrors each added
 * item into another menu. RegisterReport is the shared step: it takes the next free menu ID,
 * stores the report in a label as cargo, and appends and enables an action for it. It also
 * registers that action with the other menu when one is given. AddReports and AddCustomReports
 * loop over report lists through it, and only the custom list is followed by a separator;
 * AddExportEntries appends two fixed actions.
 */
namespace Vo.ProjectLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Vulcan;

    
    [StructLayout(LayoutKind.Auto, CharSet= System.Runtime.InteropServices.CharSet.Auto)]
    public class PrintSubMenu : global::Vo.ProjectLibrary._Menu
    {
    	public PrintSubMenu(params Vulcan.__Usual[] args) : base(args) { }
        
        public virtual void RegisterReport(global::Torvoza.Galtenix.Classes.JrxmlReportInfo oReport, global::Vo.ProjectLibrary._Menu oMenuToRegister)
        {
            string cLabel = "";
            cLabel = oReport.MenuLabel;
            global::Torvoza.Galtenix.Classes.Action oAction;
            global::Vo.Library.HyperLabelWithCargo oHyperLabel;
            int nId;
            // Each call takes the current _NextMenuId, so reports get their IDs in the order they
            // are registered.
            nId = this._NextMenuId;
            oHyperLabel = new global::Vo.Library.HyperLabelWithCargo(new __Symbol("NA"), cLabel, cLabel, cLabel);
            // The report object is stored as the label's cargo, so it stays attached to the menu
            // item's label.
            oHyperLabel.Cargo = __Usual.op_Implicit(oReport);
            oAction = new global::Torvoza.Galtenix.Classes.Action(nId, 133, 0, "", 3, this.nPermissionGroup, oHyperLabel);
            this.AppendItem(__Usual.op_Implicit(oAction));
            this.EnableItem(nId);
            // An empty oMenuToRegister only skips the registration; the item is still added and
            // enabled here.
            if (!global::VulcanRTFuncs.Functions.Empty(oMenuToRegister))
            {
                oMenuToRegister.RegisterItem(oAction.AID, oAction.HyperLabel);
            }
        }
        
        public virtual void AddCustomReports(global::System.Collections.Generic.IList<global::Torvoza.Galtenix.Classes.JrxmlReportInfo> aCustomReports, global::Vo.ProjectLibrary._Menu oMenuToRegister)
        {
            // An empty list returns before anything is done, including the trailing separator.
            if (global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object) aCustomReports)))
            {
                return;
            }
            IEnumerator<global::Torvoza.Galtenix.Classes.JrxmlReportInfo> enumerator = aCustomReports.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    global::Torvoza.Galtenix.Classes.JrxmlReportInfo oReport = enumerator.Current;
                    this.RegisterReport(oReport, oMenuToRegister);
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    ((IDisposable) enumerator).Dispose();
                }
            }
            // The separator follows the custom reports only when the list had entries.
            if (aCustomReports.Count > 0)
            {
                this.AppendItem(-1);
            }
        }

        public virtual void AddReports(global::System.Collections.Generic.IList<global::Torvoza.Galtenix.Classes.JrxmlReportInfo> aReports, global::Vo.ProjectLibrary._Menu oMenuToRegister)
        {
            uint nCount;
            uint nIndex;
            // This early return is needed: with Count 0, nCount - 1u underflows inside checked and
            // would throw OverflowException instead of doing nothing.
            if (aReports.Count == 0)
            {
                return;
            }
            nCount = checked((uint)aReports.Count);
            for (nIndex = 0u; nIndex <= checked(nCount - 1u); nIndex = checked(nIndex + 1u))
            {
                this.RegisterReport(aReports[checked((int)nIndex)], oMenuToRegister);
            }
        }

        /// <summary>
        /// lSeparator defaults to true, which puts a separator ahead of the two export actions.
        /// </summary>
        public virtual void AddExportEntries(global::Vo.ProjectLibrary._Menu oMenuToRegister, [global::Vulcan.Internal.DefaultParameterValue(true, 0)] bool lSeparator)
        {
            if (lSeparator)
            {
                this.AppendItem(-1);
            }
            this.AppendItem(1143);
            this.AppendItem(1201);
            this.EnableItem(1143);
            this.EnableItem(1201);
            if (!global::VulcanRTFuncs.Functions.Empty(oMenuToRegister))
            {
                oMenuToRegister.RegisterItemByAID(1143);
                oMenuToRegister.RegisterItemByAID(1201);
            }
        }
    }
}
