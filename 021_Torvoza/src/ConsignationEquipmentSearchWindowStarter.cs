using Desktop.Common.Dialogs.Legacy;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Torvoza.Galtenix.Classes;

    /// <summary>
    /// Startet den alten TDB ConsignationEquipmentSearchWindow, da dieser derzeit noch auf proprietären Controls basiert und somit nicht ohne weiteres nachgebaut werden kann.
    /// </summary>
    public class ConsignationEquipmentSearchWindowStarter
    {
        private Project oProject;
        private Order oOrder;
        /// <summary>
        /// Factory passed to VulcanDialogService. It reads oProject and oOrder, so Start must set
        /// them first.
        /// </summary>
        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
            IVulcanDialog functionReturnValue;
            ConsignationEquipmentSearchWindow oWindow;

            oWindow = new ConsignationEquipmentSearchWindow(oParentPointer, oProject, oOrder);

            functionReturnValue = oWindow;
            return functionReturnValue;
        }
        public ConsignationEquipmentSearchWindowStarter()
        {
        }

        public virtual void Start(Project oProject, Order oOrder)
        {
            // Both are stored before ShowDialog because BuildWindow reads these fields, not
            // parameters.
            this.oProject = oProject;
            this.oOrder = oOrder;

            VulcanDialogService.ShowDialog(BuildWindow);

        }
    }
