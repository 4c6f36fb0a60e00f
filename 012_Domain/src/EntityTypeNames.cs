/*
 * Maps entity types to language keys and resolves them to localized names through
 * Languages.Language.GetLang. The lookup matches the exact Type, so a subclass that is not listed
 * gets the unknown text.
 */
using System;
using System.Collections.Generic;

namespace Domain
{
    public static class EntityTypeNames
    {
        static readonly IReadOnlyDictionary<Type,string> Map = new Dictionary<Type, string>
        {
            [typeof (Article)] = "LANG_ARTICLE",
            [typeof (Occurrence)] = "LANG_OCCURRENCE",
            [typeof (Product)] = "LANG_PRODUCT",
            [typeof (Room)] = "LANG_ROOM",
            [typeof (RoomTemplate)] = "LANG_STANDARD_ROOM",
            [typeof (System)] = "LANG_SYSTEM",
            [typeof(RoomGroup)] = "LANG_ZONE"
        };

        public static bool TryGetName(Type entityType, out string name)
        {
            if (Map.TryGetValue(entityType, out var id))
            {
                name = Languages.Language.GetLang(id);
                return true;
            }
            // An unmapped type still gets a displayable name, and the false return lets callers
            // tell that case apart.
            name = Languages.Language.GetLang("LANG_UNKNOWN");
            return false;
        }
    }
}
