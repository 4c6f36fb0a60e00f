/*
 * Builds a link into the web client for a selected room, occurrence or article, using a server
 * address stored as a database preference. The address must parse as an absolute URI; otherwise
 * composing returns an empty string and CanCompose returns false.
 */
using System;
using System.Net;
using Infrastructure.ORM;
using Infrastructure.Extensions;
using Infrastructure.Preferences;

namespace Domain.Services
{
    internal class WebUriComposer : IWebUriComposer
    {
        internal const string GaltenixWebUrlPreferenceKey = "galtenix-web-url";

        private const string RoomString = "room";
        private const string OccurrenceString = "occurrence";
        private const string ArticleString = "item";

        private readonly IDbPreferenceService dbPreferenceService;

        public WebUriComposer(IDbPreferenceService dbPreferenceService)
        {
            this.dbPreferenceService = dbPreferenceService;
        }

        public string BuildWebUriFromSelection<TDbItem>(IProject project, TDbItem selection, string uriPostfix)
            where TDbItem : DbParametricItem
        {
            var serverUrl = dbPreferenceService.GetPreference<string>(GaltenixWebUrlPreferenceKey);

            // An unset or non-absolute server URL gives an empty string rather than an exception.
            if (!IsValidServerUrl(serverUrl))
                return string.Empty;

            string format = serverUrl.EnsureTrailingSlash() + project.DatabaseName + "/" + project.Id + "/#/{1}s/{1}/{0}/properties" + (uriPostfix ?? string.Empty);

            switch (selection)
            {
                case Room room:
                    format = string.Format(format, room.Id, RoomString);
                    break;

                case Occurrence occurrence:
                    format = string.Format(format, occurrence.Id, OccurrenceString);
                    break;

                case Article article:
                    format = string.Format(format, article.Id, ArticleString);
                    break;

                // Any other item type yields an empty string, even when the server URL is valid.
                default:
                    return string.Empty;
            }

            // The whole URI is percent-encoded, including the scheme, so ':', '/' and '#' become
            // escape sequences in the returned value.
            return WebUtility.UrlEncode(format);
        }

        public bool CanCompose()
        {
            var serverUrl = dbPreferenceService.GetPreference<string>(GaltenixWebUrlPreferenceKey);
            return IsValidServerUrl(serverUrl);
        }

        private bool IsValidServerUrl(string serverUrl)
        {
            return !string.IsNullOrWhiteSpace(serverUrl) && Uri.TryCreate(serverUrl, UriKind.Absolute, out var _);
        }
    }
}
