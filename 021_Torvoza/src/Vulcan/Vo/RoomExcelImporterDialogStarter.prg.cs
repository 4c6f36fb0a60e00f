/*
 * Opens the room Excel import. Start stores the project. When the room manager has no level names,
 * Start shows an information box and opens nothing. Otherwise it asks VulcanDialogService to show
 * the dialog that BuildWindow creates.
 */
namespace Vulcan.Vo
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using Torvoza.Galtenix.Classes;
    using vc = Vulcan.Vo;

    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class RoomExcelImporterDialogStarter
    {
        protected Project oProject;

        /// <summary>
        /// Ignores oDialogParams and uses the project stored by Start, so it is only meaningful
        /// after Start.
        /// </summary>
        public virtual Desktop.Common.Dialogs.Legacy.IVulcanDialog BuildWindow(IntPtr oParentPointer, System.Collections.Generic.IEnumerable<object> oDialogParams)
        {
            return new RoomExcelImporterDialog(oParentPointer, this.oProject);
        }

        public virtual void Start(Project oProject)
        {
            this.oProject = oProject;
            // LevelNames is read by name through IVarGet; an empty value means there are no levels
            // for rooms.
            if (VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames")))
            {
                global::Library.Functions.InformationBox(Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED"), Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), (Window) null);
            }
            else
            {
                Desktop.Common.Dialogs.Legacy.VulcanDialogService.ShowDialog(new Func<IntPtr, System.Collections.Generic.IEnumerable<object>, Desktop.Common.Dialogs.Legacy.IVulcanDialog>(this.BuildWindow));
            }
        }
    }
}
