namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// An IfcSystem of the model on the model server (its instance id, GlobalId, name and
	/// description), as the Midafen system it is linked to keeps it.
	/// </summary>
	public class IfcSystemObject : v
	{
		public IfcSystemObject(int nInstanceId, string cGUID, int nParentId, string cName, string cDescription, Project oProject)
			: base(nInstanceId, cGUID, nParentId, cName, cDescription, oProject)
		{
		}
	}
}
