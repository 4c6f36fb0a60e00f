/*
 * Builds localized display labels for one or several occurrences. GetOccurrenceType classifies an
 * occurrence, and both GetLabel overloads switch on that type to pick a language key. The
 * system-related types are reported only to users whose system rights grant read permission, so
 * the same occurrence can get a different label for different users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.Property;
using Languages;

namespace Domain.Services
{
    public class OccurrenceLabel : IOccurrenceLabel
    {
        private readonly IUserPermission user;
        private readonly OccurrencePropertyMapper mapper;

        public OccurrenceLabel(IUserPermission permission, OccurrencePropertyMapper mapper)
        {
            user = permission;
            this.mapper = mapper;
        }

        public string GetLabel(Occurrence occurrence)
        {
            // The article number takes precedence over the product's NumberAndName. If there is
            // neither, empty text goes into the language string.
            var articleNumber = occurrence.Article != null
                                    ? occurrence.Article.Number
                                    : occurrence.Product != null
                                        ? occurrence.Product.NumberAndName
                                        : string.Empty;

            var roomNumber = occurrence.Room != null ? occurrence.Room.RoomFunctionNumber : string.Empty;

            switch(GetOccurrenceType(occurrence))
            {
                case OccurrenceType.OccurrenceInRoom:
                    return Language.GetLang("LANG_ARTICLE_OCCURRENCE_FOR_ROOM", articleNumber, roomNumber);
                case OccurrenceType.SystemComponent:
                    return $"{Language.GetLang("LANG_SYSTEM_COMPONENT")} {occurrence.ClassificationNumber}";
                case OccurrenceType.Component:
                    return $"{Language.GetLang("LANG_COMPONENT")} {occurrence.ClassificationNumber}";
                case OccurrenceType.Occurrence:
                    return Language.GetLang("LANG_ARTICLE_OCCURRENCE_NO_ROOM", articleNumber);
                default:
                    throw new InvalidOperationException("Unknown OccurrenceType");
            }
        }

        /// <summary>
        /// The checks run in order and the first match wins. A system component is never reported
        /// as a Component. Without system read permission, only the presence of a room decides
        /// between Occurrence and OccurrenceInRoom.
        /// </summary>
        public OccurrenceType GetOccurrenceType(Occurrence occurrence)
        {
            if (user.SystemRights.HasReadPermission() && occurrence.IsSystemComponent)
            {
                return OccurrenceType.SystemComponent;
            }

            if (user.SystemRights.HasReadPermission() && IsMemberInAnySystems(occurrence))
            {
                return OccurrenceType.Component;
            }

            if (occurrence.Room == null)
            {
                return OccurrenceType.Occurrence;
            }

            return OccurrenceType.OccurrenceInRoom;
        }

        /// <summary>
        /// Several occurrences are summarised by their count, and the type of the first one is used
        /// for all of them. For example, for three occurrences where the first has a room, the
        /// label is 3 followed by the LANG_OCCURRENCES_IN_ROOM text.
        /// </summary>
        public string GetLabel(IEnumerable<Occurrence> occurrences)
        {
            // A single occurrence gets its full individual label. The sequence can be enumerated
            // several times in this method.
            if (occurrences.Count() == 1)
            {
                return GetLabel(occurrences.First());
            }

            if (!occurrences.Any())
            {
                return string.Empty;
            }

            switch(GetOccurrenceType(occurrences.First()))
            {
                case OccurrenceType.OccurrenceInRoom:
                    return $"{occurrences.Count()} {Language.GetLang("LANG_OCCURRENCES_IN_ROOM")}";
                case OccurrenceType.SystemComponent:
                    return $"{occurrences.Count()} {Language.GetLang("LANG_SYSTEM_COMPONENTS")}";
                case OccurrenceType.Component:
                    return $"{occurrences.Count()} {Language.GetLang("LANG_COMPONENTS")}";
                case OccurrenceType.Occurrence:
                    return $"{occurrences.Count()} {Language.GetLang("LANG_OCCURRENCES")}";
                default:
                    throw new InvalidOperationException("Unknown OccurrenceType");
            }
        }

        private bool IsMemberInAnySystems(Occurrence occurrence)
        {
            // A missing attribute or a null value counts as no system membership, since the lifted
            // comparison null > 0 is false.
            if (occurrence.HasAttribute(mapper.MemberInNumberOfSystemsProperty))
            {
                return (int?)occurrence.GetValue(mapper.MemberInNumberOfSystemsProperty) > 0;
            }

            return false;
        }
    }
}
