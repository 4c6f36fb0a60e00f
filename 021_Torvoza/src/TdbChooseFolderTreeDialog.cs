/*
 * Dialog that pairs the project's folder tree with a tree of chosen folders. The constructor links
 * the two windows before it loads any preselected levels. The ">" and "<" buttons forward to the
 * Add method of the left window and the Remove method of the right window. Ok copies the right
 * tree's SelectedLevels into aLevels and ends the dialog with 1. Cancel ends it with 0 and leaves
 * aLevels empty. Callers read SelectedLevels after the dialog closes.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;


public class TdbChooseFolderTreeDialog : ResizableDialog
{
	/// <summary>
	/// VO's Init(oOwner, oProject, lGetOnlyComponentFolders, aSelectedLevels) as TdbFilePropertiesDialog.ChooseFolders
	/// makes it: the project's document folders (left; Add or a double click picks a leaf folder) and the folders
	/// chosen (right, starting with the file's; Remove or a double click takes one out), OK and Cancel.
	/// </summary>
	public TdbChooseFolderTreeDialog(params Vulcan.__Usual[] args) : base(args[0], __Usual._NIL, true)
	{
		// args[1] must hold a Project. args[0] is passed to the base as the owner.
		oProject = (Project)__Usual.ToObject(args[1]);
		aLevels = new __Array(new __Usual[0]);
		Size = new Dimension(600, 450);
		// The selected window is created first because the left window receives it as
		// oSelectedWindow further down.
		oSelectedTreeWindow = new TdbSelectedFolderTreeWindow(this, __Usual.op_Implicit(oProject));
		oSelectedTreeWindow.Origin = new Point(330, 40);
		oSelectedTreeWindow.Size = new Dimension(265, 400);
		oSelectedTreeWindow.Show();
		oTreeWindow = new SelectTdbFolderTreeWindow(this, __Usual.op_Implicit(oProject));
		oTreeWindow.oSelectedWindow = oSelectedTreeWindow;
		oTreeWindow.Origin = new Point(5, 40);
		oTreeWindow.Size = new Dimension(265, 400);
		oTreeWindow.Show();
		// args[3] is optional. If it is missing or not an array, nothing is preselected.
		__Array aSelected = args.Length > 3 && VulcanRTFuncs.Functions.IsArray(args[3]) ? (__Array)args[3] : new __Array(new __Usual[0]);
		for (int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aSelected); i++)
		{
			// Each preselected level goes through the selected window's AddLevelItem, just as a
			// level picked by the user does.
			oSelectedTreeWindow.AddLevelItem((LevelItem)__Usual.ToObject(aSelected.__GetElement(i - 1)));
		}
		PushButton oButton = new PushButton(__Usual.op_Implicit(this), -1, new Point(275, 250), new Dimension(50, 20));
		// The HyperLabel symbols ADD, REMOVE, OK and CANCEL match the names of this dialog's
		// methods that the buttons reach.
		oButton.HyperLabel = new HyperLabel(new __Symbol("ADD"), ">");
		oButton = new PushButton(__Usual.op_Implicit(this), -1, new Point(275, 220), new Dimension(50, 20));
		oButton.HyperLabel = new HyperLabel(new __Symbol("REMOVE"), "<");
		oOKButton = new PushButton(__Usual.op_Implicit(this), 1, new Point(410, 9), new Dimension(80, 20), "", 65537);
		oOKButton.HyperLabel = new HyperLabel(new __Symbol("OK"), Languages.Language.GetLang("LANG_OK"));
		oCancelButton = new PushButton(__Usual.op_Implicit(this), 2, new Point(500, 9), new Dimension(80, 20), "", 65536);
		oCancelButton.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Languages.Language.GetLang("LANG_CANCEL"));
	}


protected PushButton oOKButton;

protected PushButton oCancelButton;

protected SelectTdbFolderTreeWindow oTreeWindow;

protected TdbSelectedFolderTreeWindow oSelectedTreeWindow;

protected Project oProject;
/// <summary>
/// Stays an empty array until Ok replaces it.
/// </summary>
protected __Array aLevels;


[ClipperCallingConvention(new string[] { })]
public virtual void Add(params __Usual[] u)
{
	oTreeWindow.Add();
}

public override __Array SelectedLevels
{
	get { return aLevels; }
}

[ClipperCallingConvention(new string[] { })]
public virtual void Ok(params __Usual[] u)
{
	// The levels are read before EndDialog, while the selected tree still holds them.
	aLevels = oSelectedTreeWindow.SelectedLevels;

	this.EndDialog(1);
}


[ClipperCallingConvention(new string[] { })]
public virtual void Cancel(params __Usual[] u)
{
	// aLevels is not touched, so after a cancel SelectedLevels returns the empty array set in the
	// constructor.
	this.EndDialog(0);
}


[ClipperCallingConvention(new string[] { })]
public virtual void Remove(params __Usual[] u)
{
	((SelectedLevelItemTreeWindow)this.oSelectedTreeWindow).Remove();
}
}
