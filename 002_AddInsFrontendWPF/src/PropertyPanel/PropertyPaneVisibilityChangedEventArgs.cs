using System;
using Frontend.WPF.Visibility;

namespace AddIns.Frontend.WPF.PropertyPanel
{
   /// <summary>
   /// The property pane's visibility before and after a change.
   /// </summary>
   public class PropertyPaneVisibilityChangedEventArgs : EventArgs
   {
      public PropertyPaneVisibilityChangedEventArgs(ObjectVisibility oldValue, ObjectVisibility newValue)
      {
         OldValue = oldValue;
         NewValue = newValue;
      }

      public ObjectVisibility OldValue { get; }

      public ObjectVisibility NewValue { get; }
   }
}
