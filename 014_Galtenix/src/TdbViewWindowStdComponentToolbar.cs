/// <summary>
/// The toolbar TdbViewWindow shows while its standard-component tab is selected (project, TDB
/// permission group 6, as the component/system toolbar). Its buttons were set in the VO code that
/// is not in the tree; nothing names them, so none are added.
/// </summary>
public class TdbViewWindowStdComponentToolbar : Vo.ProjectLibrary._ToolbarWithIcons
{
	public TdbViewWindowStdComponentToolbar(params Vulcan.__Usual[] args) : base(args) { }
}
