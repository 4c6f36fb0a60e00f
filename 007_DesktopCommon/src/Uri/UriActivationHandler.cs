/*
 * Parses an activated URI path into an ordered list of UI actions and runs them on the dispatcher.
 * The first '/'-separated segment names the perspective. Each later segment is either "search"
 * followed by a term, or an item type followed by an identifier type and an identifier, optionally
 * followed by a post-search action. Segments are consumed from a shared queue in
 * UriActivationScope, and handlers append closures to its ActionList rather than acting at once.
 * Nothing runs unless the whole path parses, and the event can defer execution to a later caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Events;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Common.Uri
{
    using Uri = System.Uri;

    public class UriActivationHandler : IUriActivationHandler
    {
        private const string SearchFor = "search";
        private readonly UriHandlerMapper uriHandlerMapper;
        private readonly IModuleManager moduleManager;

        public UriActivationHandler(IModuleManager moduleManager, UriHandlerMapper uriHandlerMapper)
        {
            this.moduleManager = moduleManager;
            this.uriHandlerMapper = uriHandlerMapper;
        }

        public void HandleUriActivation(UriActivationEvent e)
        {
            // Parsing always finishes before anything runs; on failure the queued actions,
            // including any perspective switch, are discarded.
            var actionList = BuildActionList(e);
            if (!e.UriParsedOk)
            {
                return;
            }
            if (e.DelayedExecution)
            {
                // The caller receives the closure and decides when to run it; nothing is
                // dispatched here.
                e.DelayedExecutionAction = () => ExecuteActions(actionList);
            }
            else
            {
                ExecuteActions(actionList);
            }
        }

        private static void ExecuteActions(LinkedList<Action> actionList)
        {
            // BeginInvoke queues the batch asynchronously, and the actions run in insertion order,
            // so the perspective switch added first precedes any search or selection.
            GaltenixClient.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                foreach (var action in actionList)
                {
                    action();
                }
            }));
        }

        private LinkedList<Action> BuildActionList(UriActivationEvent e)
        {
            if (string.IsNullOrWhiteSpace(e.Uri))
            {
                e.UriParsedOk = true;
                return new LinkedList<Action>();
            }

            // For example, "Articles/search/pump" becomes the queue Articles, search, pump; a
            // trailing slash leaves a final empty segment that the loop below stops on.
            var uriScope = new UriActivationScope(new Queue<string>(e.Uri.Split('/')), e);
            if (uriScope.UriParts.Count < 1)
            {
                e.UriParsedOk = false;
                return new LinkedList<Action>();
            }

            DeterminePerspective(uriScope.UriParts.Dequeue(), uriScope, e);
            // Stops at the first failure, at the end of the queue, or at a blank segment; any
            // segments after a blank one are ignored.
            while (e.UriParsedOk && uriScope.UriParts.Count > 0 && !string.IsNullOrWhiteSpace(uriScope.UriParts.Peek()))
            {
                e.UriParsedOk = ParseNextAction(uriScope);
            }
            if (!e.UriParsedOk && string.IsNullOrWhiteSpace(e.ErrorMsg))
            {
                e.ErrorMsg = Language.GetLang("LANG_URI_NOT_VALID");
            }

            return uriScope.ActionList;
        }

        private bool ParseNextAction(UriActivationScope uriScope)
        {
            var nextUriPart = uriScope.UriParts.Dequeue();
            if (!nextUriPart.Equals(SearchFor, StringComparison.OrdinalIgnoreCase))
            {
                return CreateItemAction(nextUriPart, uriScope);
            }

            return CreateSearchAction(uriScope);
        }

        private bool CreateSearchAction(UriActivationScope uriScope)
        {
            if (uriScope.UriParts.Count == 0)
            {
                return false;
            }

            var handlerForPerspective = uriHandlerMapper.GetUriHandlerForPerspective(uriScope.Perspective);
            return handlerForPerspective?.CreateSearch(uriScope.UriParts.Dequeue(), uriScope) == true;
        }

        private bool CreateItemAction(string itemName, UriActivationScope uriScope)
        {
            // Two more segments, the identifier type and the identifier, are required; otherwise
            // the URI is rejected.
            if (uriScope.UriParts.Count < 2)
            {
                return false;
            }

            var filterString = uriScope.UriParts.Dequeue();
            var id = uriScope.UriParts.Dequeue();

            var uriHandler = uriHandlerMapper.GetHandlerForType(itemName, uriScope.Perspective);
            if (uriHandler == null)
            {
                return false;
            }
            var res = uriHandler.CreateSearchAndSelectAction(filterString, id, uriScope);
            // A following segment is consumed as a post-search action only if the handler lists
            // it; otherwise it stays queued and the loop parses it as the next item or search.
            if (res && uriScope.UriParts.Count > 0 && uriHandler.ValidPostSearchActions.Contains(uriScope.UriParts.Peek(), StringComparer.OrdinalIgnoreCase))
            {
                var postAction = uriScope.UriParts.Dequeue().OrdinalToLower();
                res = uriHandler.CreatePostSearchAction(postAction, uriScope);
            }
            return res;
        }

        private void DeterminePerspective(string perspectiveName, UriActivationScope uriScope, UriActivationEvent e)
        {
            // Case-insensitive, so "articles" and "Articles" both select the same module type.
            if (!Enum.TryParse(perspectiveName, true, out ModuleType perspective))
            {
                e.UriParsedOk = false;
                return;
            }

            uriScope.Perspective = perspective;
            var newMainView = moduleManager.GetPerspectiveModule(perspective);
            if (newMainView == null)
            {
                e.UriParsedOk = false;
                return;
            }
            uriScope.ActionList.AddLast(() => moduleManager.SetCurrentModule(newMainView));
            // A switch to the undefined module is still queued above, but marking the parse as
            // failed means HandleUriActivation never runs it.
            uriScope.ActivationEvent.UriParsedOk = perspective != ModuleType.Undefined_DO_NOT_USE;
        }
    }
}
