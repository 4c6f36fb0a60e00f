/*
 * Work control values are kept in the inherited attribute dictionary, and the date and time fields
 * pass through as untyped objects. The creators list is held as an aggregate reference. LoadValues
 * sets it from the row's id without loading it, the getter resolves it through the object store,
 * and the setter writes it through the store before caching it.
 */
using System.Data;

// WARNING: This code is machine generated.
namespace Ifc.Base.IfcClasses
{
    public abstract class IfcWorkControl : IfcControl
    {
        /// <summary>
        /// Stays null until LoadValues finds a Creators id or the setter runs.
        /// </summary>
        private Aggregate<IfcPerson> aggCreators;

        public IfcIdentifier Identifier { get { return (IfcIdentifier)(string)Attributes["Identifier"]; } set { SetAttribute("Identifier", (string)value); } }
        /// <summary>
        /// Returned exactly as stored with no conversion, so callers must handle whatever type the
        /// row supplied.
        /// </summary>
        public object CreationDate { get { return Attributes["CreationDate"]; } set { SetAttribute("CreationDate", value); } }
        public IfcLabel Purpose { get { return (IfcLabel)(string)Attributes["Purpose"]; } set { SetAttribute("Purpose", (string)value); } }
        public IfcTimeMeasure Duration { get { return (IfcTimeMeasure)(double?)Attributes["Duration"]; } set { SetAttribute("Duration", (double?)value); } }
        public IfcTimeMeasure TotalFloat { get { return (IfcTimeMeasure)(double?)Attributes["TotalFloat"]; } set { SetAttribute("TotalFloat", (double?)value); } }
        public object StartTime { get { return Attributes["StartTime"]; } set { SetAttribute("StartTime", value); } }
        public object FinishTime { get { return Attributes["FinishTime"]; } set { SetAttribute("FinishTime", value); } }
        /// <summary>
        /// A name that is not defined, or a value of another type, yields null rather than a
        /// default member, so an unset type can be told apart from a real one.
        /// </summary>
        public IfcWorkControlTypeEnum? WorkControlType { get { object t = Attributes["WorkControlType"]; if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcWorkControlTypeEnum), t)) { return (IfcWorkControlTypeEnum)System.Enum.Parse(typeof(IfcWorkControlTypeEnum), (string)t); } else if (t is IfcWorkControlTypeEnum) { return (IfcWorkControlTypeEnum)t; } return null; } set { SetAttribute("WorkControlType", value); } }
        public IfcLabel UserDefinedControlType { get { return (IfcLabel)(string)Attributes["UserDefinedControlType"]; } set { SetAttribute("UserDefinedControlType", (string)value); } }
        /// <summary>
        /// The getter returns null while no aggregate is cached, and otherwise returns the store's
        /// loaded copy of that aggregate.
        /// </summary>
        public Aggregate<IfcPerson> Creators { get { if (aggCreators == null) { return null; } return ObjectStore.Get<Aggregate<IfcPerson>>(aggCreators); } set { ObjectStore.SetAggregateAttribute<IfcPerson>(this, "Creators", value); aggCreators = value; } }

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var refval = row.Field<long?>("Creators");
            // A null Creators column leaves the cached aggregate null, so the getter also returns
            // null.
            if (refval != null) aggCreators = ObjectStore.Get<Aggregate<IfcPerson>>((int)refval.Value, false, null);
        }
    } // class IfcWorkControl
} // namespace
