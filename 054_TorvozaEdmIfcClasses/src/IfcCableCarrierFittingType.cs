using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcFlowFittingType) for CableCarrierFittingType representation</summary>
    /// <remarks>CableCarrierFittingType</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCableCarrierFittingType : IfcFlowFittingType
    {
        #region Attributes
        /// <summary>DISTRIBUTION TYPE DEFINITION (IfcCableCarrierFittingType): THE PREDEFINED TYPES OF CABLE CARRIER FITTING ELEMENTS.</summary>
        /// <remarks>PredefinedType</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcCableCarrierFittingTypeEnum)</developers>
        public IfcCableCarrierFittingTypeEnum PredefinedType { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The distribution type loader runs first, then the predefined type is read.
            base.LoadValues(row);

            string stringVal;
            stringVal = row.Field<string>("PredefinedType");
            // A null or empty value leaves the enum at its default.
            if (!String.IsNullOrEmpty(stringVal))
            {
                // Text that matches no member of the enum makes Enum.Parse throw and stops loading
                // this row.
                PredefinedType = (IfcCableCarrierFittingTypeEnum)Enum.Parse(typeof(IfcCableCarrierFittingTypeEnum), stringVal);
            }

        }
        #endregion Methods
    }
}
