/*
 * A selection-change handler taking a list, kept with its type and a pending-change flag.
 */
namespace Frontend.Infrastructure.Notification
{
   using System;
   using System.Collections.Generic;

   public interface IRegisteredSelectionChange
   {
      Type ForType { get; }

      bool HasPendingSelectionChange { get; set; }

      Action<IList<object>> Handler { get; }
   }
}
