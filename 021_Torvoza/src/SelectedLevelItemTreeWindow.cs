/*
 * Shows the chosen level items as a partial tree. Adding an item also adds any of its ancestors
 * that are not yet shown. Removing an item also removes parents that are left with no children.
 * SelectedLevels collects the leaves back into an array. Whether an item is present is checked by
 * looking up a symbol made from its StrId. lReadOnly blocks removal by double click or Remove, but
 * does not block adding.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;

public class SelectedLevelItemTreeWindow : LevelItemTreeWindow
{
	public SelectedLevelItemTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

protected bool lReadOnly = false;


public override void AddLevelItem(LevelItem oLevelItem)
{
	// An item whose StrId symbol is already in the tree is skipped, so the same item never appears
	// twice.
	if (!Functions.Empty(oTreeView.GetItemAttributes(Functions.String2Symbol(oLevelItem.StrId))))
		return; //verhindert Mehrfachauswahl

	LevelItem oCurrentItem = oLevelItem; //aktuelle Struktur
	// Example: C has parent B, B has parent A, and A is already shown. aVorfahren starts as {C},
	// becomes {C, B}, and the loop stops at A. The loop below then adds B and then C.
	__Array aVorfahren = new __Array(new __Usual[] { __Usual.op_Implicit(oCurrentItem) });

	while (!Functions.Empty(__Usual.op_Implicit(oCurrentItem.Parent)))
	{
		oCurrentItem = oCurrentItem.Parent; //die naechsthoehere Struktur wird oCurrentItem zugewiesen
		// Stops at the first ancestor already in the tree, because that ancestor and everything
		// above it are already present.
		if (!Functions.Empty(oTreeView.GetItemAttributes(Functions.String2Symbol(oCurrentItem.StrId))))
			break;

		Functions.AAdd(aVorfahren, __Usual.op_Implicit(oCurrentItem)); //Reihenfolge muss umgekehrt werden
	}

	// ALen counts from 1 and __GetElement counts from 0, hence i - 1. Going backwards inserts each
	// parent before its child.
	for (int i = (int)Functions.ALen(aVorfahren); i >= 1; i--)
	{
		//Vorfahren muessen zuerst hinzugefuegt werden
		base.AddLevelItem((LevelItem)__Usual.ToObject(aVorfahren.__GetElement(i - 1)));
	}
}

/// <summary>
/// Collects leaves depth first. A node without FirstChild adds its Value to a. Otherwise the method
/// recurses into the node's children. Siblings are then handled by recursing along NextSibling, so
/// recursion depth also grows with the number of siblings.
/// </summary>
public virtual void GetChildren(TreeViewItem oTreeViewItem, __Array a)
{
	if (Functions.Empty(oTreeViewItem))
		return;

	if (Functions.Empty(oTreeViewItem.FirstChild))
		Functions.AAdd(a, oTreeViewItem.Value);
	else
		GetChildren((TreeViewItem)__Usual.ToObject(oTreeViewItem.FirstChild), a);

	if (!Functions.Empty(oTreeViewItem.NextSibling))
		GetChildren((TreeViewItem)__Usual.ToObject(oTreeViewItem.NextSibling), a);
}

public virtual void RemoveLevelItem(LevelItem oLI)
{
	// An item with no parent, such as the top item, is never deleted.
	if (oLI.Parent == null)
		return;

	oTreeView.DeleteItem(Functions.String2Symbol(oLI.StrId));

	//Hierarchie wird hinaufgestiegen; sind keine Kinder mehr vorhanden, werden die uebergeordneten Elemente auch entfernt.
	if (!Functions.Empty(__Usual.op_Implicit(oLI.Parent)) && oLI.Parent.StrId != "TopItem")
	{
		// The parent is looked up after its child has been deleted, so its FirstChild already
		// reflects that removal.
		TreeViewItem oParentTvi = (TreeViewItem)__Usual.ToObject(oTreeView.GetItemAttributes(Functions.String2Symbol(oLI.Parent.StrId)));

		if (Functions.Empty(oParentTvi.FirstChild)) //keine untergeordneten Elemente mehr vorhanden
			RemoveLevelItem(oLI.Parent); //Uebergeordnetes Element wird entfernt.
	}
}

public virtual __Array SelectedLevels
{
	get
	{
		__Array aLI = new __Array(new __Usual[0]);
		// If the top item is missing or has no children, the property returns an empty array.
		TreeViewItem oItem = (TreeViewItem)__Usual.ToObject(oTreeView.GetItemAttributes(new __Symbol("TOPITEM")));
		if (!Functions.Empty(oItem) && !Functions.Empty(oItem.FirstChild))
			GetChildren(oItem, aLI);

		return aLI;
	}
}

[ClipperCallingConvention(new string[] { "oEvent" })]
public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] uArg)
{
	/* Bei Doppelklick auf ein Element wird RemoveLevelItem ausgefuehrt. */
	__Usual oEvent = default(__Usual);
	if (uArg != null && uArg.Length > 0)
		oEvent = uArg[0];

	// Removal happens only when the event carries a tree item and the window is not read-only.
	if (!Functions.Empty(Functions.IVarGet(__Usual.ToObject(oEvent), "TreeViewItem")) && !lReadOnly)
		RemoveLevelItem((LevelItem)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "TreeViewItem")), "Value")));

	return __Usual._NIL;
}

[ClipperCallingConvention(new string[] { })]
public virtual void Remove(params __Usual[] uArg)
{
	if (!Functions.Empty(oTreeView.GetSelectedItem()) && !lReadOnly)
		RemoveLevelItem((LevelItem)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value")));
}
}
