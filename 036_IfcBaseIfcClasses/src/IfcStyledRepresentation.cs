/*
 * Styled representation with no members of its own beyond its bases.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStyledRepresentation : IfcStyleModel
	{
	}
} // Namespace
