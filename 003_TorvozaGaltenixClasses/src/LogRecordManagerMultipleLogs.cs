/*
 * Combines several log managers into one entry of the log view. The Logs array holds the child
 * managers. LimitToObject and AppendLog pass their calls on to every child, while GetLogQuery
 * throws because the combination has no query of its own.
 */
using System;
using System.Linq;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerMultipleLogs : LogRecordManager
	{
        public LogRecordManagerMultipleLogs(Project oProject) : base(oProject)
        {
        }

		#region Properties

        /// <summary>
        /// The child managers. This must be set before LimitToObject or AppendLog is called.
        /// </summary>
        private LogRecordManager[] aLogs;
        protected virtual LogRecordManager[] Logs
        {
            get
            {
                return aLogs;
            }
            set
            {
                aLogs = value;
            }
        }

        /// <summary>
        /// When set, AppendLog does nothing unless this entry is the current selection.
        /// </summary>
        private bool lExcludeLogWhenNotSelected;
        protected virtual bool ExcludeLogWhenNotSelected
        {
            get
            {
                return lExcludeLogWhenNotSelected;
            }
            set
            {
                lExcludeLogWhenNotSelected = value;
            }
        }
		#endregion

		#region  Methods

		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lRes;
            LogRecordManager oManager;

            // An empty Logs array yields false. Otherwise the result is true only if every child
            // accepts the object. && short-circuits, so after the first refusal later children are
            // not called. Each child gets the same restriction and the same lRestrictionAdded
            // value, so each may add its own condition.
            lRes = Logs.Length > 0;

            for (int nI = 0; nI < Logs.Length; nI++)
            {
                oManager = Logs[nI];
                lRes = lRes && oManager.LimitToObject(oLimitToObject, oRestriction, lRestrictionAdded);
            }

            return lRes;
        }

        public override void AppendLog(bool lCurrentSelected, bool lLogFilterOnActionSet, bool lLogFilterOnFieldSet, bool lLogFilterOnDynamicFlagSet, __Array aLogsToAppendTo)
        {
            LogRecordManager oManager;

            if ((!lCurrentSelected) && (ExcludeLogWhenNotSelected))
                return;

            // Children are always called with lCurrentSelected false, and they append into the
            // same array in Logs order.
            for (int nI = 0; nI < Logs.Length; nI++)
            {
                oManager = Logs[nI];
                oManager.AppendLog(false, lLogFilterOnActionSet, lLogFilterOnFieldSet, lLogFilterOnDynamicFlagSet, aLogsToAppendTo);

            }

        }
		#endregion

		#region Actions
		public override GetLogQueryInfo[] GetLogQuery(SearchViewWindowResult oRestriction)
        {
            // Throws ApplicationException on every call.
            throw new ApplicationException("Should not get log query from a multiple log");
        }
		#endregion
	}
}
