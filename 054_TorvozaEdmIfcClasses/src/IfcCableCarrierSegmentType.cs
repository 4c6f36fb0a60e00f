using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcFlowSegmentType) for CableCarrierSegmentType representation</summary>
    /// <remarks>CableCarrierSegmentType</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCableCarrierSegmentType : IfcFlowSegmentType
    {
        #region Attributes
        /// <summary>DISTRIBUTION TYPE DEFINITION (IfcCableCarrierSegmentType): THE PREDEFINED TYPES OF CABLE CARRIER SEGMENT.</summary>
        /// <remarks>PredefinedType</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcCableCarrierSegmentTypeEnum)</developers>
        public IfcCableCarrierSegmentTypeEnum PredefinedType { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The flow segment type loader runs first, then this class's predefined type.
            base.LoadValues(row);

            string stringVal;
            stringVal = row.Field<string>("PredefinedType");
            // A null or empty value keeps the enum at its default.
            if (!String.IsNullOrEmpty(stringVal))
            {
                // Text that matches no member name makes Enum.Parse throw.
                PredefinedType = (IfcCableCarrierSegmentTypeEnum)Enum.Parse(typeof(IfcCableCarrierSegmentTypeEnum), stringVal);
            }

        }
        #endregion Methods
    }
}
