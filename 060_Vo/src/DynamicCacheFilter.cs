/*
 * Decides which window cache objects belong to a user view, using the rows of a given table whose
 * type matches the current view type. BuildCacheFilter turns those rows into "flag|group|element"
 * keys and a list of distinct flag numbers. Include answers per object by its runtime class: flags
 * against the flag list, groups by their flag plus at least one included child element, and group
 * elements or non-GUI fields by key lookup. The constructor builds at once, but the view type
 * starts empty, so the filter holds no elements until SetViewType supplies a different type.
 */
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Classes;

public class DynamicCacheFilter : IDynamicCacheFilter
{
    protected DBItem oItem;
    protected Project oProject;
    protected string cTable = "";
    protected Dictionary<string, string> oUserViewElements;
    /// <summary>
    /// Distinct flag numbers as read from the flag_no column, refilled on each successful build.
    /// </summary>
    protected __Array aFlags;
    protected string cUserViewType = "";
    protected string cViewType = "";

    public DynamicCacheFilter(Project oProject, string cTable)
    {
        this.oProject = oProject;
        this.cTable = cTable;
        oUserViewElements = new Dictionary<string, string>();
        this.BuildCacheFilter();
    }

    /// <summary>
    /// Re-runs the query for the current view type without changing it.
    /// </summary>
    public void RebuildFilter()
    {
        this.BuildCacheFilter();
    }

    /// <summary>
    /// Returns the type last set by SetViewType, which is empty until then.
    /// </summary>
    public virtual string ViewType => this.cUserViewType;

    bool IncludeFlag(FlagCache oFlag)
    {
        bool l;
        if (Functions.Empty((__Usual)oFlag))
        {
            l = false;
        }
        else
        {
            // AScan returns the 1-based position of FlagNo in aFlags, or 0 when it is absent.
            l = Functions.AScan((__Usual)aFlags, oFlag.FlagNo) != 0u;
        }
        return l;
    }

    protected virtual void BuildCacheFilter()
    {
        SQLQuery oSelect;
        string cFlagNo = "";
        string cRef = "";
        string cSelect = "";

        // Without a project or a view type the keys are cleared, so elements and fields are
        // excluded, while aFlags keeps whatever it held before.
        if (Functions.Empty(__Usual.op_Implicit(oProject)))
        {
            Library.Functions.DebugOutput("ERROR: Project must be set. Not building filter");
            oUserViewElements.Clear();
        }
        else if (Functions.Empty(cUserViewType))
        {
            oUserViewElements.Clear();
        }
        else
        {
            // The table name goes into the SQL text, and the view type is bound to the ?
            // placeholder through aBind.
            cSelect = "SELECT * FROM " + this.cTable + " u " + "WHERE u.type=? ORDER BY 1";
            __Array aBind = new __Array(new __Usual[] { cUserViewType });
            oSelect = new SQLQuery(oProject.Connection,
                cSelect,
                aBind,
                oProject.Debug,
                false);
            // After a failed query neither the keys nor aFlags change, so the previous filter
            // stays in force.
            if (!oSelect.Success)
            {
                Library.Functions.DebugOutput(new __Usual[] { "ERROR: Unable to build filter" });
                oSelect.Close();
            }
            else
            {
                oUserViewElements.Clear();
                aFlags = new __Array(new __Usual[0]);
                while (!oSelect.EOF)
                {
                    cFlagNo = oSelect.FieldGetStringByName("flag_no");
                    // The key is flag, group and element numbers joined with "|" between them; for
                    // example flag "1", group "23", element "4" gives "1|23|4".
                    cRef = cFlagNo + "|" + oSelect.FieldGetStringByName("group_no") + "|" + oSelect.FieldGetStringByName("group_element_no");
                    // Dictionary.Add throws ArgumentException on a repeated key, so each flag,
                    // group and element combination must appear only once per type.
                    this.oUserViewElements.Add(cRef, cRef);
                    // Keeps aFlags distinct: rows 1|23|4 and 1|5|6 add "1" only once.
                    if (Functions.AScan(aFlags, cFlagNo) ==
                            0u)
                    {
                        Functions.AAdd(aFlags,
                            cFlagNo);
                    }
                    oSelect.Skip(1);
                }
                oSelect.Close();
            }
        }
    }

    bool IncludeGroup(GroupCache oGroup)
    {
        bool result;
        if (Functions.Empty((__Usual)oGroup))
        {
            result = false;
        }
        else
        {
            if (!this.IncludeFlag(oGroup.Flag))
            {
                result = false;
            }
            else
            {
                // Children is walked 1-based while __GetElement takes a 0-based index; the first
                // included element returns true, and a group with no children gives false.
                for (int n = 1; n <= (int)Functions.ALen(oGroup.Children); n++)
                {
                    GroupElementCache oElement = (GroupElementCache)__Usual.ToObject(oGroup.Children.__GetElement(n - 1));
                    if (this.Include(oElement))
                    {
                        result = true;
                        return result;
                    }
                }
                result = false;
            }
        }
        return result;
    }

    public virtual bool Include(WindowCacheObject oWC)
    {
        bool result;
        GroupElementCache oElement;
        // The class is matched by name, and any object outside the four names is logged and
        // excluded.
        if (Functions.IsInstanceOfUsual((__Usual)oWC, "FLAGCACHE"))
        {
            result = this.IncludeFlag((FlagCache)oWC);
        }
        else if (Functions.IsInstanceOfUsual((__Usual)oWC, "GROUPCACHE"))
        {
            result = this.IncludeGroup((GroupCache)oWC);
        }
        else
        {
            if (Functions.IsInstanceOfUsual((__Usual)oWC, "GROUPELEMENTCACHE"))
            {
                oElement = (GroupElementCache)oWC;
            }
            else if (Functions.IsInstanceOfUsual((__Usual)oWC, "FIELDCACHE"))
            {
                FieldCache oField = (FieldCache)oWC;
                // GUI fields are excluded whatever the view rows say.
                if (oField.IsGui)
                {
                    return false;
                }
                oElement = oField.GroupElement;
            }
            else
            {
                Library.Functions.DebugOutput(new __Usual[]
                {
                    "ERROR: Windowcache object is not valid cache - not including object",
                    (__Usual)oWC
                });
                return false;
            }
            // Rebuilds the key in the format BuildCacheFilter stores, so flag 1, group 23, element
            // 4 must render as "1|23|4" to match.
            string cRef = string.Concat(oElement.Group.Flag.FlagNo, "|", oElement.Group.GroupNo, "|", oElement.GroupElementNo);
            result = oUserViewElements.ContainsKey(cRef);
        }
        return result;
    }

    /// <summary>
    /// The base version only logs a warning and keeps the item; it returns true and leaves the
    /// filter unchanged.
    /// </summary>
    public virtual bool SetItem(DBItem oItem)
    {
        Library.Functions.DebugOutput(new __Usual[]
        {
            "WARNING: Method should be overwritten. Forcing redraw."
        });
        this.oItem = oItem;
        bool result = true;
        return result;
    }

    public virtual bool SetViewType(string cNewViewType)
    {
        // Returns true only when StrEquals finds a different type and the filter has been rebuilt;
        // passing the same type returns false and runs no query.
        bool result = false;
        if (!Library.Functions.StrEquals(this.cUserViewType, cNewViewType))
        {
            this.cUserViewType = cNewViewType;
            this.BuildCacheFilter();
            result = true;
        }
        return result;
    }
}
