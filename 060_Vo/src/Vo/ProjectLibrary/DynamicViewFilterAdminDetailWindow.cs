/*
 * Manages the view type row at the top of the view filter admin window: a label, a combobox of
 * view type names read from a type table, and New, Edit, Copy, Delete and Save buttons. Each
 * button's hyperlabel names the method it runs. After each insert, rename or delete, the method
 * runs Load to refill the combobox, selects the affected name and calls the owning admin window's
 * UserViewTypeChanged so the filter trees follow. The optional ViewFilterManager is also told of
 * renames and removals. Load must run before the combobox holds any names.
 */
#pragma warning disable RCS1036 // Remove unnecessary blank line.
#pragma warning disable RCS1037 // Remove trailing white-space.
#pragma warning disable SA1129 // Do not use default value type constructor
#pragma warning disable SA1305 // Field names should not use Hungarian notation
namespace Vo.ProjectLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Desktop.Common.Dialogs.Legacy;
    using Languages;
    using Library;
    using Functions = global::Library.Functions;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.ProjectLibrary;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using ComboBox = Vulcan.VO.ComboBox;
    using DataWindow = Vulcan.VO.DataWindow;
    using FixedText = Vulcan.VO.FixedText;
    using PushButton = Vulcan.VO.PushButton;
    using Window = Vulcan.VO.Window;

    /// ViewFilterAdminDetailWindow
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DynamicViewFilterAdminDetailWindow : DialogWindow
    {
        /// <summary>
        /// VO's Init(oOwner, oProject, cViewTable, cTypeTable, cPrimaryKey), as the admin window's kind makes it:
        /// the admin window (oOwner) is told of the chosen view type; one row holds the view type combobox
        /// (filled by Load from cTypeTable) and the buttons of this class's methods.
        /// </summary>
        public DynamicViewFilterAdminDetailWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // The arguments are taken by position: owner, project, view table, type table, key
            // column. The owner is cast with as, so an owner of another kind leaves oViewWin null.
            // The project uses a hard cast and throws if it is not a Project.
            this.oViewWin = __Usual.ToObject(args[0]) as DynamicViewFilterAdminWindow;
            this.oProject = (Project)__Usual.ToObject(args[1]);
            this.cViewTable = (string)args[2];
            this.cTypeTable = (string)args[3];
            this.cPrimaryKey = (string)args[4];
            // Controls share one row: label at x 5, combobox 100 to 320, then the buttons from x
            // 330.
            this.oFT = new FixedText(this, -1, new Point(5, 6), new Dimension(90, 20), Language.GetLang("LANG_VIEW_FILTER"));
            this.oViewsCB = new ComboBox(this, -1, new Point(100, 4), new Dimension(220, 200), 3);
            // Buttons are 80 wide and 85 apart (330, 415, 500, 585, 670), leaving a 5 pixel gap
            // between neighbours.
            this.oPBNew = this._AddButton("NEWVIEWTYPE", "LANG_NEW", 330);
            this.oPBEdit = this._AddButton("EDIT", "LANG_EDIT", 415);
            this.oPBCopy = this._AddButton("COPY", "LANG_COPY", 500);
            this.oPBDelete = this._AddButton("DELETE", "LANG_DELETE", 585);
            this.oPBSave = this._AddButton("SAVE", "LANG_SAVE", 670);
        }

        private PushButton _AddButton(string cMethod, string cLang, int nX) {
            PushButton oButton = new PushButton(this, -1, new Point(nX, 3), new Dimension(80, 22));
            // The symbol names the method of this window that a click runs, so NEWVIEWTYPE runs
            // NewViewType and SAVE runs Save; the label text comes from the language table.
            oButton.HyperLabel = new HyperLabel(new __Symbol(cMethod), Language.GetLang(cLang));
            return oButton;
        }

        #region Protected Properties
        protected ComboBox oViewsCB;
        protected Project oProject;
        protected DynamicViewFilterAdminWindow oViewWin;
        protected string cViewTable;
        protected string cTypeTable;
        protected string cPrimaryKey;
        protected PushButton oPBSave;
        protected PushButton oPBNew;
        protected PushButton oPBDelete;
        protected PushButton oPBEdit;
        protected PushButton oPBCopy;
        protected FixedText oFT;
        /// <summary>
        /// Stays null until ViewFilterManager is set. Delete and Edit use ?. on it, so their
        /// notifications are skipped when it is unset.
        /// </summary>
        private IViewFilterManager oViewFilterManager;
        #endregion

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void HideSelect(params Vulcan.__Usual[] a) {
            // Hides every control except Save, so the user can only save the type already
            // selected.
            this.oFT.Hide();
            this.oViewsCB.Hide();
            this.oPBNew.Hide();
            this.oPBEdit.Hide();
            this.oPBDelete.Hide();
            this.oPBCopy.Hide();
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual bool Load(params Vulcan.__Usual[] a) {
            bool u = false;
            SQLQuery oQ;
            Vulcan.__Array aTypes = new Vulcan.__Array("");
            bool lRetVal = true;

            // Reads every row of the type table and collects the key column as a string, one
            // combobox item per row.
            oQ = new SQLQuery(oProject.Connection, "SELECT * FROM " + cTypeTable, new Vulcan.__Array(), false);
            if (oQ.Success) {
                while (!oQ.EOF) {
                    VulcanRTFuncs.Functions.AAdd(aTypes, Functions.FromDBToString(oQ.FieldGetByName(cPrimaryKey)));
                    oQ.Skip(1);
                }
            } else {
                // On query failure the combobox is still refilled from aTypes, and the method
                // returns false.
                Functions.DebugOutput("ERROR: Unable to build userviews combobox");
                lRetVal = false;
            }
            oQ.Close();
            this.oViewsCB.FillUsing(aTypes);
            // Selects the first item after each refill. Callers that want another selection set
            // Value afterwards, as Edit, Copy and NewViewType do.
            this.oViewsCB.CurrentItemNo = (Vulcan.__Usual)1;
            u = lRetVal;
            return u;
        }

        public virtual IViewFilterManager ViewFilterManager {
            set {
                // Write only; null is allowed and turns off the rename and removal notifications.
                this.oViewFilterManager = value;
            }
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void Delete(params Vulcan.__Usual[] a) {
            string cType = "";
            SQLQuery oQ;
            cType = VulcanRTFuncs.Functions.AsString(this.oViewsCB.Value);
            // An empty selection does nothing. Otherwise the row is deleted only if the user
            // confirms with the type named in the prompt.
            if (!VulcanRTFuncs.Functions.Empty(cType) && Functions.YesNoBox(Language.GetLang("LANG_DELETE"), Language.GetLang("LANG_CONFIRM_DELETE") + " " + cType, this)) {
                oQ = new SQLQuery(oProject.Connection, "DELETE FROM " + cTypeTable + " WHERE " + cPrimaryKey + "=?", new Vulcan.__Array(cType), false);
                oQ.Close();

                this.Load();
                // Passing an empty string makes the admin window skip its unsaved changes prompt
                // and clear the trees, because the deleted type no longer exists to save into.
                this.oViewWin.UserViewTypeChanged("");
                oViewFilterManager?.NotifyViewFilterRemoved(cType);
            }
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void HideNewDelete(params Vulcan.__Usual[] a) {
            // Unlike HideSelect, this keeps the label, combobox and Save visible, so the user can
            // still switch between existing types and save them.
            this.oPBNew.Hide();
            this.oPBEdit.Hide();
            this.oPBDelete.Hide();
            this.oPBCopy.Hide();
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void Edit(params Vulcan.__Usual[] a) {
            string oldType = "";
            String newType = "";
            SQLQuery oQ;
            oldType = VulcanRTFuncs.Functions.AsString(this.oViewsCB.Value);
            if (!VulcanRTFuncs.Functions.Empty(oldType)) {
                List<object> dialogParams = new List<object> { oldType };
                // The current name goes to BuildEditViewTypeDialog as its only parameter and
                // becomes the dialog's initial value. A Result of 1 means the user confirmed.
                var dlg = (DynamicGUIDialogNew)VulcanDialogService.ShowDialog(BuildEditViewTypeDialog, dialogParams);

                if (dlg.Result == 1) {
                    // The name is trimmed first, so a name of spaces only counts as empty and is
                    // rejected by the next check.
                    newType = VulcanRTFuncs.Functions.AllTrim((String)dlg.Values[(int)0]);
                    if (VulcanRTFuncs.Functions.Empty(newType)) {
                        Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"), this);
                    } else {
                        // Renames the key in place. The rows in cViewTable that refer to the old
                        // name are not part of this statement.
                        oQ = new SQLQuery(oProject.Connection, "UPDATE " + cTypeTable + " SET " + cPrimaryKey + "=? WHERE " + cPrimaryKey + "=?", new Vulcan.__Array(newType, oldType), false);
                        oQ.Close();

                        this.Load();
                        // Load has just selected the first item, so the renamed type is selected
                        // again here before the trees are switched to it.
                        this.oViewsCB.Value = (Vulcan.__Usual)newType;
                        this.oViewWin.UserViewTypeChanged(newType);
                        oViewFilterManager?.NotifyViewFilterRenamed(oldType, newType);
                    }
                }
            }
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void Copy(params Vulcan.__Usual[] a) {
            string oldType = "";
            String newType = "";
            SQLQuery oQ;
            oldType = VulcanRTFuncs.Functions.AsString(this.oViewsCB.Value);
            if (!VulcanRTFuncs.Functions.Empty(oldType)) {
                // Unlike Edit and NewViewType, this dialog is built and shown directly, not
                // through VulcanDialogService, and it starts with an empty name.
                DynamicGUIDialog dlg = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_NEW_USER_VIEW_TYPE"), new Vulcan.__Array(Language.GetLang("LANG_NAME")), new Vulcan.__Array("C"));
                dlg.Show(3);
                if (dlg.Result == 1) {
                    newType = VulcanRTFuncs.Functions.AllTrim((String)dlg.Values[(int)0]);
                    if (VulcanRTFuncs.Functions.Empty(newType)) {
                        Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"), this);
                        return;
                    } else {
                        // A single batch adds the new type and copies the old type's rows under
                        // it. For example, copying A to B duplicates each (flag_no, group_no,
                        // group_element_no) row of type A with type B.
                        oQ = new SQLQuery(oProject.Connection, "INSERT INTO " + cTypeTable + " (" + cPrimaryKey + ") VALUES (?); INSERT INTO " + cViewTable + " (type, flag_no, group_no, group_element_no) SELECT ?, flag_no, group_no, group_element_no FROM " + cViewTable + " WHERE type=?", new Vulcan.__Array(newType, newType, oldType), false);
                        if (!oQ.Success) {
                            // If the batch fails, the method returns before Load, so the combobox
                            // and trees stay on the old type.
                            return;
                        }
                        this.Load();
                        this.oViewsCB.Value = (Vulcan.__Usual)newType;
                        this.oViewWin.UserViewTypeChanged(newType);
                    }
                }
            }
        }

        /// ListBoxSelect
        [ClipperCallingConventionAttribute(new string[] { "oControlEvent" })]
        public override Vulcan.__Usual ListBoxSelect(params Vulcan.__Usual[] a) {
            Vulcan.__Usual e = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
            Vulcan.__Usual u;
            Vulcan.VO.Control oCtrl;
            if (e == __Usual._NIL) {
                u = __Usual._NIL;
            } else {
                // The control is read from the event's Control property by late binding; a NIL
                // event leaves oCtrl null.
                u = (Vulcan.__Usual)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(e), "Control");
            }
            oCtrl = (Control)Vulcan.__Usual.ToObject(u);
            // The base handler runs first. Only a selection in the view type combobox is passed
            // on, by name, to the admin window, which may ask to save unsaved changes first.
            base.ListBoxSelect(e);
            if (oCtrl == this.oViewsCB) {
                this.oViewWin.UserViewTypeChanged(VulcanRTFuncs.Functions.AsString(this.oViewsCB.Value));
            }
            return __Usual._NIL;
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void NewViewType(params Vulcan.__Usual[] a) {
            string type = "";
            SQLQuery oQ;
            // The dialog is built by BuildNewViewTypeDialog with no parameters, and a Result of 1
            // means the user confirmed.
            var dlg = (DynamicGUIDialogNew)VulcanDialogService.ShowDialog(BuildNewViewTypeDialog);
            if (dlg.Result == 1) {
                type = VulcanRTFuncs.Functions.AllTrim((String)dlg.Values[(int)0]);
                if (VulcanRTFuncs.Functions.Empty(type)) {
                    Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"), this);
                    return;
                }
                // Inserts only the type row, so the new type starts with no filter rows in
                // cViewTable, unlike Copy.
                oQ = new SQLQuery(oProject.Connection, "INSERT INTO " + cTypeTable + " (" + cPrimaryKey + ") VALUES (?)", new Vulcan.__Array(type), false);
                oQ.Close();

                this.Load();
                this.oViewsCB.Value = (Vulcan.__Usual)type;
                this.oViewWin.UserViewTypeChanged(type);
            }
        }

        /// Resize
        [ClipperCallingConventionAttribute(new string[] { "oRE" })]
        public override Vulcan.__Usual Resize(params Vulcan.__Usual[] a) {
            Vulcan.__Usual oRE = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
            base.Resize(oRE);
            // Skips the pane resize while oViewWin is empty.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oViewWin))) {
                // Keeps pane 1 as wide as the admin window's canvas and fixed at 30 pixels high,
                // the same height InitPanes gives it.
                this.oViewWin.SetPaneSize((Vulcan.__Usual)new Dimension((Vulcan.__Usual)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.oViewWin.CanvasArea), "Width"), 30), 1);
            }
            return __Usual._NIL;
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void Save(params Vulcan.__Usual[] a) {
            string type = "";
            type = VulcanRTFuncs.Functions.AsString(this.oViewsCB.Value);
            // With a selected type and a Yes answer, the trees are saved under that type name. An
            // empty selection or a No answer falls through to SaveCurrentTYpe instead.
            if (!VulcanRTFuncs.Functions.Empty(type) && Functions.YesNoBox(Language.GetLang("LANG_SAVE") + " " + type + "?", Language.GetLang("LANG_OVERRIDE_TDB_USER_VIEW"), this)) {
                this.oViewWin.SaveUserView(type);
            } else {
                this.oViewWin.SaveCurrentTYpe();
            }
        }

        /// <summary>
        /// Dialog factory passed to VulcanDialogService. It builds a one field character dialog for
        /// the new name and ignores oDialogParams.
        /// </summary>
        public virtual IVulcanDialog BuildNewViewTypeDialog(IntPtr oParentPointer, IEnumerable<object> oDialogParams) {
            IVulcanDialog oDlg = new DynamicGUIDialogNew(
                oParentPointer,
                1,
                Language.GetLang("LANG_NEW_USER_VIEW_TYPE"),
                new Vulcan.__Array(Language.GetLang("LANG_NAME")),
                new Vulcan.__Array("C"));

            return oDlg;
        }

        public virtual IVulcanDialog BuildEditViewTypeDialog(IntPtr oParentPointer, IEnumerable<object> oDialogParams) {
            IVulcanDialog oDlg;
            // The first parameter must be the current type name as a string; Edit supplies it, and
            // it becomes the field's initial value.
            var dialogParamsList = oDialogParams.ToList();
            oDlg = new DynamicGUIDialogNew(
                oParentPointer,
                1,
                Language.GetLang("LANG_VIEW_FILTER"),
                new Vulcan.__Array(Language.GetLang("LANG_NAME")),
                new Vulcan.__Array("C"),
                new Vulcan.__Array((String)dialogParamsList[0]));

            return oDlg;
        }
    }
}
