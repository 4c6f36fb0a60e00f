/*
 * Adds a nullable warping moment to the single force, stored in the same Attributes table beside
 * the six inherited components.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralLoadSingleForceWarping : IfcStructuralLoadSingleForce
	{
		public IfcWarpingMomentMeasure WarpingMoment
		{
			get
			{
				return (IfcWarpingMomentMeasure)(Double?)Attributes["WarpingMoment"];
			}
			set
			{
				SetAttribute("WarpingMoment", (Double?)value);
			}
		}
	}
} // Namespace
