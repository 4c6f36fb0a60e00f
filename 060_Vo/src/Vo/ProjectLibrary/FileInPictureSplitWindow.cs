/*
 * Handles files dropped on a file record list window by sorting them by whether the paint library
 * can open them as images. Image files go to oPictureWindow through _AddImages, and the rest go to
 * this window's own New, so one drop can feed both. This class never assigns oPictureWindow, so a
 * drop that contains images relies on it having been set.
 */
using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;

using FabPaintLib = EvmeTro.FabPaintLib;



namespace Vo.ProjectLibrary {

	

	public class FileInPictureSplitWindow: global::Vo.ProjectLibrary.FileRecordListWindow {



		protected global::Vo.ProjectLibrary.PictureWindow oPictureWindow;



		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oDragEvent" })]

		public override Vulcan.__Usual Drop(params Vulcan.__Usual[] a) {

			Vulcan.__Usual oDragEvent = ((a != null) && (a.Length > 0)) ? a[0] : Vulcan.__Usual._NIL;
			// A NIL or empty drag event ends the drop with nothing done.
			if (VulcanRTFuncs.Functions.Empty(oDragEvent)) {

				return Vulcan.__Usual._NIL;

			}

			// FileCount is read late-bound from the event; files are then fetched by 1-based
			// index, from 1 up to this count.
			int nCount = (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oDragEvent), "FileCount");



			// Check if Count > 0

			if (nCount == 0) {

				return Vulcan.__Usual._NIL;

			}



			int nFile = 0;



			Vulcan.__Array aNonImages = new Vulcan.__Array();



			Vulcan.__Array aImages = new Vulcan.__Array();



			// Loop over all files



			for (nFile = 1; nFile <= nCount; nFile = nFile + 1) {



				// Check if file can be loaded as an image

				FabPaintLib oFabPaint = new FabPaintLib(VulcanRTFuncs.Functions.__InternalSend(oDragEvent, "FILENAME", nFile), new Vulcan.__Usual((object)this));

				// A file counts as an image only when a FabPaintLib object was made for it and
				// reports IsValid. For example, dropping a.jpg and b.txt, where only a.jpg loads,
				// gives aImages {a.jpg} and aNonImages {b.txt}.
				if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual((object)oFabPaint)) && oFabPaint.IsValid) {

					VulcanRTFuncs.Functions.AAdd(aImages, VulcanRTFuncs.Functions.__InternalSend(oDragEvent, "FILENAME", nFile));

				} else {



					VulcanRTFuncs.Functions.AAdd(aNonImages, VulcanRTFuncs.Functions.__InternalSend(oDragEvent, "FILENAME", nFile));

				}

			}



			// Each list is passed on only when non-empty, and images are handed over before the
			// other files.
			if (VulcanRTFuncs.Functions.ALen(aImages) != 0) {

				oPictureWindow._AddImages(aImages);

			}



			if (VulcanRTFuncs.Functions.ALen(aNonImages) != 0) {

				this.New(aNonImages);

			}



			// Return

			return Vulcan.__Usual._NIL;



		}



	}



}
