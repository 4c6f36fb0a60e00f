/*
 * Structural connection at a point, adding no members to its base.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralPointConnection : IfcStructuralConnection
	{
	}
} // Namespace
