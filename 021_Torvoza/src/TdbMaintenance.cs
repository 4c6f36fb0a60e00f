/*
 * Represents one maintenance routine of a project and maps it to and from the tdb_maintenance
 * table. The duration is stored as one total in minutes (nDuration) but edited as hours plus
 * minutes. The DurationHours and DurationMinutes setters rebuild the total through
 * _UpdateDuration, and Load and Save split it back through _UpdateHoursAndMinutes. Most setters
 * set lHasChanged only when the value really differs, and Save reads lNew, IsDeleted and
 * lHasChanged to choose between INSERT, DELETE, UPDATE or doing nothing. Occurrences reads the
 * components and systems linked to the routine, wraps each one in a TdbMaintenanceConnection and
 * sorts them by item number.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;
using Vo;
using Vo.Library;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class TdbMaintenance : DBItem
{
    /// <summary>
    /// When the base marks the record as new, the interval type starts as "c", which
    /// IntervalTypeText shows as calendar. The internal control type starts as the project
    /// manager's default. Loaded records keep the values they read from the database.
    /// </summary>
    public TdbMaintenance(int nId, Project oProject) : base(nId, oProject)
    {
        if (lNew)
        {
            cIntervalType = "c";
            cInternalControlType = ((TdbManager)(oProject.TdbManager)).DefaultMaintenanceInternalControlOption;
        }
    }
    
    /// <summary>
    /// Rebuilds the total in minutes from hours and minutes, for example 2 h and 15 min give 135.
    /// The checked arithmetic throws on int overflow instead of wrapping. lHasChanged is set only
    /// when the total differs, so 1 h 60 min and 2 h 0 min both count as 120 and as no change.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void _UpdateDuration(params __Usual[] a)
    {
        int nTemp = checked(nDurationHours * 60 + nDurationMinutes);
        if (nTemp != nDuration)
        {
            nDuration = nTemp;
            lHasChanged = true;
        }
    }
    
    public virtual string DurationMinutes
    {
        get
        {
            // Pads to two digits, so 5 minutes reads as "05".
            return Functions.PadL(Functions.AsString(nDurationMinutes), 2, "0").ToString();
        }
        set
        {
            // Minutes are parsed from text and are not limited to 0..59 here. Entering 90 stores
            // 90 minutes until _UpdateHoursAndMinutes normalises them after Load or Save.
            nDurationMinutes = (int)Functions.Val(value);
            _UpdateDuration();
            return;
        }
    }
    
    /// <summary>
    /// Reverses _UpdateDuration with integer division and remainder, for example 135 gives 2 h 15
    /// min. A negative total gives negative parts, for example -75 gives -1 h -15 min.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void _UpdateHoursAndMinutes(params __Usual[] a)
    {
        nDurationHours = (int)(nDuration / 60);
        nDurationMinutes = (int)(nDuration % 60);
        return;
    }
    
    public virtual string InternalControlType
    {
        get
        {
            return cInternalControlType;
        }
        set
        {
            if (value != cInternalControlType)
            {
                cInternalControlType = value;
                lHasChanged = true;
            }
        }
    }
    
    public virtual string ResponsibleStaff
    {
        get
        {
            return cResponsibleStaff;
        }
        set
        {
            if (value != cResponsibleStaff)
            {
                cResponsibleStaff = value;
                lHasChanged = true;
            }
        }
    }
    
    /// <summary>
    /// Each real change also registers the new action text with the project's TdbManager, so the
    /// manager learns values that users type in.
    /// </summary>
    public virtual string MaintenanceIntervalAction
    {
        get
        {
            return cMaintenanceIntervalAction;
        }
        set
        {
            if (value != cMaintenanceIntervalAction)
            {
                cMaintenanceIntervalAction = value;
                ((TdbManager)(oProject.TdbManager)).AddMaintenanceInternalActionType(value);
                lHasChanged = true;
            }
        }
    }
    
    /// <summary>
    /// Fills the copy through the public setters, not the fields. Change tracking and manager
    /// registration therefore run on the copy. The copy gets id 0 and does not carry over UsedFor.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override DBRecord Copy(params __Usual[] a)
    {
        DBRecord __funcReturn;
        TdbMaintenance oTdbMaintenanceCopy = new TdbMaintenance(0, this.oProject);
        oTdbMaintenanceCopy.Name = cName;
        oTdbMaintenanceCopy.MaintenanceDescription = cMaintenanceDescription;
        oTdbMaintenanceCopy.ResponsibleStaff = cResponsibleStaff;
        oTdbMaintenanceCopy.Cost = nCost;
        oTdbMaintenanceCopy.IntervalType = cIntervalType;
        oTdbMaintenanceCopy.MaintenanceInterval = nMaintenanceInterval;
        oTdbMaintenanceCopy.MaintenanceIntervalAction = cMaintenanceIntervalAction;
        oTdbMaintenanceCopy.MaintenanceIntervalHours = nMaintenanceIntervalHours;
        // Hours are set before minutes, and each setter recomputes the copy's total duration. The
        // total is correct once both have been set.
        oTdbMaintenanceCopy.DurationHours = nDurationHours;
        // Passed as text because the DurationMinutes property takes a string.
        oTdbMaintenanceCopy.DurationMinutes = Functions.AsString(nDurationMinutes);
        oTdbMaintenanceCopy.InternalControlType = cInternalControlType;
        __funcReturn = oTdbMaintenanceCopy;
        return __funcReturn;
    }
    
    public virtual int Cost
    {
        get
        {
            return nCost;
        }
        set
        {
            if (value != nCost)
            {
                nCost = value;
                lHasChanged = true;
            }
        }
    }
    
    public virtual int DurationHours
    {
        get
        {
            return nDurationHours;
        }
        set
        {
            nDurationHours = value;
            _UpdateDuration();
            return;
        }
    }
    
    public virtual int MaintenanceInterval
    {
        get
        {
            return nMaintenanceInterval;
        }
        set
        {
            if (value != nMaintenanceInterval)
            {
                nMaintenanceInterval = value;
                lHasChanged = true;
            }
        }
    }
    
    public virtual string DurationText
    {
        get
        {
            // Formats as h:mm with only the minutes padded, for example 2 h 5 min gives "2:05" and
            // 12 h 30 min gives "12:30".
            string __funcReturn = Functions.AsString(nDurationHours) + ":" + Functions.PadL(Functions.AsString(nDurationMinutes), 2, 
                "0");
            return __funcReturn;
        }
    }
    
    /// <summary>
    /// Turns the interval type code into a localised label: "a" for action, "h" for hours and "c"
    /// for calendar. Any other code, including an empty one, gives an empty string.
    /// </summary>
    public virtual string IntervalTypeText
    {
        get
        {
            string __funcReturn;
            if (cIntervalType == "a")
            {
                __funcReturn = Languages.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_ACTION");
            }
            else
            {
                if (cIntervalType == "h")
                {
                    __funcReturn = Languages.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_HOURS");
                }
                else
                {
                    if (cIntervalType == "c")
                    {
                        __funcReturn = Languages.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_CALENDER");
                    }
                    else
                    {
                        __funcReturn = "";
                    }
                }
            }
            return __funcReturn;
        }
    }
    
    /// <summary>
    /// Text front for MaintenanceInterval. The setter goes through that property, so the same
    /// only-on-change rule for lHasChanged applies.
    /// </summary>
    public virtual string MaintenanceIntervalAsText
    {
        get
        {
            return Functions.AsString(nMaintenanceInterval);
        }
        set
        {
            MaintenanceInterval = (int)Functions.Val(value);
            return;
        }
    }
    
    public virtual string IntervalType
    {
        get
        {
            return cIntervalType;
        }
        set
        {
            if (value != cIntervalType)
            {
                cIntervalType = value;
                lHasChanged = true;
            }
        }
    }
    
    /// <summary>
    /// With an empty query, runs its own single-row query by id, which also computes used_for
    /// through a database function, and closes that query itself. A query passed in is read at its
    /// current row and left open for the caller, and it is expected to supply the same column
    /// names. Returns false only when its own query fails or finds no row.
    /// </summary>
    public override bool Load(SQLQuery oQuery)
    {
        bool __funcReturn;
        bool lCloseQuery = false;
        if (Functions.Empty(__Usual.op_Implicit(oQuery)))
        {
            oQuery = new SQLQuery(oProject.Connection, "SELECT *, tdb_get_maintenance_used(id) AS used_for FROM tdb_maintenance WHERE id = ?", 
                new __Array {
                    nID
                }, false);
            lCloseQuery = true;
            if (!oQuery.Success || oQuery.EOF)
            {
                oQuery.Close();
                return false;
            }
        }
        cName = Library.Functions.FromDBToString(oQuery.FieldGetByName("maintenance_routine"));
        cMaintenanceDescription = Library.Functions.FromDBToString(oQuery.FieldGetByName("maintenance_description"));
        cResponsibleStaff = Library.Functions.FromDBToString(oQuery.FieldGetByName("responsible_staff"));
        nCost = Library.Functions.FromDBToInt(oQuery.FieldGetByName("cost"));
        nDuration = Library.Functions.FromDBToInt(oQuery.FieldGetByName("duration"));
        cInternalControlType = Library.Functions.FromDBToString(oQuery.FieldGetByName("internal_control_type"));
        // used_for is computed in the query and never written back by Save.
        cUsedFor = Library.Functions.FromDBToString(oQuery.FieldGetByName("used_for"));
        cIntervalType = Library.Functions.FromDBToString(oQuery.FieldGetByName("interval_type"));
        nMaintenanceInterval = Library.Functions.FromDBToInt(oQuery.FieldGetByName("maintenance_interval"));
        cMaintenanceIntervalAction = Library.Functions.FromDBToString(oQuery.FieldGetByName("maintenance_interval_action"));
        nMaintenanceIntervalHours = Library.Functions.FromDBToInt(oQuery.FieldGetByName("maintenance_interval_hours"));
        // Only the total duration is stored, so hours and minutes are rebuilt from it here.
        _UpdateHoursAndMinutes();
        if (lCloseQuery)
        {
            oQuery.Close();
        }
        __funcReturn = true;
        return __funcReturn;
    }
    
    public virtual string MaintenanceDescription
    {
        get
        {
            return cMaintenanceDescription;
        }
        set
        {
            if (value != cMaintenanceDescription)
            {
                cMaintenanceDescription = value;
                lHasChanged = true;
            }
        }
    }
    
    public virtual int MaintenanceIntervalHours
    {
        get
        {
            return nMaintenanceIntervalHours;
        }
        set
        {
            if (value != nMaintenanceIntervalHours)
            {
                nMaintenanceIntervalHours = value;
                lHasChanged = true;
            }
        }
    }
    
    /// <summary>
    /// Gives a value only for interval type "h", so the hours interval is blank when another
    /// interval type is chosen.
    /// </summary>
    public virtual string MaintenanceIntervalHoursText
    {
        get
        {
            string __funcReturn;
            if (cIntervalType == "h")
            {
                __funcReturn = Functions.AsString(nMaintenanceIntervalHours);
            }
            else
            {
                __funcReturn = "";
            }
            return __funcReturn;
        }
    }
    
    /// <summary>
    /// Gives a value only for interval type "c", the calendar type, and is blank otherwise.
    /// </summary>
    public virtual string MaintenanceIntervalText
    {
        get
        {
            string __funcReturn;
            if (cIntervalType == "c")
            {
                __funcReturn = Functions.AsString(nMaintenanceInterval);
            }
            else
            {
                __funcReturn = "";
            }
            return __funcReturn;
        }
    }
    
    /// <summary>
    /// Runs two database queries on every read. Components are linked through
    /// tdb_maintenance_component and systems through tdb_maintenance_system, both limited to this
    /// project and this routine. Each item is wrapped in a connection marked as not new, with its
    /// Editable flag copied from the item. The combined list is then sorted by item number.
    /// </summary>
    public override __Array Occurrences
    {
        get
        {
            __Array __funcReturn;
            __Array aTempArray = new __Array();
            SQLQuery oQuery;
            TdbComponent oTdbComponent;
            TdbSystem oTdbSystem;
            TdbMaintenanceConnection oTemp;
            TdbManager oTdbManager = (TdbManager)(this.oProject.TdbManager);
            oQuery = new SQLQuery(this.oProject.Connection, " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " + " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " + " LEFT JOIN room r ON (r.id=c.room_id)" + " LEFT JOIN supplier sup ON sup.supplier_id=c.supplier" + " LEFT JOIN supplier m ON m.supplier_id=c.manufacturer" + " LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id)" + " LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id" + " LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier" + 
                " LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer" + " LEFT JOIN (" + "SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM " + "(SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files " + "FULL OUTER JOIN " + "(SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files " + "USING (component_id)" + 
                ") AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl " + ", tdb_maintenance_component mai " + " WHERE (cl.classification=c.classification) " + " AND mai.component_id = c.id AND c.project_id = ? AND mai.maintenance_id = ? " + " ORDER BY component_number", new __Array {
                    this.oProject.Number, 
                    this.nID
                }, false);
            if (oQuery.Success)
            {
                while (!(oQuery.EOF))
                {
                    // Each component loads its fields from the same shared row, so the query's
                    // column aliases must match what TdbComponent.Load reads.
                    oTdbComponent = new TdbComponent((int)oQuery.FieldGetByName("id"), this.oProject);
                    if (!(oTdbComponent.Load(oQuery)))
                    {
                        // A component that fails to load shows an error and stops the component
                        // loop. The rows after it are skipped, but systems are still read.
                        new ErrorBox(__Usual._NIL, "ERROR: Unable to load component.").Show();
                        break;
                    }
                    oTemp = new TdbMaintenanceConnection(oTdbComponent, this, this.oProject);
                    // The link already exists in the database, so a later Save on it must not
                    // insert it again.
                    oTemp.IsNew = false;
                    oTemp.Editable = oTdbComponent.Editable;
                    Functions.AAdd(aTempArray, __Usual.op_Implicit(oTemp));
                    oQuery.Skip(1);
                }
            }
            // Closed whether or not the query succeeded, before the query object is reused for
            // systems.
            oQuery.Close();
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count " + " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " + " LEFT JOIN room r ON (r.id=t.room_id)" + " LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id)" + 
                " LEFT JOIN supplier sup ON sup.supplier_id=t.supplier" + " LEFT JOIN supplier m ON m.supplier_id=t.manufacturer" + " LEFT JOIN (" + "SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1" + ") AS file_count ON (file_count.item_id = t.id) " + ", tdb_maintenance_system mai " + " WHERE t.project_id=? " + " AND mai.system_id = t.id AND mai.maintenance_id = ? " + " ORDER BY system_number ", new __Array {
                this.oProject.Number, 
                this.nID
            }, false);
            if (oQuery.Success)
            {
                while (!(oQuery.EOF))
                {
                    oTdbSystem = oTdbManager.CreateSystem(oQuery);
                    // An empty result from CreateSystem ends the system loop without any message.
                    if (Functions.Empty(__Usual.op_Implicit(oTdbSystem)))
                    {
                        break;
                    }
                    oTemp = new TdbMaintenanceConnection(oTdbSystem, this, this.oProject);
                    oTemp.IsNew = false;
                    oTemp.Editable = oTdbSystem.Editable;
                    Functions.AAdd(aTempArray, __Usual.op_Implicit(oTemp));
                    oQuery.Skip(1);
                }
            }
            oQuery.Close();
            // Components and systems are sorted together by their item Number, so the two kinds
            // interleave instead of staying in separate groups.
            Functions.ASort(aTempArray, __Usual._NIL, __Usual._NIL, 
                (Codeblock)new SortByItemNumberBlock());
            __funcReturn = aTempArray;
            return __funcReturn;
        }
    }
    
    /// <summary>
    /// Reads the used-for text again from the database for this id. cUsedFor is cleared first, so a
    /// failed query leaves it empty instead of stale. On success it takes the first column of the
    /// current row.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ReloadUsedFor(params __Usual[] a)
    {
        cUsedFor = "";
        SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT tdb_get_maintenance_used(?) ORDER BY 1", new __Array {
            this.nID
        }, false);
        if (!(oQuery.Success))
        {
            oQuery.Close();
            return;
        }
        cUsedFor = (string)oQuery.FieldGet(1);
        oQuery.Close();
        return;
    }
    
    /// <summary>
    /// Inserts, deletes or updates this routine, depending on its state, and returns false on the
    /// first failed query. lNew is checked before IsDeleted, so a new record is inserted even if it
    /// is flagged as deleted. An unchanged, existing record runs no query and still returns true.
    /// </summary>
    public override bool Save()
    {
        bool __funcReturn;
        SQLQuery oQuery;
        // Values follow the column order of both the INSERT and the UPDATE. The id is put in front
        // for the INSERT and appended for the UPDATE's WHERE clause. The parallel boolean arrays
        // give one flag per parameter in that same order.
        __Array aTemp = new __Array {
            cName, 
            cMaintenanceDescription, 
            nCost, 
            cIntervalType, 
            nMaintenanceInterval, 
            cMaintenanceIntervalAction, 
            nMaintenanceIntervalHours, 
            nDuration, 
            cResponsibleStaff, 
            cInternalControlType
        };
        if (lNew)
        {
            // The id is taken from the sequence before inserting, so nID is known without reading
            // it back after the insert.
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array {
                "tdb_maintenance_id_seq"
            });
            if (!(oQuery.Success))
            {
                oQuery.Close();
                return false;
            }
            nID = Library.Functions.FromDBToInt(oQuery.FieldGet(1));
            oQuery.Close();
            oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO tdb_maintenance(id, maintenance_routine, maintenance_description, cost, interval_type, maintenance_interval, maintenance_interval_action, maintenance_interval_hours, duration, responsible_staff, internal_control_type) VALUES (?,?,?,?,?,?,?,?,?,?,?)", 
                Library.Functions.ArrayMerge(new __Array {
                nID
            }, 
                aTemp), new __Array {
                false, 
                true, 
                true, 
                true, 
                false, 
                true, 
                true, 
                true, 
                true, 
                true, 
                true
            });
            if (!(oQuery.Success))
            {
                oQuery.Close();
                return false;
            }
            oQuery.Close();
            // Later saves of this object take the delete or update paths.
            lNew = false;
        }
        else
        {
            if (IsDeleted)
            {
                oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM tdb_maintenance WHERE id = ? ", new __Array {
                    nID
                }, false);
                if (!(oQuery.Success))
                {
                    oQuery.Close();
                    return false;
                }
                oQuery.Close();
            }
            else
            {
                if (lHasChanged)
                {
                    oQuery = new SQLQuery(this.oProject.Connection, "UPDATE tdb_maintenance SET maintenance_routine=?, maintenance_description=?, cost=?, interval_type=?, maintenance_interval=?, maintenance_interval_action=?, maintenance_interval_hours=?, duration=?, responsible_staff=?, internal_control_type=? WHERE id =? ", 
                        Library.Functions.ArrayMerge(aTemp, 
                        new __Array {
                        nID
                    }), new __Array {
                        true, 
                        true, 
                        true, 
                        false, 
                        true, 
                        true, 
                        true, 
                        true, 
                        true, 
                        true, 
                        false
                    });
                    if (!(oQuery.Success))
                    {
                        oQuery.Close();
                        return false;
                    }
                    oQuery.Close();
                    // Cleared only after a successful update, so a failed update is tried again on
                    // the next Save.
                    lHasChanged = false;
                }
            }
        }
        // Runs after every successful save path, so minutes typed above 59 are normalised, for
        // example 1 h 75 min becomes 2 h 15 min. It does not run when a query fails.
        _UpdateHoursAndMinutes();
        __funcReturn = true;
        return __funcReturn;
    }
    
    public virtual string UsedFor
    {
        get
        {
            return cUsedFor;
        }
    }
    
    protected string cMaintenanceDescription = "";
    
    protected string cResponsibleStaff = "";
    
    protected string cInternalControlType = "";
    
    protected string cMaintenanceIntervalAction = "";
    
    /// <summary>
    /// Filled only by Load and ReloadUsedFor and never saved.
    /// </summary>
    protected string cUsedFor = "";
    
    /// <summary>
    /// Holds "a", "h" or "c", which the text properties compare against.
    /// </summary>
    protected string cIntervalType = "";
    
    protected int nCost;
    
    protected int nMaintenanceInterval;
    
    /// <summary>
    /// Total duration in minutes; the only duration value that is stored.
    /// </summary>
    protected int nDuration;
    
    protected int nMaintenanceIntervalHours;
    
    protected int nDurationHours;
    
    protected int nDurationMinutes;
    
    /// <summary>
    /// Comparison codeblock for ASort with two arguments. It returns true when the first element's
    /// Item.Number is lower. It reads both values late-bound by name, so components and systems can
    /// be compared alike, as long as every element has an Item with a Number.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    private sealed class SortByItemNumberBlock : Codeblock
    {
        internal SortByItemNumberBlock() : base(2)
        {
        }
        
        public override __Usual Eval(params __Usual[] a)
        {
            return IsLower(Codeblock._BlockArg(a, 0), Codeblock._BlockArg(a, 1));
        }
        
        private __Usual IsLower(__Usual x, __Usual y)
        {
            __Usual xNumber = Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(x), "Item")), "Number");
            __Usual yNumber = Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(y), "Item")), "Number");
            return (__Usual)(xNumber < yNumber);
        }
    }
}
