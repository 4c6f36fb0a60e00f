namespace Torvoza.Galtenix.Bugreporter.Jira
{
	/// <summary>An issue as the bug tracker answers a filed report: its key (e.g. "GN-123").</summary>
	public class RemoteIssue
	{
		public string key { get; set; }
	}
}
