/*
 * IFC product with a Guid, its Project, a settable Cullable flag and two AABB extents.
 */
namespace Evrevel.Enterprise.Ifc
{
	using Math;

	public interface IfcProduct : IfcObject
	{
		string Guid { get; }

		Project GetProject();		

		bool Cullable { get; set; }

		AABB Extents { get; }

		AABB ExtentsInScreenXY { get; }
	}
}
