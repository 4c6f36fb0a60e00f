/*
 * Two Revit commands take the first selected family instance, resolve its family type to a linked
 * database article, and ask an external galteNix application, over a WCF named-pipe channel on the
 * local machine, to open a window for it. OpenOccurrenceCommand also resolves the room holding the
 * instance and opens one equipment window per list type in which the article occurs there.
 * OpenFFECommand skips the room and opens the article's type window by its id alone. Both log in
 * first when no project is loaded, report each missing link with a dialog, and turn channel
 * exceptions into messages. The two availability classes enable the commands only while the active
 * selection contains a family instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.WCF;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class OpenOccurrenceCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Login is attempted only when no project is loaded; if it fails, the command stops
            // with Cancelled before the selection is read.
            if (ProjectBase.CurrentInstance == null && !GaltenixRevitPlugin.Plugin.Login(true))
            {
                return Result.Cancelled;
            }

            // Only the first family instance in the selection is used; other selected elements are
            // ignored.
            FamilyInstance fi = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<FamilyInstance>().FirstOrDefault();
            if (fi == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_PLEASE_SELECT_A_FAMILY_INSTANCE_TO_OPEN_ITEM_SPECIFICATION_FOR"));
                return Result.Cancelled;
            }

            // The link is resolved on the family type, not the instance, so every instance of the
            // same type maps to the same article.
            FamilySymbol symbol = fi.Symbol;

            IDefaultAttributeConfigurationProvider defaultAttConfPro = Infrastructure.Framework.Configuration.Configure.Instance.Container.Get<IDefaultAttributeConfigurationProvider>();
            // The current article attribute configuration decides which parameters tie a family
            // type to a database article.
            IAttributeConfigurationPersisted attConf = defaultAttConfPro.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));

            var linker = AttributeDefinitionSyncing.GetLinkedDbItemImpFactory<RevitArticle>.GetImplementation<Domain.Article>(attConf, DbItemMapperBuilder.Create<Domain.Article>());
            // GetLinkedItem yields null when no article matches, which ends the command below.
            Domain.Article linked = linker.GetLinkedItem(new RevitArticle(symbol, false));

            if (linked == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_SELECTED_FAMILY_IS_NOT_LINKED"));
                // A missing link returns Succeeded after informing the user, unlike a missing
                // selection, which returns Cancelled.
                return Result.Succeeded;
            }

            // DetermineRoom returns null when no containing room or space is found for the
            // instance.
            SpatialElement room = fi.DetermineRoom(data);
            if (room == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_COULD_NOT_DETERMINE_ROOM_FOR_OBJECT"));
                return Result.Succeeded;
            }

            // The element is first matched under the room attribute configuration, using the
            // project's room builder.
            var roomLinker = AttributeDefinitionSyncing.GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<Room>(GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data), ProjectBase.CurrentInstance.RoomBuilder);
            Room linkedRoom = roomLinker.GetLinkedItem(new RevitSpatialElement(room));

            // If that finds nothing, the same element is retried under the space attribute
            // configuration with the same builder, so either kind of link is accepted.
            if (linkedRoom == null)
            {
                roomLinker = AttributeDefinitionSyncing.GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<Room>(GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data), ProjectBase.CurrentInstance.RoomBuilder);
                linkedRoom = roomLinker.GetLinkedItem(new RevitSpatialElement(room));
            }

            if (linkedRoom == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_ROOM_IN_WHICH_OBJECT_RESIDES_IN_IS_NOT_LINKED"));
                return Result.Succeeded;
            }

            // Distinct list types are collected, so an article occurring several times in one list
            // causes only one window request. For example, occurrences with list types 2, 5, 2
            // give [2, 5].
            List<int> listTypes = new List<int>();

            // Occurrences with no article id or no list type never reach the list.
            IList<UniqueRoomArticleOccurrence> occurrences = ProjectBase.CurrentInstance.RoomArticleOccurrenceBuilder.GetRoomArticleOccurrences(linkedRoom, LoadOccurrencesFilter.Article, null, null);
            foreach (UniqueRoomArticleOccurrence occurrence in occurrences)
            {
                if (occurrence.ArticleId.HasValue && occurrence.ArticleId.Value.Equals(linked.Id))
                {
                    if (occurrence.ListType.HasValue && !listTypes.Contains(occurrence.ListType.Value))
                    {
                        listTypes.Add(occurrence.ListType.Value);
                    }
                }
            }

            if (!listTypes.Any())
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_DID_NOT_FIND_ANY_EQUIPMENT_LIST_FOR_OCCURRENCE"));
                return Result.Succeeded;
            }

            // A new channel is built on each run; nothing is kept between commands.
            ChannelFactory<IModelToDbWcfProxy> channelFactory = new ChannelFactory<IModelToDbWcfProxy>(new global::System.ServiceModel.NetNamedPipeBinding(), new global::System.ServiceModel.EndpointAddress("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager"));
            IModelToDbWcfProxy channel = channelFactory.CreateChannel();

            try
            {
                bool failed = true;
                int procId = -1;
                string message = string.Empty;

                // The loop stops at the first list type the remote side rejects, so procId and
                // message come from that last call.
                bool allRight = true;
                foreach (int listType in listTypes)
                {
                    allRight = channel.OpenEquipmentWindowAndSelectOccurrences(linkedRoom.Id, listType, linked.Id, out procId, out message);
                    failed = !allRight;
                    if (!allRight)
                    {
                        break;
                    }
                }

                // On success procId belongs to the last call, and that process's main window is
                // brought to the front.
                if (!failed)
                {
                    WpfUtil.SwitchToThisWindow(global::System.Diagnostics.Process.GetProcessById(procId).MainWindowHandle, true);
                }

                if (!allRight)
                {
                    TaskDialog.Show("galteNix Revit Plugin", message);
                }

                // Close is inside the try, so a communication error raised while closing also
                // reaches the handlers below.
                channelFactory.Close();
            }
            catch (EndpointNotFoundException)
            {
                // EndpointNotFoundException derives from CommunicationException, so this handler
                // must stay ahead of the general one to show the not-open message.
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_APPLICATION_IS_NOT_OPEN"));
            }
            catch (global::System.TimeoutException)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_IS_NOT_RESPONDING_RESTART"));
            }
            catch (FaultException)
            {
                // FaultException is also a CommunicationException; timeouts, faults and other
                // channel errors all share the restart message.
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_IS_NOT_RESPONDING_RESTART"));
            }
            catch (CommunicationException)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_IS_NOT_RESPONDING_RESTART"));
            }

            // Every remote outcome, including a caught failure, ends with Succeeded.
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// Enables the occurrence command only when a document is open and the selection holds at least
    /// one family instance, the same lookup Execute repeats.
    /// </summary>
    public class CanOpenOccurrence : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // With no active document there is no selection to inspect.
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }

            FamilyInstance fi = RevitUtils.GetSelectedObjects(applicationData.ActiveUIDocument).OfType<FamilyInstance>().FirstOrDefault();

            return fi != null;
        }
    }

    /// <summary>
    /// Shares the login, selection and article-link steps of OpenOccurrenceCommand but needs no
    /// room, asking only for the article's type window.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class OpenFFECommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            if (ProjectBase.CurrentInstance == null && !GaltenixRevitPlugin.Plugin.Login(true))
            {
                return Result.Cancelled;
            }

            FamilyInstance fi = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<FamilyInstance>().FirstOrDefault();
            if (fi == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_PLEASE_SELECT_A_FAMILY_INSTANCE_TO_OPEN_ITEM_SPECIFICATION_FOR"));
                return Result.Cancelled;
            }

            FamilySymbol symbol = fi.Symbol;

            IDefaultAttributeConfigurationProvider defaultAttConfPro = Infrastructure.Framework.Configuration.Configure.Instance.Container.Get<IDefaultAttributeConfigurationProvider>();
            IAttributeConfigurationPersisted attConf = defaultAttConfPro.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));

            var linker = AttributeDefinitionSyncing.GetLinkedDbItemImpFactory<RevitArticle>.GetImplementation<Domain.Article>(attConf, DbItemMapperBuilder.Create<Domain.Article>());
            Domain.Article linked = linker.GetLinkedItem(new RevitArticle(symbol, false));

            if (linked == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_SELECTED_FAMILY_IS_NOT_LINKED"));
                return Result.Succeeded;
            }

            ChannelFactory<IModelToDbWcfProxy> channelFactory = new ChannelFactory<IModelToDbWcfProxy>(new global::System.ServiceModel.NetNamedPipeBinding(), new global::System.ServiceModel.EndpointAddress("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager"));
            IModelToDbWcfProxy channel = channelFactory.CreateChannel();

            try
            {
                int procId;
                string message;
                // procId is read only when the call reports success; otherwise message carries the
                // remote side's explanation.
                bool executedSuccessfully = channel.OpenFFETypeWindow(linked.Id, out procId, out message);

                if (!executedSuccessfully)
                {
                    TaskDialog.Show("galteNix Revit Plugin", message);
                }
                else
                {
                    WpfUtil.SwitchToThisWindow(global::System.Diagnostics.Process.GetProcessById(procId).MainWindowHandle, true);
                }

                // As above, a failure while closing is handled by the catch blocks.
                channelFactory.Close();
            }
            catch (EndpointNotFoundException)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_APPLICATION_IS_NOT_OPEN"));
            }
            catch (global::System.TimeoutException)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_IS_NOT_RESPONDING_RESTART"));
            }
            catch (FaultException)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_IS_NOT_RESPONDING_RESTART"));
            }
            catch (CommunicationException)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_GALTENIX_IS_NOT_RESPONDING_RESTART"));
            }

            return Result.Succeeded;
        }
    }

    /// <summary>
    /// Same check as CanOpenOccurrence, applied to the type-window command.
    /// </summary>
    public class CanOpenFFE : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }

            FamilyInstance fi = RevitUtils.GetSelectedObjects(applicationData.ActiveUIDocument).OfType<FamilyInstance>().FirstOrDefault();

            return fi != null;
        }
    }
}
