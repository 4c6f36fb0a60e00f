/*
 * A WPF user control that builds a form of flags inside itself from a WindowCache and loads record
 * ids into it. Changing DrawingStyle or WindowCache rebuilds the view model through Draw and then
 * reloads the current Items. Changing Items loads each id into the field data manager at the same
 * index and hooks a fresh FieldDataBinder to the view model. The dynUiViewModel field is the state
 * these callbacks share: it stays null until a draw has run with a WindowCache, and each property
 * callback checks for that. Help text and tab selection from the view model are passed on through
 * CurrentHelpText and SelectedTabChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Infrastructure.DynGUI;
using IViewFilter = Domain.IViewFilter;

namespace Desktop.Common.DynGui
{
    public class DynGuiControl : UserControl
    {
        /// <summary>
        /// Chooses which view model Draw builds: Tabbed gives TabbedFlagsDynUIViewModel, which also
        /// reports tab selection, and Flat gives FlatFlagsDynUIViewModel.
        /// </summary>
        public enum DrawerStyle { Tabbed, Flat };

        /// <summary>
        /// Replaced by a new instance on every successful Draw and stays null while WindowCache is
        /// unset.
        /// </summary>
        private AbstractDynUIViewModel dynUiViewModel;

        /// <summary>
        /// Defaults to Tabbed, and any change redraws from scratch through DrawerPropertiesChanged.
        /// </summary>
        public static readonly DependencyProperty DrawingStyleProperty =
            DependencyProperty.Register("DrawingStyle", typeof(DrawerStyle), typeof(DynGuiControl),
                new PropertyMetadata(DrawerStyle.Tabbed, DrawerPropertiesChanged));

        /// <summary>
        /// While this is null Draw does nothing, so setting it is what produces the first drawing.
        /// </summary>
        public static readonly DependencyProperty WindowCacheProperty =
            DependencyProperty.Register("WindowCache", typeof(WindowCache), typeof(DynGuiControl),
                new PropertyMetadata(null, DrawerPropertiesChanged));

        /// <summary>
        /// Paired with Items by position. There is no change callback, so a new list is only used
        /// at the next Items change or redraw.
        /// </summary>
        public static readonly DependencyProperty FieldDataManagersProperty =
            DependencyProperty.Register("FieldDataManagers", typeof(IList<IFieldDataManager>), typeof(DynGuiControl),
                new PropertyMetadata(null));

        /// <summary>
        /// More than one id puts the drawn view model into multi-edit mode.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(IList<int>), typeof(DynGuiControl),
                new PropertyMetadata(null, ItemsPropertyChanged));

        /// <summary>
        /// Recreated on each Items load. The previous instance is released and unhooked from
        /// FlagSelected first.
        /// </summary>
        public static readonly DependencyProperty FieldDataBinderProperty =
            DependencyProperty.Register("FieldDataBinder", typeof(FieldDataBinder), typeof(DynGuiControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Forwarded to the view model on change and applied again after every draw; null clears
        /// the filter.
        /// </summary>
        public static readonly DependencyProperty ViewFilterProperty =
            DependencyProperty.Register("ViewFilter", typeof(IViewFilter), typeof(DynGuiControl),
                new PropertyMetadata(null, ViewFilterPropertyChanged));

        /// <summary>
        /// Written only through SetDynUIHelpText, which Draw subscribes to the view model's
        /// ShowElementHelpText event.
        /// </summary>
        public static readonly DependencyProperty CurrentHelpTextProperty =
            DependencyProperty.Register("CurrentHelpText", typeof(string), typeof(DynGuiControl),
                new PropertyMetadata(null));

        private void SetDynUIHelpText(string s)
        {
            CurrentHelpText = s;
        }

        public DrawerStyle DrawingStyle
        {
            get { return (DrawerStyle)GetValue(DrawingStyleProperty); }
            set { SetValue(DrawingStyleProperty, value); }
        }

        public WindowCache WindowCache
        {
            get { return (WindowCache)GetValue(WindowCacheProperty); }
            set { SetValue(WindowCacheProperty, value); }
        }

        public IList<IFieldDataManager> FieldDataManagers
        {
            get { return (IList<IFieldDataManager>)GetValue(FieldDataManagersProperty); }
            set { SetValue(FieldDataManagersProperty, value); }
        }

        public IList<int> Items
        {
            get { return (IList<int>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public FieldDataBinder FieldDataBinder
        {
            get { return (FieldDataBinder)GetValue(FieldDataBinderProperty); }
            set { SetValue(FieldDataBinderProperty, value); }
        }

        public IViewFilter ViewFilter
        {
            get { return (IViewFilter)GetValue(ViewFilterProperty); }
            set { SetValue(ViewFilterProperty, value); }
        }

        public string CurrentHelpText
        {
            get { return (string)GetValue(CurrentHelpTextProperty); }
            set { SetValue(CurrentHelpTextProperty, value); }
        }

        /// <summary>
        /// Raised only when the style is Tabbed, because only that view model's event is relayed.
        /// </summary>
        public event Action<IFlagDefinition> SelectedTabChanged;

        /// <summary>
        /// Before the first draw the view model is null and the call does nothing.
        /// </summary>
        public void SetSelectedTab(IFlagDefinition flag)
        {            
            ((TabbedFlagsDynUIViewModel)this.dynUiViewModel)?.SelectTab(flag, this.ViewFilter);
        }

        /// <summary>
        /// Draws a new view model, which has no data bound yet. An empty Items disables it;
        /// otherwise the items are reloaded by calling ItemsPropertyChanged with Items as both the
        /// old and the new value.
        /// </summary>
        private static void DrawerPropertiesChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var dynGuiControl = (DynGuiControl)dependencyObject;

            dynGuiControl.Draw();

            if (dynGuiControl.Items == null || !dynGuiControl.Items.Any())
            {
                dynGuiControl.dynUiViewModel?.Disable();
            }
            else if (dynGuiControl.dynUiViewModel != null)
            {
                ItemsPropertyChanged(dynGuiControl,
                    new DependencyPropertyChangedEventArgs(ItemsProperty, dynGuiControl.Items, dynGuiControl.Items));
            }
        }
        
        /// <summary>
        /// Example: the view model is in single mode and Items becomes [5, 9]. Two items trigger a
        /// redraw in multi-edit mode, a new binder is made, manager 0 loads 5, manager 1 loads 9,
        /// and then the binder loads.
        /// </summary>
        private static void ItemsPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var dynGuiControl = (DynGuiControl)dependencyObject;
            // Read from the event args rather than the property, so the call made from
            // DrawerPropertiesChanged works the same way.
            var items = (IList<int>)dependencyPropertyChangedEventArgs.NewValue;

            // A null or empty list keeps the drawn form but disables it; the binder and managers
            // stay as they are.
            if (items == null || !items.Any())
            {
                dynGuiControl.dynUiViewModel?.Disable();
            }
            else
            {
                // Redraws when nothing is drawn yet, or when MultiEditMode no longer fits the
                // count, for example multi-edit mode with one item or single mode with two.
                if (dynGuiControl.dynUiViewModel == null ||
                    (dynGuiControl.dynUiViewModel.MultiEditMode && (items.Count <= 1)) || 
                    (!dynGuiControl.dynUiViewModel.MultiEditMode && (items.Count > 1)))
                {
                    dynGuiControl.Draw();
                }

                // Still null when Draw returned early because WindowCache is unset; the data is
                // bound once WindowCache arrives through DrawerPropertiesChanged.
                if (dynGuiControl.dynUiViewModel == null)
                {
                    return;
                }

                // Turns the form back on after an earlier empty Items disabled it.
                if (dynGuiControl.dynUiViewModel.IsDisabled)
                {
                    dynGuiControl.dynUiViewModel.Enable();
                }

                // Unhooking the old binder means only the new one handles FlagSelected.
                if (dynGuiControl.FieldDataBinder != null)
                {
                    dynGuiControl.FieldDataBinder.Release();
                    dynGuiControl.dynUiViewModel.FlagSelected -= dynGuiControl.FieldDataBinder.OnFlagSelected;
                }
                dynGuiControl.FieldDataBinder = new FieldDataBinder(dynGuiControl.dynUiViewModel, dynGuiControl.FieldDataManagers);
                dynGuiControl.dynUiViewModel.FlagSelected += dynGuiControl.FieldDataBinder.OnFlagSelected;

                // Checked after the binder is replaced but before any id is loaded.
                if (dynGuiControl.FieldDataManagers.Count != items.Count)
                {
                    throw new InvalidOperationException("Number of IFieldDataManagers must be equal to number of items");
                }
                // Every manager is loaded before the binder's Load, so the binder sees all
                // records.
                for (int i = 0; i < items.Count; i++)
                {
                    dynGuiControl.FieldDataManagers[i].LoadById(items[i]);
                }
                dynGuiControl.FieldDataBinder.Load();
            }
        }

        /// <summary>
        /// Before the first draw nothing is forwarded; Draw applies the current ViewFilter itself.
        /// </summary>
        private static void ViewFilterPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            var dynGuiControl = (DynGuiControl) dependencyObject;
            var viewFilter = (IViewFilter) args.NewValue;
            if (viewFilter != null)
            {
                dynGuiControl.dynUiViewModel?.ApplyViewFilter(viewFilter);
            }
            else
            {
                dynGuiControl.dynUiViewModel?.ClearViewFilter();
            }
        }

        /// <summary>
        /// Creates the view model for the current style, registers Style resources as overrides,
        /// draws into this control, then applies the filter and subscribes help text. The order
        /// matters: overrides must be registered before drawing.
        /// </summary>
        private void Draw()
        {
            if (this.WindowCache == null)
            {
                return;
            }
            
            TabbedFlagsDynUIViewModel tabbedDynUiViewModel;
            switch (this.DrawingStyle)
            {
                case DrawerStyle.Tabbed:
                    // A count above one gives multi-edit mode; null Items gives false.
                    tabbedDynUiViewModel = new TabbedFlagsDynUIViewModel(this.WindowCache, this.Items?.Count > 1);
                    tabbedDynUiViewModel.SelectedTabChanged += this.OnSelectedTabChanged;
                    this.dynUiViewModel = tabbedDynUiViewModel;
                    break;
                case DrawerStyle.Flat:
                    this.dynUiViewModel = new FlatFlagsDynUIViewModel(this.WindowCache, this.Items?.Count > 1);
                    break;
            }

            foreach (var key in this.Resources.Keys)
            {
                // Keys are matched as strings, and resources that are not a Style are skipped.
                var resourceKey = key.ToString();

                // fetch style override in current scope
                var r = this.Resources[resourceKey] as Style;

                if (r != null)
                {
                    this.dynUiViewModel.RegisterStyleOverride(resourceKey, r);
                }
            }
            
            // Draws into this control itself with -1 as the index argument.
            this.dynUiViewModel.Draw(this, -1);

            if (this.ViewFilter != null)
            {
                this.dynUiViewModel.ApplyViewFilter(this.ViewFilter);
            }

            // Subscribed after drawing, once for each new view model.
            this.dynUiViewModel.ShowElementHelpText += this.SetDynUIHelpText;
        }

        /// <summary>
        /// Relays the tabbed view model's event to this control's own subscribers.
        /// </summary>
        private void OnSelectedTabChanged(IFlagDefinition flag)
        {
            this.SelectedTabChanged?.Invoke(flag);
        }
    }
}
