namespace Evrevel.Enterprise.Ifc
{
	/// <summary>
	/// An IFC object of the model: selectable, renderable and pointable.
	/// </summary>
	public interface IfcObject : SelectableObject, RenderableObject, PointableObject
	{
	}
}
