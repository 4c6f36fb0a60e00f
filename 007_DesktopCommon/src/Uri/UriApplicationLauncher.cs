/*
 * Parses the galtenix link the process was started with, and forwards links to a running instance
 * over a named-pipe WCF endpoint built from server, database and project. After a successful call
 * it finds the answering process's main window through UI Automation and gives it keyboard focus.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Windows.Automation;
using Desktop.Common.Wcf;
using Infrastructure.Extensions;

namespace Desktop.Common.Uri
{
    public static class UriApplicationLauncher
    {
        public const string ProtocolPrefix = "galtenix://";

        public static ActivationUri ActivatedFromUri()
        {
            var uri = new ActivationUri { IsValid = false };
            var args = Environment.GetCommandLineArgs();

            var galtenixUri = args.FirstOrDefault(i => i.Contains(ProtocolPrefix));
            if (galtenixUri == null)
            {
                return uri;
            }

            System.Uri finalUri;
            if (!System.Uri.TryCreate(galtenixUri, UriKind.Absolute, out finalUri))
            {
                return uri;
            }

            // Segments come from the raw argument with the prefix removed, not from the parsed
            // System.Uri. For example, srv/db/42/rooms/room/id/7 after the prefix gives Host srv,
            // Db db, Project 42 and Path rooms/room/id/7.
            var parts = new Queue<string>(galtenixUri.Replace(ProtocolPrefix, string.Empty).Split('/'));
            // Fewer than two segments means there is no database, so the result stays invalid.
            // Exactly two segments gives an empty Path.
            if (parts.Count < 2)
            {
                return uri;
            }

            uri.Host = parts.Dequeue();
            uri.Db = parts.Dequeue();
            // The project segment is optional and is taken only when it passes IsInt, so a path
            // that starts right after the database is not consumed as a project.
            if (parts.Count > 0 && parts.Peek().IsInt())
            {
                uri.Project = parts.Dequeue();
            }

            uri.Path = string.Join("/", parts);
            uri.IsValid = true;

            return uri;
        }

        public static ModelToDbCallResult TryActivateRunningApplication(ActivationUri uri)
        {
            return TryActivate(uri.Host, uri.Db, uri.Project, uri.Path);
        }

        public static ModelToDbCallResult TryActivateRunningApplication(Domain.IProject project, string path)
        {
            // rethrow is true so that GaltenixWcfApplication can catch EndpointNotFoundException
            // and start a new instance.
            return TryActivate(project.ServerName, project.DatabaseName, project.Id, path, true);
        }

        private static ModelToDbCallResult TryActivate(string host, string db, string project, string path, bool rethrow = false)
        {
            ModelToDbCallResult result;
            // A numeric project adds its own segment and is appended to BaseClient, giving
            // srv/db/42/BaseClient42. Otherwise the endpoint ends in srv/db/BaseClient.
            if (project.IsInt())
            {
                result = CallExternalApplication("net.pipe://localhost/galteNix/{0}/".FormatWith(host + "/" + db + "/" + project + "/BaseClient" + project), path, rethrow);
            }
            else
            {
                result = CallExternalApplication("net.pipe://localhost/galteNix/{0}/".FormatWith(host + "/" + db + "/BaseClient"), path, rethrow);
            }

            if (!result.IsSuccessful)
            {
                return result;
            }

            // Focus moves only after a successful call, and uses the process id that the running
            // instance returned.
            var element = AutomationElement.FromHandle(Process.GetProcessById(result.ProcessId).MainWindowHandle);
            if (element == null)
            {
                return result;
            }

            if (element.Current.IsKeyboardFocusable)
            {
                element.SetFocus();
            }

            return result;
        }

        private static ModelToDbCallResult CallExternalApplication(string address, string actionUri, bool rethrow)
        {
            var channelFactory = new ChannelFactory<IModelToDbWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress(address));
            var channel = channelFactory.CreateChannel();
            try
            {
                return channel.LaunchUri(actionUri);
            }
            catch (Exception)
            {
                // Any failure, not only a missing endpoint, becomes ApplicationNotRunning unless
                // the caller asked for the exception.
                if (rethrow)
                {
                    throw;
                }

                return new ModelToDbCallResult { ApplicationNotRunning = true };
            }
            finally
            {
                // Closing waits at most one second. A faulted factory throws on Close, and
                // swallowing that keeps it from replacing the returned result or the rethrown
                // exception.
                try
                {
                    ((ICommunicationObject)channelFactory).Close(new TimeSpan(0, 0, 0, 1));
                }
                catch (CommunicationObjectFaultedException)
                {
                }
            }
        }
    }
}
