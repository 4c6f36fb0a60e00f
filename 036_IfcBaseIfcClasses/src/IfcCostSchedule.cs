/*
 * Maps a cost schedule entity onto two kinds of storage. Scalar and select attributes go in the
 * inherited Attributes dictionary, while the TargetUsers aggregate is kept as a cached reference
 * that goes through ObjectStore. When a row loads, LoadValues first lets the base class fill its
 * own columns and then resolves the aggregate id. Later reads of TargetUsers pass the cached
 * reference to ObjectStore.Get.
 */
using Ifc.Base.IfcClasses;
using System;
using System.Data;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCostSchedule
    ///  SUBTYPE OF (IfcControl);
    /// 	SubmittedBy	 : OPTIONAL IfcActorSelect;
    /// 	PreparedBy	 : OPTIONAL IfcActorSelect;
    /// 	SubmittedOn	 : OPTIONAL IfcDateTimeSelect;
    /// 	Status	 : OPTIONAL IfcLabel;
    /// 	UpdateDate	 : OPTIONAL IfcDateTimeSelect;
    /// 	ID	 : OPTIONAL IfcIdentifier;
    /// 	PredefinedType	 : IfcCostScheduleTypeEnum;
    /// 	TargetUsers	 : OPTIONAL SET[1:?] OF IfcActorSelect;
    /// END_ENTITY; -- IfcCostSchedule
    /// </code>
    /// </summary>
    public class IfcCostSchedule : IfcControl {

        /// <summary>
        /// Select-typed attributes are returned as an untyped object, so callers must check the
        /// runtime type themselves. The same applies to PreparedBy, SubmittedOn and UpdateDate.
        /// </summary>
        public object SubmittedBy { get { return Attributes["SubmittedBy"]; } set { SetAttribute("SubmittedBy", value); } }

        public object PreparedBy { get { return Attributes["PreparedBy"]; } set { SetAttribute("PreparedBy", value); } }

        public object SubmittedOn { get { return Attributes["SubmittedOn"]; } set { SetAttribute("SubmittedOn", value); } }

        /// <summary>
        /// The stored value must be a string or null, because it is cast to string before being
        /// converted to IfcLabel.
        /// </summary>
        public IfcLabel Status { get { return (IfcLabel)(string)Attributes["Status"]; } set { SetAttribute("Status", (string)value); } }

        public object UpdateDate { get { return Attributes["UpdateDate"]; } set { SetAttribute("UpdateDate", value); } }

        public IfcIdentifier ID { get { return (IfcIdentifier)(string)Attributes["ID"]; } set { SetAttribute("ID", (string)value); } }

        /// <summary>
        /// When the value is absent or is not a defined name, the getter returns BUDGET.
        /// </summary>
        public IfcCostScheduleTypeEnum PredefinedType { get { object val = Attributes["PredefinedType"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcCostScheduleTypeEnum), val)) { return (IfcCostScheduleTypeEnum)Enum.Parse(typeof(IfcCostScheduleTypeEnum), (string)val); } else if (val is IfcCostScheduleTypeEnum) { return (IfcCostScheduleTypeEnum)val; } else return IfcCostScheduleTypeEnum.BUDGET;; } set { SetAttribute("PredefinedType", value); } }

        /// <summary>
        /// This field is null until either the setter runs or LoadValues finds a non-null
        /// TargetUsers column.
        /// </summary>
        private Aggregate<object> aggTargetUsers;
        /// <summary>
        /// The setter registers the aggregate with ObjectStore before caching it, so the store and
        /// the field are updated together. The getter returns null without calling the store
        /// whenever nothing has been cached.
        /// </summary>
        public Aggregate<object> TargetUsers { get { if (aggTargetUsers == null) { return null; } else return ObjectStore.Get(aggTargetUsers); } set { ObjectStore.SetAggregateAttribute(this, "TargetUsers", value); aggTargetUsers = value; } }

        protected override void LoadValues(DataRow row) {
            // The base class loads first so that inherited columns are read before this subtype's
            // own columns.
            base.LoadValues(row);
            // The column is read as a nullable long. A database null leaves aggTargetUsers as it
            // was, and a present id is narrowed to int for the store lookup.
            var temp0 = row.Field<long?>("TargetUsers");
            if (temp0.HasValue) { aggTargetUsers = ObjectStore.Get<Aggregate<object>>((int)temp0.Value, false); }
        }
    }
}
