/*
 * Search field that makes button 100 the default button of its owning dialog whenever the field
 * gains focus, so Enter in the field runs the search, and then passes the focus change to the base
 * class.
 */
using System.Runtime.InteropServices;using Vulcan;
using Vulcan.VO;
using static global::Library.Functions;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Midafen
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbComponentDialogSearch:SingleLineEdit
	{
		public TdbComponentDialogSearch(params Vulcan.__Usual[] args) : base(args) { }

	public override __Usual FocusChange(params __Usual[] pArgs) {
		__Usual oFCE = pArgs!=null && pArgs.Length>0 ? pArgs[0] : default(__Usual);


		__Usual RetVal;
		if ((bool)IVarGet(__Usual.ToObject(oFCE),"GotFocus"))
		{
			DialogWindow_ChangeDefaultPB((DialogWindow)__Usual.ToObject(Owner),100);
		}
		base.FocusChange(oFCE);
		RetVal=__Usual._NIL;
		return RetVal;
	}

}
}
