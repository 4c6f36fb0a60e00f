/*
 * Opens a log view window for a project, a log type and an optional entity. Each Start overload
 * first stores these in fields. It then either shows an information box, when the project's room
 * manager has no level names, or opens the window through the dialog service. The service calls
 * BuildWindow, which creates the window from those stored fields.
 */
using System;
using System.Collections.Generic;

using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Languages;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Actipro
{
    using Language = Languages.Language;
    public class LogViewWindowItemStarter
    {

        protected Project oProject;
        protected string oLogType = "";
        protected object oEntity;

        /// <summary>
        /// Called back by the dialog service with the parent handle. The dialog parameters are not
        /// read, so the window gets everything from the fields that Start set.
        /// </summary>
        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
            IVulcanDialog oWin = new LogViewWindowItem((__Usual)oParentPointer, __Usual.op_Implicit(oProject), oLogType, __Usual.op_Implicit(oEntity));

            return oWin;
        }

        public virtual void Start(Project oProject, string oLogType, int nEntityId)
        {
            this.oProject = oProject;
            this.oLogType = oLogType;
            // An id of zero or less leaves oEntity as it was, so the entity from an earlier Start
            // call carries over. With a positive id, one of the three known type strings loads
            // that entity and any other type stores NIL.
            if (nEntityId > 0)
            {
                //Hämta objektet, och lagra i oEntity
                if (oLogType == "ENUM_LOG_VIEW_TYPE_ARTICLE")
                    this.oEntity = new Torvoza.Galtenix.Classes.Article(nEntityId, this.oProject, (Vo.Library.SQLQuery)null, true);
                else if (oLogType == "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM")
                    this.oEntity = new Torvoza.Galtenix.Classes.StandardRoom(nEntityId, this.oProject);
                else if (oLogType == "ENUM_LOG_VIEW_TYPE_ROOM")
                    this.oEntity = new Torvoza.Galtenix.Classes.Room(nEntityId, this.oProject, (Vo.Library.SQLQuery)null, false);
                else
                    this.oEntity = __Usual.ToObject(__Usual._NIL);
            }

            if (VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames")))
            {
                //Ingen volym är definerad!
                global::Library.Functions.InformationBox(Language.GetLang ("LANG_NO_LEVELS_DEFINED"), Language.GetLang ("LANG_NO_LEVELS_DEFINED_TEXT"), (Window)null);
            }
            else
            {
                VulcanDialogService.ShowDialog(this.BuildWindow);
            }
        }

        /// <summary>
        /// Takes an already loaded entity instead of an id, and makes the same level check before
        /// opening.
        /// </summary>
        public virtual void Start(Project oProject, string oLogType, object oEntity)
        {
            this.oProject = oProject;
            this.oLogType = oLogType;
            this.oEntity = oEntity;

            if (VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames")))
            {
                //Ingen volym är definierad!
                global::Library.Functions.InformationBox(Language.GetLang ("LANG_NO_LEVELS_DEFINED"), Language.GetLang ("LANG_NO_LEVELS_DEFINED_TEXT"), (Window)null);
            }
            else
            {
                VulcanDialogService.ShowDialog(this.BuildWindow);
            }
        }
    }
}
