/*
 * Lets the user pick leaf folders from a document folder tree and passes each one to a linked
 * SelectedLevelItemTreeWindow. The Add button and a double click both read the LevelItem stored in
 * a tree item's Value and send it through SelectLevelItem. SelectLevelItem skips folders that have
 * children. oSelectedWindow must be set before either path runs.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;


public class SelectTdbFolderTreeWindow : TdbFolderTreeWindow
{
	public SelectTdbFolderTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

/// <summary>
/// The owner must assign this before Add or a double click can happen. SelectLevelItem uses it
/// without checking it; the choose-folder dialog assigns it in its constructor.
/// </summary>
public SelectedLevelItemTreeWindow oSelectedWindow = null;

public virtual void Add()
{
	if (!Functions.Empty(oTreeView.GetSelectedItem()))
	{
		// The cast assumes the selected tree item's Value holds the LevelItem it was built from.
		LevelItem oLevelItem = (LevelItem)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));
		SelectLevelItem(oLevelItem);
	}
}

[ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
public override __Usual OnKey(params __Usual[] uArg)
{
	// Returns NIL and does not call the base key handler.
	return __Usual._NIL;
}


public virtual void SelectLevelItem(LevelItem oLI)
{
	// Only folders without children are passed on. Choosing a parent folder adds nothing.
	if (oLI.HasChildren)
		return;

	oSelectedWindow.AddLevelItem(oLI);
}


[ClipperCallingConvention(new string[] { "oEvent" })]
public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] uArg)
{
	/* Bei Doppelklick auf ein Element wird die Methode SelectLevelItem laufen gelassen. */
	__Usual oEvent = default(__Usual);
	if (uArg != null && uArg.Length > 0)
		oEvent = uArg[0];

	// An event that carries no tree item is ignored.
	if (!Functions.Empty(Functions.IVarGet(__Usual.ToObject(oEvent), "TreeViewItem")))
	{
		LevelItem oLevelItem = (LevelItem)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "TreeViewItem")), "Value"));
		SelectLevelItem(oLevelItem);
	}

	return __Usual._NIL;
}
}
