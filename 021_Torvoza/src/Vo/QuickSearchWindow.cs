/*
 * Keeps a search box whose text goes, by name, to the owner window's Search method; ClearSearch
 * empties the box and searches again, so the owner sees an empty search rather than keeping stale
 * results.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo;
using Vo.Library;
using Vo.ProjectLibrary;
using VulcanRTFuncs;
using System.Windows.Interop;

namespace Vo
{
	public class QuickSearchWindow : DialogWindow
	{
		public QuickSearchWindow(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// SearchSingleLineEdit object
		/// </summary>
		private SearchSingleLineEdit oQuickSearch;

		public virtual void ClearSearch()
		{
			oQuickSearch.TextValue = (__Usual)"";
			this.Search();
		}

		public virtual void Search()
		{
			Functions.__InternalSend(Owner, "Search", oQuickSearch.TextValue);
		}



		public virtual void SetFocusInQuickSearch()
		{
			// Focus comes first, then the selection from 0 to -1 covers the whole text, so typing
			// replaces it.
			oQuickSearch.SetFocus();		oQuickSearch.Selection = __Usual.op_Implicit((object)new Selection(0, -1));
		}

	}

}
