using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;

using FabPaintLib = EvmeTro.FabPaintLib;

namespace Vo.ProjectLibrary {
	/// <summary>
	/// Fixed split view with the project's pictures on one side and its documents on the other.
	/// </summary>
	public class PictureAndDocumentsSplitWindow : Vo.Library.FixedSplitWindow {
		public PictureAndDocumentsSplitWindow(params Vulcan.__Usual[] args) : base(args) { }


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
			// Notifications pass up to the owner only if it has a NOTIFY method, otherwise they
			// are dropped.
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
