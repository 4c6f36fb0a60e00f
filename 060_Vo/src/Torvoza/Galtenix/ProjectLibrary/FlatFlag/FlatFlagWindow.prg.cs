/*
 * Shows a record's field data as a vertical stack of child pages inside one scrollable window: an
 * optional heading page, one flag subwindow per flag cache, and any picture windows added later.
 * DrawControls rebuilds the stack into aSubWindows and adds up the content height in nHeight.
 * __UpdateScrollbar turns nHeight into a scrollbar range, and ResizeAndMove, _AddPictureWindow and
 * Resize change it. Load sets the item on the field data manager, redraws, and loads every page.
 * Save and Notify clear or set the edited flag, which _QuerySave checks before a load or close.
 * The export methods walk the same list and write each page to Excel or Word.
 */
using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Vulcan.Internal;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Classes;

using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;
using Lib = global::Library.Functions;

namespace Torvoza.Galtenix.ProjectLibrary.FlatFlag
{
    public class FlatFlagWindow : ChildAppWindow
    {
        /// <summary>
        /// Colour value passed to Color for the background brush of this window and of every child
        /// page it creates.
        /// </summary>
        private const int BACKGROUNDED = 7;
        /// <summary>
        /// Message posted to this window by Dispatch, with a scroll request code as wParam.
        /// </summary>
        private const uint WM_VSCROLL = 277u;

        /// <summary>
        /// Child pages in top-to-bottom order. Every helper indexes it from 1, and each page's
        /// Position is set to its index here.
        /// </summary>
        protected __Array aSubWindows;
        /// <summary>
        /// One FlatFlagSubWindow is built for each element when DrawControls runs, so these must be
        /// set before drawing.
        /// </summary>
        protected __Array aFlagCaches;
        protected Torvoza.Galtenix.Classes.Project oProject;
        protected Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager;
        /// <summary>
        /// Set by the EDITED notification and cleared by SAVED. While it is set, the caption
        /// carries the edited suffix.
        /// </summary>
        protected bool lEdited;
        protected bool lIsReadOnly;
        /// <summary>
        /// Passed to DrawControls by Load as the group column width. Zero falls back to 150.
        /// </summary>
        protected int nLabelWidth;
        /// <summary>
        /// Total height of the stacked pages plus 10 px spacing each, starting at 10 plus the top
        /// padding. It is compared with the canvas height to size the scrollbar range.
        /// </summary>
        protected int nHeight;
        protected __Array aSubWinContextMenuAIDS;
        protected WindowVerticalScrollBar oSB;
        /// <summary>
        /// True when the content is taller than the canvas and the scrollbar has a non-zero range.
        /// </summary>
        protected bool lActiveScrollbar;
        protected FlatFlagWindowProperties oProperties;
        protected DynamicCacheFilter oDynamicCacheFilter;

        private static __Usual ToUsual(object oValue)
        {
            return new __Usual(oValue);
        }

        private static __Usual IVar(__Usual uObject, string cName)
        {
            return RT.IVarGet(__Usual.ToObject(uObject), cName);
        }

        /// <summary>
        /// Converts the 1-based index used throughout to the 0-based array access. Callers must
        /// pass 1..count, because 0 would read element -1.
        /// </summary>
        private __Usual SubWindowElement(uint nIndex)
        {
            return aSubWindows.__GetElement((int)nIndex - 1);
        }

        private TabDialogPage SubWindowAt(uint nIndex)
        {
            return (TabDialogPage)__Usual.ToObject(SubWindowElement(nIndex));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual unsafe void __UpdateScrollbar(params __Usual[] a)
        {
            // Without a scrollbar there is nothing to update, so the method returns before
            // touching any page.
            if (RT.Empty(ToUsual(oSB)))
            {
                return;
            }

            // Content shorter than the canvas needs no scrolling, so the range collapses to 0..0.
            if (nHeight < IVar(this.CanvasArea, "Height"))
            {
                oSB.Range = ToUsual(new Range(0, 0));
                lActiveScrollbar = false;
            }
            else
            {
                // The range is the overflow height. For example, nHeight 900 and a canvas height
                // of 600 give a range of 0..300.
                oSB.Range = ToUsual(new Range(0, nHeight - IVar(this.CanvasArea, "Height")));
                lActiveScrollbar = true;
            }

            if (!RT.Empty(aSubWindows))
            {
                TabDialogPage oWin = SubWindowAt(RT.ALen(aSubWindows));
                // When scrolling is active and the last page's Y is above 10, the client area is
                // scrolled by the excess so that page sits 10 px from the edge.
                if (lActiveScrollbar && IVar(oWin.Origin, "Y") > 10)
                {
                    Win32.ScrollWindow(this.Handle(), 0, (int)(IVar(oWin.Origin, "Y") - 10), null, null);
                }
                uint nCount = RT.ALen(aSubWindows);
                for (uint i = 1; i <= nCount; i++)
                {
                    oWin = SubWindowAt(i);
                    // Pages with zero height have no drawn content yet and are skipped.
                    if (IVar(oWin.Size, "Height") == 0)
                    {
                        continue;
                    }
                    // Without scrolling, a page whose top edge (Y plus height) is above the canvas
                    // height minus 10 is scrolled back. For example, Y 500, height 150 and canvas
                    // 600 give 650 > 590, so the window scrolls by 60.
                    if (!lActiveScrollbar && (IVar(oWin.Origin, "Y") + IVar(oWin.Size, "Height")) > IVar(this.CanvasArea, "Height") - 10)
                    {
                        Win32.ScrollWindow(this.Handle(), 0, (int)(IVar(oWin.Origin, "Y") + IVar(oWin.Size, "Height") - (IVar(this.CanvasArea, "Height") - 10)), null, null);
                    }
                }
            }
        }

        [ClipperCallingConvention(new string[] { "nSelectSubWinIndex" })]
        public virtual void AddGroupElements(params __Usual[] a)
        {
            // adds GroupElements to a page; the user chooses them in a GroupElementCacheSelectorDialog
            __Usual nSelectSubWinIndex = default(__Usual);

            if (a != null && a.Length > 0)
            {
                nSelectSubWinIndex = a[0];
            }

            // The optional page index goes to the dialog along with all pages. The chosen caches
            // are added only when the dialog result is 1, and they go to the page the user
            // selected there.
            GroupElementCacheSelectorDialog dlg = new GroupElementCacheSelectorDialog(ToUsual(this), aSubWindows, nSelectSubWinIndex);
            dlg.Show(3);
            if (dlg.Result == 1)
            {
                __Array oNewGEC = dlg.GroupElementCaches;
                FlatFlagSubWindow oSelWin = dlg.SelectedSubWin;

                oSelWin.AddGroupElements(oNewGEC);
            }
        }

        public virtual unsafe void EnsureVisible(uint nChildIndex, BoundingBox oBB)
        {
            // An index of 0 or past the end only writes a debug message and scrolls nothing.
            if (nChildIndex == 0 || nChildIndex > RT.ALen(aSubWindows))
            {
                Lib.DebugOutput("ERROR: Wrong index given");
            }
            else
            {
                //really dirty code, since scrollbar waits 10px not drawn
                int dTop = (int)IVar(this.Origin, "Y");
                int dShow = (int)IVar(this.CanvasArea, "Top");

                TabDialogPage oWin = SubWindowAt(nChildIndex);
                // The box's Bottom is an offset inside the page, so adding the page's Y gives the
                // line's position in this window.
                int nLineTop = (int)(IVar(oWin.Origin, "Y") + oBB.Bottom);
                int nLineBottom = (int)(nLineTop + oBB.Height);
                int nScrollBy = 0;

                // A line above the canvas top scrolls by its overshoot plus 10 px. For example, a
                // line bottom of 620 against a canvas top of 600 scrolls by 30. A line below the
                // window's Y scrolls the other way, with 10 px extra.
                if (nLineBottom > dShow)
                {
                    nScrollBy = nLineBottom - dShow + 10;
                }
                else if (nLineTop < dTop)
                {
                    nScrollBy = nLineTop - dTop - 10;
                }

                if (nScrollBy != 0)
                {
                    Win32.ScrollWindow(this.Handle(), 0, nScrollBy, null, null);
                    // The thumb moves opposite to the scroll amount, so the scrollbar stays in
                    // step with the content that was moved directly.
                    oSB.ThumbPosition = oSB.ThumbPosition - nScrollBy;
                }
            }
        }

        public virtual void _AddPictureWindow(FlatPictureWindow oPicWin)
        {
            int nWidth;
            int nX;
            int nY;

            // The picture window takes the last page's width and X. With no pages, it uses the
            // window width less 10, X 0, and a base Y 100 px below the window height.
            int nCount = (int)RT.ALen(aSubWindows);
            if (nCount > 0)
            {
                TabDialogPage oLastSubWindow = SubWindowAt(RT.ALen(aSubWindows));
                nWidth = (int)IVar(oLastSubWindow.Size, "Width");
                nX = (int)IVar(oLastSubWindow.Origin, "X");
                nY = (int)IVar(oLastSubWindow.Origin, "Y");
            }
            else
            {
                nWidth = (int)(IVar(this.Size, "Width") - 10);
                nX = 0;
                nY = (int)(IVar(this.Size, "Height") - 100);
            }

            oPicWin.Size = ToUsual(new Dimension(nWidth, 500));
            oPicWin.DrawButtonsVertically = false;
            oPicWin.HeadingText = Language.Language.GetLang("LANG_PICTURES");
            oPicWin.Background = ToUsual(new Brush(ToUsual(new Color(BACKGROUNDED))));
            oPicWin.DrawControls();
            // The window is placed 10 px plus its own 500 px height below the base Y. For example,
            // a last page at Y 200 puts the picture window at Y -310.
            oPicWin.Origin = ToUsual(new Point(nX, nY - 10 - IVar(oPicWin.Size, "Height")));

            // Adds the same 510 px to the content height, then updates the scrollbar range to
            // match.
            nHeight = (int)(nHeight + (10 + IVar(oPicWin.Size, "Height")));
            RT.AAdd(aSubWindows, ToUsual(oPicWin));
            // Position is set after appending, so it equals the new page's 1-based index.
            oPicWin.Position = (int)RT.ALen(aSubWindows);
            this.__UpdateScrollbar();
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual bool _QuerySave(params __Usual[] a)
        {
            // Only edited data prompts the user. Yes saves all pages. No sends SAVED, which clears
            // the flag and the caption suffix without saving. The method returns true whichever
            // answer is given.
            if (lEdited)
            {
                this.SetFocus();
                if (Lib.YesNoBox(Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
                {
                    this.Save();
                }
                else
                {
                    this.Notify((__Usual)new __Symbol("SAVED"));
                }
            }

            bool bRetVal = true;
            return bRetVal;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ClearAll(params __Usual[] a)
        {
            //all subwindow elements have to be notified here
            uint nCount = RT.ALen(aSubWindows);
            for (uint i = 1; i <= nCount; i++)
            {
                // Only flag subwindows have an element collection, so heading and picture pages
                // are skipped here and in MarkElements.
                if (RT.IsInstanceOfUsual(SubWindowElement(i), "FLATFLAGSUBWINDOW"))
                {
                    FlatFlagSubWindow oFFSW = (FlatFlagSubWindow)__Usual.ToObject(SubWindowElement(i));
                    oFFSW.GUIElementCollection.ClearAll();
                }
            }
        }

        /// <summary>
        /// Write-only. It pushes the value to every flag subwindow and skips all other pages.
        /// </summary>
        public virtual bool MarkElements
        {
            set
            {
                //all subwindow elements have to be notified here
                uint nCount = RT.ALen(aSubWindows);
                for (uint i = 1; i <= nCount; i++)
                {
                    if (RT.IsInstanceOfUsual(SubWindowElement(i), "FLATFLAGSUBWINDOW"))
                    {
                        FlatFlagSubWindow oFFSW = (FlatFlagSubWindow)__Usual.ToObject(SubWindowElement(i));
                        oFFSW.MarkElements = value;
                    }
                }
            }
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override unsafe __Usual Dispatch(params __Usual[] a)
        {
            __Usual oEvent = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oEvent = a[0];
            }

            Event oEvent_win = (Event)__Usual.ToObject(oEvent);

            // Only message 522 is translated. A high word of wParam above 32767, which is negative
            // when read as a signed 16-bit value, picks code 1 or 3; otherwise 0 or 2 is picked. A
            // low word of 4 picks the line step (0 or 1); any other value picks the page step (2
            // or 3). Every event still reaches the base Dispatch.
            if (!RT.Empty(ToUsual(oEvent_win)) && oEvent_win.uMsg == 522)
            {
                if (RT.HiWord(oEvent_win.wParam) > 32767)
                {
                    if (RT.LoWord(oEvent_win.wParam) == 4)
                    {
                        Win32.PostMessage(this.Handle(), WM_VSCROLL, 1u, 0);
                    }
                    else
                    {
                        Win32.PostMessage(this.Handle(), WM_VSCROLL, 3u, 0);
                    }
                }
                else
                {
                    if (RT.LoWord(oEvent_win.wParam) == 4)
                    {
                        Win32.PostMessage(this.Handle(), WM_VSCROLL, 0u, 0);
                    }
                    else
                    {
                        Win32.PostMessage(this.Handle(), WM_VSCROLL, 2u, 0);
                    }
                }
            }

            return base.Dispatch(ToUsual(oEvent_win));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual bool ExportAll2Excel(params __Usual[] a)
        {
            // The writer is shown only when both starting it and filling it succeed. Either
            // failure returns false without showing it.
            ExcelWriter oEW = new ExcelWriter();
            if (!oEW.Start())
            {
                return false;
            }
            if (!DoExportAll2Excel(oEW))
            {
                return false;
            }
            oEW.Show();
            return true;
        }

        public virtual void DrawControls(int nWidth)
        {
            this.Background = ToUsual(new Brush(ToUsual(new Color(BACKGROUNDED))));
            TabDialogPage oWin;

            TabWindowDrawerProperties oTabWinDrawerProps = new TabWindowDrawerProperties();
            oTabWinDrawerProps.RowSpacing = 10;
            // A width of 0 counts as empty, so the column width defaults to 150.
            if (!RT.Empty(nWidth))
            {
                oTabWinDrawerProps.GroupDrawerProperties.ColumnWidth = new __Array(new __Usual[] { nWidth });
            }
            else
            {
                oTabWinDrawerProps.GroupDrawerProperties.ColumnWidth = new __Array(new __Usual[] { 150 });
            }
            oTabWinDrawerProps.GroupDrawerProperties.DrawRemoveButton = oProperties.lDrawRemoveButton;
            oTabWinDrawerProps.DrawAllInFirstColumn = oProperties.lDrawAllInFirstColumn;
            oTabWinDrawerProps.GroupDrawerProperties.DrawGroupLabelAsHeading = true;
            oTabWinDrawerProps.GroupDrawerProperties.ResizeMultilineControlsOnLineChange = oProperties.lResizeMultilineControlsOnLineChange;

            // nHeightToUse begins at the canvas height less the top padding. It goes down by each
            // page's height plus 10, and that value becomes the next page's Y, so each page sits
            // below the previous one.
            int nHeightToUse = (int)(IVar(this.CanvasArea, "HEIGHT") - oProperties.nTopPadding);
            nHeight = 10 + oProperties.nTopPadding; //start offset

            // Check to see whether we have subwindows already, if so destroy all of them
            if (!RT.Empty(aSubWindows))
            {
                // Existing pages are closed before the list is replaced, so a redraw never leaves
                // the old pages on screen.
                for (uint i = 1; i <= RT.ALen(aSubWindows); i++)
                {
                    oWin = SubWindowAt(i);
                    oWin.EndDialog(1);
                }
            }

            aSubWindows = new __Array(new __Usual[0]);

            // Draw the heading window
            if (oProperties.lDrawHeading)
            {
                HeadingSubWindow oHSW = new HeadingSubWindow(ToUsual(this), "IDD_DEFDLG", false);
                // DrawControls must run before Size is set, because the size is taken from the
                // DrawSize it computes.
                oHSW.DrawControls();
                oHSW.Background = ToUsual(new Brush(ToUsual(new Color(BACKGROUNDED))));
                oHSW.Size = ToUsual(new Dimension(IVar(this.CanvasArea, "Width") - 20, oHSW.DrawSize.Height));

                oHSW.Show();
                nHeightToUse = (int)(nHeightToUse - (IVar(oHSW.Size, "Height") + 10));
                nHeight = (int)(nHeight + (IVar(oHSW.Size, "Height") + 10));
                oHSW.Origin = ToUsual(new Point(10, nHeightToUse));

                // The heading page gets the same context menu as the flag pages, with Word and
                // Excel export entries that call the export methods of this window.
                oHSW.ContextMenu = ToUsual(new ContextMenu(aSubWinContextMenuAIDS, ToUsual(oProject), 2, 3));

                RT.Send(oHSW.ContextMenu, new __Symbol("ADDITEM"), Language.Language.GetLang("LANG_EXPORT_TO_WORD"), new __Symbol("EXPORTALL2WORD"), 3, true);
                RT.Send(oHSW.ContextMenu, new __Symbol("ADDITEM"), Language.Language.GetLang("LANG_EXPORT_TO_EXCEL"), new __Symbol("EXPORTALL2EXCEL"), 3, true);

                RT.AAdd(aSubWindows, ToUsual(oHSW));
            }

            uint nCacheCount = RT.ALen(aFlagCaches);
            for (uint i = 1; i <= nCacheCount; i++)
            {
                FlatFlagSubWindow oFFSW = new FlatFlagSubWindow(ToUsual(this), ToUsual(oProject), aFlagCaches.__GetElement((int)i - 1), ToUsual(oTabWinDrawerProps));
                // Set before appending, so it matches the index the page will have in aSubWindows.
                oFFSW.Position = RT.ALen(aSubWindows) + 1;

                oFFSW.DrawOnlyElementsWithData = oProperties.lDrawOnlyData;
                oFFSW.DrawHeader = oProperties.lDrawSubFlagHeaders;
                oFFSW.DrawAllHeaders = oProperties.lDrawSubAllHeaders;
                oFFSW.DrawAddDynamicFieldButton = oProperties.lDrawSubAddDynamicFieldButton;
                oFFSW.AutoSaveOnRemoveElement = oProperties.lAutoSaveOnRemoveElement;
                oFFSW.FieldDataManager = oFieldDataManager;
                oFFSW.DynamicCacheFilter = oDynamicCacheFilter;

                if (oProperties.lDrawRemoveButton)
                {
                    // With remove buttons, expanded elements are indented by a fixed 26 px.
                    // Otherwise they use the drawer's left/right spacing.
                    oFFSW.XOffetOfExpandedGUIElements = 26;
                }
                else
                {
                    oFFSW.XOffetOfExpandedGUIElements = (uint)oTabWinDrawerProps.LeftRightSpacing;
                }

                oFFSW.ExpandTextGUIElementeHeight = oProperties.lExpandTextGUIElementeHeight;

                oFFSW.Background = ToUsual(new Brush(ToUsual(new Color(BACKGROUNDED))));
                oFFSW.DrawControls();
                oFFSW.Size = ToUsual(new Dimension(IVar(this.CanvasArea, "Width") - 20, oFFSW.DrawSize.Height));
                oFFSW.Show();

                //if no groupelementcache were added YET, the Height is 0. Since we cannot change the size AFTER its shown, we have to calculate 10+aSubWins:DrawControls()'s height (which is getting calculated)
                if (IVar(oFFSW.Size, "Height") > 0)
                {
                    nHeightToUse = (int)(nHeightToUse - (IVar(oFFSW.Size, "Height") + 10));
                    nHeight = (int)(nHeight + (IVar(oFFSW.Size, "Height") + 10));
                }

                Point oOrigin = new Point(10, nHeightToUse);
                oFFSW.Origin = ToUsual(oOrigin);

                // If the origin read back differs from the one requested, the page did not fit.
                // Its height and spacing are taken back out of nHeight, the page is hidden and not
                // added, and no further caches are drawn.
                if (IVar(oFFSW.Origin, "Y") != oOrigin.Y)
                {
                    //aborting here...window does not fit any more!
                    Lib.ErrorMsgBox("Error drawing controls", "The maximum height of window is reached. Not all controls shown.", this);
                    nHeight = (int)(nHeight - (IVar(oFFSW.Size, "Height") + 10));
                    oFFSW.Hide();
                    break;
                }
                else
                {
                    // Any existing menu is destroyed before a new one is assigned.
                    if (oFFSW.ContextMenu != ToUsual(null))
                    {
                        RT.Send(oFFSW.ContextMenu, new __Symbol("DESTROY"));
                        oFFSW.ContextMenu = ToUsual(null);
                    }
                    oFFSW.ContextMenu = ToUsual(new ContextMenu(aSubWinContextMenuAIDS, ToUsual(oProject), 2, 3));
                    // With more than one menu resource id, one more item is appended to the
                    // underlying Menu before the export entries are added.
                    if (RT.ALen(aSubWinContextMenuAIDS) > 1)
                    {
                        RT.Send(IVar(oFFSW.ContextMenu, "Menu"), new __Symbol("APPENDITEM"), -1);
                    }

                    RT.Send(oFFSW.ContextMenu, new __Symbol("ADDITEM"), Language.Language.GetLang("LANG_EXPORT_TO_WORD"), new __Symbol("EXPORTALL2WORD"), 3, true);
                    RT.Send(oFFSW.ContextMenu, new __Symbol("ADDITEM"), Language.Language.GetLang("LANG_EXPORT_TO_EXCEL"), new __Symbol("EXPORTALL2EXCEL"), 3, true);
                    RT.AAdd(aSubWindows, ToUsual(oFFSW));
                }
            }

            // The pages were just rebuilt from the top, so the thumb resets to 0 before the range
            // is recomputed.
            oSB.ThumbPosition = 0;
            this.__UpdateScrollbar();
            // The new pages get the stored read-only state, which SetReadOnly saved earlier.
            if (lIsReadOnly)
            {
                this.SetReadOnly(true);
            }
        }

        public override __Usual ContextMenu
        {
            set
            {
                // The value is forwarded to oImp when one exists. Replacing a non-null menu with
                // another non-null menu destroys the old one first. Setting null only clears the
                // reference.
                if (oImp != null)
                {
                    oImp.ContextMenu = value;
                }
                if (value != ToUsual(null) && this.ContextMenu != ToUsual(null))
                {
                    RT.Send(this.ContextMenu, new __Symbol("DESTROY"));
                    base.ContextMenu = ToUsual(null);
                }
                base.ContextMenu = value;
            }
        }

        public virtual bool DoExportAll2Excel(ExcelWriter oWriter)
        {
            oWriter.AppendHeader((string)this.Caption, 14);
            TabDialogPage oCurSubWin;
            DynamicFlagWindow oCurSubWin_Dyn;
            uint nCount = RT.ALen(aSubWindows);
            for (uint i = 1; i <= nCount; i++)
            {
                oCurSubWin = SubWindowAt(i);
                // Dynamic flag windows with no elements are left out of the export. All other
                // pages are written in list order. Word export follows the same rule.
                if (RT.IsInstanceOfUsual(ToUsual(oCurSubWin), "DYNAMICFLAGWINDOW"))
                {
                    oCurSubWin_Dyn = (DynamicFlagWindow)(object)oCurSubWin;
                    if (oCurSubWin_Dyn.GUIElementCollection.GUIElements.Count == 0) // do not print flag windows without content
                    {
                        continue;
                    }
                }
                oCurSubWin.DoExport2Excel(oWriter, 0);
            }
            return true;
        }

        public virtual bool DoExportAll2Word(WordWriter oWriter)
        {
            oWriter.AppendHeader((string)this.Caption, -2);
            TabDialogPage oCurSubWin;
            DynamicFlagWindow oCurSubWin_Dyn;
            uint nCount = RT.ALen(aSubWindows);
            for (uint i = 1; i <= nCount; i++)
            {
                oCurSubWin = SubWindowAt(i);
                oCurSubWin = SubWindowAt(i);
                if (RT.IsInstanceOfUsual(ToUsual(oCurSubWin), "DYNAMICFLAGWINDOW"))
                {
                    oCurSubWin_Dyn = (DynamicFlagWindow)(object)oCurSubWin;
                    if (oCurSubWin_Dyn.GUIElementCollection.GUIElements.Count == 0) // do not print flag windows without content
                    {
                        continue;
                    }
                }
                oCurSubWin.DoExport2Word(oWriter, 0);
            }

            return true;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual bool ExportAll2Word(params __Usual[] a)
        {
            WordWriter oWW = new WordWriter();
            if (!oWW.Start())
            {
                return false;
            }
            if (!DoExportAll2Word(oWW))
            {
                return false;
            }
            oWW.Show();
            return true;
        }

        public virtual void ResizeAndMove(uint nResizeChildIndex)
        {
            uint nCount = RT.ALen(aSubWindows);
            if (nResizeChildIndex == 0 || nResizeChildIndex > nCount)
            {
                Lib.DebugOutput("ERROR: Wrong index given. # children:", nCount, " given index: ", nResizeChildIndex);
                return;
            }
            TabDialogPage oWin = SubWindowAt(nResizeChildIndex);
            int nDelta;

            // Only pages that expose DRAWSIZE can be fitted. Others return with nothing moved.
            if (RT.IsAccess(oWin, "DRAWSIZE"))
            {
                //inserted 20051205; needed to shrink the filterwindow
                Dimension oDim = (Dimension)__Usual.ToObject(RT.IVarGet(oWin, "DRAWSIZE"));

                // nDelta is the shrink amount, and it is negative if the page grew. For example,
                // height 300 with a draw height of 220 gives 80.
                nDelta = (int)(IVar(oWin.Size, "Height") - oDim.Height);
                oWin.Size = ToUsual(new Dimension(IVar(oWin.Size, "Width"), oDim.Height));
            }
            else
            {
                return;
            }

            // The resized page and every page after it move up by nDelta. The resized page's Y
            // plus height stays unchanged: (Y+80)+220 = Y+300. The pages below close the gap.
            for (uint i = nResizeChildIndex; i <= nCount; i++)
            {
                oWin = SubWindowAt(i);
                oWin.Origin = ToUsual(new Point(IVar(oWin.Origin, "X"), IVar(oWin.Origin, "Y") + nDelta));
            }

            for (uint i = nResizeChildIndex; i <= nCount; i++)
            {
                oWin = SubWindowAt(i);
                // Pages with a positive Y are fully repainted. The first page at or below 0
                // repaints only the box from the origin to its canvas right/top corner, and the
                // loop stops there.
                if (IVar(oWin.Origin, "Y") > 0)
                {
                    oWin.RePaint();
                }
                else
                {
                    oWin.RepaintBoundingBox(ToUsual(new BoundingBox(ToUsual(new Point()), ToUsual(new Point(IVar(oWin.CanvasArea, "Right"), IVar(oWin.CanvasArea, "Top"))))));
                    break;
                }
            }
            // The content height drops by the same delta before the scrollbar range is
            // recalculated.
            nHeight = nHeight - nDelta;
            this.__UpdateScrollbar();
        }

        public virtual __Array FlagCaches
        {
            set
            {
                this.aFlagCaches = value;
            }
        }

        /// <summary>
        /// Does nothing here. Being virtual, it is a hook a derived window can override.
        /// </summary>
        public virtual void GroupElementCacheRemoved(GroupElementCache oGEC)
        {
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Usual Destroy(params __Usual[] a)
        {
            // The context menu is destroyed and cleared before the base class tears the window
            // down.
            if (this.ContextMenu != ToUsual(null))
            {
                RT.Send(this.ContextMenu, new __Symbol("DESTROY"));
                this.ContextMenu = ToUsual(null);
            }
            return base.Destroy();
        }

        public virtual bool HasChanged
        {
            get
            {
                bool lEd = lEdited;
                return lEd;
            }
        }

        [ClipperCallingConvention(new string[] { "oRE" })]
        public override __Usual Resize(params __Usual[] a)
        {
            __Usual oRE = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oRE = a[0];
            }

            // Base resizing runs first, so the scrollbar update uses the new canvas height.
            base.Resize(oRE);

            this.__UpdateScrollbar();

            TabDialogPage oTab;
            if (!RT.Empty(aSubWindows))
            {
                uint nCount = RT.ALen(aSubWindows);
                for (uint i = 1; i <= nCount; i++)
                {
                    oTab = SubWindowAt(i);
                    // Each page takes the event's width less 20 and keeps its current height.
                    oTab.Size = ToUsual(new Dimension(IVar(oRE, "Width") - 20, IVar(oTab.Size, "Height")));
                }
            }
            return __Usual._NIL;
        }

        public virtual unsafe bool Load(DBItem oItem, bool lSavingFirst)
        {
            bool lTemp = true;
            bool lTemp2 = true;

            // When asked, this offers to save pending edits first, and stops if _QuerySave returns
            // false.
            if (lSavingFirst && !this._QuerySave())
            {
                return false;
            }

            // An empty manager aborts before the window lock is taken, so no unlock is needed on
            // this path.
            if (RT.Empty(ToUsual(oFieldDataManager)))
            {
                Lib.DebugOutput("ERROR: Empty field data manager - aborting load");
                return false;
            }

            //lock window update to avoid ugly repositioning
            Win32.LockWindowUpdate((void*)RT.Send(this.Owner, new __Symbol("HANDLE")));

            // The manager gets the item before any drawing. Without a filter, the window always
            // redraws. With one, the result of SetItem decides whether to redraw.
            oFieldDataManager.Item = oItem;
            if (!RT.Empty(ToUsual(oDynamicCacheFilter)))
            {
                lTemp2 = oDynamicCacheFilter.SetItem(oItem);
            }
            if (lTemp2)
            {
                this.DrawControls(nLabelWidth);
            }

            TabDialogPage oTab;
            bool lThisResult;
            uint nCount = RT.ALen(aSubWindows);
            for (uint i = 1; i <= nCount; i++)
            {
                oTab = SubWindowAt(i);
                // Every page is loaded even after an earlier page fails. The result is true only
                // if all of them succeed.
                lThisResult = oTab.Load(oFieldDataManager, true);

                lTemp = lTemp ? lThisResult : false;
                // Each page is refitted right after loading, so the pages below move up by
                // whatever space that page gave back.
                if (oProperties.lResizeMultilineControlsOnLineChange)
                {
                    this.ResizeAndMove(i);
                }
            }

            //unlock window update
            Win32.LockWindowUpdate(null);

            return lTemp;
        }

        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual QueryClose(params __Usual[] a)
        {
            __Usual oE = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oE = a[0];
            }

            bool bQClose = (bool)base.QueryClose(oE);
            bool bSaveReply = this._QuerySave();

            return bQClose && bSaveReply;
        }

        public virtual bool LoadWithForced(DBItem oItem, bool lForceReload)
        {
            // The same item object, already loaded and not forced, returns true without reloading.
            // Any other case loads without a save prompt.
            if (!RT.Empty(ToUsual(oFieldDataManager)) && !RT.Empty(ToUsual(oFieldDataManager.Item))
                    && object.ReferenceEquals(oFieldDataManager.Item, oItem)
                    && !lForceReload)
            {
                return true;
            }
            else
            {
                return this.Load(oItem, false);
            }
        }

        [ClipperCallingConvention(new string[] { "sEvent", "uValue" })]
        public virtual __Usual Notify(params __Usual[] a)
        {
            __Usual sEvent = default(__Usual);
            __Usual uValue = default(__Usual);
            if (a != null && a.Length > 0)
            {
                sEvent = a[0];
                if (a.Length > 1)
                {
                    uValue = a[1];
                }
            }

            uint wCount;

            string cCaption = "";
            string cText_Temp = "";

            // A repeated EDITED is ignored while the flag is set, so the suffix is added only
            // once.
            if (sEvent == (__Usual)new __Symbol("EDITED") && !lEdited)
            {
                cCaption = (string)this.Caption;

                cCaption += Language.Language.GetLang("LANG_DATA_EDITED");

                this.Caption = cCaption;
                lEdited = true;
            }
            else if (sEvent == (__Usual)new __Symbol("SAVED") && lEdited)
            {
                cText_Temp = (string)this.Caption;
                wCount = (uint)cText_Temp.Length;

                if (wCount > 0)
                {
                    // The suffix is removed by keeping the caption's first (length minus suffix
                    // length) characters. For example, a 12-character caption with a 3-character
                    // suffix keeps 9.
                    cCaption = RT.SubStr(cText_Temp, 1, wCount - (uint)Language.Language.GetLang("LANG_DATA_EDITED").Length);
                    this.Caption = cCaption;
                }
                lEdited = false;
            }

            // Every event is passed on to the owner when the owner has a NOTIFY method, whether or
            // not this window changed state.
            if (RT.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
            {
                RT.Send(this.Owner, new __Symbol("NOTIFY"), sEvent, uValue);
            }

            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params __Usual[] a)
        {
            // this method will try to save any data in the user fields
            bool lTemp = true;
            uint nCount = RT.ALen(aSubWindows);
            for (uint i = 1; i <= nCount; i++)
            {
                TabDialogPage oWin = SubWindowAt(i);
                // Every page is saved even after one fails. The result is false if any page
                // failed.
                bool lThisResult = oWin.Save();
                lTemp = lThisResult ? lTemp : false;
            }
            // SAVED is sent regardless of the result, so the edited flag and the caption suffix
            // are cleared even when a page failed to save.
            this.Notify((__Usual)new __Symbol("SAVED"));
            return lTemp;
        }

        public virtual void SetReadOnly(bool l)
        {
            TabDialogPage oSub;

            // Stored so that DrawControls can apply it again to the pages it rebuilds.
            lIsReadOnly = l;
            uint nCount = RT.ALen(aSubWindows);
            for (uint i = 1; i <= nCount; i++)
            {
                oSub = SubWindowAt(i);
                oSub.SetReadOnly(l);
                // After switching state, picture windows are also told to refresh their image
                // info.
                if (RT.IsInstanceOf(oSub, "PICTUREWINDOW"))
                {
                    RT.Send(ToUsual(oSub), new __Symbol("REFRESHIMAGEINFO"));
                }
            }
        }

        [ClipperCallingConvention(new string[] { "oScrollEvent" })]
        public override unsafe __Usual VerticalScroll(params __Usual[] a)
        {
            __Usual oScrollEvent = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oScrollEvent = a[0];
            }

            ScrollEvent oSE = (ScrollEvent)__Usual.ToObject(oScrollEvent);

            if (!RT.Empty(ToUsual(oSE)))
            {
                // The client area scrolls by the old position minus the new one. For example, 40
                // to 70 scrolls by -30. The single case of old 0 and new 1 is not scrolled.
                if (oSE.OldPosition != 0 || oSE.Position != 1)
                {
                    Win32.ScrollWindow(this.Handle(), 0, oSE.OldPosition - oSE.Position, null, null);
                }
            }

            return base.VerticalScroll(oScrollEvent);
        }
    }
}
