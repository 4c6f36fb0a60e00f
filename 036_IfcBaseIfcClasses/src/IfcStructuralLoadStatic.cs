/*
 * Abstract base for static loads; the protected constructor allows creation only through
 * subclasses.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public abstract class IfcStructuralLoadStatic : IfcStructuralLoad
	{
		protected IfcStructuralLoadStatic() : base() {}
	}
} // Namespace
