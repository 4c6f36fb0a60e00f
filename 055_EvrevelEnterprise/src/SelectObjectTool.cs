namespace Evrevel.Enterprise
{
	/// <summary>
	/// The tool that selects objects by clicking in the view; BeforeSelect may cancel a selection,
	/// AfterSelect follows each selection made.
	/// </summary>
	public interface SelectObjectTool : Tool
	{
		event ModelCancelEventHandler BeforeSelect;

		event ModelEventHandler AfterSelect;
	}
}
