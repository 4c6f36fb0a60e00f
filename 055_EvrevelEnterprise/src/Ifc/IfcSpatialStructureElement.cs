/*
 * IFC product that queries its children by type name string or generic type.
 */
namespace Evrevel.Enterprise.Ifc
{
	public interface IfcSpatialStructureElement : IfcProduct
	{
		ParametricObject[] GetChildrenByType(string typeName);

		T[] GetChildrenByType<T>();
	}
}
