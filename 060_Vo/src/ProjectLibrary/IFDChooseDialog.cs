/*
 * Extends the item choose dialog for concepts: changing the language combo switches the wrapper's
 * language and redraws the tree, and a chosen object exists only for a single selection.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Ifd;
using static VulcanRTFuncs.Functions;


namespace ProjectLibrary
{
	public class IFDChooseDialog : DBItemChooseDialog
	{
	protected IFDWebServiceWrapper oIFDWrapper;
	protected ComboBox oLangCB;

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
	public override __Usual ListBoxSelect(params __Usual[] aArgs)
	{
		__Usual oControlEvent = (aArgs != null && aArgs.Length > 0) ? aArgs[0] : default(__Usual);
		__Usual uControl = (oControlEvent == (__Usual) (object) null) ? (__Usual) (object) null : IVarGet(__Usual.ToObject(oControlEvent), "Control");
		Control oCBox = (Control) __Usual.ToObject(uControl);
		base.ListBoxSelect(oControlEvent);
		
		//changed the language set
		if((object) oCBox == (object) oLangCB) {
			// The combo value is cast to string; RebuildTree("") then reuses the tree's current
			// top GUID, so the same root is shown in the new language.
			oIFDWrapper.SetLanguage((string) ((Control) oLangCB).Value);
			if(!Empty(oTreeWindow)){
				((IFDChooseTreeWindow) oTreeWindow).RebuildTree("");
				}
			}
		return __Usual._NIL;
	}
	
	public override object ChoosenObject
	{
		get
		{
			// Exactly one item yields that item; zero or several yield null.
			if (ALen(aItems) == 1)
			{
				return __Usual.ToObject(aItems.__GetElement(0));
			}
			else
			{
				return (null);
			}
		}
	}
		
}
}
