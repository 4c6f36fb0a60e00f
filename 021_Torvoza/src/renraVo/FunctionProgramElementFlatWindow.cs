/*
 * Edits one group element level in a flag window. EditGroupElementCacheLevel picks a field data
 * manager by the item's class and builds a one-group flag cache holding only that element. It then
 * loads through the base class and expects exactly one subwindow, the element window. Optional
 * note and picture windows are inserted into and removed from aSubWindows by _ShowSubWin and
 * _HideSubWin, which shift the windows after them and give or take the same height from the
 * element window, as Resize also does. Load is refused, so editing must start from
 * EditGroupElementCacheLevel.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Languages;
using static VulcanRTFuncs.Functions;
using static Library.Functions;

namespace renraVo
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FunctionProgramElementFlatWindow : FlatFlagWindow
    {
        /// <summary>
        /// VO's Init(oOwner, oProject) as FunctionProgramTopWindow._SetEditLayout makes it: every field of the edited
        /// element is drawn, with or without data (a new element's fields are saved as soon as it is drawn).
        /// </summary>
        public FunctionProgramElementFlatWindow(params Vulcan.__Usual[] args) : base(args)
        {
            this.oProperties.lDrawOnlyData = false;
        }


        /// <summary>
        /// Window height seen at the last Resize, used to turn each resize into a height
        /// difference.
        /// </summary>
        protected int nPrevHeight;

        /// <summary>
        /// One-based position of the element subwindow in aSubWindows; zero means no element has
        /// been loaded, and each method that reaches the element window checks for that first.
        /// </summary>
        protected uint nElementSubWindowIndex;
        protected FunctionProgramPictureWindow oPictureWin;
        protected YellowNoteTabPage oNoteWin;
        protected GroupElementCacheContainerLevel oGELItem;
        /// <summary>
        /// Track whether each optional window currently sits in aSubWindows, so a hide request only
        /// removes a window that was inserted.
        /// </summary>
        protected bool lPictureWindowIsShown;
        protected bool lNoteWindowIsShown;

        /// <summary>
        /// Removes oWin from aSubWindows, hides it, shrinks nHeight by its height, moves each later
        /// window back by that height and grows the element window by the same amount, undoing
        /// _ShowSubWin. Example: hiding a 100-high note at index 2 with the picture at index 3
        /// moves the picture into index 2 at the note's former Y and adds 100 to the element
        /// window's draw height.
        /// </summary>
        public virtual void _HideSubWin(Vulcan.VO.Window oWin)
        {

            if (Empty(this.nElementSubWindowIndex))
            {
                DebugOutput("ERROR - no element window");
                return;
            }

            // The element window is read before the array changes; it sits at index 1 and shown
            // windows start at index 2, so the deletion never moves it.
            FlatFlagSubWindow oElementSubWindow = (FlatFlagSubWindow)aSubWindows[(int)this.nElementSubWindowIndex - 1].Value;

            // The height is taken before the window is removed and hidden, and it is what the
            // element window gets back below.
            int nHeightOfHiddenSubWin = (int)IVarGet(__Usual.ToObject(oWin.Size), "Height");
            // AScan returns 0 when oWin is not in the array, for example a window that was never
            // shown.
            uint nIndexOfSubWinToHide = AScan(this.aSubWindows, oWin);
            if (Empty(nIndexOfSubWinToHide))
            {
                DebugOutput("ERROR - unable to find subwindow");
                return;
            }

            // ADel shifts the later entries down one slot and leaves a NIL at the end, which ASize
            // then cuts off.
            ADel(this.aSubWindows, nIndexOfSubWinToHide);
            ASize(this.aSubWindows, ALen(this.aSubWindows) - 1);
            oWin.Hide();
            this.nHeight = (int)(this.nHeight - IVarGet(__Usual.ToObject(oWin.Size), "Height"));


            // After the deletion the windows that followed oWin start at its old index, so the
            // loop runs from there to the new end and moves each by the hidden height, opposite to
            // the shift in _ShowSubWin.
            for (uint i = nIndexOfSubWinToHide; i <= ALen(this.aSubWindows); i++)
            {
                TabDialogPage oMWin = (TabDialogPage)aSubWindows[(int)i - 1].Value;
                oMWin.Origin = new Vulcan.VO.Point(IVarGet(__Usual.ToObject(oMWin.Origin), "X"),
                    IVarGet(__Usual.ToObject(oMWin.Origin), "Y") + IVarGet(__Usual.ToObject(oWin.Size), "Height"));
            }

            oElementSubWindow.DrawSize = new Vulcan.VO.Dimension(IVarGet(__Usual.ToObject(oElementSubWindow.Size), "Width"),
                IVarGet(__Usual.ToObject(oElementSubWindow.Size), "Height") + nHeightOfHiddenSubWin);
            ResizeAndMove(this.nElementSubWindowIndex);

        }


        /// <summary>
        /// Inserts oWin at the one-based position nIndexToShow in aSubWindows, where position 1 is
        /// always the element window. The new window takes the width of the window before it and is
        /// placed against it. Later windows move by its height, nHeight grows by that height and
        /// the element window's draw height shrinks by it.
        /// </summary>
        public virtual void _ShowSubWin(TabDialogPage oWin, uint nIndexToShow)
        {

            //method will add the subwindow to a show-position and update the
            //buttons and the windows position acordingly

            if (nIndexToShow > ALen(this.aSubWindows) + 1)
            {
                // Positions past the end become an append: with only the element window present, a
                // request for 3 becomes 2, which is how the picture window lands at 2 when no note
                // is shown.
                nIndexToShow = ALen(this.aSubWindows) + 1;
            }
            // Positions below 2 only log the error and the array; the else chain means nothing is
            // inserted.
            if (nIndexToShow < 2)
            {
                //element button is alwyas button 1
                DebugOutput("ERROR - unable to show sub win at index", nIndexToShow,
                    " out of bounce");
                DebugArray(aSubWindows);
            }
            else if (Empty(this.nElementSubWindowIndex))
            {
                DebugOutput("ERROR - no element window");
                return;
            }
            else
            {
                FlatFlagSubWindow oElementSubWin = (FlatFlagSubWindow)aSubWindows[(int)this.nElementSubWindowIndex - 1].Value;
                //-----------------
                //sets size of showsubwindow 
                //inserts the window in position array
                ASize(this.aSubWindows, ALen(this.aSubWindows) + 1);
                // AIns shifts entries from nIndexToShow one place toward the end and drops the
                // last one, which is why the array is grown by one first.
                AIns(this.aSubWindows, nIndexToShow);
                this.aSubWindows[(int)nIndexToShow - 1] = oWin;

                // The window just before the new position is the anchor. The new window gets the
                // anchor's width and keeps its own height, and its Y is the anchor's Y minus that
                // height. The loop below moves every later window by the same amount in the same
                // direction.
                TabDialogPage oElementSubWindow = (TabDialogPage)aSubWindows[(int)nIndexToShow - 1 - 1].Value;
                oWin.Size = new Vulcan.VO.Dimension(IVarGet(__Usual.ToObject(oElementSubWindow.Size), "Width"),
                    IVarGet(__Usual.ToObject(oWin.Size), "Height"));
                oWin.Origin = new Vulcan.VO.Point(IVarGet(__Usual.ToObject(oElementSubWindow.Origin), "X"),
                    IVarGet(__Usual.ToObject(oElementSubWindow.Origin), "Y") - IVarGet(__Usual.ToObject(oWin.Size), "Height"));
                oWin.Show();


                //then move all the belowwindows to make room for the new window
                for (uint i = nIndexToShow + 1; i <= ALen(this.aSubWindows); i++)
                {
                    oElementSubWindow = (TabDialogPage)aSubWindows[(int)i - 1].Value;
                    oElementSubWindow.Origin = new Vulcan.VO.Point(IVarGet(__Usual.ToObject(oElementSubWindow.Origin), "X"),
                        IVarGet(__Usual.ToObject(oElementSubWindow.Origin), "Y") - IVarGet(__Usual.ToObject(oWin.Size), "Height"));
                }

                //------------------
                //immidiately resize the window to the correct size

                int nAdd = (int)IVarGet(__Usual.ToObject(oWin.Size), "Height");
                // Example: showing a 200-high picture window adds 200 to nHeight and takes 200
                // from the element window, so a draw height of 500 becomes 300.
                this.nHeight = (int)(this.nHeight + IVarGet(__Usual.ToObject(oWin.Size), "Height"));
                oElementSubWin.DrawSize = new Vulcan.VO.Dimension(IVarGet(__Usual.ToObject(oElementSubWin.Size), "Width"),
                    IVarGet(__Usual.ToObject(oElementSubWin.Size), "Height") - nAdd);

                ResizeAndMove(this.nElementSubWindowIndex);

            }

        }



        public virtual bool NoteWindowIsShown
        {
            get { return this.lNoteWindowIsShown; }
        }

        public virtual GroupElementCacheContainerLevel CurrentGroupElementCacheLevel
        {
            get { return this.oGELItem; }
        }

        /// <summary>
        /// Forwards to the base overload with this window's nLabelWidth.
        /// </summary>
        public virtual void DrawControls()
        {
            base.DrawControls(nLabelWidth);



        }

        /// <summary>
        /// Returns false if the item class is unknown, if the base load fails or if drawing did not
        /// yield exactly one subwindow. On success the note and picture windows reopen as the level
        /// requires, a new level is saved at once, and users with RoomRights above 2 get a
        /// read-only window.
        /// </summary>
        public virtual bool EditGroupElementCacheLevel(GroupElementCacheContainerLevel oCL, DBItem oItem)
        {

            FieldDataManagerWithGroupElementLimit oData;
            //sets buttons to be right titles and then loads with data
            if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVEL"))
            {
                oData = new RoomLevelFieldDataManager(this.oProject);
            }
            else if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVELTOPITEM"))
            {
                oData = new ProjectFieldDataManager(this.oProject);
            }
            else
            {
                DebugOutput("ERROR: Unknown item in load - aborting load");
                return false;
            }

            // The manager only handles fields of this group element, and it replaces the window's
            // manager before the base load uses it.
            oData.LimitToGroupElementCache = oCL.GroupElementCache;
            this.oFieldDataManager = oData;
            this.oGELItem = oCL;

            //set up a new flag cache holding only the group with this group element

            Domain.DynGui.GroupElementCache oGroupElementCache = oCL.GroupElementCache;
            Domain.DynGui.GroupCache oGroupCache = oGroupElementCache.Group;
            Domain.DynGui.FlagCache oFlagCache = oGroupCache.Flag;
            // A new flag cache with the source flag's name and number. It holds one group that
            // copies the source group's number, framing and label and contains only this group
            // element. Drawing from it is what should produce the single subwindow checked below.
            Domain.DynGui.FlagCache oNewFlagCache =
                new Domain.DynGui.FlagCache(null, oFlagCache.Name, oFlagCache.FlagNo, true, 1, "");
            Domain.DynGui.GroupCache oNewGroupCache = oNewFlagCache.CreateGroup();
            oNewGroupCache.GroupNo = oGroupCache.GroupNo;
            oNewGroupCache.IsFramed = oGroupCache.IsFramed;
            oNewGroupCache.Label = oGroupCache.Label;
            oNewGroupCache.AddGroupElement(oGroupElementCache);
            // aFlagCaches is replaced entirely, so no other flag is drawn in this window.
            this.aFlagCaches = new __Array(new __Usual[] { __Usual.op_Implicit(oNewFlagCache) });




            // Both optional windows are hidden before the load, so a note or picture window left
            // from a previously edited element is taken out of aSubWindows and both flags start
            // false.
            this.ShowPictureWindow(false);
            ShowNoteWindow(false);

            // This calls the base Load directly; the override in this class refuses every load.
            if (!base.Load(oItem, false))
            {
                return false;
            }

            //--------------------------------------------------------------------------------------


            if (ALen(this.aSubWindows) != 1)
            {
                DebugOutput("ERROR - only one subwindow should be created during draw - unable to edit element");
                return false;
            }
            FlatFlagSubWindow oElementSubWindow;
            // The element window is fixed at index 1; the note and picture windows are later
            // inserted after it.
            nElementSubWindowIndex = 1;
            oElementSubWindow = (FlatFlagSubWindow)aSubWindows[(int)nElementSubWindowIndex - 1].Value;
            // The element window is first stretched to the canvas height less 20; showing the note
            // or picture window then takes their heights from it.
            oElementSubWindow.DrawSize = new Vulcan.VO.Dimension(IVarGet(__Usual.ToObject(oElementSubWindow.Size), "Width"),
                IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 20);


            this.ResizeAndMove(nElementSubWindowIndex);
            // The note window opens only for a note object with non-empty text, and the picture
            // window only when HasImages is true. Showing the note first puts it at index 2 and
            // the picture at 3.
            if ((oCL.Note != null) && (!Empty(oCL.Note.Note)))
            {
                ShowNoteWindow(true);
            }
            if (oCL.HasImages == true)
            {
                ShowPictureWindow(true);
            }


            this.Caption = Language.GetLang("LANG_FUNCTION_PROGRAM") + ": " + oGroupElementCache.FullName;

            //go through all fields and force a change to set up the the right constraints

            if (oGELItem.IsNew)
            {
                // GUIElements is an array of arrays, walked with one-based indexes over every row
                // and every element in it.
                __Array oGUIArray = oElementSubWindow.GUIElementCollection.GUIElements;
                uint nLen1 = ALen(oGUIArray);
                for (uint n1 = 1; n1 <= nLen1; n1++)
                {
                    uint nLen2 = ALen((__Array)oGUIArray[(int)n1 - 1]);
                    for (uint n2 = 1; n2 <= nLen2; n2++)
                    {
                        GUIElement oGE;
                        oGE = (GUIElement)oGUIArray[(int)n1 - 1, (int)n2 - 1].Value;
                        // Marking every element changed makes the following Save write all of
                        // them, not only the fields the user edited.
                        oGE.ForceChanged = true;
                    }
                }
                //save the element in question- save will also save all other elements
                this.Save();

            }


            // set readonly if a regular user
            if ((int)this.oProject.User.RoomRights > 2)
            {
                this.SetReadOnly(true);
            }

            return true;


        }

        /// <summary>
        /// Always fails with a logged error; EditGroupElementCacheLevel is the way in and reaches
        /// the base Load itself.
        /// </summary>
        public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst)
        {

            DebugOutput("ERROR - cannot load element window. Use EditGroupElementCacheLevel instead");
            return false;
        }
        public virtual bool PictureWindowIsShown
        {
            get { return this.lPictureWindowIsShown; }
        }

        /// <summary>
        /// Fails when no level is loaded or there is no element window. Otherwise it removes the
        /// level's group element cache through the element window and saves only if that removal
        /// succeeded, returning the save result.
        /// </summary>
        public virtual bool RemoveCurrentGroupElement(params __Usual[] a)
        {
            if ((this.oGELItem == null) || (Empty(this.nElementSubWindowIndex)
                || Empty(this.aSubWindows)))
            {
                return false;
            }

            FlatFlagSubWindow oElementSubWindow;
            oElementSubWindow = (FlatFlagSubWindow)aSubWindows[(int)nElementSubWindowIndex - 1].Value;

            bool lSuccess =
                oElementSubWindow.__RemoveGroupElementCache(this.oGELItem.GroupElementCache);
            if (!lSuccess)
            {
                return false;
            }

            //save automatically 
            return this.Save();

        }

        /// <summary>
        /// Passes the first argument, or NIL when none, to the base Resize. It then gives the whole
        /// height change to the element window, so the note and picture windows keep their heights.
        /// Example: growing from 600 to 650 gives nHeightDiff 50 and adds 50 to the element
        /// window's draw height; shrinking gives a negative difference.
        /// </summary>
        public override __Usual Resize(params __Usual[] a)
        {
            __Usual oResizeEvent = default(__Usual);
            if ((a != null) && (a.Length > 0))
            {
                oResizeEvent = a[0];
            }
            base.Resize(oResizeEvent);

            int nHeightDiff = (int)(IVarGet(__Usual.ToObject(this.Size), "Height") - this.nPrevHeight);
            // The new height is stored even when no element window exists yet, so the next
            // difference is measured from it.
            this.nPrevHeight = (int)IVarGet(__Usual.ToObject(this.Size), "Height");

            if ((!Empty(this.aSubWindows)) && (!Empty(nElementSubWindowIndex)))
            {

                FlatFlagSubWindow oElementSubWin;
                oElementSubWin = (FlatFlagSubWindow)aSubWindows[(int)nElementSubWindowIndex - 1].Value;

                //add to the element sub win
                oElementSubWin.DrawSize = new Vulcan.VO.Dimension(IVarGet(__Usual.ToObject(oElementSubWin.Size), "Width"),
                    IVarGet(__Usual.ToObject(oElementSubWin.Size), "Height") + nHeightDiff);
                this.ResizeAndMove(nElementSubWindowIndex);


            }



            return __Usual._NIL;

        }


        /// <summary>
        /// After the base focus handling, the first tab control of the element window takes focus
        /// when an element is loaded.
        /// </summary>
        public override __Usual SetFocus(params __Usual[] a)
        {


            base.SetFocus();
            if (!Empty(this.nElementSubWindowIndex))
            {

                FlatFlagSubWindow oElementSubWin;
                oElementSubWin = (FlatFlagSubWindow)aSubWindows[(int)nElementSubWindowIndex - 1].Value;

                oElementSubWin.SetFirstTabControl();
            }
            return __Usual._NIL;

        }


        /// <summary>
        /// Creates the note window on first use, inserts it at index 2 and loads the current
        /// level's note into it. Hiding happens only when the window exists and is marked shown.
        /// The flag takes lShow in both branches, and the result is always true.
        /// </summary>
        public virtual bool ShowNoteWindow(bool lShow)
        {
            if (lShow)
            {
                if (Empty(__Usual.op_Implicit(this.oNoteWin)))
                {
                    this.oNoteWin = new YellowNoteTabPage(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject));
                    this.oNoteWin.DrawControls();
                }
                //note window = index 2
                _ShowSubWin((TabDialogPage)this.oNoteWin, 2);
                // Loading follows the insertion and reads oGELItem, so a level must be set before
                // the note is shown.
                this.oNoteWin.LoadFromItem(this.oGELItem);

            }
            else
            {
                if ((!Empty(__Usual.op_Implicit(this.oNoteWin))) && (this.lNoteWindowIsShown))
                {
                    _HideSubWin((Vulcan.VO.Window)this.oNoteWin);
                }
            }



            this.lNoteWindowIsShown = lShow;
            return true;
        }

        /// <summary>
        /// Follows the same pattern as ShowNoteWindow for the picture window at index 3, which
        /// _ShowSubWin turns into 2 when the note is hidden.
        /// </summary>
        public virtual bool ShowPictureWindow(bool lShow)
        {
            if (lShow)
            {
                if (Empty(__Usual.op_Implicit(this.oPictureWin)))
                {
                    this.oPictureWin = new FunctionProgramPictureWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject));
                    // _ShowSubWin keeps the height of 200 but replaces the width of 500 with the
                    // width of the window before it.
                    this.oPictureWin.Size = new Vulcan.VO.Dimension(500, 200);
                    this.oPictureWin.DrawButtonsVertically = false;
                    this.oPictureWin.HeadingText = Language.GetLang("LANG_PICTURES");
                    this.oPictureWin.DrawControls();
                }
                //pictureinfo = index 3
                _ShowSubWin((TabDialogPage)this.oPictureWin, 3);
                // The picture window takes the read-only state current at the moment it is shown.
                this.oPictureWin.SetReadOnly(this.lIsReadOnly);
                this.oPictureWin.LoadFromItem(this.oGELItem, false);


            }
            else
            {
                if ((!Empty(__Usual.op_Implicit(this.oPictureWin))) && (this.lPictureWindowIsShown))
                {
                    _HideSubWin((Vulcan.VO.Window)this.oPictureWin);
                }
            }



            this.lPictureWindowIsShown = lShow;
            return true;

        }

        /// <summary>
        /// Toggling from the stored flag keeps show and hide calls paired, so the same window is
        /// not inserted twice.
        /// </summary>
        public virtual bool SwitchShowNote(params __Usual[] a)
        {
            return ShowNoteWindow(!this.lNoteWindowIsShown);
        }


        public virtual bool SwitchShowPicture(params __Usual[] a)
        {
            return ShowPictureWindow(!this.lPictureWindowIsShown);
        }

    }
}
