using System.Runtime.InteropServices;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Drawer holding the GUI elements for editing field properties.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class FieldPropDrawer : DynamicGUIDrawer
	{
		public FieldPropDrawer(params Vulcan.__Usual[] args) : base(args) { }
		public GUIElement oEnableBy;
		public GUIElement oHeight;
		public GUIElement oWidth;
		public GUIElement oFieldType;
		public GUIElementButton oIFDGuid;
		public GUIElementDBItemContainer oContainer;
	}
}
