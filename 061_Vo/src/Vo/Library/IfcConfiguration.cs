/*
 * Keeps a named IFC configuration as attribute definitions grouped by object type. It loads them
 * from the ifc_configuration_type and ifc_configuration tables through SQLQuery and writes them
 * back. The static methods list, load and delete configurations by name. GetConfiguration checks
 * the type row, then passes the ordered attribute rows to the private constructor, which adds each
 * one through AddAttribute. In memory, aConfig holds one pair per object name, {objectName, array
 * of IfcConfigurationAttribute}, and the reading, lookup, save, copy and rename methods all walk
 * that structure. Lookups lower-case both names before comparing, while AddAttribute compares
 * names with ==.
 */
using System.Collections.Generic;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
using Infrastructure.Data;

namespace Vo.Library {
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class IfcConfiguration
{
    /// <summary>
    /// Array of two-element arrays: element 0 is the object name and element 1 is the array of
    /// attributes for that object. Within this class it grows through AddAttribute and shrinks
    /// through DeleteAttribute.
    /// </summary>
    protected __Array aConfig;
    protected string cName;
    /// <summary>
    /// True when the type row's built_in column is set; the public constructor always stores false.
    /// </summary>
    protected bool lDefault;
    public static List<ConfigurationDefinition> GetConfigurationNames(cSQLConnection oConnection)
    {
        List<ConfigurationDefinition> Returnx;
        List<ConfigurationDefinition> lResultList = new List<ConfigurationDefinition>();
        // On a failed query the empty list is returned, which is the same result as an empty
        // table.
        SQLQuery oQuery = new SQLQuery(oConnection, "SELECT name, built_in FROM ifc_configuration_type ORDER BY name",null,__Usual._NIL,false);
        if (oQuery.Success)
        {
            while (!oQuery.EOF)
            {
                lResultList.Add(new ConfigurationDefinition(oQuery.FieldGetByName("name").FromDBToString(), oQuery.FieldGetByName("built_in").FromDBToLogic()));
                oQuery.Skip(1);
            }
        }
        Returnx = lResultList;
        return Returnx;
    }
    public static IfcConfiguration GetConfiguration(cSQLConnection oConnection, string cName)
    {
        IfcConfiguration _result = default;
        bool lDefault = false;
        // The type row must be found before attributes are read; if the query fails or finds
        // nothing, null is returned and ifc_configuration is never queried.
        SQLQuery oConfigDefQuery = new SQLQuery(oConnection, "SELECT * FROM ifc_configuration_type WHERE name=?",new __Array(cName),__Usual._NIL,false);
        if (oConfigDefQuery.Success && !oConfigDefQuery.EOF)
        {
            lDefault = oConfigDefQuery.FieldGetByName("built_in").FromDBToLogic();
        }
        else
        {
            return null;
        }
        // Ordering by object_name then attribute means AddAttribute creates groups in object-name
        // order and fills each group in attribute order. If this query fails, _result stays null.
        SQLQuery oConfigQuery = new SQLQuery(oConnection, "SELECT * FROM ifc_configuration WHERE type=? ORDER BY object_name, attribute",new __Array(cName),__Usual._NIL,false);
        if (oConfigQuery.Success)
        {
            _result = new IfcConfiguration(cName,oConfigQuery,lDefault);
        }
        return _result;
    }

    public static bool DeleteConfiguration(string cConfigName, cSQLConnection oConnection)
    {
        bool Returnx;
        // Only the ifc_configuration_type row with this name is targeted; the result is the
        // query's Success flag.
        SQLQuery oConfigTypeQuery = new SQLQuery(oConnection, "DELETE FROM ifc_configuration_type WHERE name=?",new __Array(cConfigName),__Usual._NIL,false);
        if (oConfigTypeQuery.Success)
        {
            Returnx = true;
        }
        else
        {
            Returnx = false;
        }
        return Returnx;
    }

    public IfcConfiguration(string cName, cSQLConnection oConnection)
    {
        this.cName = "";
        this.cName    = cName;
        this.lDefault = false;
        this.aConfig          = new __Array();
        // Constructing through this overload writes a new type row at once with built_in false.
        // The INSERT's outcome is not reflected in the object, which starts with no attributes.
        SQLQuery oConfigTypeQuery = new SQLQuery(oConnection, "INSERT INTO ifc_configuration_type (name, built_in) VALUES (?,?)",new __Array(__Usual.op_Implicit(cName),__Usual.op_Implicit(false)),__Usual._NIL,false);
    }

    private IfcConfiguration(string cName, SQLQuery oSQLQuery, bool lConfigDefault)
    {
        this.cName = "";
        this.cName    = cName;
        this.lDefault = lConfigDefault;
        this.aConfig          = new __Array();
        if (oSQLQuery != null)
        {
            // A null query gives a configuration with no attributes.
            _BuildConfigurationFromSQLQuery(oSQLQuery);
        }
    }
    /// <summary>
    /// Reads from the query's current row to EOF, adding each row as an attribute, then closes the
    /// query. Rows that repeat an earlier object and attribute name pair are dropped, because
    /// AddAttribute returns false for them and that result is not used.
    /// </summary>
    public virtual void _BuildConfigurationFromSQLQuery(SQLQuery oQuery)
    {
        while (!oQuery.EOF)
        {
            IfcConfigurationAttribute oConfigurationAttribute = new IfcConfigurationAttribute(oQuery);
            AddAttribute(oConfigurationAttribute);
            oQuery.Skip(1);
        }
        oQuery.Close();
    }
    public virtual string Name
    {
        get
        {
            string Returnx;
            Returnx = cName;
            return Returnx;
        }
    }
    /// <summary>
    /// Builds a new flat list on each call, group by group in aConfig order; the attribute objects
    /// in it are the same ones this configuration holds.
    /// </summary>
    public virtual List<IfcConfigurationAttribute> ConfigurationAttributes
    {
        get
        {
            List<IfcConfigurationAttribute> Returnx;
            List<IfcConfigurationAttribute> _result = new List<IfcConfigurationAttribute>();
            uint _I;
            uint _C;
            __Array aSingleConfig;
            for (_I=1; _I<=ALen(aConfig);_I++)
            {
                aSingleConfig = (__Array)aConfig[(int)_I - 1, 1];
                for (_C=1; _C<=ALen(aSingleConfig);_C++)
                {
                    _result.Add((IfcConfigurationAttribute)__Usual.ToObject((__Usual)(aSingleConfig[_C - 1])));
                }
            }
            Returnx = _result;
            return Returnx;
        }
    }
    public virtual bool IsDefault
    {
        get
        {
            bool Returnx;
            Returnx = lDefault;
            return Returnx;
        }
    }
    public virtual bool Save(cSQLConnection oConnection)
    {
        bool Returnx;
        uint _I;
        uint _C;
        __Array aSingleConfig;
        IfcConfigurationAttribute oConfigurationAttribute;
        for (_I=1; _I<=ALen(aConfig);_I++)
        {
            aSingleConfig = (__Array)aConfig[(int)_I - 1, 1];
            for (_C=1; _C<=ALen(aSingleConfig);_C++)
            {
                oConfigurationAttribute = (IfcConfigurationAttribute)__Usual.ToObject((__Usual)(aSingleConfig[_C - 1]));
                // User-defined attributes are inserted through SaveAttribute and then have the
                // flag cleared, so a later Save updates them through UpdateAttribute instead of
                // inserting again. The loop stops at the first failing attribute and returns
                // false; attributes handled before it stay written.
                if (oConfigurationAttribute.IsUserDefined)
                {
                    if (oConfigurationAttribute.SaveAttribute(cName,oConnection))
                    {
                        oConfigurationAttribute.IsUserDefined=false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else 
                {
                    if (!oConfigurationAttribute.UpdateAttribute(cName,oConnection))
                    {
                        return false;
                    }
                }
            }
        }
        Returnx = true;
        return Returnx;
    }

    public virtual IfcConfiguration CopyConfiguration(string cNewName, cSQLConnection oConnection)
    {
        IfcConfiguration Returnx;
        uint _I;
        uint _C;
        __Array aSingleConfig;
        IfcConfigurationAttribute oConfigurationAttribute;
        // The public constructor inserts the new type row before any attribute is saved under
        // cNewName.
        IfcConfiguration oCopy = new IfcConfiguration(cNewName,oConnection);
        for (_I=1; _I<=ALen(aConfig);_I++)
        {
            aSingleConfig = (__Array)aConfig[(int)_I - 1, 1];
            for (_C=1; _C<=ALen(aSingleConfig);_C++)
            {
                oConfigurationAttribute = (IfcConfigurationAttribute)__Usual.ToObject((__Usual)(aSingleConfig[_C - 1]));
                // The copy receives the same attribute objects, not duplicates, so changes made
                // through either configuration show in both; the copy is returned whatever
                // SaveAttribute reports.
                oCopy.AddAttribute(oConfigurationAttribute);
                oConfigurationAttribute.SaveAttribute(cNewName,oConnection);
            }
        }
        Returnx = oCopy;
        return Returnx;
    }

    public virtual bool Rename(string cNewName, cSQLConnection oConnection)
    {
        bool Returnx;
        // The type row is renamed first, and if that fails nothing else changes. After that,
        // attribute rows move one at a time, and a failure part way returns false with cName still
        // holding the old name.
        SQLQuery oConfigTypeQuery = new SQLQuery(oConnection, "UPDATE ifc_configuration_type SET name=? WHERE name=?",new __Array(__Usual.op_Implicit(cNewName),__Usual.op_Implicit(cName)),__Usual._NIL,false);
        if (!oConfigTypeQuery.Success)
        {
            return false;
        }
        uint _I;
        uint _A;
        for (_I=1; _I<=ALen(aConfig);_I++)
        {
            __Usual cObjectType = aConfig[(int)_I - 1, 0];
            __Usual aConfigAttributes = aConfig[(int)_I - 1, 1];
            for (_A=1; _A<=ALen((__Array)aConfigAttributes);_A++)
            {
                IfcConfigurationAttribute oAttribute = (IfcConfigurationAttribute)__Usual.ToObject((__Usual)(((__Array)aConfigAttributes)[_A - 1]));
                // Matching on old type, object name and attribute name moves exactly the row for
                // this attribute.
                SQLQuery oConfigQuery = new SQLQuery(oConnection, "UPDATE ifc_configuration SET type=? WHERE type=? AND object_name=? AND attribute=?",new __Array(__Usual.op_Implicit(cNewName),__Usual.op_Implicit(cName),cObjectType,__Usual.op_Implicit(oAttribute.AttributeName)),__Usual._NIL,false);
                if (!oConfigQuery.Success)
                {
                    return false;
                }
            }
        }
        // cName changes only after every update succeeded, so Save and DeleteAttribute then use
        // the new name.
        cName=cNewName;
        Returnx = true;
        return Returnx;
    }

    public virtual bool AddAttribute(IfcConfigurationAttribute oAttribute)
    {
        bool Returnx;
        bool lAddObjTypeArray = true;
        bool lObjAlreadyExists = false;
        uint _I;
        uint _A;
        __Array aSingleConfig;
        for (_I=1; _I<=ALen(aConfig);_I++)
        {
            if (aConfig[(int)_I - 1, 0] == oAttribute.IfcObjectName)
            {
                aSingleConfig = (__Array)aConfig[(int)_I - 1, 1];
                for (_A=1; _A<=ALen(aSingleConfig);_A++)
                {
                    if (((IfcConfigurationAttribute)__Usual.ToObject((__Usual)(aSingleConfig[_A - 1]))).AttributeName==oAttribute.AttributeName)
                    {
                        return false;
                    }
                }
                AAdd((__Array)aConfig[(int)_I - 1, 1],__Usual.op_Implicit(oAttribute));
                lObjAlreadyExists = true;
            }
        }
        // lAddObjTypeArray is always true, so this runs only when no existing group matched.
        // Example: with aConfig {{"IfcWall", {Name}}}, adding IfcDoor/Name appends {"IfcDoor",
        // {Name}}. Adding IfcWall/Width appends to the first group, and adding IfcWall/Name
        // returns false with nothing changed.
        if (lObjAlreadyExists != lAddObjTypeArray)
        {
            AAdd(aConfig,(__Usual)new __Array(oAttribute.IfcObjectName,new __Array(__Usual.op_Implicit(oAttribute))));
        }
        Returnx = true;
        return Returnx;
    }
    public virtual IfcConfigurationAttribute GetAttribute(string cObjectType, string cAttributeName)
    {
        IfcConfigurationAttribute Returnx;
        // AScan gives the 1-based position of the first group whose name matches
        // case-insensitively, or 0 for none; the position is reduced by one to index the
        // zero-based __Array.
        uint _AConf = AScan((__Usual)aConfig,(__Usual)(Codeblock)new ObjectNameCodeblock(cObjectType));
        if (_AConf == 0)
        {
            return null;
        }
        __Array aSingleConfig = (__Array)aConfig[(int)_AConf - 1, 1];
        uint _AAtt = AScan((__Usual)aSingleConfig,(__Usual)(Codeblock)new AttributeNameCodeblock(cAttributeName));
        if (_AAtt == 0)
        {
            return null;
        }
        Returnx = (IfcConfigurationAttribute)__Usual.ToObject((__Usual)(aSingleConfig[_AAtt - 1]));
        return Returnx;
    }
    public virtual IfcConfigurationAttribute GetAttributeDefault(string cObjectType, string cAttributeName, string cDefault)
    {
        IfcConfigurationAttribute Returnx;
        IfcConfigurationAttribute att = GetAttribute(cObjectType,cAttributeName);
        // A null result counts as Empty, so a missing attribute falls through to the fallback.
        if (!Empty(__Usual.op_Implicit(att)))
        {
            Returnx = att;
            return Returnx;
        }
        // The fallback is built from the given names and default value. It is neither added to
        // aConfig nor stored, so later lookups still miss.
        att = new IfcConfigurationAttribute(cAttributeName,cObjectType,cDefault,false,"s",cObjectType); 
        Returnx = att;
        return Returnx;
    }
    public virtual __Array GetAttributesByType(string cObjectType)
    {
        __Array Returnx;
        uint _AConf = AScan((__Usual)aConfig,(__Usual)(Codeblock)new ObjectNameCodeblock(cObjectType));
        if (_AConf == 0)
        {
            return null;
        }
        // Returns the stored group array itself, so adding or removing elements on it changes this
        // configuration.
        Returnx = (__Array)aConfig[(int)_AConf - 1, 1];
        return Returnx;
    }
    public virtual List<string> GetAttributesListByType(string cObjectType)
    {
        List<string> Returnx;
        List<string> _result = new List<string>();
        __Array aCfg = GetAttributesByType(cObjectType);
        // An unknown object type gives an empty list rather than null.
        if (aCfg != null)
        {
            uint _I;
            for (_I=1; _I<=ALen(aCfg);_I++)
            {
                _result.Add(((IfcConfigurationAttribute)__Usual.ToObject((__Usual)(aCfg[_I - 1]))).AttributeName);
            }
        }
        Returnx = _result;
        return Returnx;
    }
    public virtual bool DeleteAttribute(string cObjectName, string cAttributeName, cSQLConnection oConnection)
    {
        bool Returnx;
        // The database row is deleted before the in-memory entry is looked up. So false can be
        // returned after the row is already gone, when the names are not held in aConfig.
        SQLQuery oConfigQuery = new SQLQuery(oConnection, "DELETE FROM ifc_configuration WHERE type=? AND object_name=? AND attribute=?",new __Array(__Usual.op_Implicit(cName),__Usual.op_Implicit(cObjectName),__Usual.op_Implicit(cAttributeName)),__Usual._NIL,false);
        if (!oConfigQuery.Success)
        {
            return false;
        }
        uint _AConf = AScan((__Usual)aConfig,(__Usual)(Codeblock)new ObjectNameCodeblock(cObjectName));
        if (_AConf == 0)
        {
            return false;
        }
        __Array aSingleConfig = (__Array)aConfig[(int)_AConf - 1, 1];
        uint _AAtt = AScan((__Usual)aSingleConfig,(__Usual)(Codeblock)new AttributeNameCodeblock(cAttributeName));
        if (_AAtt == 0)
        {
            return false;
        }
        // Removes the entry at the 1-based position AScan returned; the group's pair stays in
        // aConfig even if its array becomes empty.
        ARemove(aSingleConfig,(int)_AAtt);
        Returnx = true;
        return Returnx;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "cObjectType" })]
    public virtual string GetEdmiSelectByType(params __Usual[] a)
    {
        // Under the Clipper calling convention the object type arrives as the first loose
        // argument; with no arguments a default __Usual is matched.
        __Usual cObjectType = (a != null && a.Length > 0) ? a[0] : default(__Usual);
        string Returnx;
        uint _AConf = AScan((__Usual)aConfig,(__Usual)(Codeblock)new ObjectNameCodeblock(cObjectType));
        if (_AConf == 0)
        {
            return "";
        }
        __Array aSingleConfig = (__Array)aConfig[(int)_AConf - 1, 1];
        uint All = ALen(aSingleConfig);
        uint i;
        string cResult = "";
        // Joins each attribute's GetEdmiSelect("") with ", " in group order. For example,
        // attributes giving a, b and c produce "a, b, c", and an empty group gives "".
        for (i=1; i<=All;i++)
        {
            IfcConfigurationAttribute oAttribute = (IfcConfigurationAttribute)__Usual.ToObject((__Usual)(aSingleConfig[i - 1]));
            if (i>1)
            {
                cResult=cResult+", ";
            }
            cResult=cResult+oAttribute.GetEdmiSelect("");
        }
        Returnx = cResult;
        return Returnx;
    }

    /// <summary>
    /// AScan predicate over aConfig: each element is a pair array whose element 0 is compared with
    /// the stored name after lower-casing both.
    /// </summary>
    private sealed class ObjectNameCodeblock : Codeblock
    {
        private __Usual cObjectName;

        internal ObjectNameCodeblock(__Usual cObjectName) : base(1)
        {
            this.cObjectName = cObjectName;
        }

        public override __Usual Eval(params __Usual[] a)
        {
            __Usual x = Codeblock._BlockArg(a, 0);
            return (__Usual)(Lower((string)((__Array)x).__GetElement(0)) == Lower((string)cObjectName));
        }
    }

    /// <summary>
    /// AScan predicate over a group array: reads AttributeName late-bound through IVarGet and
    /// compares it with the stored name after lower-casing both.
    /// </summary>
    private sealed class AttributeNameCodeblock : Codeblock
    {
        private string cAttributeName;

        internal AttributeNameCodeblock(string cAttributeName) : base(1)
        {
            this.cAttributeName = cAttributeName;
        }

        public override __Usual Eval(params __Usual[] a)
        {
            __Usual oAtt = Codeblock._BlockArg(a, 0);
            return (__Usual)(Lower((string)IVarGet((object)__Usual.ToObject(oAtt), "AttributeName")) == Lower(cAttributeName));
        }
    }
}
}
