/*
 * Opens the equipment list entry for the article linked to the selected family instance, in the
 * galteNix room or room template that contains it. Control runs through a chain of lookups:
 * selected instance, linked article, containing Revit room, linked room or template, and matching
 * occurrences. Each lookup ends the command with a dialog when it finds nothing. CreateStorage
 * builds the storage that reads the room's occurrences. A final WCF call then sends a path built
 * from the room, the first equipment list type found and the article. Login is attempted first
 * when no project is current, because later steps read ProjectBase.CurrentInstance.
 */
namespace Torvoza.Galtenix.Revit.ExternalCommands {
    using Language = Languages.Language;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Torvoza.Galtenix.Addins;
    using Torvoza.Galtenix.Addins.Repositories;
    using Torvoza.Galtenix.Addins.Syncing;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Library;
    using Torvoza.Galtenix.ORM;
    using Torvoza.Galtenix.Revit.Classes;
    using Torvoza.Galtenix.Revit.RevitServices;
    using Torvoza.Galtenix.Revit.WCF;
    using Torvoza.Galtenix.Services.Domain;
    using Infrastructure;
    using Infrastructure.ORM.Property.Mapper;
    using Desktop.Common.Uri;
    using Integration.Concepts;
    using Language;
    using AddIns;
    using Domain;
    using Domain.Services;
    using Domain.Services.EquipmentLists;
    using DI = Frontend.Infrastructure.DI;

    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class OpenOccurrenceCommand : GaltenixCommand {
        /// <summary>
        /// Every exit after login shows a dialog. A missing selection returns Cancelled, while an
        /// unlinked family, an unknown room, an unlinked room or an empty list-type set return
        /// Succeeded. Revit therefore reports failure only when the final WCF call fails.
        /// </summary>
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData) {
            // Login(true) is attempted only when no project is open. If it returns false, the
            // command cancels before anything reads ProjectBase.CurrentInstance, which the room
            // builders and CreateStorage dereference.
            if (ProjectBase.CurrentInstance == null) {
                if (!GaltenixRevitPlugin.Plugin.Login(true)) {
                    return Result.Cancelled;
                }
            }

            var uidoc = commandData.Application.ActiveUIDocument;

            // Only the first family instance in the selection is used; other selected elements and
            // further instances are ignored.
            var familyInstance = uidoc.GetSelectedObjects().OfType<FamilyInstance>().FirstOrDefault();

            if (familyInstance == null) {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_PLEASE_SELECT_A_FAMILY_INSTANCE_TO_OPEN_ITEM_SPECIFICATION_FOR"));
                return Result.Cancelled;
            }

            FamilySymbol familySymbol = familyInstance.Symbol;

            IDefaultAttributeConfigurationProvider provider = DI.Container.Instance.Get<IDefaultAttributeConfigurationProvider>();

            var articleAttributeConfig = provider.GetCurrentArticleAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(data));

            GetLinkedDbItem<RevitArticle, Article> getArticleLinkedImpl = new GetLinkedDbItem<RevitArticle, Article>(
                articleAttributeConfig,
                DbItemMapperBuilder.Create<Article>()
            );

            // The link is looked up on the family type rather than the instance, so every instance
            // of one type resolves to the same article.
            var article = getArticleLinkedImpl.GetLinkedItem(
                new RevitArticle(familySymbol)
            );

            if (article == null) {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_SELECTED_FAMILY_IS_NOT_LINKED"));
                return Result.Succeeded;
            }

            // A null room ends the command here, before any of the four link lookups below runs.
            SpatialElement room = familyInstance.DetermineRoom(data);
            if (room == null) {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_COULD_NOT_DETERMINE_ROOM_FOR_OBJECT"));
                return Result.Succeeded;
            }

            // Four lookups run in a fixed order and stop at the first hit. Room and then space
            // configurations yield a Room; standard-room and then space-standard-room
            // configurations yield a RoomTemplate. Because Room matches are tried first, an
            // element linked both ways takes the room path at the WCF call.
            AbstractRoom galteNixRoom;
            GetLinkedDbItem<RevitSpatialElement, Room> getRoomLinkedImpl = new GetLinkedDbItem<RevitSpatialElement, Room>(
                GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data),
                ProjectBase.CurrentInstance.RoomBuilder                
            );
            galteNixRoom = getRoomLinkedImpl.GetLinkedItem(new RevitSpatialElement(room));

            if (galteNixRoom == null) {
                GetLinkedDbItem<RevitSpatialElement, Room> getSpaceLinkedImpl = new GetLinkedDbItem<RevitSpatialElement, Room>(
                    GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data),
                    ProjectBase.CurrentInstance.RoomBuilder
                );
                galteNixRoom = getSpaceLinkedImpl.GetLinkedItem(new RevitSpatialElement(room));
            }

            if (galteNixRoom == null) {
                GetLinkedDbItem<RevitSpatialElement, RoomTemplate> getRoomStandardLinkedImpl = new GetLinkedDbItem<RevitSpatialElement, RoomTemplate>(
                    GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data), 
                    ProjectBase.CurrentInstance.StandardRoomBuilder
                );
                galteNixRoom = getRoomStandardLinkedImpl.GetLinkedItem(new RevitSpatialElement(room));
            }

            if (galteNixRoom == null) {
                GetLinkedDbItem<RevitSpatialElement, RoomTemplate> getSpaceStandardLinkedImpl = new GetLinkedDbItem<RevitSpatialElement, RoomTemplate>(
                    GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data), 
                    ProjectBase.CurrentInstance.StandardRoomBuilder
                );
                galteNixRoom = getSpaceStandardLinkedImpl.GetLinkedItem(new RevitSpatialElement(room));
            }

            // Reached only when all four lookups returned null.
            if (galteNixRoom == null) {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_ROOM_IN_WHICH_OBJECT_RESIDES_IN_IS_NOT_LINKED"));
                return Result.Succeeded;
            }

            // The storage is built only once the room is known, so no executor or services are
            // created when an earlier check exits.
            var storage = CreateStorage(data);

            List<Int32> listTypes = new List<int>();

            // ArticleId is nullable, and the lifted comparison is false for null, so occurrences
            // without an article drop out here.
            var occurrences = storage.FetchFromDb(galteNixRoom).Where(x => x.ArticleId == article.Id).ToList();

            // Collects each distinct ListType in first-seen order and skips occurrences without
            // one. For list types 3, null, 3, 5 the result is [3, 5], and only 3 is used below.
            foreach (var occurrence in occurrences) {
                if (!occurrence.ArticleId.HasValue) {
                    continue;
                }

                if (!occurrence.ArticleId.Value.Equals(article.Id)) {
                    continue;
                }

                if (!occurrence.ListType.HasValue) {
                    continue;
                }

                if (listTypes.Contains(occurrence.ListType.Value)) {
                    continue;
                }

                listTypes.Add(occurrence.ListType.Value);
            }

            // An article placed in the room with no list type on any of its occurrences gives an
            // empty list and ends the command here.
            if (!listTypes.Any()) {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_DID_NOT_FIND_ANY_EQUIPMENT_LIST_FOR_OCCURRENCE"));
                return Result.Succeeded;
            }

            // The path depends on the runtime type of the room: a Room uses rooms/room, and
            // anything else, a RoomTemplate from the standard lookups, uses
            // roomtemplates/roomtemplate. The three trailing arguments fill {0}, {1} and {2}. For
            // room id 12, list types [3, 5] and article id 40, the path is
            // rooms/room/id/12/equipmentlist/3/article/id/40.
            bool success = GaltenixWcfApplication.Call(RevitWcfError.Action, ProjectBase.CurrentInstance, galteNixRoom is Room ? "rooms/room/id/{0}/equipmentlist/{1}/article/id/{2}" : "roomtemplates/roomtemplate/id/{0}/equipmentlist/{1}/article/id/{2}", galteNixRoom.Id, listTypes.FirstOrDefault(), article.Id);

            if (!success) {
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Assembles a StorageAnyOccurrence over two storages, one for Occurrence rows and one for
        /// TemplateOccurrence rows, so the caller can fetch occurrences for either a Room or a
        /// RoomTemplate through one object. Both storages share the same equipment list type
        /// service, user and load filter.
        /// </summary>
        private static IStorageAnyOccurrence CreateStorage(IRevitCommandData data) {
            User user = ProjectBase.CurrentInstance.CurrentUser;

            // The template resolver expects TemplateOccurrenceContainer items, and occurrenceResolver
            // expects OccurrenceSyncItem. Giving either the wrong kind makes its cast throw.
            var templateResolver = Resolver.Dummy<IAmPlannedOccurrence, TemplateOccurrence>(x => ((TemplateOccurrenceContainer)x).Source);
            // This executor reports errors as dialogs. It goes to both persisters, the create
            // service, both equipment list services and the mapper builder factory, so all
            // database work built here shares that error handling.
            SqlExecuter sqlExecutor = new SqlExecuter(ErrorHandling.Dialog);

            var persisterOccurrence = new DbItemPersister<Occurrence>(sqlExecutor);
            var persisterTemplate = new DbItemPersister<TemplateOccurrence>(sqlExecutor);

            // The settings provider is shared by the occurrence and template-occurrence create
            // services.
            var settingsProvider = new OccurrenceSettingsProvider(ProjectBase.CurrentInstance.AppData, DI.Container.Instance.Get<IItemCache>());
            var createOccurrenceService = new CreateOccurrenceService(sqlExecutor, ProjectBase.CurrentInstance, settingsProvider);
            var createTemplateOccurrenceService = new CreateTemplateOccurrenceService(settingsProvider);
            var serviceEquipmentList = new EquipmentListTypeService(sqlExecutor, ProjectBase.CurrentInstance.Cache);
            var serviceEquipment = new EquipmentListService(ProjectBase.CurrentInstance.Cache, sqlExecutor);
            var serviceAddToRoom = new OccurrenceRoomService(serviceEquipment, persisterOccurrence);

            var mapBuilderFactory = new DbItemMapperBuilderFactory(sqlExecutor, ProjectBase.CurrentInstance);
            var readerOccurrence = mapBuilderFactory.Get<Occurrence>();
            // The same mapped reader reaches StorageOccurrence twice: wrapped in ReaderOccurrence
            // and passed directly.
            var instanceReader = new ReaderOccurrence(readerOccurrence);
            var readerOccurrenceTemplate = mapBuilderFactory.Get<TemplateOccurrence>();

            var occurrenceResolver = Resolver.Dummy<IAmPlannedOccurrence, Occurrence>(x => ((OccurrenceSyncItem)x).Source);
            var mapperOccurrence = ItemPropertyMapperFactory.Create<Occurrence>();
            var mapperTemplate = ItemPropertyMapperFactory.Create<TemplateOccurrence>();
            var translatorTemplateConfig = new TemplateOccurrenceConfigurationTranslator(mapperTemplate);

            // Both storages get this filter, so ordinary and template occurrences load under the
            // same rule.
            LoadOccurrencesFilter filter = LoadOccurrencesFilter.BothArticleAndEquipment;
            // StorageOccurrence uses this configuration as is, and the template storage gets it
            // only after translation.
            IAttributeConfiguration config = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(data));

            var storageOccurrence = new StorageOccurrence(
                instanceReader,
                occurrenceResolver,
                createOccurrenceService,
                serviceAddToRoom,
                readerOccurrence,
                serviceEquipmentList,
                mapperOccurrence,
                persisterOccurrence,
                sqlExecutor,
                user,
                filter,
                config
            );
            // Lazy defers translating the occurrence configuration into a template one until the
            // template storage first reads Value, and then runs the translation at most once. If
            // that value is never read, no translation happens.
            Lazy<IAttributeConfiguration> getTemplateConfig = new Lazy<IAttributeConfiguration>(() => translatorTemplateConfig.Translate(config));
            var storageTemplateOccurrence = new StorageTemplateOccurrence(
                readerOccurrenceTemplate,
                createTemplateOccurrenceService,
                serviceEquipmentList,
                persisterTemplate,
                mapperTemplate,
                templateResolver,
                user,
                filter,
                getTemplateConfig
            );

            // FetchFromDb is called on this combined storage with the resolved room, which may be
            // a Room or a RoomTemplate.
            var storage = new StorageAnyOccurrence(
                storageOccurrence,
                storageTemplateOccurrence
            );
            return storage;
        }
    }
}
