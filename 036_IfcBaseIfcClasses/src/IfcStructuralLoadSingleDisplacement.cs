/*
 * Describes a prescribed single displacement as three translations in length units and three
 * rotations as plane angles. Each is a nullable value kept in the inherited Attributes table by
 * property name and unboxed to Double? on read.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralLoadSingleDisplacement : IfcStructuralLoadStatic
	{
		public IfcLengthMeasure DisplacementX
		{
			get
			{
				return (IfcLengthMeasure)(Double?)Attributes["DisplacementX"];
			}
			set
			{
				SetAttribute("DisplacementX", (Double?)value);
			}
		}
		public IfcLengthMeasure DisplacementY
		{
			get
			{
				return (IfcLengthMeasure)(Double?)Attributes["DisplacementY"];
			}
			set
			{
				SetAttribute("DisplacementY", (Double?)value);
			}
		}
		public IfcLengthMeasure DisplacementZ
		{
			get
			{
				return (IfcLengthMeasure)(Double?)Attributes["DisplacementZ"];
			}
			set
			{
				SetAttribute("DisplacementZ", (Double?)value);
			}
		}
		public IfcPlaneAngleMeasure RotationalDisplacementRX
		{
			get
			{
				// Rotations follow the same Double? path as the translations. The key string, not
				// the property name, decides which entry is read, so each get and set pair must
				// keep matching strings.
				return (IfcPlaneAngleMeasure)(Double?)Attributes["RotationalDisplacementRX"];
			}
			set
			{
				SetAttribute("RotationalDisplacementRX", (Double?)value);
			}
		}
		public IfcPlaneAngleMeasure RotationalDisplacementRY
		{
			get
			{
				return (IfcPlaneAngleMeasure)(Double?)Attributes["RotationalDisplacementRY"];
			}
			set
			{
				SetAttribute("RotationalDisplacementRY", (Double?)value);
			}
		}
		public IfcPlaneAngleMeasure RotationalDisplacementRZ
		{
			get
			{
				return (IfcPlaneAngleMeasure)(Double?)Attributes["RotationalDisplacementRZ"];
			}
			set
			{
				SetAttribute("RotationalDisplacementRZ", (Double?)value);
			}
		}
	}
} // Namespace
