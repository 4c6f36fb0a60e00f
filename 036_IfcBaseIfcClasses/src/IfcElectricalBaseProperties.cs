/*
 * Records an element's electrical supply characteristics as energy properties: a current kind plus
 * voltage, frequency, current, power and phase values. All of them sit in the inherited Attributes
 * table under their property names. The measures unbox from double and the phase unboxes from int.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcElectricalBaseProperties : IfcEnergyProperties {
   public IfcElectricCurrentEnum?  ElectricCurrentType {
      get {
         object attr = Attributes["ElectricCurrentType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcElectricCurrentEnum), attr)) return (IfcElectricCurrentEnum)Enum.Parse(typeof(IfcElectricCurrentEnum), (string)attr);
         if (attr is IfcElectricCurrentEnum) return (IfcElectricCurrentEnum)attr;
         // Returning null rather than a default member lets callers tell a missing or unrecognised
         // current type from a real one. A lowercase or numeric string also ends up here.
         return null;
      }
      set { SetAttribute<IfcElectricCurrentEnum?>("ElectricCurrentType", value); }
   }
   public IfcElectricVoltageMeasure  InputVoltage {
      // Each measure needs an exact boxed double; a stored int would throw InvalidCastException
      // during unboxing.
      get { return (IfcElectricVoltageMeasure)(double?)Attributes["InputVoltage"]; }
      set { SetAttribute<double?>("InputVoltage", value); }
   }
   public IfcFrequencyMeasure  InputFrequency {
      get { return (IfcFrequencyMeasure)(double?)Attributes["InputFrequency"]; }
      set { SetAttribute<double?>("InputFrequency", value); }
   }
   public IfcElectricCurrentMeasure  FullLoadCurrent {
      get { return (IfcElectricCurrentMeasure)(double?)Attributes["FullLoadCurrent"]; }
      set { SetAttribute<double?>("FullLoadCurrent", value); }
   }
   public IfcElectricCurrentMeasure  MinimumCircuitCurrent {
      get { return (IfcElectricCurrentMeasure)(double?)Attributes["MinimumCircuitCurrent"]; }
      set { SetAttribute<double?>("MinimumCircuitCurrent", value); }
   }
   public IfcPowerMeasure  MaximumPowerInput {
      get { return (IfcPowerMeasure)(double?)Attributes["MaximumPowerInput"]; }
      set { SetAttribute<double?>("MaximumPowerInput", value); }
   }
   public IfcPowerMeasure  RatedPowerInput {
      get { return (IfcPowerMeasure)(double?)Attributes["RatedPowerInput"]; }
      set { SetAttribute<double?>("RatedPowerInput", value); }
   }
   public int?  InputPhase {
      // InputPhase unboxes as int?, so a value stored as a long or double would throw
      // InvalidCastException instead of converting.
      get { return (int?)Attributes["InputPhase"]; }
      set { SetAttribute<int?>("InputPhase", value); }
   }
}
}
