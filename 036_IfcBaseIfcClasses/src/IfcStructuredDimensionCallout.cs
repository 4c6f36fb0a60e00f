/*
 * Draughting callout for structured dimensions, with no members of its own.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuredDimensionCallout : IfcDraughtingCallout
	{
	}
} // Namespace
