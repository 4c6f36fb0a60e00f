/*
 * Holds localized nouns for selectable entity types, one map for multi-selection and one for
 * single-selection. Both maps cover the same seven types; other types have no entry.
 */
using System;
using System.Collections.Generic;
using Domain;
using Languages;

namespace Desktop.Common.PaneTitles
{
    public class TypeToNameStringMap
    {
        public TypeToNameStringMap()
        {
            // The strings are resolved once, when the map is constructed, and the stored text does
            // not change afterwards.
            MultiSelectTypeTitles = new Dictionary<Type, string>
            {
                [typeof(Article)] = Language.GetLang("LANG_ARTICLES"),
                [typeof(Product)] = Language.GetLang("LANG_PRODUCTS"),
                [typeof(Occurrence)] = Language.GetLang("LANG_OCCURRENCE"),
                [typeof(Room)] = Language.GetLang("LANG_ROOMS"),
                [typeof(RoomTemplate)] = Language.GetLang("LANG_STANDARD_ROOMS"),
                [typeof(RoomLevel)] = Language.GetLang("LANG_ROOM_LEVELS"),
                [typeof(ProjectEntity)] = Language.GetLang("LANG_PROJECTS")
            };

            SingleSelectTypeTitles = new Dictionary<Type, string>
            {
                [typeof(Article)] = Language.GetLang("LANG_ARTICLE"),
                [typeof(Product)] = Language.GetLang("LANG_PRODUCT"),
                [typeof(Occurrence)] = Language.GetLang("LANG_OCCURRENCE"),
                [typeof(Room)] = Language.GetLang("LANG_ROOM"),
                [typeof(RoomTemplate)] = Language.GetLang("LANG_STANDARD_ROOM"),
                [typeof(RoomLevel)] = Language.GetLang("LANG_ROOMLEVEL"),
                [typeof(ProjectEntity)] = Language.GetLang("LANG_PROJECT")
            };
        }

        public IReadOnlyDictionary<Type, string> MultiSelectTypeTitles { get; }

        public IReadOnlyDictionary<Type, string> SingleSelectTypeTitles { get; }
    }
}
