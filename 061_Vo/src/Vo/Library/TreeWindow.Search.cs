using Vulcan;
using Vulcan.VO;

namespace Vo.Library
{
	public partial class TreeWindow
	{
		/// <summary>
		/// Selects the next tree item whose text contains cSearch (case-insensitive), in depth-first
		/// order after the last hit; the same term again (SearchNext) continues from there, a new
		/// term starts at the top. When nothing more is found the next search starts at the top.
		/// </summary>
		public virtual void Search(string cSearch)
		{
			if (cSearch != this.cSearchString)
			{
				this.cSearchString = cSearch;
				this.oLastFound = null;
			}
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.cSearchString)))
			{
				return;
			}
			TreeViewItem oRoot = (TreeViewItem)__Usual.ToObject(this.oTreeView.GetRootItem());
			if (oRoot == null)
			{
				return;
			}
			TreeViewItem oAfter = this.oLastFound;
			TreeViewItem oFound = global::Library.Functions.TreeViewItem_FindNext(oRoot, this.cSearchString, ref oAfter);
			this.oLastFound = oFound;
			if (oFound != null)
			{
				this.oTreeView.SelectItem(__Usual.op_Implicit(oFound.NameSym));
			}
		}
	}
}
