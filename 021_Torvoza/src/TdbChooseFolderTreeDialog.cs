using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;


public class TdbChooseFolderTreeDialog : ResizableDialog
{
	public TdbChooseFolderTreeDialog(params Vulcan.__Usual[] args) : base(args) { }


protected PushButton oOKButton;

protected PushButton oCancelButton;

protected SelectTdbFolderTreeWindow oTreeWindow;

protected TdbSelectedFolderTreeWindow oSelectedTreeWindow;

protected Project oProject;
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
	// The selected leaf levels are copied in before closing, so SelectedLevels stays empty after
	// Cancel.
	aLevels = oSelectedTreeWindow.SelectedLevels;

	this.EndDialog(1);
}


[ClipperCallingConvention(new string[] { })]
public virtual void Cancel(params __Usual[] u)
{
	// A result of 0 leaves aLevels as it was.
	this.EndDialog(0);
}


[ClipperCallingConvention(new string[] { })]
public virtual void Remove(params __Usual[] u)
{
	((SelectedLevelItemTreeWindow)this.oSelectedTreeWindow).Remove();
}
}
