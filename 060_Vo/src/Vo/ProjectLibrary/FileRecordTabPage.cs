using System;
using VulcanRTFuncs;
using System.Collections.Generic;
using Vo.Library;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
	public class FileRecordTabPage : TabDialogPage
	{
		protected FileRecordListWindow oListWin;
		protected Project oProject;

		public override void DrawControls(params Vulcan.__Usual[] args)
		{
			global::Library.Functions.DebugOutput("FileRecordTabPage.DrawControls");
			base.DrawControls(args);

			// The project is looked up before the list window is built because the list window's
			// constructor takes it.
			oProject = oFile.GetContainingProject();

			oListWin = new FileRecordListWindow(this, iTabPageNumber, oFile, oProject);
			oListWin.Type = "TABPAGEWINDOW";
			oListWin.Caption = "File Record List";
			oListWin.lAllowMove = true;
			oListWin.lAllowSize = true;
			oListWin.DrawControls(false);

		}

		public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oFieldDataManager), "FIELDDATAMANAGER"))
			{
				// oListWin only exists after DrawControls, so loading before then is skipped and
				// reported as success.
				if (lControlsDrawn == false)
					return true;
				DBItem realParentItem = oFieldDataManager.Item;
				return oListWin.Load(realParentItem, lForceReload);
			}
			else{
				global::Library.Functions.DebugOutput("ERROR: Not a field data manager! " + VulcanRTFuncs.Functions.AsString(Vulcan.__Usual.op_Implicit(oFieldDataManager)));
				return false;
			}
		}

		public override Vulcan.__Usual Notify(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual lReturn;
			Vulcan.__Usual sEvent = default(Vulcan.__Usual);
			Vulcan.__Usual uExtra = default(Vulcan.__Usual);
			if (args != null && args.Length > 0)
			{
				sEvent = args[0];
				if (args.Length > 1)
					uExtra = args[1];
			}

			// Missing arguments are forwarded as empty values. The owner's result is discarded and
			// this always returns NIL.
			VulcanRTFuncs.Functions.Send(Owner, (Vulcan.__Usual)new Vulcan.__Symbol("NOTIFY"), sEvent, uExtra);
			lReturn = Vulcan.__Usual._NIL;
			return lReturn;
		}

		public override void SetReadOnly(bool lValue)
		{
			// Depends on DrawControls having created the list window.
			oListWin.SetReadOnly(lValue);
		}
	}
}
