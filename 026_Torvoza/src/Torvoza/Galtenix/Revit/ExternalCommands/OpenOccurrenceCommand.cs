/*
 * For the first selected family instance, opens the equipment-list entry of its linked article
 * inside the room or room template that holds it. Execute runs a chain of lookups, and each one
 * ends the command with an information dialog when it finds nothing: project session, selected
 * instance, linked article, containing spatial element, linked room or template, and occurrences
 * of that article there. The last step collects the equipment list types of those occurrences. It
 * then passes the room or template Id, the first type and the article Id to the WCF bridge.
 * CanOpenOccurrence enables the command whenever a family instance is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Desktop.Common.Uri;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Integration.Concepts;
using Languages;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using Article = Domain.Article;
using Room = Domain.Room;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Revit.WCF;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Language = Languages.Language;
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public partial class OpenOccurrenceCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            
            // Login is tried only when no project is current; a refused login is one of only two
            // paths that return Failed.
            if (ProjectBase.CurrentInstance == null && !GaltenixRevitPlugin.Plugin.Login(true))
            {
                return Result.Failed;
            }

            // Only the first FamilyInstance in the selection is used; other selected elements are
            // ignored.
            var selectedInstance = commandData.Application.ActiveUIDocument.GetSelectedObjects().OfType<FamilyInstance>().FirstOrDefault();

            if (selectedInstance == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_PLEASE_SELECT_A_FAMILY_INSTANCE_TO_OPEN_ITEM_SPECIFICATION_FOR"));
                return Result.Cancelled;
            }

            var selectedSymbol = selectedInstance.Symbol;

            var configurationProvider = Frontend.Infrastructure.DI.Container.Instance.Get<IDefaultAttributeConfigurationProvider>();
            var currentConfig = configurationProvider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));

            var articleFactory = new GetLinkedDbItem<RevitArticle, Article>(currentConfig, DbItemMapperBuilder.Create<Article>());

            // The article is found from the instance's family type, so every instance of one type
            // maps to the same article.
            var selectedArticle = articleFactory.GetLinkedItem(new RevitArticle(selectedSymbol));

            if (selectedArticle == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_SELECTED_FAMILY_IS_NOT_LINKED"));
                return Result.Succeeded;
            }

            var selectedRoom = InstancesInRoomExtension.DetermineRoom(selectedInstance, data);

            // A missing room is reported and returns Succeeded, like every other not-found case in
            // this method.
            if (selectedRoom == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_COULD_NOT_DETERMINE_ROOM_FOR_OBJECT"));
                return Result.Succeeded;
            }

            // Declared as AbstractRoom so it can hold either a Room or a RoomTemplate from the
            // fallback chain below.
            AbstractRoom selectedItem;

            // Four attribute configurations are tried in order, each only while nothing has
            // matched yet: room, space, standard room, then space standard room. The first two
            // build Room items and the last two RoomTemplate items, so a linked room always wins
            // over a template linked to the same element.
            var roomFactory = new GetLinkedDbItem<RevitSpatialElement, Room>(GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data), ProjectBase.CurrentInstance.RoomBuilder);
            selectedItem = roomFactory.GetLinkedItem(new RevitSpatialElement(selectedRoom));

            if (selectedItem == null)
            {
                var spaceFactory = new GetLinkedDbItem<RevitSpatialElement, Room>(GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data), ProjectBase.CurrentInstance.RoomBuilder);
                selectedItem = spaceFactory.GetLinkedItem(new RevitSpatialElement(selectedRoom));
            }

            if (selectedItem == null)
            {
                var roomTemplateFactory = new GetLinkedDbItem<RevitSpatialElement, RoomTemplate>(GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data), ProjectBase.CurrentInstance.StandardRoomBuilder);
                selectedItem = roomTemplateFactory.GetLinkedItem(new RevitSpatialElement(selectedRoom));
            }

            if (selectedItem == null)
            {
                var roomSpaceTemplateFactory = new GetLinkedDbItem<RevitSpatialElement, RoomTemplate>(GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data), ProjectBase.CurrentInstance.StandardRoomBuilder);
                selectedItem = roomSpaceTemplateFactory.GetLinkedItem(new RevitSpatialElement(selectedRoom));
            }

            if (selectedItem == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_ROOM_IN_WHICH_OBJECT_RESIDES_IN_IS_NOT_LINKED"));
                return Result.Succeeded;
            }

            // Occurrences are fetched for whichever room or template matched, then narrowed to
            // those of the selected article.
            var currentOccurrences = CreateStorage(data);

            var typesFound = new List<int>();
            var itemsFound = currentOccurrences.FetchFromDb(selectedItem)
                                               .Where(x => x.ArticleId == selectedArticle.Id)
                                               .ToList();

            // Distinct list types are gathered in first-seen order, and occurrences with no
            // ListType are skipped. For list types 3, 3, null, 5 the list ends as [3, 5], and only
            // 3 is used in the route.
            foreach (var item in itemsFound)
            {
                if (item.ArticleId.HasValue)
                {
                    if (item.ArticleId.Value.Equals(selectedArticle.Id))
                    {
                        if (item.ListType.HasValue)
                        {
                            if (!typesFound.Contains(item.ListType.Value))
                            {
                                typesFound.Add(item.ListType.Value);
                            }
                        }
                    }
                }
            }

            // No occurrence with a list type means there is no equipment list to open, which is
            // reported in a dialog instead of calling the bridge.
            if (!typesFound.Any())
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_DID_NOT_FIND_ANY_EQUIPMENT_LIST_FOR_OCCURRENCE"));
                return Result.Succeeded;
            }

            // The route depends on the matched item's runtime type: a Room uses the rooms route,
            // anything else the room templates route. The bool result becomes the command result.
            var success = GaltenixWcfApplication.Call(RevitWcfError.Action, ProjectBase.CurrentInstance,
                (selectedItem is Room)
                    ? "rooms/room/id/{0}/equipmentlist/{1}/article/id/{2}"
                    : "roomtemplates/roomtemplate/id/{0}/equipmentlist/{1}/article/id/{2}",
                    selectedItem.Id, typesFound.FirstOrDefault(), selectedArticle.Id);

            return success ? Result.Succeeded : Result.Failed;
        }
    }

    public class CanOpenOccurrence : IExternalCommandAvailability
    {
        /// <summary>
        /// Same rule as for opening an item: available only with an active document and at least
        /// one FamilyInstance selected.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }

            var selectedInstance = applicationData.ActiveUIDocument.GetSelectedObjects().OfType<FamilyInstance>().FirstOrDefault();

            return selectedInstance != null;
        }
    }
}
