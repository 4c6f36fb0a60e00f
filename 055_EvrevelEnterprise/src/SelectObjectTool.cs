namespace Evrevel.Enterprise
{
	/// <summary>
	/// The tool that selects objects by clicking in the view.
	/// </summary>
	public interface SelectObjectTool : Tool
	{
	}
}
