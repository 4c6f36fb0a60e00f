/*
 * Describes a temperature load as a constant change plus changes along Y and Z. Each is a nullable
 * value in the inherited Attributes table, keyed by property name.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralLoadTemperature : IfcStructuralLoadStatic
	{
		public IfcThermodynamicTemperatureMeasure DeltaT_Constant
		{
			get
			{
				// The underscore is part of the stored key, so the getter and setter must use the
				// identical string.
				return (IfcThermodynamicTemperatureMeasure)(Double?)Attributes["DeltaT_Constant"];
			}
			set
			{
				SetAttribute("DeltaT_Constant", (Double?)value);
			}
		}
		public IfcThermodynamicTemperatureMeasure DeltaT_Y
		{
			get
			{
				return (IfcThermodynamicTemperatureMeasure)(Double?)Attributes["DeltaT_Y"];
			}
			set
			{
				SetAttribute("DeltaT_Y", (Double?)value);
			}
		}
		public IfcThermodynamicTemperatureMeasure DeltaT_Z
		{
			get
			{
				return (IfcThermodynamicTemperatureMeasure)(Double?)Attributes["DeltaT_Z"];
			}
			set
			{
				SetAttribute("DeltaT_Z", (Double?)value);
			}
		}
	}
} // Namespace
