/*
 * Holds a profile's structural section values read from one data row: torsional constant, moments
 * of inertia, warping constant, shear centre, shear deformation areas, section moduli and centre
 * of gravity. The general profile columns load first. Each value is then fetched as a nullable
 * decimal from the column that bears the property's name and converted to its measure type. The
 * setters are private, so these values change only through LoadValues.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcStructuralProfileProperties : IfcGeneralProfileProperties
    {
        public IfcMomentOfInertiaMeasure TorsionalConstantX { get; private set; }

        public IfcMomentOfInertiaMeasure MomentOfInertiaYZ { get; private set; }

        public IfcMomentOfInertiaMeasure MomentOfInertiaY { get; private set; }

        public IfcMomentOfInertiaMeasure MomentOfInertiaZ { get; private set; }

        public IfcWarpingConstantMeasure WarpingConstant { get; private set; }

        public IfcLengthMeasure ShearCentreZ { get; private set; }

        public IfcLengthMeasure ShearCentreY { get; private set; }

        public IfcAreaMeasure ShearDeformationAreaZ { get; private set; }

        public IfcAreaMeasure ShearDeformationAreaY { get; private set; }

        public IfcSectionModulusMeasure MaximumSectionModulusY { get; private set; }

        public IfcSectionModulusMeasure MinimumSectionModulusY { get; private set; }

        public IfcSectionModulusMeasure MaximumSectionModulusZ { get; private set; }

        public IfcSectionModulusMeasure MinimumSectionModulusZ { get; private set; }

        public IfcSectionModulusMeasure TorsionalSectionModulus { get; private set; }

        public IfcLengthMeasure CentreOfGravityInX { get; private set; }

        public IfcLengthMeasure CentreOfGravityInY { get; private set; }

        /// <summary>
        /// Unlike the enum and key columns, none of these values is guarded by a null check; all
        /// sixteen columns are assigned on every call.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // Field<decimal?> turns a DBNull cell into null instead of throwing, so an empty
            // column reaches the measure conversion as a null decimal and does not fail at the
            // read.
            TorsionalConstantX = (IfcMomentOfInertiaMeasure)row.Field<decimal?>("TorsionalConstantX");
            MomentOfInertiaYZ = (IfcMomentOfInertiaMeasure)row.Field<decimal?>("MomentOfInertiaYZ");
            MomentOfInertiaY = (IfcMomentOfInertiaMeasure)row.Field<decimal?>("MomentOfInertiaY");
            MomentOfInertiaZ = (IfcMomentOfInertiaMeasure)row.Field<decimal?>("MomentOfInertiaZ");
            WarpingConstant = (IfcWarpingConstantMeasure)row.Field<decimal?>("WarpingConstant");
            ShearCentreZ = (IfcLengthMeasure)row.Field<decimal?>("ShearCentreZ");
            ShearCentreY = (IfcLengthMeasure)row.Field<decimal?>("ShearCentreY");
            ShearDeformationAreaZ = (IfcAreaMeasure)row.Field<decimal?>("ShearDeformationAreaZ");
            ShearDeformationAreaY = (IfcAreaMeasure)row.Field<decimal?>("ShearDeformationAreaY");
            // Section moduli come in maximum and minimum pairs per axis, read Y then Z. The lookup
            // is by column name, so each column must be named exactly like its property, and a
            // column absent from the table makes Field throw.
            MaximumSectionModulusY = (IfcSectionModulusMeasure)row.Field<decimal?>("MaximumSectionModulusY");
            MinimumSectionModulusY = (IfcSectionModulusMeasure)row.Field<decimal?>("MinimumSectionModulusY");
            MaximumSectionModulusZ = (IfcSectionModulusMeasure)row.Field<decimal?>("MaximumSectionModulusZ");
            MinimumSectionModulusZ = (IfcSectionModulusMeasure)row.Field<decimal?>("MinimumSectionModulusZ");
            TorsionalSectionModulus = (IfcSectionModulusMeasure)row.Field<decimal?>("TorsionalSectionModulus");
            CentreOfGravityInX = (IfcLengthMeasure)row.Field<decimal?>("CentreOfGravityInX");
            CentreOfGravityInY = (IfcLengthMeasure)row.Field<decimal?>("CentreOfGravityInY");
        }
    }
}
