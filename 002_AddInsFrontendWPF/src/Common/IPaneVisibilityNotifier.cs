/*
 * Lets callers set a pane's visibility, read whether it is visible, and subscribe to visibility
 * change notifications.
 */
using System;
using Frontend.WPF.Visibility;
using AddIns.Frontend.WPF.PropertyPanel;

namespace AddIns.Frontend.WPF.Common
{
   public interface IPaneVisibilityNotifier
   {
      void SetVisibility(ObjectVisibility visibility);
      bool IsVisible { get; }
	  event EventHandler<PropertyPaneVisibilityChangedEventArgs> VisibilityChanged;
   }
}
