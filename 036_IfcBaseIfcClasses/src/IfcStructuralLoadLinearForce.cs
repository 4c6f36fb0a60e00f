/*
 * Exposes six nullable linear force and linear moment components of a static structural load. Each
 * component is kept in the inherited Attributes table under a key equal to its property name.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralLoadLinearForce : IfcStructuralLoadStatic
	{
		public IfcLinearForceMeasure LinearForceX
		{
			get
			{
				// The stored object is unboxed to Double? before it is converted to the measure
				// type. By C# unboxing rules a null entry gives a null Double?, and a stored value
				// of any type other than double throws InvalidCastException.
				return (IfcLinearForceMeasure)(Double?)Attributes["LinearForceX"];
			}
			set
			{
				// The setter passes a Double?, which is the same shape that the getter unboxes.
				SetAttribute("LinearForceX", (Double?)value);
			}
		}
		public IfcLinearForceMeasure LinearForceY
		{
			get
			{
				return (IfcLinearForceMeasure)(Double?)Attributes["LinearForceY"];
			}
			set
			{
				SetAttribute("LinearForceY", (Double?)value);
			}
		}
		public IfcLinearForceMeasure LinearForceZ
		{
			get
			{
				return (IfcLinearForceMeasure)(Double?)Attributes["LinearForceZ"];
			}
			set
			{
				SetAttribute("LinearForceZ", (Double?)value);
			}
		}
		public IfcLinearMomentMeasure LinearMomentX
		{
			get
			{
				return (IfcLinearMomentMeasure)(Double?)Attributes["LinearMomentX"];
			}
			set
			{
				SetAttribute("LinearMomentX", (Double?)value);
			}
		}
		public IfcLinearMomentMeasure LinearMomentY
		{
			get
			{
				return (IfcLinearMomentMeasure)(Double?)Attributes["LinearMomentY"];
			}
			set
			{
				SetAttribute("LinearMomentY", (Double?)value);
			}
		}
		public IfcLinearMomentMeasure LinearMomentZ
		{
			get
			{
				return (IfcLinearMomentMeasure)(Double?)Attributes["LinearMomentZ"];
			}
			set
			{
				SetAttribute("LinearMomentZ", (Double?)value);
			}
		}
	}
} // Namespace
