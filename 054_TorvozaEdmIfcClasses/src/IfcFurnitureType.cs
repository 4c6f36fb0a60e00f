/*
 * Adds an AssemblyPlace enum to furnishing types, parsed by name from the AssemblyPlace string
 * column.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcFurnitureType : IfcFurnishingElementType
    {

        #region Properties
        
        public IfcAssemblyPlaceEnum AssemblyPlace { get; private set; }

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iAssemblyPlace = row.Field<string>("AssemblyPlace");
            // A null or empty column leaves AssemblyPlace at its default, and an unknown name
            // makes Enum.Parse throw.
            if (!string.IsNullOrEmpty(iAssemblyPlace)) AssemblyPlace = (IfcAssemblyPlaceEnum) Enum.Parse(typeof(IfcAssemblyPlaceEnum), iAssemblyPlace);
        }
    }
}
