/*
 * Dialog in which the user picks a change list from a combo box, creates or deletes lists, and
 * types a log note. oSelectedChangeList follows the combo value after every reload and selection,
 * and _UpdateButtons enables OK and Delete only while it is set. Ok copies the note onto the
 * selected list and ends the dialog with 1, while Cancel ends it with 0. The caller then reads
 * Result and SelectedChangeList. The lists come from the project's ChangeListManager.ChangeLists
 * as name/object pairs.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Library;
using Npgsql;
using static VulcanRTFuncs.Functions;
using static Library.Functions;

public partial class ChooseChangeListDialog : DialogWindow
{
	public ChooseChangeListDialog(params Vulcan.__Usual[] args) : base(args) { }
    /// <summary>
    /// Current selection. When it is null, OK and Delete are disabled.
    /// </summary>
    protected Changelist oSelectedChangeList;
    protected Project oProject;
    protected GUIElementComboBox oChangeListGE;
    protected GUIElementMultiLine oLogNoteGE;
    protected PushButton oOKPB;
    protected PushButton oDelPB;

    /// <summary>
    /// Refills the combo and selects the given list. When none is given, it selects the newest
    /// list: element {0,1} is the Changelist of the first {Name, Changelist} pair.
    /// </summary>
    public override void _LoadChangeLists(Changelist oChangeListToSelect)
    {
        ComboBox oComboBox = (ComboBox)oChangeListGE.Control;
        ChangeListManager oChangeListManager = oProject.ChangeListManager;
        __Array aChangeLists = oChangeListManager.ChangeLists;

        oComboBox.FillUsing(aChangeLists);
        // Select argument change list or the first change list.
        if (Empty(__Usual.op_Implicit(oChangeListToSelect)) && ALen(aChangeLists) > 0)
        {
            oChangeListToSelect = (Changelist)__Usual.ToObject(aChangeLists.__GetElement(new int[] { 0, 1 }));
        }
        if (!Empty(__Usual.op_Implicit(oChangeListToSelect)))
        {
            // Selection goes by display name, and the stored object is then read back from the
            // combo's Value.
            oComboBox.TextValue = oChangeListToSelect.Name;
            oSelectedChangeList = (Changelist)__Usual.ToObject(oComboBox.Value);
        }
        else
        {
            oSelectedChangeList = null;
        }
        _UpdateButtons();
        return;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Cancel(params __Usual[] uParams)
    {
        EndDialog(0);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Delete(params __Usual[] uParams)
    {

        // The combo value must be a Changelist; otherwise only a debug message is written.
        if (!IsInstanceOfUsual(oChangeListGE.Value, "CHANGELIST"))
        {
            DebugOutput("ERROR - no selected changelist. Unable to delete");
        }
        else
        {
            Changelist oChangeListToDelete = (Changelist)__Usual.ToObject(oChangeListGE.Value);
            if (YesNoBox(Language.GetLang("LANG_CONFIRM_DELETE") + " " + oChangeListToDelete.Name,
                          StringMerge(Language.GetLang("LANG_CONFIRM_DELTE_CHANGE_LIST"), oChangeListToDelete.Name), this))
            {
                oChangeListToDelete.Delete();
                // The combo is reloaded only when Save reports success. It is reloaded with no
                // target, so the first list becomes selected.
                if (oChangeListToDelete.Save())
                {
                    _LoadChangeLists(null);
                }
            }
        }

        return;
    }

    public virtual Changelist SelectedChangeList
    {
        get
        {
            Changelist oSelectedChangeListToReturn = oSelectedChangeList;
            return oSelectedChangeListToReturn;
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void _UpdateButtons(params __Usual[] uParams)
    {
        if (!Empty(__Usual.op_Implicit(oSelectedChangeList)))
        {
            oOKPB.Enable();
            oDelPB.Enable();
        }
        else
        {
            oOKPB.Disable();
            oDelPB.Disable();
        }
    }

    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ListBoxSelect(params __Usual[] uParams)
    {
        __Usual oControlEvent = default(__Usual);
        if (uParams != null && uParams.Length > 0)
        {
            oControlEvent = uParams[0];
        }
        __Usual uReturn;

        // The base handler runs first so that oChangeListGE.Value reflects the new pick before it
        // is read.
        base.ListBoxSelect(oControlEvent);
        if (IsInstanceOfUsual(oChangeListGE.Value, "CHANGELIST"))
        {
            oSelectedChangeList = (Changelist)__Usual.ToObject(oChangeListGE.Value);
        }
        else
        {
            oSelectedChangeList = null;
        }

        _UpdateButtons();
        uReturn = __Usual._NIL;
        return uReturn;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void New(params __Usual[] uParams)
    {
        DynamicGUIDialog oNewNameDialog;
        Changelist oNewChangeList;
        string cChangeListName = "";
        cChangeListName = "";
        // Loops until the name is non-empty after AllTrim, or until the name dialog is cancelled,
        // which leaves without creating anything.
        while (Empty(cChangeListName))
        {
            oNewNameDialog = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_NEW"), new __Array(new __Usual[] { Language.GetLang("LANG_NAME") }), new __Array(new __Usual[] { "C" }), __Usual._NIL, true, new __Array(new __Usual[] { 200 }));
            oNewNameDialog.Show(3);
            if (oNewNameDialog.Result != 1)
            {
                return;
            }
            cChangeListName = AllTrim((string)oNewNameDialog.Values.__GetElement(0));
            if (Empty(cChangeListName))
            {
                InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_YOU_MUST_ENTER_NAME"), this);
            }
        }
        // A new list uses ID 0. It is selected in the reloaded combo only if Save succeeds.
        oNewChangeList = new Changelist(0, oProject);
        oNewChangeList.Name = cChangeListName;

        if (oNewChangeList.Save())
        {
            _LoadChangeLists(oNewChangeList);
        }

        return;

    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Ok(params __Usual[] uParams)
    {

        if (Empty(__Usual.op_Implicit(oSelectedChangeList)))
        {
            DebugOutput("ERROR - empty selected - should not happend...");
        }
        else
        {
            // The note is attached to the selected list before the dialog closes, so
            // GetChangeListToUse receives the list with its note.
            oSelectedChangeList.LogNote = (string)oLogNoteGE.Value;
            EndDialog(1);
        }
        return;
    }
}
