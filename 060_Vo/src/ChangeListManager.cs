/*
 * Tags database edits with either a change list or a free-text log note. A begin call asks the
 * user for a list or a note, appends it to the shell window caption, and writes its ID and note
 * into the temporary table log_to_change_list. A commit drops that table and a rollback undoes the
 * work, and both put the caption back. Per-save logging wraps this in a connection transaction.
 * Session-wide logging instead keeps the chosen list in oSessionLogToChangeList, so later per-save
 * begin and commit calls return true without touching the database. Subscribed save buttons and
 * menus are switched into and out of session mode through _NotifySaveButtonsSessionChangeList.
 */
using System.Linq;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Library;
using Npgsql;
using static VulcanRTFuncs.Functions;
using static Library.Functions;

public class ChangeListManager
{
    protected Project oProject;
    /// <summary>
    /// Non-empty while a session-wide log is active. Every per-save begin, commit and rollback
    /// checks it first.
    /// </summary>
    protected Changelist oSessionLogToChangeList;
    /// <summary>
    /// Only meaningful while oSessionLogToChangeList is set: true for a named change list, false
    /// for a log note only.
    /// </summary>
    protected bool lSessionChangeList;
    /// <summary>
    /// Holds the shell caption as it was before the list or note was appended. Commit and rollback
    /// restore it only when it is non-empty, so nothing is restored before the first begin.
    /// </summary>
    protected string cOrgShellCaption;
    /// <summary>
    /// Subscribed SaveChangeListSplitButtonController and SaveDropDownMenu objects, held as usuals
    /// in a 1-based Vulcan array.
    /// </summary>
    protected __Array aSaveControlsToNotify;

    /// <summary>
    /// Takes the project as the first Clipper-style argument. When no argument is given, uProject
    /// keeps its default value before the cast.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oProject" })]
    public ChangeListManager(params __Usual[] uParams)
    {
        __Usual uProject = default(__Usual);
        if (uParams != null && uParams.Length > 0)
        {
            uProject = uParams[0];
        }
        cOrgShellCaption = "";
        oProject = (Project)__Usual.ToObject(uProject);
        aSaveControlsToNotify = new __Array(new __Usual[0]);
    }

    public virtual bool _BeginLogToChangeList(bool lOnlyUseNote, Window oOwnerWindow, bool lSessionWide)
    {
        bool lBeginLogToChangeList;
        // Inside an active session, a per-save call reuses the session's temp table. It succeeds
        // at once, without prompting or opening a transaction.
        if (!Empty(__Usual.op_Implicit(oSessionLogToChangeList)) && !lSessionWide)
        {
            lBeginLogToChangeList = true;
        }
        else
        {
            Changelist oChangeListToUse;
            if (lOnlyUseNote)
            {
                oChangeListToUse = GetLogNoteToUse(oOwnerWindow);
            }
            else
            {
                oChangeListToUse = GetChangeListToUse(oOwnerWindow);
            }
            // An empty result means the user cancelled. Nothing has changed yet, so false is
            // returned.
            if (Empty(__Usual.op_Implicit(oChangeListToUse)))
            {
                lBeginLogToChangeList = false;
            }
            else
            {
                string cChangeListDisplay = "";
                string cLogNote = "";
                if (lOnlyUseNote)
                {
                    cChangeListDisplay = Language.GetLang("LANG_LOG_NOTE") + ": " + oChangeListToUse.LogNote;
                }
                else
                {
                    cChangeListDisplay = Language.GetLang("LANG_CHANGE_LIST") + ": " + oChangeListToUse.Name;
                }
                // The caption is saved before it is extended. For example, caption X becomes "X -
                // <label>: <name>", and X is what commit or rollback puts back.
                cOrgShellCaption = (string)oProject.ShellWindow.Caption;
                oProject.ShellWindow.Caption = cOrgShellCaption + " - " + cChangeListDisplay;

                // Session-wide logging opens no transaction. The temp table then stays on the
                // connection until _CommitLogToChangeList drops it.
                if (lSessionWide)
                {
                    oSessionLogToChangeList = oChangeListToUse;
                    lSessionChangeList = !lOnlyUseNote;
                }
                else
                {
                    // Per-save logging runs inside a transaction. Everything done on the
                    // connection until commit or rollback, the temp table included, then ends
                    // together.
                    if (!oProject.Connection.BeginTransaction())
                    {
                        DebugOutput("ERROR: Unable to begin transaction");
                        lBeginLogToChangeList = false;
                        return lBeginLogToChangeList;
                    }
                }

                SQLQuery SQLResult = new SQLQuery(oProject.Connection, "CREATE TEMP TABLE log_to_change_list (id int4, log_note text)", new __Array(new __Usual[0]), oProject.Debug, false);
                if (!SQLResult.Success)
                {
                    SQLResult.Close();

                    // _RollbackLogToChangeList always returns false, so its result also serves as
                    // this method's failure value.
                    lBeginLogToChangeList = _RollbackLogToChangeList(lSessionWide);
                }
                else
                {
                    SQLResult.Close();
                    // For a log note, the list comes from GetLogNoteToUse and has ID 0, so the row
                    // holds 0 and the note. For a chosen list, the row holds its ID and the
                    // LogNote set in the dialog.
                    int nChangeListId = oChangeListToUse.ID;
                    cLogNote = oChangeListToUse.LogNote;
                    SQLResult = new SQLQuery(oProject.Connection,
                        "INSERT INTO log_to_change_list (id, log_note) VALUES (?,?)",
                            new __Array(new __Usual[] { nChangeListId, cLogNote }), oProject.Debug, new __Array(new __Usual[] { true, true }));
                    if (!SQLResult.Success)
                    {
                        SQLResult.Close();
                        // In session-wide mode no transaction can undo the CREATE. The table is
                        // therefore dropped explicitly before the session fields are cleared.
                        if (lSessionWide)
                        {
                            new SQLQuery(oProject.Connection, "DROP TABLE IF EXISTS log_to_change_list", new __Array(new __Usual[0]), oProject.Debug, false).Close();
                        }
                        lBeginLogToChangeList = _RollbackLogToChangeList(lSessionWide);
                    }
                    else
                    {
                        SQLResult.Close();
                        lBeginLogToChangeList = true;
                    }
                }
            }
        }

        return lBeginLogToChangeList;
    }

    /// <summary>
    /// Walks the subscribed controls and sets their default save action from the current session
    /// state. On start it reads SessionLoggingUsingChangeList, so callers must set or clear the
    /// session fields before calling it.
    /// </summary>
    public virtual void _NotifySaveButtonsSessionChangeList(bool lStartSession)
    {
        SaveChangeListSplitButtonController oButton;
        SaveDropDownMenu oMenu;

        for (uint i = 1; i <= ALen(aSaveControlsToNotify); i++)
        {
            // Elements are matched by class name. Objects of any other type are skipped.
            if (IsInstanceOfUsual(aSaveControlsToNotify.__GetElement((int)i - 1), "SAVECHANGELISTSPLITBUTTONCONTROLLER"))
            {
                oButton = (SaveChangeListSplitButtonController)__Usual.ToObject(aSaveControlsToNotify.__GetElement((int)i - 1));
                if (lStartSession)
                {
                    // During a session the drop-down is locked, so only the session's save action
                    // (change list or note) is offered.
                    oButton.DisableDropDownButton();
                    if (SessionLoggingUsingChangeList)
                    {
                        oButton.SetDefaultAction(new __Symbol("BUTTONSAVECHANGELIST"));
                    }
                    else
                    {
                        oButton.SetDefaultAction(new __Symbol("BUTTONSAVENOTE"));
                    }
                }
                else
                {
                    // When the session ends, the full drop-down comes back and plain BUTTONSAVE is
                    // the default again.
                    oButton.EnableDropDownButton();
                    oButton.SetDefaultAction(new __Symbol("BUTTONSAVE"));
                }
            }
            else if (IsInstanceOfUsual(aSaveControlsToNotify.__GetElement((int)i - 1), "SAVEDROPDOWNMENU"))
            {
                oMenu = (SaveDropDownMenu)__Usual.ToObject(aSaveControlsToNotify.__GetElement((int)i - 1));
                if (lStartSession)
                {
                    oMenu.EnableOnlyDefaultDropDown(true);
                    if (SessionLoggingUsingChangeList)
                    {
                        oMenu.SetDefaultAction(new __Symbol("BUTTONSAVECHANGELIST"));
                    }
                    else
                    {
                        oMenu.SetDefaultAction(new __Symbol("BUTTONSAVENOTE"));
                    }
                }
                else
                {
                    oMenu.EnableOnlyDefaultDropDown(false);
                    oMenu.SetDefaultAction(new __Symbol("BUTTONSAVE"));
                }

            }
        }

        return;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual bool CommitLogToChangeList(params __Usual[] uParams)
    {
        // Per-save commit. Inside an active session it returns true and leaves everything in
        // place.
        bool lCommitLogToChangeList = _CommitLogToChangeList(false);

        return lCommitLogToChangeList;
    }

    public virtual bool _CommitLogToChangeList(bool lSessionWide)
    {
        bool lCommitLogToChangeList;

        // A per-save commit inside a session must not drop the shared table or end the session, so
        // it does nothing and reports success.
        if (!Empty(__Usual.op_Implicit(oSessionLogToChangeList)) && !lSessionWide)
        {
            lCommitLogToChangeList = true;
        }
        else
        {
            // The table is dropped first. If the drop fails, the whole log is rolled back and
            // false is returned.
            SQLQuery SQLResult = new SQLQuery(oProject.Connection, "DROP TABLE IF EXISTS log_to_change_list", new __Array(new __Usual[0]), oProject.Debug, false);
            if (!SQLResult.Success)
            {
                SQLResult.Close();
                lCommitLogToChangeList = _RollbackLogToChangeList(lSessionWide);
            }
            else
            {
                SQLResult.Close();
                // With no session, a per-save transaction is open and is committed here. Otherwise
                // this is the session-wide commit, which only clears the session fields because no
                // transaction was opened.
                if (Empty(__Usual.op_Implicit(oSessionLogToChangeList)))
                {
                    oProject.Connection.Commit();
                    oProject.Connection.EndTransaction();
                }
                else
                {
                    oSessionLogToChangeList = null;
                    lSessionChangeList = false;
                }
                if (!Empty(cOrgShellCaption))
                {
                    oProject.ShellWindow.Caption = cOrgShellCaption;
                }

                lCommitLogToChangeList = true;
            }
        }
        return lCommitLogToChangeList;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual bool RollbackLogToChangeList(params __Usual[] uParams)
    {
        bool lRollbackLogToChangeList = _RollbackLogToChangeList(false);

        return lRollbackLogToChangeList;
    }

    public virtual bool _RollbackLogToChangeList(bool lSessionWide)
    {
        bool lRollbackLogToChangeList;
        // A session-wide rollback only ends the session. No transaction was opened for it, and the
        // temp table is not dropped here.
        if (lSessionWide)
        {
            oSessionLogToChangeList = null;
            lSessionChangeList = false;
        }
        else
        {
            if (Empty(__Usual.op_Implicit(oSessionLogToChangeList)))
            {
                // Rollback and EndTransaction run as arguments of DebugOutput. This one line both
                // undoes the transaction and logs the results, so removing the log call would also
                // remove the rollback.
                DebugOutput("ERROR occured - try to roolback", oProject.Connection.Rollback(), oProject.Connection.EndTransaction());
            }
            else
            {
                // A per-save rollback inside a session leaves the session, its table and the
                // caption untouched.
                lRollbackLogToChangeList = false;
                return lRollbackLogToChangeList;
            }
        }

        if (!Empty(cOrgShellCaption))
        {
            oProject.ShellWindow.Caption = cOrgShellCaption;
        }
        // Always false, so callers can return this result as their own failure.
        lRollbackLogToChangeList = false;
        return lRollbackLogToChangeList;
    }

    public virtual bool BeginLogToChangeList(bool lOnlyUseNote, Window oOwnerWindow)
    {
        bool lBeginLogToChangeList = _BeginLogToChangeList(lOnlyUseNote, oOwnerWindow, false);
        return lBeginLogToChangeList;
    }

    /// <summary>
    /// Starts a session and, only on success, switches subscribed save controls into session mode.
    /// The notify call has to come second because it reads the session fields that the begin call
    /// just set.
    /// </summary>
    public virtual bool BeginLogToSessionChangeList(bool lOnlyUseNote, Window oOwnerWindow)
    {
        bool lBeginLogToChangeList;
        if (_BeginLogToChangeList(lOnlyUseNote, oOwnerWindow, true))
        {
            _NotifySaveButtonsSessionChangeList(true);
            lBeginLogToChangeList = true;
        }
        else
        {
            lBeginLogToChangeList = false;
        }
        return lBeginLogToChangeList;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual bool CommitLogToSessionChangeList(params __Usual[] uParams)
    {
        bool lCommitLogToChangeList;
        // Ends the session. The controls are reset to BUTTONSAVE only when dropping the table
        // succeeded.
        if (_CommitLogToChangeList(true))
        {
            _NotifySaveButtonsSessionChangeList(false);
            lCommitLogToChangeList = true;
        }
        else
        {
            lCommitLogToChangeList = false;
        }

        return lCommitLogToChangeList;
    }

    /// <summary>
    /// Returns the list picked in ChooseChangeListDialog, whose Ok ends with result 1 and Cancel
    /// with 0. Any result other than 1 yields null.
    /// </summary>
    public virtual Changelist GetChangeListToUse(Window oOwnerWin)
    {
        Changelist oChangeListToUse;
        ChooseChangeListDialog oDialog = new ChooseChangeListDialog(oOwnerWin, __Usual.op_Implicit(oProject));
        oDialog.Show(3);
        if (oDialog.Result == 1)
        {
            oChangeListToUse = oDialog.SelectedChangeList;
        }
        else
        {
            oChangeListToUse = null;
        }
        return oChangeListToUse;
    }

    /// <summary>
    /// Asks for a note in a one-field dialog and wraps it in a Changelist with ID 0 that carries
    /// only LogNote.
    /// </summary>
    public virtual Changelist GetLogNoteToUse(Window oOwnerWin)
    {
        Changelist oChangeListToUse;
        DynamicGUIDialog oDialog = new DynamicGUIDialog(oOwnerWin, 1, Language.GetLang("LANG_LOG_NOTE"), new __Array(new __Usual[] { Language.GetLang("LANG_LOG_NOTE") }), new __Array(new __Usual[] { "D" }), new __Array(new __Usual[0]), true, new __Array(new __Usual[] { new __Array(new __Usual[] { 200, 3 }) }));
        oDialog.Show(3);
        // Cancelling, or a value that is not a string, returns null, which _BeginLogToChangeList
        // treats as a cancel.
        if (oDialog.Result != 1 || !IsString(oDialog.Values.__GetElement(0)))
        {
            oChangeListToUse = null;
        }
        else
        {
            oChangeListToUse = new Changelist(0, oProject);
            oChangeListToUse.LogNote = (string)oDialog.Values.__GetElement(0);
            // An empty note shows a warning and asks again by recursion. The call therefore ends
            // only with a non-empty note or null.
            if (Empty(oChangeListToUse.LogNote))
            {
                InformationBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_WARNING_MUST_CHOOSE_DATA"), oOwnerWin);
                oChangeListToUse = GetLogNoteToUse(oOwnerWin);
            }
        }
        return oChangeListToUse;
    }

    /// <summary>
    /// Reads all change_list rows, newest first, and returns {Name, Changelist} pairs.
    /// ChooseChangeListDialog passes this shape to ComboBox.FillUsing.
    /// </summary>
    public virtual __Array ChangeLists
    {
        get
        {
            __Array aChangeLists;
            __Array aChangeListsToReturn = new __Array(new __Usual[0]);
            SQLQuery SQLResult = new SQLQuery(oProject.Connection, "SELECT * FROM change_list ORDER BY created DESC", new __Array(new __Usual[0]), oProject.Debug, false);
            // A failed query yields an empty array.
            if (!SQLResult.Success)
            {
                SQLResult.Close();
                aChangeLists = new __Array(new __Usual[0]);
            }
            else
            {
                while (!SQLResult.EOF)
                {
                    Changelist oChangeList;

                    oChangeList = new Changelist((int)SQLResult.FieldGetByName("id"), oProject);
                    // A row that fails to load stops the loop, but the lists loaded before it are
                    // still returned.
                    if (!oChangeList.Load(SQLResult))
                    {
                        // ERROR!
                        break;
                    }
                    else
                    {
                        AAdd(aChangeListsToReturn, new __Array(new __Usual[] { oChangeList.Name, __Usual.op_Implicit(oChangeList) }));
                    }
                    SQLResult.Skip(1);
                }
                aChangeLists = aChangeListsToReturn;
            }

            return aChangeLists;
        }
    }

    /// <summary>
    /// Accepts only the two save control types. When a session is already running, every subscribed
    /// control, the new one included, is switched into session mode at once.
    /// </summary>
    public virtual void SubscribeToSessionChangelistUpdates(object oMenuOrButton)
    {
        if (!IsInstanceOfUsual(__Usual.op_Implicit(oMenuOrButton), "SAVECHANGELISTSPLITBUTTONCONTROLLER") && !IsInstanceOfUsual(__Usual.op_Implicit(oMenuOrButton), "SAVEDROPDOWNMENU"))
        {
            DebugOutput("ERROR - unable to add this object to subscription! ", __Usual.op_Implicit(oMenuOrButton));
        }
        else
        {
            AAdd(aSaveControlsToNotify, __Usual.op_Implicit(oMenuOrButton));
            if (SessionLoggingUsingChangeList || SessionLoggingUsingLogNote)
            {
                _NotifySaveButtonsSessionChangeList(true);
            }
        }
        return;
    }

    public virtual void UnsubscribeToSessionChangelistUpdates(object oMenuOrButton)
    {
        if (Empty(aSaveControlsToNotify))
        {
            // Nothing to do.
        }
        else
        {
            uint nLen = ALen(aSaveControlsToNotify);
            for (uint i = 1; i <= nLen; i++)
            {
                // Matches by reference and removes only the first match. ADel shifts later
                // elements left and leaves the last slot NIL, which ASize then cuts off; for
                // example, 3 items with a match at position 2 become 2 items.
                if (__Usual.ToObject(aSaveControlsToNotify.__GetElement((int)i - 1)) == oMenuOrButton)
                {
                    ADel(aSaveControlsToNotify, i);
                    ASize(aSaveControlsToNotify, nLen - 1);
                    return;
                }
            }
            DebugOutput("WARNING - unable to unsubscribe object. Not found", AsString(__Usual.op_Implicit(oMenuOrButton)));
        }
        return;
    }

    /// <summary>
    /// True only while a session is active and was started with a change list rather than a note.
    /// </summary>
    public virtual bool SessionLoggingUsingChangeList
    {
        get
        {
            bool lSessionLoggingUsingChangeList;
            if (Empty(__Usual.op_Implicit(oSessionLogToChangeList)))
            {
                lSessionLoggingUsingChangeList = false;
            }
            else
            {
                lSessionLoggingUsingChangeList = lSessionChangeList;
            }
            return lSessionLoggingUsingChangeList;
        }
    }

    /// <summary>
    /// True only while a session is active and was started with a note only. Together with
    /// SessionLoggingUsingChangeList, at most one of the two is true.
    /// </summary>
    public virtual bool SessionLoggingUsingLogNote
    {
        get
        {
            bool lSessionLoggingUsingLogNote;
            if (Empty(__Usual.op_Implicit(oSessionLogToChangeList)))
            {
                lSessionLoggingUsingLogNote = false;
            }
            else
            {
                lSessionLoggingUsingLogNote = !lSessionChangeList;
            }
            return lSessionLoggingUsingLogNote;
        }
    }

}
