/*
 * Opens the window for linking the selected spatial element to an existing room or room template.
 * Its view model is built with column builders resolved from the frontend container. An empty
 * selection passes null to the view model. When building the view model throws
 * ModelNameNotSetException, the user is warned and the options dialog opens modally so a model
 * name can be set. The command then ends without showing the link window.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Torvoza.Galtenix.Revit.RevitServices;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.View;
using System.Linq;
using System.Windows;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	class LinkExistingRoomCommand : GaltenixCommand
	{
		protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
		{
			// FirstOrDefault takes the first spatial element in the selection and ignores any
			// others.
			var selectedRoom =
				RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<Autodesk.Revit.DB.SpatialElement>().FirstOrDefault();

			RevitLinkRoomViewModelBase linkRoomVm;

			try
			{
				var container = Frontend.Infrastructure.DI.Container.Instance;
				linkRoomVm = new LinkExistingRoomViewModel(Scope, data, container.Get<IInjectionFactory<IColumnBuilder<Domain.Room>>>(),
					container.Get<IInjectionFactory<IColumnBuilder<Domain.RoomTemplate>>>(), selectedRoom);
			}
			catch (ModelNameNotSetException)
			{
			    MessageBox.Show(Language.Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"),
				    Language.Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"), MessageBoxButton.OK, MessageBoxImage.Exclamation);

				var optionsWindow = new OptionsWindow();

				DialogHelper.ShowModalDialog(optionsWindow,
					new OptionsWindowViewModel(commandData.Application.ActiveUIDocument.Document));
				// Returns Succeeded rather than Failed, so Revit shows no error. Linking needs a
				// new run of the command after the model name is set.
				return Result.Succeeded;
			}

			var window = new LinkRoomWindow();

			DialogHelper.Show(window, linkRoomVm, true);

			return Result.Succeeded;
		}
	}


}
