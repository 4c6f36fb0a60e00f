/*
 * Stores per-user access rights from checked list-view rows into mapping tables, and manages the
 * user list. The four rights windows share one Save sequence. Each reads the checked items and
 * counts the rows that already exist for oUser's username. It deletes those rows if there are any,
 * then inserts one row per checked item unless every item is checked. UserAdminWindow fills its
 * list with FillData, and its Add and Remove methods call FillData again after changing the users
 * table. Every database step passes a five-slot array (connection, SQL, parameter array, debug
 * flag, false) to an SQLQuery, which is closed straight after use.
 */
using ListWindow = Vo.Library.ListWindow;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ArticleFlagRightsWindow : ListWindow {
	/// <summary>
	/// Passes every constructor argument unchanged to the ListWindow base.
	/// </summary>
	public ArticleFlagRightsWindow(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// The user whose UserName is the key for every row that Save counts, deletes and inserts.
    /// </summary>
    protected global::Domain.User oUser;
    /// <summary>
    /// Supplies the Connection and Debug values that every query in Save receives.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Project oProject;
    /// <summary>
    /// Save replaces the user's rows in user_article_flag_map with one row per checked list item,
    /// using a count query, then a delete, then inserts.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Save(params Vulcan.__Usual[] a) {
        Vo.Library.SQLQuery query;
        Vulcan.VO.ListViewItem item;
        // GetCheckedArray(true) returns the checked items, and ALen gives how many there are; the
        // same array is indexed again in the insert loop.
        Vulcan.__Array checkedItems = oListView.GetCheckedArray(true);
        uint checkedCount = VulcanRTFuncs.Functions.ALen(checkedItems);
        // With nothing checked, the count and delete are skipped, and the insert loop below runs
        // zero times, so the user's existing rows are left as they are.
        if (checkedCount != 0u) {
            Vulcan.__Usual[] countArgs = new Vulcan.__Usual[5];
            countArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
            // Counting first means the DELETE is only issued when the user has at least one row.
            countArgs[1] = (Vulcan.__Usual)"SELECT count(*) FROM user_article_flag_map WHERE username=?";
            Vulcan.__Usual[] countParams = new Vulcan.__Usual[1];
            countParams[0] = (Vulcan.__Usual)oUser.UserName;
            countArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(countParams);
            countArgs[3] = oProject.Debug;
            countArgs[4] = (Vulcan.__Usual)false;
            query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(countArgs[0]), countArgs[1], countArgs[2], countArgs[3], countArgs[4]);
            // FieldGet(1) reads the first column of the current result row, here the count, and
            // casts it to uint.
            uint existingCount = (uint)query.FieldGet(1);
            // The count query is closed before the delete and insert queries are opened.
            query.Close();
            if (existingCount != 0u) {
                Vulcan.__Usual[] deleteArgs = new Vulcan.__Usual[5];
                deleteArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
                deleteArgs[1] = (Vulcan.__Usual)"DELETE FROM user_article_flag_map WHERE username = ?";
                Vulcan.__Usual[] deleteParams = new Vulcan.__Usual[1];
                deleteParams[0] = (Vulcan.__Usual)oUser.UserName;
                deleteArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(deleteParams);
                deleteArgs[3] = oProject.Debug;
                deleteArgs[4] = (Vulcan.__Usual)false;
                query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(deleteArgs[0]), deleteArgs[1], deleteArgs[2], deleteArgs[3], deleteArgs[4]);
                query.Close();
            }
        }
        // When every list item is checked, no rows are inserted. For example, with 5 items and 5
        // checked, the old rows are deleted and the user is left with none. With 5 items and 2
        // checked, the old rows are deleted and 2 new rows are written.
        if ((Vulcan.__Usual)checkedCount != ((Vulcan.VO.ListView)oListView).ItemCount) {
            // The loop index runs from 1, while __GetElement is zero-based, so item 1 is read at
            // element 0.
            for (uint index = 1u; index <= checkedCount; index++) {
                item = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(checkedItems.__GetElement((int)index - 1));
                Vulcan.__Usual[] insertArgs = new Vulcan.__Usual[5];
                insertArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
                // There is no column list, so the values must follow the table's column order:
                // username first, then the flag value.
                insertArgs[1] = (Vulcan.__Usual)"INSERT INTO user_article_flag_map VALUES (?,?)";
                Vulcan.__Usual[] insertParams = new Vulcan.__Usual[2];
                insertParams[0] = (Vulcan.__Usual)oUser.UserName;
                // The flag value is the text of the item's FLAG_NO column.
                insertParams[1] = item.GetText(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("FLAG_NO") });
                insertArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(insertParams);
                insertArgs[3] = oProject.Debug;
                insertArgs[4] = (Vulcan.__Usual)false;
                query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(insertArgs[0]), insertArgs[1], insertArgs[2], insertArgs[3], insertArgs[4]);
                // Each insert opens and closes its own query, one for each checked item.
                query.Close();
            }
        }
    }
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ProjectRightsWindow : ListWindow {
	/// <summary>
	/// Passes every constructor argument unchanged to the ListWindow base.
	/// </summary>
	public ProjectRightsWindow(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// The user whose username keys the user_project_map rows that Save manages.
    /// </summary>
    protected global::Domain.User oUser;
    /// <summary>
    /// Provides the Connection and Debug values for each query Save builds.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Project oProject;
    /// <summary>
    /// Save rewrites the user's user_project_map rows from the checked items. It follows the same
    /// count, delete and insert order as the article flag window, storing the ID column instead of
    /// FLAG_NO.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Save(params Vulcan.__Usual[] a) {
        Vo.Library.SQLQuery query;
        Vulcan.VO.ListViewItem item;
        // The checked items are taken once, and this array drives both the guard and the insert
        // loop.
        Vulcan.__Array checkedItems = oListView.GetCheckedArray(true);
        uint checkedCount = VulcanRTFuncs.Functions.ALen(checkedItems);
        // An empty selection skips the delete, so the stored project rows survive when nothing is
        // checked.
        if (checkedCount != 0u) {
            Vulcan.__Usual[] countArgs = new Vulcan.__Usual[5];
            countArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
            countArgs[1] = (Vulcan.__Usual)"SELECT count(*) FROM user_project_map WHERE username = ?";
            Vulcan.__Usual[] countParams = new Vulcan.__Usual[1];
            countParams[0] = (Vulcan.__Usual)oUser.UserName;
            countArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(countParams);
            countArgs[3] = oProject.Debug;
            countArgs[4] = (Vulcan.__Usual)false;
            query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(countArgs[0]), countArgs[1], countArgs[2], countArgs[3], countArgs[4]);
            // The count is cast to uint, and zero means there is nothing to delete.
            uint existingCount = (uint)query.FieldGet(1);
            query.Close();
            if (existingCount != 0u) {
                Vulcan.__Usual[] deleteArgs = new Vulcan.__Usual[5];
                deleteArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
                deleteArgs[1] = (Vulcan.__Usual)"DELETE FROM user_project_map WHERE username = ?";
                Vulcan.__Usual[] deleteParams = new Vulcan.__Usual[1];
                deleteParams[0] = (Vulcan.__Usual)oUser.UserName;
                deleteArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(deleteParams);
                deleteArgs[3] = oProject.Debug;
                deleteArgs[4] = (Vulcan.__Usual)false;
                query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(deleteArgs[0]), deleteArgs[1], deleteArgs[2], deleteArgs[3], deleteArgs[4]);
                query.Close();
            }
        }
        // Inserts happen only when the checked count differs from the list's ItemCount. If all
        // projects are checked, the delete still runs and no rows are written back.
        if ((Vulcan.__Usual)checkedCount != ((Vulcan.VO.ListView)oListView).ItemCount) {
            for (uint index = 1u; index <= checkedCount; index++) {
                // The index is 1-based and the array is 0-based, hence index - 1.
                item = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(checkedItems.__GetElement((int)index - 1));
                Vulcan.__Usual[] insertArgs = new Vulcan.__Usual[5];
                insertArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
                // A positional insert of (username, ID), relying on the table's column order.
                insertArgs[1] = (Vulcan.__Usual)"INSERT INTO user_project_map VALUES (?,?)";
                Vulcan.__Usual[] insertParams = new Vulcan.__Usual[2];
                insertParams[0] = (Vulcan.__Usual)oUser.UserName;
                // The project value stored is the text of the row's ID column.
                insertParams[1] = item.GetText(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("ID") });
                insertArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(insertParams);
                insertArgs[3] = oProject.Debug;
                insertArgs[4] = (Vulcan.__Usual)false;
                query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(insertArgs[0]), insertArgs[1], insertArgs[2], insertArgs[3], insertArgs[4]);
                query.Close();
            }
        }
    }
}
/// <summary>
/// The base class is RfpFlagSelectorWindow, so oListView, oProject and oUser come from that class
/// rather than being declared here.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class RFPFlagRightsWindow : RfpFlagSelectorWindow {
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void Save(params Vulcan.__Usual[] a) {
        Vo.Library.SQLQuery query;
        Vulcan.VO.ListViewItem item;
        Vulcan.__Array checkedItems = oListView.GetCheckedArray(true);
        uint checkedCount = VulcanRTFuncs.Functions.ALen(checkedItems);
        // With nothing checked, the user's existing RFP flag rows are neither deleted nor
        // replaced.
        if (checkedCount != 0u) {
            Vulcan.__Usual[] countArgs = new Vulcan.__Usual[5];
            countArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
            // The count query decides whether the DELETE below is needed.
            countArgs[1] = (Vulcan.__Usual)"SELECT count(*) FROM user_rfp_flag_map WHERE username = ?";
            Vulcan.__Usual[] countParams = new Vulcan.__Usual[1];
            countParams[0] = (Vulcan.__Usual)oUser.UserName;
            countArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(countParams);
            countArgs[3] = oProject.Debug;
            countArgs[4] = (Vulcan.__Usual)false;
            query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(countArgs[0]), countArgs[1], countArgs[2], countArgs[3], countArgs[4]);
            // FieldGet(1) is the count from the first column of the result.
            uint existingCount = (uint)query.FieldGet(1);
            query.Close();
            if (existingCount != 0u) {
                Vulcan.__Usual[] deleteArgs = new Vulcan.__Usual[5];
                deleteArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
                deleteArgs[1] = (Vulcan.__Usual)"DELETE FROM user_rfp_flag_map WHERE username = ?";
                Vulcan.__Usual[] deleteParams = new Vulcan.__Usual[1];
                deleteParams[0] = (Vulcan.__Usual)oUser.UserName;
                deleteArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(deleteParams);
                deleteArgs[3] = oProject.Debug;
                deleteArgs[4] = (Vulcan.__Usual)false;
                query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(deleteArgs[0]), deleteArgs[1], deleteArgs[2], deleteArgs[3], deleteArgs[4]);
                query.Close();
            }
        }
        // Checking every item leads to deletion only. For example, with 4 items and 4 checked, no
        // inserts follow, while with 3 of 4 checked, 3 rows are inserted.
        if ((Vulcan.__Usual)checkedCount != ((Vulcan.VO.ListView)oListView).ItemCount) {
            for (uint index = 1u; index <= checkedCount; index++) {
                item = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(checkedItems.__GetElement((int)index - 1));
                Vulcan.__Usual[] insertArgs = new Vulcan.__Usual[5];
                insertArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
                // Positional insert: username first, then the FLAG_NO text of the item.
                insertArgs[1] = (Vulcan.__Usual)"INSERT INTO user_rfp_flag_map VALUES (?,?)";
                Vulcan.__Usual[] insertParams = new Vulcan.__Usual[2];
                insertParams[0] = (Vulcan.__Usual)oUser.UserName;
                // The flag value comes from the item's FLAG_NO column, as in the article flag
                // window.
                insertParams[1] = item.GetText(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("FLAG_NO") });
                insertArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(insertParams);
                insertArgs[3] = oProject.Debug;
                insertArgs[4] = (Vulcan.__Usual)false;
                query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(insertArgs[0]), insertArgs[1], insertArgs[2], insertArgs[3], insertArgs[4]);
                query.Close();
            }
        }
    }
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TdbContractRights : ListWindow {
	/// <summary>
	/// Passes every constructor argument unchanged to the ListWindow base.
	/// </summary>
	public TdbContractRights(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// The user whose username is written into the third column of every contract row.
    /// </summary>
    protected global::Domain.User oUser;
    /// <summary>
    /// Provides the Connection and Debug values for the contract queries.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Project oProject;
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Save(params Vulcan.__Usual[] a) {
        Vo.Library.SQLQuery query;
        Vulcan.VO.ListViewItem item;
        // The checked items drive only the insert loop here, because the count query below is not
        // guarded.
        Vulcan.__Array checkedItems = oListView.GetCheckedArray(true);
        uint checkedCount = VulcanRTFuncs.Functions.ALen(checkedItems);
        // The count runs on every call, so a save with nothing checked still reaches the delete
        // whenever rows exist.
        Vulcan.__Usual[] countArgs = new Vulcan.__Usual[5];
        countArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
        countArgs[1] = (Vulcan.__Usual)"SELECT count(*) FROM tdb_contract_user_map WHERE username = ?";
        Vulcan.__Usual[] countParams = new Vulcan.__Usual[1];
        countParams[0] = (Vulcan.__Usual)oUser.UserName;
        countArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(countParams);
        countArgs[3] = oProject.Debug;
        countArgs[4] = (Vulcan.__Usual)false;
        query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(countArgs[0]), countArgs[1], countArgs[2], countArgs[3], countArgs[4]);
        // The first result column holds the number of rows for this username.
        uint existingCount = (uint)query.FieldGet(1);
        query.Close();
        // The delete is issued only when at least one row exists.
        if (existingCount != 0u) {
            Vulcan.__Usual[] deleteArgs = new Vulcan.__Usual[5];
            deleteArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
            deleteArgs[1] = (Vulcan.__Usual)"DELETE FROM tdb_contract_user_map WHERE username = ?";
            Vulcan.__Usual[] deleteParams = new Vulcan.__Usual[1];
            deleteParams[0] = (Vulcan.__Usual)oUser.UserName;
            deleteArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(deleteParams);
            deleteArgs[3] = oProject.Debug;
            deleteArgs[4] = (Vulcan.__Usual)false;
            query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(deleteArgs[0]), deleteArgs[1], deleteArgs[2], deleteArgs[3], deleteArgs[4]);
            query.Close();
        }
        // As in the other windows, checking every contract stores no rows. For example, 6 items
        // with 6 checked leaves the user with no rows after the delete.
        if ((Vulcan.__Usual)checkedCount != ((Vulcan.VO.ListView)oListView).ItemCount) {
            for (uint index = 1u; index <= checkedCount; index++) {
                // Index 1 maps to element 0 of the checked array.
                item = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(checkedItems.__GetElement((int)index - 1));
                Vulcan.__Usual[] insertArgs = new Vulcan.__Usual[5];
                insertArgs[0] = Vulcan.__Usual.op_Implicit(oProject.Connection);
                // Names its columns explicitly, so the parameters must be in the order project_id,
                // contract_no, username.
                insertArgs[1] = (Vulcan.__Usual)"INSERT INTO tdb_contract_user_map(project_id, contract_no, username) VALUES (?,?,?)";
                Vulcan.__Usual[] insertParams = new Vulcan.__Usual[3];
                // The project id and contract number come from the item's P_ID and CONTRACT_NO
                // columns.
                insertParams[0] = item.GetText(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("P_ID") });
                insertParams[1] = item.GetText(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("CONTRACT_NO") });
                // Username is the last parameter here, unlike the positional inserts of the other
                // windows, where it comes first.
                insertParams[2] = (Vulcan.__Usual)oUser.UserName;
                insertArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(insertParams);
                insertArgs[3] = oProject.Debug;
                insertArgs[4] = (Vulcan.__Usual)false;
                query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(insertArgs[0]), insertArgs[1], insertArgs[2], insertArgs[3], insertArgs[4]);
                query.Close();
            }
        }
    }
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class UserAdminWindow : ListWindow {
	/// <summary>
	/// Passes every constructor argument unchanged to the ListWindow base.
	/// </summary>
	public UserAdminWindow(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// oProject is held as an untyped usual, so Connection, Debug and User are read late-bound by
    /// name through IVarGet.
    /// </summary>
    public Vulcan.__Usual oProject;
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Add(params Vulcan.__Usual[] a) {
        // The dialog receives nine arguments. Slot 0 is this window, slot 2 the localized title,
        // slot 3 the four field labels, and slot 4 their four types.
        Vulcan.__Usual[] dialogArgs = new Vulcan.__Usual[9];
        dialogArgs[0] = Vulcan.__Usual.op_Implicit(this);
        dialogArgs[1] = (Vulcan.__Usual)1;
        dialogArgs[2] = (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD_USER");
        Vulcan.__Usual[] labels = new Vulcan.__Usual[4];
        labels[0] = (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_USERNAME");
        labels[1] = (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_FIRSTNAME");
        labels[2] = (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_LASTNAME");
        labels[3] = (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_EMAIL");
        dialogArgs[3] = (Vulcan.__Usual)new Vulcan.__Array(labels);
        // Each of the four fields is given type "C", one entry per label in the same order.
        Vulcan.__Usual[] fieldTypes = new Vulcan.__Usual[4];
        fieldTypes[0] = (Vulcan.__Usual)"C";
        fieldTypes[1] = (Vulcan.__Usual)"C";
        fieldTypes[2] = (Vulcan.__Usual)"C";
        fieldTypes[3] = (Vulcan.__Usual)"C";
        dialogArgs[4] = (Vulcan.__Usual)new Vulcan.__Array(fieldTypes);
        Vulcan.__Array noValues = null;
        dialogArgs[5] = (Vulcan.__Usual)noValues;
        dialogArgs[6] = (Vulcan.__Usual)true;
        dialogArgs[7] = (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[0]);
        dialogArgs[8] = (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[0]);
        // The dialog is built from the argument array, shown, and then its Result and Values are
        // read.
        Vo.Library._DialogWindow dialog = new Vo.Library._DialogWindow(dialogArgs);
        ((Vulcan.VO.DialogWindow)dialog).Show(new Vulcan.__Usual[0]);
        // Any result other than 1 ends Add without touching the database.
        if (((Vulcan.VO.DialogWindow)dialog).Result != (Vulcan.__Usual)1) {
            return ;
        }
        // Values come back in label order: username, first name, last name and email.
        Vulcan.__Array values = dialog.Values;
        // The username is lowercased in place before it is validated, looked up and inserted; for
        // example, "JSmith" becomes "jsmith".
        values.__SetElement((Vulcan.__Usual)VulcanRTFuncs.Functions.Lower((string)values.__GetElement(0)), 0);
        // Only the username is tested for emptiness; the other three fields may be empty.
        if (VulcanRTFuncs.Functions.Empty(values.__GetElement(0))) {
            Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_FILL_OUT_ALL_FIELDS"), (Vulcan.VO.Window)this);
            return ;
        }
        if (((Vulcan.VO.DialogWindow)dialog).Result == (Vulcan.__Usual)1) {
            Vulcan.__Usual[] lookupArgs = new Vulcan.__Usual[5];
            // Looks the name up in pg_user by usename to see whether it already exists there.
            lookupArgs[0] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "Connection");
            lookupArgs[1] = (Vulcan.__Usual)"SELECT * FROM pg_user WHERE usename=?";
            Vulcan.__Usual[] lookupParams = new Vulcan.__Usual[1];
            lookupParams[0] = values.__GetElement(0);
            lookupArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(lookupParams);
            lookupArgs[3] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "Debug");
            lookupArgs[4] = (Vulcan.__Usual)false;
            Vo.Library.SQLQuery query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(lookupArgs[0]), lookupArgs[1], lookupArgs[2], lookupArgs[3], lookupArgs[4]);
            // If a match exists, the user must confirm; declining closes the query and returns
            // before any insert.
            if (query.RowCount > 0) {
                if (!Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATE_USER_THAT_EXISTS"), (Vulcan.VO.Window)this)) {
                    query.Close();
                    return ;
                }
            }
            // The lookup query is closed before the insert query is opened.
            query.Close();
            Vulcan.__Usual[] insertArgs = new Vulcan.__Usual[5];
            insertArgs[0] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "Connection");
            insertArgs[1] = (Vulcan.__Usual)"INSERT INTO users (username, first_name, last_name, email) VALUES (?,?,?,?)";
            // The dialog's Values array is passed directly as the parameters, so its order must
            // match the column list: username, first_name, last_name, email.
            insertArgs[2] = (Vulcan.__Usual)values;
            insertArgs[3] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "Debug");
            insertArgs[4] = (Vulcan.__Usual)false;
            query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(insertArgs[0]), insertArgs[1], insertArgs[2], insertArgs[3], insertArgs[4]);
            query.Close();
            // Reloads the list so the new row appears.
            FillData(new Vulcan.__Usual[0]);
        }
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oME" })]
    public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] a) {
        Vulcan.__Usual menuEvent = default;
        // Without arguments, menuEvent stays at its default value.
        if (a != null && a.Length > 0) {
            menuEvent = a[0];
        }
        if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(menuEvent), "Menu")), "USERADMINMENU")) {
            // Items 1102, 1103 and 1104 are disabled first, and then only those allowed by the
            // selection are enabled again.
            Vo.ProjectLibrary._Menu menu = (Vo.ProjectLibrary._Menu)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(menuEvent), "Menu"));
            ((Vulcan.VO.Menu)menu).DisableItem(new Vulcan.__Usual[]{(Vulcan.__Usual)1102});
            ((Vulcan.VO.Menu)menu).DisableItem(new Vulcan.__Usual[]{(Vulcan.__Usual)1103});
            ((Vulcan.VO.Menu)menu).DisableItem(new Vulcan.__Usual[]{(Vulcan.__Usual)1104});
            // With no selection, only item 1102 is re-enabled, and only when the project user's
            // UserAdmRights is true.
            if (this.SelectedCount == 0) {
                if ((bool)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "User")), "UserAdmRights")) {
                    ((Vulcan.VO.Menu)menu).EnableItem(new Vulcan.__Usual[]{(Vulcan.__Usual)1102});
                }
                return Vulcan.__Usual._NIL;
            }
            // With one row selected, items 1102 and 1103 need UserAdmRights, while item 1104 is
            // enabled for any user. With two or more rows selected, all three items stay disabled.
            if (this.SelectedCount == 1) {
                if ((bool)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "User")), "UserAdmRights")) {
                    ((Vulcan.VO.Menu)menu).EnableItem(new Vulcan.__Usual[]{(Vulcan.__Usual)1102});
                    ((Vulcan.VO.Menu)menu).EnableItem(new Vulcan.__Usual[]{(Vulcan.__Usual)1103});
                }
                ((Vulcan.VO.Menu)menu).EnableItem(new Vulcan.__Usual[]{(Vulcan.__Usual)1104});
            }
        }
        return Vulcan.__Usual._NIL;
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Properties(params Vulcan.__Usual[] a) {
        Vo.Library.SQLQuery query;
        Vulcan.VO.ListViewItem item = this.GetSelectedItem(new Vulcan.__Usual[0]);
        // Nothing is done when no item is selected.
        if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)item)) {
            return ;
        }
        Vulcan.__Usual[] queryArgs = new Vulcan.__Usual[5];
        queryArgs[0] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "Connection");
        // Joins users with pg_roles on the username, so a user must exist in both tables to be
        // found.
        queryArgs[1] = (Vulcan.__Usual)"SELECT u.*, r.* FROM users u JOIN pg_roles r ON u.username=r.rolname WHERE username=?";
        Vulcan.__Usual[] queryParams = new Vulcan.__Usual[2];
        queryParams[0] = item.GetText(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("USERNAME") });
        queryParams[1] = item.GetText(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("USERNAME") });
        queryArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(queryParams);
        queryArgs[3] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "debug");
        queryArgs[4] = (Vulcan.__Usual)false;
        query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(queryArgs[0]), queryArgs[1], queryArgs[2], queryArgs[3], queryArgs[4]);
        // If the query did not succeed, it is closed and no window opens.
        if (!query.Success) {
            query.Close();
            return ;
        }
        // The username is read again from the list item to be passed to the Domain.User
        // constructor.
        string userName = (string)item.GetText(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("USERNAME") });
        // Integer rights columns go through FromDBToInt, and can_see_price and addon_admin go
        // through FromDBToLogic. The new user also receives an empty SecureString and its own
        // reader and persister, each built on a new SqlExecuter.
        global::Domain.User user = new global::Domain.User(userName, Library.Functions.FromDBToInt(query.FieldGetByName("administrator_rights")), Library.Functions.FromDBToInt(query.FieldGetByName("room_rights")), Library.Functions.FromDBToInt(query.FieldGetByName("equipment_rights")), Library.Functions.FromDBToInt(query.FieldGetByName("tender_rights")), Library.Functions.FromDBToInt(query.FieldGetByName("room_surface_treatment_rights")), Library.Functions.FromDBToInt(query.FieldGetByName("tdb_rights")), Library.Functions.FromDBToInt(query.FieldGetByName("consignation_rights")), Library.Functions.FromDBToInt(query.FieldGetByName("its_rights")), Library.Functions.FromDBToInt(query.FieldGetByName("condition_rights")), Library.Functions.FromDBToInt(query.FieldGetByName("modelstore_rights")), Library.Functions.FromDBToInt(query.FieldGetByName("system_rights")), Library.Functions.FromDBToLogic(query.FieldGetByName("can_see_price")), Library.Functions.FromDBToLogic(query.FieldGetByName("addon_admin")), new System.Security.SecureString(), new global::Domain.UserDataReader(new Torvoza.Galtenix.Library.SqlExecuter()), new global::Domain.UserDataPersister(new Torvoza.Galtenix.Library.SqlExecuter()));
        user.FirstName = VulcanRTFuncs.Functions.AsString(query.FieldGetByName("first_name"));
        user.LastName = VulcanRTFuncs.Functions.AsString(query.FieldGetByName("last_name"));
        user.Email = VulcanRTFuncs.Functions.AsString(query.FieldGetByName("email"));
        // All fields are read from the result before the query is closed.
        query.Close();
        Vulcan.__Usual[] windowArgs = new Vulcan.__Usual[4];
        // The owner passed on is the Owner of this window's own Owner.
        windowArgs[0] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Owner), "Owner");
        windowArgs[1] = oProject;
        windowArgs[2] = Vulcan.__Usual.op_Implicit(user);
        windowArgs[3] = Vulcan.__Usual.op_Implicit(this);
        // The UserPropWindow also receives the project and this window.
        new Torvoza.Galtenix.UserPropWindow(windowArgs).Show(new Vulcan.__Usual[0]);
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void FillData(params Vulcan.__Usual[] a) {
        // Pointer(5) is set before the query and Pointer(6) after the list has been filled.
        this.Pointer = (Vulcan.__Usual)new Vulcan.VO.Pointer(5);
        Vulcan.__Usual[] queryArgs = new Vulcan.__Usual[5];
        queryArgs[0] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "Connection");
        // Adds a derived name column, "last, first": for example, last "Doe" and first "Ann" give
        // "Doe, Ann". Two server functions add the limited tender group and contract rights for
        // each username.
        queryArgs[1] = (Vulcan.__Usual)"SELECT *, last_name||', '||first_name as name, get_tendergroup_user_rights(username) as limited_tendergroups, get_tdb_contract_user_rights(username) as limited_tdb_contracts FROM users ORDER BY username";
        Vulcan.__Array noParams = null;
        queryArgs[2] = (Vulcan.__Usual)noParams;
        queryArgs[3] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "Debug");
        queryArgs[4] = (Vulcan.__Usual)false;
        Vo.Library.SQLQuery query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(queryArgs[0]), queryArgs[1], queryArgs[2], queryArgs[3], queryArgs[4]);
        // On failure the query is closed and the list is left as it was.
        if (!query.Success) {
            query.Close();
            return ;
        }
        // FillListView is given the still-open query, so reading must finish before the Close on
        // the next line.
        this.FillListView(new Vulcan.__Usual[]{Vulcan.__Usual.op_Implicit(query)});
        query.Close();
        this.Pointer = (Vulcan.__Usual)new Vulcan.VO.Pointer(6);
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual int GetImageIndex(params Vulcan.__Usual[] a) {
        return 1;
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override Vulcan.__Usual ListViewMouseButtonDoubleClick(params Vulcan.__Usual[] a) {
        Properties(new Vulcan.__Usual[0]);
        return Vulcan.__Usual._NIL;
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Remove(params Vulcan.__Usual[] a) {
        Vulcan.VO.ListViewItem item = this.GetSelectedItem(new Vulcan.__Usual[0]);
        // Nothing is removed when no item is selected.
        if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)item)) {
            return ;
        }
        Vulcan.__Usual[] deleteArgs = new Vulcan.__Usual[5];
        deleteArgs[0] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "Connection");
        deleteArgs[1] = (Vulcan.__Usual)"DELETE FROM users WHERE username=?";
        Vulcan.__Usual[] deleteParams = new Vulcan.__Usual[1];
        // The row is matched on the text of the item's USERNAME column.
        deleteParams[0] = item.GetText(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("USERNAME") });
        deleteArgs[2] = (Vulcan.__Usual)new Vulcan.__Array(deleteParams);
        deleteArgs[3] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "Debug");
        deleteArgs[4] = (Vulcan.__Usual)false;
        Vo.Library.SQLQuery query = new Vo.Library.SQLQuery((Torvoza.Galtenix.SQL.cSQLConnection)Vulcan.__Usual.ToObject(deleteArgs[0]), deleteArgs[1], deleteArgs[2], deleteArgs[3], deleteArgs[4]);
        query.Close();
        // The list is reloaded so the removed user disappears.
        FillData(new Vulcan.__Usual[0]);
    }
}
