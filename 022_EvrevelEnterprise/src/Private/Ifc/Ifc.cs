/*
 * Pairs IFC entity interfaces with the shared EnterpriseIfcProduct implementation through internal
 * classes. Each constructor only passes the instance and id to its base, so behaviour comes from
 * the base chain. The reinforcing types stack three levels deep: bar on element on building
 * element component. A bar therefore also satisfies both ancestor interfaces. Only the abstract
 * spatial structure element adds code of its own: two lookups that collect matching children into
 * a new list and return it as an array.
 */
using System.Collections.Generic;

using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcFlowSegment                 : EnterpriseIfcProduct, IfcFlowSegment
	{
		public EnterpriseIfcFlowSegment(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}

	internal class EnterpriseIfcBuildingElementComponent    : EnterpriseIfcProduct, IfcBuildingElementComponent
	{
		public EnterpriseIfcBuildingElementComponent(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}

	internal class PIfcReinforcingElement                   : EnterpriseIfcBuildingElementComponent, IfcReinforcingElement
	{
		public PIfcReinforcingElement(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}

	internal class PIfcReinforcingBar                       : PIfcReinforcingElement, IfcReinforcingBar
	{
		public PIfcReinforcingBar(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}

	internal class EnterpriseIfcStair                       : EnterpriseIfcProduct, IfcStair
	{
		public EnterpriseIfcStair(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}

	internal abstract class EnterpriseIfcSpatialStructureElement : EnterpriseIfcProduct, IfcSpatialStructureElement
	{
		public EnterpriseIfcSpatialStructureElement(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}

		/// <summary>
		/// Fills a new list with children matched by type name through the list-filling overload,
		/// then copies it to an array. When nothing is added, the result is an empty array, never
		/// null.
		/// </summary>
		public ParametricObject[] GetChildrenByType(string typeName)
		{
			List<ParametricObject>  parametricObjects = new List<ParametricObject>();

			GetChildrenByType(typeName, parametricObjects);
			return parametricObjects.ToArray();
		}

		/// <summary>
		/// Generic form of the same lookup: the generic overload fills the accumulator, which is
		/// then returned as an array, so callers get typed results without casting.
		/// </summary>
		public T[] GetChildrenByType<T>()
		{
			List<T> accumulator = new List<T>();

			GetChildrenByType<T>(accumulator);
			return accumulator.ToArray();
		}
	}

	internal class EnterpriseIfcPlate                        : EnterpriseIfcProduct, IfcPlate
	{
		public EnterpriseIfcPlate(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}

	internal class EnterpriseIfcEnergyConversionDevice      : EnterpriseIfcProduct, IfcEnergyConversionDevice
	{
		public EnterpriseIfcEnergyConversionDevice(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}

	internal class EnterpriseIfcFlowMovingDevice            : EnterpriseIfcProduct, IfcFlowMovingDevice
	{
		public EnterpriseIfcFlowMovingDevice(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}

	internal class EnterpriseIfcVirtualElement              : EnterpriseIfcProduct, IfcVirtualElement
	{
		public EnterpriseIfcVirtualElement(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
