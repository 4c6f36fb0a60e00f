/*
 * Contract for turning URI activations into searches, selections and post-search actions, each
 * scoped by a UriActivationScope. Each create call returns a bool, and search columns and
 * post-search actions are exposed as fixed sets.
 */
using System.Collections.Generic;
using Desktop.Common.Perspective;

namespace Desktop.Common.Uri
{
    public interface IUriHandler
    {
        string[] ValidPostSearchActions { get; }

		HashSet<string> AllowedSearchColumns { get; }

        ModuleType CurrentPerspectiveType { get; set; }

        /// <summary>
        /// performSearch defaults to true when the caller omits it.
        /// </summary>
        bool CreateSearchAndSelectAction(string identifierType, string identifier, UriActivationScope uriScope, bool performSearch = true);

		bool CreateSearch(string searchTerm, UriActivationScope uriScope);

		bool CreatePostSearchAction(string action, UriActivationScope uriScope);

    }
}
