/*
 * Loads an environmental impact value's type label, category enum and user-defined category label
 * from one row, after IfcAppliedValue has read its columns.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcEnvironmentalImpactValue : IfcAppliedValue
    {
        public IfcLabel ImpactType { get; private set; }
        public IfcEnvironmentalImpactCategoryEnum Category { get; private set; }
        public IfcLabel UserDefinedCategory { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            this.ImpactType = row.Field<String>("ImpactType");
            String pCategory = row.Field<String>("Category");
            // A blank Category leaves the enum at its default, and a name the enum lacks makes
            // Enum.Parse throw, so UserDefinedCategory is never read.
            if (!String.IsNullOrEmpty(pCategory)) {
                this.Category = (IfcEnvironmentalImpactCategoryEnum)Enum.Parse(typeof(IfcEnvironmentalImpactCategoryEnum), pCategory);
            }
            // Read as a plain string no matter which category was parsed.
            this.UserDefinedCategory = row.Field<String>("UserDefinedCategory");
        }
        
    }
}
