/*
 * Component-type chooser: Search lists the component types that match the search text, and the
 * dialog opens with the types suggested for the given system.
 */
using System.Runtime.InteropServices;using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Midafen
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbChooseComponentTypeDialog : TdbAbstractChooseTypeAndStandardCompDialog
	{
		public TdbChooseComponentTypeDialog(params Vulcan.__Usual[] args) : base(args) { }

	public override __Array DoSearch(params __Usual[] args) {
		__Array aRet;
		aRet=_SearchComponentTypes();
		return aRet;
	}
	public override __Array DoShowSuggestions(params __Usual[] args) {
		__Array aRet;
		aRet=_GetSuggestionsFromSystem();
		return aRet;
	}

}
}
