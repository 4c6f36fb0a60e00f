/*
 * Structural connection across a surface, adding no members to its base.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralSurfaceConnection : IfcStructuralConnection
	{
	}
} // Namespace
