/*
 * Adds a PredefinedType enum to the building element, parsed by name from the PredefinedType
 * string column.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcFooting : IfcBuildingElement
    {

        #region Properties
        
        public IfcFootingTypeEnum PredefinedType { get; private set; }

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iPredefinedType = row.Field<string>("PredefinedType");
            // Enum.Parse is case-sensitive here and throws for a name that is not in
            // IfcFootingTypeEnum. A null or empty column keeps the enum's default value.
            if (!string.IsNullOrEmpty(iPredefinedType)) PredefinedType = (IfcFootingTypeEnum) Enum.Parse(typeof(IfcFootingTypeEnum), iPredefinedType);
        }
    }
}
