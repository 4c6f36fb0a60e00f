/*
 * A search view window that starts with an empty list of search fields and passes its first resize
 * argument on to the base class, always returning NIL.
 */
using Vulcan;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// The DynSearchWindow class.
	/// </summary>
	public class DynSearchWindow : AbstractSearchViewWindow
	{
		public DynSearchWindow(params Vulcan.__Usual[] args) : base(args) { }
		public override void BuildSearchFields(params __Usual[] a)
		{
			this.aSearchFields = new __Array(new __Usual[0]);
		}

		public override __Usual Resize(params __Usual[] a)
		{
			__Usual oRE = (a != null && a.Length > 0) ? a[0] : default(__Usual);
			base.Resize(oRE);
			return __Usual._NIL;
		}
	}
}
