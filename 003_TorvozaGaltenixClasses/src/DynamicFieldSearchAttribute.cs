/*
 * Search attribute for one dynamic field, set up by the FieldCache setter rather than the
 * constructor. Assigning a field sets the name, picks an operator class and value options by field
 * type, and builds cDataAttribute as alias.column. The alias is read from cDynAliasPrefix at
 * assignment time, so that prefix must hold its final value before FieldCache is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class DynamicFieldSearchAttribute : AbstractSearchAttribute
    {
        protected Domain.DynGui.FieldCache oFieldCache;
        /// <summary>
        /// Column name without the alias: numeric_data, text_data or logical_data, chosen by field
        /// type.
        /// </summary>
        protected string cDataAttributeNoTable = "";
        protected string cDynAliasPrefix = "";

        public DynamicFieldSearchAttribute(Project oProject, string cName) : base(oProject, cName)
        {
        }

        public virtual Domain.DynGui.FieldCache FieldCache
        {
            get
            {
                return oFieldCache;
            }
            set
            {
                var cAlias = "";
                this.oFieldCache = value;
                // Example: prefix "dv" with flag 1, group 2, element 3 and field 4 gives the alias
                // "dv1234".
                cAlias = cDynAliasPrefix + oFieldCache.FlagNo + oFieldCache.GroupNo + oFieldCache.GroupElementNo + oFieldCache.FieldNo;
                this.cName = value.FieldGroupName;
                if (value.Type == Infrastructure.FieldDataType.Integer)
                {
                    this.oOperatorClass = new OperatorClassNumeric(); 
                    this.cDataAttributeNoTable = "numeric_data";
                }
                else if (value.Type == Infrastructure.FieldDataType.DateTime)
                {
                    // Dates are read from text_data. For alias dv1234 the result is (CASE WHEN
                    // dv1234.text_data = '' THEN NULL ELSE dv1234.text_data END)::date, so empty
                    // text becomes NULL rather than going into a date cast.
                    this.oOperatorClass = new OperatorClassDate();
                    //Convert string date
                    this.cDataAttributeNoTable = "text_data";
                    this.cDataAttribute = cAlias + "." + cDataAttributeNoTable;
                    this.cDataAttribute = "(CASE WHEN " + this.cDataAttribute + " = '' THEN NULL ELSE " + this.cDataAttribute + " END)::date";
                    // Returning here keeps the shared assignment at the end from overwriting the
                    // CASE expression.
                    return;
                }
                else if (value.Type == Infrastructure.FieldDataType.Logic)
                {
                    this.oOperatorClass = new OperatorClassLogic();
                    this.aValueOptions = new __Array(
                        new __Array(Languages.Language.GetLang("LANG_YES"), true),
                        new __Array(Languages.Language.GetLang("LANG_ANSWER_NO"), false)
                    );
                    this.cDataAttributeNoTable = "logical_data";
                }
                else if (value.Type == Infrastructure.FieldDataType.Enum)
                {
                    // GuiNumber 6 takes the DataEnum values as they are, with an editable
                    // selection. Any other GUI number gets a not-set entry with an empty value
                    // placed before them.
                    if (value.GuiNumber == 6)
                    {
                        this.oOperatorClass = new OperatorClassTextSelection();
                        this.aValueOptions = global::Library.Functions.ToVoArray((IEnumerable)(object[])value.DataEnum);
                    }
                    else
                    {
                        this.oOperatorClass = new OperatorClassSelection();
                        this.aValueOptions = global::Library.Functions.ArrayMerge(
                                new __Array(new __Usual[] { new __Array(new __Usual[] { Languages.Language.GetLang("LANG_NOTSET"), "" }) }),
                                global::Library.Functions.ToVoArray((IEnumerable)(object[])value.DataEnum)
                            );
                    }
                    this.cDataAttributeNoTable = "text_data";
                }
                else
                {
                    // Any type not matched above falls back to text operators on text_data.
                    this.oOperatorClass = new OperatorClassText();
                    this.cDataAttributeNoTable = "text_data";
                }
                this.cDataAttribute = cAlias + "." + cDataAttributeNoTable;
            }
        }

        /// <summary>
        /// The base version writes a debug message and returns null, so a usable result comes only
        /// from an override.
        /// </summary>
        public virtual DynamicFieldSearchAttribute GetSearchAttribute(Vulcan.VO.Window oOwnerWin)
        {
            global::Library.Functions.DebugOutput("ERROR: must be overwritten");
            return null;
        }
    }

}
