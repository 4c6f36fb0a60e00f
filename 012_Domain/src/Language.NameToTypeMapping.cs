/*
 * Keeps a registry linking entity types to their type names and to a pair of language constants
 * for singular and plural display names. The static constructor fills two dictionaries that mirror
 * each other: one from type name to type, matched case-insensitively, and one from type to a tuple
 * of name, singular constant and plural constant. Lookups by type or by name return null when
 * nothing is registered. Translated names go through Language.GetLang on every call rather than
 * being stored here. AddIfNotExists can extend both dictionaries after the static constructor has
 * run.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.Extensions;
using Languages;

namespace Domain
{
	public static class NameToTypeMapping
	{
		/// <summary>
		/// Keyed by Type.Name with OrdinalIgnoreCase, so "agreement" and "Agreement" find the same
		/// entry.
		/// </summary>
		private static readonly Dictionary<string, Type> NameToTypeMappings;
		/// <summary>
		/// In each tuple, Item1 is Type.Name, Item2 is the singular language constant and Item3 is
		/// the plural one.
		/// </summary>
		private static readonly Dictionary<Type, Tuple<string, string, string>> TypeToNameMappings;

		static NameToTypeMapping()
		{
			// Both dictionaries are built in locals and assigned to the readonly fields only after
			// every mapping has been added.
			Dictionary<string, Type> nameToTypeMappings = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
			Dictionary<Type, Tuple<string, string, string>> typeToNameMappings = new Dictionary<Type, Tuple<string, string, string>>();

			// Each registration uses Dictionary.Add. Listing the same type twice, or two types
			// whose names differ only in case, throws inside the static constructor, and the class
			// then fails with TypeInitializationException on every use.
			AddMapping(typeof(Article), "LANG_ARTICLE", "LANG_ARTICLES", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(GaltenixUser), "LANG_USER", "LANG_USERS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(Firm), "LANG_COMPANY", "LANG_COMPANIES", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(FirmContact), "LANG_CONTACT_PERSON", "LANG_CONTACT_PERSONS", nameToTypeMappings, typeToNameMappings);
			// This entry and several others pass the same constant for singular and plural, so
			// both translated lookups give the same text.
			AddMapping(typeof(Occurrence), "LANG_OCCURRENCE", "LANG_OCCURRENCE", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(Product), "LANG_PRODUCT", "LANG_PRODUCTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(ProjectEntity), "LANG_PROJECT", "LANG_PROJECTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(Room), "LANG_ROOM", "LANG_ROOMS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomGroup), "LANG_ZONE", "LANG_ZONES", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomGroupType), "LANG_ZONE_TYPE", "LANG_ZONE_TYPES", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomLevel), "LANG_ROOMLEVEL", "LANG_ROOMLEVELS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(System), "LANG_SYSTEM", "LANG_SYSTEMS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(SystemOccurrenceMap), "LANG_SYSTEM_MEMBERSHIP", "LANG_SYSTEM_MEMBERSHIPS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(DeliveryOccurrence), "LANG_DELIVERY_OCCURRENCE", "LANG_DELIVERY_OCCURRENCE", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomTemplate), "LANG_STANDARD_ROOM", "LANG_STANDARD_ROOMS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(TemplateOccurrence), "LANG_EQUIPMENT_IN_STANDARD_ROOM", "LANG_EQUIPMENT_IN_STANDARD_ROOM", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomOrDeletedRoom), "LANG_ROOM_AND_DELETED_ROOM", "LANG_ROOMS_AND_DELETED_ROOMS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(ExistingEquipment), "LANG_EXISTING_EQUIPMENT", "LANG_EXISTING_EQUIPMENT", nameToTypeMappings, typeToNameMappings);

			AddMapping(typeof(ArticleLogEntry), "LANG_ARTICLE_LOG", "LANG_ARTICLE_LOG", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(OccurrenceLogEntry), "LANG_EQUIPMENT_LOG", "LANG_EQUIPMENT_LOG", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomLevelLogEntry), "LANG_ROOM_LEVEL_LOG", "LANG_ROOM_LEVEL_LOG", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomLogEntry), "LANG_ROOM_LOG", "LANG_ROOM_LOG", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomTemplateLogEntry), "LANG_STANDARDROM_LOG", "LANG_STANDARDROM_LOG", nameToTypeMappings, typeToNameMappings);

			AddMapping(typeof(ArticleFileMap), "LANG_ARTICLE_DOCUMENT", "LANG_ARTICLE_DOCUMENTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(OccurrenceFileMap), "LANG_OCCURRENCE_DOCUMENT", "LANG_OCCURRENCE_DOCUMENTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(ProductFileMap), "LANG_PRODUCT_DOCUMENT", "LANG_PRODUCT_DOCUMENTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(ProjectFileMap), "LANG_PROJECT_DOCUMENT", "LANG_PROJECT_DOCUMENTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(ResponsibilityFileMap), "LANG_RESPONSIBILITY_DOCUMENT", "LANG_RESPONSIBILITY_DOCUMENTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomFileMap), "LANG_ROOM_DOCUMENT", "LANG_ROOM_DOCUMENTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomLevelFileMap), "LANG_ROOM_LEVEL_DOCUMENT", "LANG_ROOM_LEVEL_DOCUMENTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(RoomTemplateFileMap), "LANG_ROOM_TEMPLATE_DOCUMENT", "LANG_ROOM_TEMPLATE_DOCUMENTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(SystemFileMap), "LANG_SYSTEM_DOCUMENT", "LANG_SYSTEM_DOCUMENTS", nameToTypeMappings, typeToNameMappings);

			AddMapping(typeof(Tender), "LANG_TENDER", "LANG_TENDERS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(Offer), "LANG_OFFER", "LANG_OFFERS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(Agreement), "LANG_AGREEMENT", "LANG_AGREEMENTS", nameToTypeMappings, typeToNameMappings);
			AddMapping(typeof(Order), "LANG_ORDER", "LANG_ORDERS", nameToTypeMappings, typeToNameMappings);

			NameToTypeMappings = nameToTypeMappings;
			TypeToNameMappings = typeToNameMappings;
		}

		/// <summary>
		/// Returns the dictionary's live key collection, so types added later through
		/// AddIfNotExists appear in it. Dictionary does not define an enumeration order.
		/// </summary>
		public static IEnumerable<Type> GetAllMappedTypes()
		{
			return TypeToNameMappings.Keys;
		}

		public static string GetNameForType<TEntity>() where TEntity : DbParametricItem
		{
			return GetNameForType(typeof(TEntity));
		}

		/// <summary>
		/// Returns the untranslated name stored in Item1, for example "Agreement" for
		/// typeof(Agreement), or null for an unregistered type. Keys match on the exact type, so a
		/// subclass of a registered type is not found.
		/// </summary>
		public static string GetNameForType(Type type)
		{
			Tuple<string, string, string> nameDef;
			if (TypeToNameMappings.TryGetValue(type, out nameDef))
			{
				return nameDef.Item1;
			}
			return null;
		}
		
		/// <summary>
		/// When the singular lookup yields null, the out value becomes the translation of
		/// LANG_UNKNOWN and the method returns false, so callers still get displayable text.
		/// </summary>
		public static bool TryGetTranslatedSingularNameForType(Type type, out string name)
		{
			name = GetTranslatedSingularNameForType(type);
			if (name == null)
			{
				name = Language.GetLang("LANG_UNKNOWN");
				return false;
			}
			return true;
		}
		
		public static string GetLowerNameForType<TEntity>() where TEntity : DbParametricItem
		{
			return GetLowerNameForType(typeof(TEntity));
		}

		/// <summary>
		/// A null from GetNameForType passes through the null-conditional call, so an unregistered
		/// type gives null instead of an exception.
		/// </summary>
		public static string GetLowerNameForType(Type type)
		{
			var name = GetNameForType(type);
			return name?.OrdinalToLower();
		}

		/// <summary>
		/// Translates Item2. For example, typeof(Agreement) gives
		/// Language.GetLang("LANG_AGREEMENT").
		/// </summary>
		public static string GetTranslatedSingularNameForType(Type type)
		{
			Tuple<string, string, string> nameDef;
			if (TypeToNameMappings.TryGetValue(type, out nameDef))
			{
				return Language.GetLang(nameDef.Item2);
			}
			return null;
		}

		/// <summary>
		/// Same lookup as the singular form, but translates Item3, for example "LANG_AGREEMENTS"
		/// for Agreement.
		/// </summary>
		public static string GetTranslatedPluralNameForType(Type type)
		{
			Tuple<string, string, string> nameDef;
			if (TypeToNameMappings.TryGetValue(type, out nameDef))
			{
				return Language.GetLang(nameDef.Item3);
			}
			return null;
		}


		public static string GetTranslatedPluralNameForType<TEntity>() where TEntity : DbParametricItem
		{
			return GetTranslatedPluralNameForType(typeof(TEntity));
		}


	
		/// <summary>
		/// Matching ignores case. A null name makes Dictionary.TryGetValue throw
		/// ArgumentNullException.
		/// </summary>
		public static Type GetTypeForName(string name)
		{
			Type type;
			if (NameToTypeMappings.TryGetValue(name, out type))
			{
				return type;
			}
			return null;
		}


		/// <summary>
		/// Presence is tested on the type dictionary only. For a new type, an entry is written to
		/// each dictionary under Type.Name, the same shape AddMapping builds, so later lookups
		/// treat it like a built-in entry.
		/// </summary>
		public static void AddIfNotExists(Type type, string langConstantSingular, string langConstantPlural)
		{
			if (!TypeToNameMappings.ContainsKey(type))
			{
				TypeToNameMappings.Add(type, new Tuple<string, string, string>(type.Name, langConstantSingular, langConstantPlural));
				NameToTypeMappings.Add(type.Name, type);
			}
		}

		/// <summary>
		/// Registers one type under its Type.Name in both dictionaries passed in. These are the
		/// constructor's locals, not the published fields.
		/// </summary>
		private static void AddMapping(Type type, string langConstantSingular, string langConstantPlural, 
			Dictionary<string, Type> nameToTypeMappings, 
			Dictionary<Type, Tuple<string, string, string>> typeToNameMappings)
		{
			var name = type.Name;
			nameToTypeMappings.Add(name, type);
			typeToNameMappings.Add(type, new Tuple<string, string, string>(name, langConstantSingular, langConstantPlural));
		}
	}
}
