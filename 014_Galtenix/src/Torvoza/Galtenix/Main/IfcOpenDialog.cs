using Vulcan;
using Vulcan.VO;
using static VulcanVOWin32APILibrary.Constants;

/// <summary>
/// The file dialog for IFC models (StandardRoomSelectorWindow.IfcImportMenu: owner only, FileName a string or an array of
/// the chosen files); held nowhere: the filter and styles of ProjectWindow's IFC import dialog.
/// </summary>
public class IfcOpenDialog : OpenDialog
{
	public IfcOpenDialog(Window oOwner) : base(oOwner, "")
	{
		this.SetFilter(new __Array(new __Usual[] { "*.ifc", "*.XML;*.IFCXML" }), new __Array(new __Usual[] { "IFC STEP P21", "IFC XML", "IFC XML" }), 1);
		this.SetStyle(OFN_ALLOWMULTISELECT);
		this.SetStyle(OFN_HIDEREADONLY);
	}
}
