namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;

    using Desktop.Common.ChangeList;

    using Domain.Services.ChangeList;

    using Infrastructure.Framework.Configuration;

    using Torvoza.Galtenix.Revit.Classes;

    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class StartStopLogginToChangeList : GaltenixCommand
    {
        /// <summary>
        /// Execute the drofusadapter command.
        /// </summary>
        /// <param name="data">The data object for the current command.</param>
        /// <param name="commandData">The original command data object.</param>
        /// <returns>The result of the command execution.</returns>
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Toggles change-list logging: when it is off, the window is shown to start it,
            // otherwise logging stops.
            var state = ChangeListServiceState.Instance;

            if (state.IsLoggingStarted == false)
            {
                var wnd = new ChangeListView();
                wnd.ShowDialog();
            }
            else
            {
                var service = Configure.Instance.Container.Get<IChangeListService>();
                service.StopLoggingWithChangeList(state);
            }

            // Reads the state after the toggle, so the plugin shows the current state, including
            // when the window was closed without starting.
            GaltenixRevitPlugin.Plugin.StartStopChangeList(state.IsLoggingStarted);

            return Result.Succeeded;
        }
    }
}
