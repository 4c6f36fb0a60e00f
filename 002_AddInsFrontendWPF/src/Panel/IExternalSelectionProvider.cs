/*
 * Reports whether the selection is valid and whether it needs configuration, with an event that
 * signals a refresh.
 */
using System;

namespace AddIns.Frontend.WPF.Panel
{
   public interface IExternalSelectionProvider
   {
      event EventHandler RefreshWhen;
      bool GetHasValidSelection();
      bool GetNeedConfigurationToBeLinkedStatus();
   }
}
