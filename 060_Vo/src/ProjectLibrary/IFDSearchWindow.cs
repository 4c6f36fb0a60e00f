/*
 * Runs a subject search from the search field's text and fills the list with one IFDLevelItem per
 * concept found. The list is cleared first, so an empty search or no results leaves it empty.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Ifd;
using static VulcanRTFuncs.Functions;


namespace ProjectLibrary
{
	public class IFDSearchWindow : DBItemChooseDialogSearchWindow
	{
	protected IFDWebServiceWrapper oIFDWrapper;



	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void Search(params __Usual[] aArgs)
	{
		IfdConcept oCon;
		IFDLevelItem oItem;
		int i;
		int iItemCount;
		__Array aFoundIfdConcepts;
		string cSearch = "";
		var aItems = new __Array(new __Usual[0]);
		((Vulcan.VO.ListView) oListWin.ListView).DeleteAll();
		cSearch = (string) ((TextControl) oSearchSLE).CurrentText;
		// Empty text returns before the pointer is changed or the wrapper is called.
		if (Empty((__Usual) cSearch))
		{
			return;
		}
		// The pointer is set before the search call and set back to 6 on both result paths below.
		Pointer = new Vulcan.VO.Pointer((__Usual) 5);
		aFoundIfdConcepts = oIFDWrapper.SearchSubjects(cSearch);
		iItemCount = (int) Len(aFoundIfdConcepts);
		// With no results, focus returns to the search field.
		if (iItemCount == 0)
		{
			((Control) oSearchSLE).SetFocus();
			Pointer = new Vulcan.VO.Pointer((__Usual) 6);
			return;
		}
		// The loop counts from 1 and reads element i - 1.
		for (i = 1; i <= iItemCount; ++i)
		{
			oCon = (IfdConcept) __Usual.ToObject(aFoundIfdConcepts.__GetElement(i - 1));
			oItem = new IFDLevelItem(oCon, oProject);
			AAdd(aItems, __Usual.op_Implicit(oItem));
		}
		((DBRecordListWindowCommon) oListWin).Items = aItems;
		((DBRecordListWindowCommon) oListWin).RefreshListView();
		oListWin.SetFocus();
		// After results are shown, focus moves to the list and the default push button is removed.
		Library.Functions.DialogWindow_RemoveDefaultPB(this); 
		Pointer = new Vulcan.VO.Pointer((__Usual) 6);
	}
}
}
