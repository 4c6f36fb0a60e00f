/*
 * Filter over group element caches. It includes an element only if the element's type, flag, group
 * and element numbers appear in the component classification view, limited to the user view type
 * when one is set. BuildCacheFilter reads those rows into a hash of joined keys. Include builds
 * the same key from the cache's view type and numbers and tests whether it is present.
 * __BuildClassificationTypeMap separately maps an attribute of any query's rows to their
 * view_type. SetItem always refuses items.
 */
using System.Windows;
using Microsoft.VisualBasic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.ProjectLibrary;
using Vo.Library;

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbTypeFilter : DynamicCacheFilter
{
    /// <summary>
    /// A presence set: each key maps to 1, and a lookup that returns 0 means the key is absent.
    /// </summary>
    protected HashTable oTypeGroupElementHash;
    /// <summary>
    /// Maps an attribute value's symbol to its 1-based row position in aClassificationType.
    /// </summary>
    protected HashTable oClassificationTypeHash;
    protected __Array aClassificationType;
    protected bool lUserViewTypeChanged;
    // BuildCacheFilter below reads the user view table itself; the base's table is the same one.
    public TdbTypeFilter(Project oProject) : base(oProject, "tdb_user_view") { }
    /// <summary>
    /// No items can be set on this filter; membership comes only from the query built below.
    /// </summary>
    public override bool SetItem(DBItem oItem)
    {
        bool RetVal;
        RetVal = false;
        return RetVal;
    }

    protected override void BuildCacheFilter()
    {
        SQLQuery oSqlQuery;
        string cTypeGroupElement;
        string cSql;
        cTypeGroupElement = "";
        cSql = "";
        // Without a project, all three lookups are reset to empty, so Include then rejects every
        // element.
        if (Functions.Empty(Vulcan.__Usual.op_Implicit(oProject)))
        {
            Library.Functions.DebugOutput((__Usual)"ERROR: Project must be set. Not building filter");
            aClassificationType = new __Array();
            oClassificationTypeHash = new HashTable();
            oTypeGroupElementHash = new HashTable();
        }
        else
        {
            cSql = "SELECT c.* ";
            __Array aValues;
            // With no user view type, every classification row counts. Otherwise the join keeps
            // only rows whose flag, group and element numbers have a user view entry of that type.
            if (Functions.Empty((__Usual)cUserViewType))
            {
                cSql = cSql + " FROM tdb_component_classification_view c";
                aValues = Functions.ArrayCreate(0);
            }
            else
            {
                cSql = cSql + " FROM tdb_component_classification_view c JOIN tdb_user_view u USING (flag_no, group_no, group_element_no)";
                cSql = cSql + "WHERE u.type=?";
                aValues = new __Array((__Usual)cUserViewType);
            }
            cSql = cSql + " ORDER BY c.type, flag_no, group_no, group_element_no ";
            oSqlQuery = new SQLQuery(oProject.Connection, cSql, aValues, false);
            if (!(oSqlQuery.Success))
            {
                Library.Functions.DebugOutput((__Usual)"ERROR: Undable to build filter");
                oSqlQuery.Close();
            }
            else
            {
                oTypeGroupElementHash = new HashTable();
                // The capacity is the row count plus 10 spare slots.
                oTypeGroupElementHash.Setup(checked((uint)(oSqlQuery.RowCount + 10)), (uint)1);

                while (!((CSQLQuery)(oSqlQuery)).EOF)
                {
                    // Keys are the four values joined with no separators; type P, flag 2, group 15
                    // and element 3 give P2153. Include must build its key the same way.
                    cTypeGroupElement = (string)(oSqlQuery.FieldGetByName("type") + oSqlQuery.FieldGetByName("flag_no") + oSqlQuery.FieldGetByName("group_no") + oSqlQuery.FieldGetByName("group_element_no"));
                    oTypeGroupElementHash.AddKeyValuePair((uint)Functions.String2Symbol(cTypeGroupElement), (uint)1);
                    ((CSQLQuery)(oSqlQuery)).Skip(1);
                }
                ((CSQLQuery)(oSqlQuery)).Close();
            }
        }
    }

    [ClipperCallingConvention(new string[] { "cQuery", "cAttribute" })]
    public virtual void __BuildClassificationTypeMap(params __Usual[] args)
    {
        __Usual cQuery = default;
        __Usual cAttribute = default;
        if (args != null && args.Length > 0)
        {
            cQuery = args[0];
            if (args.Length > 1)
            {
                cAttribute = args[1];
            }
        }

        SQLQuery oSqlQuery;
        uint nCount;
        string cAttValue;
        cAttValue = "";
        if (Functions.Empty(Vulcan.__Usual.op_Implicit(oProject)))
        {
            Library.Functions.DebugOutput((__Usual)"ERROR: Project must be set. Not building filter");
            aClassificationType = new __Array();
            oClassificationTypeHash = new HashTable();
            oTypeGroupElementHash = new HashTable();
        }
        else
        {
            // The caller supplies the whole query and the attribute name; the rows must also have
            // a view_type column.
            oSqlQuery = new SQLQuery(oProject.Connection, (string)cQuery, new Vulcan.__Array(), false);
            if (!(oSqlQuery.Success))
            {
                Library.Functions.DebugOutput((__Usual)"ERROR: Undable to build filter");
                oSqlQuery.Close();
            }
            else
            {
                nCount = checked((uint)oSqlQuery.RowCount);
                oClassificationTypeHash = new HashTable();
                oClassificationTypeHash.Setup(checked(nCount + 10), (uint)1);
                aClassificationType = Functions.ArrayCreate(nCount);
                // Positions start at 1 for filling. The nth row's attribute symbol maps to n and
                // its view_type goes to aClassificationType[n-1]; the third row maps to 3 and
                // fills slot index 2.
                nCount = 1U;
                while (!((CSQLQuery)(oSqlQuery)).EOF)
                {
                    cAttValue = Library.Functions.FromDBToString(oSqlQuery.FieldGetByName((string)cAttribute));
                    oClassificationTypeHash.AddKeyValuePair((uint)Functions.String2Symbol(cAttValue), nCount);
                    aClassificationType[checked((int)nCount - 1)] = Library.Functions.FromDBToString(oSqlQuery.FieldGetByName("view_type"));
                    ((CSQLQuery)(oSqlQuery)).Skip(1);
                    nCount = checked(nCount + 1);
                }
                ((CSQLQuery)(oSqlQuery)).Close();
            }
        }
    }

    public override bool Include(Domain.DynGui.DynDataCache oWC)
    {
        bool RetVal;
        Domain.DynGui.GroupElementCache oGEC;
        string cKey;
        cKey = "";

        // Only a GroupElementCache carries the group, flag and element numbers the key needs;
        // anything else is logged and excluded.
        if (!Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "GROUPELEMENTCACHE"))
        {
            Library.Functions.DebugOutput((__Usual)"ERROR: Cache object is not GroupElementCache - not including");
            RetVal = false;
            return RetVal;
        }
        oGEC = (Domain.DynGui.GroupElementCache)(oWC);
        // string.Concat turns the numbers into text, so the key matches the one built from the
        // query's columns.
        cKey = string.Concat(cViewType, oGEC.Group.Flag.FlagNo, oGEC.Group.GroupNo, oGEC.GroupElementNo);
        RetVal = oTypeGroupElementHash.FindValue((uint)Functions.String2Symbol(cKey)) != 0;
        return RetVal;
    }

    public virtual bool UserViewTypeChanged
    {
        set
        {
            lUserViewTypeChanged = value;
        }
    }

}
