/*
 * Tracks the mediators of open dialogs as a stack, so the innermost dialog's mediator is the
 * current one; pushes and pops must pair up.
 */
using System.Collections.Generic;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common
{
    public static class DialogStatus
    {
        private static readonly Stack<Mediator> MediatorStack = new Stack<Mediator>();

        public static Mediator GetDialogMediator()
        {
            if (MediatorStack.Count > 0)
            {
                return MediatorStack.Peek();
            }
            
            return null;
        }

        public static void PopDialogMediator()
        {
            // Popping with no dialog pushed throws InvalidOperationException.
            MediatorStack.Pop();
        }

        public static void PushDialogMediator(Mediator mediator)
        {
            MediatorStack.Push(mediator);
        }
    }
}
