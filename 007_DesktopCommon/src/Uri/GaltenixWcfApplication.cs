/*
 * Hands a relative galtenix link to an already running instance over WCF. If no instance is
 * listening, it opens the full link through the shell so that a new instance starts.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using Domain;

namespace Desktop.Common.Uri
{
    public static class GaltenixWcfApplication
    {
        public static bool Call(Action<string> errorAction, IProject project, string launchUri, params object[] parameters)
        {
            // launchUri is a format string, such as a UriLaunchConstants template, and parameters
            // fill its placeholders.
            var finalUri = string.Format(launchUri, parameters);
            try
            {
                var result = UriApplicationLauncher.TryActivateRunningApplication(project, finalUri);
                // An unsuccessful result is reported through errorAction, and Call still returns
                // true afterwards.
                if (!result.IsSuccessful)
                {
                    errorAction(result.ErrMsg);
                }
            }
            catch (EndpointNotFoundException)
            {
                // No endpoint is listening, so BaseUri is prepended and the link is opened. This
                // catch and FaultException must come before CommunicationException, from which
                // they derive.
                return LaunchGaltenixByUri(UriLaunchConstants.BaseUri + finalUri);
            }
            catch (TimeoutException)
            {
                errorAction(null);
                return false;
            }
            catch (FaultException)
            {
                errorAction(null);
                return false;
            }
            catch (CommunicationException)
            {
                errorAction(null);
                return false;
            }

            return true;
        }

        private static bool LaunchGaltenixByUri(string launchUri)
        {
            try
            {
                Process.Start(launchUri);
                return true;
            }
            catch (Win32Exception)
            {
                return false;
            }
        }
    }
}
