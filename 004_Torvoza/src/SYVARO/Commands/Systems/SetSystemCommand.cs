/*
 * Lets the user choose a system for a form button through a modal item selector. Execute reads the
 * button's current value as the starting system and builds a selector owned by the scope's dialog
 * owner. The selector's view model receives the executer and the project. The chosen item is
 * written back to the button only when the dialog is confirmed.
 */
namespace SYVARO.Commands.Systems
{
    using Desktop.Common.Commands;
    using Desktop.Common.DynGui.GuiElements;
    using Desktop.Common.Notification;
    using Desktop.Common.Views;
    using Domain;
    using Infrastructure.Data;
    using Torvoza.Galtenix.Language;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public class SetSystemCommand : MidafenCommand
    {
        /// <summary>
        /// Only passed on to the selection view model; this command runs no SQL itself.
        /// </summary>
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public SetSystemCommand(Mediator scope, ISqlExecuter executer, IProject project)
            : base(scope)
        {
            this.executer = executer;
            this.project = project;
        }

        public override string Title => Language.GetLang("LANG_CHOOSE_SYSTEMS");


        public override bool CanExecute(object parameter)
        {
            // Enabled only while at least one Occurrence is selected in the scope.
            return Scope.For<Occurrence>().Selection.Get().FirstOrDefault() != null;
        }

        public override void Execute(object parameter)
        {
            // The check requires the exact type GuiElementButton; a subclass fails the comparison
            // and the call does nothing.
            if (parameter == null ||
                parameter.GetType() != typeof(GuiElementButton))
            {
                return;
            }

            GuiElementButton element = (GuiElementButton)parameter;
            // The cast expects the button's value to be a Domain.System or null.
            Domain.System initialSystem = (Domain.System)element.GetValue(GuiElement.ValueProperty);

            var systemSelector = new ItemSelectView(Scope.Views.DialogOwner);
            var viewModel = new SystemSelectViewModel(systemSelector, initialSystem, executer, project);
            systemSelector.Title = Title;
            systemSelector.ShowDialog();

            // The result comes from the view model's DialogResult; when it is false, the button
            // keeps its value.
            if (viewModel.DialogResult)
            {
                element.SetCommandResult(viewModel.SelectedItem);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
