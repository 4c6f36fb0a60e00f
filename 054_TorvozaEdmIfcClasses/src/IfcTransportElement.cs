using System;
using System.Data;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// The transport elements provided by IFC cover the most typical elements used for the transport of material, process
    /// results or persons.
    /// </remarks>
    public class IfcTransportElement : IfcElement
    {
        /// <summary>
        /// The operational task, primarily intended for conveyors that already indicate the task of the transport element.
        /// </summary>
        public IfcTransportElementTypeEnum OperationType { get; private set; }

        /// <summary>
        /// The total weight of mass that may be transported at any particular instance. It may be specified at the level of the
        /// instance or the object type.
        /// </summary>
        public IfcMassMeasure CapacityByWeight { get; private set; }

        /// <summary>
        /// The number of objects or persons that may be transported at any particular instance. It may be specified at the object
        /// instance level or at the object type level.
        /// </summary>
        public IfcCountMeasure CapacityByNumber { get; private set; }

        /// <summary>
        /// Loads the element values first, then the operation type and capacities.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            string OperationType = row.Field<string>("OperationType");

            // An empty or null OperationType keeps the enum default; an unknown name throws from
            // Enum.Parse.
            if (!String.IsNullOrEmpty(OperationType))
                this.OperationType = (IfcTransportElementTypeEnum)Enum.Parse(typeof(IfcTransportElementTypeEnum), OperationType);
            this.CapacityByWeight = (IfcMassMeasure) row.Field<decimal?>("CapacityByWeight");
            // The count capacity is also read as decimal? and cast to IfcCountMeasure.
            this.CapacityByNumber = (IfcCountMeasure) row.Field<decimal?>("CapacityByNumber");
        }
    }
}
