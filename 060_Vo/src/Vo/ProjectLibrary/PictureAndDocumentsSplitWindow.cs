/*
 * Two-pane window that puts a PictureWindow and a FileRecordListWindow side by side, both built
 * for the same project. PictureWin and DocumentWin give read-only access to the two panes. Notify
 * events reaching this window are passed up to its owner unchanged.
 */
using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;

using FabPaintLib = EvmeTro.FabPaintLib;

namespace Vo.ProjectLibrary {
	public class PictureAndDocumentsSplitWindow : Vo.Library.FixedSplitWindow {
		/// <summary>
		/// VO's Init(oOwner, oProject): the item's pictures in the left pane and its documents in the right.
		/// </summary>
		public PictureAndDocumentsSplitWindow(params Vulcan.__Usual[] args) : base(args) {
			// The project is the second argument; with fewer arguments both panes are built with
			// NIL as their project.
			Vulcan.__Usual uProject = args.Length > 1 ? args[1] : Vulcan.__Usual._NIL;
			// Dimension(2, 1) gives the two panes that SetPaneClient fills below by index: 1 takes
			// the picture window and 2 the document list.
			this.Layout = Vulcan.__Usual.op_Implicit(new Vulcan.VO.Dimension(2, 1));
			oPictureWin = new global::Vo.ProjectLibrary.PictureWindow(Vulcan.__Usual.op_Implicit(this), uProject);
			oDocumentWin = new global::Vo.ProjectLibrary.FileRecordListWindow(Vulcan.__Usual.op_Implicit(this), uProject);
			this.SetPaneClient(Vulcan.__Usual.op_Implicit(oPictureWin), 1);
			this.SetPaneClient(Vulcan.__Usual.op_Implicit(oDocumentWin), 2);
		}


		protected global::Vo.ProjectLibrary.PictureWindow oPictureWin;
		protected global::Vo.ProjectLibrary.FileRecordListWindow oDocumentWin;
		public virtual global::Vo.ProjectLibrary.FileRecordListWindow DocumentWin {
			get {
				return this.oDocumentWin;
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent", "uExtra" })]
		public override Vulcan.__Usual Notify(params Vulcan.__Usual[] a) {
			Vulcan.__Usual sEvent = ((a != null) && (a.Length > 0)) ? a[0] : Vulcan.__Usual._NIL;
			Vulcan.__Usual uExtra = ((a != null) && (a.Length > 1)) ? a[1] : Vulcan.__Usual._NIL;
			// The owner is checked for a NOTIFY method first, so an owner without one simply drops
			// the event; sEvent and uExtra are forwarded as received.
			if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(Owner), "NOTIFY")) {
				VulcanRTFuncs.Functions.Send(new Vulcan.__Usual[] { Owner, new Vulcan.__Symbol("NOTIFY"), sEvent, uExtra });
			}
			return Vulcan.__Usual._NIL;
		}
		public virtual global::Vo.ProjectLibrary.PictureWindow PictureWin {
			get {
				return this.oPictureWin;
			}
		}

	}

}
