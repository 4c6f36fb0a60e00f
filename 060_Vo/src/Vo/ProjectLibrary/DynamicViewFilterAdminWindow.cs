/*
 * Hosts the view filter administration as a split window of two panes: the type row from
 * DynamicViewFilterAdminDetailWindow on top and a DynamicViewFilterSelectionWindow of filter trees
 * below. The project must be set by the constructor before a derived class calls InitPanes. Type
 * changes from the row pass through UserViewTypeChanged, which may ask to save unsaved tree
 * changes before switching. The class also implements IVulcanDialog so it can be shown as a
 * dialog. After a save of the current type, it notifies an optional window.
 */
#pragma warning disable RCS1036 // Remove unnecessary blank line.
#pragma warning disable RCS1037 // Remove trailing white-space.
#pragma warning disable SA1129 // Do not use default value type constructor
#pragma warning disable SA1305 // Field names should not use Hungarian notation
namespace Vo.ProjectLibrary
{
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using System;
    using Vo.Library;
    using Functions = global::Library.Functions;
    using Torvoza.Galtenix.Classes;
    using Library;
    using Languages;
    using Desktop.Common.Dialogs.Legacy;

    /// ViewFilterAdminWindow
    [global::System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class DynamicViewFilterAdminWindow : FixedSplitWindow, IVulcanDialog
    {
        /// <summary>
        /// VO's Init(oOwner, oProject), the part this holds: the project (the RFP kind reloads its filters through
        /// it on close). The kind's Init hands its detail pane and its filter tables to InitPanes.
        /// </summary>
        public DynamicViewFilterAdminWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // The project is read only when at least two arguments were passed; otherwise it is
            // null.
            oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Project : null;
        }

        /// <summary>
        /// The view type row (oDetailWin, pane 1, filled from its type table) over the filter trees of the
        /// group elements of oCache that cViewTable holds per type (pane 2), disabled until a type is chosen.
        /// </summary>
        protected virtual void InitPanes(DynamicViewFilterAdminDetailWindow oDetailWin, Domain.DynGui.WindowCache oCache, string cViewTable, string cTypeTable)
        {
            this.Caption = Language.GetLang("LANG_VIEW_FILTER");
            this.Layout = new Dimension(1, 2);
            this.oDetail = oDetailWin;
            // Pane 1 holds the detail row at 700 by 30; the detail window's Resize later widens it
            // to the canvas width.
            this.SetPaneClient(__Usual.op_Implicit(oDetail), 1);
            this.SetPaneSize(new Dimension(700, 30), 1);
            this.oTrees = new DynamicViewFilterSelectionWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oCache), cViewTable, cTypeTable);
            this.SetPaneClient(__Usual.op_Implicit(oTrees), 2);
            // Load runs only after both panes exist. The trees then get an empty type, so they
            // start with no type chosen.
            this.oDetail.Load();
            this.oTrees.UserViewTypeChanged("");
        }

        #region Protected Properties
        protected DynamicViewFilterSelectionWindow oTrees;
        protected DynamicViewFilterAdminDetailWindow oDetail;
        protected Project oProject;
        protected Window oWindowToNotifyOnChangeInFilter;
        private EventHandler<int> eDialogClosingEvent;
        #endregion

        public override EventHandler<int> DialogClosingEvent { get => eDialogClosingEvent; set => eDialogClosingEvent = value; }

        /// QueryClose
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("SonarLint", "S2265")]
        [ClipperCallingConventionAttribute(new string[] { "oE" })]
        public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a) {
            Vulcan.__Usual oE = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
            // Asks only when the trees hold unsaved changes: 1 saves and closes, 3 cancels by
            // returning false, and any other answer closes without saving.
            if (this.oTrees.HasChanged) {
                int nRes = Functions.YesNoCancelBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_CONFIRM_SAVE"), this);
                if (nRes == 1) {
                    this.SaveCurrentTYpe();
                } else if (nRes == 3) {
                    // user wants to cancel the operation, so return FALSE
                    return false;
                }
            }

            return true;
        }

        /// <summary>Method SetFocus</summary>
        public override void Focus() {
            this.SetFocus();
        }

        /// <summary>Method Handle</summary>
        public override unsafe IntPtr GetHandle() {
            IntPtr u;
            u = (IntPtr)this.Handle();
            return u;
        }

        /// <summary>Method Caption</summary>
        public override string GetCaption() {
            string u;
            u = (string)this.Caption;
            return u;
        }

        /// <summary>Method EndDialog</summary>
        [ClipperCallingConventionAttribute(new string[] { "nResult" })]
        public override Vulcan.__Usual EndDialog(params Vulcan.__Usual[] a) {
            Vulcan.__Usual u;
            Vulcan.__Usual nResult = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
            // The result is cast to int and raised through DialogClosingEvent, if any handler is
            // set, before the window is ended.
            int lResult = (int)nResult;

            if (eDialogClosingEvent != null)
            {
                eDialogClosingEvent(this, lResult);
            }

            u = this.EndWindow();

            return u;
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void SaveCurrentTYpe(params Vulcan.__Usual[] a) {
            Functions.ShowWaitCursor();
            // The wait cursor is shown only around the save of the trees' current type.
            this.oTrees.SaveCurrentType();
            Functions.ShowNormalCursor();
            // The notify window receives DYNAMICVIEWFILTERSAVED by late binding, and only if it
            // defines that method; nothing is sent when no window was registered.
            if (!VulcanRTFuncs.Functions.Empty(oWindowToNotifyOnChangeInFilter)) {
                if (VulcanRTFuncs.Functions.IsMethod(this.oWindowToNotifyOnChangeInFilter, "DYNAMICVIEWFILTERSAVED")) {
                    VulcanRTFuncs.Functions.Send(this.oWindowToNotifyOnChangeInFilter, new Vulcan.__Symbol("DYNAMICVIEWFILTERSAVED"));
                }
            }
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void HideNewDelete(params Vulcan.__Usual[] a) {
            this.oDetail.HideNewDelete();
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void HideSelect(params Vulcan.__Usual[] a) {
            this.oDetail.HideSelect();
        }

        public virtual void NotifyOnChangeInFilter(Window oNotifyWindow) {
            // Only one window is kept; a later call replaces the earlier one.
            this.oWindowToNotifyOnChangeInFilter = oNotifyWindow;
        }

        public virtual void SaveUserView(string cType) {
            Functions.ShowWaitCursor();
            // Saves the trees under cType, which may differ from the type they were loaded from.
            // Unlike SaveCurrentTYpe, this sends no notification.
            this.oTrees.SaveType(cType);
            Functions.ShowNormalCursor();
        }

        public virtual void UserViewTypeChanged(string cToType) {
            // An empty type skips the save prompt. For any other type, a cancel in QueryClose
            // leaves the trees on their current type.
            if (cToType != ""){
                if (!this.QueryClose()){
                    return;
                }
            }
            this.oTrees.UserViewTypeChanged(cToType);
        }
    }
}
