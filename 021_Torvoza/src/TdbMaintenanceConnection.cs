/*
 * Links one maintenance routine to one system or component and saves that link in the matching
 * link table. The table and column are chosen from the runtime type of the item. Save inserts a
 * new link or deletes a link marked as deleted, using both ids, and it never writes updates. Load
 * always fails, so these objects are built in memory, as TdbMaintenance.Occurrences does.
 */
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
public partial class TdbMaintenanceConnection : DBRecord
{
    /// <summary>
    /// A link between a system or component and a maintenance routine; it has no id of its own
    /// (Save writes the item's and the routine's ids), so it starts as new.
    /// </summary>
    public TdbMaintenanceConnection(DBItem oItem, TdbMaintenance oMaintenance, Project oProject) : base(0, oProject)
    {
        this.oItem = oItem;
        this.oMaintenance = oMaintenance;
    }

    /// <summary>
    /// Clipper-style entry point. It expects the item, the routine and the project as the first
    /// three arguments, in that order.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oItem", "oMaintenance", "oProject" })]
    public TdbMaintenanceConnection(params __Usual[] args)
        : this((DBItem)__Usual.ToObject(args[0]), (TdbMaintenance)__Usual.ToObject(args[1]), (Project)__Usual.ToObject(args[2]))
    {
    }

    /// <summary>
    /// There is no stored row to load by id, so loading always reports failure.
    /// </summary>
    public override bool Load(SQLQuery oQuery)
    {
        return false;
    }
    
    public virtual DBItem Item
    {
        get
        {
            return oItem;
        }
    }
    
    public virtual TdbMaintenance Maintenance
    {
        get
        {
            return oMaintenance;
        }
    }
    
    /// <summary>
    /// A system uses tdb_maintenance_system.system_id and a component uses
    /// tdb_maintenance_component.component_id. Any other or empty item is logged and returns false.
    /// Both ids must already exist, so the item and the routine have to be saved before the link.
    /// </summary>
    public override bool Save()
    {
        bool __funcReturn;
        SQLQuery oQuery;
        string cTableName = "";
        string cColumnName = "";
        if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBSYSTEM"))
        {
            cTableName = "tdb_maintenance_system";
            cColumnName = "system_id";
        }
        else
        {
            if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBCOMPONENT"))
            {
                cTableName = "tdb_maintenance_component";
                cColumnName = "component_id";
            }
            else
            {
                Library.Functions.DebugOutput("ERROR - empty item or not system or component", __Usual.op_Implicit(oItem));
                return false;
            }
        }
        if (lNew)
        {
            // The table and column names come only from the fixed choices above. The ids are
            // passed as parameters.
            oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO " + cTableName + " (" + cColumnName + ", maintenance_id) VALUES (?,?)", 
                new __Array {
                oItem.ID, 
                oMaintenance.ID
            }, new __Array {
                false, 
                false
            });
            if (!(oQuery.Success))
            {
                oQuery.Close();
                return false;
            }
            lNew = false;
            oQuery.Close();
            __funcReturn = true;
        }
        else
        {
            if (lDeleted)
            {
                oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM " + cTableName + " WHERE " + cColumnName + " = ? AND maintenance_id = ?", new __Array {
                    oItem.ID, 
                    oMaintenance.ID
                }, new __Array {
                    false, 
                    false
                });
                if (!(oQuery.Success))
                {
                    oQuery.Close();
                    return false;
                }
                oQuery.Close();
                __funcReturn = true;
            }
            else
            {
                if (lHasChanged)
                {
                    // Changes to an existing link are only logged and never written, yet Save
                    // still reports success.
                    Library.Functions.DebugOutput("UPDATE NOT SUPPORTED");
                }
                __funcReturn = true;
            }
        }
        return __funcReturn;
    }
    
    protected TdbMaintenance oMaintenance;
    
    protected DBItem oItem;
}
