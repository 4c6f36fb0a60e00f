/*
 * Holds the cross-section values of a structural profile, such as inertia, torsion, warping,
 * shear, section moduli and centre of gravity. Every value is a nullable number kept in the
 * inherited Attributes table under its property name. Each is written as Double? and unboxed to
 * Double? before it is converted to its measure type, so the class holds no cached state and needs
 * no call order.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralProfileProperties : IfcGeneralProfileProperties
	{
		public IfcMomentOfInertiaMeasure TorsionalConstantX
		{
			get
			{
				// Unboxing an entry that holds a non-double, such as an int or a string, throws
				// InvalidCastException rather than converting it.
				return (IfcMomentOfInertiaMeasure)(Double?)Attributes["TorsionalConstantX"];
			}
			set
			{
				SetAttribute("TorsionalConstantX", (Double?)value);
			}
		}
		public IfcMomentOfInertiaMeasure MomentOfInertiaYZ
		{
			get
			{
				return (IfcMomentOfInertiaMeasure)(Double?)Attributes["MomentOfInertiaYZ"];
			}
			set
			{
				SetAttribute("MomentOfInertiaYZ", (Double?)value);
			}
		}
		public IfcMomentOfInertiaMeasure MomentOfInertiaY
		{
			get
			{
				return (IfcMomentOfInertiaMeasure)(Double?)Attributes["MomentOfInertiaY"];
			}
			set
			{
				SetAttribute("MomentOfInertiaY", (Double?)value);
			}
		}
		public IfcMomentOfInertiaMeasure MomentOfInertiaZ
		{
			get
			{
				return (IfcMomentOfInertiaMeasure)(Double?)Attributes["MomentOfInertiaZ"];
			}
			set
			{
				SetAttribute("MomentOfInertiaZ", (Double?)value);
			}
		}
		public IfcWarpingConstantMeasure WarpingConstant
		{
			get
			{
				// WarpingConstant has its own measure type, unlike the inertia terms above, but
				// uses the same Double? storage.
				return (IfcWarpingConstantMeasure)(Double?)Attributes["WarpingConstant"];
			}
			set
			{
				SetAttribute("WarpingConstant", (Double?)value);
			}
		}
		public IfcLengthMeasure ShearCentreZ
		{
			get
			{
				// ShearCentreZ is declared before ShearCentreY; the order does not matter, because
				// each value is found by its key.
				return (IfcLengthMeasure)(Double?)Attributes["ShearCentreZ"];
			}
			set
			{
				SetAttribute("ShearCentreZ", (Double?)value);
			}
		}
		public IfcLengthMeasure ShearCentreY
		{
			get
			{
				return (IfcLengthMeasure)(Double?)Attributes["ShearCentreY"];
			}
			set
			{
				SetAttribute("ShearCentreY", (Double?)value);
			}
		}
		public IfcAreaMeasure ShearDeformationAreaZ
		{
			get
			{
				// The shear deformation areas use area measures. The steel subclass adds separate
				// ShearAreaY and ShearAreaZ entries under different keys.
				return (IfcAreaMeasure)(Double?)Attributes["ShearDeformationAreaZ"];
			}
			set
			{
				SetAttribute("ShearDeformationAreaZ", (Double?)value);
			}
		}
		public IfcAreaMeasure ShearDeformationAreaY
		{
			get
			{
				return (IfcAreaMeasure)(Double?)Attributes["ShearDeformationAreaY"];
			}
			set
			{
				SetAttribute("ShearDeformationAreaY", (Double?)value);
			}
		}
		public IfcSectionModulusMeasure MaximumSectionModulusY
		{
			get
			{
				// The maximum and minimum moduli for each axis are separate entries, and nothing
				// here relates one to the other.
				return (IfcSectionModulusMeasure)(Double?)Attributes["MaximumSectionModulusY"];
			}
			set
			{
				SetAttribute("MaximumSectionModulusY", (Double?)value);
			}
		}
		public IfcSectionModulusMeasure MinimumSectionModulusY
		{
			get
			{
				return (IfcSectionModulusMeasure)(Double?)Attributes["MinimumSectionModulusY"];
			}
			set
			{
				SetAttribute("MinimumSectionModulusY", (Double?)value);
			}
		}
		public IfcSectionModulusMeasure MaximumSectionModulusZ
		{
			get
			{
				return (IfcSectionModulusMeasure)(Double?)Attributes["MaximumSectionModulusZ"];
			}
			set
			{
				SetAttribute("MaximumSectionModulusZ", (Double?)value);
			}
		}
		public IfcSectionModulusMeasure MinimumSectionModulusZ
		{
			get
			{
				return (IfcSectionModulusMeasure)(Double?)Attributes["MinimumSectionModulusZ"];
			}
			set
			{
				SetAttribute("MinimumSectionModulusZ", (Double?)value);
			}
		}
		public IfcSectionModulusMeasure TorsionalSectionModulus
		{
			get
			{
				// TorsionalSectionModulus reuses the section modulus measure type but has its own
				// key.
				return (IfcSectionModulusMeasure)(Double?)Attributes["TorsionalSectionModulus"];
			}
			set
			{
				SetAttribute("TorsionalSectionModulus", (Double?)value);
			}
		}
		public IfcLengthMeasure CentreOfGravityInX
		{
			get
			{
				return (IfcLengthMeasure)(Double?)Attributes["CentreOfGravityInX"];
			}
			set
			{
				SetAttribute("CentreOfGravityInX", (Double?)value);
			}
		}
		public IfcLengthMeasure CentreOfGravityInY
		{
			get
			{
				return (IfcLengthMeasure)(Double?)Attributes["CentreOfGravityInY"];
			}
			set
			{
				SetAttribute("CentreOfGravityInY", (Double?)value);
			}
		}
	}
} // Namespace
