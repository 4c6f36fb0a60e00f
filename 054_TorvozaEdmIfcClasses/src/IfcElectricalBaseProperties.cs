/*
 * Loads electrical ratings into an energy property set: a current-type enum, six decimal measures
 * and the integer InputPhase. Each comes from a column of the same name, after IfcEnergyProperties
 * has read its own columns.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcElectricalBaseProperties : IfcEnergyProperties
    {
        public IfcElectricCurrentEnum ElectricCurrentType { get; private set; }
        public IfcElectricVoltageMeasure InputVoltage { get; private set; }
        public IfcFrequencyMeasure InputFrequency { get; private set; }
        public IfcElectricCurrentMeasure FullLoadCurrent { get; private set; }
        public IfcElectricCurrentMeasure MinimumCircuitCurrent { get; private set; }
        public IfcPowerMeasure MaximumPowerInput { get; private set; }
        public IfcPowerMeasure RatedPowerInput { get; private set; }
        public Int32? InputPhase { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            String pElectricCurrentType = row.Field<String>("ElectricCurrentType");
            // A null or empty column keeps the enum default, and a name the enum does not define
            // makes Enum.Parse throw before any measure is read.
            if (!String.IsNullOrEmpty(pElectricCurrentType)) {
                this.ElectricCurrentType = (IfcElectricCurrentEnum)Enum.Parse(typeof(IfcElectricCurrentEnum), pElectricCurrentType);
            }
            // Each Field<Decimal?> read gives null for DBNull and is assigned through the measure
            // type's implicit conversion from Decimal?.
            this.InputVoltage = row.Field<Decimal?>("InputVoltage");
            this.InputFrequency = row.Field<Decimal?>("InputFrequency");
            this.FullLoadCurrent = row.Field<Decimal?>("FullLoadCurrent");
            this.MinimumCircuitCurrent = row.Field<Decimal?>("MinimumCircuitCurrent");
            this.MaximumPowerInput = row.Field<Decimal?>("MaximumPowerInput");
            this.RatedPowerInput = row.Field<Decimal?>("RatedPowerInput");
            // Read as Int32?, so a column holding another numeric type makes Field throw
            // InvalidCastException rather than convert it.
            this.InputPhase = row.Field<Int32?>("InputPhase");
        }
        
    }
}
