/*
 * Common shape of one change record: who changed which field and when, from what old value to what
 * new value, plus its change list and user. Most values can only be set within this assembly.
 */
using System;
using Infrastructure.ORM;

namespace Domain
{
    public abstract class LogEntryBase : DbParametricItem
    {
        public int Id { get; internal set; }
        public string UserName { get; internal set; }
        public DateTime Time { get; internal set; }
        public string Action { get; internal set; }
        public string Field { get; internal set; }
        public string OldValue { get; internal set; }
        public string NewValue { get; internal set; }
        public int ChangeNote { get; internal set; }
        public string Note { get; internal set; }
        public string Source { get; internal set; }

        public ChangeList ChangeList { get; internal set; }
        public GaltenixUser User { get; set; }
    }
}
