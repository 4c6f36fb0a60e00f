using Vulcan;
using Vo;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;

namespace Vo
{
	public class ExistingArticleTabWindowWrapper : ResizableDialog
	{
		public ExistingArticleTabWindowWrapper(params Vulcan.__Usual[] args) : base(args) { }

		protected ExistingArticleTabWindow oWin;

		public virtual __Usual Cancel(params __Usual[] args)
		{
			EndDialog((__Usual)0);
			__Usual retVal = __Usual._NIL;
			return retVal;
		}

		public virtual __Usual OK(params __Usual[] args)
		{
			DbItemTabWindow ablespenn = oWin;
			// Saves before EndDialog(1), so the dialog result 1 follows a save.
			ablespenn.Save();
			EndDialog((__Usual)1);
			__Usual retVal = __Usual._NIL;
			return retVal;
		}

		public override __Usual QueryClose(params __Usual[] args)
		{
			__Usual retVal = oWin.QueryClose();
			return retVal;
		}

		public virtual bool Save(params __Usual[] args)
		{
			// Uses SaveAll on the tab window, which differs from the Save call made by OK.
			bool retVal = oWin.SaveAll();
			return retVal;
		}
	}
}
