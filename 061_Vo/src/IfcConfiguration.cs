/*
 * Holds one named IFC configuration in memory and keeps it in step with the ifc_configuration_type
 * and ifc_configuration tables through SQLQuery calls. Attributes are grouped in aConfig by object
 * name, and every lookup, save, copy and rename walks that nested structure. GetConfiguration
 * reads the type row and its attribute rows, then hands the open query to the private constructor,
 * which fills aConfig through AddAttribute. The public constructor instead inserts a fresh type
 * row and starts empty. AddAttribute only changes memory until Save writes it, while
 * DeleteAttribute, Rename, CopyConfiguration and DeleteConfiguration run their SQL at once.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using SQLQuery = Vo.Library.SQLQuery;


[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class IfcConfiguration
{
    
    /// <summary>
    /// Each element is a two-element array: index 0 holds an IFC object name and index 1 holds an
    /// array of IfcConfigurationAttribute objects. When filled through AddAttribute, there is one
    /// row per object name and no repeated AttributeName within a row.
    /// </summary>
    protected  __Array aConfig;
    
    /// <summary>
    /// Configuration name, used as the type key in both tables. Rename changes it only after every
    /// SQL update has succeeded.
    /// </summary>
    protected  string cName;
    
    /// <summary>
    /// Copied from the built_in column by GetConfiguration and reported by IsDefault. The public
    /// constructor sets it to false.
    /// </summary>
    protected  bool lDefault;
    
    /// <summary>
    /// Reads from the query's current row to EOF, wraps each row in an IfcConfigurationAttribute
    /// and groups it through AddAttribute, then closes the query. A row whose attribute name
    /// already exists for its object is dropped, because AddAttribute's false result is not
    /// checked.
    /// </summary>
    public virtual void _BuildConfigurationFromSQLQuery(SQLQuery oQuery)
    {
         while (! ((bool)( oQuery.EOF)))
        {
             var oConfig = new IfcConfigurationAttribute(oQuery);
            this.AddAttribute(oConfig);
            oQuery.Skip(1);
        }
        oQuery.Close();
    }
    /// <summary>
    /// The database row is deleted before the attribute is looked for in memory, so false can come
    /// back after the row is already gone. A DELETE whose Success is false returns false with
    /// aConfig untouched.
    /// </summary>
    public virtual bool DeleteAttribute(string cObjectName, string cAttributeName, Torvoza.Galtenix.Library.cSQLConnection oConnection)
    {
        
        // The two names are carried in this context object into the codeblocks used by the scans
        // below.
        var context = new aa();
        context.cObjectName = cObjectName;
        context.cAttributeName = cAttributeName;
        
        var oQuery = new SQLQuery(oConnection,"DELETE FROM ifc_configuration WHERE type=? AND object_name=? AND attribute=?",new __Array(new __Usual[] {cName, context.cObjectName, context.cAttributeName}),null,false);
         if (! ((bool)( oQuery.Success)))
        {
             return false;
        }
        // Look at SELF:aConfigurations for a OnfigurationAttribute with the name cAttributeName
        var aReturn = VulcanRTFuncs.Functions.AScan(this.aConfig,(__Usual)( new Codeblocks.i(context)));
         // AScan returns the 1-based position of the match, or 0 when nothing matches, hence the
         // minus one before __GetElement.
         if (aReturn == 0U)
        {
             // OnfigurationAttribute has NOT been found for the ObjectName
             return false;
        }
        // OnfigurationAttribute has been found.
         var aAttributes = ((__Array)(this.aConfig.__GetElement(new int[] {(int)( aReturn - 1U), 1})));
        aReturn = VulcanRTFuncs.Functions.AScan(new __Usual[] {aAttributes,(__Usual)( new Codeblocks.j(context))});
         if (aReturn == 0U)
        {
             // Attribute not found. But that's Ok since it wassent there any way
             return false;
        }
        // The 1-based position from AScan is passed unchanged to aRemove on the group's array,
        // which aConfig still references. The group row itself stays in aConfig even if its array
        // becomes empty.
        Library.Functions.aRemove(aAttributes,(int)( aReturn));
        return true;
    }
    
    /// <summary>
    /// Flattens every group into one new list, in group order and then in the order the attributes
    /// were added. The list is new, but its attribute objects are the ones held in aConfig, so
    /// edits to them are seen by Save.
    /// </summary>
    public virtual List<IfcConfigurationAttribute> ConfigurationAttributes
    {
        get
        {
             List<IfcConfigurationAttribute> oReturn = new List<IfcConfigurationAttribute>();
            {
                 uint _upper3 = VulcanRTFuncs.Functions.ALen(this.aConfig);
                 uint n_upper = (_upper3);
                 for (uint n = 1U; n <= n_upper; n++)
                {
                    __Array aAttrList = (__Array)( this.aConfig.__GetElement(new int[] {(int)( n - 1U), 1}));
                    {
                         uint _upper2 = VulcanRTFuncs.Functions.ALen(aAttrList);
                         uint n2_upper = (_upper2);
                         for (uint n2 = 1U; n2 <= n2_upper; n2++)
                        {
                            oReturn.Add((IfcConfigurationAttribute)aAttrList.__GetElement((int)( n2 - 1U)));
                        }
                    }
                }
            }
            return oReturn;
        }
    }
    /// <summary>
    /// Reads every configuration type, sorted by name, into ConfigurationDefinition objects,
    /// converting the columns through FromDBToString and FromDBToLogic. A failed query gives an
    /// empty list rather than null.
    /// </summary>
    public static List<ConfigurationDefinition> GetConfigurationNames(Torvoza.Galtenix.Library.cSQLConnection oConnection)
    {
         List<ConfigurationDefinition> oReturn = new List<ConfigurationDefinition>();
         var oQuery = new SQLQuery(oConnection,"SELECT name, built_in FROM ifc_configuration_type ORDER BY name",null,null,false);
         if (oQuery.Success)
        {
             while (! ((bool)( oQuery.EOF)))
            {
                oReturn.Add(new ConfigurationDefinition((System.String)(Library.Functions.FromDBToString((__Usual)(oQuery.FieldGetByName("name")))), (System.Boolean)(Library.Functions.FromDBToLogic((__Usual)(oQuery.FieldGetByName("built_in"))))));
                oQuery.Skip(1);
            }
        }
        return (List<ConfigurationDefinition>)oReturn;
    }
    
    public virtual bool IsDefault
    {
        get
        {
            return (System.Boolean)(bool)( this.lDefault);
        }
    }
    public static IfcConfiguration GetConfiguration(Torvoza.Galtenix.Library.cSQLConnection oConnection, string cName)
    {
        
        // Gets a IfcConfiguration class object for a configuration with the name cName.
        // InputArgs :
        // oConnection – a valid connection object to a living connection to a Galtenix database.
        // cName – the name of required configuration.
        // OutputArgs :
        // Returns an IfcConfiguration instance object, or
        // NIL on failure.
        
         IfcConfiguration oReturn = default;
         // A failed query and a missing type row both return null here, before any attribute rows
         // are read.
         var oQuery = new SQLQuery(oConnection,"SELECT * FROM ifc_configuration_type WHERE name=?",new __Array(new __Usual[] {cName}),null,false);
         bool lDefault = false;
         if (oQuery.Success && (!(bool)( oQuery.EOF)))
        {
            lDefault = Library.Functions.FromDBToLogic((__Usual)(oQuery.FieldGetByName("built_in")));
        }
        else
        {
            return null;
        }
        
        // Ordering by object_name and then attribute makes AddAttribute build the groups, and the
        // attributes within them, in that order.
        oQuery = new SQLQuery(oConnection,"SELECT * FROM ifc_configuration WHERE type=? ORDER BY object_name, attribute",new __Array(new __Usual[] {cName}),null,false);
         
        if (oQuery.Success)
        {
            // The private constructor reads this query to the end and closes it. If the query
            // failed, oReturn stays null.
            oReturn = new IfcConfiguration(cName,oQuery,lDefault);
        }
        return oReturn;
    }
    /// <summary>
    /// Returns the query's Success flag. Only the ifc_configuration_type row is targeted, not the
    /// attribute rows stored under that type.
    /// </summary>
    public static  bool DeleteConfiguration(string cConfigName, Torvoza.Galtenix.Library.cSQLConnection oConnection)
    {
         var oQuery = new SQLQuery(oConnection,"DELETE FROM ifc_configuration_type WHERE name=?",new __Array(new __Usual[] {cConfigName}),null,false);
         if (oQuery.Success)
        {
             return true;
        }
        return false;
    }
    
    public virtual string Name
    {
        get
        {
            return (System.String)(string)( this.cName);
        }
    }
    
    /// <summary>
    /// Creates an empty configuration and registers it at once by inserting a type row with
    /// built_in false. The INSERT's outcome is not checked, so the object is returned either way.
    /// </summary>
    public IfcConfiguration(string cName, Torvoza.Galtenix.Library.cSQLConnection oConnection)
    {
        this.cName = "";

        this.cName = cName;
        this.lDefault = false;
        this.aConfig = new __Array(new __Usual[0]);
        new SQLQuery(oConnection, "INSERT INTO ifc_configuration_type (name, built_in) VALUES (?,?)", new __Array(new __Usual[] { cName, false }), null, false);
    }
    
    /// <summary>
    /// Called by GetConfiguration with an open query. A null query leaves aConfig empty.
    /// </summary>
    private IfcConfiguration(string cName, SQLQuery oSQLQuery, bool lConfigDefault)
    {
        this.cName = "";

        this.cName = cName;
        this.lDefault = lConfigDefault;
        this.aConfig = new __Array(new __Usual[0]);
         if (oSQLQuery != null)
        {
            this._BuildConfigurationFromSQLQuery(oSQLQuery);
        }
    }
    public virtual IfcConfiguration CopyConfiguration(string cNewName, Torvoza.Galtenix.Library.cSQLConnection oConnection)
    {
        // Create a copy of the configuration into cSQL database
        // InputArgs :
        // cNewName – the name of the new configuration copy. It will be created.
        // oConnection - open connection to the database into which the copy is to be Saved.
        // OutputArgs :
        // Returns a new instance of IfcConfiguration onject.
        
         IfcConfiguration oReturn = new IfcConfiguration(cNewName,oConnection);
        {
             uint _upper = VulcanRTFuncs.Functions.ALen(this.aConfig);
             uint n_upper = (_upper);
             for (uint n = 1U; n <= n_upper; n++)
            {
                 var aAttrList = ((__Array)(this.aConfig.__GetElement(new int[] {(int)( n - 1U), 1})));
                {
                     uint _upper1 = VulcanRTFuncs.Functions.ALen(aAttrList);
                     uint n1_upper = (_upper1);
                     for (uint n1 = 1U; n1 <= n1_upper; n1++)
                    {
                         var oConfigAttr = (IfcConfigurationAttribute)aAttrList.__GetElement((int)( n1 - 1U));
                        // The same attribute object is added to the copy, not a clone, so later
                        // edits to it affect both configurations.
                        oReturn.AddAttribute(oConfigAttr);
                        // Each attribute is written under cNewName right away. The result of
                        // SaveAttribute is ignored, so a failed write does not stop the copy.
                        oConfigAttr.SaveAttribute(cNewName,oConnection);
                    }
                }
            }
        }
        return (IfcConfiguration)oReturn;
    }
    /// <summary>
    /// Writes every attribute under cName and stops at the first failure. Attributes written before
    /// it stay written, and later ones are not attempted.
    /// </summary>
    public virtual bool Save(Torvoza.Galtenix.Library.cSQLConnection oConnection)
    {
        {
             uint _upper = VulcanRTFuncs.Functions.ALen(this.aConfig);
             uint n_upper = (_upper);
             for (uint n = 1U; n <= n_upper; n++)
            {
                 var aAttrList = ((__Array)(this.aConfig.__GetElement(new int[] {(int)( n - 1U), 1})));
                {
                     uint _upper2 = VulcanRTFuncs.Functions.ALen(aAttrList);
                     uint n2_upper = (_upper2);
                     for (uint n2 = 1U; n2 <= n2_upper; n2++)
                    {
                         var oConfigAttr = (IfcConfigurationAttribute)aAttrList.__GetElement((int)( n2 - 1U));
                        // Attributes flagged IsUserDefined go through SaveAttribute and have the
                        // flag cleared on success, so a second Save sends them through
                        // UpdateAttribute instead.
                        if (oConfigAttr.IsUserDefined)
                        {
                             if (oConfigAttr.SaveAttribute(this.cName,oConnection))
                            {
                                oConfigAttr.IsUserDefined = false;
                            }
                            else
                            {
                                 return false;
                            }
                        }
                        else
                        {
                             if (!oConfigAttr.UpdateAttribute(this.cName,oConnection))
                            {
                                 return false;
                            }
                        }
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Renames the type row first, then moves each attribute row from the old type to the new one,
    /// addressed by object name and attribute name.
    /// </summary>
    public virtual bool Rename(string cNewName, Torvoza.Galtenix.Library.cSQLConnection oConnection)
    {
         var oQuery = new SQLQuery(oConnection,"UPDATE ifc_configuration_type SET name=? WHERE name=?",new __Array(new __Usual[] {cNewName, this.cName}),null,false);
         if (!oQuery.Success)
        {
             return false;
        }
         
        {
             uint _upper = VulcanRTFuncs.Functions.ALen(this.aConfig);
             uint n_upper = (_upper);
             for (uint n = 1U; n <= n_upper; n++)
            {
                 // Index 0 of the group row is its object name, used in the WHERE clause for each
                 // of its attributes.
                 var cType = (__Usual)(this.aConfig.__GetElement(new int[] {(int)( n - 1U), 0}));
                 var aAttrList = (__Array)(this.aConfig.__GetElement(new int[] {(int)( n - 1U), 1}));
                {
                     uint _upper2 = VulcanRTFuncs.Functions.ALen(aAttrList);
                     uint n2_upper = (_upper2);
                     for (uint n2 = 1U; n2 <= n2_upper; n2++)
                    {
                         var oConfigAttr = (IfcConfigurationAttribute)aAttrList.__GetElement((int)( n2 - 1U));
                        oQuery = new SQLQuery(oConnection,"UPDATE ifc_configuration SET type=? WHERE type=? AND object_name=? AND attribute=?",new __Array(new __Usual[] {cNewName, this.cName, cType, oConfigAttr.AttributeName}),null,false);
                         
                        // A failure here returns false with cName unchanged, although the type row
                        // and earlier attribute rows already carry cNewName.
                        if (!oQuery.Success)
                        {
                             return false;
                        }
                    }
                }
            }
        }
        // Reached only when every update succeeded, so later Save calls use the new key.
        this.cName = (System.String)(string)cNewName;
        return true;
    }
    /// <summary>
    /// Appends oAttribute to the row whose object name equals its IfcObjectName, or adds a new row
    /// when there is none. It returns false only when that row already holds the same
    /// AttributeName. For example, starting from {{"IfcWall",{A}}}, adding B for IfcWall gives
    /// {{"IfcWall",{A,B}}}, adding C for IfcDoor appends {"IfcDoor",{C}}, and adding another A for
    /// IfcWall returns false.
    /// </summary>
    public virtual bool AddAttribute(IfcConfigurationAttribute oAttribute)
    {
         // cb stays true. lReturn records whether a matching row took the attribute, and the test
         // below adds a new row when none did.
         bool cb=true;
        


     bool lReturn= false;
         {
             uint _upper4 = VulcanRTFuncs.Functions.ALen(this.aConfig);
             uint n_upper = (_upper4);
             for (uint n = 1U; n <= n_upper; n++)
            {
                 if (((bool)( this.aConfig.__GetElement(new int[] {(int)( n - 1U), 0}) == (__Usual)oAttribute.IfcObjectName)))
                {
                     var aOld = ((__Array)(this.aConfig.__GetElement(new int[] {(int)( n - 1U), 1})));
                     {
                         uint _upper = VulcanRTFuncs.Functions.ALen(aOld);
                         uint n3_upper = (_upper);
                         for (uint n3 = 1U; n3 <= n3_upper; n3++)
                        {
                             var oAtt = (IfcConfigurationAttribute)aOld.__GetElement((int)( n3 - 1U));
                             if (((bool)( oAtt.AttributeName == oAttribute.AttributeName)))
                            {
                                 return false;
                            }
                        }
                    }
                    VulcanRTFuncs.Functions.AAdd((__Array)(this.aConfig.__GetElement(new int[] {(int)( n - 1U), 1})),(__Usual)oAttribute);
                    lReturn = true;
                }
            }
        }
         if (lReturn != cb)
        {
            VulcanRTFuncs.Functions.AAdd(this.aConfig,(__Usual)new __Array(new __Usual[] { (__Usual)oAttribute.IfcObjectName, (__Usual)new __Array(new __Usual[] { (__Usual)oAttribute})}));
        }
        // true covers both appending to an existing row and creating a new one.
        return true;
    }
    public virtual IfcConfigurationAttribute GetAttribute(string cObjectType, string cAttributeName)
    {
         // Gets the IfcConfigurationAttribute instance of object cAttribute from SELF:aConfigurations list.
         // InputArgs :
         // cObjectType is the name of the IFC object for which attribute we look for.
         // cAttributeName is the name of the attribute to get the configuration for.
         // OutputArgs :
         // Returns a valid IfcConfigurationAttribite instance object or NIL on failure.
         
         ab context = new ab();
         context.cObjectType = cObjectType;
         context.cAttributeName = cAttributeName;
         
         // The first scan finds the object's row and the second searches that row's attribute
         // array. A miss in either gives null.
         var aReturn = VulcanRTFuncs.Functions.AScan(this.aConfig,(__Usual)( new Codeblocks.f(context)));
         if (aReturn == 0U)
            {
                return null;
            } 
                var aAttr = ((__Array)(this.aConfig.__GetElement(new int[] {(int)( aReturn - 1U), 1})));
                aReturn = VulcanRTFuncs.Functions.AScan(aAttr,(__Usual)( new Codeblocks.g(context)));
                 if (aReturn == 0U)
                    {
                         return null;
                    }
                    // AScan's 1-based result is shifted to the 0-based index that __GetElement
                    // expects.
                    return (IfcConfigurationAttribute)aAttr.__GetElement((int)( aReturn - 1U));
        }
    public virtual IfcConfigurationAttribute GetAttributeDefault(string cObjectType, string cAttributeName, string cDefault)
    {
        
        // This version ALWAYS returns an attribute.
        // The missing values are returned as a type 's' string contaning cDefault.
        // This treatment is very useful when the ability of a Nil returnvalue is a problem.
        // OutputArgs :
        // Retrurns a valid IfcConfigurationAttribute instance object (not nil)
        // If the reqested configuration is NOT defined, returns a default one.
        
         IfcConfigurationAttribute oReturn = this.GetAttribute(cObjectType,cAttributeName);
         // Empty is true for a null result from GetAttribute, so only an attribute that was found
         // is returned as is.
         if (!((bool)( VulcanRTFuncs.Functions.Empty((__Usual)oReturn))))
        {
             return (IfcConfigurationAttribute)oReturn;
        }
        
        // It was not defined. Return a default one
        // The default is represented by an IfcConfiguration type s string
        oReturn = new IfcConfigurationAttribute( cAttributeName, cObjectType, cDefault, false, "s", cObjectType);
        
        // The default attribute is built just for this call and is never added to aConfig.
        // GetAttribute still returns null for it, and Save does not write it.
        return (IfcConfigurationAttribute)oReturn;
    }
    public virtual __Array GetAttributesByType(string cObjectType)
    {
        // InputArgs :
        // cObjectType is the name of the IFC object for which attribute we look for.
        // OutputArgs :
        // Returns an array of IfcConfigurationAttribute instances of attribbutes belonging to
        // cObjectType.
        // The ObjectType must be spelled exact as when created. The match is case sensitive.
        // Does not return a copy of the array, but the referense to it.
        
         ac context = new ac();
         context.cObjectType = cObjectType;
         
         var nPos = VulcanRTFuncs.Functions.AScan(this.aConfig,(__Usual)( new Codeblocks.h(context)));
         if (nPos == 0U)
            {
                return null;
            } 
        // The returned array is the live group, so any change a caller makes to it changes this
        // configuration too.
        return (__Array)(this.aConfig.__GetElement(new int[] {(int)( nPos - 1U), 1}));
    }
    /// <summary>
    /// Gives the attribute names of one object type in stored order, or an empty list when the type
    /// has no row.
    /// </summary>
    public virtual List<string> GetAttributesListByType(string cObjectType)
    {
         List<string> oReturn = new List<string>();
         var aAttributes = this.GetAttributesByType(cObjectType);
         if (aAttributes != null)
        {
             uint _upper = VulcanRTFuncs.Functions.ALen(aAttributes);
            uint n_upper = (_upper);
            for (uint n = 1U; n <= n_upper; n++)
            {
                // Each element is an IfcConfigurationAttribute object; its attribute name is added.
                oReturn.Add((string)((IfcConfigurationAttribute)aAttributes.__GetElement((int)( n - 1U))).AttributeName);
            }
        }
        
        return (List<string>)oReturn;
    }
    
    /// <summary>
    /// Uses the Clipper calling convention, so cObjectType arrives as the first element of a. With
    /// no argument, the context field keeps its default.
    /// </summary>
    [ClipperCallingConventionAttribute(new string[] { "cObjectType" })]
    public virtual string GetEdmiSelectByType(params __Usual[] a)
    {
        // Returns a string to be used as a list of fields in an EDMI select statement
        // (after the word "select").

         ad context = new ad();

        if (a != null && a.Length > 0)
        {
            context.cObjectType = a[0];
        }

         uint nPos;
         var cReturn = "";
         nPos = VulcanRTFuncs.Functions.AScan(this.aConfig,(__Usual)( new Codeblocks.k(context)));
         // An unknown type yields an empty string, not null.
         if (nPos == 0U)
        {
            return (System.String)"";
        }
         var aTypeArray = ((__Array)(this.aConfig.__GetElement(new int[] {(int)( nPos - 1U), 1})));
         {
            uint n_upper = VulcanRTFuncs.Functions.ALen(aTypeArray);
            for (uint n = 1U; n <= n_upper; n++)
            {
                 var oCA = (IfcConfigurationAttribute)aTypeArray.__GetElement((int)( n - 1U));
                 // A separator goes before every item except the first. For example, two
                 // attributes whose GetEdmiSelect returns x and y give "x, y".
                 if (n > 1U)
                {
                    cReturn += ", ";
                }
                cReturn += oCA.GetEdmiSelect("");
            }
        }
        return (System.String)(string)cReturn;
    }
}

#pragma warning restore 1591
