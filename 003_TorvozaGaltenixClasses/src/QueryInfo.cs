/*
 * Carries one prepared save statement. It holds the kind of statement (DELETE, INSERT or UPDATE),
 * the SQL text, its parameters and an array of items to replace with null when empty. The values
 * are set only in the constructor and exposed read-only. OnSaveSuccess in
 * DynamicDerivedFieldDataCommon compares Type with INSERT to know when a value has gained its own
 * row.
 */
using System;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public class QueryInfo
    {
        /// <summary>
        /// These are public static strings that are not readonly, so the values compared against
        /// can be reassigned at run time.
        /// </summary>
        public static string DELETE = "DELETE";
        public static string INSERT = "INSERT";
        public static string UPDATE = "UPDATE";

        private string cType = "";
        private string cQuery = "";
        private __Array aParams;
        private __Array aReplaceEmptyWithNull;

        public QueryInfo(string cType, string cQuery, __Array aParams, __Array aReplaceEmptyWithNull)
        {
            this.cType = cType;
            this.cQuery = cQuery;
            this.aParams = aParams;
            this.aReplaceEmptyWithNull = aReplaceEmptyWithNull;
        }
        public virtual Vulcan.__Array Params
        {
            get
            {
                return aParams;
            }
        }
        public virtual string Query
        {
            get
            {
                return cQuery;
            }
        }
        public virtual string Type
        {
            get
            {
                return cType;
            }
        }

        public virtual Vulcan.__Array ReplaceEmptyWithNull
        {
            get
            {
                return aReplaceEmptyWithNull;
            }
        }
    }
}
