/*
 * Exposes molecular weight, porosity and mass density, each held as a double under its own key in
 * the inherited Attributes map and converted to and from a measure type through double?.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcGeneralMaterialProperties
	public class IfcGeneralMaterialProperties : IfcMaterialProperties
	{
		public IfcMolecularWeightMeasure MolecularWeight
		{
			get	
			{
				return (IfcMolecularWeightMeasure)(System.Nullable<double>)Attributes["MolecularWeight"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("MolecularWeight",(System.Nullable<double>)value);
			}
		}
		/// <summary>
		/// Any double the measure converts to is stored here; this class checks no range.
		/// </summary>
		public IfcNormalisedRatioMeasure Porosity
		{
			get	
			{
				return (IfcNormalisedRatioMeasure)(System.Nullable<double>)Attributes["Porosity"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("Porosity",(System.Nullable<double>)value);
			}
		}

		public IfcMassDensityMeasure MassDensity
		{
			get	
			{
				return (IfcMassDensityMeasure)(System.Nullable<double>)Attributes["MassDensity"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("MassDensity",(System.Nullable<double>)value);
			}
		}
	}
}
