/*
 * Reads an energy sequence enum and a free-text sequence label for an energy property set, after
 * the property set definition columns.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcEnergyProperties : IfcPropertySetDefinition
    {
        public IfcEnergySequenceEnum EnergySequence { get; private set; }
        public IfcLabel UserDefinedEnergySequence { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            String pEnergySequence = row.Field<String>("EnergySequence");
            // A null or empty column keeps the enum default, and a name not in the enum makes
            // Enum.Parse throw before the label is read.
            if (!String.IsNullOrEmpty(pEnergySequence)) {
                this.EnergySequence = (IfcEnergySequenceEnum)Enum.Parse(typeof(IfcEnergySequenceEnum), pEnergySequence);
            }
            this.UserDefinedEnergySequence = row.Field<String>("UserDefinedEnergySequence");
        }
        
    }
}
