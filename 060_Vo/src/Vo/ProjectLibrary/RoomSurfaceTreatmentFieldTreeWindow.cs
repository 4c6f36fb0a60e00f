using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Field Browser for Room Surface Treatments
	/// </summary>
	public class RoomSurfaceTreatmentFieldTreeWindow : FieldTreeWindow
	{
		// Same as default FieldTreeWindow but with own Dynamic Window Cache (determines identity)
		public RoomSurfaceTreatmentFieldTreeWindow(Vulcan.VO.Window oOwner, Project oProject, Vulcan.VO.Point oPoint, Vulcan.VO.Dimension oDimension, bool lBuildByType)
			: base(oOwner, oProject, oPoint, oDimension, oProject.RoomSurfaceTreatmentWindowCache, lBuildByType, null)
		{
			// The tree is built once the base constructor has finished, so the base is fully set
			// up first.
			BuildTreeView();
		}
	}
} // Vo.ProjectLibrary
