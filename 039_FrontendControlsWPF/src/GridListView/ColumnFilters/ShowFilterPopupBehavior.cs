  /*
   * Opens a filter popup while the toggle button it is attached to is checked, and keeps the two
   * in step. Checking creates a new popup placed at the button, with the button's data context and
   * a style from the resources of the enclosing GridListView. When the popup opens, its ok and
   * clear buttons are wired to close it and the search box gets keyboard focus. Closing the popup
   * by any means unchecks the button, and unchecking closes and drops the popup.
   */
  using Frontend.WPF.Behaviors;
  using Frontend.WPF.VisualTree;
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Input;
  
  namespace Frontend.Controls.WPF.GridListView.ColumnFilters
  {
      public class ShowFilterPopupBehavior : BlendBehaviorBase<ToggleButton>
      {
          private Popup popup;
  
          protected override void AssociatedObject_OnAttached()
          {
              AssociatedObject.Checked += AssociatedObjectOnChecked;
              AssociatedObject.Unchecked += AssociatedObjectOnUnchecked;
          }
  
          protected override void AssociatedObject_OnDetached()
          {
              AssociatedObject.Checked -= AssociatedObjectOnChecked;
              AssociatedObject.Unchecked -= AssociatedObjectOnUnchecked;
          }
  
          /// <summary>
          /// Escape closes the popup, and through PopupOnClosed that also unchecks the button.
          /// </summary>
          private static void PopupOnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
          {
              if (keyEventArgs.Key == Key.Escape)
              {
                  ((Popup) sender).IsOpen = false;
              }
          }
  
          private static void PopupOnOpened(object sender, EventArgs eventArgs)
          {
              var popup = (Popup) sender;
              MakeButtonsClosePopup(popup);
              GiveKeyboardFocusToSearchTextBox(popup);
          }
  
          private static void GiveKeyboardFocusToSearchTextBox(Popup popup)
          {
              var searchTextBox = VisualHelper.FindVisualChild<TextBox>(popup, "search");
              if (searchTextBox != null)
              {
                  Keyboard.Focus(searchTextBox);
              }
          }
  
          /// <summary>
          /// Both buttons are looked up by name inside the popup's visual tree.
          /// </summary>
          private static void MakeButtonsClosePopup(Popup popup)
          {
              var buttons = new List<Button>();
              buttons.Add(VisualHelper.FindVisualChild<Button>(popup, "ok"));
              buttons.Add(VisualHelper.FindVisualChild<Button>(popup, "clear"));
              foreach (var button in buttons)
              {
                  button.Click += (o, args) =>
                  {
                      popup.IsOpen = false;
                  };
              }
          }
  
          /// <summary>
          /// A new popup is created on every check.
          /// </summary>
          private void AssociatedObjectOnChecked(object sender, RoutedEventArgs routedEventArgs)
          {
              var gridListView = VisualHelper.GetVisualParent<GridListView>(AssociatedObject);
              this.popup = new Popup()
              {
                  PlacementTarget = AssociatedObject,
                  DataContext = AssociatedObject.DataContext,
                  Style = (Style) gridListView.Resources["FilterPopupStyle"]
              };
              this.popup.PreviewKeyDown += PopupOnPreviewKeyDown;
              this.popup.Opened += PopupOnOpened;
              this.popup.Closed += PopupOnClosed;
              // StaysOpen is set to false after opening, so a click outside closes the popup and,
              // through Closed, unchecks the button.
              this.popup.IsOpen = true;
              this.popup.StaysOpen = false;
          }
  
          private void PopupOnClosed(object sender, EventArgs eventArgs)
          {
              AssociatedObject.IsChecked = false;
          }
  
          /// <summary>
          /// Closes the popup, detaches the Closed handler and releases the popup; the next check
          /// creates a new one.
          /// </summary>
          private void AssociatedObjectOnUnchecked(object sender, RoutedEventArgs routedEventArgs)
          {
              this.popup.IsOpen = false;
              this.popup.Closed -= PopupOnClosed;
              this.popup = null;
          }
      }
  }
