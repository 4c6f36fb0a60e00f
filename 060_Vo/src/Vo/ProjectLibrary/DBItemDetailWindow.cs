/*
 * A base dialog for showing and editing one database record. The constructor takes the project
 * from its second argument and creates the container and the GUI element list. Draw hands the
 * layout to a drawer object and keeps the elements it produced; export and SetReadOnly later walk
 * those elements. Edit, list box, checkbox and date events set the change flag. Load binds a
 * record into the container and clears the flag. Save writes through the container and notifies
 * the owner. QueryClose asks whether to save pending changes before closing.
 */
using Vulcan;
using Vulcan.VO;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// Both export interfaces are met by writing every element in aGUIElements under the window
    /// caption.
    /// </summary>
    public class DBItemDetailWindow : Vo.Library.ResizableDialog, Vo.Library.IExport2Excel, Vo.Library.IExport2Word
    {
        /// <summary>
        /// VO's Init(oOwner, oProject), the part every detail window shares: the project, the container that
        /// binds the drawn GUI elements to the loaded item (Load, Save) and the list Draw appends those elements
        /// to (export, SetReadOnly). The subclass draws its fields.
        /// </summary>
        public DBItemDetailWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // With fewer than two arguments, or a second argument that is not a Project, the 'as'
            // cast leaves oProject null instead of throwing.
            oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Torvoza.Galtenix.Classes.Project : null;
            oContainer = new GUIElementDBItemContainer();
            aGUIElements = new __Array();
        }

        protected Torvoza.Galtenix.Classes.Project oProject;
        protected Torvoza.Galtenix.Classes.DBRecord oItem;
        protected string cTitle;
        protected GUIElementDBItemContainer oContainer;
        protected PushButton oSaveButton;
        /// <summary>
        /// Dirty flag. Control event handlers set it; Load, Draw and a successful Save clear it;
        /// QueryClose and Save read it.
        /// </summary>
        protected bool lHasChanged;
        /// <summary>
        /// Set by SetReadOnly and checked by ButtonClick, so checkbox clicks do not mark a
        /// read-only window as changed.
        /// </summary>
        protected bool lIsReadOnly;
        /// <summary>
        /// Array of arrays: each Draw call appends the drawer's whole element array as one entry,
        /// and SetReadOnly scans each inner array in turn.
        /// </summary>
        protected __Array aGUIElements;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ButtonClick(params __Usual[] a)
        {
            __Usual r;
            __Usual oControlEvent = (a != null && a.Length > 0) ? a[0] : new __Usual();
            base.ButtonClick(oControlEvent);
            if ((!(this == null)))
            {
                if ((VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") != __Usual.op_Implicit((object)null)))
                {
                    // Only checkbox clicks count as edits; clicks on other buttons leave the flag
                    // as it is.
                    if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")), "CHECKBOX") && !lIsReadOnly)
                    {
                        lHasChanged = true;
                    }
                }
            }
            r = __Usual._NIL;
            return r;
        }

        /// <summary>
        /// SetReadOnly reads and writes the flag through this virtual property, so an override also
        /// sees those changes.
        /// </summary>
        public virtual bool HasChanged
        {
            get
            {
                return lHasChanged;
            }

            set
            {
                lHasChanged = value;
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual QueryClose(params __Usual[] a)
        {
            __Usual r;
            __Usual oE = (a != null && a.Length > 0) ? a[0] : new __Usual();
            if (lHasChanged)
            {
                // Yes saves. No reloads the item with force, so the container goes back to its
                // stored values and the flag is cleared.
                if (global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Languages.Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
                {
                    Save();
                }
                else
                {
                    Load(oItem, true);
                }
            }
            // Closing goes ahead in every case, because the result of Save is ignored here.
            r = true;
            return r;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oDE" })]
        public override __Usual DateTimeSelectionChanged(params __Usual[] a)
        {
            __Usual r;
            __Usual oDE = (a != null && a.Length > 0) ? a[0] : new __Usual();
            lHasChanged = true;
            base.DateTimeSelectionChanged(oDE);
            r = __Usual._NIL;
            return r;
        }

        public virtual bool Load(Torvoza.Galtenix.Classes.DBRecord oItem, bool lForceReload)
        {
            bool r;
            // Same record and no force means nothing is rebound and the flag is left untouched;
            // both branches return true.
            if (this.oItem == oItem && !lForceReload)
            {
                r = true;
            }
            else
            {
                this.oItem = oItem;
                // The container is bound only when it is not empty, and only then is the change
                // flag reset.
                if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oContainer)))
                {
                    oContainer.Item = oItem;
                    lHasChanged = false;
                }
                r = true;
            }
            return r;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oDrawer", "oPoint", "nNoCols", "aElementAlignment", "aBB" })]
        public override __Usual Draw(params __Usual[] a)
        {
            __Usual r;
            __Usual oDrawer = (a != null && a.Length > 0) ? a[0] : new __Usual();
            __Usual oPoint = (a != null && a.Length > 1) ? a[1] : new __Usual();
            __Usual nNoCols = (a != null && a.Length > 2) ? a[2] : new __Usual();
            __Usual aElementAlignment = (a != null && a.Length > 3) ? a[3] : new __Usual();
            __Usual aBB = (a != null && a.Length > 4) ? a[4] : new __Usual();
            // The drawer lays out the controls for this window and returns their bounding box,
            // which becomes Draw's result.
            Vulcan.VO.BoundingBox oBB = (Vulcan.VO.BoundingBox)__Usual.ToObject(VulcanRTFuncs.Functions.__InternalSend(oDrawer, "Draw", __Usual.op_Implicit(this), oPoint, nNoCols, aElementAlignment, aBB));
            global::Library.Functions.AAppend(aGUIElements, (__Array)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oDrawer), "GUIElements"));
            // A freshly drawn window starts with no pending changes, whatever events fired while
            // it was being drawn.
            lHasChanged = false;
            r = __Usual.op_Implicit(oBB);
            return r;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual EditChange(params __Usual[] a)
        {
            __Usual r;
            __Usual oControlEvent = (a != null && a.Length > 0) ? a[0] : new __Usual();
            base.EditChange(oControlEvent);
            if ((!(this == null)))
            {
                lHasChanged = true;
            }
            r = __Usual._NIL;
            return r;
        }

        public virtual bool Export2Word()
        {
            return DoExport2Word(null, 0);
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(params __Usual[] a)
        {
            __Usual r;
            __Usual oControlEvent = (a != null && a.Length > 0) ? a[0] : new __Usual();
            base.ListBoxSelect(oControlEvent);
            // A change is recorded only when the event and its control are both present.
            if (!(this == null) && oControlEvent != __Usual.op_Implicit((object)null) && VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") != __Usual.op_Implicit((object)null))
            {
                lHasChanged = true;
            }
            r = __Usual._NIL;
            return r;
        }

        public virtual bool Export2Excel()
        {
            return DoExport2Excel(null, 0);
        }

        public virtual bool DoExport2Excel(Vo.Library.ExcelListWriter oWriter, int nHeaderStyle)
        {
            // lStop records whether this method created the writer. Only a writer it started
            // itself is shown at the end; a writer passed in by the caller is neither started nor
            // shown here.
            bool lStop = true;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oWriter)))
            {
                oWriter = new ExcelWriter();
                if (!oWriter.Start())
                {
                    return false;
                }
            }
            else
            {
                lStop = false;
            }
            ExcelWriter WriterL;
            try
            {
                // The writer passed in must actually be an ExcelWriter, or this cast throws.
                WriterL = (ExcelWriter)oWriter;
                WriterL.WriteGUIElements(aGUIElements, (string)((string)Caption), oProject);
            }
            #region CATCH
            catch (Integration.Office.ExcelWrapperException e)
            {
                // Excel wrapper failures appear in an error box and return false without showing
                // the writer.
                new ErrorBox(__Usual._NIL, (__Usual)e.Message).Show();
                return false;
            }
            #endregion
            if (lStop)
            {
                WriterL.Show();
            }
            return true;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override __Usual Destroy(params __Usual[] a)
        {
            // The context menu is destroyed and its reference cleared before the base class tears
            // down the window.
            if ((ContextMenu != __Usual.op_Implicit((object)null)))
            {
                VulcanRTFuncs.Functions.__InternalSend(ContextMenu, "Destroy");
                ContextMenu = __Usual.op_Implicit((object)null);
            }
            return base.Destroy();
        }

        public virtual bool DoExport2Word(Vo.Library.WordListWriter oWriter, int nHeaderStyle)
        {
            bool lStop = true;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oWriter)))
            {
                oWriter = new WordWriter();
                if (!oWriter.Start())
                {
                    return false;
                }
            }
            else
            {
                lStop = false;
            }
            // Unlike the Excel path, exceptions from the Word writer are not caught and reach the
            // caller.
            WordWriter WriterL = (WordWriter)oWriter;
            WriterL.WriteGUIElements(aGUIElements, (string)((string)Caption), oProject);
            if (lStop)
            {
                WriterL.Show();
            }
            return true;
        }

        public virtual Torvoza.Galtenix.Classes.DBRecord Item
        {
            get
            {
                return oItem;
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void Reload(params __Usual[] a)
        {
            // With no item loaded Reload does nothing. Otherwise it forces a rebind, which
            // discards unsaved edits in the container.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                Load(oItem, true);
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params __Usual[] a)
        {
            bool lIsNew = false;
            // With no pending change or no item, Save writes nothing and returns true.
            if (lHasChanged && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                // IsNew is read before oContainer.Save, so the notification reflects the record's
                // state before writing.
                if ((oItem.IsNew))
                {
                    lIsNew = true;
                }
                if ((oContainer.Save()))
                {
                    lHasChanged = false;
                    // The owner is notified only if it has a NOTIFY method: ADD for a record that
                    // was new, SAVE otherwise.
                    if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "NOTIFY"))
                    {
                        if ((lIsNew))
                        {
                            VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("ADD"), __Usual.op_Implicit(oItem));
                        }
                        else
                        {
                            VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("SAVE"), __Usual.op_Implicit(oItem));
                        }
                    }
                }
                else
                {
                    // On a failed save the flag stays set and false is returned, so QueryClose's
                    // prompt would appear again on a later close.
                    return false;
                }
            }
            return true;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void SetFocusInDefaultControl(params __Usual[] a)
        {
        }

        public virtual void SetReadOnly(bool lValue)
        {
            // One match block is reused for every child; its oControl is reset before each scan.
            var a = new ControlMatchBlock();
            lIsReadOnly = lValue;
            __Array oChildren = (__Array)this.GetAllChildren();
            __Array aFoundEl;
            // Each child control is handled by its GUI element if one owns it; controls without an
            // element are switched directly below.
            for (uint i = 1; (i <= VulcanRTFuncs.Functions.ALen(oChildren)); i += 1)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oChildren.__GetElement(((int)(i) - 1))), "CONTROL"))
                {
                    a.oControl = (Control)__Usual.ToObject(oChildren.__GetElement(((int)(i) - 1)));
                }
                else
                {
                    continue;
                }
                bool lDone = false;
                uint nElements = VulcanRTFuncs.Functions.ALen(aGUIElements);
                for (uint j = 1; (j <= nElements); j += 1)
                {
                    aFoundEl = (__Array)aGUIElements.__GetElement(((int)(j) - 1));
                    // AScan returns the 1-based index of the first element whose Control is this
                    // child, or 0 when none matches, hence the k - 1 below.
                    uint k = VulcanRTFuncs.Functions.AScan((__Usual)aFoundEl, (__Usual)(Codeblock)a);
                    if ((k != 0))
                    {
                        GUIElement oElement = (GUIElement)__Usual.ToObject(aFoundEl.__GetElement((int)k - 1));
                        // The element's SetReadOnly may set the change flag. If the window was
                        // unchanged beforehand, the flag is put back to false: false before and
                        // true after becomes false, while true before stays true.
                        bool lNeedsReload = HasChanged;
                        oElement.SetReadOnly(lValue);
                        lDone = true;
                        if (!lNeedsReload && HasChanged)
                        {
                            HasChanged = false;
                        }
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                // Fixed text labels, and controls already handled by their element, are left
                // alone.
                if (VulcanRTFuncs.Functions.IsInstanceOf(a.oControl, "FIXEDTEXT") || lDone)
                {
                    continue;
                }
                // Close buttons stay enabled so the window can still be closed while it is
                // read-only; every other push button is disabled or enabled below.
                if (VulcanRTFuncs.Functions.IsInstanceOf(a.oControl, "PUSHBUTTON") && (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(a.oControl.HyperLabel), "NameSym") == (__Usual)new __Symbol("ENDWINDOW") || VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(a.oControl.HyperLabel), "NameSym") == (__Usual)new __Symbol("ENDDIALOG")))
                {
                    continue;
                }
                // Edit controls are made read-only rather than disabled; every other remaining
                // control is disabled or enabled.
                if (VulcanRTFuncs.Functions.IsInstanceOf(a.oControl, "SINGLELINEEDIT") || VulcanRTFuncs.Functions.IsInstanceOf(a.oControl, "MULTILINEEDIT"))
                {
                    a.oControl.ReadOnly = lValue;
                }
                else
                {
                    if (lValue)
                    {
                        a.oControl.Disable();
                    }
                    else
                    {
                        a.oControl.Enable();
                    }
                }
            }
        }

        public virtual string Title
        {
            get
            {
                return cTitle;
            }
        }

        /// <summary>
        /// A one-parameter codeblock for AScan. It yields true when the scanned element's Control
        /// equals oControl, the control currently being matched.
        /// </summary>
        private sealed class ControlMatchBlock : Codeblock
        {
            public Control oControl;

            internal ControlMatchBlock() : base(1)
            {
            }

            private __Usual MatchesControl(__Usual x)
            {
                __Usual r;
                r = (__Usual)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "Control") == __Usual.op_Implicit(oControl));
                return r;
            }

            public override __Usual Eval(params __Usual[] a)
            {
                return MatchesControl(Codeblock._BlockArg(a, 0));
            }
        }
    }
}
