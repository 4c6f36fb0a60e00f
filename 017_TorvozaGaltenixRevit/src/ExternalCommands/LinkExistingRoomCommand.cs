/*
 * Opens the link room window for the first spatial element in the current selection, which is null
 * when none is selected. Building the view model can fail because the configuration needs a model
 * name. In that case the user is told, the options dialog opens modally, and the command ends
 * without showing the link window.
 */
using System.Linq;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.View;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    internal class LinkExistingRoomCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            ElementSet elementSet = commandData.Application.ActiveUIDocument.Selection.Elements;
            SpatialElement spatialElement = elementSet.OfType<SpatialElement>().FirstOrDefault();

            LinkRoomViewModel viewModel;
            try
            {
                viewModel = new LinkExistingRoomViewModel(data, spatialElement);
            }
            catch (Classes.ModelNameAttribute.ModelNameNotSetException)
            {
                MessageBox.Show("The configuration you are using requires a model name to be set. Please set this in the Options dialog", "Model name is required", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                WpfUtil.ShowModalDialog(new OptionsWindow(), new OptionsWindowViewModel(commandData.Application.ActiveUIDocument.Document));
                return Result.Succeeded;
            }
            var view = new LinkRoomWindow();
            WpfUtil.Show(view, viewModel, true);
            return Result.Succeeded;
        }
    }
}
