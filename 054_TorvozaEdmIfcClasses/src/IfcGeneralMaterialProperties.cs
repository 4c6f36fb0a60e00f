using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcGeneralMaterialProperties : IfcMaterialProperties
    {

        #region Properties
        
        /// <summary>
        /// Molecular weight of the material.
        /// </summary>
        public IfcMolecularWeightMeasure MolecularWeight { get; private set; }

        /// <summary>
        /// The ratio of the volume of voids to the total volume of the material.
        /// </summary>
        public IfcNormalisedRatioMeasure Porosity { get; private set; }

        /// <summary>
        /// The mass per unit volume.
        /// </summary>
        public IfcMassDensityMeasure MassDensity { get; private set; }

        #endregion

        /// <summary>
        /// Reads three optional values after the base material properties; a null column passes
        /// null into its measure conversion.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            MolecularWeight = row.Field<decimal?>("MolecularWeight");
            // Porosity is taken as stored; a value outside the normalised ratio range is not
            // rejected here.
            Porosity = row.Field<decimal?>("Porosity");
            MassDensity = row.Field<decimal?>("MassDensity");
        }
    }
}
