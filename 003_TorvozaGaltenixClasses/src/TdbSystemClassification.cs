/*
 * Represents one node in the system-classification tree and the factory that loads and creates
 * such nodes. TdbSystemClassification keeps a count of its TdbSystem children. The factory's
 * Create seeds that count from the query's noSystems column, and AppendChild and RemoveChild
 * adjust it. The node uses the count, together with its first child, to decide which context-menu
 * entries are enabled. Save writes the node to tdb_system_classification and picks insert, delete
 * or update from the lNew, lDeleted and lHasChanged flags. The factory's Query supplies the rows
 * that Create reads, and SystemFilter must be set before Query is read, because it adds a second
 * parameter placeholder.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class TdbSystemClassification : TdbLevelItem
    {
        public TdbSystemClassification(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }

        /// <summary>
        /// Unpacks a positional argument array: index 0 is the id, 1 the name and 2 the project. An
        /// array with fewer than three elements throws on indexing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
        public TdbSystemClassification(params __Usual[] a) : this((int)a[0], (string)a[1], (Project)__Usual.ToObject(a[2]))
        {
        }


        /// <summary>
        /// These IDs go into the first column of each ContextMenuAIDs row; 1217 is also the
        /// add-classification ID used by TdbSystemTopItem.
        /// </summary>
        private const int CONTEXT_MENU_ADD_NEW_SYSTEM_CLASSIFICATION_NO = 1217;
        private const int CONTEXT_MENU_DELETE_NO = 1219;
        private const int CONTEXT_MENU_RENAME_NO = 1235;
        private const int CONTEXT_MENU_SHOW_SYSTEMS_NO = 1236;
        private const int CONTEXT_MENU_SHOW_SYSTEMS_FOLLOW_COMPONENTS_NO = 1237;
        private const int CONTEXT_MENU_NEW_SYSTEM_NO = 1240;

        /// <summary>
        /// Count of TdbSystem children, seeded through NoSystemChildren and then adjusted by
        /// AppendChild and RemoveChild; HasSystemChildren and the context menu read it.
        /// </summary>
        protected int nNoSystemChildren;
        /// <summary>
        /// Stays false until the first TdbSystem is appended, which zeroes the count before
        /// incrementing. If Create seeded 3 and two systems are then appended, the count ends at 2.
        /// </summary>
        protected bool lSystemsLoaded;

        public override LevelItem AppendChild(LevelItem oItem)
        {
            LevelItem oRet;
            if (oItem is TdbSystem)
            {
                // AScan returns the 1-based position, or 0 when the item is absent. An
                // already-present system is returned as is, without being counted or appended
                // again.
                if (VulcanRTFuncs.Functions.AScan((__Usual)aChildren, __Usual.op_Implicit(oItem)) > 0)
                {
                    return oItem;
                }
                if (!lSystemsLoaded)
                {
                    nNoSystemChildren = 0;
                    lSystemsLoaded = true;
                }
                // Only TdbSystem children are counted; sub-classifications go straight to the
                // base. checked makes an overflow throw instead of wrapping.
                nNoSystemChildren = checked(nNoSystemChildren + 1);
            }
            oRet = base.AppendChild(oItem);
            return oRet;
        }

        public override bool RemoveChild(LevelItem oItem)
        {
            if (oItem is TdbSystem)
            {
                // The count drops before the base removal runs, whatever that removal returns.
                nNoSystemChildren = checked(nNoSystemChildren - 1);
            }
            return base.RemoveChild(oItem);
        }

        public override __Array ContextMenuAIDs
        {
            get
            {
                __Array aReturn;
                bool lShowNewSystemClassification = false;
                bool lShowDeleteSystemClassification = false;
                bool lShowDeleteClassificationAndSystems = false;
                // When there are no children, adding, new system and delete are all enabled. When
                // the first child is a classification, only adding a sub-classification is
                // enabled. When the first child is not a classification and the count is above
                // zero, only new system is enabled. In every other case all three stay false. A
                // node holding two systems and no sub-classifications therefore shows New system
                // but disables add and delete.
                if (VulcanRTFuncs.Functions.Empty((__Usual)aChildren) || VulcanRTFuncs.Functions.ALen(aChildren) == 0)
                {
                    // No children
                    lShowNewSystemClassification = true;
                    lShowDeleteSystemClassification = true;
                    lShowDeleteClassificationAndSystems = true;
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aChildren.__GetElement(0), "TDBSYSTEMCLASSIFICATION"))
                {
                    // Has child classifications
                    lShowNewSystemClassification = true;
                }
                else if (nNoSystemChildren > 0)
                {
                    // No child classifications but has systems
                    lShowDeleteClassificationAndSystems = true;
                }
                // Each row is {id, caption, enabled}. Show-systems, show-with-components and
                // rename are always enabled. The delete row carries NIL as its caption.
                aReturn = new __Array(new __Usual[] {
                    new __Array(new __Usual[] { CONTEXT_MENU_ADD_NEW_SYSTEM_CLASSIFICATION_NO, Languages.Language.GetLang("LANG_ADD_NEW_SYSTEM_CLASSIFICATION"), lShowNewSystemClassification }),
                    new __Array(new __Usual[] { CONTEXT_MENU_NEW_SYSTEM_NO, Languages.Language.GetLang("LANG_NEW_T") + " " + VulcanRTFuncs.Functions.Lower(Languages.Language.GetLang("LANG_SYSTEM")), lShowDeleteClassificationAndSystems }),
                    new __Array(new __Usual[] { CONTEXT_MENU_SHOW_SYSTEMS_NO, Languages.Language.GetLang("LANG_SHOW_ALL_SYSTEMS"), true }),
                    new __Array(new __Usual[] { CONTEXT_MENU_SHOW_SYSTEMS_FOLLOW_COMPONENTS_NO, Languages.Language.GetLang("LANG_SHOW_ALL_SYSTEMS_WITH_COMPONENTS"), true }),
                    new __Array(new __Usual[] { CONTEXT_MENU_RENAME_NO, Languages.Language.GetLang("LANG_RENAME_LEVEL"), true }),
                    new __Array(new __Usual[] { CONTEXT_MENU_DELETE_NO, __Usual._NIL, lShowDeleteSystemClassification })
                });
                return aReturn;
            }
        }

        public override string TypeText
        {
            get
            {
                return Languages.Language.GetLang("LANG_SYSTEM_CLASSIFICATION");
            }
        }

        public override LevelItemFactory Factory
        {
            get
            {
                return new TdbSystemClassificationLevelItemFactory();
            }
        }

        public override string Label
        {
            get
            {
                // Shows the number before the name, so number "12" and name "Ventilation" give "12
                // - Ventilation".
                return cNumber + " - " + cName;
            }
        }

        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            if (base.Load(oQuery))
            {
                // The factory query coalesces a missing parent to -1, so a top-level
                // classification loads with nParentID -1.
                nParentID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("parent"));
                return true;
            }
            return false;
        }

        public virtual bool HasSystemChildren
        {
            get
            {
                return nNoSystemChildren > 0;
            }
        }

        public virtual int NoSystemChildren
        {
            set
            {
                nNoSystemChildren = value;
            }
        }

        public override bool MoveTo(DBRecord oDBRecord)
        {
            // Other record types return false without reaching the base MoveTo.
            if (oDBRecord is TdbSystem || oDBRecord is TdbSystemClassification)
            {
                return base.MoveTo(oDBRecord);
            }
            return false;
        }

        public override string ParentStrId
        {
            get
            {
                // Uses the same prefix-plus-id format as StrId, so a parent 7 gives
                // "TdbSystemClassification7". Any value below 1, including the -1 loaded for
                // top-level rows, maps to "TdbRootItem".
                return nParentID >= 1 ? "TdbSystemClassification" + VulcanRTFuncs.Functions.AsString((__Usual)nParentID) : "TdbRootItem";
            }
        }

        /// <summary>
        /// The branches are exclusive and checked in this order, so a record that is both new and
        /// deleted is inserted, not deleted.
        /// </summary>
        public override bool Save()
        {
            Vo.Library.SQLQuery oQuery;
            if (lNew)
            {
                // Save new system classification
                // Get unique ID
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "public.tdb_system_classification_id_seq" }));
                // The id is taken from the sequence before the INSERT, so nID is known in memory
                // once the row is written.
                if (!((CSQLQuery)oQuery).Success)
                {
                    ((CSQLQuery)oQuery).Close();
                    return false;
                }
                // FieldGet is 1-based here; column 1 is the nextval result.
                nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
                ((CSQLQuery)oQuery).Close();

                // Insert system classification data
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "INSERT INTO tdb_system_classification (id, parent, name, description, system_number) VALUES (?,?,?,?,?)",
                    new __Array(new __Usual[] { nID, nParentID, cName, cDescription, cNumber }),
                    new __Array(new __Usual[] { false, true, true, true, true }));
                if (!((CSQLQuery)oQuery).Success)
                {
                    ((CSQLQuery)oQuery).Close();
                    return false;
                }

                // Make classification unchanged
                lNew = false;
                ((CSQLQuery)oQuery).Close();
                return true;
            }
            else if (lDeleted)
            {
                // Delete existing classification
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM tdb_system_classification WHERE id = ?", new __Array(new __Usual[] { nID }), (__Usual)false);
                if (!((CSQLQuery)oQuery).Success)
                {
                    ((CSQLQuery)oQuery).Close();
                    return false;
                }

                ((CSQLQuery)oQuery).Close();
                return true;
            }
            else if (lHasChanged)
            {
                // Update
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE tdb_system_classification SET name=?, system_number=?, description=?, parent=? WHERE id=?",
                    new __Array(new __Usual[] { cName, cNumber, cDescription, oParent != null ? ((DBRecord)oParent).ID : 0, nID }),
                    new __Array(new __Usual[] { true, true, true, true, false }));
                if (!((CSQLQuery)oQuery).Success)
                {
                    ((CSQLQuery)oQuery).Close();
                    return false;
                }

                ((CSQLQuery)oQuery).Close();
                // The flag is cleared only after success, so a failed update is attempted again on
                // the next Save.
                lHasChanged = false;
            }

            // A record that is neither new, deleted nor changed returns true without touching the
            // database.
            return true;
        }

        public override string StrId
        {
            get
            {
                return "TdbSystemClassification" + VulcanRTFuncs.Functions.AsString((__Usual)nID);
            }
        }

        public override int TreeImageIndex
        {
            get
            {
                return 1;
            }
        }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbSystemClassificationLevelItemFactory : LevelItemFactory
    {
        private const int DIALOG_MODE_MODAL = 3;
        private const int DIALOG_RESULT_OK = 1;

        /// <summary>
        /// Set through SystemFilter; it decides whether Query adds the system_number ILIKE
        /// condition and its extra placeholder.
        /// </summary>
        protected bool lFilter;

        public TdbSystemClassificationLevelItemFactory()
        {
        }

        /// <summary>
        /// Arguments are positional: parent, project, then type. Missing trailing arguments stay
        /// NIL, so a call without a type falls through to return null.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
        public override LevelItem CreateChild(params __Usual[] aArgs)
        {
            __Usual oParent = default(__Usual), oProject = default(__Usual), nType = default(__Usual);
            if (aArgs != null && aArgs.Length > 0)
            {
                oParent = aArgs[0];
                if (aArgs.Length > 1)
                {
                    oProject = aArgs[1];
                    if (aArgs.Length > 2)
                    {
                        nType = aArgs[2];
                    }
                }
            }

            Vo.Library._DialogWindow oDialog;
            TdbSystemClassification oSystemClassification;
            TdbSystem oSystem;
            TdbManager oManager;
            bool lLoop = true;
            __Array aValues;
            string cName = "";
            string cNumber = "";

            if (nType == 1)
            {
                // Create new system classification
                aValues = new __Array(new __Usual[] { "", "" });
                // The dialog reopens only when the number is empty. aValues carries the previous
                // input, so the fields are refilled when it does.
                while (lLoop)
                {
                    lLoop = false;
                    Vo.Library.DialogWindowStarter oStarter = new Vo.Library.DialogWindowStarter();
                    oStarter.Start(
                        1,
                        Languages.Language.GetLang("LANG_ADD_LEVEL"),
                        new __Array(new __Usual[] { Languages.Language.GetLang("LANG_NUMBER"), Languages.Language.GetLang("LANG_NAME") }),
                        new __Array(new __Usual[] { "C", "C" }),
                        aValues,
                        true,
                        (__Array)null,
                        (__Array)null);
                    oDialog = oStarter.DialogWindow;

                    ((Vulcan.VO.DialogWindow)oDialog).Show(DIALOG_MODE_MODAL);
                    if (((Vulcan.VO.DialogWindow)oDialog).Result == DIALOG_RESULT_OK)
                    {
                        aValues = oDialog.Values;
                        // Both fields are trimmed; only the number is required, and an empty name
                        // is accepted.
                        cNumber = VulcanRTFuncs.Functions.AllTrim((string)aValues.__GetElement(0));
                        cName = VulcanRTFuncs.Functions.AllTrim((string)aValues.__GetElement(1));
                        if (VulcanRTFuncs.Functions.Empty((__Usual)cNumber))
                        {
                            // The error box is parented to the project's ShellWindow, read by name
                            // through IVarGet.
                            global::Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_YOU_MUST_ENTER_NUMBER"), (Vulcan.VO.Window)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oProject), "ShellWindow")));
                            lLoop = true;
                            continue;
                        }

                        // The number is set before Save, so the INSERT writes it. A failed Save
                        // returns null rather than reopening the dialog.
                        oSystemClassification = new TdbSystemClassification(new __Usual[] { 0, cName, oProject });
                        oSystemClassification.Parent = (LevelItem)__Usual.ToObject(oParent);
                        oSystemClassification.Number = cNumber;
                        if (oSystemClassification.Save())
                        {
                            return oSystemClassification;
                        }
                        return null;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else if (nType == 2) // System
            {
                // The manager is read from the project's TdbManager property. The parent's Name
                // and ID, read by name, are passed along with the parent itself.
                oManager = (TdbManager)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oProject), "TdbManager"));
                // Create new system
                oSystem = oManager.CreateNewSystem((string)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oParent), "Name"), (LevelItem)__Usual.ToObject(oParent), (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oParent), "ID"));
                return oSystem;
            }
            return null;
        }

        public override LevelItem Create(Vo.Library.SQLQuery oQuery, Project oProject)
        {
            if (oQuery == null)
            {
                return null;
            }

            // The name is trimmed here. The system count is set before Load, and Load's result is
            // ignored, so a row that fails to load still yields an object.
            TdbSystemClassification oRet = new TdbSystemClassification(new __Usual[] { oQuery.FieldGetByName("id"), VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("name"))), __Usual.op_Implicit(oProject) });
            oRet.NoSystemChildren = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("noSystems"));
            oRet.Load(oQuery);
            return oRet;
        }

        public override string Query
        {
            get
            {
                string cReturn = "";
                // A missing parent becomes -1, which sorts top-level rows first under ORDER BY
                // parent. The placeholders bind in this order: project id, then the system-number
                // pattern when filtering.
                cReturn = "SELECT id, coalesce(parent, -1) as parent, name, description, guid, system_number, ";
                if (lFilter)
                {
                    cReturn = cReturn + "(select count(*) from tdb_system where classification_id=c.id AND project_id=? AND system_number ILIKE ?) as noSystems ";
                }
                else
                {
                    cReturn = cReturn + "(select count(*) from tdb_system where classification_id=c.id AND project_id=?) as noSystems ";
                }
                cReturn = cReturn + "FROM tdb_system_classification c ORDER BY parent, system_number";
                return cReturn;
            }
        }

        public virtual bool SystemFilter
        {
            set
            {
                lFilter = value;
            }
        }
    }
}
