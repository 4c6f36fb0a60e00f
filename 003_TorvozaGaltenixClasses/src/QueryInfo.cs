using System;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Describes one save statement: its kind, SQL, parameters, and which parameters to replace
    /// with null when empty.
    /// </summary>
    public class QueryInfo
    {
        /// <summary>
        /// OnSaveSuccess tests Type against these constants, so a save query's type must be one of
        /// them.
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
                Vulcan.__Array retVal = aParams;
                return retVal;
            }
        }
        public virtual string Query
        {
            get
            {
                string retVal = cQuery;
                return retVal;
            }
        }
        public virtual string Type
        {
            get
            {
                string retVal = cType;
                return retVal;
            }
        }

        public virtual Vulcan.__Array ReplaceEmptyWithNull
        {
            get
            {
                Vulcan.__Array retVal = aReplaceEmptyWithNull;
                return retVal;
            }
        }
    }
}
