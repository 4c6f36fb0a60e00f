/*
 * Exposes five profile measures, weight per length, perimeter, two plate thicknesses and
 * cross-section area, held as doubles in the inherited Attributes map. Each property converts
 * between its measure type and double?.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcGeneralProfileProperties
	public class IfcGeneralProfileProperties : IfcProfileProperties
	{
		public IfcMassPerLengthMeasure PhysicalWeight
		{
			get	
			{
				// Read by the same key the setter writes, after an unboxing cast to double?.
				return (IfcMassPerLengthMeasure)(System.Nullable<double>)Attributes["PhysicalWeight"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("PhysicalWeight",(System.Nullable<double>)value);
			}
		}
		public IfcPositiveLengthMeasure Perimeter
		{
			get	
			{
				return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["Perimeter"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("Perimeter",(System.Nullable<double>)value);
			}
		}
		public IfcPositiveLengthMeasure MinimumPlateThickness
		{
			get	
			{
				return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["MinimumPlateThickness"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("MinimumPlateThickness",(System.Nullable<double>)value);
			}
		}
		/// <summary>
		/// Minimum and maximum thickness are stored under separate keys and are not compared with
		/// each other.
		/// </summary>
		public IfcPositiveLengthMeasure MaximumPlateThickness
		{
			get	
			{
				return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["MaximumPlateThickness"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("MaximumPlateThickness",(System.Nullable<double>)value);
			}
		}
		public IfcAreaMeasure CrossSectionArea
		{
			get	
			{
				return (IfcAreaMeasure)(System.Nullable<double>)Attributes["CrossSectionArea"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("CrossSectionArea",(System.Nullable<double>)value);
			}
		}
	}
}
