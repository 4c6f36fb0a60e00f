/*
 * Resolves URI references to room templates and queues the UI work they request.
 * CreateSearchAndSelectAction looks up one template by id or function number, stores it as
 * uriScope.SelectedItem and queues an action that may run a search, selects the template and shows
 * the RDS pane. CreatePostSearchAction then queues a room-dialog request for the named tab. The
 * equipment-list case reads more URI parts and, when an entity type follows, narrows to matching
 * template occurrences. That case needs SelectedItem to be a RoomTemplate, so it relies on the
 * select action having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Desktop.Common.Events;
using Desktop.Common.Perspective;
using Desktop.Rooms.RDS.Panes;
using Desktop.Rooms.RoomTemplateList;

using Desktop.Common.Uri;
using Desktop.Common.MainViews;
using Domain;
using Domain.Services;
using Domain.Services.Filter;

using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;

using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

using Languages;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Desktop.Rooms.Uri
{
    public class RoomTemplateUriHandler : UriHandlerBase<RoomTemplate>, IRoomTemplateUriHandler
    {
        /// <summary>
        /// The mediator and main view are received as factories and invoked only inside queued
        /// actions or focus calls, not during construction.
        /// </summary>
        public RoomTemplateUriHandler(DbItemBuilder<RoomTemplate> builder, DbItemBuilder<TemplateOccurrence> builderTemplateOccurrence, RoomTemplateMapper mapper, Func<Mediator> mediator, TemplateOccurrenceMapper occurrenceMapper, ISearchFactory searchFactory, Func<IPerspectiveModule> mainView)
            : base(mediator, searchFactory)
        {
            this.builder = builder;
            this.builderTemplateOccurrence = builderTemplateOccurrence;
            this.mapper = mapper;
            this.occurrenceMapper = occurrenceMapper;
            this.mainView = mainView;
        }

        private readonly DbItemBuilder<RoomTemplate> builder;
        private readonly DbItemBuilder<TemplateOccurrence> builderTemplateOccurrence;
        private readonly RoomTemplateMapper mapper;
        private readonly TemplateOccurrenceMapper occurrenceMapper;
        /// <summary>
        /// Keywords that may follow an equipment list id in the URI; they are compared ignoring
        /// case.
        /// </summary>
        private readonly string[] validEquipmentListEntityTypes = new[] { "article", "occurrence" };
        private readonly Func<IPerspectiveModule> mainView;

        /// <summary>
        /// The action names that CreatePostSearchAction handles; any other name makes it return
        /// false.
        /// </summary>
        public override string[] ValidPostSearchActions { get; } = new[] { "details", "rds", "equipmentlist" };

        public override HashSet<string> AllowedSearchColumns { get; } = new HashSet<string> { "id", "funcno" };

        public override bool CreateSearchAndSelectAction(string identifierType, string identifier, UriActivationScope uriScope, bool performSearch = true)
        {
            // FetchObjects yields exactly one element, which may be null, so a null here covers
            // both an unknown template and an unsupported identifier type.
            var roomTemplate = FetchObjects(identifierType, identifier).FirstOrDefault();

            if (roomTemplate == null)
            {
                uriScope.ActivationEvent.ErrorMsg = Language.GetLang("LANG_STANDARD_ROOM_NOT_FOUND");
                return false;
            }

            uriScope.ActionList.AddLast(() =>
            {
                if (performSearch)
                {
                    // Searching the standard rooms module by function number puts the template
                    // into the list before it is selected.
                    PerformSearch(ModuleType.StandardRooms, roomTemplate.RoomFunctionNumber);
                }

                Mediator.Invoke().For<RoomTemplate>().Selection.Set(roomTemplate);
                mainView.Invoke().Views.Show(typeof(RoomOrRoomTemplateRdsPaneViewModel));
            });

            // SelectedItem is set now rather than inside the queued action, so post-search actions
            // built before the queue runs can check its type.
            uriScope.SelectedItem = roomTemplate;

            return true;
        }

        public override void SetPostSearchFocus()
        {
            Mediator.Invoke().Focus.Set<RoomTemplateListViewModel, RoomTemplate>();
        }

        public override bool CreatePostSearchAction(string action, UriActivationScope uriScope)
        {
            switch (action)
            {
                case "details" :
                    AddRoomDialogRequestAction(uriScope, RoomDialogTabType.Core);
                    break;
                case "rds" :
                    AddRoomDialogRequestAction(uriScope, RoomDialogTabType.RDS);
                    break;
                case "equipmentlist" :
                    // Fails when the URI lacks a numeric equipment list id, when the selected item
                    // is not a room template, or when no matching occurrences are found.
                    if (!AddRoomDialogEquipmentListRequestAction(uriScope))
                    {
                        return false;
                    }
                    break;
                default :
                    return false;
            }
            return true;
        }

        public override IEnumerable<RoomTemplate> FetchObjects(string identifierType, string identifier)
        {
            // The id case needs identifierType to equal the id property's StringId exactly,
            // including case. The function number case matches any identifierType containing
            // "funcno" in any case.
            DbAttributeDefinition idProperty = mapper.GetProperty(x => x.Id);

            RoomTemplate result = null;
            if (identifierType == idProperty.StringId && identifier.IsInt())
            {
                result = builder.GetItem(identifier);
            }
            else if (identifierType.Contains("funcno", StringComparison.OrdinalIgnoreCase))
            {
                result = builder.Filter(f => f.Where(r => r.RoomFunctionNumber).IsEqualTo(identifier)).Get().FirstOrDefault();
            }
            
            // Yields once even when result is still null, because callers expect exactly one
            // element.
            yield return result;
        }

        private IEnumerable<TemplateOccurrence> FetchRoomTemplateOccurrences(string identifierType, string identifier, DbFilter filter)
        {
            // With no filter, every template occurrence is returned unfiltered.
            if (filter == null)
            {
                return builderTemplateOccurrence.Get();
            }

            // Each identifier type adds an equality condition on one occurrence property, combined
            // by AND with the caller's filter. A non-numeric identifier or an unknown type falls
            // through to an empty array, and the caller treats that as failure.
            if (StringComparer.OrdinalIgnoreCase.Equals(identifierType, "article_id") && identifier.IsInt())
            {
                var newFilter = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetProperty(x => x.ArticleId), Convert.ToInt32(identifier)));
                return builderTemplateOccurrence.Filter(DbFilter.And(newFilter, filter)).Get();
            }
            if (StringComparer.OrdinalIgnoreCase.Equals(identifierType, "quantity_id") && identifier.IsInt())
            {
                var newFilter = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetProperty(x => x.QuantityId), Convert.ToInt32(identifier)));
                return builderTemplateOccurrence.Filter(DbFilter.And(newFilter, filter)).Get();
            }
            if (StringComparer.OrdinalIgnoreCase.Equals(identifierType, "id") && identifier.IsInt())
            {
                var newFilter = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetProperty(x => x.QuantityId), Convert.ToInt32(identifier)));
                return builderTemplateOccurrence.Filter(DbFilter.And(newFilter, filter)).Get();
            }

            return new TemplateOccurrence[0];
        }

        private DbFilter CreateEquipmentListAndRoomFilter(int equipmentListId, RoomTemplate roomTemplate)
        {
            // Limits occurrences to the given equipment list type and the given room template.
            return DbFilter.For<TemplateOccurrence>(w => w.Where(o => o.EquipmentListType.Id).IsEqualTo(equipmentListId))
                .And(DbFilter.For<TemplateOccurrence>(w => w.Where(o => o.RoomTemplateId).IsEqualTo(roomTemplate.Id)));
        }

        private bool AddRoomDialogEquipmentListRequestAction(UriActivationScope uriScope)
        {
            // The next URI part must be the equipment list id. For example, the parts [5, article,
            // id, 42] give id 5, entity type ARTICLE, identifier type rewritten to article_id, and
            // identifier 42.
            if (uriScope.UriParts.Count == 0 || !uriScope.UriParts.Peek().IsInt())
            {
                return false;
            }

            int id = Convert.ToInt32(uriScope.UriParts.Dequeue());
            List<TemplateOccurrence> occurrences = null;

            // The entity-type suffix is read only when at least three parts remain after the id.
            // Otherwise the dialog opens on the equipment list tab with no occurrences.
            if (uriScope.UriParts.Count >= 3 && validEquipmentListEntityTypes.Contains(uriScope.UriParts.Peek(), StringComparer.OrdinalIgnoreCase))
            {
                string entityType = uriScope.UriParts.Dequeue().ToUpperInvariant();
                string identifierType = uriScope.UriParts.Dequeue();
                string identifier = uriScope.UriParts.Dequeue();

                // Both sides are upper-cased, so "article" selects the article id lookup.
                // "occurrence" keeps the identifier type from the URI.
                if (entityType == typeof(Article).Name.ToUpperInvariant())
                    identifierType = "article_id";

                // SelectedItem was set by CreateSearchAndSelectAction; anything else stops the
                // action.
                if (!(uriScope.SelectedItem is RoomTemplate))
                    return false;

                var filter = CreateEquipmentListAndRoomFilter(id, uriScope.SelectedItem as RoomTemplate);
                occurrences = FetchRoomTemplateOccurrences(identifierType, identifier, filter).ToList();

                if (!occurrences.Any())
                {
                    return false;
                }
            }

            // occurrences is still null here when the URI had no entity-type suffix.
            AddRoomDialogRequestAction(uriScope, RoomDialogTabType.EquipmentList, id, occurrences);
            return true;
        }

        private void AddRoomDialogRequestAction(UriActivationScope uriScope, RoomDialogTabType tabType, int id = 0,
            IEnumerable<TemplateOccurrence> occurrences = null)
        {
            // The selection is read when the action runs, not when it is queued. It picks up the
            // template selected by the earlier queued action, and the first item is passed as the
            // primary template.
            uriScope.ActionList.AddLast(() =>
            {
                var roomTemplateObjects = Mediator.Invoke().For<RoomTemplate>().Selection.Get();

                GlobalMessenger.Publish(new RequestRoomDialog<RoomTemplate>
                    (
                    roomTemplateObjects.FirstOrDefault(),
                    roomTemplateObjects,
                    tabType,
                    id,
                    occurrences
                    ));
            });
        }
    }
}
