/*
 * Routes the project's database writes to a chosen change list or a free-text log note. It does
 * this either for one save wrapped in a transaction or for a whole session. A Begin call asks the
 * user through a dialog and appends the choice to the shell window caption. It then writes the
 * choice's id and note into a temporary log_to_change_list table on the project connection. The
 * matching Commit drops that table and, for a single save, commits, while Rollback undoes the
 * transaction or clears the session. While a session is active, single-save Begin and Commit calls
 * return true at once, so the session's table serves every save in between, and subscribed save
 * buttons and menus are switched into and out of session mode.
 */
using System.Linq;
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
    public class ChangeListManager {
        protected Project oProject;
        /// <summary>
        /// Non-empty only while a session-wide log is active; Begin, Commit, Rollback and both
        /// SessionLogging properties test it to tell session mode from single-save mode.
        /// </summary>
        protected Changelist oSessionLogToChangeList;
        /// <summary>
        /// True when the active session logs to a named change list, false when it logs to a note
        /// only; it means something only while oSessionLogToChangeList is set.
        /// </summary>
        protected bool lSessionChangeList;
        /// <summary>
        /// Shell caption saved before the change list description is appended; commit and rollback
        /// restore it when it is non-empty.
        /// </summary>
        protected string cOrgShellCaption = "";
        /// <summary>
        /// Split button controllers and save drop-down menus registered through
        /// SubscribeToSessionChangelistUpdates; the same object can be added more than once.
        /// </summary>
        protected __Array aSaveControlsToNotify;

        /// <summary>
        /// Shared by the single-save and session entry points; returns true when logging is ready.
        /// With lSessionWide false it opens a transaction on the project connection, which stays
        /// open until _CommitLogToChangeList or _RollbackLogToChangeList ends it. With lSessionWide
        /// true it only records the choice in the session fields and opens no transaction.
        /// </summary>
        public virtual bool _BeginLogToChangeList(
            bool lOnlyUseNote,
            Vulcan.VO.Window oOwnerWindow,
            bool lSessionWide
        ) {
            bool lReturn;
            Changelist oChangeList;
            SQLQuery oQuery;
            int nID;
            string cLogNote = "";
            string cDescription = "";

            // A single save inside an active session reuses the session's table, so there is
            // nothing to choose or create.
            if (!Functions.Empty(__Usual.op_Implicit(oSessionLogToChangeList)) && !lSessionWide) {
                lReturn = true;
                return lReturn;
            }

            // lOnlyUseNote picks the one-field note dialog instead of the change list chooser;
            // both return a Changelist, the note one being a new object that carries only the
            // note.
            if (lOnlyUseNote) {
                //1. vals LogNote (Trans)
                oChangeList = this.GetLogNoteToUse(oOwnerWindow);
            } else {
                //1. vals versionsändring (Trans)
                oChangeList = this.GetChangeListToUse(oOwnerWindow);
            }

            // An empty result means the user cancelled either dialog.
            if (Functions.Empty(__Usual.op_Implicit(oChangeList))) {
                //abort
                lReturn = false;
                return lReturn;
            } else {
                if (lOnlyUseNote) {
                    cDescription = Language.GetLang("LANG_LOG_NOTE") + ": " + oChangeList.LogNote;
                } else {
                    cDescription = Language.GetLang("LANG_CHANGE_LIST") + ": " + oChangeList.Name;
                }
                // Example: the caption gets " - " plus the translated label and the list name
                // appended, so a list named Fixes shows as the old caption followed by " -
                // <label>: Fixes".
                cOrgShellCaption = (string) oProject.ShellWindow.Caption;
                oProject.ShellWindow.Caption = cOrgShellCaption + " - " + cDescription;

                //datalogging
                if (lSessionWide) {
                    oSessionLogToChangeList = oChangeList;
                    this.lSessionChangeList = !lOnlyUseNote;
                } else {
                    // A null result from BeginTransaction is treated as failure.
                    if (oProject.Connection.BeginTransaction() == null) {
                        global::Library.Functions.DebugOutput("ERROR: Unable to begin transaction");
                        lReturn = false;
                        return lReturn;
                    }
                }
                // Holds the one row with the chosen id and note for as long as the table exists on
                // this connection.
                oQuery = new SQLQuery(oProject.Connection, "CREATE TEMP TABLE log_to_change_list (id int4, log_note text)", new __Array(), false);
                if (!oQuery.Success) {
                    oQuery.Close();
                    // _RollbackLogToChangeList always returns false, so its result doubles as this
                    // method's failure result.
                    lReturn = this._RollbackLogToChangeList(lSessionWide);
                } else {
                    oQuery.Close();
                    nID = oChangeList.ID;
                    cLogNote = oChangeList.LogNote;
                    // The two values fill the ? placeholders in order, so the note text is bound
                    // as a parameter rather than spliced into the SQL.
                    oQuery = new SQLQuery(oProject.Connection, "INSERT INTO log_to_change_list (id, log_note) VALUES (?,?)", new __Array(nID, cLogNote), new __Array(true, true));
                    if (!oQuery.Success) {
                        oQuery.Close();
                        if (lSessionWide) {
                            // The session case has no transaction, so the created table is dropped
                            // explicitly; the single-save case leaves it to the rollback of its
                            // transaction.
                            new SQLQuery(oProject.Connection, "DROP TABLE IF EXISTS log_to_change_list", new __Array(), false).Close();
                        }
                        lReturn = this._RollbackLogToChangeList(lSessionWide);
                    } else {
                        oQuery.Close();
                        lReturn = true;
                    }
                }
            }
            return lReturn;
        }

        /// <summary>
        /// Returns every row of change_list sorted by name as {name, Changelist} pairs, the shape
        /// ChooseChangeListDialog passes to its combo box. A failed query yields an empty array. A
        /// row that fails to load stops the loop, and the pairs gathered so far are returned.
        /// </summary>
        public virtual __Array ChangeLists {
            get {
                __Array aReturn;
                __Array aAll = new __Array();
                SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM change_list ORDER BY name", new __Array(), false);

                if (!oQuery.Success) {
                    oQuery.Close();
                    aReturn = new __Array();
                } else {
                    while (!oQuery.EOF) {
                        // The id column must convert to int for this cast.
                        Changelist oChangelist = new Changelist((int)oQuery.FieldGetByName("id"), oProject);
                        if (!oChangelist.Load(oQuery)) {
                            break;
                        }
                        Functions.AAdd(aAll, new __Array(oChangelist.Name, __Usual.op_Implicit(oChangelist)));
                        oQuery.Skip(1);
                    }
                    aReturn = aAll;
                }
                return aReturn;
            }
        }

        /// <summary>
        /// True only while a session is active and was begun with a change list rather than a note;
        /// SessionLoggingUsingLogNote is its complement during a session, and both are false
        /// outside one.
        /// </summary>
        public virtual bool SessionLoggingUsingChangeList {
            get {
                bool lReturn;
                if (Functions.Empty(__Usual.op_Implicit(oSessionLogToChangeList))) {
                    lReturn = false;
                } else {
                    lReturn = this.lSessionChangeList;
                }
                return lReturn;
            }
        }

        /// <summary>
        /// Ends what _BeginLogToChangeList started for the same lSessionWide value and returns true
        /// on success.
        /// </summary>
        public virtual bool _CommitLogToChangeList(
            bool lSessionWide
        ) {
            bool lReturn;

            // A single save inside a session leaves the session's table in place for later saves.
            if (!Functions.Empty(__Usual.op_Implicit(oSessionLogToChangeList)) && !lSessionWide) {
                lReturn = true;
                return lReturn;
            }

            // IF EXISTS keeps this from failing when the table is already gone.
            SQLQuery oQuery = new SQLQuery(oProject.Connection, "DROP TABLE IF EXISTS log_to_change_list", new __Array(), false);
            if (!oQuery.Success) {
                oQuery.Close();
                lReturn = this._RollbackLogToChangeList(lSessionWide); // force an abort
            } else {
                oQuery.Close();
                // With no session this is the single-save path, so the transaction from Begin is
                // committed and closed; otherwise only the session fields are cleared, since no
                // transaction was opened.
                if (Functions.Empty(__Usual.op_Implicit(oSessionLogToChangeList))) {
                    oProject.Connection.Commit();
                    oProject.Connection.EndTransaction();
                } else {
                    oSessionLogToChangeList = null;
                    this.lSessionChangeList = false;
                }
                if (!Functions.Empty(cOrgShellCaption)) {
                    oProject.ShellWindow.Caption = cOrgShellCaption;
                }
                lReturn = true;
            }
            return lReturn;
        }

        /// <summary>
        /// lStartSession true switches each subscriber to session mode: its drop-down choices are
        /// restricted, and the default action becomes BUTTONSAVECHANGELIST or BUTTONSAVENOTE by
        /// session kind, so the session fields must already be set. False restores the drop-down
        /// and the plain BUTTONSAVE default.
        /// </summary>
        public virtual void _NotifySaveButtonsSessionChangeList(
            bool lStartSession
        ) {
            uint nI;

            // Array positions run from 1 to ALen while __GetElement is zero-based, hence nI - 1.
            for ( nI=1 ; nI <= Functions.ALen(aSaveControlsToNotify) ; nI++) {
                var toLoopValue = aSaveControlsToNotify.__GetElement((int)nI - 1);
                // Elements of any other class are skipped; Subscribe admits only these two.
                if (Functions.IsInstanceOfUsual(toLoopValue, "SAVECHANGELISTSPLITBUTTONCONTROLLER")) {
                    SaveChangeListSplitButtonController oSplitButton = (SaveChangeListSplitButtonController)__Usual.ToObject(toLoopValue);
                    if (lStartSession) {
                        oSplitButton.DisableDropDownButton();
                        if (this.SessionLoggingUsingChangeList) {
                            oSplitButton.SetDefaultAction(new __Symbol("BUTTONSAVECHANGELIST"));
                        } else {
                            oSplitButton.SetDefaultAction(new __Symbol("BUTTONSAVENOTE"));
                        }
                    } else {
                        oSplitButton.EnableDropDownButton();
                        oSplitButton.SetDefaultAction(new __Symbol("BUTTONSAVE"));
                    }
                } else if (Functions.IsInstanceOfUsual(toLoopValue, "SAVEDROPDOWNMENU")) {
                    SaveDropDownMenu oSaveMenu = (SaveDropDownMenu)__Usual.ToObject(toLoopValue);
                    if (lStartSession) {
                        oSaveMenu.EnableOnlyDefaultDropDown(true);
                        if (this.SessionLoggingUsingChangeList) {
                            oSaveMenu.SetDefaultAction(new __Symbol("BUTTONSAVECHANGELIST"));
                        } else {
                            oSaveMenu.SetDefaultAction(new __Symbol("BUTTONSAVENOTE"));
                        }
                    } else {
                        oSaveMenu.EnableOnlyDefaultDropDown(false);
                        oSaveMenu.SetDefaultAction(new __Symbol("BUTTONSAVE"));
                    }
                }
            }
        }

        /// <summary>
        /// Single-save commit for callers using the untyped calling convention; the arguments are
        /// ignored.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual bool CommitLogToChangeList(
            params __Usual[] args
        ) {
            bool lReturn;

            lReturn = this._CommitLogToChangeList(false);
            return lReturn;
        }

        /// <summary>
        /// Always returns false, so callers can return its result as their own failure.
        /// </summary>
        public virtual bool _RollbackLogToChangeList(
            bool lSessionWide
        ) {
            bool lReturn;

            // Session scope has no transaction, so only the session fields are cleared.
            if (lSessionWide) {
                oSessionLogToChangeList = null;
                lSessionChangeList = false;
            } else if(Functions.Empty(__Usual.op_Implicit(oSessionLogToChangeList))) {
                // Single save with no session: the open transaction is rolled back and ended, and
                // both results are passed to the debug output.
                global::Library.Functions.DebugOutput("ERROR occured - try to roolback", oProject.Connection.Rollback(), oProject.Connection.EndTransaction());
            }else {
                // Single save inside a session: the session's table and caption stay in place and
                // nothing is undone.
                lReturn = false;
                return lReturn;
            }
            if (!Functions.Empty(cOrgShellCaption)) {
                oProject.ShellWindow.Caption = cOrgShellCaption;
            }
            lReturn = false;
            return lReturn;
        }

        /// <summary>
        /// Starts session-wide logging and, only on success, moves subscribed save controls into
        /// session mode; the notify step comes second because it reads the session fields the begin
        /// step sets.
        /// </summary>
        public virtual bool BeginLogToSessionChangeList(
            bool lOnlyUseNote,
            Vulcan.VO.Window oOwnerWindow
        ) {
            bool lReturn;

            if (_BeginLogToChangeList(lOnlyUseNote, oOwnerWindow, true)) {
                _NotifySaveButtonsSessionChangeList(true);
                lReturn = true;
            } else {
                lReturn = false;
            }
            return lReturn;
        }

        /// <summary>
        /// Single-save variant: outside a session, success leaves a transaction open that
        /// CommitLogToChangeList or RollbackLogToChangeList must end.
        /// </summary>
        public virtual bool BeginLogToChangeList(
            bool lOnlyUseNote,
            Vulcan.VO.Window oOwnerWindow
        ) {
            bool lReturn;

            lReturn = this._BeginLogToChangeList(
                lOnlyUseNote,
                oOwnerWindow,
                false
            );
            return lReturn;
        }

        /// <summary>
        /// Ends session logging; subscribers get their plain save actions back only when the commit
        /// succeeds.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual bool CommitLogToSessionChangeList(
            params __Usual[] args
        ) {
            bool lReturn;

            if (_CommitLogToChangeList(true)) {
                _NotifySaveButtonsSessionChangeList(false);
                lReturn = true;
            } else {
                lReturn = false;
            }
            return lReturn;
        }

        /// <summary>
        /// Returns the change list chosen in ChooseChangeListDialog, carrying the note typed there,
        /// or null for any dialog result other than 1, the value its Ok handler sets.
        /// </summary>
        public virtual Changelist GetChangeListToUse(
            Vulcan.VO.Window oOwnerWin
        ) {
            Changelist oReturn;
            ChooseChangeListDialog oChangeListDialog;

            oChangeListDialog = new ChooseChangeListDialog(oOwnerWin, __Usual.op_Implicit(oProject));
            oChangeListDialog.Show(3);
            if (oChangeListDialog.Result == 1) {
                oReturn = oChangeListDialog.SelectedChangeList;
            } else {
                oReturn = null;
                return oReturn;
            }
            return oReturn;
        }

        /// <summary>
        /// Asks for a free-text note in a one-field dialog and wraps it in a new Changelist;
        /// returns null on cancel or when the value is not a string.
        /// </summary>
        public virtual Changelist GetLogNoteToUse(
            Vulcan.VO.Window oOwnerWin
        ) {
            Changelist oReturn;
            DynamicGUIDialog oDDS;
            Changelist oChangeList;

            oDDS = new DynamicGUIDialog(oOwnerWin,
                1,
                Language.GetLang("LANG_LOG_NOTE"),
                new __Array(Language.GetLang("LANG_LOG_NOTE")), // name of variable
                new __Array("D"),
                new __Array(),
                true,
                new __Array(
                    new __Array( 200, 3 )
                )
            );

            oDDS.Show(3);
            if ((!((oDDS.Result == 1) && Functions.IsString(oDDS.Values.__GetElement(0))))) {
                oReturn = null;
                return oReturn;
            }
            oChangeList = new Changelist(0, oProject);
            oChangeList.LogNote = (string) oDDS.Values.__GetElement(0);
            // An empty note shows a warning and asks again through recursion, so the user either
            // enters text or cancels.
            if (Functions.Empty(oChangeList.LogNote)) {
                global::Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_WARNING_MUST_CHOOSE_DATA"), oOwnerWin);
                oReturn = this.GetLogNoteToUse(oOwnerWin);
                return oReturn;
            }
            oReturn = oChangeList;
            return oReturn;
        }

        public ChangeListManager (
            Project oProject
        ) : base()
        {
            this.oProject = oProject;
            aSaveControlsToNotify = new __Array();
        }

        /// <summary>
        /// Carries an active session and the saved caption over from oPreviousState, which may be
        /// null, but not its subscribers; controls must subscribe again to this manager.
        /// </summary>
        public ChangeListManager (
            Project oProject,
            ChangeListManager oPreviousState
        ) : base()
        {
            this.oProject = oProject;
            aSaveControlsToNotify = new __Array();
            if (oPreviousState != null)  {
                this.oSessionLogToChangeList = oPreviousState.oSessionLogToChangeList;
                this.lSessionChangeList = oPreviousState.lSessionChangeList;
                this.cOrgShellCaption = oPreviousState.cOrgShellCaption;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual bool RollbackLogToChangeList(
            params __Usual[] args
        ) {
            bool lReturn;

            lReturn = this._RollbackLogToChangeList(false);
            return lReturn;
        }

        public virtual bool SessionLoggingUsingLogNote {
            get {
                bool lReturn;
                if (Functions.Empty(__Usual.op_Implicit(oSessionLogToChangeList))) {
                    lReturn = false;
                } else {
                    lReturn = !this.lSessionChangeList;
                }
                return lReturn;
            }
        }

        /// <summary>
        /// Only SaveChangeListSplitButtonController and SaveDropDownMenu objects are accepted;
        /// others are logged and ignored.
        /// </summary>
        public virtual void SubscribeToSessionChangelistUpdates(
            object oMenuOrButton
        ) {
            if ((!(Functions.IsInstanceOfUsual(__Usual.op_Implicit(oMenuOrButton), "SAVECHANGELISTSPLITBUTTONCONTROLLER") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(oMenuOrButton), "SAVEDROPDOWNMENU")))) {
                global::Library.Functions.DebugOutput("ERROR - unable to add this object to subscription! ", __Usual.op_Implicit(oMenuOrButton));
            } else {
                Functions.AAdd(aSaveControlsToNotify, __Usual.op_Implicit(oMenuOrButton));
                // A control added during a session is put into session mode at once; this
                // renotifies every subscriber, not just the new one.
                if (this.SessionLoggingUsingChangeList || this.SessionLoggingUsingLogNote) {
                    this._NotifySaveButtonsSessionChangeList(true);
                }
            }
        }

        /// <summary>
        /// Removes the first matching subscriber; an object not in the list only logs a warning.
        /// </summary>
        public virtual void UnsubscribeToSessionChangelistUpdates(
            object oMenuOrButton
        ) {
            uint nI;
            uint nLen;

            if (Functions.Empty(aSaveControlsToNotify)) {
                return;
            }

            nLen = Functions.ALen(aSaveControlsToNotify);
            for ( nI=1 ; nI <= nLen ; nI++) {
                if (aSaveControlsToNotify.__GetElement((int)nI - 1) == (__Usual)oMenuOrButton) {
                    // ADel takes the 1-based position and shifts later elements down, then ASize
                    // drops the freed last slot; returning right away keeps the loop from reading
                    // past the shortened array.
                    Functions.ADel(aSaveControlsToNotify, nI);
                    Functions.ASize(aSaveControlsToNotify, nLen - 1);
                    return;
                }
            }
            global::Library.Functions.DebugOutput("WARNING - unable to unsubscribe object. Not found", Functions.AsString(__Usual.op_Implicit(oMenuOrButton)));
        }
    }
}
