using System;

using Vulcan;
using VulcanRTFuncs;
using Library;
using Domain;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;


namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Base for one kind of change-log view. Subclasses set the name, table and attribute flags
    /// after this constructor has set the defaults.
    /// </summary>
    public abstract class LogRecordManager
    {
        protected Project oProject;
        protected string cLogName;
        protected string cLogTable;
        protected string cLogUniqueId;
        protected bool lLogHasActionAttribute;
        protected bool lLogHasFieldAttribute;
        protected string cLogViewSubType;


        /// <summary>The project as VO's Init(oProject) takes it (the log managers' callers pass it typed).</summary>
        public LogRecordManager(Project oProject) : this(new Vulcan.__Usual((object)oProject))
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oProject">Project</param>
        public LogRecordManager(params Vulcan.__Usual[] a)
        {
            // The project is the optional first argument. Without it oProject stays empty.
            Vulcan.__Usual oProject = default(Vulcan.__Usual)
            ;if (a != null && a.Length > 0)
            {
                oProject = a[0]
                ;}
            // Fill in default values

            cLogName = "Log must be given a name!";
            cLogTable = "must_give_log_relation_name";
            cLogUniqueId = "";
            lLogHasActionAttribute = true; ;
            lLogHasFieldAttribute = true;
            cLogViewSubType = "";

            this.oProject = (Project)Vulcan.__Usual.ToObject(oProject);
        }


        /// <summary>
        /// Query to send to the getting method
        /// </summary>
        /// <param name="oRestriction">The resultive view</param>
        /// <returns>SQL query</returns>
        abstract public GetLogQueryInfo[] GetLogQuery(SearchViewWindowResult oRestriction);

        /// <summary>
        /// Deposed LogFilterDialog flags for the selected window
        /// </summary>
        public virtual Vulcan.__Array DynFlagsForLog
        {
            // Returns null when the log has no window, and the base WindowCache always returns
            // null. ALen in AppendLog is then called with null.
            get
            {

                Vulcan.__Array aRet;

                WindowCache oCurWindow = this.WindowCache;

                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oCurWindow)))
                {
                    // Should not happen in the standard solution
                    aRet = null;
                }
                else
                {
                    // Get the flag information for the window
                    aRet = oCurWindow.Flags.ToVoArray();
                }

                return aRet;

            }
        }

        /// <summary>
        /// Receives a select to restrict a desired range of logs
        /// </summary>
        /// <param name="lCurrentSelected">Show current logged items only</param>
        /// <param name="lLogFilterOnActionSet">Action filer activated</param>
        /// <param name="lLogFilterOnFieldSet">Field filter activated</param>
        /// <param name="lLogFilterOnDynamicFlagSet">Dynamic flag filter activated</param>
        /// <param name="aLogsToAppendTo">Array to fill with logs</param>
        public virtual void AppendLog(bool lCurrentSelected, bool lLogFilterOnActionSet, bool lLogFilterOnFieldSet, bool lLogFilterOnDynamicFlagSet, Vulcan.__Array aLogsToAppendTo)
        {
            bool lClassAdded = false;

            // The log is added when only current items are shown or no filter is set. With an
            // action filter, a field filter also set requires the field attribute, otherwise the
            // action attribute is needed. A dynamic flag filter alone needs the window to have
            // flags.
            if (lCurrentSelected || ((!lLogFilterOnActionSet) && (!lLogFilterOnFieldSet) && (!lLogFilterOnDynamicFlagSet)))
            {
                lClassAdded = true;
            }
            else
            {
                if (lLogFilterOnActionSet)
                {
                    if (lLogFilterOnFieldSet)
                    {
                        lClassAdded = LogHasFieldAttribute;
                    }
                    else
                    {
                        lClassAdded = LogHasActionAttribute;
                    }
                }
                else if (lLogFilterOnDynamicFlagSet)
                {
                    lClassAdded = VulcanRTFuncs.Functions.ALen(this.DynFlagsForLog) != 0;
                }
            }

            if (lClassAdded)
            {
                VulcanRTFuncs.Functions.AAdd(aLogsToAppendTo, __Usual.op_Implicit(this));
            }

        }

        /// <summary>
        /// Is the restriction used and restricts by a standard object
        /// </summary>
        /// <param name="oLimitToObject"></param>
        /// <param name="oRestriction">The resultive view</param>
        /// <param name="lRestrictionAdded">Is the restriction added or changed?</param>
        public virtual bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            // The base never limits, and subclasses override this to add a restriction.
            bool lLimited = false;

            return lLimited;
        }

        /// <summary>
        /// Creates a log record from the SQLQuery sent in
        /// </summary>
        /// <param name="oQuery">The resultive view</param>
        /// <param name="cLogTable"></param>
        /// <param name="aRes"></param>
        public virtual void BuildLogRecord(Vo.Library.SQLQuery oQuery, string cLogTable, Vulcan.__Array aRes)
        {
        }

        #region Get properties

        public virtual string LogName
        {
            get
            {
                return cLogName;
            }
        }

        public virtual string LogTable
        {
            get
            {
                return cLogTable;
            }
        }

        protected virtual string LogTableUnique
        {
            get
            {
                // A unique id is appended with an underscore, e.g. table "log" and id "7" give
                // "log_7".
                return (VulcanRTFuncs.Functions.Empty(cLogUniqueId) ? cLogTable : cLogTable + "_" + cLogUniqueId);
            }
        }

        /// <summary>
        /// Defaults to the log table, and subclasses may read actions from a different table.
        /// </summary>
        public virtual string LogTableToGetActionsFrom
        {
            get
            {
                return this.LogTable;
            }
        }

        public virtual WindowCache WindowCache
        {
            get
            {
                WindowCache      oRetVal = null;

                return oRetVal;
            }
        }

        public virtual string LogViewSubType
        {
            get
            {
                return cLogViewSubType;
            }
        }

        public virtual bool LogHasActionAttribute
        {
            get
            {
                return lLogHasActionAttribute;
            }
        }

        public virtual bool LogHasFieldAttribute
        {
            get
            {
                return lLogHasFieldAttribute;
            }
        }
        #endregion
    }
}
