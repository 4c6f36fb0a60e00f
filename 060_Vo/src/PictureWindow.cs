/*
 * Shows and edits the pictures attached to one database item inside a tab page. The pictures are
 * kept in aImages in display order. One of them is shown in a fit-to-size image control, and its
 * note is edited in a single-line edit. DrawControls builds the controls, a row or column of ten
 * buttons, and a context menu that mirrors eight of those buttons. LoadFromItem does nothing until
 * the controls exist, because RefreshImageInfo and SelectImage use them. Adding, deleting and
 * reordering all finish the same way: RepositionImages renumbers and saves, RefreshImageInfo sets
 * visibility and button states, and SelectImage shows one picture.
 */
using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Language = Torvoza.Galtenix.Language.Language;
using FabPaintLib = EvmeTro.FabPaintLib;


/// <summary>
/// Picture indexes here are 1-based (nSelectedImage, loop counters, positions) and are shifted down
/// by one only where an array element is read or written.
/// </summary>
public class PictureWindow : TabDialogPage {
	public PictureWindow(params Vulcan.__Usual[] args) : base(args) { }
        protected Torvoza.Galtenix.Classes.Project oProject;
        protected Torvoza.Galtenix.Classes.DBItem oItem;
        protected FabPaintLibCtrl oImgControl;
        protected FixedText oNoImageFT;
        protected FixedText oImageDescFT;
        protected SingleLineEdit oSLE;
        /// <summary>
        /// Pictures in display order. After RepositionImages runs, each element's Position equals
        /// its 1-based index.
        /// </summary>
        protected __Array aImages;
        /// <summary>
        /// 1-based index of the shown picture in aImages. It stays 0 until SelectImage first
        /// succeeds.
        /// </summary>
        protected int nSelectedImage;
        /// <summary>
        /// Picture currently shown. SelectImage and Save copy the edit box text into its Note, so
        /// it must stay in step with nSelectedImage.
        /// </summary>
        protected Torvoza.Galtenix.Classes.DBItemPicture oSelectedImage;
        protected bool lIsReadOnly;
        /// <summary>
        /// One two-element array per context menu item: [menu item id, push button]. MenuInit uses
        /// it to give each menu item the enabled state of its button.
        /// </summary>
        protected __Array aContextMenuIdButtonMap;
        /// <summary>
        /// Cleared while SelectImage fills the edit box from a picture's note, so EditChange does
        /// not report that programmatic change to the owner as a user edit.
        /// </summary>
        protected bool lNotify;
        /// <summary>
        /// Only read in DrawControls, so it must be set before the controls are drawn.
        /// </summary>
        protected bool lDrawButtonsVertically;
        /// <summary>
        /// Only read in DrawControls. An empty value means no heading is drawn and the image area
        /// grows into its space.
        /// </summary>
        protected string cHeadingText;
        protected PushButton oNextPB;
        protected PushButton oPrevPB;
        protected PushButton oDelPB;
        protected PushButton oCopyPB;
        protected PushButton oFullSizePB;
        protected PushButton oUploadPB;
        protected PushButton oSavePB;
        protected PushButton oRotate;
        protected PushButton oMoveImagePositionUpPB;
        protected PushButton oMoveImagePositionDownPB;
        /// <summary>
        /// Returns the highest Position among the pictures, or 0 for an empty array. It scans every
        /// element rather than using the last one because positions need not follow array order.
        /// For example, positions 1, 3, 2 give 3.
        /// </summary>
        private int GetMaxPosition(__Array aImageArray) {
                int GreatestPos;
                int i;
                int x;
                GreatestPos = 0;
                // An empty or NIL array skips the loop, so 0 is returned and new pictures start at
                // position 1.
                if (!Functions.Empty((__Usual) (aImageArray))) {
                        x = (int) (Functions.ALen(aImageArray));
                        for (i = 1; i <= x; i++) {
                                if (((Torvoza.Galtenix.Classes.DBItemPicture) (__Usual.ToObject((aImageArray)[i - 1]))).Position > GreatestPos) {
                                        GreatestPos = ((Torvoza.Galtenix.Classes.DBItemPicture) (__Usual.ToObject((aImageArray)[i - 1]))).Position;
                                }
                        }
                }
                return GreatestPos;
        }
        /// <summary>
        /// Moves the selected picture one place toward the end of the list by swapping it with its
        /// neighbour in aImages, then renumbering and saving every picture. The selection follows
        /// the moved picture.
        /// </summary>
        public override void MoveImagePositionDown() {
                Torvoza.Galtenix.Classes.DBItemPicture oCurImg;
                int nImageCount;
                int nOtherIndex;
                Torvoza.Galtenix.Classes.DBItemPicture oNext;
                nImageCount = (int) (Functions.ALen(aImages));
                // Nothing can be moved in an empty list or while the page is read-only.
                if (nImageCount == 0 || lIsReadOnly) {
                        return;
                }
                else if (nSelectedImage == nImageCount) {
                        // The selected picture is already last in the array. If its stored
                        // Position disagrees with the count, the positions are only renumbered to
                        // match the array; no swap is made.
                        oNext = ((Torvoza.Galtenix.Classes.DBItemPicture) (__Usual.ToObject((aImages)[nSelectedImage - 1])));
                        if (oNext.Position != nImageCount) {
                                RepositionImages();
                        }
                        else {
                                return;
                        }
                }
                else {
                        oNext = ((Torvoza.Galtenix.Classes.DBItemPicture) (__Usual.ToObject((aImages)[nSelectedImage - 1])));
                        // A picture whose Position already equals the count is treated as last, so
                        // no swap happens even if the array order differs.
                        if (oNext.Position == nImageCount) {
                                return;
                        }
                        else {
                                this.Pointer = (new Vulcan.VO.Pointer(5));
                                // Swap with the next element. For example, with 4 pictures and
                                // picture 2 selected, elements 2 and 3 trade places and the
                                // selection moves to index 3.
                                nOtherIndex = nSelectedImage + 1;
                                oCurImg = ((Torvoza.Galtenix.Classes.DBItemPicture) (__Usual.ToObject((aImages)[nOtherIndex - 1])));
                                (aImages)[nOtherIndex - 1]= __Usual.op_Implicit((oNext));
                                (aImages)[nSelectedImage - 1]= __Usual.op_Implicit((oCurImg));
                                // Renumber first so positions 1..n match the new array order and
                                // are saved. Then refresh the controls. SelectImage comes last so
                                // the move buttons are judged against the new index.
                                RepositionImages();
                                RefreshImageInfo();
                                SelectImage(nOtherIndex);
                                this.Pointer = (new Vulcan.VO.Pointer(6));
                        }
                }
        }
        /// <summary>
        /// Steps to the next picture and wraps from the last back to the first. SelectImage reports
        /// and ignores the call when the list is empty.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override void NextImage(params __Usual[] a) {
                if (nSelectedImage == (int) (Functions.ALen(aImages))) {
                        SelectImage(1);
                }
                else {
                        SelectImage(nSelectedImage + 1);
                }
                return;
        }
        /// <summary>
        /// Asks for a file name and writes the picture currently in the image control as JPEG.
        /// Nothing is written if the dialog is cancelled or returns an empty name.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override void SaveImage(params __Usual[] a) {
                SaveAsDialog oSAD;
                this.Pointer = (new Vulcan.VO.Pointer(5));
                oSAD = new SaveAsDialog(__Usual.op_Implicit(this), "*.jpg");
                // Show must return true and a file name must be chosen; either failing skips the
                // save.
                if ((bool) (((SaveAsDialog)oSAD).Show()) && !Functions.Empty (oSAD.FileName)) {
                        FabPaintLib oFab;
                        oFab = ((FabPaintLib) (oImgControl.Image));
                        oFab.SaveAsJPEG((string) (oSAD.FileName));
                }
                this.Pointer = (new Vulcan.VO.Pointer(6));
        }
        /// <summary>
        /// Adds one picture per file in the array passed as the first argument. Each new picture
        /// gets a position after the current highest one; on success it is appended to aImages,
        /// otherwise an error box names the file. At the end the last picture in the list is
        /// selected.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[]{"aFiles"})] 
        public override void _AddImages(params __Usual[] a) {
                __Usual aFiles = default(__Usual);
                int i;
                int nImageCount;
                Torvoza.Galtenix.Classes.DBItemPicture newpicture;
                int x;
                // The argument is used as an array. AddImage and Drop both wrap their file names
                // in an array before calling here.
                if (a != null && a.Length > 0) aFiles = a[0];
                // Without a loaded item there is nothing to attach pictures to, so the call only
                // writes a debug message.
                if (Functions.Empty (__Usual.op_Implicit(oItem))) {
                        Library.Functions.DebugOutput("ERROR: Empty item - unable to add image!");
                }
                else {
                        this.Pointer = (new Vulcan.VO.Pointer(5));
                        // Positions continue after the current highest. With a highest position of
                        // 3 and two files, they get 4 and 5. A file that fails still uses up its
                        // number, so the next file keeps its own offset and a gap can remain until
                        // RepositionImages runs.
                        nImageCount = (int) (GetMaxPosition(aImages));
                        x = (int) (Functions.ALen((__Array) (aFiles)));
                        for (i = 1; i <= x; i++) {
                                newpicture = oItem.NewImageObject;
                                newpicture.Position = nImageCount + i;
                                // InsertImage receives the file and the item id. Only pictures it
                                // accepts join the list.
                                if (newpicture.InsertImage(((__Array) aFiles)[i - 1], newpicture._GetItemId(oItem))) {
                                        Functions.AAdd(aImages, __Usual.op_Implicit((newpicture)));
                                }
                                else {
                                        (new ErrorBox(__Usual._NIL, (__Usual) (Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_LOADING_IMAGE_FILE") + ": ") + ((__Array) aFiles)[i - 1])).Show();
                                }
                        }
                        RefreshImageInfo();
                        // Selects the last element, which is the newest added picture when any
                        // file succeeded.
                        SelectImage((int) (Functions.ALen(aImages)));
                        this.Pointer = (new Vulcan.VO.Pointer(6));
                }
                return;
        }
        /// <summary>
        /// Puts the picture shown in the image control on the clipboard. Nothing is copied when the
        /// control or its image is empty.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override void CopyImage(params __Usual[] a) {
                this.Pointer = (new Vulcan.VO.Pointer(5));
                if (!Functions.Empty (oImgControl) && !Functions.Empty (__Usual.op_Implicit(oImgControl.Image))) {
                        oImgControl.Image.ToClipboard();
                }
                this.Pointer = (new Vulcan.VO.Pointer(6));
        }
        /// <summary>
        /// Mirror of MoveImagePositionDown: swaps the selected picture with the one before it, then
        /// renumbers and saves all pictures and keeps the moved picture selected.
        /// </summary>
        public override void MoveImagePositionUp() {
                Torvoza.Galtenix.Classes.DBItemPicture oCurImg;
                int nImageCount;
                int nOtherIndex;
                Torvoza.Galtenix.Classes.DBItemPicture oNext;
                nImageCount = (int) (Functions.ALen(aImages));
                if (nImageCount == 0 || lIsReadOnly) {
                        return;
                }
                else if (nSelectedImage == 1) {
                        // The selected picture is already first in the array. If its stored
                        // Position is not 1, the positions are only renumbered to match the array
                        // order.
                        oNext = ((Torvoza.Galtenix.Classes.DBItemPicture) (__Usual.ToObject((aImages)[nSelectedImage - 1])));
                        if (oNext.Position != 1) {
                                RepositionImages();
                        }
                        else {
                                return;
                        }
                }
                else {
                        oNext = ((Torvoza.Galtenix.Classes.DBItemPicture) (__Usual.ToObject((aImages)[nSelectedImage - 1])));
                        // A picture whose Position is already 1 is treated as first, so no swap is
                        // made.
                        if (oNext.Position == 1) {
                                return;
                        }
                        else {
                                this.Pointer = (new Vulcan.VO.Pointer(5));
                                // Swap with the previous element. For example, with picture 3
                                // selected, elements 2 and 3 trade places and the selection
                                // becomes 2.
                                nOtherIndex = nSelectedImage - 1;
                                oCurImg = ((Torvoza.Galtenix.Classes.DBItemPicture) (__Usual.ToObject((aImages)[nOtherIndex - 1])));
                                (aImages)[nOtherIndex - 1]= __Usual.op_Implicit((oNext));
                                (aImages)[nSelectedImage - 1]= __Usual.op_Implicit((oCurImg));
                                // Same order as in MoveImagePositionDown: renumber and save,
                                // refresh the controls, then select so the move buttons reflect
                                // the new index.
                                RepositionImages();
                                RefreshImageInfo();
                                SelectImage(nOtherIndex);
                                this.Pointer = (new Vulcan.VO.Pointer(6));
                        }
                }
        }
        /// <summary>
        /// Lets the user pick one or more picture files with an open dialog and passes them to
        /// _AddImages.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override void AddImage(params __Usual[] a) {
                OpenDialog oAFD;
                __Array aFiles;
                oAFD = new OpenDialog(__Usual.op_Implicit(this), "*.JPG;*.JPEG;*.GIF;*.BMP;*.TIFF;*.TIF;*.PNG");
                oAFD.SetFilter("*.JPG;*.JPEG;*.GIF;*.BMP;*.TIFF;*.TIF;*.PNG", Torvoza.Galtenix.Language.Language.GetLang("LANG_PICTURES"));
                oAFD.SetStyle(512u);
                oAFD.SetStyle(4u);
                oAFD.SetStyle(524288u);
                oAFD.Show();
                // An empty file name means the dialog was cancelled or nothing was chosen, so no
                // picture is added.
                if (Functions.Empty (oAFD.FileName)) {
                        return;
                }
                else {
                        // FileName is a single string when one file was chosen and an array
                        // otherwise. A single name is wrapped so _AddImages always gets an array.
                        if (Functions.IsString (oAFD.FileName)) {
                                aFiles = new __Array(new __Usual[] { oAFD.FileName });
                        }
                        else {
                                aFiles = (__Array) (oAFD.FileName);
                        }
                        _AddImages((__Usual) aFiles);
                }
                return;
        }
        /// <summary>
        /// Runs when a menu is about to open. It enables or disables each mapped context menu item
        /// to match its push button, so a menu item is usable exactly when its button is.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[]{"oME"})] 
        public override __Usual MenuInit(params __Usual[] a) {
                __Usual oME = default(__Usual);
                if (a != null && a.Length > 0) oME = a[0];
                // Only an event whose Menu value is a _MENU object is handled. Any other event
                // leaves the menu as it is.
                if (!Functions.Empty (oME) && Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oME), "Menu"), "_MENU")) {
                        _Menu oMenu;
                        int nCount;
                        int i;
                        oMenu = ((_Menu) (__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oME), "Menu"))));
                        nCount = (int) (Functions.ALen(aContextMenuIdButtonMap));
                        for (i = 1; i <= nCount; i++) {
                                // Map entries without a button are skipped and keep their current
                                // menu state.
                                if (!Functions.Empty (aContextMenuIdButtonMap[i - 1, 1])) {
                                        PushButton oButton;
                                        oButton = ((PushButton) (__Usual.ToObject(aContextMenuIdButtonMap[i - 1, 1])));
                                        // The button's disabled state decides the menu item's
                                        // state. The state that RefreshImageInfo, SelectImage and
                                        // RefreshMoveButtons set on the buttons therefore carries
                                        // over to the menu.
                                        if (Library.Functions.Control_IsDisabled(oButton)) {
                                                oMenu.DisableItem(aContextMenuIdButtonMap[i - 1, 0]);
                                        }
                                        else {
                                                oMenu.EnableItem(aContextMenuIdButtonMap[i - 1, 0]);
                                        }
                                }
                        }
                }
                return __Usual._NIL;
        }
        /// <summary>
        /// Makes each picture's Position equal its 1-based index in aImages and saves every
        /// picture, including those whose position did not change.
        /// </summary>
        private void RepositionImages() {
                int nImgCount;
                int i;
                nImgCount = (int) (Functions.ALen(aImages));
                for (i = 1; i <= nImgCount; i++) {
                        // Position is rewritten only when it differs from the index. For example,
                        // positions 1, 3, 4 after a delete become 1, 2, 3.
                        if (Functions.IVarGet(__Usual.ToObject((aImages)[i - 1]), "Position") != (__Usual) i) {
                                Functions.IVarPut(__Usual.ToObject((aImages)[i - 1]), "Position", (__Usual) i);
                        }
                        // SAVE is sent to every element, so any other pending change on a picture,
                        // such as its note, is stored here as well.
                        Functions.Send((aImages)[i - 1], (__Usual) new __Symbol("SAVE"));
                }
        }
        /// <summary>
        /// Deletes the selected picture, removes it from aImages and renumbers the rest. It relies
        /// on a selected picture; the delete button and its menu item are disabled while the list
        /// is empty.
        /// </summary>
        public override void DeleteImage() {
                int nDelCount;
                this.Pointer = (new Vulcan.VO.Pointer(5));
                oSelectedImage.Delete();
                // ADel shifts the later elements one place toward the front and leaves an empty
                // last slot, which ASize then cuts off, so the array length drops by one.
                Functions.ADel(aImages, (uint) nSelectedImage);
                Functions.ASize(aImages, Functions.ALen(aImages) - 1u);
                nDelCount = (int) (Functions.ALen(aImages));
                RepositionImages();
                RefreshImageInfo();
                // If the deleted picture was last, selection wraps to the first. Otherwise the
                // same index now holds the picture that followed it. With 3 pictures, deleting the
                // third selects 1; deleting the second selects the former third at index 2.
                if (nSelectedImage > nDelCount) {
                        SelectImage(1);
                }
                else {
                        SelectImage(nSelectedImage);
                }
                this.Pointer = (new Vulcan.VO.Pointer(6));
                return;
        }
        /// <summary>
        /// Chooses between a button column on the right edge and a button row. It is only read by
        /// DrawControls.
        /// </summary>
        public override bool DrawButtonsVertically {
                        set {
                                lDrawButtonsVertically = value;
                        }
                }
        /// <summary>
        /// Builds the page's controls from the canvas size: an optional heading, the image control,
        /// the no-image text, the picture description, the note edit, ten buttons and the context
        /// menu. It then sets the drawn flag and the drag-and-drop state and refreshes the button
        /// states.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override void DrawControls(params __Usual[] a) {
                int x;
                int y;
                int nSpace;
                int nButtonSize;
                int nWindowBorderSpace;
                int nFullSizePointSize;
                int nAreaEdgeDist;
                int nTextHeight;
                int nWidth;
                __Array txtpoints;
                int i;
                ContextMenu oCtxMen;
                // Layout constants in pixels: gap between buttons, distance from the canvas edge,
                // button size, width kept for the button column, and icon size.
                nSpace = 4;
                nAreaEdgeDist = 10;
                nButtonSize = 22;
                nWindowBorderSpace = 22;
                nFullSizePointSize = 16;
                // With vertical buttons, 10 + 20 + 22 pixels are kept free for the button column.
                // Otherwise only the two edge distances are kept. For a canvas 400 wide this gives
                // 348 or 380.
                if (lDrawButtonsVertically) {
                        nWidth = (int) (Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - nAreaEdgeDist - 20 - nWindowBorderSpace);
                }
                else {
                        nWidth = (int) (Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - nAreaEdgeDist - nAreaEdgeDist);
                }
                // The heading uses an 11-point italic, underlined font and is sized from its
                // measured text, plus 30 pixels of width.
                if (!Functions.Empty (cHeadingText)) {
                        Font oFont;
                        Dimension oDimension;
                        FixedText oHeadingFT;
                        oFont = new Font(11);
                        oFont.Italic = true;
                        oFont.Underline = true;
                        oDimension = ProjectLibrary.Functions.GetDisplayTextSize(cHeadingText, oFont);
                        // The image area starts at y 52 and ends 10 pixels short of the heading's
                        // y. For a canvas 300 high and text 15 high, the height is 300 - 15 - 5 -
                        // 62 = 218, so the image spans 52 to 270 and the heading sits at 280.
                        nTextHeight = (int) (Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - oDimension.Height - 5 - 62);
                        oHeadingFT = new FixedText(__Usual.op_Implicit(this), -1, new Point(nAreaEdgeDist, Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - oDimension.Height - 5), new Dimension(oDimension.Width + 30, oDimension.Height), cHeadingText);
                        oHeadingFT.ControlFont = oFont;
                        oHeadingFT.Show();
                } else {
                        // Without a heading the image area spans from 52 to the canvas height
                        // minus 10.
                        nTextHeight = (int) (Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 62);
                }
                // The image control sits above the description line (y 32) and the note edit (y
                // 10). ImageFit is set so pictures are scaled to the control.
                this.oImgControl = new FabImageControl(this, -1, new Point(nAreaEdgeDist, 52), new Dimension(nWidth, nTextHeight));
                this.oImgControl.OwnerAlignment = 1408u;
                oImgControl.ImageFit = true;
                // The no-image text starts at y 10 and is 42 pixels taller than the image control,
                // so it covers the edit, description and image area. RefreshImageInfo shows either
                // it or those three controls.
                this.oNoImageFT = new FixedText(__Usual.op_Implicit(this), -1, new Point(nAreaEdgeDist, 10), new Dimension(nWidth, nTextHeight + 42));
                this.oNoImageFT.SetDrawStyle(4u, true);
                this.oNoImageFT.SetDrawStyle(1u, true);
                this.oNoImageFT.OwnerAlignment = 1408u;
                this.oNoImageFT.TextValue = Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_IMAGES_LOADED");
                // One-line description of the selected picture. SelectImage fills it with the
                // picture number, count, date and user.
                this.oImageDescFT = new FixedText(__Usual.op_Implicit(this), -1, new Point(nAreaEdgeDist, 32), new Dimension(nWidth, 20));
                this.oImageDescFT.SetDrawStyle(32u, true);
                this.oImageDescFT.SetDrawStyle(8u, true);
                this.oImageDescFT.OwnerAlignment = 5248u;
                // The edit for the selected picture's note. Its changes go to the owner through
                // EditChange, and its text is copied into Note by SelectImage and Save.
                this.oSLE = new SingleLineEdit(__Usual.op_Implicit(this), -1, new Point(nAreaEdgeDist, 10), new Dimension(nWidth, 20), 128u);
                this.oSLE.OwnerAlignment = 5248u;
                oSLE.SetCueBanner(Torvoza.Galtenix.Language.Language.GetLang("LANG_COMMENT"));
                txtpoints = new __Array();
                // First button position. A column starts at the right edge and grows downward in
                // y. A row starts far enough left for ten buttons: on a canvas 400 wide that is
                // 400 - 10 - 26 * 10 = 130.
                if (lDrawButtonsVertically) {
                        x = (int) (Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - nButtonSize - nAreaEdgeDist);
                } else {
                        x = (int) (Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - nAreaEdgeDist - ((nButtonSize + nSpace) * 10));
                }
                y = (int) (Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - nButtonSize - 10);
                // Ten positions 26 pixels apart, moving down in y for a column or right in x for a
                // row. On a canvas 400 wide the row runs from x 130 to 364, and its last button
                // ends at 386.
                for (i = 1; i <= 10; i++) {
                        Functions.AAdd(txtpoints, (__Usual) (new Point(x, y)));
                        if (lDrawButtonsVertically) {
                                y -= (nButtonSize + nSpace);
                        } else {
                                x += (nButtonSize + nSpace);
                        }
                }
                // The positions are used in a fixed order: next, previous, rotate, up, down,
                // delete, upload, copy, save, full size. Each HyperLabel carries the name of the
                // matching method in this class.
                this.oNextPB = new PushButton(__Usual.op_Implicit(this), -1, txtpoints[0], new Dimension(nButtonSize, nButtonSize));
                this.oNextPB.HyperLabel = new HyperLabel(new __Symbol("NEXTIMAGE"), "");
                this.oNextPB.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_NEXT_IMAGE");
                this.oNextPB.Image = new Icon(new Resource_IDT_BLUE_ARROW_RIGHT(), __Usual._NIL, nFullSizePointSize, nFullSizePointSize);
                this.oNextPB.OwnerAlignment = 16512u;
                this.oNextPB.Show();
                this.oPrevPB = new PushButton(__Usual.op_Implicit(this), -1, txtpoints[1], new Dimension(nButtonSize, nButtonSize));
                this.oPrevPB.HyperLabel = new HyperLabel(new __Symbol("PREVIOUSIMAGE"), "");
                this.oPrevPB.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_PREVIOUS_IMAGE");
                this.oPrevPB.Image = new Icon(new Resource_IDT_BLUE_ARROW_LEFT(), __Usual._NIL, nFullSizePointSize, nFullSizePointSize);
                this.oPrevPB.OwnerAlignment = 16512u;
                this.oPrevPB.Show();
                this.oRotate = new PushButton(__Usual.op_Implicit(this), -1, txtpoints[2], new Dimension(nButtonSize, nButtonSize));
                this.oRotate.HyperLabel = new HyperLabel(new __Symbol("ROTATE"), "");
                this.oRotate.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_ROTATE");
                this.oRotate.Image = new Icon(new Resource_IDT_BLUE_BRING_TO_FRONT(), __Usual._NIL, nFullSizePointSize, nFullSizePointSize);
                this.oRotate.OwnerAlignment = 16512u;
                this.oRotate.Show();

                this.oMoveImagePositionUpPB = new PushButton(__Usual.op_Implicit(this), -1, txtpoints[3], new Dimension(nButtonSize, nButtonSize));
                this.oMoveImagePositionUpPB.HyperLabel = new HyperLabel(new __Symbol("MOVEIMAGEPOSITIONUP"), "");
                this.oMoveImagePositionUpPB.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_MOVE_IMAGE_POSITION_UP");
                this.oMoveImagePositionUpPB.Image = new Icon(new Resource_IDT_ARROW_UP_BLUE(), __Usual._NIL, nFullSizePointSize, nFullSizePointSize);
                this.oMoveImagePositionUpPB.OwnerAlignment = 16512u;
                this.oMoveImagePositionUpPB.Show();
                this.oMoveImagePositionDownPB = new PushButton(__Usual.op_Implicit(this), -1, txtpoints[4], new Dimension(nButtonSize, nButtonSize));
                this.oMoveImagePositionDownPB.HyperLabel = new HyperLabel(new __Symbol("MOVEIMAGEPOSITIONDOWN"), "");
                this.oMoveImagePositionDownPB.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_MOVE_IMAGE_POSITION_DOWN");
                this.oMoveImagePositionDownPB.Image = new Icon(new Resource_IDT_ARROW_DOWN_BLUE(), __Usual._NIL, nFullSizePointSize, nFullSizePointSize);
                this.oMoveImagePositionDownPB.OwnerAlignment = 16512u;
                this.oMoveImagePositionDownPB.Show();
                this.oDelPB = new PushButton(__Usual.op_Implicit(this), -1, txtpoints[5], new Dimension(nButtonSize, nButtonSize));
                this.oDelPB.HyperLabel = new HyperLabel(new __Symbol("DELETEIMAGE"), "");
                this.oDelPB.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_SELECTED_IMAGE");
                this.oDelPB.Image = new Icon(new Resource_IDT_X(), __Usual._NIL, nFullSizePointSize, nFullSizePointSize);
                this.oDelPB.OwnerAlignment = 16512u;
                this.oDelPB.Show();
                this.oUploadPB = new PushButton(__Usual.op_Implicit(this), -1, txtpoints[6], new Dimension(nButtonSize, nButtonSize));
                this.oUploadPB.HyperLabel = new HyperLabel(new __Symbol("ADDIMAGE"), "");
                this.oUploadPB.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_UPLOAD_IMAGES");
                this.oUploadPB.Image = new Icon(new Resource_IDT_UPLOAD(), __Usual._NIL, nFullSizePointSize, nFullSizePointSize);
                this.oUploadPB.OwnerAlignment = 16512u;
                this.oUploadPB.Show();
                this.oCopyPB = new PushButton(__Usual.op_Implicit(this), -1, txtpoints[7], new Dimension(nButtonSize, nButtonSize));
                this.oCopyPB.HyperLabel = new HyperLabel(new __Symbol("COPYIMAGE"), "");
                this.oCopyPB.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY");
                this.oCopyPB.Image = new Icon(new Resource_IDT_COPY(), __Usual._NIL, nFullSizePointSize, nFullSizePointSize);
                this.oCopyPB.OwnerAlignment = 16512u;
                this.oCopyPB.Show();
                this.oSavePB = new PushButton(__Usual.op_Implicit(this), -1, txtpoints[8], new Dimension(nButtonSize, nButtonSize));
                this.oSavePB.HyperLabel = new HyperLabel(new __Symbol("SAVEIMAGE"), "");
                this.oSavePB.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE");
                this.oSavePB.Image = new Icon(new Resource_IDT_DISC_BLUE(), __Usual._NIL, nFullSizePointSize, nFullSizePointSize);
                this.oSavePB.OwnerAlignment = 16512u;
                this.oSavePB.Show();
                this.oFullSizePB = new PushButton(__Usual.op_Implicit(this), -1, txtpoints[9], new Dimension(nButtonSize, nButtonSize));
                this.oFullSizePB.HyperLabel = new HyperLabel(new __Symbol("SHOWIMAGEFULLSIZE"), "");
                this.oFullSizePB.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_IMAGE_FULL_SIZE");
                this.oFullSizePB.Image = new Icon(new Resource_IDT_ZOOM_FULL(), __Usual._NIL, nFullSizePointSize, nFullSizePointSize);
                this.oFullSizePB.OwnerAlignment = 16512u;
                this.oFullSizePB.Show();
                // lControlsDrawn is set before the controls are refreshed so that a later change of
                // read-only state can refresh these controls.
                lControlsDrawn = true;
                // Files may be dropped onto the page only when it is not read-only. SetReadOnly
                // updates this setting later.
                this.EnableDragDropClient(!lIsReadOnly);
                // Sets control visibility and button states for whatever aImages holds at this
                // point.
                RefreshImageInfo();
                // The context menu offers eight of the buttons; rotate and save have no menu item.
                oCtxMen = new ContextMenu(new __Array(), __Usual.op_Implicit(oProject), 3);
                // Each AddItem result is paired with the button it stands for, so MenuInit can
                // mirror the button states onto the menu items.
                aContextMenuIdButtonMap = new __Array();
                Functions.AAdd(aContextMenuIdButtonMap, (__Usual) new __Array(new __Usual[]{oCtxMen.AddItem(Torvoza.Galtenix.Language.Language.GetLang("LANG_NEXT_IMAGE"), new __Symbol("NEXTIMAGE"), 3, false), (__Usual) (this.oNextPB)}));
                Functions.AAdd(aContextMenuIdButtonMap, (__Usual) new __Array(new __Usual[]{oCtxMen.AddItem(Torvoza.Galtenix.Language.Language.GetLang("LANG_PREVIOUS_IMAGE"), new __Symbol("PREVIOUSIMAGE"), 3, false), (__Usual) (this.oPrevPB)}));
                Functions.AAdd(aContextMenuIdButtonMap, (__Usual) new __Array(new __Usual[]{oCtxMen.AddItem(Torvoza.Galtenix.Language.Language.GetLang("LANG_MOVE_IMAGE_POSITION_UP"), new __Symbol("MOVEIMAGEPOSITIONUP"), 1, false), (__Usual) (this.oMoveImagePositionUpPB)}));
                Functions.AAdd(aContextMenuIdButtonMap, (__Usual) new __Array(new __Usual[]{oCtxMen.AddItem(Torvoza.Galtenix.Language.Language.GetLang("LANG_MOVE_IMAGE_POSITION_DOWN"), new __Symbol("MOVEIMAGEPOSITIONDOWN"), 1, false), (__Usual) (this.oMoveImagePositionDownPB)}));
                Functions.AAdd(aContextMenuIdButtonMap, (__Usual) new __Array(new __Usual[]{oCtxMen.AddItem(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_SELECTED_IMAGE"), new __Symbol("DELETEIMAGE"), 1, false), (__Usual) (this.oDelPB)}));
                Functions.AAdd(aContextMenuIdButtonMap, (__Usual) new __Array(new __Usual[]{oCtxMen.AddItem(Torvoza.Galtenix.Language.Language.GetLang("LANG_UPLOAD_IMAGES"), new __Symbol("ADDIMAGE"), 1, false), (__Usual) (this.oUploadPB)}));
                Functions.AAdd(aContextMenuIdButtonMap, (__Usual) new __Array(new __Usual[]{oCtxMen.AddItem(Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY"), new __Symbol("COPYIMAGE"), 3, false), (__Usual) (this.oCopyPB)}));
                Functions.AAdd(aContextMenuIdButtonMap, (__Usual) new __Array(new __Usual[]{oCtxMen.AddItem(Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_IMAGE_FULL_SIZE"), new __Symbol("SHOWIMAGEFULLSIZE"), 3, false), (__Usual) (this.oFullSizePB)}));
                // The menu is attached only after all items and map entries exist.
                this.ContextMenu = oCtxMen;
                return;
        }

        /// <summary>
        /// Collects the names of all files dropped on the page into an array and adds them as
        /// pictures through _AddImages.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[]{"oDragEvent"})] 
        public override __Usual Drop(params __Usual[] a) {
                __Usual oDragEvent = default(__Usual);
                __Usual nDropped;
                int i;
                __Array aFiles;
                if (a != null && a.Length > 0) oDragEvent = a[0];
                nDropped = Functions.IVarGet(__Usual.ToObject(oDragEvent), "FileCount");
                aFiles = new __Array();
                // Files are numbered from 1 to FileCount in the drag event; a count of 0 gives an
                // empty array.
                for (i = 1; !((__Usual) i > nDropped); i++) {
                        Functions.AAdd(aFiles, Functions.Send(oDragEvent, (__Usual) new __Symbol("FILENAME"), (__Usual) i));
                }
                _AddImages((__Usual) aFiles);
                return __Usual._NIL;
        }
        /// <summary>
        /// Tells the owner that the note was edited, by sending it NOTIFY with the EDITED symbol,
        /// when the change comes from the note edit and notifications are on.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[]{"oE"})] 
        public override __Usual EditChange(params __Usual[] a) {
                __Usual oE = default(__Usual);
                if (a != null && a.Length > 0) oE = a[0];
                // Changes to other controls are ignored, and so are changes made while SelectImage
                // has lNotify cleared.
                if (Functions.IVarGet(__Usual.ToObject(oE), "Control") == (__Usual) (this.oSLE) && lNotify) {
                        var aArgs = new __Usual[3];
                        aArgs[0] = Owner;

                        aArgs[1] = new __Symbol("NOTIFY");
                        aArgs[2] = new __Symbol("EDITED");
                        
                        // The array holds the receiver, the message and its argument, in that
                        // order.
                        Functions.Send(aArgs);
                }
                return __Usual._NIL;
        }
        /// <summary>
        /// Only read when DrawControls runs, so the heading must be set before the controls are
        /// drawn.
        /// </summary>
        public override string HeadingText {
                        set {
                                cHeadingText = value;
                        }
                }
        /// <summary>
        /// Returns true without loading anything when no field data manager is given. Otherwise it
        /// loads the manager's item.
        /// </summary>
        public override bool Load(Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload) {
                bool RE;
                if (Functions.Empty (__Usual.op_Implicit(oFieldDataManager))) {
                        RE = true;
                }
                else {
                        RE = LoadFromItem(oFieldDataManager.Item, lForceReload);
                }
                return RE;
        }
        /// <summary>
        /// Shows the pictures of the given item. It returns true in every branch, including when
        /// nothing is loaded.
        /// </summary>
        public override bool LoadFromItem(Torvoza.Galtenix.Classes.DBItem oItem, bool lForceReload) {
                bool RE;
                // The same item is not reloaded unless lForceReload is set.
                if (!Functions.Empty (__Usual.op_Implicit(this.oItem)) && this.oItem == oItem && !lForceReload) {
                        RE = true;
                }
                else if (!lControlsDrawn) {
                        // Before DrawControls the item is not even stored, so a later call after
                        // drawing still loads it.
                        RE = true;
                }
                else {
                        this.oItem = oItem;
                        // An empty item gives an empty list, which makes RefreshImageInfo show the
                        // no-image text.
                        if (Functions.Empty (__Usual.op_Implicit(this.oItem))) {
                                aImages = new __Array();
                        }
                        else {
                                aImages = this.oItem.Images;
                        }
                        RefreshImageInfo();
                        // The first picture is selected only when there is one; SelectImage would
                        // reject an empty list.
                        if (Functions.ALen(aImages) != 0) {
                                SelectImage(1);
                        }
                        RE = true;
                }
                return RE;
        }
        /// <summary>
        /// Returns a new array of the pictures whose Editable flag is false, in list order.
        /// RefreshMoveButtons uses its length to limit how far up a picture may move.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override __Array ReadonlyImages(params __Usual[] a) {
                __Array RE;
                __Array aReadonlyImages;
                int nCount;
                int i;
                Torvoza.Galtenix.Classes.DBItemPicture oImg;
                aReadonlyImages = new __Array();
                nCount = (int) (Functions.ALen(aImages));
                for (i = 1; i <= nCount; i++) {
                        oImg = ((Torvoza.Galtenix.Classes.DBItemPicture) (__Usual.ToObject((aImages)[i - 1])));
                        if (!oImg.Editable) {
                                Functions.AAdd(aReadonlyImages, __Usual.op_Implicit((oImg)));
                        }
                }
                RE = aReadonlyImages;
                return RE;
        }
        /// <summary>
        /// Number of elements in aImages.
        /// </summary>
        public override int NumberOfImages {
                        get {
                                int nCount;
                                nCount = (int) (Functions.ALen(aImages));
                                return nCount;
                        }
                }
        /// <summary>
        /// Steps to the previous picture and wraps from the first to the last.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override void PreviousImage(params __Usual[] a) {
                if (nSelectedImage == 1) {
                        SelectImage((int) (Functions.ALen(aImages)));
                }
                else {
                        SelectImage(nSelectedImage - 1);
                }
                return;
        }
        /// <summary>
        /// Sets which controls are visible and which buttons are enabled from the picture count and
        /// the read-only flag. It needs the controls built by DrawControls.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override void RefreshImageInfo(params __Usual[] a) {
                uint imgcount;
                imgcount = Functions.ALen(aImages);
                if (imgcount != 0) {
                        oImgControl.Show();
                        oImageDescFT.Show();
                        oNoImageFT.Hide();
                        oSLE.Show();
                        oSavePB.Enable();
                        oCopyPB.Enable();
                        oFullSizePB.Enable();
                        // Per-picture Editable is not considered here. SelectImage adjusts the
                        // note edit, delete and rotate for the selected picture.
                        if (!lIsReadOnly) {
                                oSLE.Enable();
                                oDelPB.Enable();
                                oRotate.Enable();
                        }
                        else {
                                oSLE.Disable();
                                oDelPB.Disable();
                                oRotate.Disable();
                        }
                }
                else {
                        // The image is cleared before hiding, so the control keeps no picture from
                        // an earlier item or a deleted picture.
                        oImgControl.Image = null;
                        oImgControl.Hide();
                        oImageDescFT.Hide();
                        oSLE.Hide();
                        oNoImageFT.Show();
                        oSavePB.Disable();
                        oCopyPB.Disable();
                        oFullSizePB.Disable();
                        oDelPB.Disable();
                        oRotate.Disable();
                }
                // Next and previous need at least two pictures.
                if (imgcount > 1) {
                        oNextPB.Enable();
                        oPrevPB.Enable();
                }
                else {
                        oNextPB.Disable();
                        oPrevPB.Disable();
                }
                // The move buttons depend on the selection as well as the count, so they are set
                // separately.
                RefreshMoveButtons();
                // Upload depends only on the read-only flag, so pictures can be added to an empty
                // list.
                if (lIsReadOnly) {
                        oUploadPB.Disable();
                }
                else {
                        oUploadPB.Enable();
                }
                return;
        }
        /// <summary>
        /// Opens a separate window showing the picture from the image control, using the project's
        /// shell window as parent and passing Copy(0) of the image. Nothing opens if the control is
        /// empty or its image is not valid.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override void ShowImageFullSize(params __Usual[] a) {
                FabPaintLib oImage;
                oImage = ((FabPaintLib) (oImgControl.Image));
                if (!Functions.Empty (__Usual.op_Implicit(oImage)) && oImage.IsValid) {
                        var oImageWindow = new ImageWindow(oProject.ShellWindow, oImage.Copy(0));
                        oImageWindow.Show();
                }
                return;
        }
        /// <summary>
        /// Enables the up and down buttons only where the selected picture can move. Both need more
        /// than one picture, a page that is not read-only, and an editable selected picture.
        /// </summary>
        private void RefreshMoveButtons() {
                bool lValidButtonMove;
                int nImageCount;
                nImageCount = (int) Functions.ALen(aImages);
                lValidButtonMove = (nImageCount > 1 && !lIsReadOnly);
                // A non-editable selected picture can move in neither direction.
                if (!Functions.Empty (__Usual.op_Implicit(oSelectedImage)) && !oSelectedImage.Editable) {
                        lValidButtonMove = false;
                }
                // Up requires the index to lie past the count of non-editable pictures plus one.
                // With 2 non-editable pictures, Up is enabled only from index 4, so pictures
                // cannot move into the first slots.
                if (lValidButtonMove && nSelectedImage > (int) (Functions.ALen(ReadonlyImages()) + 1)) {
                        this.oMoveImagePositionUpPB.Enable();
                }
                else {
                        this.oMoveImagePositionUpPB.Disable();
                }
                // Down requires a picture after the selected one.
                if (lValidButtonMove && nSelectedImage < nImageCount) {
                        this.oMoveImagePositionDownPB.Enable();
                }
                else {
                        this.oMoveImagePositionDownPB.Disable();
                }
                return;
        }
        /// <summary>
        /// Turns the selected picture by -90 degrees, stores it back in the picture, and reselects
        /// the same index so the control shows the result.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override void Rotate(params __Usual[] a) {
                FabPaintLib oFab;
                this.oPointer = (new Vulcan.VO.Pointer(5));
                if (Functions.Empty (__Usual.op_Implicit(oSelectedImage))) {
                        return;
                }
                else {
                        // The picture's image is rotated and then handed to UpdateImage.
                        oFab = oSelectedImage.GetImage();
                        oFab.RotateDeg( -90, 0);
                        oSelectedImage.UpdateImage(oFab);
                        SelectImage(nSelectedImage);
                }
                this.oPointer = (new Vulcan.VO.Pointer(6));
                return;
        }
        /// <summary>
        /// Saves the base page, then the note of the selected picture and every picture in the
        /// list. It returns true whatever happens.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })] 
        public override bool Save(params __Usual[] a) {
                base.Save();
                // Only the selected picture's note is taken from the edit here; other pictures got
                // theirs when SelectImage moved away from them.
                if (!Functions.Empty (__Usual.op_Implicit(oSelectedImage))) {
                        oSelectedImage.Note = (string) (oSLE.TextValue);
                        // SAVE is sent to every picture in aImages, not just the selected one.
                        Functions.ASend(aImages, "SAVE");
                }
                return true;
        }
        /// <summary>
        /// Shows the picture at the given 1-based index and makes it the selected one. Before
        /// switching, it stores the edit text in the previously selected picture's note. An empty
        /// list is rejected with a debug message.
        /// </summary>
        public override void SelectImage(int nIndex) {
                uint nCount;
                FabPaintLib oFab;
                Torvoza.Galtenix.Classes.DBItemPicture oImg;
                nCount = Functions.ALen(aImages);
                if (nCount == 0) {
                        Library.Functions.DebugOutput("ERROR. No images in list. Not selecting");
                        return;
                }
                else if (nIndex <= 0 || nIndex > (int) (nCount)) {
                        // An out-of-range index is not rejected but replaced with 1. With 3
                        // pictures, index 5 or 0 selects the first.
                        Library.Functions.DebugOutput("ERROR. Index out of bounds: Setting 1. Got: " + Functions.AsString(nIndex));
                        nIndex = 1;
                }
                // Saves the current edit text to the outgoing picture's note first, so a comment
                // typed before switching is kept.
                if (!Functions.Empty (__Usual.op_Implicit(oSelectedImage))) {
                        oSelectedImage.Note = (string) (oSLE.TextValue);
                }
                oImg = ((Torvoza.Galtenix.Classes.DBItemPicture) (__Usual.ToObject((aImages)[nIndex - 1])));
                oFab = oImg.GetImage();
                // If the image cannot be read, the old selection stays, although its note has
                // already been updated.
                if (oFab == null) {
                        return;
                }
                oImgControl.Image = oFab;
                oSelectedImage = oImg;
                nSelectedImage = nIndex;
                // Called after both selection fields are set, because the move buttons read them.
                this.RefreshMoveButtons();
                this.oImageDescFT.TextValue = Torvoza.Galtenix.Language.Language.GetLang("LANG_PICTURE") + " " + nSelectedImage + " " +
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_OF") + " " + nCount + ": " + Torvoza.Galtenix.Language.Language.GetLang("LANG_DATE") + ": " + oSelectedImage.Time + " " +
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_USER") + ": " + oSelectedImage.User;
                // Notification is off while the note is copied into the edit, so EditChange does
                // not report it as a user change. It is turned back on at the end.
                lNotify = false;
                oSLE.TextValue = oSelectedImage.Note;
                // A read-only page or a non-editable picture disables delete, note editing and
                // rotation for this picture only.
                if (lIsReadOnly || !oSelectedImage.Editable) {
                        oDelPB.Disable();
                        oSLE.Disable();
                        oRotate.Disable();
                }
                else {
                        oDelPB.Enable();
                        oSLE.Enable();
                        oRotate.Enable();
                }
                lNotify = true;
                return;
        }
        /// <summary>
        /// Switches the page between editable and read-only. It does nothing when the value does
        /// not change.
        /// </summary>
        public override void SetReadOnly(bool lValue) {
                if (lIsReadOnly == lValue) {
                        return;
                }
                else {
                        // Drag-and-drop follows the editable state, matching the setting made in
                        // DrawControls.
                        this.EnableDragDropClient(!lValue);
                        lIsReadOnly = lValue;
                        // Before DrawControls the controls do not exist; the new flag is then
                        // applied when DrawControls refreshes them.
                        if (lControlsDrawn) {
                                RefreshImageInfo();
                        }
                }
                
                return;
        }
}
