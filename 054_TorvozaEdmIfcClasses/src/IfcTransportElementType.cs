using System;
using System.Data;
using System.Linq;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A type object defines a particular type that may be assigned to one or more occurrences.
    /// </summary>
    /// <remarks>
    /// It is used to define attributes and property sets that are common to all occurrences of the same type.
    /// Project. Each occurrence of an IfcTransportElement object may reference an IfcTransportElementType object
    /// to hold attributes that are common to all IfcTransportElement instances.
    /// </remarks>
    public class IfcTransportElementType : IfcElementType
    {
        /// <summary>
        /// Identifies the predefined types of a transport element from which the type required may be set.
        /// </summary>
        public IfcTransportElementTypeEnum PredefinedType { get; private set; }

        /// <summary>
        /// Loads the base type values first, then the predefined type.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            string PredefinedType = row.Field<string>("PredefinedType");

            // Parsing is skipped for null or empty, leaving the enum default; a name not in the
            // enum throws.
            if (!String.IsNullOrEmpty(PredefinedType))
                this.PredefinedType = (IfcTransportElementTypeEnum)Enum.Parse(typeof(IfcTransportElementTypeEnum), PredefinedType);
        }
    }
}
