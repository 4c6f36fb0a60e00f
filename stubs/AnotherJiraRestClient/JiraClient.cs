// Stand-in for AnotherJiraRestClient (a Jira REST client), which NuGet does not serve here: see
// JiraModel.cs. The client talks to the Jira server the account names.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using AnotherJiraRestClient.JiraModel;

namespace AnotherJiraRestClient
{
	/// <summary>The Jira server to talk to (e.g. "https://jira.example/").</summary>
	public class JiraAccount
	{
		public string ServerUrl { get; set; }
	}

	public class JiraClient
	{
		private readonly JiraAccount account;

		public JiraClient(JiraAccount account)
		{
			this.account = account;
		}

		/// <summary>Files the issue; a refusal or an unreachable server throws (WebException).</summary>
		public BasicIssue CreateIssue(CreateIssue newIssue)
		{
			var serializer = new JavaScriptSerializer();
			var body = Encoding.UTF8.GetBytes(serializer.Serialize(newIssue));
			var request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(account.ServerUrl.TrimEnd('/') + "/"), "rest/api/2/issue"));
			request.Method = "POST";
			request.ContentType = "application/json";
			request.ContentLength = body.Length;
			using (var stream = request.GetRequestStream())
			{
				stream.Write(body, 0, body.Length);
			}

			using (var response = request.GetResponse())
			using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				return serializer.Deserialize<BasicIssue>(reader.ReadToEnd());
			}
		}
	}
}
