/*
 * Opens the article synchronisation window for a user with enough equipment rights. It starts the
 * item sync and system components scenarios and loads the default article attribute configuration.
 * It then assembles the repository and providers the view model needs, preselects the type of the
 * first selected element and shows the window modally. The item sync scenario is stopped after the
 * window closes or after the model-name error has been handled.
 */
using System.Linq;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Frontend.WPF.Dialogs;
using Infrastructure.Framework.Configuration;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.Configuration;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	public class ArticleSyncCommand : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			// An EquipmentRights value above 3 blocks the command: 4 is refused, while 3 passes.
			// The refusal still returns Succeeded, so Revit reports no failure.
			if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > 3)
			{
				TaskDialog.Show(Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
				return Result.Succeeded;
			}

			Scenarios.StartNewItemSyncScenario(data);
			Scenarios.StartNewSystemComponentsScenario(data, commandData.Application.ActiveUIDocument);

			IDefaultAttributeConfigurationProvider configProvider = Configure.Instance.Container.Get<IDefaultAttributeConfigurationProvider>();
			var defaultArticleConfig = configProvider.GetCurrentArticleAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(data));

			// Without a default article configuration, the command fails before any window is
			// shown.
			if (defaultArticleConfig == null)
			{
				return Result.Failed;
			}

			var itemCategoryConfigurationProvider = Configure.Instance.Container.Get<IItemCategoryAttributeConfigurationProvider>();
			var attributeManager = new RevitExternalArticleAttributeManager(data);
			var attrConfigRepository = new ItemAttributeConfigurationRepository(attributeManager, new ArticleAttributeConfigurationBuilder());
			var configGroupFactory = Configure.Instance.Container.Get<ICategoryConfigurationGroupFactory>();
			var itemCategoryConfigException = new ViewModel.MultiConfigStateProvider(attrConfigRepository, itemCategoryConfigurationProvider, configGroupFactory);

			try
			{
				using (var articleSyncViewModel = new ViewModel.ArticleSyncViewModel(data, defaultArticleConfig, itemCategoryConfigException))
				{
					// Only the first selected element counts, and its element type becomes the
					// preselected family symbol. When nothing is selected, no symbol is
					// preselected.
					var symbol = commandData.Application.ActiveUIDocument.GetSelectedObjects()
						.OfType<Element>()
						.FirstOrDefault();
					if (symbol != null)
					{
						articleSyncViewModel.SelectedRevitFamilySymbol = symbol.GetElementType();
					}

					var articleSyncWindow = new ArticleSyncWindow {LoadedCommand = articleSyncViewModel.LoadedCommand};

					articleSyncWindow.ShowModalDialog(articleSyncViewModel);
				}
			}
			catch (ModelNameNotSetException)
			{
				// A configuration that needs a model name but has none raises this exception. The
				// user is warned, then the options window for the active document opens.
				MessageBox.Show(
					Language.Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"),
					Language.Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"),
					MessageBoxButton.OK,
					MessageBoxImage.Exclamation);

				var settingsWindow = new OptionsWindow();
				settingsWindow.ShowModalDialog(new ViewModel.OptionsWindowViewModel(commandData.Application.ActiveUIDocument.Document));
			}

			Scenarios.StopItemSyncScenario();

			return Result.Succeeded;
		}
	}
}
