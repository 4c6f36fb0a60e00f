/*
 * List window that switches among three column layouts (standard components, searched types and
 * suggested types) and tells one subscribing window how many rows are selected. The three Build
 * methods keep exactly one of their flags set. Each returns at once when its layout is already
 * active, so repeated searches of one kind keep the current columns. Each layout gets its own
 * saved-columns key by suffixing the class name. SubscribeToSelectionNotifications stores the
 * window that ListViewSelectionChanged later sends Notify to.
 */
using System.Runtime.InteropServices;using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using static global::Library.Functions;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Midafen
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbChooseTypeAndStandardCompListWindow : DBRecordListWindow2
	{
		public TdbChooseTypeAndStandardCompListWindow(params Vulcan.__Usual[] args) : base(args) { }

	protected int nListSelectionState;
	protected Window oSubscriberWin;
	protected bool lStdCompListView;
	protected bool lTypeSearchListView;
	protected bool lTypeSuggestionListView;
	/// <summary>
	/// Clearing the other two flags makes a later switch back to either type layout rebuild its
	/// columns.
	/// </summary>
	public virtual void BuildStdCompListView(params __Usual[] args) {
		if (lStdCompListView)
		{
			return ;
		}
		lStdCompListView=true;
		lTypeSearchListView=false;
		lTypeSuggestionListView=false;
		// The previous layout's columns are removed before the new set is added, and BuildListView
		// then builds the view from them.
		DeleteAllColumns();
		this.ClearColumns();
		// The suffix gives this layout a saved-columns key of its own, separate from the two type
		// layouts.
		oProperties.cUniqueSavedListColumnsKey=AsString(ClassName(this))+"_StdComp";
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_PRODUCT_NAME"),new __Symbol("PRODUCTNAME"),13);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_NAME"),new __Symbol("NAME"),15);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_DESCRIPTION"),new __Symbol("DESCRIPTION"),15);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"),new __Symbol("ALTERNATIVENO"),13);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_MANUFACTURER"),new __Symbol("MANUFACTURERNAME"),15);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_SUPPLIER"),new __Symbol("SUPPLIERNAME"),15);
		this.BuildListView();
		return;
	}
	public virtual void BuildTypeSearchListView(params __Usual[] args) {
		if (lTypeSearchListView)
		{
			return ;
		}
		lStdCompListView=false;
		lTypeSearchListView=true;
		lTypeSuggestionListView=false;
		DeleteAllColumns();
		this.ClearColumns();
		oProperties.cUniqueSavedListColumnsKey=AsString(ClassName(this))+"_type";
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_TYPE"),new __Symbol("CLASSIFICATION"),5);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_TFM_FUNCTION"),new __Symbol("CLASSIFICATIONNAME"),15);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_PROFESSION_APPLICATION"),new __Symbol("EXAMPLE"),35);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_EXAMPLES"),new __Symbol("SYNONYMS"),30);
		this.BuildListView();
		return;
	}
	public virtual void BuildTypeSuggestionListView(params __Usual[] args) {
		if (lTypeSuggestionListView)
		{
			return ;
		}
		lStdCompListView=false;
		lTypeSearchListView=false;
		lTypeSuggestionListView=true;
		DeleteAllColumns();
		this.ClearColumns();
		oProperties.cUniqueSavedListColumnsKey=AsString(ClassName(this))+"_suggestion";
		// The suggestion layout is the type search layout plus the NAMESUGGESTION column.
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_TYPE"),new __Symbol("CLASSIFICATION"),5);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_NAME_SUGGESTION"),new __Symbol("NAMESUGGESTION"),15);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_TFM_FUNCTION"),new __Symbol("CLASSIFICATIONNAME"),15);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_PROFESSION_APPLICATION"),new __Symbol("EXAMPLE"),25);
		this.AddSimpleColumnCON(Languages.Language.GetLang("LANG_EXAMPLES"),new __Symbol("SYNONYMS"),25);
		this.BuildListView();
		return;
	}
	public override __Usual ListViewSelectionChanged(params __Usual[] args) {
		__Usual RetVal;
		int nSelected=0;
		// The base handler runs first, so its own selection handling takes place even when there
		// is no subscriber.
		base.ListViewSelectionChanged();
		if (Empty(oSubscriberWin))
		{
			RetVal=__Usual._NIL;
			return RetVal;
		}
		nSelected=(int)oListView.SelectedCount;
		// Notify is sent late-bound, so the subscriber only needs a Notify method; without one,
		// the change is just logged.
		if (!IsMethod(oSubscriberWin,"NOTIFY"))
		{
			DebugOutput("ERROR: Subscriber window does not have implemented Notify()");
			RetVal=__Usual._NIL;
			return RetVal;
		}
		// The subscriber receives #NO_ITEMS_SELECTED with the current selected count, which is 0
		// when the selection is cleared.
		Send(oSubscriberWin,new __Symbol("NOTIFY"),new __Symbol("NO_ITEMS_SELECTED"),nSelected);
		RetVal=__Usual._NIL;
		return RetVal;
	}
	/// <summary>
	/// Only one subscriber is kept, and a second call replaces the first.
	/// </summary>
	public virtual void SubscribeToSelectionNotifications(Window oSubscriberWin) {
		this.oSubscriberWin=oSubscriberWin;
		return;
	}

}
}
