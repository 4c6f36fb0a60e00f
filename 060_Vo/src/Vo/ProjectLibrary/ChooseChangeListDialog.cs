/*
 * Modal chooser that lists the project's change lists in a combo box, lets the user create or
 * delete lists, and returns the chosen one with a typed log note. The constructor builds the
 * controls and calls _LoadChangeLists, which refills the combo from ChangeListManager.ChangeLists
 * and sets oSelectedChangeList. Combo selections update that field through ListBoxSelect, and
 * _UpdateButtons enables OK and Delete only while the field holds a list. Ok copies the note into
 * the selected object and ends with result 1, Cancel ends with 0, and callers read
 * SelectedChangeList after checking the result.
 */
using System.Data.OleDb;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Languages;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.Library;

namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class ChooseChangeListDialog : DialogWindow {
    	/// <summary>
    	/// VO's Init(oOwner, oProject) as ChangeListManager.GetChangeListToUse opens it: a modal
    	/// dialog with the project's change lists to choose from and the log note to save with, New
    	/// and Delete beside the list, OK (enabled once a list is chosen) and Cancel; the first list
    	/// starts chosen.
    	/// </summary>
    	public ChooseChangeListDialog(params Vulcan.__Usual[] args)
    	    : base(args.Length < 2 ? args : new __Usual[] { args[0], __Usual._NIL, true })
    	{
    	    // With fewer than two arguments the base gets them unchanged, and no controls are
    	    // built or loaded.
    	    if (args.Length < 2)
    	    {
    	        return;
    	    }
    	    oProject = (Project) __Usual.ToObject(args[1]);
    	    this.Caption = Language.GetLang("LANG_CHANGE_LIST");
    	    this.Size = new Dimension(460, 260);
    	    // Starts empty; _LoadChangeLists fills it with {name, Changelist} pairs.
    	    oChangeListGE = new GUIElementComboBox(new __Array(new __Usual[0]), 4, __Usual.op_Implicit(new Dimension(300, 20)), "", false);
    	    oLogNoteGE = new GUIElementMultiLine(new __Array(300, 4), 2);
    	    DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
    	    oDrawer.Add(Language.GetLang("LANG_CHANGE_LIST"), oChangeListGE);
    	    oDrawer.Add(Language.GetLang("LANG_LOG_NOTE"), oLogNoteGE);
    	    oDrawer.Draw(__Usual.op_Implicit(this), __Usual.op_Implicit(new Point(15, 45)));
    	    // Buttons sit in one row at y 10; each HyperLabel symbol matches the dialog method of
    	    // that name: New, Delete, Ok and Cancel.
    	    this._Button(3, 15, Language.GetLang("LANG_NEW"), "NEW");
    	    // Delete and OK are kept in fields so _UpdateButtons can toggle them.
    	    oDelPB = this._Button(4, 105, Language.GetLang("LANG_DELETE"), "DELETE");
    	    oOKPB = this._Button(1, 270, Language.GetLang("LANG_OK"), "OK");
    	    this._Button(2, 360, Language.GetLang("LANG_CANCEL"), "CANCEL");
    	    // Null makes the load select the first list, if there is one.
    	    this._LoadChangeLists(null);
    	}

    	/// <summary>
    	/// Every button is 80 by 20 at the given x.
    	/// </summary>
    	private PushButton _Button(int nId, int nX, string cCaption, string cMethod)
    	{
    	    PushButton oButton = new PushButton(this, nId, new Point(nX, 10), new Dimension(80, 20));
    	    oButton.HyperLabel = new HyperLabel(new __Symbol(cMethod), cCaption);
    	    oButton.Show();
    	    return oButton;
    	}
        protected Changelist oSelectedChangeList;
        protected Project oProject;
        protected GUIElementComboBox oChangeListGE;
        protected GUIElementMultiLine oLogNoteGE;
        protected PushButton oOKPB;
        protected PushButton oDelPB;

        /// <summary>
        /// Rebuilds the combo from a fresh query each time, so lists created or deleted elsewhere
        /// appear after any reload. A null oChangeListToSelect picks the first pair's Changelist;
        /// an empty table leaves nothing selected, with OK and Delete disabled.
        /// </summary>
        public virtual void _LoadChangeLists(
            Changelist oChangeListToSelect
        ) {
            Vulcan.VO.ComboBox oChangeListCombo = (Vulcan.VO.ComboBox) oChangeListGE.Control;
            ChangeListManager oChangeListManager = (ChangeListManager) oProject.ChangeListManager;
            __Array aChangelists = oChangeListManager.ChangeLists;

            oChangeListCombo.FillUsing(aChangelists);
            if (Functions.Empty(__Usual.op_Implicit(oChangeListToSelect)) && Functions.ALen(aChangelists) != 0) {
                // Index {0,1} is the Changelist half of the first {name, Changelist} pair.
                oChangeListToSelect = (Changelist) __Usual.ToObject(aChangelists.__GetElement(new int[] { 0, 1 }));
            }
            if (!Functions.Empty(__Usual.op_Implicit(oChangeListToSelect))) {
                // Selection is made by name and the object is read back from the combo, so the
                // field holds the instance from the fresh list, not the argument.
                oChangeListCombo.TextValue = oChangeListToSelect.Name;
                oSelectedChangeList = (Changelist) __Usual.ToObject(oChangeListCombo.Value);
            } else {
                oSelectedChangeList = null;
            }
            this._UpdateButtons();
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void Cancel(
            params __Usual[] args
        ) {
            // Result 0 makes GetChangeListToUse return null.
            EndDialog(0);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void New(
            params __Usual[] args
        ) {
            DynamicGUIDialog oDDS;
            Changelist oChangeList;
            string cName = "";

            cName = "";
            // Repeats until a name that is non-empty after trimming is entered; cancelling returns
            // without creating anything.
            while (Functions.Empty(cName)) {
                oDDS = new DynamicGUIDialog(this,
                    1,
                    Language.GetLang("LANG_NEW"),
                    new __Array(Language.GetLang("LANG_NAME")), // name of variable
                    new __Array("C"),
                    __Usual._NIL,
                    true,
                    new __Array(new __Usual[] { 200 })
                );

                oDDS.Show(3);
                if (oDDS.Result != 1) {
                    return;
                }

                cName = Functions.AllTrim((string) oDDS.Values.__GetElement(0));

                if (Functions.Empty(cName)) {
                    global::Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_YOU_MUST_ENTER_NAME"), this);
                }
            }

            // A failed save leaves the list unchanged; on success the reload selects the new list.
            oChangeList = new Changelist(0, oProject);
            oChangeList.Name = cName;
            if (!oChangeList.Save()) {
            } else {
                this._LoadChangeLists(oChangeList);
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void _UpdateButtons(
            params __Usual[] args
        ) {
            // Delete is checked for emptiness before use, while OK is not.
            if (!Functions.Empty(__Usual.op_Implicit(oSelectedChangeList))) {
                oOKPB.Enable();
                if (!Functions.Empty(oDelPB)) {
                    oDelPB.Enable();
                }
            } else {
                oOKPB.Disable();
                if (!Functions.Empty(oDelPB)) {
                    oDelPB.Disable();
                }
            }
        }

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(
            params __Usual[] args
        ) {
            __Usual oReturn;
            __Usual oControlEvent = default(__Usual);

            if (args != null && args.Length > 0) {
                oControlEvent = args[0];
            }
            // The base handler runs first, then the field follows the element's value; any value
            // that is not a Changelist clears the selection and disables OK and Delete.
            base.ListBoxSelect(oControlEvent);
            if (Functions.IsInstanceOfUsual(oChangeListGE.Value, "CHANGELIST")) {
                oSelectedChangeList = (Changelist) __Usual.ToObject(oChangeListGE.Value);
            } else {
                oSelectedChangeList = null;
            }
            this._UpdateButtons();
            oReturn = __Usual._NIL;
            return oReturn;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void Delete(
            params __Usual[] args
        ) {
            Changelist oChangeList;

            // Reads the element's current value rather than oSelectedChangeList.
            if (!Functions.IsInstanceOfUsual(oChangeListGE.Value, "CHANGELIST")) {
                global::Library.Functions.DebugOutput("ERROR - no selected changelist. Unable to delete");
                return;
            }
            oChangeList = (Changelist) __Usual.ToObject(oChangeListGE.Value);
            if (global::Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_DELETE") + " " + oChangeList.Name, global::Library.Functions.StringMerge(Language.GetLang("LANG_CONFIRM_DELTE_CHANGE_LIST"), oChangeList.Name), this)) {
                // The removal goes through Delete followed by Save; only a successful Save reloads
                // the combo, which then selects the first remaining list.
                oChangeList.Delete();
                if (oChangeList.Save()) {
                    this._LoadChangeLists(null);
                }
            }
        }

        /// <summary>
        /// Still returns the last selection after Cancel, so callers must check Result first, as
        /// GetChangeListToUse does.
        /// </summary>
        public virtual Changelist SelectedChangeList {
            get {
                Changelist oReturn;
                oReturn = oSelectedChangeList;
                return oReturn;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void Ok(
            params __Usual[] args
        ) {
            // OK is disabled without a selection, so this branch only logs.
            if (Functions.Empty(__Usual.op_Implicit(oSelectedChangeList))) {
                global::Library.Functions.DebugOutput("ERROR - empty selected - should not happend...");
                return;
            }
            // The note is written onto the selected Changelist object itself, which
            // GetChangeListToUse hands to _BeginLogToChangeList for insertion into
            // log_to_change_list.
            oSelectedChangeList.LogNote = (string) oLogNoteGE.Value;
            this.EndDialog(1);
        }
    }
}
