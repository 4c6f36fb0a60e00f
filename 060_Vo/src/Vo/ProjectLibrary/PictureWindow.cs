/*
 * Shows the pictures of one database item on a tab page, one at a time, with a comment field for
 * each picture and ten buttons for browsing, reordering, rotating, adding, deleting, copying,
 * saving and full-size viewing. DrawControls must run first: it builds every control and sets
 * lControlsDrawn, and LoadFromItem does nothing until that flag is set. LoadFromItem fills aImages
 * from the item. SelectImage then shows one entry and keeps nSelectedImage, oSelectedImage and the
 * comment field in step. Adding, deleting and moving renumber and save every picture's Position
 * from its array slot, then call RefreshImageInfo and SelectImage.
 */
using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;
using Vulcan;
using Vulcan.VO;


using System;
using Torvoza.Galtenix.Classes;
using Languages;
using EvmeTro;
using EvmeTro_Control;
using ProjectLibrary;

namespace Vo.ProjectLibrary
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class PictureWindow : TabDialogPage
    {
    	/// <summary>
    	/// VO's Init(oOwner, oProject): the project its pictures are stored and shown through; edits of the comment
    	/// are reported to the owner. Nothing hands in a custom background: the pictures keep the page's.
    	/// </summary>
    	public PictureWindow(params Vulcan.__Usual[] args) : base(args)
    	{
    	    // With fewer than two arguments, or a second argument that is not a Project, oProject
    	    // stays null; DrawControls passes it to the context menu and ShowImageFullSize reads
    	    // its ShellWindow.
    	    oProject = args.Length > 1 ? Vulcan.__Usual.ToObject(args[1]) as Torvoza.Galtenix.Classes.Project : null;
    	    // Starting with notification on lets the first user edit in the comment field reach
    	    // the owner; only SelectImage clears the flag, and only while it fills the field
    	    // itself.
    	    lNotify = true;
    	}
        /// <summary>
        /// Win32 open-file dialog flags, passed one at a time to SetStyle in AddImage: multiple
        /// selection, no read-only check box, Explorer-style dialog.
        /// </summary>
        private const uint OFN_HIDEREADONLY = 0x00000004;
        private const uint OFN_ALLOWMULTISELECT = 0x00000200;
        private const uint OFN_EXPLORER = 0x00080000;

        /// <summary>
        /// Win32 DrawText format flags handed to SetDrawStyle: the no-image label is centred both
        /// ways, and the description is a single line aligned to the bottom of its box.
        /// </summary>
        private const uint DT_CENTER = 0x00000001;
        private const uint DT_VCENTER = 0x00000004;
        private const uint DT_BOTTOM = 0x00000008;
        private const uint DT_SINGLELINE = 0x00000020;

        /// <summary>
        /// Values for OwnerAlignment: ALL is set on the image control and the no-image label, TOP
        /// on the description and the comment field, BOTTOMRIGHT on every button.
        /// </summary>
        private const uint ALIGN_ALL = 1408;
        private const uint ALIGN_TOP = 5248;
        private const uint ALIGN_BOTTOMRIGHT = 16512;

        protected Torvoza.Galtenix.Classes.Project oProject;

        /// <summary>
        /// Item whose pictures are shown; only LoadFromItem sets it, and _AddImages refuses to add
        /// while it is empty.
        /// </summary>
        protected DBItem oItem;

        /// <summary>
        /// Declared as the paint-library control but created as FabImageControl in DrawControls;
        /// its Image is the bitmap on screen, which SelectImage destroys before showing the next
        /// one and which CopyImage, SaveImage and ShowImageFullSize read.
        /// </summary>
        protected FabPaintLibCtrl oImgControl;

        /// <summary>
        /// Label shown in place of the picture, description and comment field whenever aImages is
        /// empty.
        /// </summary>
        protected Vulcan.VO.FixedText oNoImageFT;

        /// <summary>
        /// Line reading picture n of count with date and user; SelectImage rewrites it.
        /// </summary>
        protected Vulcan.VO.FixedText oImageDescFT;

        /// <summary>
        /// Comment field for the selected picture; SelectImage writes its text to that picture's
        /// Note before switching, and Save does the same.
        /// </summary>
        protected Vulcan.VO.SingleLineEdit oSLE;

        /// <summary>
        /// Pictures of oItem in display order; RepositionImages writes each entry's 1-based slot
        /// back as its Position, so any reordering of this array must be followed by renumbering.
        /// </summary>
        protected Vulcan.__Array aImages;

        /// <summary>
        /// 1-based slot in aImages of the picture on screen, 0 until SelectImage first succeeds;
        /// NextImage, PreviousImage, the moves and RefreshMoveButtons read it.
        /// </summary>
        protected int nSelectedImage;

        /// <summary>
        /// Picture at slot nSelectedImage; it stays set to the last picture shown, and Save and
        /// SelectImage write the comment field into it.
        /// </summary>
        protected DBItemPicture oSelectedImage;

        /// <summary>
        /// Page-wide read-only flag set through SetReadOnly; it disables upload, delete, rotate,
        /// moves, comment editing and drag-and-drop.
        /// </summary>
        protected bool lIsReadOnly;

        /// <summary>
        /// Rows of {context menu item id, push button}, filled at the end of DrawControls; MenuInit
        /// copies each button's enabled state onto its menu item.
        /// </summary>
        protected Vulcan.__Array aContextMenuIdButtonMap;

        /// <summary>
        /// While false, EditChange does not tell the owner about changes in the comment field.
        /// </summary>
        protected bool lNotify;

        /// <summary>
        /// Only DrawControls reads this, so the setter has to be called before the controls are
        /// drawn.
        /// </summary>
        protected bool lDrawButtonsVertically;

        /// <summary>
        /// Optional heading; when it is empty DrawControls adds no heading and gives that height to
        /// the picture.
        /// </summary>
        protected string cHeadingText;

        /// <summary>
        /// Toolbar buttons created in DrawControls; the HyperLabel symbol of each carries the name
        /// of one of this class's methods, such as NEXTIMAGE for NextImage, and RefreshImageInfo,
        /// RefreshMoveButtons and SelectImage switch them on and off.
        /// </summary>
        protected Vulcan.VO.PushButton oNextPB;

        protected Vulcan.VO.PushButton oPrevPB;

        protected Vulcan.VO.PushButton oDelPB;

        protected Vulcan.VO.PushButton oCopyPB;

        protected Vulcan.VO.PushButton oFullSizePB;

        protected Vulcan.VO.PushButton oUploadPB;

        protected Vulcan.VO.PushButton oSavePB;

        protected Vulcan.VO.PushButton oRotate;

        protected Vulcan.VO.PushButton oMoveImagePositionUpPB;

        protected Vulcan.VO.PushButton oMoveImagePositionDownPB;

        /// <summary>
        /// When non-empty, DrawControls applies this brush as the background of the heading, the
        /// image control, the no-image label and the description.
        /// </summary>
        protected Vulcan.VO.Brush oCustomBackground;

        /// <summary>
        /// Stores each file of the array aFiles as a new picture of oItem and appends it to
        /// aImages, numbering positions on from the current highest. A file whose InsertImage fails
        /// gets an error box and its position number stays unused: with highest position 3 and
        /// files a, b and c where b fails, a gets 4 and c gets 6. aFiles must hold an array;
        /// AddImage and Drop always wrap names in one.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "aFiles" })]
        public virtual void _AddImages(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual aFiles = default(Vulcan.__Usual);
            // Under the Clipper calling convention the parameter arrives in args, and a missing
            // one stays the default usual.
            if(args != null && args.Length > 0)
            {
                aFiles = args[0];
            }

            // Without an item there is nothing to link pictures to, so only a debug message is
            // written and the page is unchanged.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oItem)))
            {
                global::Library.Functions.DebugOutput(new Vulcan.__Usual[] {"ERROR: Empty item - unable to add image!"});
            }
            else
            {
                global::Library.Functions.ShowWaitCursor();

                int i;

                Torvoza.Galtenix.Classes.DBItemPicture oImage;

                // get highest position from current image-array
                int nMaxPosition = GetMaxPosition(aImages);

                // ALen counts the files; the loop below runs from 1 and reads element i - 1
                // through the zero-based __GetElement.
                int nFileCount = (int)VulcanRTFuncs.Functions.ALen((Vulcan.__Array) aFiles);
                i = 1;

                for (; i <= nFileCount; i++)
                {
                    // Every file gets a fresh picture object from the item, even one whose insert
                    // fails below.
                    oImage = oItem.NewImageObject;

                    // increase position for every new image by one
                    oImage.Position = nMaxPosition + i;

                    // insert image value pair into value-table and link new value id to the image-object and the item-object
                    if (oImage.InsertImage(new Vulcan.__Usual[] {
                            ((Vulcan.__Array) aFiles).__GetElement(i - 1), 
                            oImage._GetItemId(oItem)
                            }))
                    {
                        // Only stored pictures join aImages, so the array can grow by fewer
                        // entries than files given.
                        VulcanRTFuncs.Functions.AAdd(aImages, Vulcan.__Usual.op_Implicit((object)oImage));
                    }
                    else
                    {
                        // error saving image to file
                        new Vulcan.VO.ErrorBox(new Vulcan.__Usual[] {
                                Vulcan.__Usual._NIL, 
                                Language.GetLang("LANG_ERROR_LOADING_IMAGE_FILE") + ": " + ((Vulcan.__Array) aFiles).__GetElement(i - 1)
                                }).Show();
                    }
                }

                // RefreshImageInfo enables delete, rotate and the comment field for the whole
                // page; SelectImage, called after it, narrows that to what the chosen picture
                // allows, so this order has to stay.
                RefreshImageInfo();

                // Shows the last entry, which is the last picture added when any insert succeeded;
                // if aImages is still empty, SelectImage only logs an error.
                SelectImage((int)VulcanRTFuncs.Functions.ALen(aImages));

                global::Library.Functions.ShowNormalCursor();
            }
        }

        /// <summary>
        /// Returns the largest Position in the array, or 0 for an empty one: positions 1, 3 and 2
        /// give 3, so the next new picture gets 4. Every element is cast to DBItemPicture before
        /// its Position is read.
        /// </summary>
        private int GetMaxPosition(Vulcan.__Array aImageArray)
        {
            int nResult;

            int i;

            int nCount;

            Torvoza.Galtenix.Classes.DBItemPicture oImage;

            int nMaxPosition = 0;
            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) aImageArray))
            {
                nResult = nMaxPosition;
            }
            else
            {
                nCount = (int)VulcanRTFuncs.Functions.ALen(aImageArray);

                i = 1;
                for (; i <= nCount; i++)
                {
                    oImage = (Torvoza.Galtenix.Classes.DBItemPicture)Vulcan.__Usual.ToObject(aImageArray.__GetElement(i - 1));

                    if (oImage.Position > nMaxPosition)
                    {
                        nMaxPosition = oImage.Position;
                    }
                }

                nResult = nMaxPosition;
            }
            return nResult;
        }

        /// <summary>
        /// Asks for one or more picture files through an open dialog filtered to common image
        /// extensions and passes them to _AddImages; cancelling leaves FileName empty and nothing
        /// happens.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void AddImage(params Vulcan.__Usual[] args)
        {
            Vulcan.VO.OpenDialog oDialog = new Vulcan.VO.OpenDialog(new Vulcan.__Usual[] {
                Vulcan.__Usual.op_Implicit((object)this), 
                "*.JPG;*.JPEG;*.GIF;*.BMP;*.TIFF;*.TIF;*.PNG"});

            ((Vulcan.VO.StandardFileDialog)oDialog).SetFilter(new Vulcan.__Usual[] {
                    "*.JPG;*.JPEG;*.GIF;*.BMP;*.TIFF;*.TIF;*.PNG", 
                    Language.GetLang("LANG_PICTURES")});
            ((Vulcan.VO.StandardFileDialog)oDialog).SetStyle(new Vulcan.__Usual[] {OFN_ALLOWMULTISELECT});
            ((Vulcan.VO.StandardFileDialog)oDialog).SetStyle(new Vulcan.__Usual[] {OFN_HIDEREADONLY});
            ((Vulcan.VO.StandardFileDialog)oDialog).SetStyle(new Vulcan.__Usual[] {OFN_EXPLORER});
            ((Vulcan.VO.StandardFileDialog)oDialog).Show();
            if (VulcanRTFuncs.Functions.Empty(((Vulcan.VO.StandardFileDialog)oDialog).FileName))
            {
            }
            else
            {
                Vulcan.__Array aFiles;

                // A single choice comes back as a string and several as an array, so a string is
                // wrapped in a one-element array, the form _AddImages expects.
                if (VulcanRTFuncs.Functions.IsString(((Vulcan.VO.StandardFileDialog)oDialog).FileName))
                {
                    aFiles = new Vulcan.__Array(new Vulcan.__Usual[] {((Vulcan.VO.StandardFileDialog)oDialog).FileName});
                }
                else
                {
                    aFiles = (Vulcan.__Array)(((Vulcan.VO.StandardFileDialog)oDialog).FileName);
                }

                _AddImages(new Vulcan.__Usual[] {aFiles});
            }
        }

        /// <summary>
        /// Write-only switch between a button column along the right edge and a button row; changes
        /// after DrawControls do not move buttons already drawn.
        /// </summary>
        public virtual bool DrawButtonsVertically
        {
            set
            {
                lDrawButtonsVertically = value;
            }
        }

        /// <summary>
        /// Deletes the selected picture from storage, removes it from aImages, renumbers and saves
        /// the rest, and shows another picture. It dereferences oSelectedImage; RefreshImageInfo
        /// disables the delete button while no picture is shown.
        /// </summary>
        public virtual void DeleteImage()
        {
            global::Library.Functions.ShowWaitCursor();

            oSelectedImage.Delete();
            // ADel shifts the later entries down one slot and leaves NIL in the last one, which
            // the ASize call below cuts off: with A, B and C and B selected, the array becomes A
            // and C.
            VulcanRTFuncs.Functions.ADel(aImages, (uint)nSelectedImage);

            // resize image-array by decreasing it by one element
            VulcanRTFuncs.Functions.ASize(aImages, VulcanRTFuncs.Functions.ALen(aImages) - 1u);

            // The removal leaves a gap in the Positions, here 1 and 3, which RepositionImages
            // turns into 1 and 2 and saves.
            RepositionImages();
            RefreshImageInfo();

            // SelectImage falls back to slot 1 for an out-of-range index and only logs when the
            // array is now empty.
            if (nSelectedImage > 0)
            {
                SelectImage(1);
            }
            else
            {
                SelectImage(nSelectedImage);
            }
            global::Library.Functions.ShowNormalCursor();
        }

        /// <summary>
        /// Swaps the selected picture with the one in the next slot, renumbers and saves all
        /// pictures, and keeps the moved picture selected. Nothing happens when there are no
        /// pictures or the page is read-only.
        /// </summary>
        public virtual void MoveImagePositionDown()
        {
            int nCount;

            bool lSkip;

            int nNewIndex;

            // count of images left in the array
            nCount = (int)VulcanRTFuncs.Functions.ALen(aImages);

            if (nCount == 0)
            {
                lSkip = true;
            }
            else
            {
                lSkip = lIsReadOnly;
            }

            if (lSkip)
            {
                return;
            }

            // if the last image is selected, try to reposition all images (somehow they are sometimes messed up)
            if (nSelectedImage == nCount)
            {
                // reposition only if the position of the image is not the last one
                Torvoza.Galtenix.Classes.DBItemPicture oCurrent = (Torvoza.Galtenix.Classes.DBItemPicture)Vulcan.__Usual.ToObject(aImages.__GetElement(nSelectedImage - 1));

                // A picture in the last slot should have Position equal to the count; any other
                // value means the numbering is off, so the whole list is renumbered in place of a
                // move.
                if (oCurrent.Position != nCount)
                {
                    RepositionImages();
                }
            }
            else
            {
                Torvoza.Galtenix.Classes.DBItemPicture oNext;

                // change the selected image into the next one
                Torvoza.Galtenix.Classes.DBItemPicture oCurrent = (Torvoza.Galtenix.Classes.DBItemPicture)Vulcan.__Usual.ToObject(aImages.__GetElement(nSelectedImage - 1));

                // A Position equal to the count while the slot is not the last means order and
                // numbering disagree, and the move is dropped.
                if (oCurrent.Position == nCount)
                {
                    return;
                }

                // The wait cursor is shown only after the early returns, so every path that shows
                // it also restores it below.
                global::Library.Functions.ShowWaitCursor();

                // Example: with three pictures and slot 2 selected, slots 2 and 3 swap,
                // RepositionImages gives the moved picture Position 3, and slot 3 is selected.
                nNewIndex = nSelectedImage + 1;

                oNext = (Torvoza.Galtenix.Classes.DBItemPicture)Vulcan.__Usual.ToObject(aImages.__GetElement(nNewIndex - 1));

                // each image gets a new position by this operation
                aImages.__SetElement(Vulcan.__Usual.op_Implicit((object)oCurrent), nNewIndex - 1);

                aImages.__SetElement(Vulcan.__Usual.op_Implicit((object)oNext), nSelectedImage - 1);

                // Writes the new slot numbers into Position and saves every picture, so the swap
                // is stored at once.
                RepositionImages();
                RefreshImageInfo();

                // select image at its new position
                SelectImage(nNewIndex);

                global::Library.Functions.ShowNormalCursor();
            }
        }

        /// <summary>
        /// Mirror of MoveImagePositionDown: swaps the selected picture with the one in the previous
        /// slot. With slot 3 selected, that picture moves to slot 2 and Position 2, and the picture
        /// that was there gets 3.
        /// </summary>
        public virtual void MoveImagePositionUp()
        {
            // count of images left in the array
            int nCount = (int)VulcanRTFuncs.Functions.ALen(aImages);

            bool lSkip;

            if (nCount == 0)
            {
                lSkip = true;
            }
            else
            {
                lSkip = lIsReadOnly;
            }

            if (lSkip)
            {
                return;
            }

            int nNewIndex;

            Torvoza.Galtenix.Classes.DBItemPicture oPrevious;

            // if the first image is selected, try to reposition all images (somehow they are sometimes messed up)
            if (nSelectedImage == 1)
            {
                // reposition only if the position of the image is not the first one
                Torvoza.Galtenix.Classes.DBItemPicture oCurrent = (Torvoza.Galtenix.Classes.DBItemPicture)Vulcan.__Usual.ToObject(aImages.__GetElement(nSelectedImage - 1));

                // For the first slot, any Position other than 1 shows the numbering is off, and
                // the list is renumbered in place of a move.
                if (oCurrent.Position != 1)
                {
                    RepositionImages();
                }
            }
            else
            {
                // change the selected image into the previous one
                Torvoza.Galtenix.Classes.DBItemPicture oCurrent = (Torvoza.Galtenix.Classes.DBItemPicture)Vulcan.__Usual.ToObject(aImages.__GetElement(nSelectedImage - 1));

                // A Position of 1 outside the first slot means order and numbering disagree, so
                // the move is dropped.
                if (oCurrent.Position == 1)
                {
                    return;
                }

                global::Library.Functions.ShowWaitCursor();

                // The target slot is at least 1 here, since a selection in slot 1 took the branch
                // above.
                nNewIndex = nSelectedImage - 1;

                oPrevious = (Torvoza.Galtenix.Classes.DBItemPicture)Vulcan.__Usual.ToObject(aImages.__GetElement(nNewIndex - 1));

                // each image gets a new position by this operation
                aImages.__SetElement(Vulcan.__Usual.op_Implicit((object)oCurrent), nNewIndex - 1);

                aImages.__SetElement(Vulcan.__Usual.op_Implicit((object)oPrevious), nSelectedImage - 1);

                RepositionImages();
                RefreshImageInfo();

                // select image at its new position
                SelectImage(nNewIndex);

                global::Library.Functions.ShowNormalCursor();
            }
        }

        /// <summary>
        /// Makes each picture's Position equal its 1-based slot and saves every picture, whether
        /// changed or not: Positions 1, 3 and 4 become 1, 2 and 3. Position and Save are reached by
        /// name at run time, not through the typed class.
        /// </summary>
        private void RepositionImages()
        {
            int i;

            int nCount = (int)VulcanRTFuncs.Functions.ALen(aImages);

            i = 1;
            for (; i <= nCount; i++)
            {
                // if the position of the image is not right, fix it
                if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aImages.__GetElement(i - 1)), "Position") != (Vulcan.__Usual)i)
                {
                    VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(aImages.__GetElement(i - 1)), "Position", (Vulcan.__Usual)i);
                }

                // Save is sent to every picture, including those whose Position was already right.
                VulcanRTFuncs.Functions.__InternalSend(aImages.__GetElement(i - 1), "Save");
            }
        }

        /// <summary>
        /// Copies the bitmap on screen to the clipboard; nothing happens while the control or its
        /// image is empty, as before DrawControls or after RefreshImageInfo clears it for an empty
        /// list.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void CopyImage(params Vulcan.__Usual[] args)
        {
            global::Library.Functions.ShowWaitCursor();

            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oImgControl)) && 
                !VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oImgControl.Image)))
            {
                oImgControl.Image.ToClipboard();
            }

            global::Library.Functions.ShowNormalCursor();
        }

        /// <summary>
        /// Builds every control of the page from the size of CanvasArea, sets lControlsDrawn so
        /// LoadFromItem can start loading, sets drag-and-drop from the read-only flag and builds
        /// the context menu. Width and height are read once here; after that the controls follow
        /// the owner through their OwnerAlignment values.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void DrawControls(params Vulcan.__Usual[] args)
        {
            int nButtonX;

            int nButtonY;

            int nSpacing = 4;

            int nButtonHeight = 22;

            int nButtonWidth = 22;

            int nIconSize = 16;

            int nImageHeight;

            int nMargin = 10;

            int nImageWidth;

            // The button column takes room from the picture: a canvas width W gives W - 52 with
            // the column and W - 20 without, so a width of 600 gives 548 or 580.
            if (lDrawButtonsVertically)
            {
                nImageWidth = (int)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Width") - nMargin - 20 - nButtonWidth);
            }
            else
            {
                nImageWidth = (int)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Width") - nMargin - 10);
            }

            // add headline
            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cHeadingText))
            {
                // An 11-point italic, underlined font; its measured text size sets both the
                // heading box and how much height the picture loses.
                Vulcan.VO.Font oHeadingFont = new Vulcan.VO.Font(new Vulcan.__Usual[] {11});
                oHeadingFont.Italic = true;
                oHeadingFont.Underline = true;

                Vulcan.VO.Dimension oTextSize = global::Library.Functions.GetDisplayTextSize(cHeadingText, oHeadingFont);

                // Example: canvas height 400 and text height 18 give a picture 315 high, from y 52
                // to 367, and the heading at y 377, ten points past the picture's edge.
                nImageHeight = (int)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height") - oTextSize.Height - 5 - 62);

                Vulcan.VO.FixedText oHeadingFT = new Vulcan.VO.FixedText(new Vulcan.__Usual[] {
                        Vulcan.__Usual.op_Implicit((object)this), 
                        - 1, 
                        Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Point(new Vulcan.__Usual[] {nMargin, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height") - oTextSize.Height - 5})), 
                        Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {oTextSize.Width + 30, oTextSize.Height})), 
                        cHeadingText});

                ((Vulcan.VO.TextControl)oHeadingFT).ControlFont = Vulcan.__Usual.op_Implicit((object)oHeadingFont);
                ((Vulcan.VO.Control)oHeadingFT).Show();

                if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oCustomBackground)))
                {
                    ((Vulcan.VO.Control)oHeadingFT).Background = Vulcan.__Usual.op_Implicit((object)oCustomBackground);
                }
            }
            else
            {
                // Without a heading the picture runs from y 52 to 10 short of the canvas height,
                // which makes it 338 high on a 400 canvas.
                nImageHeight = (int)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height") - 62);
            }

            // add image-control
            oImgControl = new FabImageControl(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Point(new Vulcan.__Usual[] {nMargin, 52})), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nImageWidth, nImageHeight}))
                    });
            ((Vulcan.VO.Control)oImgControl).OwnerAlignment = ALIGN_ALL;
            oImgControl.ImageFit = true;

            // add label in case no image is loaded
            oNoImageFT = new Vulcan.VO.FixedText(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Point(new Vulcan.__Usual[] {nMargin, 10})), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nImageWidth, nImageHeight + 42}))});

            ((Vulcan.VO.Control)oNoImageFT).OwnerAlignment = ALIGN_ALL;
            ((Vulcan.VO.TextControl)oNoImageFT).TextValue = Language.GetLang("LANG_NO_IMAGES_LOADED");

            // The no-image label starts at y 10 and is 42 taller than the picture, so it covers
            // the picture, description and comment field area that RefreshImageInfo hides when
            // there are no pictures.
            oNoImageFT.SetDrawStyle(new Vulcan.__Usual[] {DT_VCENTER, true});
            oNoImageFT.SetDrawStyle(new Vulcan.__Usual[] {DT_CENTER, true});

            // add image description above image
            oImageDescFT = new Vulcan.VO.FixedText(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Point(new Vulcan.__Usual[] {nMargin, 32})), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nImageWidth, 20}))});
            ((Vulcan.VO.Control)oImageDescFT).OwnerAlignment = ALIGN_TOP;
            // The description fills y 32 to 52 and ends where the picture starts.
            oImageDescFT.SetDrawStyle(new Vulcan.__Usual[] {DT_SINGLELINE, true});
            oImageDescFT.SetDrawStyle(new Vulcan.__Usual[] {DT_BOTTOM, true});

            // add SLE above image to add a image comment
            oSLE = new Vulcan.VO.SingleLineEdit(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Point(new Vulcan.__Usual[] {nMargin, 10})), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nImageWidth, 20})), 
                    128u});

            ((Vulcan.VO.Control)oSLE).OwnerAlignment = ALIGN_TOP;
            ((Vulcan.VO.TextControl)oSLE).SetCueBanner(new Vulcan.__Usual[] {Language.GetLang("LANG_COMMENT")});

            // The comment field keeps its own background; only the picture, the no-image label and
            // the description take the custom brush.
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oCustomBackground)))
            {
                ((Vulcan.VO.Control)oImgControl).Background = Vulcan.__Usual.op_Implicit((object)oCustomBackground);

                ((Vulcan.VO.Control)oNoImageFT).Background = Vulcan.__Usual.op_Implicit((object)oCustomBackground);

                ((Vulcan.VO.Control)oImageDescFT).Background = Vulcan.__Usual.op_Implicit((object)oCustomBackground);
            }

            // draw buttons
            int nButtonCount = 10;

            // A row starts at the width minus 10 and ten slots of 26: on a 600 canvas it starts at
            // 330 and the tenth button sits at 564. A column sits 32 in from the right edge.
            if (lDrawButtonsVertically)
            {
                nButtonX = (int)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Width") - nButtonWidth - 10);
            }
            else
            {
                nButtonX = (int)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Width") - 10 - ((nButtonWidth + nSpacing) * nButtonCount));
            }

            // Both layouts start 32 short of the canvas height; a column then steps by 26 per
            // button, so with height 400 the ten buttons run from y 368 down to 134.
            nButtonY = (int)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height") - nButtonHeight - 10);

            // set position of each button
            Vulcan.__Array aPositions = new Vulcan.__Array(new Vulcan.__Usual[] {});

            int i = 1;
            for (; i <= nButtonCount; i++)
            {
                VulcanRTFuncs.Functions.AAdd(aPositions, Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Point(new Vulcan.__Usual[] {nButtonX, nButtonY})));

                if (lDrawButtonsVertically)
                {
                    nButtonY = nButtonY - (nButtonHeight + nSpacing);
                }
                else
                {
                    // The step uses the button height plus the spacing in both directions; width
                    // and height are both 22, so the result is the same.
                    nButtonX = nButtonX + (nButtonHeight + nSpacing);
                }
            }

            // next
            oNextPB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    aPositions.__GetElement(0), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nButtonWidth, nButtonHeight}))});

            ((Vulcan.VO.Control)oNextPB).HyperLabel = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] {new Vulcan.__Symbol("NEXTIMAGE"), ""}));
            ((Vulcan.VO.Control)oNextPB).ToolTipText = Language.GetLang("LANG_NEXT_IMAGE");
            ((Vulcan.VO.Button)oNextPB).Image = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new Resource_IDT_BLUE_ARROW_RIGHT()), 
                            Vulcan.__Usual._NIL, nIconSize, nIconSize}));

            ((Vulcan.VO.Control)oNextPB).OwnerAlignment = ALIGN_BOTTOMRIGHT;
            ((Vulcan.VO.Control)oNextPB).Show();

            // previous
            oPrevPB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    aPositions.__GetElement(1), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nButtonWidth, nButtonHeight}))});

            ((Vulcan.VO.Control)oPrevPB).HyperLabel = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] {new Vulcan.__Symbol("PREVIOUSIMAGE"), ""}));
            ((Vulcan.VO.Control)oPrevPB).ToolTipText = Language.GetLang("LANG_PREVIOUS_IMAGE");
            ((Vulcan.VO.Button)oPrevPB).Image = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new Resource_IDT_BLUE_ARROW_LEFT()), 
                            Vulcan.__Usual._NIL, nIconSize, nIconSize}));

            ((Vulcan.VO.Control)oPrevPB).OwnerAlignment = ALIGN_BOTTOMRIGHT;
            ((Vulcan.VO.Control)oPrevPB).Show();

            // rotate
            oRotate = new Vulcan.VO.PushButton(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    aPositions.__GetElement(2), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nButtonWidth, nButtonHeight}))});

            ((Vulcan.VO.Control)oRotate).HyperLabel = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] {new Vulcan.__Symbol("ROTATE"), ""}));
            ((Vulcan.VO.Control)oRotate).ToolTipText = Language.GetLang("LANG_ROTATE");
            ((Vulcan.VO.Button)oRotate).Image = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new Resource_IDT_BLUE_BRING_TO_FRONT()), 
                            Vulcan.__Usual._NIL, nIconSize, nIconSize}));

            ((Vulcan.VO.Control)oRotate).OwnerAlignment = ALIGN_BOTTOMRIGHT;
            ((Vulcan.VO.Control)oRotate).Show();

            // move image up
            oMoveImagePositionUpPB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    aPositions.__GetElement(3), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nButtonWidth, nButtonHeight}))});

            ((Vulcan.VO.Control)oMoveImagePositionUpPB).HyperLabel = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] {new Vulcan.__Symbol("MOVEIMAGEPOSITIONUP"), ""}));
            ((Vulcan.VO.Control)oMoveImagePositionUpPB).ToolTipText = Language.GetLang("LANG_MOVE_IMAGE_POSITION_UP");
            ((Vulcan.VO.Button)oMoveImagePositionUpPB).Image = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new Resource_IDT_ARROW_UP_BLUE()), 
                            Vulcan.__Usual._NIL, nIconSize, nIconSize}));

            ((Vulcan.VO.Control)oMoveImagePositionUpPB).OwnerAlignment = ALIGN_BOTTOMRIGHT;
            ((Vulcan.VO.Control)oMoveImagePositionUpPB).Show();

            // move image down
            oMoveImagePositionDownPB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    aPositions.__GetElement(4), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nButtonWidth, nButtonHeight}))});

            ((Vulcan.VO.Control)oMoveImagePositionDownPB).HyperLabel = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] {new Vulcan.__Symbol("MOVEIMAGEPOSITIONDOWN"), ""}));
            ((Vulcan.VO.Control)oMoveImagePositionDownPB).ToolTipText = Language.GetLang("LANG_MOVE_IMAGE_POSITION_DOWN");
            ((Vulcan.VO.Button)oMoveImagePositionDownPB).Image = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new Resource_IDT_ARROW_DOWN_BLUE()), 
                            Vulcan.__Usual._NIL, nIconSize, nIconSize}));

            ((Vulcan.VO.Control)oMoveImagePositionDownPB).OwnerAlignment = ALIGN_BOTTOMRIGHT;
            ((Vulcan.VO.Control)oMoveImagePositionDownPB).Show();

            // delete button
            oDelPB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    aPositions.__GetElement(5), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nButtonWidth, nButtonHeight}))});

            ((Vulcan.VO.Control)oDelPB).HyperLabel = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] {new Vulcan.__Symbol("DELETEIMAGE"), ""}));
            ((Vulcan.VO.Control)oDelPB).ToolTipText = Language.GetLang("LANG_DELETE_SELECTED_IMAGE");
            ((Vulcan.VO.Button)oDelPB).Image = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new Resource_IDT_X()), Vulcan.__Usual._NIL, nIconSize, nIconSize}));

            ((Vulcan.VO.Control)oDelPB).OwnerAlignment = ALIGN_BOTTOMRIGHT;
            ((Vulcan.VO.Control)oDelPB).Show();

            // upload
            oUploadPB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    aPositions.__GetElement(6), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nButtonWidth, nButtonHeight}))});

            ((Vulcan.VO.Control)oUploadPB).HyperLabel = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] {new Vulcan.__Symbol("ADDIMAGE"), ""}));
            ((Vulcan.VO.Control)oUploadPB).ToolTipText = Language.GetLang("LANG_UPLOAD_IMAGES");
            ((Vulcan.VO.Button)oUploadPB).Image = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new Resource_IDT_UPLOAD()), 
                            Vulcan.__Usual._NIL, nIconSize, nIconSize}));

            ((Vulcan.VO.Control)oUploadPB).OwnerAlignment = ALIGN_BOTTOMRIGHT;
            ((Vulcan.VO.Control)oUploadPB).Show();

            // copy
            oCopyPB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    aPositions.__GetElement(7), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nButtonWidth, nButtonHeight}))});

            ((Vulcan.VO.Control)oCopyPB).HyperLabel = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] {new Vulcan.__Symbol("COPYIMAGE"), ""}));
            ((Vulcan.VO.Control)oCopyPB).ToolTipText = Language.GetLang("LANG_COPY");
            ((Vulcan.VO.Button)oCopyPB).Image = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new Resource_IDT_COPY()), 
                            Vulcan.__Usual._NIL, nIconSize, nIconSize}));

            ((Vulcan.VO.Control)oCopyPB).OwnerAlignment = ALIGN_BOTTOMRIGHT;
            ((Vulcan.VO.Control)oCopyPB).Show();

            // save
            oSavePB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    aPositions.__GetElement(8), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nButtonWidth, nButtonHeight}))});

            ((Vulcan.VO.Control)oSavePB).HyperLabel = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] {new Vulcan.__Symbol("SAVEIMAGE"), ""}));
            ((Vulcan.VO.Control)oSavePB).ToolTipText = Language.GetLang("LANG_SAVE");
            ((Vulcan.VO.Button)oSavePB).Image = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new Resource_IDT_DISC_BLUE()), 
                            Vulcan.__Usual._NIL, nIconSize, nIconSize}));

            ((Vulcan.VO.Control)oSavePB).OwnerAlignment = ALIGN_BOTTOMRIGHT;
            ((Vulcan.VO.Control)oSavePB).Show();

            // fullsize
            oFullSizePB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    - 1, 
                    aPositions.__GetElement(9), 
                    Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(new Vulcan.__Usual[] {nButtonWidth, nButtonHeight}))});

            ((Vulcan.VO.Control)oFullSizePB).HyperLabel = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] {new Vulcan.__Symbol("SHOWIMAGEFULLSIZE"), ""}));
            ((Vulcan.VO.Control)oFullSizePB).ToolTipText = Language.GetLang("LANG_SHOW_IMAGE_FULL_SIZE");
            ((Vulcan.VO.Button)oFullSizePB).Image = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)new Resource_IDT_ZOOM_FULL()), 
                            Vulcan.__Usual._NIL, nIconSize, nIconSize}));

            ((Vulcan.VO.Control)oFullSizePB).OwnerAlignment = ALIGN_BOTTOMRIGHT;
            ((Vulcan.VO.Control)oFullSizePB).Show();

            // LoadFromItem and SetReadOnly wait for lControlsDrawn; it is set before the refresh
            // below so later loads proceed.
            lControlsDrawn = true;

            // Dropped files are accepted only while the page is not read-only; SetReadOnly
            // switches this again when the flag changes.
            EnableDragDropClient(new Vulcan.__Usual[] {
                    ! lIsReadOnly
                    });
            // Sets the first visible and enabled state of every control from whatever aImages
            // holds at this point.
            RefreshImageInfo();

            // create contextmenu structure
            aContextMenuIdButtonMap = new Vulcan.__Array(new Vulcan.__Usual[0]);

            // The menu holds eight of the ten actions; rotate and save exist as buttons only. Each
            // AddItem result is stored with its button, so MenuInit can mirror the button's state.
            ContextMenu ContextMenu1 = new ContextMenu(new Vulcan.__Usual[] {new Vulcan.__Array(new Vulcan.__Usual[] {}), 
                            Vulcan.__Usual.op_Implicit((object)oProject), 
                            3});

            VulcanRTFuncs.Functions.AAdd(aContextMenuIdButtonMap, new Vulcan.__Array(new Vulcan.__Usual[] {
                            ContextMenu1.AddItem(Language.GetLang("LANG_NEXT_IMAGE"), new Vulcan.__Symbol("NEXTIMAGE"), 3, false), Vulcan.__Usual.op_Implicit((object)oNextPB)
                            }));
            VulcanRTFuncs.Functions.AAdd(aContextMenuIdButtonMap, new Vulcan.__Array(new Vulcan.__Usual[] {
                            ContextMenu1.AddItem(Language.GetLang("LANG_PREVIOUS_IMAGE"), new Vulcan.__Symbol("PREVIOUSIMAGE"), 3, false), Vulcan.__Usual.op_Implicit((object)oPrevPB)
                            }));

            VulcanRTFuncs.Functions.AAdd(aContextMenuIdButtonMap, new Vulcan.__Array(new Vulcan.__Usual[] {
                            ContextMenu1.AddItem(Language.GetLang("LANG_MOVE_IMAGE_POSITION_UP"), new Vulcan.__Symbol("MOVEIMAGEPOSITIONUP"), 1, false), Vulcan.__Usual.op_Implicit((object)oMoveImagePositionUpPB)
                            }));
            VulcanRTFuncs.Functions.AAdd(aContextMenuIdButtonMap, new Vulcan.__Array(new Vulcan.__Usual[] {
                            ContextMenu1.AddItem(Language.GetLang("LANG_MOVE_IMAGE_POSITION_DOWN"), new Vulcan.__Symbol("MOVEIMAGEPOSITIONDOWN"), 1, false), Vulcan.__Usual.op_Implicit((object)oMoveImagePositionDownPB)
                            }));

            VulcanRTFuncs.Functions.AAdd(aContextMenuIdButtonMap, new Vulcan.__Array(new Vulcan.__Usual[] {
                            ContextMenu1.AddItem(Language.GetLang("LANG_DELETE_SELECTED_IMAGE"), new Vulcan.__Symbol("DELETEIMAGE"), 1, false), Vulcan.__Usual.op_Implicit((object)oDelPB)
                            }));
            VulcanRTFuncs.Functions.AAdd(aContextMenuIdButtonMap, new Vulcan.__Array(new Vulcan.__Usual[] {
                            ContextMenu1.AddItem(Language.GetLang("LANG_UPLOAD_IMAGES"), new Vulcan.__Symbol("ADDIMAGE"), 1, false), Vulcan.__Usual.op_Implicit((object)oUploadPB)
                            }));
            VulcanRTFuncs.Functions.AAdd(aContextMenuIdButtonMap, new Vulcan.__Array(new Vulcan.__Usual[] {
                            ContextMenu1.AddItem(Language.GetLang("LANG_COPY"), new Vulcan.__Symbol("COPYIMAGE"), 3, false), Vulcan.__Usual.op_Implicit((object)oCopyPB)
                            }));
            VulcanRTFuncs.Functions.AAdd(aContextMenuIdButtonMap, new Vulcan.__Array(new Vulcan.__Usual[] {
                            ContextMenu1.AddItem(Language.GetLang("LANG_SHOW_IMAGE_FULL_SIZE"), new Vulcan.__Symbol("SHOWIMAGEFULLSIZE"), 3, false), Vulcan.__Usual.op_Implicit((object)oFullSizePB)
                            }));

            // MenuInit later updates the items of this menu from the buttons stored in
            // aContextMenuIdButtonMap.
            this.ContextMenu = Vulcan.__Usual.op_Implicit((object)ContextMenu1);
        }

        /// <summary>
        /// Collects the names of all dropped files, 1 through FileCount, into an array and adds
        /// them as pictures through _AddImages; it always returns NIL. DrawControls and SetReadOnly
        /// switch drag-and-drop off on a read-only page.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oDragEvent" })]
        public override Vulcan.__Usual Drop(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual oDragEvent = default(Vulcan.__Usual);
            if(args != null && args.Length > 0)
            {
                oDragEvent = args[0];
            }

            Vulcan.__Usual uResult;

            int i;

            Vulcan.__Usual nFileCount = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oDragEvent), "FileCount");

            Vulcan.__Array aFiles = new Vulcan.__Array(new Vulcan.__Usual[0]);

            i = 1;

            // FileCount stays a usual, so each index is compared as a usual; with zero files the
            // array stays empty and _AddImages adds nothing.
            for (; (Vulcan.__Usual)i <= nFileCount; i++)
            {
                VulcanRTFuncs.Functions.AAdd(aFiles, VulcanRTFuncs.Functions.__InternalSend(oDragEvent, "FileName", new Vulcan.__Usual[] {i}));
            }

            _AddImages(new Vulcan.__Usual[] {aFiles});

            uResult = Vulcan.__Usual._NIL;
            return uResult;
        }

        /// <summary>
        /// Reports a change in the comment field to the owner as NOTIFY with EDITED. Changes in
        /// other controls are not reported, and neither are those SelectImage makes while lNotify
        /// is false. Always returns NIL.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
        public override Vulcan.__Usual EditChange(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual oE = default(Vulcan.__Usual);
            if(args != null && args.Length > 0)
            {
                oE = args[0];
            }

            Vulcan.__Usual uResult;

            // let the owner know that the text has changed
            if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "Control") == Vulcan.__Usual.op_Implicit((object)oSLE))
            {
                if (lNotify)
                {
                    VulcanRTFuncs.Functions.Send(new Vulcan.__Usual[] {Owner, new Vulcan.__Symbol("NOTIFY"), new Vulcan.__Symbol("EDITED")});
                }
            }
            uResult = Vulcan.__Usual._NIL;
            return uResult;
        }

        /// <summary>
        /// Write-only; only DrawControls reads it, so it must be set before the controls are drawn.
        /// </summary>
        public virtual string HeadingText
        {
            set
            {
                cHeadingText = value;
            }
        }

        /// <summary>
        /// Loads the pictures of the field data manager's item through LoadFromItem; a null manager
        /// leaves the page unchanged and still returns true.
        /// </summary>
        public override bool Load(Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload)
        {
            bool lResult;

            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oFieldDataManager)))
            {
                lResult = true;
            }
            else
            {
                lResult = LoadFromItem(oFieldDataManager.Item, lForceReload);
            }
            return lResult;
        }

        /// <summary>
        /// Steps forward and wraps: with three pictures, slot 3 goes to slot 1. With one picture it
        /// reselects slot 1, and RefreshImageInfo disables the button below two pictures.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void NextImage(params Vulcan.__Usual[] args)
        {
            int nCount = (int)VulcanRTFuncs.Functions.ALen(aImages);

            if (nSelectedImage == nCount)
            {
                SelectImage(1);
            }
            else
            {
                SelectImage(nSelectedImage + 1);
            }
        }

        /// <summary>
        /// Points the page at an item and shows its first picture; every path returns true. The
        /// same non-empty item without lForceReload is skipped. Before DrawControls nothing is
        /// stored, not even the item, so the call has to come again once the controls exist. The
        /// parameter hides the field of the same name, hence this.oItem.
        /// </summary>
        public virtual bool LoadFromItem(Torvoza.Galtenix.Classes.DBItem oItem, bool lForceReload)
        {
            bool lResult;

            // The comparison is by object identity, so a different item object is loaded again
            // even when it holds the same data.
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oItem)) &&
                (object)this.oItem == (object)oItem &&
                !lForceReload)
            {
                lResult = true;
            }
            else if (!lControlsDrawn)
            {
                lResult = true;
            }
            else
            {
                this.oItem = oItem;

                // reload image array from the item or just create a empty array, when no item is given.
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oItem)))
                {
                    // An empty item gives an empty list, which RefreshImageInfo shows through the
                    // no-image label.
                    aImages = new Vulcan.__Array(new Vulcan.__Usual[0]);
                }
                else
                {
                    // aImages comes from the item's Images, and the add, delete and move methods
                    // work on the array held here.
                    aImages = this.oItem.Images;
                }

                RefreshImageInfo();

                // select first element
                if (VulcanRTFuncs.Functions.ALen(aImages) != 0u)
                {
                    // Only a non-empty list is selected, because SelectImage logs an error for an
                    // empty one.
                    SelectImage(1);
                }

                lResult = true;
            }
            return lResult;
        }

        /// <summary>
        /// Returns a new array of the pictures whose Editable is false, in their aImages order;
        /// RefreshMoveButtons uses its length.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Array ReadonlyImages(params Vulcan.__Usual[] args)
        {
            Vulcan.__Array aResult;

            // create empty array
            Vulcan.__Array aReadonly = new Vulcan.__Array(new Vulcan.__Usual[0]);

            // count of all images
            int nCount = (int)VulcanRTFuncs.Functions.ALen(aImages);

            int i;

            Torvoza.Galtenix.Classes.DBItemPicture oImage;

            i = 1;
            for (; i <= nCount; i++)
            {
                oImage = (Torvoza.Galtenix.Classes.DBItemPicture)Vulcan.__Usual.ToObject(aImages.__GetElement(i - 1));

                // only add images, that are readonly
                if (!oImage.Editable)
                {
                    VulcanRTFuncs.Functions.AAdd(aReadonly, Vulcan.__Usual.op_Implicit((object)oImage));
                }
            }

            aResult = aReadonly;
            return aResult;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oME" })]
        public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual oME = default(Vulcan.__Usual);
            if(args != null && args.Length > 0)
            {
                oME = args[0];
            }

            _Menu oMenu;

            // forall ids and buttons in array
            int i;

            Vulcan.__Usual uResult;

            int nCount;

            Vulcan.VO.PushButton oButton;

            // oME must be non-empty and its Menu a _MENU instance; any other event leaves the menu
            // alone and returns NIL.
            if (!VulcanRTFuncs.Functions.Empty(oME) && VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu"), "_MENU"))
            {
                oMenu = (_Menu)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu"));

                nCount = (int)VulcanRTFuncs.Functions.ALen(aContextMenuIdButtonMap);

                i = 1;
                for (; i <= nCount; i++)
                {
                    // Rows with an empty button are skipped; column 1 holds the button and column
                    // 0 the menu item id.
                    if (!VulcanRTFuncs.Functions.Empty(aContextMenuIdButtonMap.__GetElement(new int[] {i - 1, 1})))
                    {
                        oButton = (Vulcan.VO.PushButton)Vulcan.__Usual.ToObject(aContextMenuIdButtonMap.__GetElement(new int[] {i - 1, 1}));

                        // Each menu item takes the state its button has now, so the menu items
                        // match the state of their buttons.
                        if (global::Library.Functions.Control_IsDisabled((Vulcan.VO.Control)oButton))
                        {
                            oMenu.DisableItem(new Vulcan.__Usual[] {
                                    aContextMenuIdButtonMap.__GetElement(new int[] {i - 1, 0})});
                        }
                        else
                        {
                            oMenu.EnableItem(new Vulcan.__Usual[] {
                                    aContextMenuIdButtonMap.__GetElement(new int[] {i - 1, 0})});
                        }
                    }
                }
            }
            uResult = Vulcan.__Usual._NIL;
            return uResult;
        }

        public virtual int NumberOfImages
        {
            get
            {
                return (int)VulcanRTFuncs.Functions.ALen(aImages);
            }
        }

        /// <summary>
        /// Steps back and wraps: slot 1 goes to the last slot, so with four pictures 1 becomes 4.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void PreviousImage(params Vulcan.__Usual[] args)
        {
            if (nSelectedImage == 1)
            {
                SelectImage((int)VulcanRTFuncs.Functions.ALen(aImages));
            }
            else
            {
                SelectImage(nSelectedImage - 1);
            }
        }

        /// <summary>
        /// Enables the up and down buttons from the picture count, the read-only flag, the selected
        /// picture's Editable and its slot.
        /// </summary>
        private void RefreshMoveButtons()
        {
            int nCount;

            bool lCanMove;

            bool lEnableUp;

            bool lEnableDown;

            // count of images left in the array
            nCount = (int)VulcanRTFuncs.Functions.ALen(aImages);

            // moving needs more than one image
            if (nCount > 1 && !lIsReadOnly)
            {
                // Moving needs at least two pictures and a page that is not read-only.
                lCanMove = true;
            }
            else
            {
                lCanMove = false;
            }

            // test, if image is readonly
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oSelectedImage)) && 
                !oSelectedImage.Editable)
            {
                // A picture that is not editable cannot be moved, even on an editable page.
                lCanMove = false;
            }

            // if the image is not placed directly behind the readonly images
            if (lCanMove)
            {
                // The comparison treats the read-only pictures as the first slots and blocks up at
                // the slot right after them: with two read-only pictures, slot 3 cannot move up
                // and slot 4 can.
                lEnableUp = nSelectedImage > (int)(VulcanRTFuncs.Functions.ALen(ReadonlyImages()) + 1u);
            }
            else
            {
                lEnableUp = false;
            }

            if (lEnableUp)
            {
                ((Vulcan.VO.Control)oMoveImagePositionUpPB).Enable();
            }
            else
            {
                ((Vulcan.VO.Control)oMoveImagePositionUpPB).Disable();
            }

            // if not the last image was selected
            if (lCanMove)
            {
                // Down is enabled for every slot but the last; with four pictures, slots 1 to 3
                // can move down.
                lEnableDown = nSelectedImage < nCount;
            }
            else
            {
                lEnableDown = false;
            }

            if (lEnableDown)
            {
                ((Vulcan.VO.Control)oMoveImagePositionDownPB).Enable();
            }
            else
            {
                ((Vulcan.VO.Control)oMoveImagePositionDownPB).Disable();
            }
        }

        /// <summary>
        /// Brings the visibility and enabled state of all controls in line with the picture count
        /// and the read-only flag, without changing the selection. It uses every control, so
        /// DrawControls must have run.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void RefreshImageInfo(params Vulcan.__Usual[] args)
        {
            uint nCount;

            // if image array is not empty
            nCount = VulcanRTFuncs.Functions.ALen(aImages);
            if (nCount != 0u)
            {
                ((Vulcan.VO.Control)oImgControl).Show();
                ((Vulcan.VO.Control)oImageDescFT).Show();

                ((Vulcan.VO.Control)oNoImageFT).Hide();

                ((Vulcan.VO.Control)oSLE).Show();

                ((Vulcan.VO.Control)oSavePB).Enable();
                ((Vulcan.VO.Control)oCopyPB).Enable();
                ((Vulcan.VO.Control)oFullSizePB).Enable();

                // These three follow only the page flag here; SelectImage later disables them
                // again for a picture that is not editable.
                if (!lIsReadOnly)
                {
                    ((Vulcan.VO.Control)oSLE).Enable();
                    ((Vulcan.VO.Control)oDelPB).Enable();
                    ((Vulcan.VO.Control)oRotate).Enable();
                }
                else
                {
                    ((Vulcan.VO.Control)oSLE).Disable();
                    ((Vulcan.VO.Control)oDelPB).Disable();
                    ((Vulcan.VO.Control)oRotate).Disable();
                }
            }
            else
            {
                // With Image cleared, CopyImage and ShowImageFullSize find nothing to use.
                oImgControl.Image = null;

                ((Vulcan.VO.Control)oImgControl).Hide();
                ((Vulcan.VO.Control)oImageDescFT).Hide();
                ((Vulcan.VO.Control)oSLE).Hide();

                ((Vulcan.VO.Control)oNoImageFT).Show();

                ((Vulcan.VO.Control)oSavePB).Disable();
                ((Vulcan.VO.Control)oCopyPB).Disable();
                ((Vulcan.VO.Control)oFullSizePB).Disable();
                ((Vulcan.VO.Control)oDelPB).Disable();
                ((Vulcan.VO.Control)oRotate).Disable();
            }

            // Browsing needs at least two pictures; with one, NextImage and PreviousImage would
            // reselect the same slot.
            if (nCount > 1u)
            {
                ((Vulcan.VO.Control)oNextPB).Enable();
                ((Vulcan.VO.Control)oPrevPB).Enable();
            }
            else
            {
                ((Vulcan.VO.Control)oNextPB).Disable();
                ((Vulcan.VO.Control)oPrevPB).Disable();
            }

            RefreshMoveButtons();

            // Upload depends only on the read-only flag, so pictures can be added to an empty
            // list.
            if (lIsReadOnly)
            {
                ((Vulcan.VO.Control)oUploadPB).Disable();
            }
            else
            {
                ((Vulcan.VO.Control)oUploadPB).Enable();
            }
        }

        /// <summary>
        /// Turns the selected picture by 90 degrees, with -90 passed to RotateDeg, stores the
        /// result through UpdateImage and shows it again. Nothing is rotated when no picture is
        /// selected.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void Rotate(params Vulcan.__Usual[] args)
        {
            global::Library.Functions.ShowWaitCursor();

            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oSelectedImage)))
            {
                return;
            }

            FabPaintLib oImage = oSelectedImage.GetImage();

            oImage.RotateDeg(-90d, 0u);

            // The change goes back to the picture object, so SelectImage below reads the rotated
            // bitmap from it, after first writing the comment field into Note.
            oSelectedImage.UpdateImage(oImage);

            // reloading the image redraws the control
            SelectImage(nSelectedImage);
            oPointer = new Vulcan.VO.Pointer(new Vulcan.__Usual[] {6});
        }

        /// <summary>
        /// Saves the base page, then writes the comment field into the selected picture's Note and
        /// sends Save to every picture in aImages. Without a selected picture only the base save
        /// runs. Returns true on every path.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override bool Save(params Vulcan.__Usual[] args)
        {
            base.Save();

            // save SLE from oSelectedImage
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oSelectedImage)))
            {
                oSelectedImage.Note = (string)oSLE.TextValue;

                // ASend calls Save on every element, not only the selected picture.
                VulcanRTFuncs.Functions.ASend(aImages, "SAVE");
            }

            bool lResult = true;
            return lResult;
        }

        /// <summary>
        /// Shows the picture at the 1-based nIndex and makes it the selection. An empty list is
        /// only logged. An index outside 1 to count is logged and replaced by 1. If GetImage throws
        /// or returns null, the picture and selection shown before stay in place.
        /// </summary>
        public virtual void SelectImage(int nIndex)
        {
            uint nCount;

            if ((nCount = VulcanRTFuncs.Functions.ALen(aImages)) == 0u)
            {
                global::Library.Functions.DebugOutput(new Vulcan.__Usual[] {"ERROR. No images in list. Not selecting"});
            }
            else
            {
                // Example: with three pictures, an index of 0 or 4 is logged and slot 1 is shown.
                if (nIndex <= 0 || nIndex > (int)nCount)
                {
                    global::Library.Functions.DebugOutput(new Vulcan.__Usual[] {"ERROR. Index out of bounds: Setting 1. Got: " + VulcanRTFuncs.Functions.AsString(nIndex)});

                    nIndex = 1;
                }

                // save the SLE in already selected image, this will later be read as note
                if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oSelectedImage)))
                {
                    // The comment typed for the outgoing picture goes into its Note first, so
                    // switching keeps it; this also runs when nIndex is the current slot.
                    oSelectedImage.Note = (string)oSLE.TextValue;
                }

                FabPaintLib oImage;

                Torvoza.Galtenix.Classes.DBItemPicture oPicture = (Torvoza.Galtenix.Classes.DBItemPicture)Vulcan.__Usual.ToObject(aImages.__GetElement(nIndex - 1));

                try
                {
                    oImage = oPicture.GetImage();
                }
                catch (Exception exception)
                {
                    // The failure is logged with the slot and message, and the method returns
                    // before anything on screen changes.
                    global::Library.Functions.DebugOutput(new Vulcan.__Usual[] {
                            "ERROR. An exception was thrown when loading image: " + VulcanRTFuncs.Functions.AsString(nIndex) + " - " + exception.Message
                            });
                    return;
                }

                if (oImage == null)
                {
                    return;
                }

                // free the previously shown image
                if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oImgControl.Image)))
                {
                    // The outgoing bitmap is destroyed before the new one is assigned, so anything
                    // that keeps using a bitmap from this control needs its own, as
                    // ShowImageFullSize does by passing Copy(0).
                    oImgControl.Image.Destroy();
                }
                oImgControl.Image = oImage;

                oSelectedImage = oPicture;
                nSelectedImage = nIndex;

                // Runs after nSelectedImage changes, because the move buttons depend on the new
                // slot.
                RefreshMoveButtons();

                ((Vulcan.VO.TextControl)oImageDescFT).TextValue = Language.GetLang("LANG_PICTURE") + " " + VulcanRTFuncs.Functions.AsString(nSelectedImage) + " " + Language.GetLang("LANG_OF") + " " + VulcanRTFuncs.Functions.AsString(nCount) + ": " + Language.GetLang("LANG_DATE") + ": " + oSelectedImage.Time + " " + Language.GetLang("LANG_USER") + ": " + oSelectedImage.User;

                // comment can be saved in this window.
                lNotify = false;

                // update comment-field
                oSLE.TextValue = oSelectedImage.Note;

                // Delete, comment and rotate follow both the page flag and the picture's own
                // Editable, replacing what RefreshImageInfo set from the page flag alone.
                if (lIsReadOnly || 
                    !oSelectedImage.Editable)
                {
                    ((Vulcan.VO.Control)oDelPB).Disable();
                    ((Vulcan.VO.Control)oSLE).Disable();
                    ((Vulcan.VO.Control)oRotate).Disable();
                }
                else
                {
                    ((Vulcan.VO.Control)oDelPB).Enable();
                    ((Vulcan.VO.Control)oSLE).Enable();
                    ((Vulcan.VO.Control)oRotate).Enable();
                }

                // Notification comes back on only after the field holds the new picture's note, so
                // that fill is never reported as an edit.
                lNotify = true;
            }
        }

        /// <summary>
        /// Writes the bitmap shown in the control to a file chosen in a save dialog, always as JPEG
        /// whatever extension the name has; a cancelled dialog or empty name writes nothing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void SaveImage(params Vulcan.__Usual[] args)
        {
            global::Library.Functions.ShowWaitCursor();

            Vulcan.VO.SaveAsDialog oDialog = new Vulcan.VO.SaveAsDialog(new Vulcan.__Usual[] {
                    Vulcan.__Usual.op_Implicit((object)this), 
                    "*.jpg"});

            // Show's result is cast to bool and must be true before FileName is checked.
            if ((bool)(((Vulcan.VO.StandardFileDialog)oDialog).Show()) && 
                !VulcanRTFuncs.Functions.Empty(((Vulcan.VO.StandardFileDialog)oDialog).FileName))
            {
                FabPaintLib oImage = oImgControl.Image;

                oImage.SaveAsJPEG((string)((Vulcan.VO.StandardFileDialog)oDialog).FileName);
            }

            global::Library.Functions.ShowNormalCursor();
        }

        /// <summary>
        /// Does nothing when the flag is unchanged; otherwise it switches drag-and-drop, stores the
        /// flag and, once the controls exist, refreshes their state. Before DrawControls the flag
        /// is only stored, and DrawControls applies it.
        /// </summary>
        public override void SetReadOnly(bool lValue)
        {
            if (lIsReadOnly == lValue)
            {
                return;
            }

            EnableDragDropClient(new Vulcan.__Usual[] {
                    ! lValue
                    });

            lIsReadOnly = lValue;

            if (lControlsDrawn)
            {
                RefreshImageInfo();
            }
        }

        // shows the image in its own window
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void ShowImageFullSize(params Vulcan.__Usual[] args)
        {
            // Opens an ImageWindow under the project's shell window with the result of Copy(0),
            // not the control's own bitmap, which SelectImage destroys on the next switch; an
            // empty or invalid image opens nothing.
            FabPaintLib oImage = oImgControl.Image;

            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oImage)) && 
                oImage.IsValid)
            {
                ImageWindow oWindow = new ImageWindow(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit((object)oProject.ShellWindow), Vulcan.__Usual.op_Implicit((object)oImage.Copy(0))});
                oWindow.Show();
            }
        }
    }
}
