/*
 * Describes a single static force as three force components and three torque components. Each is
 * nullable and kept in the inherited Attributes table under its property name.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralLoadSingleForce : IfcStructuralLoadStatic
	{
		public IfcForceMeasure ForceX
		{
			get
			{
				return (IfcForceMeasure)(Double?)Attributes["ForceX"];
			}
			set
			{
				SetAttribute("ForceX", (Double?)value);
			}
		}
		public IfcForceMeasure ForceY
		{
			get
			{
				return (IfcForceMeasure)(Double?)Attributes["ForceY"];
			}
			set
			{
				SetAttribute("ForceY", (Double?)value);
			}
		}
		public IfcForceMeasure ForceZ
		{
			get
			{
				return (IfcForceMeasure)(Double?)Attributes["ForceZ"];
			}
			set
			{
				SetAttribute("ForceZ", (Double?)value);
			}
		}
		public IfcTorqueMeasure MomentX
		{
			get
			{
				// Moments use torque measures but share the Double? storage of the forces. A value
				// written through a setter reads back through the getter only when both use the
				// same key string.
				return (IfcTorqueMeasure)(Double?)Attributes["MomentX"];
			}
			set
			{
				SetAttribute("MomentX", (Double?)value);
			}
		}
		public IfcTorqueMeasure MomentY
		{
			get
			{
				return (IfcTorqueMeasure)(Double?)Attributes["MomentY"];
			}
			set
			{
				SetAttribute("MomentY", (Double?)value);
			}
		}
		public IfcTorqueMeasure MomentZ
		{
			get
			{
				return (IfcTorqueMeasure)(Double?)Attributes["MomentZ"];
			}
			set
			{
				SetAttribute("MomentZ", (Double?)value);
			}
		}
	}
} // Namespace
