/*
 * Combines a calendar date and a local time into a single value. Both parts are cached entity
 * references, registered with ObjectStore.SetInstanceAttribute when set and resolved with
 * ObjectStore.Get when read. When a row loads, LoadValues restores both from their id columns.
 */
using Ifc.Base.IfcClasses;
using System.Data;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcDateAndTime;
    /// 	DateComponent	 : IfcCalendarDate;
    /// 	TimeComponent	 : IfcLocalTime;
    /// END_ENTITY; -- IfcDateAndTime
    /// </code>
    /// </summary>
    public class IfcDateAndTime : Instance, IfcDateTimeSelect, IfcObjectReferenceSelect {

        /// <summary>
        /// This field is null until either the setter runs or LoadValues finds a DateComponent id.
        /// </summary>
        private IfcCalendarDate refDateComponent;
        /// <summary>
        /// The getter returns null when nothing is cached and skips the store lookup in that case.
        /// TimeComponent follows the same pattern.
        /// </summary>
        public IfcCalendarDate DateComponent { get { if (refDateComponent == null) { return null; } else return ObjectStore.Get(refDateComponent); } set { ObjectStore.SetInstanceAttribute(this, "DateComponent", value); refDateComponent = value; } }

        private IfcLocalTime refTimeComponent;
        public IfcLocalTime TimeComponent { get { if (refTimeComponent == null) { return null; } else return ObjectStore.Get(refTimeComponent); } set { ObjectStore.SetInstanceAttribute(this, "TimeComponent", value); refTimeComponent = value; } }

        /// <summary>
        /// The class derives straight from Instance, and this loader reads only its two reference
        /// columns with no base call. Each column is loaded independently, so a row with only one
        /// id leaves the other part null.
        /// </summary>
        protected override void LoadValues(DataRow row) {
            var temp0 = row.Field<long?>("DateComponent");
            if (temp0.HasValue) { refDateComponent = ObjectStore.Get<IfcCalendarDate>((int)temp0.Value, false); }
            var temp1 = row.Field<long?>("TimeComponent");
            if (temp1.HasValue) { refTimeComponent = ObjectStore.Get<IfcLocalTime>((int)temp1.Value, false); }
        }
	}
}
