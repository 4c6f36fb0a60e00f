/*
 * Loads an element assembly's place and predefined type, both stored as enum names, after the
 * IfcElement columns are read.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcElementAssembly : IfcElement
    {
        public IfcAssemblyPlaceEnum AssemblyPlace { get; private set; }
        public IfcElementAssemblyTypeEnum PredefinedType { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            String pAssemblyPlace = row.Field<String>("AssemblyPlace");
            // A null or empty column leaves AssemblyPlace at its enum default, and an unknown name
            // makes Enum.Parse throw.
            if (!String.IsNullOrEmpty(pAssemblyPlace)) {
                this.AssemblyPlace = (IfcAssemblyPlaceEnum)Enum.Parse(typeof(IfcAssemblyPlaceEnum), pAssemblyPlace);
            }
            String pPredefinedType = row.Field<String>("PredefinedType");
            // The same rule applies to PredefinedType, so a bad name here throws after
            // AssemblyPlace has already been set.
            if (!String.IsNullOrEmpty(pPredefinedType)) {
                this.PredefinedType = (IfcElementAssemblyTypeEnum)Enum.Parse(typeof(IfcElementAssemblyTypeEnum), pPredefinedType);
            }
        }
        
    }
}
