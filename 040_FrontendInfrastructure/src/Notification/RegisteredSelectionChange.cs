/*
 * Records a selection-change handler together with the type it was registered for, plus a flag
 * that callers can set to mark a change as pending.
 */
namespace Frontend.Infrastructure.Notification
{
   using System;
   using System.Collections.Generic;

   public class RegisteredSelectionChange<T> : IRegisteredSelectionChange
   {
      public RegisteredSelectionChange(Action<IList<object>> selectionHandler)
      {
         this.ForType = typeof(T);
         this.Handler = selectionHandler;
      }

      public Type ForType { get; private set; }

      public bool HasPendingSelectionChange { get; set; }

      public Action<IList<object>> Handler { get; private set; }
   }
}
