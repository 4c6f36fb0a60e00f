using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;

using Library;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Languages;

namespace Vo.ProjectLibrary
{
	// Tree, that displays all selected LevelItems
	public class TdbSelectedFolderTreeWindow : SelectedLevelItemTreeWindow
	{

		/// <summary>
		/// Only leaf folders that are not top items are returned, since files can only be uploaded
		/// into leaf folders.
		/// </summary>
		public override __Array SelectedLevels
		{
			get
			{
				__Array uReturn;
				__Array aAll = base.SelectedLevels;
				__Array aReturn = new  __Array();
				
				for (uint i = 1 ; (i <= ALen(aAll)) ; i++)
					{
	
						TdbFolder oFolder = (TdbFolder)(__Usual.ToObject(aAll.__GetElement((int)i - 1)));
						if (!oFolder.HasChildren &&	!IsInstanceOf (oFolder, "TDBFOLDERTOPITEM"))
							AAdd(aReturn, __Usual.op_Implicit(oFolder));
					}
				
				uReturn = aReturn;
				return uReturn;
			}
		}

		[ClipperCallingConvention()]
		public virtual void DeleteAll(params __Usual[] args)
			{
			oTreeView.DeleteAll();
			
			// The tree is rebuilt right after clearing, so DeleteAll leaves it populated, not
			// empty.
			BuildTreeView();
			}
	}// End class TdbSelectedFolderTreeWindow
		
	
}// End Namespace Vo.ProjectLibrary
