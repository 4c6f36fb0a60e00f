/*
 * Downloads the RELEASES listing under an update server URL as text, and turns any failure into an
 * empty string.
 */
using System;
using System.Net;


namespace AddIns.Updates
{
    public class ReleaseClient : IReleaseClient
    {
        private WebClient client;

        public ReleaseClient()
        {
            client = new WebClient();
        }

        public string GetReleases(string url)
        {
            try
            {
                // The name is appended verbatim, so the base URL must already end with its
                // separator.
                url = url + "RELEASES";
                return client.DownloadString(url);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
