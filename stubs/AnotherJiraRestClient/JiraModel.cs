// Stand-in for AnotherJiraRestClient (a Jira REST client), which NuGet does not serve here: a small
// working replacement holding what the bug reporters call. CreateIssue files an issue with Jira's REST
// API (a JSON POST to <server>/rest/api/2/issue) and answers the issue Jira made; no sign-in is sent.
namespace AnotherJiraRestClient.JiraModel
{
	/// <summary>An issue as Jira answers a create request: its id, key (e.g. "GN-123") and URL.</summary>
	public class BasicIssue
	{
		public string id { get; set; }
		public string key { get; set; }
		public string self { get; set; }
	}

	/// <summary>A new issue: the fields of Jira's create request.</summary>
	public class CreateIssue
	{
		public CreateIssue(string projectKey, string summary, string description, string issueTypeName)
		{
			fields = new { project = new { key = projectKey }, summary, description, issuetype = new { name = issueTypeName } };
		}

		public object fields { get; }
	}
}
