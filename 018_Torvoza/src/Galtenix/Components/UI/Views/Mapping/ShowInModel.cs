/*
 * Command that selects the given modelled instances in the active Revit document and brings them
 * into view. Execute marks the command busy and queues the work through GaltenixRevitPlugin, with
 * itself as the task owner. SetTaskExecuting and SetTaskFinished toggle IsExecuting and raise
 * CanExecuteChanged, so bound controls follow the state.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Integration.Components;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Galtenix.Components.UI.Views.Mapping
{
    public class ShowInModel : TaskOwnerCommand
    {
        private readonly IEnumerable<ModelledInstanceId> instancesToShow;

        public ShowInModel(IEnumerable<ModelledInstanceId> instancesToShow)
        {
            this.instancesToShow = instancesToShow;
            // The command is disabled while a run is in progress or when there is nothing to show;
            // the sequence is enumerated again on each check.
            canExecute = o => !IsExecuting && instancesToShow.Any();
        }

        private void Show(IEnumerable<string> instances)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                ModelInterface.SelectElementsInModel(instances, ui.ActiveUIDocument);
                var elementIds = ui.ActiveUIDocument.Selection.GetElementIds();
                // Elements are shown only when the selection ended up non-empty.
                if (elementIds.Any())
                {
                    ui.ActiveUIDocument.ShowElements(elementIds);
                }
            }, this);
        }

        /// <summary>
        /// The inverse of CanExecute, for bindings.
        /// </summary>
        public bool CannotExecute
        {
            get { return !CanExecute(null); }
        }

        public string ErrorMessages
        {
            get { return string.Empty; }
        }

        public bool IsExecuting { get; private set; }

        public override bool CanExecute(object parameter)
        {
            return canExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            IsExecuting = true;
            RaiseCanExecuteChanged();

            Show(instancesToShow.Select(i => i.Value));
        }

        public override void SetTaskExecuting(string message)
        {
            IsExecuting = true;
            RaiseCanExecuteChanged();
        }

        public override void SetTaskFinished()
        {
            IsExecuting = false;
            RaiseCanExecuteChanged();
        }
    }
}
