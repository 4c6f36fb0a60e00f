/*
 * Abstract representation base for style models; only subclasses can be created.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public abstract class IfcStyleModel : IfcRepresentation
	{
		protected IfcStyleModel() : base() {}
	}
} // Namespace
