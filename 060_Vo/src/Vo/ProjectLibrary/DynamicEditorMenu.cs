using Vulcan;
using Vulcan.VO;
using Project = Torvoza.Galtenix.Classes.Project;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// The DynGui editor's menu (DynamicTabWindowEditor): the editor's actions, the ones its MenuInit
	/// enables by the selected tree item and the two focus switches its MenuCommand handles, taken
	/// from the project's actions (added disabled, as _Menu adds every action). The editor reads its
	/// tool bar and accelerator.
	/// </summary>
	public class DynamicEditorMenu : _Menu
	{
		/// <summary>Action ids of the editor, as its MenuInit and MenuCommand name them.</summary>
		internal static readonly int[] EditorActions = { 1085, 1086, 1087, 1270, 1324, 1325, 1326, 1192, 1191, 1179 };

		public DynamicEditorMenu(Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup)
		{
			this.ToolBar = new ToolBar();
			this.Accelerator = new Accelerator();
			foreach (int nAID in EditorActions)
			{
				this.AppendItem(nAID);
			}
			this.AppendItem(-1);
			this.AppendItem(1092);
			this.AppendItem(1091);
		}
	}

	/// <summary>
	/// The context menu of the DynGui editor's tree: the editor's actions on the selected item (the
	/// editor's MenuInit enables them for the menu it is handed).
	/// </summary>
	public class DynamicTabEditorTreeViewContextMenu : _Menu
	{
		public DynamicTabEditorTreeViewContextMenu(Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup)
		{
			foreach (int nAID in DynamicEditorMenu.EditorActions)
			{
				this.AppendItem(nAID);
			}
		}
	}
}
