/*
 * Dialog-state strategy for an embedded pane that shows Undo and Save and asks the shared context
 * whether each action is currently possible.
 */
namespace SYVARO.Files.ViewModels
{
    public class PaneDialogState : IDialogState
    {
        private readonly IDialogStateContext context;

        public PaneDialogState(IDialogStateContext context)
        {
            this.context = context;
        }

        public ButtonStates ButtonsToShow => ButtonStates.UndoSave;
        public bool CanSave => context.CanSave();
        public bool CanUndo => context.CanUndo();

        public void OnSave()
        {
            context.Save();
        }

        /// <summary>
        /// Unlike the modal state, undo reverts through the context and leaves it open.
        /// </summary>
        public void OnUndo()
        {
            context.Undo();
        }
    }
}
