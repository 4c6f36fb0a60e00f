/*
 * Holds the shared state and logic for field values that may come from a standard (parent) source.
 * Load reads the tablename, read_only, has_std_data and std_* columns to set the mark type and
 * tooltip, the derived and from-standard flags, and uStdVal. GetSaveUpdate then uses those flags
 * to choose insert, delete or update. OnSaveSuccess clears the from-standard flag after an insert,
 * so the next save updates the value's own row.
 */
using System;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

// not in root namespace, so we have to reference:
using Text = System.String;
using Vulcan;


using Languages;
using Infrastructure.DynGUI;

using System.Runtime.InteropServices;
using Vo.Library;
using Domain.DynGui;
using Domain.Services.DynGUI;

namespace Torvoza.Galtenix.Classes {
    using Language = Languages.Language;
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
public abstract class DynamicDerivedFieldDataCommon:DynamicFieldData, IDerivedFieldData {
    protected  bool lIsDerived  = false;
    protected  bool lOverwritten  = false;
    protected  bool lDataIsFromStandard  = false;
    protected  bool lDataFromStandardExists  = false;   
    /// <summary>
    /// Subclasses can turn this off so that a value equal to its standard value is kept instead of
    /// deleted.
    /// </summary>
    protected  bool lDoDeleteIfDataEqualsStdData  = true;
    /// <summary>
    /// This is the standard value that uVal is compared with when saving, and its type depends on
    /// cType as read in Load.
    /// </summary>
    protected __Usual uStdVal;

    public DynamicDerivedFieldDataCommon(SQLQuery oQuery, Project oProject, DBItem oItem, Domain.DynGui.WindowCache oWindowCache):base(oQuery, oProject, oItem, oWindowCache) {
    }
    public DynamicDerivedFieldDataCommon(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem):base(oFC, oProject, oItem) {
    }
    public virtual bool DataFromStandardExists {
        get {
            bool lRetVal  = lDataFromStandardExists;
            return lRetVal;
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    protected override   QueryInfo  GetSaveUpdate( params __Usual[] argList) {
        QueryInfo retVal;         
        // A value still taken from the standard has no row of its own yet, so saving it inserts
        // one.
        if (lDataIsFromStandard) {
            retVal  = GetSaveInsert(new __Usual[]{});    
        } else if (lIsDerived && ((VulcanRTFuncs.Functions.Empty(uVal) && VulcanRTFuncs.Functions.Empty(uStdVal)) || uVal == uStdVal) && lDoDeleteIfDataEqualsStdData) {
            retVal  = base.GetSaveDelete(new __Usual[]{});
        } else {
            retVal  = base.GetSaveUpdate(new __Usual[]{});
        }
        return retVal;
    }
    public override void OnSaveSuccess(QueryInfo oQueryInfo) {
        base.OnSaveSuccess(oQueryInfo);
        // After an insert the value has its own row, so later saves no longer take the insert
        // branch.
        if (oQueryInfo.Type == QueryInfo.INSERT)
            lDataIsFromStandard = false;
    }
    public virtual bool DataIsFromStandard {
        get {
            bool lRetVal  = lDataIsFromStandard;
            return lRetVal;
        }
    }
    public virtual bool Overwritten {
        get {
            bool lRetVal  = lOverwritten;
            return lRetVal;
        }
        set {
            this.lOverwritten = value;
        }
    }

    public override bool Load(SQLQuery oQuery) {
        if (!base.Load(oQuery))
            return false;
        var cTablename  = (string)oQuery.FieldGetByName("tablename");        
        if (lIsDerived) {
            // Own rows that are not read-only are marked Derived and get an empty original-value
            // tooltip. A standard value found further down replaces that tooltip.
            if (cTablename == cDataTable) { // data is not inherited.
                if (!global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("read_only"))) {
                    nMarkType = Infrastructure.DynGUI.MarkType.Derived;
                    cToolTipText = Language.GetLang("LANG_ORIGINAL_VALUE") + ": ''";
                }
            } else        {
                // Rows whose tablename differs from cDataTable are counted as coming from the
                // standard.
                lDataIsFromStandard = true;
            }
        }
        // The "changed" tablename marks the value whether or not it is derived.
        if(cTablename == "changed")
            nMarkType = Infrastructure.DynGUI.MarkType.Changed;
        // This is reassigned on every Load, so a reload can clear it.
        lDataFromStandardExists = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("has_std_data"));
        if (lDataFromStandardExists) {
            // The type codes are case-sensitive: "N" reads the numeric column and lowercase "l"
            // the logical one. Any other type reads the text column.
            if (cType == "N") {
                uStdVal = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("std_numeric_data"));
                cToolTipText = string.Format("{0}: '{1}'", Language.GetLang("LANG_ORIGINAL_VALUE"), VulcanRTFuncs.Functions.AsString(uStdVal));
            } else if (cType == "l") {
                uStdVal = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("std_logical_data"));
                cToolTipText = string.Format("{0}: '{1}'", Language.GetLang("LANG_ORIGINAL_VALUE"), (bool)uStdVal ? Language.GetLang("LANG_YES") : Language.GetLang("LANG_ANSWER_NO"));
            } else {
                uStdVal = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("std_text_data"));
                cToolTipText = string.Format("{0}: '{1}'", Language.GetLang("LANG_ORIGINAL_VALUE"), VulcanRTFuncs.Functions.AsString(uStdVal));
            }
        }
        else if (lDataIsFromStandard) {
            // With no separate standard row, the inherited value itself becomes the standard, so
            // comparisons during save treat it as unchanged.
            uStdVal = uVal;
        }                    
        return true;
    }
    public virtual bool IsDerived {
        get {
            bool lRetVal  = lIsDerived;
            return lRetVal;
        }
    }

    public virtual object StdValueAsObject {
        get {
            // This returns the raw stored value, without the date conversion that StdValue
            // applies.
            var retval  = __Usual.ToObject(uStdVal);
            return retval;
        }
    }
    public virtual __Usual StdValue {
        get {
            __Usual retVal;
            // Values of type "P" are stored as strings and turned into dates with SToD. This
            // assumes uStdVal holds a string.
            if (cType == "P") {
                retVal  = (__Usual)VulcanRTFuncs.Functions.SToD((string)uStdVal);
            } else {
                retVal  = uStdVal;
            }
            return retVal;
        }
    }
}

}
