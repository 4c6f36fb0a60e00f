/*
 * Holds three nullable planar force components of a static structural load. They are stored in the
 * inherited Attributes table under their property names and read back by unboxing to Double?.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralLoadPlanarForce : IfcStructuralLoadStatic
	{
		public IfcPlanarForceMeasure PlanarForceX
		{
			get
			{
				// The getter and the setter must use the same key string, or a value that is
				// written will not read back.
				return (IfcPlanarForceMeasure)(Double?)Attributes["PlanarForceX"];
			}
			set
			{
				SetAttribute("PlanarForceX", (Double?)value);
			}
		}
		public IfcPlanarForceMeasure PlanarForceY
		{
			get
			{
				return (IfcPlanarForceMeasure)(Double?)Attributes["PlanarForceY"];
			}
			set
			{
				SetAttribute("PlanarForceY", (Double?)value);
			}
		}
		public IfcPlanarForceMeasure PlanarForceZ
		{
			get
			{
				return (IfcPlanarForceMeasure)(Double?)Attributes["PlanarForceZ"];
			}
			set
			{
				SetAttribute("PlanarForceZ", (Double?)value);
			}
		}
	}
} // Namespace
