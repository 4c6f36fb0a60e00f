using System;
using System.Data;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A tendon is a cable-like and high-strength structural element embedded within concrete in order to apply prestressing forces to the concrete.
    /// </summary>
    ///  <remarks>
    /// During the construction of prestressed concrete, tendons help hold up the ducting before any concrete has been poured.
    /// Tendons are mostly used for resisting pure tension loads. Tendons are provided in the form of strands, ropes,
    /// rebars etc, if they are grouped into a bundle.
    /// </remarks>
    public class IfcTendon : IfcReinforcingElement
    {
        /// <summary>
        /// Identifies the type of tendon.
        /// </summary>
        public IfcTendonTypeEnum PredefinedType { get; private set; }

        /// <summary>
        /// NOTE: Number of bundled tendons is not part of the shape representation. 
        /// </summary>
        public IfcPositiveLengthMeasure NominalDiameter { get; private set; }

        /// <summary>
        /// The cross section area of the tendon. 
        /// </summary>
        public IfcAreaMeasure CrossSectionArea { get; private set; }

        /// <summary>
        /// The tension force that is applied to the tendon.
        /// </summary>
        public IfcForceMeasure TensionForce { get; private set; }

        /// <summary>
        /// NOTE: Defines (average) pre-stress to remain after loss. E.g. 1395000 kN/mm^2 for 9.5 mm
        /// low-relaxation seven-wire tendons.
        /// </summary>
        public IfcPressureMeasure PreStress { get; private set; }

        /// <summary>
        /// The coefficient of friction with
        /// respect to the tendon duct.
        /// </summary>
        public IfcNormalisedRatioMeasure FrictionCoefficient { get; private set; }

        /// <summary>
        /// NOTE: Extension at the tendon anchor at the introduction of the tension forces for which the tensioning forces is
        /// corrected. Value for bond type tendon should be zero.
        /// </summary>
        public IfcPositiveLengthMeasure AnchorageSlip { get; private set; }

        /// <summary>
        /// NOTE: Tendons may be bent, NominalDiameter does not consider the actual bent shape, but the
        ///  maximum curvature. (The minimum curvature radius is measured to the center of the tendon.)
        /// </summary>
        public IfcPositiveLengthMeasure MinCurvatureRadius { get; private set; }

        /// <summary>
        /// Loads the reinforcing-element values first, then the tendon type and its measures.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // A null or empty type leaves PredefinedType at the enum default; an unknown name
            // throws from Enum.Parse.
            string PredefinedType = row.Field<string>("PredefinedType");
            if (!String.IsNullOrEmpty(PredefinedType))
                this.PredefinedType = (IfcTendonTypeEnum)Enum.Parse(typeof(IfcTendonTypeEnum), PredefinedType);
            // The measures are read as decimal? so missing values reach the casts as null instead
            // of failing in Field.
            this.NominalDiameter = (IfcPositiveLengthMeasure) row.Field<decimal?>("NominalDiameter");
            this.CrossSectionArea = (IfcAreaMeasure) row.Field<decimal?>("CrossSectionArea");
            this.TensionForce = (IfcForceMeasure) row.Field<decimal?>("TensionForce");
            this.PreStress = (IfcPressureMeasure) row.Field<decimal?>("PreStress");
            // Friction is a normalised ratio, so a separate measure type is used rather than a
            // length or pressure.
            this.FrictionCoefficient = (IfcNormalisedRatioMeasure) row.Field<decimal?>("FrictionCoefficient");
            this.AnchorageSlip = (IfcPositiveLengthMeasure) row.Field<decimal?>("AnchorageSlip");
            this.MinCurvatureRadius = (IfcPositiveLengthMeasure) row.Field<decimal?>("MinCurvatureRadius");
        }
    }
}
