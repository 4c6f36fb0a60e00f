/*
 * Lists the entity types the current user may pick as an export data source, each paired with a
 * localized display name. The getter rebuilds the list on every read and checks each candidate
 * type through a new ExportPermissionService. Types the user is not allowed are skipped, and the
 * allowed ones keep the fixed order of the calls.
 */
using System;
using System.Collections.Generic;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.ExcelExport.Domain;

namespace SYVARO.ExcelExport.Domain
{
    public class DomainTypeMapper
    {
        /// <summary>
        /// Every read repeats all permission checks and language lookups and returns a new list; an
        /// empty list means no type is allowed.
        /// </summary>
        public static IEnumerable<Tuple<Type, string>> AvailableTypesAsDataSource
        {
            get
            {
                List<Tuple<Type, string>> availableTypes = new List<Tuple<Type, string>>();

                // The display name is looked up even when the type is then dropped.
                AddIfPermission(typeof(Article), Language.GetLang("LANG_ARTICLE"), availableTypes);
                AddIfPermission(typeof(GaltenixUser), Language.GetLang("LANG_USER"), availableTypes);
                AddIfPermission(typeof(Firm), Language.GetLang("LANG_COMPANY"), availableTypes);
                AddIfPermission(typeof(Occurrence), Language.GetLang("LANG_OCCURRENCE"), availableTypes);
                AddIfPermission(typeof(Product), Language.GetLang("LANG_PRODUCT"), availableTypes);
                AddIfPermission(typeof(ProjectEntity), Language.GetLang("LANG_PROJECT"), availableTypes);
                AddIfPermission(typeof(Room), Language.GetLang("LANG_ROOM"), availableTypes);
                AddIfPermission(typeof(RoomTemplate), Language.GetLang("LANG_STANDARD_ROOM"), availableTypes);
                AddIfPermission(typeof(RoomGroup), Language.GetLang("LANG_ZONE"), availableTypes);
                AddIfPermission(typeof(RoomGroupType), Language.GetLang("LANG_ZONE_TYPE"), availableTypes);
                AddIfPermission(typeof(RoomLevel), Language.GetLang("LANG_ROOMLEVEL"), availableTypes);
                // global:: is needed here: inside SYVARO.ExcelExport.Domain a bare Domain resolves
                // to this namespace, and a bare System would name the System namespace.
                AddIfPermission(typeof(global::Domain.System), Language.GetLang("LANG_SYSTEM"), availableTypes);
                AddIfPermission(typeof(SystemOccurrenceMap), Language.GetLang("LANG_SYSTEM_MEMBERSHIP"), availableTypes);

                // The list order, and so the order users see, is the order of these calls.
                AddIfPermission(typeof(DeliveryOccurrence), Language.GetLang("LANG_DELIVERY_OCCURRENCE"), availableTypes);
                AddIfPermission(typeof(TemplateOccurrence), Language.GetLang("LANG_EQUIPMENT_IN_STANDARD_ROOM"), availableTypes);
                AddIfPermission(typeof(RoomOrDeletedRoom), Language.GetLang("LANG_ROOM_AND_DELETED_ROOM"), availableTypes);

                //LoggingTables
                AddIfPermission(typeof(ArticleLogEntry), Language.GetLang("LANG_ARTICLE_LOG"), availableTypes);
                AddIfPermission(typeof(OccurrenceLogEntry), Language.GetLang("LANG_EQUIPMENT_LOG"), availableTypes);
                AddIfPermission(typeof(RoomLevelLogEntry), Language.GetLang("LANG_ROOM_LEVEL_LOG"), availableTypes);
                AddIfPermission(typeof(RoomLogEntry), Language.GetLang("LANG_ROOM_LOG"), availableTypes);
                AddIfPermission(typeof(RoomTemplateLogEntry), Language.GetLang("LANG_STANDARDROM_LOG"), availableTypes);

                return availableTypes;
            }
        }

        /// <summary>
        /// The check uses ProjectBase.CurrentInstance.CurrentUser at call time, so the result
        /// depends on who is logged in when the property is read.
        /// </summary>
        private static void AddIfPermission(Type type, string name, List<Tuple<Type, string>> list)
        {
            ExportPermissionService permissionService = new ExportPermissionService();
            if (permissionService.CanUserSelectType(type, ProjectBase.CurrentInstance.CurrentUser)) list.Add(new Tuple<Type, string>(type, name));
        }
    }
}
