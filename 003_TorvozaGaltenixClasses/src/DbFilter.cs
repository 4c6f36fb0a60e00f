/*
 * Collects SQL condition fragments with positional "?" placeholders and their values, then joins
 * them into WHERE text that callers pair with GetParams when running the query. Each Add... method
 * appends to two parallel arrays: one fragment to aWhere and its values to aParams in placeholder
 * order. That keeps the n-th "?" in the joined text matched to the n-th parameter.
 * GetWhereCondition joins all fragments with AND, while Add builds a temporary DbFilter, joins its
 * fragments with OR and stores that group as one fragment, so the result is an AND of OR-groups.
 * Methods that test Empty skip blank values instead of adding a condition.
 */
using System;
using Torvoza.Galtenix.SQL;
using Domain.Services;
using System.Windows;


using Vulcan;
using VulcanRTFuncs;
using VulcanVOGUIClasses;
using VulcanVOWin32APILibrary;
using Library;

namespace Torvoza.Galtenix.Classes
{
    public class DbFilter
    {
        /// <summary>
        /// Condition fragments in insertion order; each holds one or more "?" placeholders and
        /// never the literal values.
        /// </summary>
        protected Vulcan.__Array aWhere = new Vulcan.__Array(new Vulcan.__Usual[] { });
        /// <summary>
        /// Values for the placeholders in aWhere, in the same order: an interval fragment
        /// contributes two values, a group from Add one per placeholder inside it, and other
        /// fragments one.
        /// </summary>
        protected Vulcan.__Array aParams = new Vulcan.__Array(new Vulcan.__Usual[] { });

        public DbFilter()
        {
           
        }

        /// <summary>
        /// Adds one grouped condition that matches when any field in aAttributes matches. The
        /// conditions are built in a temporary filter and joined with OR, then added as a single
        /// entry, so the outer filter still ANDs it with the rest. If uVal1 is neither string, date
        /// nor logical, no entry is added.
        /// </summary>
        public virtual void Add(Vulcan.__Usual uVal1, Vulcan.__Usual uVal2, Vulcan.__Array aAttributes, bool lExact)
        {
            //Add a filter that is composed of all the attributes in aAttributes that contain uVal1 (and uVal2 when necessary)             
            

            DbFilter oFilter = new DbFilter();

            uint nCount = VulcanRTFuncs.Functions.ALen(aAttributes);
            // Array positions count from 1 in the runtime, so the loop runs 1..nCount and reads
            // element i-1 from the 0-based accessor.
            for (uint i = 1; i <= nCount; i = checked(i + 1u))
            {
                // The type of uVal1 picks the kind of condition for every attribute; a numeric or
                // other value matches no branch, so the temporary filter stays empty and nothing
                // is added.
                if (VulcanRTFuncs.Functions.IsString(uVal1))
                {
                    // Exact mode compares the trimmed value with =; otherwise AddStringFilter may
                    // turn * and ? wildcards into an ILIKE pattern.
                    if (lExact)
                        oFilter.AddExactStringFilter((string)aAttributes.__GetElement(checked((int)i - 1)), (string)uVal1);
                    else
                        oFilter.AddStringFilter((string)aAttributes.__GetElement(checked((int)i - 1)), (string)uVal1);
                }
                else if (VulcanRTFuncs.Functions.IsDate(uVal1))
                {
                    // With both dates set, each field gets an inclusive range; with one set, it
                    // gets a one-sided bound; with neither, nothing is added. Example: uVal1 set,
                    // uVal2 empty, attributes {"created"} gives "created > ?" with uVal1 as its
                    // parameter.
                    if (!VulcanRTFuncs.Functions.Empty(uVal1) && !VulcanRTFuncs.Functions.Empty(uVal2))
                        oFilter.AddDateIntervalFilter((string)aAttributes.__GetElement(checked((int)i - 1)), (__VODate)uVal1, (__VODate)uVal2);
                    else
                    {
                        if (!VulcanRTFuncs.Functions.Empty(uVal1))
                            oFilter.AddDateFilter((string)aAttributes.__GetElement(checked((int)i - 1)), (__VODate)uVal1, ">");
                        if (!VulcanRTFuncs.Functions.Empty(uVal2))
                            oFilter.AddDateFilter((string)aAttributes.__GetElement(checked((int)i - 1)), (__VODate)uVal2, "<");

                    }


                }
                else if (VulcanRTFuncs.Functions.IsLogic(uVal1))
                {
                    // Logical values are added even when false, since no Empty test guards this
                    // call.
                    oFilter.AddLogicFilter((string)aAttributes.__GetElement(checked((int)i - 1)), (bool)uVal1);
                }

            }
            // An empty temporary filter would make GetWhereClauseOR return "()", so the group is
            // added only when at least one condition was built.
            if (!VulcanRTFuncs.Functions.Empty(oFilter.aWhere))
            {
                // Both arrays grow only at their ends here, so the group's parameters line up with
                // its placeholders. Example: Add("ab*", NIL, {"name","code"}, false) adds "(name
                // ILIKE ? OR code ILIKE ?)" with parameters "ab%", "ab%".
                aParams = global::Library.Functions.ArrayMerge(aParams, oFilter.GetParams());
                aWhere = global::Library.Functions.ArrayMerge(aWhere, new Vulcan.__Array(new Vulcan.__Usual[] { oFilter.GetWhereClauseOR() }));
            }
        }

        public virtual void AddDateFilter(String cFieldName, __VODate cValue, String cOp)
        {
            // Empty dates are skipped; cOp sits between field and placeholder as given, so ("due",
            // d, "<") gives "due < ? ".
            if (!VulcanRTFuncs.Functions.Empty(cValue))
            {
                VulcanRTFuncs.Functions.AAdd(aWhere, cFieldName + " " + cOp + " ? ");
                VulcanRTFuncs.Functions.AAdd(aParams, cValue);
            }
        }
    
        public virtual void AddDateIntervalFilter(String cFieldName, __VODate cValue, __VODate cValue2)
        {
            // Only the start date is tested; the fragment bounds the field inclusively on both
            // sides and takes two parameters, start then end.
            if (!VulcanRTFuncs.Functions.Empty(cValue))
            {
                VulcanRTFuncs.Functions.AAdd(aWhere, "("+cFieldName + " >= ? AND " + cFieldName + " <= ? )");
                VulcanRTFuncs.Functions.AAdd(aParams, cValue);
                VulcanRTFuncs.Functions.AAdd(aParams, cValue2);
            }
        }
    
        public virtual void AddExactStringFilter(String cFieldName, String cValue)
        {
            // No Empty test here, so a blank value still adds a condition; AllTrim strips only
            // leading and trailing blanks from the value.
            VulcanRTFuncs.Functions.AAdd(aWhere, cFieldName+" = ?");
            VulcanRTFuncs.Functions.AAdd(aParams, VulcanRTFuncs.Functions.AllTrim(cValue));
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(
	     new string[] {
	     }
     )]
     public virtual String GetWhereClauseOR(params Vulcan.__Usual[] vaArgs) 
     {
            String cSQL = "";

            // Joins fragments with OR inside one pair of parentheses, so {"a = ?","b = ?"} gives
            // "(a = ? OR b = ?)"; with no fragments the result is "()".
            uint nCount = VulcanRTFuncs.Functions.ALen(aWhere);
            for (uint i = 1; i <= nCount; i = checked(i + 1u))
            {
                    cSQL += (String)aWhere.__GetElement(checked((int)i - 1));

                    if (i < nCount)
                    {
                        cSQL += " OR ";
                    }
            }

            return "(" + cSQL + ")";

     }//method GetWhereClauseOR
    
        public virtual void AddIntFilter(String cFieldName, int nValue)
        {
         // Empty treats 0 as empty, so a zero value adds no condition.
         if (!VulcanRTFuncs.Functions.Empty(nValue))
         {
            VulcanRTFuncs.Functions.AAdd(aWhere, cFieldName+"=?");
            VulcanRTFuncs.Functions.AAdd(aParams, nValue);
         }
        
        }//method AddIntFilter
    
        public virtual void AddLogicFilter(String cFieldName, bool lValue)
        {

            VulcanRTFuncs.Functions.AAdd(aWhere, cFieldName+" = ?");
            VulcanRTFuncs.Functions.AAdd(aParams, lValue);

        }
    
        [Vulcan.Internal.ClipperCallingConventionAttribute(
	     new string[] {
	     }
     )]
     public virtual Vulcan.__Array GetParams(params Vulcan.__Usual[] vaArgs) 
     {
            // Returns the filter's own array, so changes a caller makes to it show up in later
            // calls.
            return aParams;
     }//method GetParams
    
        public virtual void AddStringFilter(String cFieldName, String cValue)
        {
            // Blank values are skipped. A * or ? in the value switches to ILIKE, with * mapped to
            // % and ? to _, so "Sm*th" becomes "Sm%th"; otherwise the value is compared with = as
            // given, untrimmed.
            if (!VulcanRTFuncs.Functions.Empty(cValue))
            {
                if (VulcanRTFuncs.Functions.InStr("*", cValue) || VulcanRTFuncs.Functions.InStr("?", cValue))
                {
                    cValue=VulcanRTFuncs.Functions.StrTran(cValue, "*", "%");
                    cValue=VulcanRTFuncs.Functions.StrTran(cValue, "?", "_");

                    VulcanRTFuncs.Functions.AAdd(aWhere, cFieldName+" ILIKE ?");
                
                }
                else
                {
                    VulcanRTFuncs.Functions.AAdd(aWhere,cFieldName+" = ?");
                }
           
                VulcanRTFuncs.Functions.AAdd(aParams, cValue);
            }

        }

        public virtual void AddStringFilterMultiple(__Array aFieldNames, String cValue)
    {
                    // Each field gets its own fragment, so unlike Add the conditions are ANDed and
                    // the value must match in every listed field.
                    uint nCount = VulcanRTFuncs.Functions.ALen(aFieldNames);
			        for (uint i = 1; i <= nCount; i = checked(i + 1u))
			        {
                        AddStringFilter((String)aFieldNames.__GetElement(checked((int)i - 1)), cValue);
			        }
                
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(
	     new string[] {
	     }
     )]
     public virtual String GetWhereClause(params Vulcan.__Usual[] vaArgs) 
     {
            // Returns an empty string when there are no conditions, so callers can append the
            // result to a SELECT unconditionally.
            if (VulcanRTFuncs.Functions.Empty(aWhere))
                return "";
            
            return " WHERE " + GetWhereCondition();

     }//method GetWhereClause
    
        [Vulcan.Internal.ClipperCallingConventionAttribute(
	     new string[] {
	     }
     )]
     public virtual String GetWhereCondition(params Vulcan.__Usual[] vaArgs) 
     {
            // The leading space separates the first fragment from text before it. Example: {"a =
            // ?","(b ILIKE ? OR c ILIKE ?)"} gives " a = ? AND (b ILIKE ? OR c ILIKE ?)".
            String cSQL = " ";

            if (VulcanRTFuncs.Functions.Empty(aWhere))
                return "";
            

            uint nCount = VulcanRTFuncs.Functions.ALen(aWhere);
            for (uint i = 1; i <= nCount; i = checked(i + 1u))
            {
                    cSQL += (String)aWhere.__GetElement(checked((int)i - 1));
                   
                    if (i<nCount)
                     { 
                     	cSQL+=" AND ";
                     }
            }
            
            return cSQL;

     }//method GetWhereCondition

    }
}
