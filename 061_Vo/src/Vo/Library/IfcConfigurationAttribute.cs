/*
 * Holds one mapping from an IFC object's attribute to a select expression, either built in memory
 * (marked user-defined) or read from an ifc_configuration row (not user-defined). The GetEdmi
 * methods turn the mapping into query text of the form prefix.select->attribute, wrapping the
 * source in xpfStringPrintf when the data type is "s". GetEdmiSelectAs stores its alias prefix in
 * the object, so SelectAs reflects whichever prefix was passed last. SaveAttribute inserts the
 * mapping and UpdateAttribute rewrites the matching ifc_configuration row, both with parameter
 * placeholders and both refusing a blank attribute or select.
 */
using System;

using Vulcan;

using VulcanRTFuncs;

using Infrastructure.Data;

namespace Vo.Library
{
    using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;
    public class IfcConfigurationAttribute
    {
        private string cAttribute = "";
        private string cType = "";
        private string cSelect = "";
        private string cDataType = "";
        private string cObjectName = "";
        private bool lUpdate;
        private bool lUserDefined;
        /// <summary>
        /// Alias prefix from the last GetEdmiSelectAs call, which SelectAs prepends; it starts
        /// empty and GetEdmiSelect resets it to empty.
        /// </summary>
        private string cSelectAsPrefix = "";


        public IfcConfigurationAttribute(string cAttribute, string cType, string cSelect, bool lUpdate, string cDataType, string cObjectName)
        {
            this.cAttribute = cAttribute;
            this.cType = cType;
            this.cSelect = cSelect;
            this.lUpdate = lUpdate;
            this.cDataType = cDataType;
            this.cObjectName = cObjectName;
            this.lUserDefined = true;
        }

        /// <summary>
        /// Reads one ifc_configuration row by column name; these are the same columns that
        /// SaveAttribute and UpdateAttribute write, and rows loaded this way are marked not
        /// user-defined.
        /// </summary>
        public IfcConfigurationAttribute(SQLQuery oCursor)
        {
            cAttribute = global::Library.Functions.FromDBToString(oCursor.FieldGetByName("attribute"));
            cType = global::Library.Functions.FromDBToString(oCursor.FieldGetByName("attribute_type"));
            cSelect = global::Library.Functions.FromDBToString(oCursor.FieldGetByName("edm_select"));
            lUpdate = global::Library.Functions.FromDBToLogic(oCursor.FieldGetByName("update_db"));
            cDataType = global::Library.Functions.FromDBToString(oCursor.FieldGetByName("data_type"));
            cObjectName = global::Library.Functions.FromDBToString(oCursor.FieldGetByName("object_name"));
            lUserDefined = false;
        }

        public virtual string DataType
        {
            get
            {
                return cDataType;
            }
            set
            {
                cDataType = value;
            }
        }

        public virtual string IfcObjectName
        {
            get
            {
                return cObjectName;
            }
        }

        public virtual string SelectStatement
        {
            get
            {
                return cSelect;
            }
            set
            {
                cSelect = value;
            }
        }
        /// <summary>
        /// Builds prefix.select, wraps it in nvl with the fallback's select when a fallback is
        /// given, wraps that again for data type "s", then appends -&gt;attribute with no
        /// lowercasing or alias. E.g. prefix "p", select "Name", fallback select "Alt", type "s",
        /// attribute "Height" gives xpfStringPrintf(nvl(p.Name, Alt))-&gt;Height. The fallback's
        /// select is used as it stands, without the prefix.
        /// </summary>
        public virtual string GetEdmiSelectWithFallback(string cPrefixQuery, IfcConfigurationAttribute oFallbackAttribute)
        {
            string functionReturnValue = "";
            string cQuery = "";
            string cFallbackQuery = "";
            cQuery = cPrefixQuery + (Functions.Empty((Vulcan.__Usual)cPrefixQuery) ? "" : ".") + this.cSelect;
            if (!Functions.Empty(new Vulcan.__Usual((object)oFallbackAttribute)))
            {
                cFallbackQuery = oFallbackAttribute.cSelect;
                cQuery = "nvl(" + cQuery + ", " + cFallbackQuery + ")";
            }
            if (this.cDataType == "s")
            {
                cQuery = "xpfStringPrintf(" + cQuery + ")";
            }
            cQuery += "->" + this.cAttribute;
            functionReturnValue = cQuery;
            return functionReturnValue;
        }

        public virtual string AttributeName
        {
            get
            {
                return cAttribute;
            }
        }
        public virtual string AttributeType
        {
            get
            {
                return cType;
            }
        }

        /// <summary>
        /// Same as GetEdmiSelectAs with an empty alias prefix, so it also clears any prefix stored
        /// by an earlier GetEdmiSelectAs call and changes what SelectAs returns afterwards.
        /// </summary>
        public virtual string GetEdmiSelect(string cPrefixQuery)
        {
            string functionReturnValue = "";

            functionReturnValue = GetEdmiSelectAs(cPrefixQuery, "");

            return functionReturnValue;
        }

        public virtual bool CanUpdateDatabase
        {
            get
            {
                return lUpdate;
            }
            set
            {
                lUpdate = value;
            }
        }

        public virtual bool IsUserDefined
        {
            get
            {
                return lUserDefined;
            }
            set
            {
                lUserDefined = value;
            }
        }

        /// <summary>
        /// The alias is the stored prefix plus the lowercased attribute name, e.g. prefix "x_" and
        /// attribute "Height" give x_height.
        /// </summary>
        public virtual string SelectAs
        {
            get
            {
                return cSelectAsPrefix + Functions.Lower(cAttribute);
            }
        }

        /// <summary>
        /// Unlike the fallback variant, the arrow is followed by the lowercased alias from
        /// SelectAs. E.g. empty prefix, select "Width", attribute "Height", alias prefix "x_" gives
        /// Width-&gt;x_height for any type other than "s", and xpfStringPrintf(Width)-&gt;x_height
        /// for type "s"; an empty prefix drops the dot.
        /// </summary>
        public virtual string GetEdmiSelectAs(string cPrefixQuery, string cSelectAsPrefix)
        {
            string functionReturnValue = "";
            // Stored before the string is built because SelectAs reads this field, not the
            // parameter.
            this.cSelectAsPrefix = cSelectAsPrefix;
            if (cDataType == "s")
            {
                functionReturnValue = "xpfStringPrintf(" + cPrefixQuery + (Functions.Empty((Vulcan.__Usual)cPrefixQuery) ? "" : ".") + this.cSelect + ")" + "->" + this.SelectAs;
            }
            else
            {
                functionReturnValue = cPrefixQuery + (Functions.Empty((Vulcan.__Usual)cPrefixQuery) ? "" : ".") + this.cSelect + "->" + this.SelectAs;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Rewrites type, select, update flag and data type of the row found by configuration name,
        /// object name and attribute; returns false for a blank attribute or select, or when the
        /// query does not report success.
        /// </summary>
        public virtual bool UpdateAttribute(string cConfigName, cSQLConnection oConnection)
        {
            if (String.IsNullOrWhiteSpace(cAttribute) || String.IsNullOrWhiteSpace(cSelect))
            {
                return false;
            }
            SQLQuery cursur = new SQLQuery(oConnection, "UPDATE ifc_configuration SET attribute_type=?, edm_select=?, update_db=?, data_type=? WHERE type=? AND object_name=? AND attribute=?", new Vulcan.__Array(new Vulcan.__Usual[] { cType, cSelect, lUpdate, cDataType, cConfigName, cObjectName, this.cAttribute }), new Vulcan.__Usual((object)null), (Vulcan.__Usual)false);
            if (!cursur.Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts a new row with the same columns and the same blank-value guard; it does not look
        /// for an existing row first, so a duplicate is left to the database to accept or reject.
        /// </summary>
        public virtual bool SaveAttribute(string cConfigName, cSQLConnection oConnection)
        {
            if (String.IsNullOrWhiteSpace(cAttribute) || String.IsNullOrWhiteSpace(cSelect))
            {
                return false;
            }
            SQLQuery cursur = new SQLQuery(oConnection, "INSERT INTO ifc_configuration (type, object_name, attribute_type, attribute, edm_select, update_db, data_type) VALUES (?, ?, ?, ?, ?, ?, ?)", new Vulcan.__Array(new Vulcan.__Usual[] { cConfigName, cObjectName, this.cType, this.cAttribute, this.cSelect, this.lUpdate, this.cDataType }), new Vulcan.__Usual((object)null), (Vulcan.__Usual)false);
            if (!cursur.Success)
            {
                return false;
            }
            return true;
        }
    }
}
