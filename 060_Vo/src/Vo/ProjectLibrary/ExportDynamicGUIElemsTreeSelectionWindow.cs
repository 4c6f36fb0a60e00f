using Vulcan;
using Vulcan.VO;
using Languages;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// The field selection pane of the Excel exports' field pickers (021's Article/RFP/Purchase/
	/// Midafen2ExcelAttributeSelectionWindow, shown by a DynFieldSelectorDialog): the subclass puts the
	/// field tree of its cache on the left half; the chosen fields go to the tree on the right half
	/// (what GetSelectedFields reads), with the add/remove buttons between the two (AddSelected,
	/// AddAll, RemoveSelected, RemoveAll).
	/// </summary>
	public class ExportDynamicGUIElemsTreeSelectionWindow : DynamicGUIElemsTreeSelectionWindow
	{
		public ExportDynamicGUIElemsTreeSelectionWindow(Window oOwner, Project oProject) : base(__Usual.op_Implicit(oOwner))
		{
			this.oProject = oProject;
			this.Size = new Dimension(700, 400);
			int nHalf = 350;
			this.oSelectedTree = new SelectedAttributeTreeWindow(this, new Point(nHalf + 20, 0), new Dimension(nHalf - 20, 400));
			this.oSelectedTree.BuildTreeView(Language.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE"));
			this.oSelectedTree.Show();
			this.oPB1 = _AddButton("ADDSELECTED", ">", 240);
			this.oPB2 = _AddButton("ADDALL", ">>", 210);
			this.oPB3 = _AddButton("REMOVESELECTED", "<", 170);
			this.oPB4 = _AddButton("REMOVEALL", "<<", 140);
		}

		private PushButton _AddButton(string cMethod, string cCaption, int nY)
		{
			PushButton oButton = new PushButton(this, -1, new Point(335, nY), new Dimension(30, 20), cCaption);
			oButton.HyperLabel = new HyperLabel(new __Symbol(cMethod), cCaption);
			oButton.Show();
			return oButton;
		}
	}
}
