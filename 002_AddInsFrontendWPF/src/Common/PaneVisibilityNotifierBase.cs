/*
 * Tracks a pane's visibility, starting as hidden, and follows login changes: logging in makes the
 * pane visible and logging out hides it. Subclasses can override OnContextEntryAndPaneIsShown to
 * delay or skip that change.
 */
using System;
using Frontend.WPF.Visibility;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;

namespace AddIns.Frontend.WPF.Common
{
   public abstract class PaneVisibilityNotifierBase : IPaneVisibilityNotifier
   {
      protected PaneVisibilityNotifierBase(ILoginProvider loginProvider)
      {
         currentValue = ObjectVisibility.Hidden;
         loginProvider.LoginChanged += LoginProviderOnLoginChanged;
      }

      private void LoginProviderOnLoginChanged(object sender, LoggedInChangedEventArgs loggedInChangedEventArgs)
      {
         OnContextEntryAndPaneIsShown(
            () =>
               {
                  SetVisibility(loggedInChangedEventArgs.IsLoggedIn ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
               });
      }

      private ObjectVisibility currentValue;

      /// <summary>
      /// Handlers receive the previous and new values and run before currentValue is updated, so
      /// IsVisible still reports the old state inside them. The event fires even when the value
      /// does not change.
      /// </summary>
      public void SetVisibility(ObjectVisibility visibility)
      {
		  VisibilityChanged?.Invoke(this, new PropertyPaneVisibilityChangedEventArgs(currentValue, visibility));
         currentValue = visibility;
      }

      protected virtual void OnContextEntryAndPaneIsShown(Action setVisibility)
      {
         setVisibility();
      }

      public bool IsVisible => currentValue == ObjectVisibility.Visible;

	  public event EventHandler<PropertyPaneVisibilityChangedEventArgs> VisibilityChanged;
   }
}
