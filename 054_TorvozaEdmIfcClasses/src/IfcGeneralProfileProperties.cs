using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcGeneralProfileProperties : IfcProfileProperties
    {

        #region Properties
        
        /// <summary>
        /// Weight of a profile per unit length.
        /// </summary>
        public IfcMassPerLengthMeasure PhysicalWeight { get; private set; }

        /// <summary>
        /// Perimeter length of a section.
        /// </summary>
        public IfcPositiveLengthMeasure Perimeter { get; private set; }

        /// <summary>
        /// Minimum thickness of the plate or sheet used to fabricate the profile section.
        /// </summary>
        public IfcPositiveLengthMeasure MinimumPlateThickness { get; private set; }

        /// <summary>
        /// Maximum thickness of the plate or sheet used to fabricate the profile section.
        /// </summary>
        public IfcPositiveLengthMeasure MaximumPlateThickness { get; private set; }

        /// <summary>
        /// The area of the cross section.
        /// </summary>
        public IfcAreaMeasure CrossSectionArea { get; private set; }

        #endregion

        /// <summary>
        /// Reads the base name and definition first, then five optional section values. Each is a
        /// nullable decimal, so a null column passes null into its measure conversion rather than
        /// zero.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            PhysicalWeight = row.Field<decimal?>("PhysicalWeight");
            Perimeter = row.Field<decimal?>("Perimeter");
            // Minimum and maximum plate thickness are read independently; their order is not
            // checked, so the minimum may exceed the maximum.
            MinimumPlateThickness = row.Field<decimal?>("MinimumPlateThickness");
            MaximumPlateThickness = row.Field<decimal?>("MaximumPlateThickness");
            // Read as stored, not derived from the profile definition, so it may not agree with
            // that geometry.
            CrossSectionArea = row.Field<decimal?>("CrossSectionArea");
        }
    }
}
