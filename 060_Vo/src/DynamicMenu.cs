/*
 * Builds menu entries from an array whose elements are either plain ids or sub-arrays of id,
 * caption and enabled flag, then always appends search and search-next entries with their shortcut
 * text. For example {101, {102, "Text", true}} appends 101, then appends 102, relabels it,
 * disables it and enables it again, then adds a separator and the two search entries.
 */
using Vulcan;
using HyperLabel = Vulcan.VO.HyperLabel;
using Language = Torvoza.Galtenix.Language.Language;

public class DynamicMenu : _Menu {
	public DynamicMenu(params Vulcan.__Usual[] args) : base(args) { }
	private const uint UsualTypeArray = 5u;

	public virtual void BuildMenu(__Array aAIDs){
		uint		el;
		uint		nAID;
		HyperLabel	oHyperLabel;
		bool	lAnySubmenu = false;

		// A null array counts as empty, so only the search entries are added.
		if (aAIDs == null) {
			aAIDs = new __Array(new __Usual[0]);
		}
		for (el = 1; el <= VulcanRTFuncs.Functions.ALen(aAIDs); el++) {
			int nIndex = (int)el - 1;
			if (VulcanRTFuncs.Functions.UsualType(aAIDs.__GetElement(nIndex)) == UsualTypeArray) {
				nAID = (uint)aAIDs.__GetElement(new int[] { nIndex, 0 });
				// If the id cannot be appended, the caption and enable steps are skipped for that
				// element.
				if (!AppendItem(new __Usual[] { nAID }))
					continue;
				// A non-empty caption replaces the label by registering a copy of the item's
				// HyperLabel, and the item starts disabled.
				if (!VulcanRTFuncs.Functions.Empty(aAIDs.__GetElement(new int[] { nIndex, 1 }))) {
					oHyperLabel = (HyperLabel)__Usual.ToObject(HyperLabel(new __Usual[] { nAID }));
					oHyperLabel.Caption = aAIDs.__GetElement(new int[] { nIndex, 1 });
					RegisterItem(new __Usual[] { nAID, oHyperLabel });
					DisableItem(new __Usual[] { nAID });
				}
				// The third field enables the item only when it is present and true.
				if (!VulcanRTFuncs.Functions.Empty(aAIDs.__GetElement(new int[] { nIndex, 2 })) && (bool)aAIDs.__GetElement(new int[] { nIndex, 2 })) {
					EnableItem(new __Usual[] { nAID });
				}
				lAnySubmenu = true;
			} else {
				if ((bool)AppendItem(new __Usual[] { aAIDs.__GetElement(nIndex) })) {
					lAnySubmenu = true;
				}
			}
		}
		// The separator is added only if at least one element was appended.
		if (lAnySubmenu) {
			AppendItem(new __Usual[] { -1 });
		}
		Add(Language.GetLang("LANG_SEARCH") + "\tCTRL+F", new __Symbol("_SHOWSEARCHBOX"), 888, true, 888);
		Add(Language.GetLang("LANG_SEARCH_NEXT") + "\tF3", new __Symbol("SEARCHNEXT"), 888, true, 888);
	}
}
