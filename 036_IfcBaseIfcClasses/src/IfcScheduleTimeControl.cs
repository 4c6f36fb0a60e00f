/*
 * Stores the timing data of a schedule entry in the inherited Attributes table. Start and finish
 * points are untyped objects, durations and floats are doubles, and there is a criticality flag
 * and a completion ratio. Each property reads or writes only its own key, with no cross-checks
 * between starts, finishes and durations. A single read-only link, ScheduleTimeControlAssigned, is
 * loaded from the row into an aggregate and exposed as that aggregate's first element.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System.Data;
    using System;
    
    public class IfcScheduleTimeControl : IfcControl {
        /// <summary>
        /// Set only by LoadValues. It is an aggregate even though the public property returns a
        /// single relationship.
        /// </summary>
        private Aggregate<IfcRelAssignsTasks> invAggRefScheduleTimeControlAssigned;
        public Object ActualStart {
            get{
                // Start and finish values are kept as raw objects, so no type is checked on write
                // or converted on read.
                return Attributes["ActualStart"];
            }
            set{
                SetAttribute("ActualStart", value);
            }
        }
        public Object EarlyStart {
            get{
                return Attributes["EarlyStart"];
            }
            set{
                SetAttribute("EarlyStart", value);
            }
        }
        public Object LateStart {
            get{
                return Attributes["LateStart"];
            }
            set{
                SetAttribute("LateStart", value);
            }
        }
        public Object ScheduleStart {
            get{
                return Attributes["ScheduleStart"];
            }
            set{
                SetAttribute("ScheduleStart", value);
            }
        }
        public Object ActualFinish {
            get{
                return Attributes["ActualFinish"];
            }
            set{
                SetAttribute("ActualFinish", value);
            }
        }
        public Object EarlyFinish {
            get{
                return Attributes["EarlyFinish"];
            }
            set{
                SetAttribute("EarlyFinish", value);
            }
        }
        public Object LateFinish {
            get{
                return Attributes["LateFinish"];
            }
            set{
                SetAttribute("LateFinish", value);
            }
        }
        public Object ScheduleFinish {
            get{
                return Attributes["ScheduleFinish"];
            }
            set{
                SetAttribute("ScheduleFinish", value);
            }
        }
        public IfcTimeMeasure ScheduleDuration {
            get{
                // All duration and float properties unbox through double?, so the stored object
                // must be a double or null.
                return (IfcTimeMeasure)(double?)Attributes["ScheduleDuration"];
            }
            set{
                SetAttribute("ScheduleDuration", (double?)value);
            }
        }
        public IfcTimeMeasure ActualDuration {
            get{
                return (IfcTimeMeasure)(double?)Attributes["ActualDuration"];
            }
            set{
                SetAttribute("ActualDuration", (double?)value);
            }
        }
        public IfcTimeMeasure RemainingTime {
            get{
                return (IfcTimeMeasure)(double?)Attributes["RemainingTime"];
            }
            set{
                SetAttribute("RemainingTime", (double?)value);
            }
        }
        public IfcTimeMeasure FreeFloat {
            get{
                return (IfcTimeMeasure)(double?)Attributes["FreeFloat"];
            }
            set{
                SetAttribute("FreeFloat", (double?)value);
            }
        }
        public IfcTimeMeasure TotalFloat {
            get{
                return (IfcTimeMeasure)(double?)Attributes["TotalFloat"];
            }
            set{
                SetAttribute("TotalFloat", (double?)value);
            }
        }
        public Boolean? IsCritical {
            get{
                // The setter stores the bool? itself; reading back throws if something other than
                // a bool or null was stored under this key.
                return (Boolean?)Attributes["IsCritical"];
            }
            set{
                SetAttribute("IsCritical", value);
            }
        }
        public Object StatusTime {
            get{
                // StatusTime, like the start and finish values, passes through untyped.
                return Attributes["StatusTime"];
            }
            set{
                SetAttribute("StatusTime", value);
            }
        }
        public IfcTimeMeasure StartFloat {
            get{
                return (IfcTimeMeasure)(double?)Attributes["StartFloat"];
            }
            set{
                SetAttribute("StartFloat", (double?)value);
            }
        }
        public IfcTimeMeasure FinishFloat {
            get{
                return (IfcTimeMeasure)(double?)Attributes["FinishFloat"];
            }
            set{
                SetAttribute("FinishFloat", (double?)value);
            }
        }
        public IfcPositiveRatioMeasure Completion {
            get{
                // Completion uses the same double? conversion as the time measures.
                return (IfcPositiveRatioMeasure)(double?)Attributes["Completion"];
            }
            set{
                SetAttribute("Completion", (double?)value);
            }
        }
        public IfcRelAssignsTasks ScheduleTimeControlAssigned {
            get{
                if (invAggRefScheduleTimeControlAssigned == null) {
                    return null;
                }
                var aggr = ObjectStore.Get<Aggregate<IfcRelAssignsTasks>>((IInstance)invAggRefScheduleTimeControlAssigned);
                // With one or more entries only index 0 is returned, so three loaded assignments
                // still yield just the first. An empty aggregate gives null, as does an unset
                // field.
                if(aggr.Count > 0)
                    return aggr[0];
                return null;
            }
        }
        protected override void LoadValues(System.Data.DataRow row) {
            // The base class loads its columns first, then this class reads its single reference
            // column.
            base.LoadValues(row);
            long? val_ScheduleTimeControlAssigned;
            if((val_ScheduleTimeControlAssigned=row.Field<long?>("ScheduleTimeControlAssigned"))!=null ) {
                // The id is narrowed through int before the lookup; a null column leaves the field
                // unset.
                invAggRefScheduleTimeControlAssigned = ObjectStore.Get<Aggregate<IfcRelAssignsTasks>>((long)(int)val_ScheduleTimeControlAssigned.Value);
            }
        }
    }
}
