/*
 * Provides a three-pane editor for a cached window definition. Pane 1 holds a tree of flags,
 * groups, group elements and fields, pane 2 holds a property window for the selected object, and
 * pane 3 holds a preview. RefreshTreeView flattens the cache into aObjects in tree order and names
 * each tree item after its 1-based position there, so every handler maps a tree item back to its
 * cache object through that index. A selection change saves the old property pane, then
 * SetCurrentWindow picks and fills the pane for the new object. Inserts, copies, pastes and drag
 * moves change the cache objects; TabEditorSaveCache writes them back through the cache manager,
 * after which the tree is rebuilt and the affected object is found again by searching aObjects.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.VO.DataBrowserClasses;
using Vulcan.Internal;
using VulcanRTFuncs;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language;

/// <summary>The DynamicTabWindowEditor Window class.</summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class DynamicTabWindowEditor : FixedSplitWindow
{
    /// <summary>
    /// Tree item recorded by TreeViewItemDrag as the drag source; a left-button drag that starts on
    /// the root sets it to null.
    /// </summary>
    protected TreeViewItem oTVItemDrag;
    /// <summary>
    /// Drop target accepted by MouseDrag, or null when the item under the pointer may not receive
    /// the dragged object; MouseButtonUp moves nothing unless this and oTVItemDrag are both set.
    /// </summary>
    protected TreeViewItem oTVItemDrop;
    protected bool lDragging;
    protected unsafe void* hImageList;
    protected Explorer_TreeView oTreeView;
    protected TabEditorWindowNew oFlagWindow;
    protected TabEditorWindowNew oGroupWindow;
    protected TabEditorWindowNew oGroupElementWindow;
    protected TabEditorWindowNew oWelcomeWindow;
    /// <summary>
    /// Property window currently shown in pane 2, chosen by SetCurrentWindow; it receives SAVE
    /// before the selection moves and gets the focus on menu item 1091.
    /// </summary>
    protected Window oCurrentWindow;
    /// <summary>
    /// Preview built by RefreshTab in pane 3; each refresh replaces it with a new
    /// DynamicFlagWindow.
    /// </summary>
    protected Window oPreviewWindow;
    protected FieldPropDrawer oFieldPropDrawer;
    /// <summary>
    /// One property window per field type letter, each built in Init with its own FieldPropDrawer;
    /// SetCurrentWindow picks among them by FieldCache.Type.
    /// </summary>
    protected TabEditorWindowNew olFieldWindow;
    protected TabEditorWindowNew osdFieldWindow;
    protected TabEditorWindowNew oNFieldWindow;
    protected TabEditorWindowNew oDFieldWindow;
    protected TabEditorWindowNew oCFieldWindow;
    protected TabEditorWindowNew oRFieldWindow;
    protected TabEditorWindowNew oBFieldWindow;
    protected TabEditorWindowNew oPFieldWindow;
    /// <summary>
    /// Root of the cache tree being edited. It must be loaded before Init, because RefreshTreeView
    /// and the caption read it. A drop that moves an object to a new parent replaces it with a
    /// freshly built tree.
    /// </summary>
    protected WindowCache oWindowCache;
    protected DynamicCacheManager oCacheManager;
    protected Project oProject;
    /// <summary>
    /// Flat list of cache objects in the order RefreshTreeView adds them, root first. A tree item's
    /// NameSym is the decimal text of its 1-based position here, so every lookup takes Val of the
    /// symbol minus one. Each rebuild renumbers the items, which is why callers search this array
    /// with AScan after a refresh instead of keeping old symbols.
    /// </summary>
    protected __Array aObjects;
    /// <summary>
    /// Object remembered by Copy as the paste source; Paste and menu item 1326 only act while it is
    /// non-empty.
    /// </summary>
    protected WindowCacheObject oCopyFromElement;
    /// <summary>
    /// Width and height used by Init for the window size and the pane sizes; both must be set
    /// before Init runs.
    /// </summary>
    protected int nX;
    protected int nY;

    public override DynamicCacheManager CacheManager
    {
        get { var Ret = oCacheManager; return Ret; }
    }

    /// <summary>
    /// Moves the selected object one place among its siblings by asking its parent to put it in
    /// front of another sibling. Moving up uses the previous sibling. Moving down needs the sibling
    /// after the next one: with siblings A, B, C and B selected, the code finds C, then nothing
    /// after C, and passes null. If B has no next sibling, nothing happens. The tree is then
    /// rebuilt and the moved object reselected at its new index.
    /// </summary>
    public override void _DoMoveSelectedItem(bool lUp)
    {
        var oTreeViewItem = (TreeViewItem)__Usual.ToObject(((TreeView)oTreeView).GetSelectedItem());
        if (Functions.Empty((__Usual)oTreeViewItem))
        {
            return;
        }
        else
        {
            TreeViewItem oTreeViewItem2;
            if (lUp)
            {
                oTreeViewItem2 = (TreeViewItem)__Usual.ToObject(oTreeViewItem.PreviousSibling);
                if (Functions.Empty((__Usual)oTreeViewItem2))
                {
                    return;
                }
            }
            else
            {
                oTreeViewItem2 = (TreeViewItem)__Usual.ToObject(oTreeViewItem.NextSibling);
                if (Functions.Empty((__Usual)oTreeViewItem2))
                {
                    return;
                }
                // Step past the immediate next sibling, since inserting in front of it would leave
                // the order unchanged.
                oTreeViewItem2 = (TreeViewItem)__Usual.ToObject(oTreeViewItem2.NextSibling);
            }
            var oObjDown = (WindowCacheObject)__Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTreeViewItem.NameSym))) - 1]);
            WindowCacheObject oObjUp;
            if (!Functions.Empty((__Usual)oTreeViewItem2))
            {
                oObjUp = (WindowCacheObject)__Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTreeViewItem2.NameSym))) - 1]);
            }
            else
            {
                oObjUp = null;
            }
            if (Functions.Empty((__Usual)oObjDown))
            {
                return;
            }
            // No save happens here; the move only changes the cache objects until
            // TabEditorSaveCache or the close prompt writes them.
            oObjDown.Parent.MoveChildInFrontOf(oObjDown, oObjUp);
            RefreshTreeView();

            // RefreshTreeView renumbered every item, so the moved object's new symbol is found by
            // searching aObjects.
            var iNewPos = Functions.AScan(aObjects, oObjDown);
            ((TreeView)oTreeView).SelectItem(Functions.String2Symbol(Functions.AsString(iNewPos)));
            ((TreeView)oTreeView).EnsureVisible(Functions.String2Symbol(Functions.AsString(iNewPos)));
        }
    }

	/// <summary>
	/// Adds to the selected group a new group element with three fields: a logical field at
	/// position 1, a number labelled % at position 2 that defaults to 100, and a read-only number
	/// labelled m2 at position 3. Any selection other than a group shows an error box and adds
	/// nothing.
	/// </summary>
	public override void AddSurfaceTreatmentGE()
	{
		var oCacheObj = GetSelectedObject();
		if (Functions.Empty((__Usual)oCacheObj))
		{
			return;
		}
		if (!Functions.IsInstanceOf(oCacheObj, "GROUPCACHE"))
		{
			Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), "Must be added to a group", this);
			return;
		}
		uint i;
		var oGroup = (GroupCache)oCacheObj;
		var oNewChild = oGroup.NewGroupElement();
		ConfigureNewChild(oNewChild);
		oNewChild.Template = "element";
		oNewChild.Label = "undefined";
		var oNewField0 = oNewChild.NewField();
		ConfigureNewChild(oNewField0);
		oNewField0.Position = 1;
		oNewField0.Type = "l";
		var oNewField = oNewChild.NewField();
		ConfigureNewChild(oNewField);
		oNewField.Position = 2;
		oNewField.Label = "%";
		oNewField.Type = "N";
		oNewField.GuiChar = "{3,0}";
		oNewField.LabelShow = 2;
		oNewField.DefaultNum = 100;
		var oNewField2 = oNewChild.NewField();
		ConfigureNewChild(oNewField2);
		oNewField2.Position = 3;
		oNewField2.Label = "m2";
		oNewField2.Type = "N";
		oNewField2.GuiChar = "{6,2}";
		oNewField2.LabelShow = 2;
		oNewField2.ReadOnly = true;
		// The cache is saved before DisabledBy is filled in. DisabledBy then copies the logical
		// field's FieldNo, element number and group number as read after that save, and the second
		// save stores the link.
		TabEditorSaveCache();
		oNewField.DisabledBy = new string[]
		{
			oNewField0.FieldNo,
			oNewField0.GroupElement.GroupElementNo,
			oNewField0.GroupElement.Group.GroupNo,
		};
		TabEditorSaveCache();
		// After the rebuild the new element is made visible and expanded, while the selection is
		// placed on the group it was added to.
		RefreshTreeView();
		i = Functions.AScan(aObjects, oNewChild);
		((TreeView)oTreeView).EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
		((TreeView)oTreeView).Expand(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
		i = Functions.AScan(aObjects, oGroup);
		((TreeView)oTreeView).SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
	}

	/// <summary>
	/// Follows the same steps as AddSurfaceTreatmentGE, but the new element holds a logical field,
	/// a number field and a text field. Both the number field and the text field are disabled by
	/// the logical field at position 1. The args are not read.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void AddYesNoCountCommentGE(params __Usual[] args)
	{
		var oCacheObj = GetSelectedObject();
		if (Functions.Empty((__Usual)oCacheObj))
		{
			return;
		}
		if (!Functions.IsInstanceOf(oCacheObj, "GROUPCACHE"))
		{
			Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), "Must be added to a group", this);
			return;
		}
		uint i;
		var oGroup = (GroupCache)oCacheObj;
		var oNewChild = oGroup.NewGroupElement();
		ConfigureNewChild(oNewChild);
		oNewChild.Template = "element";
		oNewChild.Label = "undefined";
		var oNewField0 = oNewChild.NewField();
		ConfigureNewChild(oNewField0);
		oNewField0.Position = 1;
		oNewField0.Type = "l";
		var oNewField = oNewChild.NewField();
		ConfigureNewChild(oNewField);
		oNewField.Position = 2;
		oNewField.Type = "N";
		oNewField.GuiChar = "{3,0}";
		var oNewField1 = oNewChild.NewField();
		ConfigureNewChild(oNewField1);
		oNewField1.Position = 3;
		oNewField1.Type = "C";
		TabEditorSaveCache();
		oNewField.DisabledBy = new string[]
		{
			oNewField0.FieldNo,
			oNewField0.GroupElement.GroupElementNo,
			oNewField0.GroupElement.Group.GroupNo,
		};
		oNewField1.DisabledBy = new string[]
		{
			oNewField0.FieldNo,
			oNewField0.GroupElement.GroupElementNo,
			oNewField0.GroupElement.Group.GroupNo,
		};
		TabEditorSaveCache();
		RefreshTreeView();
		i = Functions.AScan(aObjects, oNewChild);
			((TreeView)oTreeView).EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
			((TreeView)oTreeView).Expand(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
		i = Functions.AScan(aObjects, oGroup);
		((TreeView)oTreeView).SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
	}

	/// <summary>
	/// Follows the same steps with two fields: a logical field at position 1 and a text field at
	/// position 2 that the logical field disables.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void AddYesNoCommentGE(params __Usual[] args)
	{
		var oCacheObj = GetSelectedObject();
		if (Functions.Empty((__Usual)oCacheObj))
		{
			return;
		}
		if (!Functions.IsInstanceOf(oCacheObj, "GROUPCACHE"))
		{
			Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), "Must be added to a group", this);
			return;
		}
		uint i;
		var oGroup = (GroupCache)oCacheObj;
		var oNewChild = oGroup.NewGroupElement();
		ConfigureNewChild(oNewChild);
		oNewChild.Template = "element";
		oNewChild.Label = "undefined";
		var oNewField0 = oNewChild.NewField();
		ConfigureNewChild(oNewField0);
		oNewField0.Position = 1;
		oNewField0.Type = "l";
		var oNewField = oNewChild.NewField();
		ConfigureNewChild(oNewField);
		oNewField.Position = 2;
		oNewField.Type = "C";
		TabEditorSaveCache();
		oNewField.DisabledBy = new string[]
		{
			oNewField0.FieldNo,
			oNewField0.GroupElement.GroupElementNo,
			oNewField0.GroupElement.Group.GroupNo,
		};
		TabEditorSaveCache();
		RefreshTreeView();
		i = Functions.AScan(aObjects, oNewChild);
			((TreeView)oTreeView).EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
			((TreeView)oTreeView).Expand(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
		i = Functions.AScan(aObjects, oGroup);
		((TreeView)oTreeView).SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
	}

    /// <summary>
    /// Hook called on every object the add methods create, before their own settings are applied.
    /// This class adds nothing, so new objects keep whatever NewChild, NewGroupElement or NewField
    /// gave them.
    /// </summary>
    protected override void ConfigureNewChild(WindowCacheObject oChild)
    {
    }

    /// <summary>
    /// Only remembers the selected object; nothing is duplicated until Paste. With nothing selected
    /// it stores null, which stops later pastes.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void Copy(params __Usual[] args)
    {
        oCopyFromElement = GetSelectedObject();
    }

    /// <summary>
    /// Asks for a count in a dialog with one integer entry that defaults to 1, then clones the
    /// selected object that many times through CopyCache. It passes x + 1, so the first copy
    /// receives 2, the second 3, and so on. The loop stops at the first clone that comes back
    /// empty. Each clone is saved and the tree rebuilt before the next one, so the last clone ends
    /// up selected.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void CopyMultiple(params __Usual[] args)
    {
        var oCacheObj = GetSelectedObject();
        if (!Functions.Empty((__Usual)oCacheObj))
        {
            __Usual[] p = new __Usual[] { __Usual.op_Implicit(this), 1, Language.Language.GetLang("LANG_COPY"), new __Array(new __Usual[] { Language.Language.GetLang("LANG_COUNT") }), new __Array(new __Usual[] { "I" }), new __Array(new __Usual[] { "1" }) };
            var oDlg = new DynamicGUIDialog(p);
            oDlg.Show(3);
            // Only a dialog result of 1 proceeds; any other result copies nothing.
            if (oDlg.Result == 1)
            {
                // A count of 0 skips the loop, so nothing is copied.
                uint count = (uint)oDlg.Values[0];
                for (uint x = 1; x <= count; x++)
                {
                    var oCacheClone = oCacheObj.CopyCache(x + 1, oCacheManager);
                    if (Functions.Empty((__Usual)oCacheClone))
                    {
                        break;
                    }
                    TabEditorSaveCache();
                    RefreshTreeView();
                    var i = Functions.AScan(aObjects, oCacheClone);
                    ((TreeView)oTreeView).EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
                    ((TreeView)oTreeView).SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));

                }
            }
        }
    }

    /// <summary>
    /// Resolves the group element the selection belongs to. A field gives its parent element and an
    /// element gives itself. The root, flags, groups or an empty selection give null.
    /// </summary>
    public override GroupElementCache CurrentElement
    {
        get
        {
            GroupElementCache Ret;
            var oTVItem = (TreeViewItem)__Usual.ToObject(((TreeView)oTreeView).GetSelectedItem());
            if (Functions.Empty((__Usual)oTVItem))
            {
                Ret = null;
            }
            else
            {
                var oObj = __Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTVItem.NameSym))) - 1]);
                if (Functions.IsInstanceOf(oObj, "FIELDCACHE"))
                {
                    var oItem = (FieldCache)oObj;
                    Ret = oItem.GroupElement;
                }
                else if (Functions.IsInstanceOf(oObj, "GROUPELEMENTCACHE"))
                {
                    Ret = (GroupElementCache)oObj;
                }
                else if (Functions.IsInstanceOf(oObj, "WINDOWCACHE"))
                {
                    Ret = null;
                }
                else
                {
                    Ret = null;
                }
            }
            return Ret;
        }
    }

    /// <summary>
    /// Walks up from the selected object to its flag. A flag returns itself, while a group, element
    /// or field follows its Group and Flag links upward. The root or an empty selection gives null.
    /// RefreshTab uses this to pick which flag to preview.
    /// </summary>
    public override FlagCache CurrentFlag
    {
        get
        {
            FlagCache Ret;
            var oTVItem = (TreeViewItem)__Usual.ToObject(((TreeView)oTreeView).GetSelectedItem());
            if (Functions.Empty((__Usual)oTVItem))
            {
                Ret = null;
            }
            else
            {
                var oObj = __Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTVItem.NameSym))) - 1]);
                if (Functions.IsInstanceOf(oObj, "FLAGCACHE"))
                {
                    var oItem = (FlagCache)oObj;
                    Ret = oItem;
                }
                else if (Functions.IsInstanceOf(oObj, "GROUPCACHE"))
                {
                    var oItem = (GroupCache)oObj;
                    Ret = oItem.Flag;
                }
                else if (Functions.IsInstanceOf(oObj, "GROUPELEMENTCACHE"))
                {
                    var oItem = (GroupElementCache)oObj;
                    Ret = oItem.Group.Flag;
                }
                else if (Functions.IsInstanceOf(oObj, "FIELDCACHE"))
                {
                    var oItem = (FieldCache)oObj;
                    Ret = oItem.GroupElement.Group.Flag;
                }
                else if (Functions.IsInstanceOf(oObj, "WINDOWCACHE"))
                {
                    Ret = null;
                }
                else
                {
                    Ret = null;
                }
            }
            return Ret;
        }
    }

    /// <summary>
    /// Switches pane 2 to the property window that matches the object and sends that window FILL
    /// with the object. Flags, groups and elements each have one window. Fields are dispatched by
    /// their Type letter: D and X share the multi-line window, and an unlisted letter falls back to
    /// the logical-field window. The root shows the welcome window. Toolbar item 1086 is enabled
    /// for flags, groups, elements and fields only.
    /// </summary>
    public override void SetCurrentWindow(WindowCacheObject oObj)
    {
        string cType = "";
        bool lShowTB = true;
        if (Functions.IsInstanceOf(oObj, "FLAGCACHE"))
        {
            oCurrentWindow = oFlagWindow;
        }
        else if (Functions.IsInstanceOf(oObj, "GROUPCACHE"))
        {
            oCurrentWindow = oGroupWindow;
        }
        else if (Functions.IsInstanceOf(oObj, "GROUPELEMENTCACHE"))
        {
            oCurrentWindow = oGroupElementWindow;
        }
        else if (Functions.IsInstanceOf(oObj, "FIELDCACHE"))
        {
            var oField = (FieldCache)oObj;
            cType = oField.Type;
            if (cType == "l")
            {
                oCurrentWindow = olFieldWindow;
            }
            else if (cType == "d")
            {
                oCurrentWindow = osdFieldWindow;
            }
            else if (cType == "N")
            {
                oCurrentWindow = oNFieldWindow;
            }
            else if ((cType == "D") || (cType == "X"))
            {
                oCurrentWindow = oDFieldWindow;
            }
            else if (cType == "C")
            {
                oCurrentWindow = oCFieldWindow;
            }
            else if (cType == "R")
            {
                oCurrentWindow = oRFieldWindow;
            }
            else if (cType == "B")
            {
                oCurrentWindow = oBFieldWindow;
            }
            else if (cType == "P")
            {
                oCurrentWindow = oPFieldWindow;
            }
            else
            {
                oCurrentWindow = olFieldWindow;
            }
        }
        else if (Functions.IsInstanceOf(oObj, "WINDOWCACHE"))
        {
            oCurrentWindow = oWelcomeWindow;
            lShowTB = false;
        }
        else
        {
            // An object of any other class, including null, only logs a line; oCurrentWindow keeps
            // its previous value and is refilled below with this object.
            Functions.QOut("DynamicTabWindowEditor:TreeViewSelectionChanged() Unknown class: " +
                Functions.AsString(oObj));
            lShowTB = false;
        }
        if (lShowTB)
        {
            Functions.Send(((ChildAppWindow)this).ToolBar, new __Symbol("EnableItem"), 1086);
        }
        else
        {
            Functions.Send(((ChildAppWindow)this).ToolBar, new __Symbol("DisableItem"), 1086);
        }
        this.SetPaneClient(oCurrentWindow, 2);
        Functions.Send(oCurrentWindow, new __Symbol("FILL"), oObj);
        oCurrentWindow.Show();
    }

    /// <summary>
    /// Creates a child under the selected object through NewChild and shows it selected. An empty
    /// selection or an empty result changes nothing. Unlike the template adders, this method does
    /// not save; the child stays in the cache until TabEditorSaveCache or the close prompt writes
    /// it.
    /// </summary>
    public sealed override void DynamicTabEditorAddCacheObject()
    {
        WindowCacheObject oNewChild;
        var oCacheObj = GetSelectedObject();
        if (!Functions.Empty((__Usual)oCacheObj))
        {
            oNewChild = oCacheObj.NewChild();
            if (!Functions.Empty((__Usual)oNewChild))
            {
                ConfigureNewChild(oNewChild);
                RefreshTreeView();
                var i = Functions.AScan(aObjects, oNewChild);
                ((TreeView)oTreeView).EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
                ((TreeView)oTreeView).SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
            }
        }
    }

    /// <summary>
    /// Writes a tree item's Value key, text and icon from its cache object, then re-sorts the
    /// children of that object's parent. The Value key joins the numbers of every level down to the
    /// object; for an element it is flag, group and element number in a row. Icon indices 1 to 4
    /// follow the order of the image list built in Init. The root and unknown classes return before
    /// SetItemAttributes, so their items stay as they are.
    /// </summary>
    public override void RefreshTreeViewItem(TreeViewItem oTreeViewItem)
    {
        if (Functions.Empty((__Usual)oTreeViewItem))
        {
            return;
        }
        var oCacheObj = (WindowCacheObject)__Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTreeViewItem.NameSym))) - 1]);
        // Always true, so every branch below always updates the item.
        bool lInactive = true;
        if (Functions.IsInstanceOf(oCacheObj, "FLAGCACHE"))
        {
            var oObj = (FlagCache)oCacheObj;
            if (lInactive)
            {
                oTreeViewItem.Value = oObj.FlagNo;
                oTreeViewItem.TextValue = oObj.Name;
                oTreeViewItem.ImageIndex = 1;
                oTreeViewItem.SelectedImageIndex = 1;
            }
            // Each branch sorts the object's parent: the window for a flag, the flag for a group,
            // the group for an element and the element for a field.
            oObj.Window.SortChildren();
        }
        else if (Functions.IsInstanceOf(oCacheObj, "GROUPCACHE"))
        {
            var oObj = (GroupCache)oCacheObj;
            if (lInactive)
            {
                oTreeViewItem.Value = oObj.Flag.FlagNo + oObj.GroupNo;
                oTreeViewItem.TextValue = ((WindowCacheObject)oObj).Label;
                oTreeViewItem.ImageIndex = 2;
                oTreeViewItem.SelectedImageIndex = 2;
            }
            oObj.Flag.SortChildren();
        }
        else if (Functions.IsInstanceOf(oCacheObj, "GROUPELEMENTCACHE"))
        {
            var oObj = (GroupElementCache)oCacheObj;
            {
                if (lInactive)
                {
                    oTreeViewItem.Value = oObj.Group.Flag.FlagNo + oObj.Group.GroupNo + oObj.GroupElementNo;
                    oTreeViewItem.TextValue = ((WindowCacheObject)oObj).Label;
                    oTreeViewItem.ImageIndex = 3;
                    oTreeViewItem.SelectedImageIndex = 3;
                }
                oObj.Group.SortChildren();
            }
        }
        else if (Functions.IsInstanceOf(oCacheObj, "FIELDCACHE"))
        {
            var oObj = (FieldCache)oCacheObj;
            if (lInactive)
            {
                oTreeViewItem.Value = oObj.GroupElement.Group.Flag.FlagNo + oObj.GroupElement.Group.GroupNo + oObj.GroupElement.GroupElementNo + oObj.FieldNo;
                oTreeViewItem.TextValue = oObj.LabelAndType;
                oTreeViewItem.ImageIndex = 4;
                oTreeViewItem.SelectedImageIndex = 4;
            }
            oObj.GroupElement.SortChildren();
        }
        else
        {
            return;
        }
        oTreeView.SetItemAttributes(oTreeViewItem);
    }

    /// <summary>
    /// Calls Delete on the selected object, rebuilds the tree and then shows, selects and expands
    /// the item that was its parent. The parent tree item is captured before RefreshTreeView clears
    /// and refills the tree. Nothing is saved here.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void DynamicTabEditorDeleteCacheObject(params __Usual[] args)
    {
        var oCacheObj = GetSelectedObject();
        if (Functions.Empty((__Usual)oCacheObj))
        {
            return;
        }
        oCacheObj.Delete();
        var treeViewItem = (TreeViewItem)__Usual.ToObject(((TreeView)oTreeView).GetSelectedItem());
        treeViewItem = (TreeViewItem)__Usual.ToObject(treeViewItem.Parent);
        RefreshTreeView();
        ((TreeView)oTreeView).EnsureVisible(treeViewItem);
        ((TreeView)oTreeView).SelectItem(treeViewItem);
        ((TreeView)oTreeView).Expand(treeViewItem);
    }

    /// <summary>
    /// Maps the selected tree item to its cache object through aObjects and returns null when
    /// nothing is selected. Most commands start from this result.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override WindowCacheObject GetSelectedObject(params __Usual[] args)
    {
        WindowCacheObject Ret;
        var oTreeViewItem = (TreeViewItem)__Usual.ToObject(((TreeView)oTreeView).GetSelectedItem());
        if (!Functions.Empty((__Usual)oTreeViewItem))
        {
            Ret = (WindowCacheObject)__Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTreeViewItem.NameSym))) - 1]);
        }
        else
        {
            Ret = null;
        }
        return Ret;
    }

	/// <summary>
	/// Builds the editor once its fields are set. It sets up window geometry, the menu and toolbar,
	/// the property windows for each object kind and the lookup lists the field windows need. Last,
	/// it creates the tree view and fills it from oWindowCache. The wait pointer is shown until the
	/// caption is set.
	/// </summary>
	private void Init()
	{
		// The calculation-function list starts with a single empty string ahead of the label and
		// function-name pairs read below.
		__Usual[] p = new __Usual[] { "" };
		ImageList oImageList;
		var aCalcFunctions = new __Array(p);
		var nEditX = this.nX;
		var nEditY = this.nY;
		Icon = new ICONROFUS();
		Layout = new Dimension(2, 2);
		Origin = new Point(10, 10);
		Size = new Dimension(nEditX, nEditY);
		((ChildAppWindow)this).Menu = new DynamicEditorMenu(__Usual.op_Implicit(oProject), 888);
		((SplitWindow)this).ToolBar = Functions.IVarGet(__Usual.ToObject(((Window)this).Menu), "Toolbar");
		// Toolbar item 1086 starts disabled; SetCurrentWindow enables it once a flag, group,
		// element or field is selected.
		Functions.Send(((ChildAppWindow)this).ToolBar, new __Symbol("DisableItem"), 1086);
		Accelerator = Functions.IVarGet(__Usual.ToObject(((Window)this).Menu), "Accelerator");
		// Pane 1 takes two fifths of the width and pane 2 three fifths, both at half the height;
		// pane 3 spans the full width. With nX 1000 and nY 800 that gives 400x400, 600x400 and
		// 1000x400. The division by 5 drops the remainder first, so nX 1004 still gives 400 and
		// 600.
		SetPaneSize(new Dimension((int)(nEditX / 5 * 2), (int)(nEditY / 2)), 1);
		SetPaneSize(new Dimension((int)(nEditX / 5 * 3), (int)(nEditY / 2)), 2);
		SetPaneSize(new Dimension(nEditX, (int)(nEditY / 2)), 3);
		oPointer = new Pointer((int)PointerType.IdleWait);
		VulcanVOGUIClasses.Functions.ApplicationExec(1);
		oFlagWindow = new FlagEditorPropWindow(this, this.oProject, this.oCacheManager.UsePlacement);
		oGroupWindow = new GroupEditorPropWindow(this, this.oProject);
		oGroupElementWindow = new GroupElementEditorPropWindow(this, this.oProject);
		oWelcomeWindow = new TabEditorWindowNew(this, this.oProject);
		VulcanVOGUIClasses.Functions.ApplicationExec(1);

		// Reads label and function-name pairs. If the query fails, the list keeps only its first
		// empty entry; the query is closed either way.
		var oQuery = new SQLQuery(oProject.Connection, "select proname, f.label FROM room_surface_treatment_calculate_function f JOIN pg_proc p ON (p.oid=f.name)", new __Array(), oProject.Debug);
		if (oQuery.Success)
		{
			while (!oQuery.EOF)
			{
				Functions.AAdd(aCalcFunctions, new __Array(new __Usual[]
				{
					Library.Functions.FromDBToString(oQuery.FieldGetByName("label")),
					Library.Functions.FromDBToString(oQuery.FieldGetByName("proname")),
				}));
				oQuery.Skip(1);
			}
		}
		oQuery.Close();
		VulcanVOGUIClasses.Functions.ApplicationExec(1);

		var aDataTypes = new __Array();
		// Each data type entry pairs a display text with the row id. The text is the translated
		// ifc_value_type, then " - ", then the symbol. Only rows with a symbol are read, in id
		// order, and only the numeric field window receives this list.
		oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM data_type WHERE symbol IS NOT NULL ORDER BY id", new __Array(), oProject.Debug);
		if (oQuery.Success)
		{
			while (!oQuery.EOF)
			{
				Functions.AAdd(aDataTypes, new __Array(new __Usual[]
				{
					Language.Language.GetLang(Library.Functions.FromDBToString(oQuery.FieldGetByName("ifc_value_type"))) + " - " + Library.Functions.FromDBToString(oQuery.FieldGetByName("symbol")),
					Library.Functions.FromDBToInt(oQuery.FieldGetByName("id")),
				}));
				oQuery.Skip(1);
			}
		}
		oQuery.Close();
		VulcanVOGUIClasses.Functions.ApplicationExec(1);

		// Each field window gets its own FieldPropDrawer, and all of them share the same
		// calculation-function list.
		olFieldWindow = new LogicalFieldPropertyWindow(this, this.oProject, new FieldPropDrawer(__Usual._NIL, this.oProject, aCalcFunctions));
		osdFieldWindow = new DescFieldPropertyWindow(this, this.oProject, new FieldPropDrawer(__Usual._NIL, this.oProject, aCalcFunctions));
		oNFieldWindow = new NumericFieldPropertyWindow(this, this.oProject, new FieldPropDrawer(__Usual._NIL, this.oProject, aCalcFunctions), aDataTypes);
		oDFieldWindow = new MultiLineFieldPropertyWindow(this, this.oProject, new FieldPropDrawer(__Usual._NIL, this.oProject, aCalcFunctions));
		oCFieldWindow = new TextFieldPropertyWindow(this, this.oProject, new FieldPropDrawer(__Usual._NIL, this.oProject, aCalcFunctions));
		oRFieldWindow = new RadioFieldPropertyWindow(this, this.oProject, new FieldPropDrawer(__Usual._NIL, this.oProject, aCalcFunctions));
		oBFieldWindow = new ButtonFieldPropertyWindow(this, this.oProject, new FieldPropDrawer(__Usual._NIL, this.oProject, aCalcFunctions));
		oPFieldWindow = new DateFieldPropertyWindow(this, this.oProject, new FieldPropDrawer(__Usual._NIL, this.oProject, aCalcFunctions));
		VulcanVOGUIClasses.Functions.ApplicationExec(1);

		oTreeView = new Explorer_TreeView(this, 234, new Point(), new Dimension());
		oTreeView.SetStyle(0x20u);
		oTreeView.SetStyle(0x08u, false);
		oTreeView.EnableDragDrop(true);
		// Drag icons: MouseDrag passes 1 to BeginDrag for an accepted drop and 2 for a refused
		// one, matching the order these two icons are added.
		oImageList = new ImageList(2, new Dimension(16, 16), __Usual._NIL, 33);
		oImageList.Add(new Icon(new Resource_IDT_Y()));
		oImageList.Add(new Icon(new Resource_IDT_X()));
		oTreeView.DragImageList = oImageList;
		// Icons in the order flag, group, group element, field, matching ImageIndex 1 to 4 set in
		// RefreshTreeViewItem.
		oImageList = new ImageList(4, new Dimension(16, 16), __Usual._NIL, 33);
		oImageList.Add(new Icon(new Resource_IDT_FLAG()));
		oImageList.Add(new Icon(new Resource_IDT_GROUP()));
		oImageList.Add(new Icon(new Resource_IDT_GROUP_ELEMENT()));
		oImageList.Add(new Icon(new Resource_IDT_FIELD()));
		oTreeView.ImageList = oImageList;
		oTreeView.ContextMenu = new DynamicTabEditorTreeViewContextMenu(oProject, 1);
		// Pane 1 holds the tree and pane 2 the welcome window; oCurrentWindow is not set here and
		// is first assigned by SetCurrentWindow.
		SetPaneClient(oTreeView, 1);
		oTreeView.Show();
		SetPaneClient(oWelcomeWindow, 2);
		oWelcomeWindow.Show();
		RefreshTreeView();
		oPointer = new Pointer((int)PointerType.UpArrow);
		Caption = "Dynamic GUI editor - " + this.oWindowCache.Type;
		Library.Functions.CenterWin(__Usual.op_Implicit(this));
	}

    /// <summary>
    /// Lets the base handle the command first. Then item 1092 moves the keyboard focus to the tree
    /// and item 1091 to the current property window. Always returns NIL.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual MenuCommand(params __Usual[] args)
    {
        __Usual RetVal, oEvent = default;
        if (args.Length > 0)
        {
            oEvent = args[0];
        }
        base.MenuCommand(oEvent);
        //Query ownside command
        if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == (__Usual)1092)
        {
            oTreeView.SetFocus();
        }
        else if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemID") == (__Usual)1091)
        {
            oCurrentWindow.SetFocus();
        }
        RetVal = __Usual._NIL;
        return RetVal;
    }

    /// <summary>
    /// Resets which menu items are enabled each time the menu opens. A fixed set is disabled, then
    /// 1087 and 1270 are re-enabled, and the rest depend on the selection. A field turns on 1086,
    /// 1324 and 1325. The root turns on 1085, plus 1326 while a copy source is held. A flag, group
    /// or element turns on both sets. A group also turns on 1191, 1192 and 1179. With no selection
    /// only 1087 and 1270 stay enabled.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual MenuInit(params __Usual[] args)
    {
        __Usual RetVal, MenuInit = default;
        if (args.Length > 0)
        {
            MenuInit = args[0];
        }

        Vulcan.VO.Menu oMenu;
        base.MenuInit(MenuInit);
        // An event without a real menu goes to the base only and returns before any item is
        // touched.
        if (!Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(MenuInit), "Menu"), "_MENU"))
        {
            RetVal = __Usual._NIL;
            return RetVal;
        }
        oMenu = (Vulcan.VO.Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(MenuInit), "Menu"));
        oMenu.DisableItem(1085);
        oMenu.DisableItem(1086);
        oMenu.DisableItem(1087);
        oMenu.DisableItem(1270);
        oMenu.DisableItem(1324);
        oMenu.DisableItem(1325);
        oMenu.DisableItem(1326);
        oMenu.DisableItem(1192);
        oMenu.DisableItem(1191);
        oMenu.DisableItem(1179);
        oMenu.EnableItem(1087);
        oMenu.EnableItem(1270);
        var oObj = GetSelectedObject();
        if (Functions.Empty((__Usual)oObj))
        {
            RetVal = __Usual._NIL;
            return RetVal;
        }
        if (Functions.IsInstanceOfUsual(oObj, "FLAGCACHE") || Functions.IsInstanceOfUsual(oObj, "GROUPCACHE") ||
            Functions.IsInstanceOfUsual(oObj, "GROUPELEMENTCACHE") || Functions.IsInstanceOfUsual(oObj, "WINDOWCACHE"))
        {
            oMenu.EnableItem(1085);
            if (!Functions.Empty((__Usual)oCopyFromElement))
            {
                oMenu.EnableItem(1326);
            }
        }
        if (Functions.IsInstanceOfUsual(oObj, "FLAGCACHE") || Functions.IsInstanceOfUsual(oObj, "GROUPCACHE") ||
            Functions.IsInstanceOfUsual(oObj, "GROUPELEMENTCACHE") || Functions.IsInstanceOfUsual(oObj, "FIELDCACHE"))
        {
            oMenu.EnableItem(1086);
            oMenu.EnableItem(1324);
            oMenu.EnableItem(1325);
        }
        if (Functions.IsInstanceOfUsual(oObj, "GROUPCACHE"))
        {
            oMenu.EnableItem(1192);
            oMenu.EnableItem(1191);
            oMenu.EnableItem(1179);
        }
        RetVal = __Usual._NIL;
        return RetVal;
    }


	/// <summary>
	/// Finishes a drag started in the tree. A move happens only when the tree shows a drop
	/// highlight and both oTVItemDrop and oTVItemDrag are set. Objects under the same parent are
	/// reordered. An object dropped on its own parent is moved with a null insert point. Any other
	/// drop moves the object to a new parent, saves and rebuilds the cache tree. The tree is then
	/// rebuilt and the moved object reselected.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oEvt" })]
	public override __Usual MouseButtonUp(params __Usual[] args)
	{
		__Usual RetVal, oEvt = default;
		TreeViewItem oTarget;
		Point oPos;
		if (args.Length > 0)
		{
			oEvt = args[0];
		}

		RetVal = base.MouseButtonUp(new __Usual[] { oEvt });

		oPos = (Point)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvt), "Position"));
		oPos.X = (int)((__Usual)oPos.X - Functions.IVarGet(__Usual.ToObject(oTreeView.Origin), "X"));
		oPos.Y = (int)((__Usual)oPos.Y - Functions.IVarGet(__Usual.ToObject(oTreeView.Origin), "Y"));
		this.Pointer = new Pointer((int)PointerType.IdleWait);
		oTarget = (TreeViewItem)__Usual.ToObject(oTreeView.GetDropHighlight());
		if (((oTarget == null)==false) && ((oTVItemDrop == null)==false) && ((oTVItemDrag == null)==false))
		{
			// Removes the drop highlight from the target item.
			oTreeView.SelectItem(oTarget, new __Symbol("DROPHIGHLIGHT"), false);
			uint iNewPos;
			var oNewObj = (WindowCacheObject)__Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTVItemDrag.NameSym))) - 1]);
			var oTargetObj = (WindowCacheObject)__Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTVItemDrop.NameSym))) - 1]);
			if (oNewObj.Parent == oTargetObj.Parent)
			{
				oNewObj.Parent.MoveChildInFrontOf(oNewObj, oTargetObj);
			}
			else if (oNewObj.Parent == oTargetObj)
			{
				oNewObj.Parent.MoveChildInFrontOf(oNewObj, null);
			}
			else
			{
				// Generate new parent
				WindowCacheObject oNewParent;
				// Only drops that MouseDrag accepted reach here. A same-class target makes the
				// target's parent the new parent and puts the object in front of the target. A
				// target one level up becomes the parent itself, and the insert point is null.
				// Example: field F from element E1 dropped on field G of element E2 lands before
				// G; dropped on E2 itself, it joins E2 with a null insert point.
				if (Functions.ClassName(oNewObj) == Functions.ClassName(oTargetObj))
				{
					oNewParent = oTargetObj.Parent;
				}
				else
				{
					oNewParent = oTargetObj;
					oTargetObj = null;
				}

				// The cache is saved before the move and again after it. Only then is the tree
				// rebuilt with Build from the project connection, so the rebuilt tree is read
				// after the second save.
				TabEditorSaveCache();

				// Remove from current parent
				oNewObj.Parent.RemoveChild(oNewObj);

				// Add to new parent and change eventual id's of object and childs
				oNewParent.AppendChild(oNewObj);
				oNewObj.SetNewParent(oNewParent, oCacheManager, oProject);

				// Move to the correct position
				oNewParent.MoveChildInFrontOf(oNewObj, oTargetObj);

				TabEditorSaveCache();


				// Rebuild cachetree 
				oWindowCache = oCacheManager.Build(oProject.Connection, (RuntimeLogger)__Usual.ToObject(oProject.Debug));
			}
			// Rebuild treeview
			RefreshTreeView();
			// Select new object
			iNewPos = Functions.AScan(aObjects, oNewObj);
			((TreeView)oTreeView).SelectItem(Functions.String2Symbol(Functions.AsString(iNewPos)));
			((TreeView)oTreeView).EnsureVisible(Functions.String2Symbol(Functions.AsString(iNewPos)));
		}
		this.Pointer = new Pointer((int)PointerType.UpArrow);
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { })]
	public override void MoveSelectedItemUp(params __Usual[] args)
	{
		this._DoMoveSelectedItem(true);
	}

	/// <summary>
	/// Runs while the mouse drags over the tree. It highlights the item under the pointer, decides
	/// whether the dragged object may be dropped there and swaps the drag icon to show the answer.
	/// A drop is accepted onto an object of the same class, or onto the class one level up: a group
	/// onto a flag, an element onto a group, a field onto an element. Any other target, including
	/// the root, sets oTVItemDrop to null.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oEvt" })]
	public override __Usual MouseDrag(params __Usual[] args)
	{
		__Usual RetVal, oEvt = default;
		TreeViewItem oTarget;
		Point oPos;
		__Symbol sType;
		__Symbol sTargetType;
		bool lOK = false;
		if (args.Length > 0)
		{
			oEvt = args[0];
		}

		oPos = (Point)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvt), "Position"));
		// Event positions are relative to this window; subtracting the tree's origin gives the
		// point GetItemAtPosition needs.
		oPos.X = (int)((__Usual)oPos.X - Functions.IVarGet(__Usual.ToObject(oTreeView.Origin), "X"));
		oPos.Y = (int)((__Usual)oPos.Y - Functions.IVarGet(__Usual.ToObject(oTreeView.Origin), "Y"));
		oTarget = (TreeViewItem)__Usual.ToObject(oTreeView.GetItemAtPosition(oPos));
		if (((oTarget == null)==false) && (DragImageList != new __Usual((object)null)))
		{
			Functions.Send(this.DragImageList, new __Symbol("DragLeave"));
			oTreeView.SelectItem(oTarget, new __Symbol("DROPHIGHLIGHT"));
			if (!Functions.Empty((__Usual)oTVItemDrag))
			{
				// Each level's Value appends another number to its parent's key. When the dragged
				// item's key is at least two characters longer than the target's, the target is
				// expanded and scrolled into view.
				if (((string)oTVItemDrag.Value).Length != 0 && (((string)oTVItemDrag.Value).Length - 2) >= (((string)oTarget.Value).Length))
				{
					oTarget.Expand();
					oTreeView.EnsureVisible(oTarget.NameSym);
				}

				sType = (__Symbol)Functions.ClassName(__Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTVItemDrag.NameSym))) - 1]));
				sTargetType = (__Symbol)Functions.ClassName(__Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTarget.NameSym))) - 1]));
				// Example: a field over another field or over an element is accepted; a field over
				// a group, or a flag over the root, is refused.
				if ((sType == sTargetType) || ((sType == new __Symbol("GROUPCACHE")) && (sTargetType == new __Symbol("FLAGCACHE"))) ||
					((sType == new __Symbol("GROUPELEMENTCACHE")) && (sTargetType == new __Symbol("GROUPCACHE"))) ||
					((sType == new __Symbol("FIELDCACHE")) && (sTargetType == new __Symbol("GROUPELEMENTCACHE"))))
				{
					lOK = true;
				}
			}

			// The drag image is ended and begun again with the icon for the result, then
			// re-entered at the event position.
			Functions.Send(this.DragImageList, new __Symbol("EndDrag"));
			if (lOK)
			{
				Functions.Send(this.DragImageList, new __Symbol("BeginDrag"), 1);
				oTVItemDrop = oTarget;
			}
			else
			{
				Functions.Send(this.DragImageList, new __Symbol("BeginDrag"), 2);
				oTVItemDrop = null;
			}

			Functions.Send(this.DragImageList, new __Symbol("DragEnter"), Functions.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
		}

		RetVal = base.MouseDrag(oEvt);
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { })]
	public override void MoveSelectedItemDown(params __Usual[] args)
	{
		this._DoMoveSelectedItem(false);
	}

	/// <summary>
	/// With Ctrl held (virtual key 17), C copies the selected object and V pastes onto it. Other
	/// keys are ignored, and the base handler is not called.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
	public override __Usual OnKey(params __Usual[] args)
	{
		__Usual RetVal, oCon, wKeyCode = default;
		if (args.Length > 0)
		{
			oCon = args[0];
			if (args.Length > 1)
			{
				wKeyCode = args[1];
			}
		}

		if (VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0)
		{
			switch ((int)wKeyCode)
			{
				case (int)67:
					Copy();
					break;
				case (int)86:
					Paste();
					break;
			}
		}

		RetVal = __Usual._NIL;
		return RetVal;
	}

    /// <summary>
    /// Pastes the remembered copy source into the selected object through PasteCache. An empty
    /// result shows an error box and nothing is saved. Otherwise the cache is saved, the tree
    /// rebuilt and the new object selected. The copy source stays set, so repeated pastes reuse it.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void Paste(params __Usual[] args)
    {
        if (!Functions.Empty((__Usual)oCopyFromElement))
        {
            WindowCacheObject oNewObj;
            var oObj = GetSelectedObject();
            if (!Functions.Empty((__Usual)oObj))
            {
                oNewObj = oObj.PasteCache(oCopyFromElement, oCacheManager);
                if (Functions.Empty((__Usual)oNewObj))
                {
                    Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_PASTE"), Language.Language.GetLang("LANG_PASTE_DYNFIELD_INVALID"),this);
                    return;
                }
                TabEditorSaveCache();

                RefreshTreeView();
                var i = Functions.AScan(aObjects, oNewObj);
                ((TreeView)oTreeView).EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
                ((TreeView)oTreeView).SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(i))));
            }
        }
    }

    /// <summary>
    /// Re-applies text and icon to the selected tree item after its object has changed, without
    /// rebuilding the tree.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void RefreshCurrentItem(params __Usual[] args)
    {
        RefreshTreeViewItem((TreeViewItem)__Usual.ToObject(((TreeView)oTreeView).GetSelectedItem()));
    }

    /// <summary>
    /// Writes all changes back in a fixed order. Pending edits in pane 2 go into the cache first.
    /// Then fields whose value lists lost entries are settled with the user. Then the cache manager
    /// saves the tree through the project connection, and pane 2 reloads. The enum check and the
    /// save both read the cache objects that the pane's SAVE updates, so SAVE has to come first.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void TabEditorSaveCache(params __Usual[] args)
    {
        this.Pointer = new Pointer((int)PointerType.IdleWait);
        Save();
        this.CheckFieldsWithDataEnumChanges();
        oCacheManager.Save(oWindowCache, oProject.Connection, (RuntimeLogger)__Usual.ToObject(oProject.Debug));
        Functions.Send(this.GetPaneClient(2), new __Symbol("RELOAD"));
        this.Pointer = new Pointer((int)PointerType.UpArrow);
    }

    /// <summary>
    /// Shows a preview of the flag that holds the selection in pane 3; nothing happens when
    /// CurrentFlag is empty. Group labels are aligned to the widest label only when the cache
    /// manager is an RFPCACHEMANAGER or ARTICLECACHEMANAGER.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void RefreshTab(params __Usual[] args)
    {
        var oFlag = CurrentFlag;
        if (!Functions.Empty((__Usual)oFlag))
        {
            TabWindowDrawerProperties oTWDP = new TabWindowDrawerProperties();
            if (Functions.IsInstanceOfUsual(oCacheManager, "RFPCACHEMANAGER") ||
                Functions.IsInstanceOfUsual(oCacheManager, "ARTICLECACHEMANAGER"))
            {
                oTWDP.AlignGroupsToMaxLabel = true;
            }
            oPreviewWindow = new DynamicFlagWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject), oFlag, oTWDP);
            this.SetPaneClient(oPreviewWindow, 3);
            oPreviewWindow.Show();
            Functions.Send(oPreviewWindow, new __Symbol("DRAWCONTROLS"));
        }
    }

    /// <summary>
    /// Clears the tree and aObjects and refills both from oWindowCache, depth first. The order is
    /// the root, then each flag, its groups column by column, their elements and their fields; any
    /// object marked IsDeleted is skipped. Items are named by their position in aObjects, so one
    /// flag with one group, one element and two fields gives names 1 to 6 in that order. With no
    /// cache loaded, only an error box is shown and the tree and aObjects stay as they were.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override unsafe void RefreshTreeView(params __Usual[] args)
    {
        if (Functions.Empty((__Usual)oWindowCache))
        {
            Library.Functions.ErrorMsgBox("No cache", "No cache loaded. Check userrights for loading the cache", this);
        }
        else
        {
            aObjects = new __Array();
            // Window redraw is locked during the rebuild and released by passing null after the
            // last item is added.
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(oTreeView.Handle());
            oTreeView.DeleteAll();
            aObjects.Add(oWindowCache);

            // The root is always item 1 and carries the key "0"; RefreshTreeViewItem is never
            // called for it.
            __Symbol sRootNo = Functions.String2Symbol(Functions.AllTrim(Functions.Str(Functions.ALen(aObjects))));
            var m = new TreeViewItem(sRootNo, oWindowCache.Label, "0", 0, 0);
            m.ImageIndex = 99;
            m.Bold = true;
            oTreeView.AddItem(new __Symbol("ROOT"), m);
            FlagCache oFlag;
            for (uint iFlagsCount = 1; iFlagsCount <= Functions.ALen(oWindowCache.aFlags); iFlagsCount++)
            {
                oFlag = (FlagCache)__Usual.ToObject(oWindowCache.aFlags[(int)iFlagsCount - 1]);
                if (oFlag.IsDeleted)
                    continue;

                aObjects.Add(oFlag);
                __Symbol sCurrObjectsCount = Functions.String2Symbol(Functions.AllTrim(Functions.Str(Functions.ALen(aObjects))));
                m = new TreeViewItem(sCurrObjectsCount, oFlag.Name, oFlag.FlagNo);
                m.Bold = true;
                // Each object is added to aObjects before RefreshTreeViewItem runs, because that
                // method finds the object through the item's name.
                this.RefreshTreeViewItem(m);
                oTreeView.AddItem(sRootNo, m);
                // aColumns holds one array of groups per column; the columns are walked in order,
                // so groups are numbered column by column.
                for (uint iGroupsCount = 1; iGroupsCount <= Functions.ALen(oFlag.aColumns); iGroupsCount++)
                {
                    __Array aGroupArray = ((__Array)oFlag.aColumns[(int)iGroupsCount - 1]);
                    for (uint k = 1; k <= Functions.ALen(aGroupArray); k++)
                    {
                        GroupCache oGroup = (GroupCache)__Usual.ToObject(aGroupArray[(int)k - 1]);

                        if (oGroup.IsDeleted)
                            continue;

                        aObjects.Add(oGroup);
                        __Symbol sCurrGroupNo = Functions.String2Symbol(Functions.AllTrim(Functions.Str(Functions.ALen(aObjects))));
                        m = new TreeViewItem(sCurrGroupNo, oGroup.Label, oFlag.FlagNo + oGroup.GroupNo);
                        oTreeView.AddItem(sCurrObjectsCount, m);
                        this.RefreshTreeViewItem(m);
                        for (uint iGroupElementCount = 1; iGroupElementCount <= Functions.ALen(oGroup.aElements); iGroupElementCount++)
                        {
                            var oGroupElement = (GroupElementCache)__Usual.ToObject(oGroup.aElements[(int)iGroupElementCount - 1]);
                            if (oGroupElement.IsDeleted)
                                continue;

                            aObjects.Add(oGroupElement);
                            __Symbol sCurrGroupElementNo = Functions.String2Symbol(Functions.AllTrim(Functions.Str(Functions.ALen(aObjects))));
                            m = new TreeViewItem(sCurrGroupElementNo, oGroupElement.Label, oFlag.FlagNo + oGroup.GroupNo + oGroupElement.GroupElementNo);
                            oTreeView.AddItem(sCurrGroupNo, m);
                            this.RefreshTreeViewItem(m);
                            for (uint iFieldElementCount = 1; iFieldElementCount <= Functions.ALen(oGroupElement.aFields); iFieldElementCount++)
                            {
                                var oField = (FieldCache)__Usual.ToObject(oGroupElement.aFields[(int)iFieldElementCount - 1]);
                                if (oField.IsDeleted)
                                    continue;

                                aObjects.Add(oField);
                                __Symbol sCurrFieldNo = Functions.String2Symbol(Functions.AllTrim(Functions.Str(Functions.ALen(aObjects))));
                                m = new TreeViewItem(sCurrFieldNo, oField.Label, oFlag.FlagNo + oGroup.GroupNo + oGroupElement.GroupElementNo + oField.FieldNo);
                                oTreeView.AddItem(sCurrGroupElementNo, m);
                                this.RefreshTreeViewItem(m);
                            }
                        }
                    }
                }
            }
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);

            // The root is expanded after the redraw lock is released.
            oTreeView.Expand(sRootNo);
        }
    }


	/// <summary>
	/// Asks the window in pane 2 to store its edits in the cache object it shows; no database write
	/// happens here.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void Save(params __Usual[] args)
	{
		Functions.Send(GetPaneClient(2), new __Symbol("SAVE"));
	}

	/// <summary>
	/// Checks each field whose value list changed and that the cache manager reports as dependant.
	/// Old values missing from the new list are collected, skipping blank ones, and the user maps
	/// each to a replacement. The choices are the new list plus an empty entry if it lacks one. If
	/// the dialog is confirmed, each old value is recorded with AddDependant. If not, the field's
	/// list is restored from the original and OriginalDataEnum is cleared.
	/// </summary>
	private void CheckFieldsWithDataEnumChanges()
	{
		__Array aReplacements;
		DrawerProperties oDrawerProperties = null;
		string cOldValue;
		var aFields = oCacheManager.GetAllFieldsWithDataEnumChanges(oWindowCache);
		if (Functions.Empty((__Usual)aFields))
		{
			return;
		}
		for (int iField = 1; iField <= (int)Functions.ALen(aFields); iField++)
		{
			var oField = (FieldCache)__Usual.ToObject(aFields[iField - 1]);
			if (!oCacheManager.IsDependant(oField, oProject.Connection))
			{
				continue;
			}
			aReplacements = null;
			var oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oDrawerProperties));
			var aOldValues = new __Array();
			for (int iValue = 1; iValue <= (int)Functions.ALen(oField.OriginalDataEnum); iValue++)
			{
				cOldValue = (string)oField.OriginalDataEnum[iValue - 1];
				if (Functions.Empty((__Usual)cOldValue.Trim()))
				{
					continue;
				}
				if (ArrayContainsValue(oField.DataEnum, cOldValue))
				{
					continue;
				}
				// The replacement list is built once per field, on the first removed value.
				// Example: an original list A, B, C and a new list A, C, D give one combo for B
				// offering A, C, D and an empty entry; choosing D records B as replaced by D.
				if (aReplacements == null)
				{
					aReplacements = Functions.AClone(oField.DataEnum);
					if (!ArrayContainsValue(aReplacements, ""))
					{
						aReplacements.Add("");
					}
					oDrawerProperties = new DrawerProperties();
				}
				var oComboBox = new GUIElementComboBox(aReplacements, 4);
				oComboBox.OwnerAlignment = 1152u;
				oDrawer.Add(string.Format(Language.Language.GetLang("LANG_CHOOSE_REPLACEMENT_VALUE"), cOldValue), oComboBox);
				aOldValues.Add(cOldValue);
			}
			if (Functions.Empty((__Usual)aOldValues))
			{
				continue;
			}
			// Colons are removed from the text used in the dialog caption.
			string cFieldName = Functions.StrTran(oField.GroupElement.Group.Flag.Label + " - " + oField.FieldGroupName, ":", "");
			var oDlg = new DynamicGUIDialog(__Usual.op_Implicit(this), 1, Language.Language.GetLang("LANG_FIELD") + ":  " + cFieldName, __Usual.op_Implicit(oDrawer),
				__Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, true);
			oDlg.ElementAlignment = new __Array(new __Usual[] { 1 });
			oDlg.Show(3);
			if (oDlg.Result == 1)
			{
				for (int iValue = 1; iValue <= (int)Functions.ALen(aOldValues); iValue++)
				{
					cOldValue = (string)aOldValues[iValue - 1];
					// Dialog values come back in the order the combos were added, which is also
					// the order of aOldValues.
					string cNewValue = (string)oDlg.Values[iValue - 1];
					oCacheManager.AddDependant(oField, cOldValue, cNewValue);
				}
			}
			else
			{
				oField.DataEnum = oField.OriginalDataEnum;
				oField.OriginalDataEnum = null;
			}
		}
	}

	/// <summary>
	/// Compares each element's AsString with the value using exact, case-sensitive equality and
	/// stops at the first match; an empty array gives false.
	/// </summary>
	private static bool ArrayContainsValue(__Array aValues, string cValue)
	{
		for (int i = 1; i <= (int)Functions.ALen(aValues); i++)
		{
			if (Functions.AsString(aValues[i - 1]) == cValue)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs the base check first and returns its answer unless the user cancels. Pane edits are
	/// saved into the cache before the change check, so edits not yet saved count as changes. If
	/// anything changed, box result 1 saves, 2 continues without saving, and 3 returns false to
	/// keep the window open. On every path except cancel, the cache is invalidated for the
	/// application data.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oE" })]
	public override __Usual QueryClose(params __Usual[] args)
	{
		__Usual RetVal, oE = default;
		if (args.Length > 0)
		{
			oE = args[0];
		}

		bool l = (bool) base.QueryClose(oE);


		Save();
		if (oCacheManager.HasAnyChildrenChanged(oWindowCache))
		{
			switch (Library.Functions.YesNoCancelBox(Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
			{
				case 1:
					TabEditorSaveCache();
					break;
				case 2:
					break;
				case 3:
					RetVal = false;
					return RetVal;
			}
		}

		oCacheManager.InvalidateCache(oProject.AppData);
		RetVal = l;
		return RetVal;
	}

	/// <summary>
	/// Records the drag source when a left-button drag starts on a flag, group, element or field. A
	/// left-button drag from the root clears it. Drags with other buttons leave the previous value
	/// in place.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oE" })]
	public override __Usual TreeViewItemDrag(params __Usual[] args)
	{
		__Usual RetVal, oE = default;
		if (args.Length > 0)
		{
			oE = args[0];
		}

		base.TreeViewItemDrag(oE);
		if (Functions.Empty((__Usual)oE))
		{
			RetVal = __Usual._NIL;
			return RetVal;
		}
		var oTVDragEvent = (TreeViewDragEvent)__Usual.ToObject(oE);
		if (oTVDragEvent.IsLeftButton && (!Functions.Empty((__Usual)oTVDragEvent.TreeViewItem)))
		{
			var oObj = (WindowCacheObject)__Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oTVDragEvent.TreeViewItem.NameSym))) - 1]);
			if (Functions.IsInstanceOfUsual(oObj, "FLAGCACHE") || Functions.IsInstanceOfUsual(oObj, "GROUPCACHE") || Functions.IsInstanceOfUsual(oObj, "GROUPELEMENTCACHE") || Functions.IsInstanceOfUsual(oObj, "FIELDCACHE"))
			{
				oTVItemDrag = oTVDragEvent.TreeViewItem;
			}
			else
			{
				oTVItemDrag = null;
			}
		}
		RetVal = __Usual._NIL;
		return RetVal;
	}

	/// <summary>
	/// Before switching panes, asks the current property window to SAVE so its edits reach the
	/// object it showed; the result is not used. The previously selected item is then refreshed, so
	/// a changed label or type shows in the tree, and pane 2 switches to the new object. With no
	/// new item, SetCurrentWindow receives null.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
	public override __Usual TreeViewSelectionChanged(params __Usual[] args)
	{
		__Usual RetVal, oTreeViewSelectionEvent;
		WindowCacheObject oItem;
		oTreeViewSelectionEvent = default;
		if (args.Length>0)
		{
			oTreeViewSelectionEvent = args[0];
		}
		TreeViewItem oNew;
		TreeViewItem oOld;
		oItem = null;
		base.TreeViewSelectionChanged(oTreeViewSelectionEvent);
		oNew = (TreeViewItem)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem"));
		oOld = (TreeViewItem)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "OldTreeViewItem"));
		if (!Functions.Empty((__Usual)oNew))
		{
			oItem = (WindowCacheObject)__Usual.ToObject(aObjects[((int)Functions.Val(Functions.Symbol2String((__Symbol)oNew.NameSym))) - 1]);
		}
		if (!Functions.Empty((__Usual)oCurrentWindow))
		{
			if ((bool)Functions.Send(oCurrentWindow, new __Symbol("SAVE"))) { }
		}
		this.RefreshTreeViewItem(oOld);
		SetCurrentWindow(oItem);
		oTreeView.SetFocus();
		RetVal = __Usual._NIL;
		return RetVal;
	}
}
