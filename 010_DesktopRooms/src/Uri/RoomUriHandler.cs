/*
 * Resolves URI references to rooms and queues the UI work they request.
 * CreateSearchAndSelectAction looks up one room by id or function number, loading its equipment
 * status attributes. It stores the room as uriScope.SelectedItem and queues an action that may
 * search and then selects it. CreatePostSearchAction queues a room-dialog request for the chosen
 * tab. The equipment-list case reads further URI parts and fetches matching occurrences through
 * the article occurrence handler. Those queued actions read the mediator selection at run time, so
 * they follow the select action in the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Desktop.Common.Events;
using Desktop.Rooms.RoomList;

using Desktop.Common.Perspective;
using Desktop.Common.Uri;
using Domain;
using Domain.Services;
using Domain.Services.Filter;

using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;

using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Rooms.Uri
{
    public class RoomUriHandler : UriHandlerBase<Room>, IRoomUriHandler
    {
        public RoomUriHandler(DbItemBuilder<Room> builder, RoomMapper mapper, Func<Mediator> mediator, ISearchFactory searchFactory, Func<UriHandlerMapper> handlerMapper) : base(mediator, searchFactory)
        {
            this.builder = builder;
            this.mapper = mapper;
            this.handlerMapper = handlerMapper;
            // The property mapper supplies the attribute definitions that FetchObjects filters
            // down to equipment status attributes.
            itemPropertyMapper = LegacyItemPropertyMapperFactory.Create<Room>();
        }

        private readonly DbItemBuilder<Room> builder;
        private readonly RoomMapper mapper;
        /// <summary>
        /// Keywords accepted after the equipment list id in the URI, compared ignoring case.
        /// </summary>
        private readonly string[] validEquipmentListEntityTypes = new[] { "article", "occurrence" };
        private readonly IItemPropertyMapper<Room> itemPropertyMapper;
        private readonly Func<UriHandlerMapper> handlerMapper;

        public override string[] ValidPostSearchActions { get; } = new[] { "details", "rds", "equipmentlist" };

        public override HashSet<string> AllowedSearchColumns { get; } = new HashSet<string> { "id", "funcno" };

        public override bool CreateSearchAndSelectAction(string identifierType, string identifier, UriActivationScope uriScope, bool performSearch = true)
        {
            // FetchObjects always yields one element, so null means the room was not found or the
            // identifier type was not recognised.
            var room = FetchObjects(identifierType, identifier).FirstOrDefault();

            if (room == null)
            {
                uriScope.ActivationEvent.ErrorMsg = Language.GetLang("LANG_ROOM_NOT_FOUND");
                return false;
            }

            uriScope.ActionList.AddLast(() =>
            {
                if (performSearch)
                {
                    // Searching the rooms module by function number makes the room present in the
                    // list before it is selected.
                    PerformSearch(ModuleType.Rooms, room.RoomFunctionNumber);
                }

                Mediator.Invoke().For<Room>().Selection.Set(room);
            });

            // Set right away so CreatePostSearchAction can check that the selected item is a Room
            // before any queued action runs.
            uriScope.SelectedItem = room;

            return true;
        }

        public override void SetPostSearchFocus()
        {
            Mediator.Invoke().Focus.Set<RoomListViewModel, Room>();
        }

        public override bool CreatePostSearchAction(string action, UriActivationScope uriScope)
        {
            switch (action)
            {
                case "details":
                    AddRoomDialogRequestAction(uriScope, RoomDialogTabType.Core);
                    break;
                case "rds":
                    AddRoomDialogRequestAction(uriScope, RoomDialogTabType.RDS);
                    break;
                case "equipmentlist":
                    if (!AddRoomDialogEquipmentListRequestAction(uriScope))
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        public override IEnumerable<Room> FetchObjects(string identifierType, string identifier)
        {
            DbAttributeDefinition idProperty = mapper.GetProperty(x => x.Id);
            // Every attribute whose StringId starts with "equipment_status_", in any case, is
            // requested along with the room, so the returned room carries those values.
            List<AttributeDefinition> equipment_status = itemPropertyMapper.GetAllProperties().Where(x => x.StringId.StartsWith("equipment_status_", StringComparison.InvariantCultureIgnoreCase)).ToList();

            Room result = null;
            // The id match is exact and case-sensitive, while any identifier type containing
            // "funcno" in any case selects the function number lookup.
            if (identifierType == idProperty.StringId && identifier.IsInt())
            {
                result = builder.WithAttributes(equipment_status).GetItem(identifier);
            }
            else if (identifierType.Contains("funcno", StringComparison.OrdinalIgnoreCase))
            {
                result = builder.Filter(f => f.Where(r => r.RoomFunctionNumber).IsEqualTo(identifier)).WithAttributes(equipment_status).Get().FirstOrDefault();
            }

            // Yields a single element even if it is null.
            yield return result;
        }

        private DbFilter CreateEquipmentListAndRoomFilter(int equipmentListId, Room room)
        {
            // Restricts occurrences to the given equipment list type within the given room.
            return DbFilter.For<Occurrence>(w => w.Where(o => o.EquipmentListTypeId).IsEqualTo(equipmentListId))
                .And(DbFilter.For<Occurrence>(w => w.Where(o => o.RoomId).IsEqualTo(room.Id)));
        }

        private bool AddRoomDialogEquipmentListRequestAction(UriActivationScope uriScope)
        {
            // Expects the equipment list id next. For example, the parts [3, article, id, 42] give
            // id 3, entity type "article", identifier type rewritten to article_id, and identifier
            // 42.
            if (uriScope.UriParts.Count == 0 || !uriScope.UriParts.Peek().IsInt())
            {
                return false;
            }

            int id = Convert.ToInt32(uriScope.UriParts.Dequeue());
            List<Occurrence> occurrences = null;

            // Without three further parts, or without a known entity type, the dialog opens on the
            // equipment list tab with no occurrences.
            if (uriScope.UriParts.Count >= 3 && validEquipmentListEntityTypes.Contains(uriScope.UriParts.Peek(), StringComparer.OrdinalIgnoreCase))
            {
                string entityType = uriScope.UriParts.Dequeue().OrdinalToLower();
                string identifierType = uriScope.UriParts.Dequeue();
                string identifier = uriScope.UriParts.Dequeue();

                // Both sides are lower-cased ordinally, so "ARTICLE" in the URI also maps to
                // article_id.
                if (entityType == typeof(Article).Name.OrdinalToLower())
                    identifierType = "article_id";

                if (!(uriScope.SelectedItem is Room))
                    return false;

                var filter = CreateEquipmentListAndRoomFilter(id, uriScope.SelectedItem as Room);
                // The lookup is delegated to the article occurrence handler, which must be an
                // OccurrenceUriHandler or the cast throws. An empty result makes the action fail.
                occurrences = ((OccurrenceUriHandler)handlerMapper.Invoke().ArticleOccurrenceHandler).FetchObjects(identifierType, identifier, filter).ToList();

                if (!occurrences.Any())
                {
                    return false;
                }
            }

            AddRoomDialogRequestAction(uriScope, RoomDialogTabType.EquipmentList, id, occurrences);
            return true;
        }

        private void AddRoomDialogRequestAction(UriActivationScope uriScope, RoomDialogTabType tabType, int id = 0,
            IEnumerable<Occurrence> occurrences = null)
        {
            uriScope.ActionList.AddLast(() =>
            {
                // The selection is read when the action runs, so it sees the room selected by the
                // earlier queued action.
                var roomObjects = Mediator.Invoke().For<Room>().Selection.Get();

                GlobalMessenger.Publish(new RequestRoomDialog<Room>
                    (
                    roomObjects.FirstOrDefault(),
                    roomObjects,
                    tabType,
                    id,
                    occurrences
                    ));
            });
        }

    }
}
