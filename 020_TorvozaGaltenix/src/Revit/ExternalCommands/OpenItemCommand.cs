/*
 * Opens the details page for the database article linked to the type of the selected family
 * instance. Execute makes sure a project session exists, prompting a login if needed. It then
 * takes the first selected family instance and resolves the linked article through the current
 * article attribute configuration. Finally it hands the article id to the external application
 * call. CanOpenItem enables the command only while the selection contains a family instance.
 */
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.Uri;
using Domain;
using Domain.Services;
using Infrastructure;
using Infrastructure.DI;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Revit.WCF;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class OpenItemCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // A login is attempted only when there is no current project instance, and a refused
            // or failed login cancels the command before the selection is read.
            if (ProjectBase.CurrentInstance == null)
            {
                if (!GaltenixRevitPlugin.Plugin.Login(true))
                    return Result.Cancelled;
            }

            // Only the first FamilyInstance in the selection is used; any other selected elements,
            // including further instances, are ignored.
            FamilyInstance selected = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument)
                    .OfType<FamilyInstance>()
                    .FirstOrDefault();

            if (selected == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_PLEASE_SELECT_A_FAMILY_INSTANCE_TO_OPEN_ITEM_SPECIFICATION_FOR"));
                return Result.Cancelled;
            }

            // The link is resolved from the family type rather than the instance, so every
            // instance of the same type opens the same article.
            FamilySymbol type = selected.Symbol;
            IDefaultAttributeConfigurationProvider provider = Container.Instance.Get<IDefaultAttributeConfigurationProvider>();
            IAttributeConfigurationExtended config = provider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));

            var getLinkedArticle = new GetLinkedDbItem<RevitArticle, Article>(config, DbItemMapperBuilder.Create<Article>());
            var article = getLinkedArticle.GetLinkedItem(new RevitArticle(type));

            if (article == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_SELECTED_FAMILY_IS_NOT_LINKED"));
                // An unlinked family still reports Succeeded after the message, unlike the
                // empty-selection case, which reports Cancelled.
                return Result.Succeeded;
            }

            // The article id is passed with the route template that holds the {0} placeholder; a
            // false result from the call becomes Result.Failed.
            return GaltenixWcfApplication.Call(RevitWcfError.Action, ProjectBase.CurrentInstance, "articles/article/id/{0}/details", article.Id) ? Result.Succeeded : Result.Failed;
        }
    }

    public class CanOpenItem : IExternalCommandAvailability
    {
        /// <summary>
        /// Without an active document the command is disabled; otherwise it is enabled by the same
        /// first-FamilyInstance check that Execute performs.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
                return false;

            return RevitUtils.GetSelectedObjects(applicationData.ActiveUIDocument)
                    .OfType<FamilyInstance>()
                    .FirstOrDefault() != null;
        }
    }
}
