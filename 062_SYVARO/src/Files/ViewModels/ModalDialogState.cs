/*
 * Dialog-state strategy for a modal window that shows OK and Cancel and asks the shared context
 * whether saving is allowed.
 */
namespace SYVARO.Files.ViewModels
{
    public class ModalDialogState : IDialogState
    {
        private readonly IDialogStateContext context;

        public ModalDialogState(IDialogStateContext context)
        {
            this.context = context;
        }

        public ButtonStates ButtonsToShow => ButtonStates.OkCancel;
        public bool CanSave => context.CanSave();
        public bool CanUndo => true;

        public void OnSave()
        {
            context.Save();
        }

        /// <summary>
        /// Undo closes the context instead of reverting changes, which is why CanUndo is always
        /// true.
        /// </summary>
        public void OnUndo()
        {
            context.Close();
        }
    }
}
