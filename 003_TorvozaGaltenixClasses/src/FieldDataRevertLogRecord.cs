/*
 * Carries one log entry's values: its entry id, the flag, group, group element and field numbers
 * that locate a field, and an earlier value in two forms. Each member is a plain get/set pair over
 * its own backing field. There are no checks, defaults or rules between fields, so any mix of
 * values, including nulls, can be stored.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public class FieldDataRevertLogRecord
    {
        int nLogEntryId;
        public virtual int LogEntryId
        {
            get
            {
                return nLogEntryId;
            }
            set
            {
                nLogEntryId = value;
            }
        }

        string cFlagNo;
        public virtual string FlagNo
        {
            get
            {
                return cFlagNo;
            }
            set
            {
                cFlagNo = value;
            }
        }

        string cGroupNo;
        public virtual string GroupNo
        {
            get
            {
                return cGroupNo;
            }
            set
            {
                cGroupNo = value;
            }
        }

        string cGroupElementNo;
        public virtual string GroupElementNo
        {
            get
            {
                return cGroupElementNo;
            }
            set
            {
                cGroupElementNo = value;
            }
        }

        string cFieldNo;
        public virtual string FieldNo
        {
            get
            {
                return cFieldNo;
            }
            set
            {
                cFieldNo = value;
            }
        }

        /// <summary>
        /// OldData is typed object, so it can hold a value of any type, while LogOldValue holds a
        /// string; the two are set separately and nothing here keeps them in step.
        /// </summary>
        object cOldData;
        public virtual object OldData
        {
            get
            {
                return cOldData;
            }
            set
            {
                cOldData = value;
            }
        }

        string cLogOldValue;
        public virtual string LogOldValue
        {
            get
            {
                return cLogOldValue;
            }
            set
            {
                cLogOldValue = value;
            }
        }
    }
}
