/*
 * Provides the Revit entry points for galteNix commands and their shared error reporting. The
 * abstract GaltenixCommand receives each Revit invocation. It checks for the plugin, logs in when
 * no project is current, refuses family documents, wraps the command data and then dispatches to
 * the subclass's own Execute overload. Any exception escaping that path is shown through
 * CommandErrorHandling and turned into Failed. The concrete commands open the configuration
 * selection dialog or the occurrence sync window, or they find a selected family instance's
 * planned occurrences and ask the running galteNix application, over a WCF named pipe, to open its
 * equipment window on them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.View;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.WCF;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// Subclasses implement only the protected overload and inherit the checks and error handling
    /// of the public one.
    /// </summary>
    public abstract class GaltenixCommand : IExternalCommand
    {
        #region Fields
        /// <summary>
        /// Refreshed at the start of every run before the null check, so subclasses see the plugin
        /// instance that passed it.
        /// </summary>
        protected GaltenixRevitPlugin Plugin;
        #endregion Fields

        #region Abstract Methods

        protected abstract Result Execute(IRevitCommandData data, ExternalCommandData commandData);

        #endregion Abstract Methods

        #region Public Methods

        /// <summary>
        /// Revit calls this overload. Order matters: login is attempted before the family-document
        /// check, so a user may be asked to log in and still have the command refused. On Failed,
        /// Revit shows message to the user.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Plugin = GaltenixRevitPlugin.Plugin;
                if (Plugin == null)
                {
                    message = "The galtenix plugin application was not found";
                    return Result.Failed;
                }

                if (CSProject.CurrentInstance == null)
                {
                    // A failed or declined login ends the command as Failed without setting
                    // message.
                    if (!Plugin.Login(true))
                        return Result.Failed;
                }

                if (commandData.Application.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    message = "This command is not aviable in a family document";
                    return Result.Failed;
                }

                var data = new RevitExternalCommandData(commandData);

                return Execute(data, commandData);
            }
            catch (Exception e)
            {
                // Every exception, including those thrown by the subclass overload, is reported
                // here instead of propagating to Revit.
                CommandErrorHandling.HandleException(e);
                return Result.Failed;
            }
        }

        #endregion Public Methods
    }

    #region ConfigurationSelection

    /// <summary>
    /// In Automatic transaction mode, Revit opens and commits the transaction around Execute.
    /// </summary>
    [Transaction(TransactionMode.Automatic)]
    [Regeneration(RegenerationOption.Manual)]
    internal class AttributeConfigurationSelectionCommand : GaltenixCommand
    {
        #region Protected Methods

        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var view = new AttributeConfigurationSelectionWindow();
            var vm = new AttributeConfigurationSelectionViewModel(data,
                                                                  new AttributeConfigurationSelectionViewModel.Options
                                                                      {
                                                                          ShowAllAvailableConfigs = true
                                                                      })
                         {
                             CanSaveSettings = true
                         };
            // The command returns Succeeded however the dialog is closed.
            WpfUtil.ShowModalDialog(view, vm);
            return Result.Succeeded;
        }

        #endregion Protected Methods
    }

    #endregion ConfigurationSelection

    public static class CommandErrorHandling
    {
        #region Public Methods

        /// <summary>
        /// Picks one outcome, in order. A GaltenixException gets a warning dialog with its message.
        /// A message containing one of the connection-failure phrases gets a lost-connection
        /// notice. An NpgsqlException that HandleNpgsqlException recognises has already been shown
        /// by that call. Anything else is sent to the bug reporter and shown with its details.
        /// Because of this order, a GaltenixException whose text mentions a broken connection still
        /// gets the first dialog.
        /// </summary>
        public static void HandleException(Exception exception, bool duringIdeling = false)
        {
            if (exception is GaltenixException)
            {
                var dialog = new TaskDialog("Error")
                {
                    MainInstruction = "The operation aborted because of this error.",
                    MainContent = exception.Message,
                    ExpandedContent = exception.ToString(),
                    CommonButtons = TaskDialogCommonButtons.Close,
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning
                };
                dialog.Show();
            }
            else if (exception.Message.Contains("The Connection is broken.") || exception.Message.Contains("The session is finished and it's no longer valid.") || exception.Message.Contains("IO exception during read") || exception.Message.Contains("Data Exception") || exception.Message.Contains("Cannot access a closed Stream") || exception.Message.Contains("Unable to write data to the transport connection"))
            {
                // Matching is a case-sensitive substring search on Message only; inner exceptions
                // are not inspected.
                TaskDialog.Show("Lost connection to galteNix",
                                "The connection to galtenix was lost. Ensure you are connected to the network and log in again");
            }
            else if (exception is Npgsql.NpgsqlException && HandleNpgsqlException((Npgsql.NpgsqlException)exception))
            {
                // HandleNpgsqlException shows its own dialog before returning true. When it
                // returns false, the condition fails and control drops into the generic report
                // branch below.
                return;
            }
            else
            {
                string str;
                // Any failure while building or sending the report, including a missing current
                // project or user, falls back to the text without an issue key.
                try
                {
                    var reporter = new Bugreporter.Bugreporter();
                    var host = CSProject.CurrentInstance.RawConnection.Host;
                    var database = CSProject.CurrentInstance.RawConnection.Database;
                    var eMail = CSProject.CurrentInstance.CurrentUser.Email;
                    var fullName = CSProject.CurrentInstance.CurrentUser.FullName;
                    var plugin = GaltenixRevitPlugin.FullProductInfo;
                    RemoteIssue issue = reporter.ReportException(exception, null, plugin, null, host, database, eMail, fullName);

                    // issue.key is the id returned by the reporter and is quoted so the user can
                    // refer to it.
                    str =
                            string.Format(
                                          "The technical details about this error has been reported and we hope to fix this as soon as possible.\r\nPlease provide us with additional information about the error by sending a detailed description on how to produce the error and possible a example file to support@vendor.example and refer to this error id: {0}",
                                          issue.key);
                }
                catch (Exception)
                {
                    str =
                            "Please provide with information about the error by sending a detailed description on how to produce the error and possible a example file to support@vendor.example";
                }

                // ExpandedContent carries the full exception text, stack included, behind the
                // dialog's expander.
                var dialog = new TaskDialog("Error occurred")
                {
                    MainInstruction = "We are sorry but an error occured while running this command.",
                    MainContent = "Message: " + exception.Message + Environment.NewLine + Environment.NewLine + str,
                    ExpandedContent = exception.ToString(),
                    CommonButtons = TaskDialogCommonButtons.Close,
                };
                dialog.Show();
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Dispatches on the exception's Code and returns true only when a dialog was shown. Code
        /// "23514" counts only if HandleCheckException recognises the constraint; otherwise break
        /// leads to false. Code "P0001" always shows Message with Detail expanded. Any other code
        /// returns false.
        /// </summary>
        private static bool HandleNpgsqlException(Npgsql.NpgsqlException exception)
        {
            switch (exception.Code)
            {
                case "23514":
                    if (HandleCheckException(exception))
                        return true;
                    break;

                case "P0001":
                    var errorDialog = new TaskDialog("An error occurred.")
                    {
                        MainContent = exception.Message,
                        ExpandedContent = exception.Detail,
                        MainIcon = TaskDialogIcon.TaskDialogIconWarning
                    };
                    errorDialog.Show();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Recognises a violation by the constraint name in BaseMessage. Only the ceiling-height
        /// constraint is known, and it is shown with a WPF MessageBox rather than a TaskDialog.
        /// </summary>
        private static bool HandleCheckException(Npgsql.NpgsqlException exception)
        {
            if (exception.BaseMessage.Contains("room_treatment_height_check"))
            {
                MessageBox.Show("Value of Ceiling Height can not be negative", "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
                return true;
            }

            return false;
        }
        #endregion Private Methods
    }


    #region OccurrenceSync

    /// <summary>
    /// In Manual transaction mode Revit opens no transaction, so model changes made from the sync
    /// window need their own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class OccurrenceSyncCommand : GaltenixCommand
    {
        #region Protected Methods

        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Users whose EquipmentRights value is above 3 are refused. The result is still
            // Succeeded, so Revit reports no failure.
            if (CSProject.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show("Insufficient permissions", "You don't have enough permissions to use this feature");
                return Result.Succeeded;
            }
            SyncOccurrenceViewModel vm;
            try
            {
                // The managers and view model are built inside the try because a
                // ModelNameNotSetException from them opens the options window instead, and the
                // sync window is then not shown.
                var extInstAttrManager = new RevitExternalInstanceAttributeManager(data);
                var extArticleAttrManager = new RevitExternalArticleAttributeManager(data);
                var extRoomAttrManager =
                        RevitExternalRoomAttributeManager.Create(data);
                vm = new SyncOccurrenceViewModel(extInstAttrManager, extArticleAttrManager, extRoomAttrManager,
                                                 data, commandData.Application.ActiveUIDocument.Selection);
            }
            catch (ModelNameAttribute.ModelNameNotSetException)
            {
                var win = new OptionsWindow();
                WpfUtil.ShowModalDialog(win, new OptionsWindowViewModel(commandData.Application.ActiveUIDocument.Document));
                return Result.Succeeded;
            }

            var view = new SyncOccurrencesWindow();
            WpfUtil.ShowDialog(view, vm, true);


            return Result.Succeeded;
        }

        #endregion Protected Methods
    }

    #endregion OccurrenceSync

    

    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class OpenOccurrenceCommand : GaltenixCommand
    {
        /// <summary>
        /// Resolves the first selected family instance's symbol to a linked Article and the room it
        /// stands in to a linked Room. It then collects the distinct list types of that room's
        /// occurrences of the article and asks galteNix to open each list. A missing link ends the
        /// command with a notice and Succeeded, while a failed login or a selection with no family
        /// instance returns Cancelled.
        /// </summary>
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            if (CSProject.CurrentInstance == null)
            {
                if (!GaltenixRevitPlugin.Plugin.Login(true))
                    return Result.Cancelled;
            }

            SelElementSet selection = commandData.Application.ActiveUIDocument.Selection.Elements;
            // Only the first FamilyInstance in the selection's enumeration order is used; other
            // selected elements are ignored.
            var familyInstance = selection.OfType<FamilyInstance>().FirstOrDefault();

            if (familyInstance == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "Please select a family instance to open FF&E specification for.");
                return Result.Cancelled;
            }

            // The link is looked up on the family symbol, the instance's type, using the current
            // article configuration.
            FamilySymbol fsymbol = familyInstance.Symbol;
            var articleSyncManager =
                    new RevitArticleSyncManager(GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data));
            Article article =
                    articleSyncManager.GetLinkedItem(new RevitArticle(fsymbol, data),
                                                     CSProject.CurrentInstance.ArticleBuilder);
            if (article == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "Selected Family is not linked.");
                return Result.Succeeded;
            }

            var mel = RevitUtils.DetermineRoom(familyInstance, data);
            if (mel == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "Could not determin room for object.");
                return Result.Succeeded;
            }
            // The room is first looked up with the room configuration and, if unlinked, again with
            // the space configuration. Both lookups use the room builder, so either way a Room row
            // is returned.
            var roomSyncManager =
                    new RevitSpatialElementSyncManager<Room>(GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data));
            Room room = roomSyncManager.GetLinkedItem(new RevitSpatialElement(mel, data),
                                                      CSProject.CurrentInstance.RoomBuilder);
            if (room == null)
            {
                roomSyncManager = new RevitSpatialElementSyncManager<Room>(GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data));
                room = roomSyncManager.GetLinkedItem(new RevitSpatialElement(mel, data),
                                                      CSProject.CurrentInstance.RoomBuilder);
            }

            if (room == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "Room which objects resides in is not linked");
                return Result.Succeeded;
            }

            // li keeps distinct ListType values in first-seen order, so each list is opened once;
            // for example, occurrences with list types 2, 5, 2 give [2, 5].
            var li = new List<int>();

            var roomOccurrences = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder.GetRoomArticleOccurrences(room,
                                                                                                                    LoadOccurrencesFilter.All, null, null);
            // Occurrences without an ArticleId or ListType are skipped, and only those of this
            // article count.
            foreach (UniqueRoomArticleOccurrence articleOccurrence in roomOccurrences)
            {
                if (articleOccurrence.ArticleId != null)
                {
                    if (articleOccurrence.ArticleId.Value.Equals(article.Id))
                    {
                        if (articleOccurrence.ListType != null)
                        {
                            if (!li.Contains(articleOccurrence.ListType.Value))
                            {
                                li.Add(articleOccurrence.ListType.Value);
                            }
                        }
                    }
                }
            }

            if (!li.Any())
            {
                TaskDialog.Show("galteNix Revit Plugin", "Did not find any equipment list for occurrence so it seems like the occurrence is not planned in galteNix");
                return Result.Succeeded;
            }

            // The channel talks to the galteNix desktop application over a local named pipe.
            // Creating it does not connect, so a missing endpoint surfaces as
            // EndpointNotFoundException on the first call.
            var cf =
                    new ChannelFactory<IModelToDbWcfProxy>(new NetNamedPipeBinding(),
                                                           new EndpointAddress("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager"));

            IModelToDbWcfProxy proxy = cf.CreateChannel();
            try
            {
                bool success = true;
                int pid = -1;
                var message = string.Empty;
                // Lists are opened one at a time, and the loop stops at the first false. pid comes
                // from the last call; its main window is brought forward only if every call
                // succeeded, and otherwise the failing call's message is shown.
                foreach (int i in li)
                {
                    success = proxy.OpenEquipmentWindowAndSelectOccurrences(room.Id, i, article.Id, out pid, out message);
                    if (!success)
                        break;
                }
                if (success)
                    WpfUtil.SwitchToThisWindow(Process.GetProcessById(pid).MainWindowHandle, true);
                if (!success)
                    TaskDialog.Show("galteNix Revit Plugin", message);
                cf.Close();
            }
            catch (System.ServiceModel.EndpointNotFoundException)
            {
                TaskDialog.Show("galteNix Revit Plugin", "galteNix application is not open");
            }
            catch (System.TimeoutException)
            {
                // The application was reachable, but a call did not finish in time.
                TaskDialog.Show("galteNix Revit Plugin", "galteNix is not responding. Try to restart it.");
            }
            catch (System.ServiceModel.FaultException)
            {
                TaskDialog.Show("galteNix Revit Plugin", "galteNix is not responding. Try to restart it.");
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // CommunicationException comes last because EndpointNotFoundException and
                // FaultException derive from it, and C# rejects a catch already covered by an
                // earlier one.
                TaskDialog.Show("galteNix Revit Plugin", "galteNix is not responding. Try to restart it.");
            }
            
            // Succeeded is returned after the WCF step whether it worked or ended in one of the
            // caught failures.
            return Result.Succeeded;
        }
    }
}
