/*
 * Spatial structure elements collect every descendant of a given type by a recursive depth-first
 * walk of Children and return them as an array. EnterpriseIfcSite is the concrete site form.
 */
using System.Collections.Generic;
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	abstract class EnterpriseIfcSpatialStructureElement : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcSpatialStructureElement
	{
		public EnterpriseIfcSpatialStructureElement(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}

		/// <summary>
		/// typeName is matched against the names of the interfaces each descendant implements.
		/// </summary>
		public ParametricObject[] GetChildrenByType(string typeName)
		{
			List<ParametricObject> parametricObjects = new List<ParametricObject>();
			GetChildrenByType(typeName, parametricObjects);
			return parametricObjects.ToArray();
		}
		public T[] GetChildrenByType<T>()
		{
			List<T> parametricObjects = new List<T>();
			GetChildrenByType<T>(parametricObjects);
			return parametricObjects.ToArray();
		}
	}

	class EnterpriseIfcSite : EnterpriseIfcSpatialStructureElement, IfcSite
	{
		public EnterpriseIfcSite(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
