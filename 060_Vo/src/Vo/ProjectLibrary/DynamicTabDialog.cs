/*
 * Hosts a project's dynamic flag pages as tabs of one tab control, with an optional top pane
 * holding a close button, a save split button and a help text area. Callers queue extra pages with
 * AppendTab and then call DrawTabs, which builds one page per flag cache the filter lets through,
 * adds the queued pages after them and numbers all tabs "1", "2" and so on. The aFlags array, the
 * _nNoFlags count and the flag-number-to-tab map are filled there and drive loading, saving,
 * read-only state, selection and caption marking. Notify turns child events into lazy page
 * drawing, help text updates and tab marks, and passes most of them on to the owner.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Domain.DynGui;
using Infrastructure.DynGUI;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;


using MarkType = Infrastructure.DynGUI.MarkType;
namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DynamicTabDialog : OfficeExportDynDataDialog
    {
    	/// <summary>
    	/// VO's Init(oOwner, oProject) as the dynamic tab windows make (and Redraw remakes) their dialog: the project
    	/// its flag pages, save button and exports use, and no custom page yet (AppendTab queues them before
    	/// DrawTabs).
    	/// </summary>
    	public DynamicTabDialog(params Vulcan.__Usual[] args) : base(args)
    	{
    	    // The `as` cast leaves oProject null when the second argument is not a Project, as it
    	    // also is when only an owner is passed.
    	    oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Project : null;
    	    // Custom tabs are only queued here; DrawTabs turns each queued [caption, page] pair
    	    // into a tab after the flag pages.
    	    aCustomTabs = new __Array(new __Usual[0]);
    	}
        /// <summary>
        /// Pages in tab order, flag windows first and then custom pages; element n-1 is the page
        /// behind the tab symbol n.
        /// </summary>
        protected __Array aFlags;
        /// <summary>
        /// Count of valid entries in aFlags and of tabs in the tab control; every loop over pages
        /// runs 1.._nNoFlags.
        /// </summary>
        protected uint _nNoFlags;
        protected bool lIsReadOnly;
        protected __Array aCustomTabs;
        protected bool lLoadAndSave = false;
        protected PushButton oCloseButton;
        protected SaveChangeListSplitButtonController oSaveButtonController;
        protected Vo.Library.XPMultiLineEdit oHelpText;
        protected FixedIcon oHelpIcon;
        protected Domain.DynGui.WindowCache oWindowCache;
        protected TabWindowDrawerProperties oTWDP;
        protected Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter oDynamicCacheFilter;
        /// <summary>
        /// Maps a flag cache's FlagNo to the tab symbol text ("1", "2", ...); it stays null until
        /// DrawTabs runs and holds flag pages only, never custom tabs.
        /// </summary>
        private Dictionary<string, string> oFlagNumberToTabIndexMap = null;
        private bool lMarkElements = false;

        /// <summary>
        /// Expects a 1-based tab index; page controls are built on first visit instead of when
        /// DrawTabs runs.
        /// </summary>
        public virtual unsafe void _TabSelectionChangingTo(uint nIndex)
        {
            TabDialogPage oTab;
            // An out-of-range index only shows an error box; no page is drawn or loaded.
            if (nIndex < 1 || nIndex > this._nNoFlags)
            {
                global::Library.Functions.ErrorMsgBox("", "DynamicTabDialog:_TabSelectionChangingTo() illegal index: " + VulcanRTFuncs.Functions.AsString((__Usual)nIndex), (Vulcan.VO.Window)this);
            }
            else
            {
                oTab = (TabDialogPage)(object)__Usual.ToObject(aFlags.__GetElement((int)nIndex - 1));
                if (!oTab.ControlsDrawn)
                {
                    // Locking window updates while the controls are built avoids repainting the
                    // dialog for each new control; passing null releases the lock.
                    VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
                    oTab.DrawControls();
                    VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
                }

                // Help text from the previous page is cleared and hidden so it does not stay on
                // screen for a control of another page.
                if (this.oHelpText != null)
                {
                    ((Vulcan.VO.TextControl)this.oHelpText).CurrentText = (__Usual)"";
                }

                // With LoadAndSave on, the page is reloaded each time it is selected, without
                // forcing a reload.
                if (lLoadAndSave)
                {
                    oTab.Load(this.oFieldDataManager, false);
                }

                if (this.oHelpText != null)
                {
                    ((Vulcan.VO.Control)oHelpIcon).Hide();
                    ((Vulcan.VO.Control)oHelpText).Hide();
                }
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ButtonSave(params __Usual[] args)
        {
            // The controller records which button started the save before the owner runs its SAVE;
            // SaveUsingChangeList and SaveUsingLogNote then reflect that choice.
            oSaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVE"));
            VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("SAVE"));
        }

        public virtual bool SaveUsingLogNote
        {
            // Reads from the save controller, which exists only after DrawTabs ran with the button
            // pane.
            get { return oSaveButtonController.SaveUsingLogNote; }
        }

        public virtual bool MarkElements
        {
            get
            {
                return lMarkElements;
            }
            set
            {
                // Only when marking is switched from on to off are the " *" marks stripped from
                // every flag tab caption; switching it on adds no marks until Load or a FLAGMARKED
                // event.
                if (lMarkElements && !value)
                {
                    string[] aFlagNumbers = FlagNumbersInTabs;
                    for (uint nFlag = 1; nFlag <= (uint)aFlagNumbers.Length; nFlag++)
                    {
                        this.MarkTabAsMarked(aFlagNumbers[nFlag - 1], false);
                    }
                }
                lMarkElements = value;
                // The new setting is passed to every page, custom pages included.
                for (uint u = 1; u <= _nNoFlags; u++)
                {
                    TabDialogPage oTab = (TabDialogPage)(object)__Usual.ToObject(aFlags.__GetElement((int)u - 1));
                    oTab.MarkElements = (__Usual)value;
                }
            }
        }

        public virtual void SetTabReadOnly(string cFlagNo, bool lReadOnly)
        {
            // Before DrawTabs there is no map, so the call does nothing; an unknown flag number
            // does nothing either.
            if (oFlagNumberToTabIndexMap == null)
            {
            }
            else if (oFlagNumberToTabIndexMap.ContainsKey(cFlagNo))
            {
                __Symbol cIndex = VulcanRTFuncs.Functions.String2Symbol(oFlagNumberToTabIndexMap[cFlagNo]);
                TabDialogPage oTab = (TabDialogPage)(object)__Usual.ToObject(((Vulcan.VO.TabControl)this.oTabControl).GetTabPage((__Usual)cIndex));
                oTab.SetReadOnly(lReadOnly);
            }
        }

        public virtual void AppendTab(TabDialogPage oTabDialogPage, string cCaption)
        {
            // Each entry is a two-element array [caption, page], read back by DrawTabs at
            // positions 0 and 1.
            VulcanRTFuncs.Functions.AAdd(aCustomTabs, (__Usual)new __Array(new __Usual[] { (__Usual)cCaption, __Usual.op_Implicit((object)oTabDialogPage) }));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ButtonSaveChangeList(params __Usual[] args)
        {
            // Same path as ButtonSave, with the change-list choice recorded instead.
            oSaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVECHANGELIST"));
            VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("SAVE"));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ButtonSaveNote(params __Usual[] args)
        {
            // Same path as ButtonSave, with the log-note choice recorded instead.
            oSaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVENOTE"));
            VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("SAVE"));
        }

        /// <summary>
        /// Finds the current page by reference and moves one tab forward or back, wrapping at both
        /// ends; if the current page is not in aFlags nothing happens.
        /// </summary>
        public virtual void SelectNextFlag(bool lNext)
        {
            uint nIndex = 1;
            TabDialogPage oCurrentFlag = CurrentFlag;

            for (uint i = 1; i <= _nNoFlags; i++)
            {
                TabDialogPage oFlag = (TabDialogPage)(object)__Usual.ToObject(aFlags.__GetElement((int)i - 1));

                if ((object)oFlag == (object)oCurrentFlag)
                {
                    if (lNext)
                    {
                        // With 3 tabs, Next from tab 3 gives 1 and from tab 1 gives 2.
                        nIndex = i == _nNoFlags ? 1u : i + 1;
                    }
                    else
                    {
                        // With 3 tabs, Previous from tab 1 gives 3.
                        nIndex = i == 1 ? _nNoFlags : i - 1;
                    }
                    // Drawing the target page comes before SelectTab so its controls exist when it
                    // is shown.
                    this._TabSelectionChangingTo(nIndex);
                    ((Vulcan.VO.TabControl)this.oTabControl).SelectTab((__Usual)VulcanRTFuncs.Functions.String2Symbol(VulcanRTFuncs.Functions.AsString((__Usual)nIndex)));
                    break;
                }
            }
        }

        /// <summary>
        /// Applies the state to every page and hides the save button while read-only or shows it
        /// again otherwise.
        /// </summary>
        public virtual void SetReadOnly(bool lValue)
        {
            lIsReadOnly = lValue;

            for (uint u = 1; u <= _nNoFlags; u++)
            {
                TabDialogPage oTab = (TabDialogPage)(object)__Usual.ToObject(aFlags.__GetElement((int)u - 1));
                oTab.SetReadOnly(lValue);
            }

            if (lValue)
            {
                this.HideSaveButton();
            }
            else
            {
                this.ShowSaveButton();
            }
        }

        public virtual TabDialogPage CurrentFlag
        {
            // Casts whatever page the tab control reports, so it may be a custom page rather than
            // a DynamicFlagWindow.
            get { return (TabDialogPage)(object)__Usual.ToObject(((Vulcan.VO.TabControl)oTabControl).CurrentPage); }
        }

        /// <summary>
        /// Builds the whole dialog body; the window cache supplies the flag caches and the
        /// properties choose tab style, texture and which save modes are allowed.
        /// </summary>
        public virtual unsafe void DrawTabs(Domain.DynGui.WindowCache oWindowCache, TabWindowDrawerProperties oTabWindowDrawerProperties, int nTabControlHeight, bool lDrawButtonPane)
        {
            oTWDP = oTabWindowDrawerProperties;
            this.oWindowCache = oWindowCache;
            DynamicFlagWindow oFlag;
            Domain.DynGui.FlagCache oFlagCache;
            Point oTabFlagPoint;

            if (lDrawButtonPane)
            {
                // The close button sits 120 pixels left of the canvas's right edge, 100 by 20, and
                // sends ENDWINDOW when pressed.
                this.oCloseButton = new PushButton(__Usual.op_Implicit((object)this), (__Usual)(-1),
                    __Usual.op_Implicit((object)new Point(VulcanRTFuncs.Functions.IVarGet((object)__Usual.ToObject(this.CanvasArea), "Width") - (__Usual)120, (__Usual)9)),
                    __Usual.op_Implicit((object)new Dimension((__Usual)100, (__Usual)20)));
                ((Vulcan.VO.Control)oCloseButton).HyperLabel = __Usual.op_Implicit((object)new HyperLabel((__Usual)new __Symbol("ENDWINDOW"), (__Usual)Languages.Language.GetLang("LANG_CLOSE")));
                ((Vulcan.VO.Control)oCloseButton).OwnerAlignment = (__Usual)20608u;
                ((Vulcan.VO.Control)oCloseButton).Show();

                // The key for the remembered save mode includes the window cache name, so each
                // window cache keeps its own last choice.
                this.oSaveButtonController = new SaveChangeListSplitButtonController(__Usual.op_Implicit((object)oProject),
                    (__Usual)("LastSaveUsingChangeList" + VulcanRTFuncs.Functions.AsString((__Usual)((Domain.DynGui.DynDataCache)oWindowCache).Name)),
                    (__Usual)oTWDP.ForceSaveUsingChangeList, (__Usual)oTWDP.AllowSaveUsingChangeList, (__Usual)oTWDP.AllowSaveUsingLogNote);
                // The save split button sits 240 pixels from the right edge, to the left of the
                // close button.
                oSaveButtonController.Draw((Vulcan.VO.Window)this,
                    new Point(VulcanRTFuncs.Functions.IVarGet((object)__Usual.ToObject(this.CanvasArea), "Width") - (__Usual)240, (__Usual)9),
                    new Dimension((__Usual)100, (__Usual)20));
                oSaveButtonController.OwnerAlignment = 20608;

                this.oHelpIcon = new FixedIcon(__Usual.op_Implicit((object)this), (__Usual)(-1), __Usual.op_Implicit((object)new Point((__Usual)5, (__Usual)10)));

                oHelpIcon.SetIcon(__Usual.op_Implicit((object)new Icon((__Usual)2)));
                ((Vulcan.VO.Control)oHelpIcon).OwnerAlignment = (__Usual)4224u;
                ((Vulcan.VO.Control)oHelpIcon).Hide();

                // The help box starts right of the icon and is 300 pixels narrower than the
                // canvas; it is read-only and stays hidden until Notify has help text to show.
                this.oHelpText = new Vo.Library.XPMultiLineEdit(__Usual.op_Implicit((object)this), (__Usual)(-1),
                    __Usual.op_Implicit((object)new Point((__Usual)45, (__Usual)2)),
                    __Usual.op_Implicit((object)new Dimension(VulcanRTFuncs.Functions.IVarGet((object)__Usual.ToObject(this.CanvasArea), "Width") - (__Usual)300, (__Usual)50)));
                ((Vulcan.VO.Control)oHelpText).SetStyle((__Usual)2097152u, (__Usual)true);
                ((Vulcan.VO.Control)oHelpText).OwnerAlignment = (__Usual)5248u;
                ((Vulcan.VO.Edit)oHelpText).ReadOnly = (__Usual)true;
                ((Vulcan.VO.Control)oHelpText).Hide();
                // The tab control starts 55 pixels down, below the button pane, or at the top when
                // there is no pane.
                oTabFlagPoint = new Point((__Usual)0, (__Usual)55);
            }
            else
            {
                oTabFlagPoint = new Point((__Usual)0, (__Usual)0);
            }
            Dimension oTabFlagDim = new Dimension(VulcanRTFuncs.Functions.IVarGet((object)__Usual.ToObject(this.CanvasArea), "Width"), (__Usual)nTabControlHeight);

            if (oTWDP.DrawTabs)
            {
                this.oTabControl = new Vo.Library.MyTabControl(__Usual.op_Implicit((object)this), (__Usual)1, __Usual.op_Implicit((object)oTabFlagPoint), __Usual.op_Implicit((object)oTabFlagDim), (__Usual)512);
            }
            else
            {
                this.oTabControl = new Vo.Library.MyTabControl(__Usual.op_Implicit((object)this), (__Usual)1, __Usual.op_Implicit((object)oTabFlagPoint), __Usual.op_Implicit((object)oTabFlagDim), (__Usual)1792);
                // Win32 TabCtrl_SetItemSize gives every tab item width 0 and height 1.
                VulcanVOWin32APILibrary.Functions.TabCtrl_SetItemSize(((Vulcan.VO.Control)oTabControl).Handle(), (ushort)0, (ushort)1);
            }
            ((Vulcan.VO.Control)oTabControl).OwnerAlignment = (__Usual)1408u;
            if (oTWDP.TabStyleFillWidth)
            {
                ((Vulcan.VO.Control)this.oTabControl).SetStyle((__Usual)0u, (__Usual)true);
            }

            // Makes the dynamic Tab Windows
            oFlagNumberToTabIndexMap = new Dictionary<string, string>();
            // Page state is rebuilt from scratch here, but aCustomTabs is not cleared, so the
            // queued pages are appended again on every call.
            IList<Domain.DynGui.FlagCache> flags = this.oWindowCache.Flags;
            this._nNoFlags = 0;
            aFlags = new __Array(new __Usual[0]);
            for (uint dwIndex = 1; dwIndex <= (uint)flags.Count; dwIndex++)
            {
                oFlagCache = flags[(int)(dwIndex - 1)];
                // A filtered-out cache gets no tab and does not advance the count; with caches A,
                // B, C and B excluded, A becomes tab "1" and C tab "2".
                if (this.oDynamicCacheFilter != null && !this.oDynamicCacheFilter.Include(oFlagCache))
                {
                    continue;
                }

                this._nNoFlags += 1;

                oFlag = new DynamicFlagWindow(__Usual.op_Implicit((object)this), __Usual.op_Implicit((object)oProject), __Usual.op_Implicit((object)oFlagCache), __Usual.op_Implicit((object)oTWDP));
                oFlag.DynamicCacheFilter = oDynamicCacheFilter;
                // The tab symbol is the running count as text, which is what the map, SelectTab
                // and GetTabPage look tabs up by.
                oTabControl.AppendTab((__Usual)VulcanRTFuncs.Functions.String2Symbol(VulcanRTFuncs.Functions.AsString((__Usual)this._nNoFlags)), (__Usual)oFlagCache.Name, __Usual.op_Implicit((object)oFlag), (__Usual)0);
                // Dictionary.Add throws if two included caches share a FlagNo.
                oFlagNumberToTabIndexMap.Add(oFlagCache.FlagNo, VulcanRTFuncs.Functions.AsString((__Usual)this._nNoFlags));
                if (!oTWDP.Texture)
                {
                    ((Vulcan.VO.Window)oFlag).Background = __Usual.op_Implicit((object)global::Library.Functions.GetSysBrush(15u));
                }

                VulcanRTFuncs.Functions.AAdd(aFlags, __Usual.op_Implicit((object)oFlag));
            }

            // Custom tabs continue the numbering; with 2 flag pages and 1 queued page, the queued
            // page becomes tab "3".
            for (uint dwIndex = 1; dwIndex <= VulcanRTFuncs.Functions.ALen(aCustomTabs); dwIndex++)
            {
                this._nNoFlags += 1;

                oTabControl.AppendTab((__Usual)VulcanRTFuncs.Functions.String2Symbol(VulcanRTFuncs.Functions.AsString((__Usual)this._nNoFlags)),
                    aCustomTabs.__GetElement(new int[] { (int)dwIndex - 1, 0 }),
                    aCustomTabs.__GetElement(new int[] { (int)dwIndex - 1, 1 }),
                    (__Usual)0);
                // Element 1 of the queued pair is the page itself, so aFlags stays in step with
                // the tab order.
                VulcanRTFuncs.Functions.AAdd(this.aFlags, this.aCustomTabs.__GetElement(new int[] { (int)dwIndex - 1, 1 }));
            }

            // Each tab is selected once in order, before the first tab is selected again below.
            for (uint i = 1; i <= _nNoFlags; i++)
            {
                ((Vulcan.VO.TabControl)this.oTabControl).SelectTab((__Usual)VulcanRTFuncs.Functions.String2Symbol(VulcanRTFuncs.Functions.AsString((__Usual)i)));
            }

            // Only the first page is drawn and given its first control now; the others wait for
            // _TabSelectionChangingTo.
            if (_nNoFlags != 0)
            {
                VulcanRTFuncs.Functions.Send(this.aFlags.__GetElement(0), (__Usual)new __Symbol("DRAWCONTROLS"));
                VulcanRTFuncs.Functions.Send(this.aFlags.__GetElement(0), (__Usual)new __Symbol("SETFIRSTTABCONTROL"));
                ((Vulcan.VO.TabControl)this.oTabControl).SelectTab((__Usual)VulcanRTFuncs.Functions.String2Symbol("1"));
            }
            ((Vulcan.VO.TabControl)this.oTabControl).Show();
        }


        /// <summary>
        /// Adds or removes a trailing " *" on the tab caption of the given flag; flag numbers
        /// missing from the map, or a map not yet built, are ignored.
        /// </summary>
        private void MarkTabAsMarked(string cFlagNo, bool lMark)
        {
            string Mark = " *";
            if (oFlagNumberToTabIndexMap != null)
            {
                if (oFlagNumberToTabIndexMap.ContainsKey(cFlagNo))
                {
                    __Symbol cIndex = VulcanRTFuncs.Functions.String2Symbol(oFlagNumberToTabIndexMap[cFlagNo]);
                    string sOldCaption = "";
                    sOldCaption = (string)((Vulcan.VO.TabControl)oTabControl).GetCaption((__Usual)cIndex);
                    if (lMark)
                    {
                        // The EndsWith checks keep the mark single: "General" becomes "General *",
                        // and marking again leaves it unchanged.
                        if (!sOldCaption.EndsWith(Mark))
                        {
                            ((Vulcan.VO.TabControl)oTabControl).SetCaption((__Usual)cIndex, (__Usual)(sOldCaption + Mark));
                        }
                    }
                    else //unmark
                    {
                        // Unmarking cuts the two mark characters off, so "General *" goes back to
                        // "General".
                        if (sOldCaption.EndsWith(Mark))
                        {
                            ((Vulcan.VO.TabControl)oTabControl).SetCaption((__Usual)cIndex, (__Usual)sOldCaption.Substring(0, sOldCaption.Length - Mark.Length));
                        }
                    }
                }
            }
        }

        public virtual __Array CurrentTabPageGUIelements
        {
            get
            {
                // Only DynamicFlagWindow pages carry GUI elements; a custom page yields an empty
                // array.
                return VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)CurrentFlag), "DYNAMICFLAGWINDOW")
                    ? ((DynamicFlagWindow)(object)CurrentFlag).GUIElementCollection.GUIElements
                    : new __Array(new __Usual[0]);
            }
        }

        public virtual Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter DynamicCacheFilter
        {
            get { return oDynamicCacheFilter; }
            // Read by DrawTabs and handed to each flag window, so setting it after DrawTabs
            // changes nothing until the next DrawTabs.
            set { oDynamicCacheFilter = value; }
        }

        public virtual bool LoadAndSave
        {
            set { lLoadAndSave = value; }
        }

        public virtual Torvoza.Galtenix.Classes.FieldDataManager FieldDataManager
        {
            get { return oFieldDataManager; }
        }

        public virtual __Array Flags
        {
            get { return aFlags; }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void HideSaveButton(params __Usual[] args)
        {
            if (oSaveButtonController != null)
            {
                ((SplitButtonController)oSaveButtonController).Hide();
            }
        }

        /// <summary>
        /// Stores the manager and its item, then loads pages in tab order; once a page reports
        /// failure the later pages are not loaded, so with 4 pages and page 2 failing, pages 3 and
        /// 4 are skipped and the result is false.
        /// </summary>
        public virtual bool Load(Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload)
        {
            bool lLoadTabs = true;
            this.oFieldDataManager = oFieldDataManager;
            this.oItem = oFieldDataManager.Item;
            for (uint i = 1; i <= this._nNoFlags; i++)
            {
                TabDialogPage oTab = (TabDialogPage)(object)__Usual.ToObject(this.aFlags.__GetElement((int)i - 1));
                lLoadTabs = lLoadTabs ? oTab.Load(oFieldDataManager, lForceReload) : false;
            }
            // With marking on, each flag tab is marked when the manager has any WrongValue or
            // Marked entry for that flag number, and unmarked otherwise.
            if (lMarkElements)
            {
                string[] cFlagNumbers = FlagNumbersInTabs;
                uint iRecSet;
                iRecSet = (uint)cFlagNumbers.Length;
                for (uint iTab = 1; iTab <= iRecSet; iTab++)
                {
                    MarkTabAsMarked(cFlagNumbers[iTab - 1], oFieldDataManager.HasAnyWithMarkType(cFlagNumbers[iTab - 1],
                        new __Array(new __Usual[] { __Usual.op_Implicit((object)MarkType.WrongValue), __Usual.op_Implicit((object)MarkType.Marked) })));
                }
            }
            return lLoadTabs;
        }

        /// <summary>
        /// Copies the map's keys into an array in the dictionary's enumeration order.
        /// </summary>
        private string[] FlagNumbersInTabs
        {
            get
            {
                Dictionary<string, string>.KeyCollection dictionaryKeys = this.oFlagNumberToTabIndexMap.Keys;
                string[] keyArray = new string[dictionaryKeys.Count];
                dictionaryKeys.CopyTo(keyArray, 0);
                return keyArray;
            }
        }

        [ClipperCallingConvention(new string[] { "sEvent", "uValue" })]
        public override __Usual Notify(params __Usual[] args)
        {
            __Usual sEvent = default(__Usual);
            __Usual uValue = default(__Usual);
            if (args != null && args.Length > 0)
            {
                sEvent = args[0];
                if (args.Length > 1)
                {
                    uValue = args[1];
                }
            }
            string cInput = "";

            // A page change is handled here and, unlike the other events, not passed on to the
            // owner.
            if (sEvent == (__Usual)new __Symbol("TABPAGECHANGINGTO"))
            {
                this._TabSelectionChangingTo((uint)uValue);
            }
            else
            {
                // For these two events uValue is the GUI element; its group cache's help text,
                // when not empty, is shown together with the icon, otherwise both are hidden.
                if ((sEvent == (__Usual)new __Symbol("SELECTEDCONTROLCHANGED")) || (sEvent == (__Usual)new __Symbol("MOUSEMOVECONTROLENTER")))
                {
                    GUIElement oGUIElement;
                    oGUIElement = (GUIElement)(object)__Usual.ToObject(uValue);
                    if (oGUIElement.GroupElementCache != null)
                    {
                        cInput = oGUIElement.GroupElementCache.HelpText;
                    }
                    if (oHelpText != null)
                    {
                        if (!VulcanRTFuncs.Functions.Empty((__Usual)cInput))
                        {
                            ((Vulcan.VO.TextControl)oHelpText).CurrentText = (__Usual)cInput;
                            ((Vulcan.VO.Control)oHelpIcon).Show();
                            ((Vulcan.VO.Control)oHelpText).Show();
                        }
                        else
                        {
                            ((Vulcan.VO.Control)oHelpIcon).Hide();
                            ((Vulcan.VO.Control)oHelpText).Hide();
                        }
                    }
                }

                // For FLAGMARKED uValue holds a flag number; an empty value marks nothing.
                if (sEvent == (__Usual)new __Symbol("FLAGMARKED"))
                {
                    if (!VulcanRTFuncs.Functions.Empty(uValue))
                    {
                        this.MarkTabAsMarked(VulcanRTFuncs.Functions.AsString(uValue), true);
                    }
                }

                // Every event but a page change reaches the owner's NOTIFY, when the owner has
                // that method.
                if (VulcanRTFuncs.Functions.IsMethod((object)__Usual.ToObject(Owner), "NOTIFY"))
                {
                    VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("NOTIFY"), sEvent, uValue);
                }
            }

            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params __Usual[] args)
        {
            bool lReturn = true;
            TabDialogPage oTab;

            for (uint u = 1; u <= this._nNoFlags; u++)
            {
                oTab = (TabDialogPage)(object)__Usual.ToObject(aFlags.__GetElement((int)u - 1));
                // The && stops at the first failing page; with pages 1 to 3 and page 1 failing,
                // pages 2 and 3 are not saved and the result is false.
                lReturn = lReturn && oTab.Save();
            }

            return lReturn;
        }

        public virtual bool SaveUsingChangeList
        {
            get { return oSaveButtonController.SaveUsingChangeList; }
        }

        /// <summary>
        /// Searches flag pages only, skipping custom pages, selects the first one whose FlagNo
        /// matches and returns true; an empty flag number or no tab control yet returns false.
        /// </summary>
        public virtual bool SelectFlag(string cFlagNo)
        {
            if (VulcanRTFuncs.Functions.Empty((__Usual)cFlagNo) || oTabControl == null)
            {
                return false;
            }
            for (uint lIndex = 1; lIndex <= this._nNoFlags; lIndex++)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aFlags.__GetElement((int)lIndex - 1), "DYNAMICFLAGWINDOW"))
                {
                    DynamicFlagWindow oFlag = (DynamicFlagWindow)(object)__Usual.ToObject(aFlags.__GetElement((int)lIndex - 1));
                    if (oFlag.FlagNo == cFlagNo)
                    {
                        // As in SelectNextFlag, the page is drawn before its tab is selected.
                        this._TabSelectionChangingTo(lIndex);
                        ((Vulcan.VO.TabControl)this.oTabControl).SelectTab((__Usual)VulcanRTFuncs.Functions.String2Symbol(VulcanRTFuncs.Functions.AsString((__Usual)lIndex)));
                        return true;
                    }
                }
            }
            return false;
        }

        public virtual Vo.Library.MyTabControl TabControl
        {
            get { return oTabControl; }
        }

        /// <summary>
        /// Opens the save split button's menu; the controller exists only after DrawTabs built the
        /// button pane.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowDropDownButtonMenu(params __Usual[] args)
        {
            ((SplitButtonController)oSaveButtonController).ShowDropDownButtonMenu();
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowSaveButton(params __Usual[] args)
        {
            // The null check covers dialogs drawn without the button pane, which have no save
            // controller.
            if (oSaveButtonController != null)
            {
                ((SplitButtonController)oSaveButtonController).Show();
            }
        }
    }
}
