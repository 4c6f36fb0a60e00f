/*
 * Builds a URI describing the application's current state, the reverse direction of
 * UriActivationHandler. The base is the scheme, server, database and project id, followed by the
 * current perspective's module type name when a perspective module is active. For the Articles,
 * Rooms and RoomTemplates module types, the builders then append one segment group chosen from the
 * mediator's selections and active search. They prefer a single occurrence, then a single main
 * item, then the search name. Other module types get only the base.
 */
using System;
using System.Linq;
using System.Text;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Domain;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Common.Uri
{
    public class UriComposer : IUriComposer
    {
        private readonly Func<Mediator> mediatorFactory;
        private readonly IModuleManager moduleManager;
        private readonly IProject project;
        private readonly IRoomDialogUriHelper roomDialogUriHelper;

        public UriComposer(IModuleManager moduleManager, Func<Mediator> mediatorFactory, IProject project,
            IRoomDialogUriHelper roomDialogUriHelper)
        {
            this.moduleManager = moduleManager;
            this.mediatorFactory = mediatorFactory;
            this.project = project;
            this.roomDialogUriHelper = roomDialogUriHelper;
        }

        public string BuildUriFromRunningApplication()
        {
            var uri = new StringBuilder(CreateBaseUri());
            if (!(moduleManager.CurrentModule is IPerspectiveModule))
            {
                return uri.ToString();
            }

            switch (((IPerspectiveModule)moduleManager.CurrentModule).ModuleType)
            {
                case ModuleType.Articles:
                    uri.Append(CreateArticleUri());
                    break;
                case ModuleType.Rooms:
                    uri.Append(CreateRoomUri());
                    break;
                case ModuleType.RoomTemplates:
                    uri.Append(CreateRoomTemplateUri());
                    break;
            }

            return uri.ToString();
        }

        /// <summary>
        /// Produces an id-based link for one object regardless of the current selection; Room is
        /// tested first, then Occurrence, then Article, and any other object, including null, gives
        /// an empty string.
        /// </summary>
        public string BuildUriFromRunningApplicationForType(object selection)
        {
            // The base already ends with a slash, so an occurrence with id 42 yields the base
            // followed by "occurrence/id/42".
            var uriTemplate = CreateBaseUri() + "{0}/id/{1}";
            var selectedRoom = selection as Room;
            if (selectedRoom != null)
            {
                return uriTemplate.FormatWith("Room".OrdinalToLower(), selectedRoom.Id);
            }

            var selectedOccurrence = selection as Occurrence;
            if (selectedOccurrence != null)
            {
                return uriTemplate.FormatWith("Occurrence".OrdinalToLower(), selectedOccurrence.Id);
            }

            var selectedArticles = selection as Article;
            if (selectedArticles != null)
            {
                return uriTemplate.FormatWith("Article".OrdinalToLower(), selectedArticles.Id);
            }

            return string.Empty;
        }

        private string CreateBaseUri()
        {
            var uri = new StringBuilder();
            uri.Append("galtenix://" + project.ServerName + "/" + project.DatabaseName + "/" + project.Id + "/");
            if (!(moduleManager.CurrentModule is IPerspectiveModule))
            {
                return uri.ToString();
            }

            // Uses the enum member name, for example "Articles/", which UriActivationHandler
            // parses back case-insensitively.
            uri.Append($"{((IPerspectiveModule)moduleManager.CurrentModule).ModuleType}/");
            return uri.ToString();
        }

        private string CreateRoomTemplateUri()
        {
            var uri = new StringBuilder();
            var selectedAbstracts = GetSelection<RoomTemplate>();
            var searchString = GetSearchString();
            // Exactly one selected template is required; none or several fall back to the name of
            // the selected search, and with neither the result is empty.
            if (selectedAbstracts.Count == 1)
            {
                var abstractRoom = selectedAbstracts.FirstOrDefault();
                uri.Append("RoomTemplate/funcno/" + abstractRoom?.RoomFunctionNumber);
            }
            else if (!string.IsNullOrWhiteSpace(searchString))
            {
                uri.Append("search/" + searchString);
            }
            return uri.ToString();
        }

        private string CreateRoomUri()
        {
            var uri = new StringBuilder();
            var selectedAbstracts = GetSelection<Room>();
            var selectedOcurrences = GetSelection<Occurrence>();
            var searchString = GetSearchString();
            // A single selected occurrence wins over a selected room, so selecting both yields an
            // occurrence link.
            if (selectedOcurrences.Count == 1)
            {
                var occurrence = selectedOcurrences.FirstOrDefault();
                uri.Append($"{"Occurrence"}/id/{occurrence?.Id}");
            }
            else if (selectedAbstracts.Count == 1)
            {
                var abstractRoom = selectedAbstracts.FirstOrDefault();
                uri.Append("Room/funcno/" + abstractRoom?.RoomFunctionNumber);
                // Lets the helper add room dialog state directly to the same builder, right after
                // the function number.
                roomDialogUriHelper.AppendRoomDialogStatusToUri(uri);
            }
            else if (!string.IsNullOrWhiteSpace(searchString))
            {
                uri.Append("search/" + searchString);
            }
            return uri.ToString();
        }

        private string CreateArticleUri()
        {
            var uri = new StringBuilder();
            var selectedArticles = GetSelection<Article>();
            var selectedOcurrences = GetSelection<Occurrence>();
            var searchString = GetSearchString();
            if (selectedOcurrences.Count == 1)
            {
                var occurrence = selectedOcurrences.FirstOrDefault();
                uri.Append($"{"Occurrence"}/id/{occurrence?.Id}");
            }
            else if (selectedArticles.Count == 1)
            {
                var article = selectedArticles.FirstOrDefault();
                uri.Append("Article/itemno/" + article?.Number);
                // "/details" is added only while a dialog mediator exists, matching the Details
                // segment name in UriHandlerBase.
                if (DialogStatus.GetDialogMediator() != null)
                {
                    uri.Append("/details");
                }
            }
            else if (!string.IsNullOrWhiteSpace(searchString))
            {
                uri.Append("search/" + searchString);
            }
            return uri.ToString();
        }

        private System.Collections.ObjectModel.ReadOnlyCollection<T> GetSelection<T>() where T : class
        {
            // Each call asks the factory for a mediator and reads its current selection of type T.
            return mediatorFactory().For<T>().Selection.Get();
        }

        private string GetSearchString()
        {
            // Null when no search is selected; callers treat null and whitespace alike and then
            // append nothing.
            return mediatorFactory().For<ISearch>().Selection.Get().FirstOrDefault()?.Name;
        }
    }
}
