/*
 * Abstract geometric surface base that also implements two selection interfaces; only subclasses
 * can be created.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public abstract class IfcSurface : IfcGeometricRepresentationItem, IfcGeometricSetSelect, IfcSurfaceOrFaceSurface
	{
		protected IfcSurface() : base() {}
	}
} // Namespace
