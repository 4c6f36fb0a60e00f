/*
 * Tab page that hands its work to the two panes of a PictureAndDocumentsSplitWindow. A load takes
 * the DBItem from a FieldDataManager, draws both panes on first use, saves the picture pane, then
 * loads pictures and documents. Only the picture pane takes part in Save, while SetReadOnly
 * reaches both panes, and Notify events go up to the owner.
 */
using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;

using FabPaintLib = EvmeTro.FabPaintLib;

namespace Vo.ProjectLibrary {
	public class PictureAndDocumentsTabPage : global::Vo.ProjectLibrary.TabDialogPage {
		/// <summary>
		/// VO's Init(oOwner, oProject) as the article and room tab windows make their PICTURES AND DOCUMENTS page:
		/// the project, and the picture and document split window over the page, which its loads, saves and
		/// read-only switch go through.
		/// </summary>
		public PictureAndDocumentsTabPage(params Vulcan.__Usual[] args) : base(args) {
			// A missing second argument, or one that is not a Project, leaves oProject null, and
			// the split window is then built with a null project.
			oProject = args.Length > 1 ? Vulcan.__Usual.ToObject(args[1]) as global::Torvoza.Galtenix.Classes.Project : null;
			oSplitWin = new global::Vo.ProjectLibrary.PictureAndDocumentsSplitWindow(Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject));
			// The split window starts at the page's current size.
			oSplitWin.Size = this.Size;
			oSplitWin.OwnerAlignment = 10;
		}

		protected global::Vo.ProjectLibrary.PictureAndDocumentsSplitWindow oSplitWin;
		protected global::Torvoza.Galtenix.Classes.Project oProject;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void DrawControls(params Vulcan.__Usual[] a) {
			oSplitWin.PictureWin.DrawControls();
			oSplitWin.DocumentWin.DrawControls();
			// lControlsDrawn lets LoadFromItem draw the panes only once, before the first load.
			lControlsDrawn = true;
		}

		public virtual bool LoadFromItem(global::Torvoza.Galtenix.Classes.DBItem oItem, bool lForceReload) {
			if (!lControlsDrawn) {
				this.DrawControls();
			}
			// The picture pane is saved before the reload, so pending picture edits are written
			// before its contents change; the result of this save is ignored.
			oSplitWin.PictureWin.Save();
			// The && short-circuits: if the pictures fail to load, the documents are not loaded
			// and false is returned.
			return (oSplitWin.PictureWin.LoadFromItem(oItem, lForceReload) && oSplitWin.DocumentWin.LoadFromItem(oItem, lForceReload));
		}
		public override bool Load(global::Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload) {
			// A null argument, or one that is not a FieldDataManager, returns false without
			// drawing, saving or loading anything.
			if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual((object)oFieldDataManager), "FIELDDATAMANAGER")) {
				return false;
			}
			global::Torvoza.Galtenix.Classes.DBItem oItem = oFieldDataManager.Item;
			return this.LoadFromItem(oItem, lForceReload);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent", "uExtra" })]
		public override Vulcan.__Usual Notify(params Vulcan.__Usual[] a) {
			Vulcan.__Usual sEvent = ((a != null) && (a.Length > 0)) ? a[0] : Vulcan.__Usual._NIL;
			Vulcan.__Usual uExtra = ((a != null) && (a.Length > 1)) ? a[1] : Vulcan.__Usual._NIL;
			if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(Owner), "NOTIFY")) {
				VulcanRTFuncs.Functions.Send(new Vulcan.__Usual[] { Owner, new Vulcan.__Symbol("NOTIFY"), sEvent, uExtra });
			}
			return Vulcan.__Usual._NIL;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override bool Save(params Vulcan.__Usual[] a) {
			// Only the picture pane is saved; the document list takes no part in Save.
			return oSplitWin.PictureWin.Save();
		}
		public override void SetReadOnly(bool lValue) {
			oSplitWin.PictureWin.SetReadOnly(lValue);
			oSplitWin.DocumentWin.SetReadOnly(lValue);
		}

	}

}
