// Stand-in for AnotherJiraRestClient (a Jira REST client), which NuGet does not serve here: a plain
// stand-in. Nothing here talks to a Jira server, so no bug report is ever sent from this machine.
namespace AnotherJiraRestClient.JiraModel
{
	/// <summary>An issue as Jira answers a create request: its id, key (e.g. "GN-123") and URL.</summary>
	public class BasicIssue
	{
		public string id { get; set; }
		public string key { get; set; }
		public string self { get; set; }
	}
}
