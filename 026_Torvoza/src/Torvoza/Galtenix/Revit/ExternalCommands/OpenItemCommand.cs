/*
 * Opens the article details for the first selected Revit family instance. OpenItemCommand makes
 * sure a project session exists, then finds the database article linked to the instance's family
 * type through the current article attribute configuration. It passes that article's Id to
 * GaltenixWcfApplication with the article details route. CanOpenItem enables the command only
 * while such an instance is selected.
 */
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.Uri;
using Domain;
using Infrastructure.ORM;
using Integration.Concepts;
using Languages;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Revit.WCF;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Language = Languages.Language;
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class OpenItemCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            
            // Login is tried only when no project is current, because the && short-circuits; a
            // refused login ends the command as Failed.
            if (ProjectBase.CurrentInstance == null && !GaltenixRevitPlugin.Plugin.Login(true))
            {
                return Result.Failed;
            }

            // Only FamilyInstance elements in the selection count, and only the first one
            // returned. A selection of a wall plus two instances uses the first of the two
            // instances.
            var selectedInstance = commandData.Application.ActiveUIDocument.GetSelectedObjects().OfType<FamilyInstance>().FirstOrDefault();
            
            if (selectedInstance == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_PLEASE_SELECT_A_FAMILY_INSTANCE_TO_OPEN_ITEM_SPECIFICATION_FOR"));
                return Result.Cancelled;
            }

            // The link is resolved from the instance's family type (Symbol), so every instance of
            // one type opens the same article.
            var selectedSymbol = selectedInstance.Symbol;

            var configurationProvider = Frontend.Infrastructure.DI.Container.Instance.Get<IDefaultAttributeConfigurationProvider>();
            var currentConfig = configurationProvider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));

            var articleFactory = new GetLinkedDbItem<RevitArticle,Article>(currentConfig, DbItemMapperBuilder.Create<Article>());

            var selectedArticle = articleFactory.GetLinkedItem(new RevitArticle(selectedSymbol));

            // An unlinked family is reported and returns Succeeded, as an information case rather
            // than an error; Failed is kept for a refused login and a failed call.
            if (selectedArticle == null){
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_SELECTED_FAMILY_IS_NOT_LINKED"));
                return Result.Succeeded;
            }

            // The bool returned by the call becomes the command result.
            var success = GaltenixWcfApplication.Call(RevitWcfError.Action, ProjectBase.CurrentInstance, "articles/article/id/{0}/details", selectedArticle.Id);

            return success ? Result.Succeeded : Result.Failed;
        }
    }

    public class CanOpenItem : IExternalCommandAvailability
    {
        /// <summary>
        /// Enablement depends only on the selection. It is false with no active document and true
        /// once the selection holds any FamilyInstance, the same test Execute repeats.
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
