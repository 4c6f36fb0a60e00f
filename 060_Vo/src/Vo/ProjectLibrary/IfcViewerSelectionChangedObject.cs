using Vulcan;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// What the IFC viewer reports as selected (IfcViewerWindow.GuidSelected): the object's GUID, and
	/// its IFC type as its name ("IFCSPACE"), as the windows that listen read them.
	/// </summary>
	public class IfcViewerSelectionChangedObject : Torvoza.Galtenix.Classes.IfcRoot
	{
		public IfcViewerSelectionChangedObject(params __Usual[] args)
			: base(0, VulcanRTFuncs.Functions.AsString(args.Length > 1 ? args[1] : __Usual._NIL), null)
		{
			this.GUID = VulcanRTFuncs.Functions.AsString(args.Length > 0 ? args[0] : __Usual._NIL);
		}
	}
}
