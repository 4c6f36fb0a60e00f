/*
 * Opens a LogViewWindowItem through VulcanDialogService. The project, log type and entity are
 * stored in fields first, because BuildWindow is passed as the callback and reads them, so Start
 * must set them before the service calls it. One Start overload loads the entity by id according
 * to the log type string; the other accepts an entity that is already loaded. Both show an
 * information box instead of the dialog when the project's room manager has no level names.
 */
using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using BoundingBox=Vulcan.VO.BoundingBox;
using Color=System.Drawing.Color;
using Dimension=Vulcan.VO.Dimension;
using Point=Vulcan.VO.Point;
using Range=Vulcan.VO.Range;
using SQLQuery=Vo.Library.SQLQuery;
using RT=VulcanRTFuncs.Functions;
using LibraryFunctions=Library.Functions;

namespace Vo.ProjectLibrary
{
	public class LogViewWindowItemStarter
	{
		protected Torvoza.Galtenix.Classes.Project oProject;
		protected string oLogType = "";
		protected object oEntity;


		public LogViewWindowItemStarter()
		{
		}


		/// <summary>
		/// The dialog service calls this with the parent handle, which is wrapped as a usual for
		/// the window constructor.
		/// </summary>
		public virtual Desktop.Common.Dialogs.Legacy.IVulcanDialog BuildWindow(IntPtr oParentPointer, System.Collections.Generic.IEnumerable<object> oDialogParams)
		{
			Desktop.Common.Dialogs.Legacy.IVulcanDialog oLogWindow = new LogViewWindowItem((__Usual)oParentPointer, __Usual.op_Implicit(oProject), oLogType, __Usual.op_Implicit(oEntity));

			return oLogWindow;
		}


		public virtual void Start(Torvoza.Galtenix.Classes.Project oProject, string oLogType, int nEntityId)
		{
			this.oProject = oProject;
			this.oLogType = oLogType;

			// With an id of 0 or less, oEntity keeps whatever an earlier Start stored, or null on
			// a fresh starter.
			if (nEntityId > 0)
			{
				// Article, standard room and room types each load their own entity class; any
				// other type string stores NIL converted to an object.
				if (oLogType == "ENUM_LOG_VIEW_TYPE_ARTICLE")
				{
					this.oEntity = new Torvoza.Galtenix.Classes.Article(nEntityId, this.oProject, (SQLQuery)null, true);
				}
				else if (oLogType == "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM")
				{
					this.oEntity = new Torvoza.Galtenix.Classes.StandardRoom(nEntityId, this.oProject);
				}
				else if (oLogType == "ENUM_LOG_VIEW_TYPE_ROOM")
				{
					this.oEntity = new Torvoza.Galtenix.Classes.Room(nEntityId, this.oProject, (SQLQuery)null, false);
				}
				else
				{
					this.oEntity = __Usual.ToObject(__Usual._NIL);
				}
			}

			// Without level names the dialog is not built at all.
			if (RT.Empty(RT.IVarGet(oProject.RoomManager, "LevelNames")))
			{
				LibraryFunctions.InformationBox(Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED"), Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), (Window)null);
			}
			else
			{
				Desktop.Common.Dialogs.Legacy.VulcanDialogService.ShowDialog(BuildWindow);
			}
		}



		/// <summary>
		/// The entity is stored as given, with no check against oLogType.
		/// </summary>
		public virtual void Start(Torvoza.Galtenix.Classes.Project oProject, string oLogType, object oEntity)
		{
			this.oProject = oProject;
			this.oLogType = oLogType;
			this.oEntity = oEntity;

			if (RT.Empty(RT.IVarGet(oProject.RoomManager, "LevelNames")))
			{
				LibraryFunctions.InformationBox(Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED"), Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), (Window)null);
			}
			else
			{
				Desktop.Common.Dialogs.Legacy.VulcanDialogService.ShowDialog(BuildWindow);
			}
		}
	}
}
