/*
 * Provides a Revit command that opens the galteNix FF&E window for the article linked to a
 * selected family instance's type, plus two availability checks that enable their commands only
 * when exactly one family instance is selected. The command first makes sure a project session
 * exists, logging in if needed. It then resolves the linked Article through
 * RevitArticleSyncManager using the current article attribute configuration. Next it asks the
 * separate galteNix application, over a local WCF named pipe, to open the window. On success the
 * returned process id is used to bring that application's main window to the front, and connection
 * errors become dialogs.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.WCF;
using Torvoza.Wpf;

using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// Command - can only be selected if one single Family Instance is selected
    /// </summary>
    public class CanOpenOccurrence : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
                return false;

            SelElementSet selectedElements = applicationData.ActiveUIDocument.Selection.Elements;

            // OfType drops elements that are not family instances, so one family instance selected
            // together with walls still passes, while two family instances disable the command.
            if (selectedElements.OfType<FamilyInstance>().Count() != 1)
                return false;

            FamilyInstance fi = selectedElements.OfType<FamilyInstance>().FirstOrDefault();

            if (fi == null)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Opens the galteNix FFE window for the Equipment Type linked to the selected Revit Family Instance
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class OpenFFECommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Later steps read CSProject.CurrentInstance, so a login is attempted first; if it
            // does not succeed the command is cancelled.
            if (CSProject.CurrentInstance == null)
                if (!GaltenixRevitPlugin.Plugin.Login(true))
                    return Result.Cancelled;

            SelElementSet selectedElements = commandData.Application.ActiveUIDocument.Selection.Elements;

            // If several family instances are selected, the first one enumerated is used.
            FamilyInstance fi = selectedElements.OfType<FamilyInstance>().FirstOrDefault();

            if (fi == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "Please select a family instance to open FF&E specification for.");
                return Result.Cancelled;
            }

            FamilySymbol familySymbol = fi.Symbol;
            RevitArticleSyncManager rasm = new RevitArticleSyncManager(GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data));
            // The link is looked up on the family type (symbol) rather than the instance, so every
            // instance of one type opens the same article.
            Article article = rasm.GetLinkedItem<Article>(new RevitArticle(familySymbol, data), CSProject.CurrentInstance.ArticleBuilder);

            if (article == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "Selected Family is not linked.");
                return Result.Succeeded;
            }

            string endpointAddress = "net.pipe://localhost/galteNix/BaseClient/RoomWindowManager";

            ChannelFactory<IModelToDbWcfProxy> channelFactory = new ChannelFactory<IModelToDbWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress(endpointAddress));
            IModelToDbWcfProxy client = channelFactory.CreateChannel();

            try
            {
                int pid;
                string message;

                // pid identifies the galteNix process that owns the opened window; message is
                // shown only when the call reports failure.
                bool success = client.OpenFFETypeWindow(article.Id, out pid, out message);

                if (!success)
                {
                    TaskDialog.Show("galteNix Revit Plugin", message);
                }
                else
                {
                    Process proc = Process.GetProcessById(pid);

                    WpfUtil.SwitchToThisWindow(proc.MainWindowHandle, true);
                }

                channelFactory.Close();
            }
            catch (EndpointNotFoundException)
            {
                TaskDialog.Show("galteNix Revit Plugin", "galteNix application is not open");
            }
            catch (TimeoutException)
            {
                TaskDialog.Show("galteNix Revit Plugin", "galteNix is not responding. Try to restart it.");
            }
            catch (FaultException)
            {
                TaskDialog.Show("galteNix Revit Plugin", "galteNix is not responding. Try to restart it.");
            }
            catch (CommunicationException)
            {
                TaskDialog.Show("galteNix Revit Plugin", "galteNix is not responding. Try to restart it.");
            }

            // A failed remote call still returns Succeeded, because the user has already been told
            // about it in a dialog.
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// Command - can only be selected if one single Family Instance is selected
    /// </summary>
    public class CanOpenFFE : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
                return false;

            SelElementSet selectedElements = applicationData.ActiveUIDocument.Selection.Elements;

            if (selectedElements.OfType<FamilyInstance>().Count() != 1)
                return false;

            FamilyInstance fi = selectedElements.OfType<FamilyInstance>().FirstOrDefault();

            if (fi == null)
                return false;

            return true;
        }
    }
}
