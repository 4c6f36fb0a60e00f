/*
 * Tests the add-in's update check end to end against a one-shot HTTP listener. NewVersion reserves
 * a free loopback port, serves the given release list at RELEASES under that prefix, and runs
 * UpdateChecker with a stub IAppUpdater whose server is that prefix. The stub also decides whether
 * updates are allowed, so the switched-off case needs no command line. Each call starts and stops
 * its own listener, so the asserts share no state.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AddIns.Updates;
using Desktop.Common.Updates;
using Xunit;

namespace Galtenix.Tests.Sync
{
    // The add-in asks its release server (the RELEASES list) whether a newer build than
    // its own is out; the server is a listener on this machine.
    public class AddinUpdateTests
    {
        private sealed class Updater : IAppUpdater
        {
            /// <summary>
            /// When false, ShouldAutoUpdate refuses and hands back a non-empty reason; when true
            /// the reason is empty.
            /// </summary>
            private readonly bool allowed;

            public Updater(string server, bool allowed)
            {
                DefaultUpdateServer = server;
                this.allowed = allowed;
            }

            public string DefaultUpdateServer { get; }

            public bool ShouldAutoUpdate(string disableUpdate, out string disableReason)
            {
                disableReason = allowed ? string.Empty : "Disabled with command line option '-standalone'";
                return allowed;
            }
        }

        private static bool NewVersion(string releases, string current, bool allowed = true)
        {
            var port = FreePort();
            var prefix = $"http://localhost:{port}/addin/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                var serve = Task.Run(() =>
                {
                    try
                    {
                        var context = listener.GetContext();
                        // Only the RELEASES path gets the list. Any other path gives an empty body
                        // and so a 404, and so does an empty list, which is how the empty-list
                        // case stands for a missing server.
                        var body = context.Request.Url.AbsolutePath == "/addin/RELEASES" ? Encoding.UTF8.GetBytes(releases) : new byte[0];
                        context.Response.StatusCode = body.Length > 0 ? 200 : 404;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        // The listener was stopped before any request came (updates switched off).
                    }
                });
                var result = new UpdateChecker(new ReleaseParser(new ReleaseClient()), new Updater(prefix, allowed)).NewVersionAvailable(current);
                // Stopping before waiting matters: if the checker made no request, GetContext is
                // still blocked, and Stop makes it throw so the task ends at once. The wait is
                // also capped at five seconds so a stuck task cannot hold the test.
                listener.Stop();
                serve.Wait(TimeSpan.FromSeconds(5));
                return result;
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port; it is released again so
            // HttpListener can take it.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        private const string Releases =
            "8F2C0A11 Galtenix.Addin-2.1.0-full-118.nupkg 5242880\n" +
            "1B7E99C3 Galtenix.Addin-2.1.0-delta-123.nupkg 812000\n" +
            "0C3D5E77 Galtenix.Addin-1.9.4-full-240.nupkg 5100000\n";

        [Fact]
        public void A_newer_release_on_the_server_is_found()
        {
            Assert.True(NewVersion(Releases, "2.1.0.100"));
        }

        [Fact]
        public void The_newest_release_is_compared_part_by_part_and_updates_can_be_switched_off()
        {
            Assert.False(NewVersion(Releases, "2.1.0.123"));
            // 2.1.0.118 < 2.1.0.123 < 10.0.0.0: the build number does not outweigh the version.
            Assert.False(NewVersion(Releases, "10.0.0.0"));
            Assert.False(NewVersion(Releases, "1.0.0.1", allowed: false));
            // No list on the server (or no server): nothing to update to.
            Assert.False(NewVersion(string.Empty, "1.0.0.1"));
        }
    }
}
