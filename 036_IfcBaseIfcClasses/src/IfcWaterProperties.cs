/*
 * Exposes water quality values as typed properties backed by the Attributes store: IsPotable as a
 * nullable bool and six numeric measures, each kept as a nullable double under its property name.
 * The class has no fields or LoadValues of its own, so every value is read and written through
 * Attributes.
 */
using Ifc.Base.IfcSchema;

namespace Ifc.Base.IfcClasses {
    public class IfcWaterProperties : IfcMaterialProperties {
        public bool? IsPotable {
            get {
                // Unboxing to bool? accepts a boxed bool or null, which yields no value.
                return (bool?)Attributes["IsPotable"];
            }
            set {
                this.SetAttribute<bool?>("IsPotable", value);
            }
        }
        public IfcIonConcentrationMeasure Hardness {
            get {
                // Hardness, alkalinity and acidity share IfcIonConcentrationMeasure; the stored
                // double? is unboxed first and then converted.
                return (IfcIonConcentrationMeasure)(double?)Attributes["Hardness"];
            }
            set {
                this.SetAttribute<double?>("Hardness", (double?)value);
            }
        }
        public IfcIonConcentrationMeasure AlkalinityConcentration {
            get {
                return (IfcIonConcentrationMeasure)(double?)Attributes["AlkalinityConcentration"];
            }
            set {
                this.SetAttribute<double?>("AlkalinityConcentration", (double?)value);
            }
        }
        public IfcIonConcentrationMeasure AcidityConcentration {
            get {
                return (IfcIonConcentrationMeasure)(double?)Attributes["AcidityConcentration"];
            }
            set {
                this.SetAttribute<double?>("AcidityConcentration", (double?)value);
            }
        }
        /// <summary>
        /// ImpuritiesContent and DissolvedSolidsContent both use IfcNormalisedRatioMeasure, while
        /// PHLevel uses its own measure type.
        /// </summary>
        public IfcNormalisedRatioMeasure ImpuritiesContent {
            get {
                return (IfcNormalisedRatioMeasure)(double?)Attributes["ImpuritiesContent"];
            }
            set {
                this.SetAttribute<double?>("ImpuritiesContent", (double?)value);
            }
        }
        public IfcPHMeasure PHLevel {
            get {
                return (IfcPHMeasure)(double?)Attributes["PHLevel"];
            }
            set {
                this.SetAttribute<double?>("PHLevel", (double?)value);
            }
        }
        public IfcNormalisedRatioMeasure DissolvedSolidsContent {
            get {
                return (IfcNormalisedRatioMeasure)(double?)Attributes["DissolvedSolidsContent"];
            }
            set {
                this.SetAttribute<double?>("DissolvedSolidsContent", (double?)value);
            }
        }
    }
}
