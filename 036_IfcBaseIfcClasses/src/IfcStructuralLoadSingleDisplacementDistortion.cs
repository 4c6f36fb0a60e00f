/*
 * Extends the single displacement with one nullable curvature value, stored by name in the same
 * Attributes table.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralLoadSingleDisplacementDistortion : IfcStructuralLoadSingleDisplacement
	{
		public IfcCurvatureMeasure Distortion
		{
			get
			{
				return (IfcCurvatureMeasure)(Double?)Attributes["Distortion"];
			}
			set
			{
				SetAttribute("Distortion", (Double?)value);
			}
		}
	}
} // Namespace
