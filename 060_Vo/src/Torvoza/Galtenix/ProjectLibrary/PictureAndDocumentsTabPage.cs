/*
 * Tab page that handles the picture and document windows of its split window together for drawing,
 * loading, read-only state and notifications. Load rejects anything that is not a FieldDataManager
 * and loads its Item. LoadFromItem draws the controls on first use, saves the picture window, then
 * loads both windows. Save saves only the picture window.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 	public class PictureAndDocumentsTabPage : TabDialogPage
	{
		public PictureAndDocumentsTabPage(params Vulcan.__Usual[] args) : base(args) { }
		protected PictureAndDocumentsSplitWindow oSplitWin;
		protected Project oProject;
		public override void DrawControls(params __Usual[] args)
		{

			this.oSplitWin.PictureWin.DrawControls(new __Usual[] {});
			this.oSplitWin.DocumentWin.DrawControls(new __Usual[] {});
			// The flag stops LoadFromItem from drawing the controls a second time.
			this.lControlsDrawn = true;
		}

		public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
		{
			bool retval;
			if (!(Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oFieldDataManager),"FIELDDATAMANAGER")))
			{
				return false;
			}
			DBItem oItem = oFieldDataManager.Item;
			retval = this.LoadFromItem(oItem, lForceReload);
			return retval;
		}
		public override bool LoadFromItem(DBItem oItem, bool lForceReload)
		{
			bool retval;
			if (!(lControlsDrawn))
			{
				this.DrawControls();
			}
			// The picture window is saved before either window is loaded with the new item.
			this.oSplitWin.PictureWin.Save();
			bool lOk;
			// The && short-circuits, so when the picture window fails to load, the document window
			// is not loaded and false is returned.
			lOk = this.oSplitWin.PictureWin.LoadFromItem(oItem ,lForceReload )
			 && (this.oSplitWin.DocumentWin.LoadFromItem(oItem ,lForceReload ));
			retval = lOk;
			return retval;
		}
		public override __Usual Notify(params __Usual[] args)
		{
			__Usual retval;
			__Usual sEvent = default;
			__Usual uExtra = default;
			if (args != null && args.Length > 0)
			{
				sEvent = args[0];
				if (args.Length > 1)
				{
					uExtra = args[1];
				}
			}
			if(Functions.IsMethod(__Usual.ToObject(this.Owner),"NOTIFY"))
			
			{
				Functions.Send(this.Owner,(__Usual)new __Symbol("NOTIFY") , sEvent , uExtra );
			}
			retval = __Usual._NIL;
			return retval;
		}

		public override bool Save(params  __Usual[] args)
		{
			bool retval;
			retval = this.oSplitWin.PictureWin.Save();
			return retval;
		}

		public override void SetReadOnly(bool lValue)
		{
			this.oSplitWin.PictureWin.SetReadOnly(lValue);
			this.oSplitWin.DocumentWin.SetReadOnly(lValue);
			return;
		}

	}
}
