/*
 * Adds shear areas and plastic shape factors for each axis to the structural profile properties.
 * Each is nullable and kept under its own key in the shared Attributes table, alongside the
 * inherited section values.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralSteelProfileProperties : IfcStructuralProfileProperties
	{
		public IfcAreaMeasure ShearAreaZ
		{
			get
			{
				return (IfcAreaMeasure)(Double?)Attributes["ShearAreaZ"];
			}
			set
			{
				SetAttribute("ShearAreaZ", (Double?)value);
			}
		}
		public IfcAreaMeasure ShearAreaY
		{
			get
			{
				return (IfcAreaMeasure)(Double?)Attributes["ShearAreaY"];
			}
			set
			{
				SetAttribute("ShearAreaY", (Double?)value);
			}
		}
		public IfcPositiveRatioMeasure PlasticShapeFactorY
		{
			get
			{
				// Shape factors use the positive ratio measure type, and the getter applies no
				// range check before converting.
				return (IfcPositiveRatioMeasure)(Double?)Attributes["PlasticShapeFactorY"];
			}
			set
			{
				SetAttribute("PlasticShapeFactorY", (Double?)value);
			}
		}
		public IfcPositiveRatioMeasure PlasticShapeFactorZ
		{
			get
			{
				return (IfcPositiveRatioMeasure)(Double?)Attributes["PlasticShapeFactorZ"];
			}
			set
			{
				SetAttribute("PlasticShapeFactorZ", (Double?)value);
			}
		}
	}
} // Namespace
