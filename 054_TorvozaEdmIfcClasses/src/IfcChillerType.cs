using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcEnergyConversionDeviceType) for ChillerType representation</summary>
    /// <remarks>ChillerType</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcChillerType : IfcEnergyConversionDeviceType
    {
        #region Attributes
        /// <summary>DISTRIBUTION TYPE DEFINITION (IfcChillerType): THE PREDEFINED TYPES OF CHILLER.</summary>
        /// <remarks>PredefinedType</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcChillerTypeEnum)</developers>
        public IfcChillerTypeEnum PredefinedType { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The energy conversion device type loader runs first, then the predefined type.
            base.LoadValues(row);

            string stringVal;
            stringVal = row.Field<string>("PredefinedType");
            // A null or empty value keeps the enum at its default.
            if (!String.IsNullOrEmpty(stringVal))
            {
                // An unknown member name makes Enum.Parse throw and stops loading this row.
                PredefinedType = (IfcChillerTypeEnum)Enum.Parse(typeof(IfcChillerTypeEnum), stringVal);
            }

        }
        #endregion Methods
    }
}
