/*
 * Maps a fixed set of domain types to their short type names and to display names, in both
 * directions, using two static dictionaries that are filled on the first lookup. Each public
 * getter loads both dictionaries if its own is null, then returns null for any name or type that
 * was not registered.
 */
using System;
using System.Collections.Generic;

namespace Domain.Services
{
    public class NameToTypeMapping
    {
        /// <summary>
        /// Keyed by Type.Name, so lookups use the simple class name without namespace and are
        /// case-sensitive.
        /// </summary>
        private static Dictionary<string, Type> nameToTypeMappings;
        /// <summary>
        /// Item1 holds the type's simple name and Item2 its translated display name.
        /// </summary>
        private static Dictionary<Type, Tuple<string, string>> typeToNameMappings;

        public static string GetNameForType(Type type)
        {
            if (typeToNameMappings == null)
                LoadMappings();
            if (typeToNameMappings != null && typeToNameMappings.ContainsKey(type))
                return typeToNameMappings[type].Item1;

            return null;
        }

        public static string GetTranslatedNameForType(Type type)
        {
            if (typeToNameMappings == null)
                LoadMappings();
            if (typeToNameMappings != null && typeToNameMappings.ContainsKey(type))
                return typeToNameMappings[type].Item2;

            return null;
        }

        public static Type GetTypeForName(string name)
        {
            if (nameToTypeMappings == null)
                LoadMappings();

            if (nameToTypeMappings != null && nameToTypeMappings.ContainsKey(name))
                return nameToTypeMappings[name];

            return null;
        }

        private static void LoadMappings()
        {
            // Both dictionaries are created together, so a null check on either one in the getters
            // triggers the same full load.
            nameToTypeMappings = new Dictionary<string, Type>();
            typeToNameMappings = new Dictionary<Type, Tuple<string, string>>();

            // Display names are read from the language lookup once, at load time, and kept from
            // then on.
            AddMapping(typeof(Article), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE"));
            AddMapping(typeof(GaltenixUser), Torvoza.Galtenix.Language.Language.GetLang("LANG_USER"));
            AddMapping(typeof(Firm), Torvoza.Galtenix.Language.Language.GetLang("LANG_COMPANY"));
            AddMapping(typeof(Occurrence), Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE"));
            AddMapping(typeof(Product), Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT"));
            AddMapping(typeof(ProjectEntity), Torvoza.Galtenix.Language.Language.GetLang("LANG_PROJECT"));
            AddMapping(typeof(Room), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM"));
            AddMapping(typeof(RoomGroup), Torvoza.Galtenix.Language.Language.GetLang("LANG_ZONE"));
            AddMapping(typeof(RoomGroupType), Torvoza.Galtenix.Language.Language.GetLang("LANG_ZONE_TYPE"));
            AddMapping(typeof(RoomLevel), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMLEVEL"));
            AddMapping(typeof(Domain.System), Torvoza.Galtenix.Language.Language.GetLang("LANG_SYSTEM"));
            AddMapping(typeof(SystemOccurrenceMap), Torvoza.Galtenix.Language.Language.GetLang("LANG_SYSTEM_MEMBERSHIP"));
            // This entry uses a fixed literal instead of a language key, so its display name
            // equals its type name.
            AddMapping(typeof(DeliveryOccurrence), "DeliveryOccurrence");
        }

        private static void AddMapping(Type type, string translatedName)
        {
            // Dictionary.Add throws on a repeated key, so each type can be registered only once.
            nameToTypeMappings.Add(type.Name, type);
            typeToNameMappings.Add(type, new Tuple<string, string>(type.Name, translatedName));
        }
    }
}
