/*
 * Files an exception through Bugreporter against a local HTTP listener, then checks the request it
 * sent and the issue key it returned. The registry values the reporter reads point at that
 * listener before the report and are deleted in the finally block, whatever the outcome.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galtenix.Tests.Core
{
    public class BugreporterTests
    {
        // An unhandled error in the client (Functions.Start's catch) is filed as an issue with the Jira
        // the settings name (BugTracker, BugTrackerProject); the issue key Jira answers comes back.
        [Fact]
        public void An_error_is_filed_with_the_tracker_the_settings_name()
        {
            // Binding to port 0 lets the system choose a free port; the listener is stopped at
            // once so that the HTTP listener can take the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var tracker = new HttpListener();
            tracker.Prefixes.Add($"http://127.0.0.1:{port}/jira/");
            tracker.Start();
            try
            {
                Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\galtenix", "BugTracker", $"http://127.0.0.1:{port}/jira");
                Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\galtenix", "BugTrackerProject", "GN");
                // Set up before the report is sent, this task takes exactly one request, answers
                // 201 with a JSON body holding an id and a key, and hands back the method, path
                // and body for the asserts.
                var received = tracker.GetContextAsync().ContinueWith(t =>
                {
                    var context = t.Result;
                    var sent = new StreamReader(context.Request.InputStream).ReadToEnd();
                    var answer = System.Text.Encoding.UTF8.GetBytes("{\"id\":\"10001\",\"key\":\"GN-7\",\"self\":\"x\"}");
                    context.Response.StatusCode = 201;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                    return Tuple.Create(context.Request.HttpMethod, context.Request.Url.AbsolutePath, sent);
                });

                // The message has two lines so that the summary assert can show only the first
                // line is used, prefixed with the exception type.
                var error = new InvalidOperationException("Room list failed\nsecond line");
                var issue = new Torvoza.Galtenix.Bugreporter.Bugreporter().ReportException(error, error, null, null, "I opened the list", "db1", "galtenix", "ann@example.com", "Ann Smith");

                // The key exists only in the listener's answer, so it proves the reporter parsed
                // the response.
                Assert.Equal("GN-7", issue.key);
                Assert.Equal("POST", received.Result.Item1);
                Assert.Equal("/jira/rest/api/2/issue", received.Result.Item2);
                var fields = JObject.Parse(received.Result.Item3)["fields"];
                Assert.Equal("GN", (string)fields["project"]["key"]);
                Assert.Equal("Bug", (string)fields["issuetype"]["name"]);
                Assert.Equal("InvalidOperationException: Room list failed", (string)fields["summary"]);
                Assert.StartsWith("I opened the list", (string)fields["description"]);
                Assert.Contains("Ann Smith <ann@example.com>", (string)fields["description"]);
            }
            finally
            {
                tracker.Close();
                // DeleteValue with false does not throw when a value is already gone.
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\galtenix", true))
                {
                    key.DeleteValue("BugTracker", false);
                    key.DeleteValue("BugTrackerProject", false);
                }
            }
        }
    }
}
