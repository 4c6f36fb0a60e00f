/*
 * Two WPF hosts, a behavior attached to a TabControl and a UserControl, build a dynamic field UI
 * from a WindowCache and bind it to a list of DBItem through FieldDataManagers. Setting
 * DrawingStyle or WindowCache calls Draw, which creates a new tabbed or flat view model, draws it
 * into the host and reapplies any ViewFilter, then replays the Items handler. The Items handler
 * disables the UI for a null or empty list, redraws when single or multi-edit mode no longer fits
 * the item count, replaces the FieldDataBinder, gives each item to the manager at the same index,
 * and loads. Items have no effect until WindowCache is set, because without a view model the
 * handler returns before binding. Tab changes from the tabbed view model are forwarded through
 * SelectedTabChanged.
 */
namespace Torvoza.Galtenix
{
    using System.Windows;
    using System.Windows.Controls;

    using Classes;

    using DynGui;

    using Frontend.WPF.Behaviors;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Desktop.Common.DynGui;

    using Domain.DynGui;

    using Infrastructure.DynGUI;

    using TabControl = System.Windows.Controls.TabControl;
    using UserControl = System.Windows.Controls.UserControl;

    /// <summary>
    /// Hosted on a TabControl; the view model draws into that TabControl at the position given by
    /// InsertTabsAtIndex.
    /// </summary>
    public class DynGuiAttached : BlendBehaviorBase<TabControl>
    {

        #region Properties

        /// <summary>
        /// Defaults to Tabbed; any change rebuilds the whole view model through
        /// DrawerPropertiesChanged.
        /// </summary>
        public static readonly DependencyProperty DrawingStyleProperty = DependencyProperty.Register(
            "DrawingStyle",
            typeof(DrawerStyle),
            typeof(DynGuiAttached),
            new PropertyMetadata(DrawerStyle.Tabbed, DrawerPropertiesChanged));

        public DrawerStyle DrawingStyle
        {
            get { return (DrawerStyle)GetValue(DrawingStyleProperty); }
            set { SetValue(DrawingStyleProperty, value); }
        }

        /// <summary>
        /// While this is null, Draw does nothing, so no view model exists and Items changes are not
        /// bound.
        /// </summary>
        public static readonly DependencyProperty WindowCacheProperty = DependencyProperty.Register(
            "WindowCache",
            typeof(WindowCache),
            typeof(DynGuiAttached),
            new PropertyMetadata(null, DrawerPropertiesChanged));

        public WindowCache WindowCache
        {
            get { return (WindowCache)GetValue(WindowCacheProperty); }
            set { SetValue(WindowCacheProperty, value); }
        }

        /// <summary>
        /// Has no change callback, so it must be set before Items or WindowCache to be used; the
        /// manager at index i receives items[i].
        /// </summary>
        public static readonly DependencyProperty FieldDataManagersProperty = DependencyProperty.Register(
            "FieldDataManagers",
            typeof(IList<FieldDataManager>),
            typeof(DynGuiAttached),
            new PropertyMetadata(null));

        public IList<FieldDataManager> FieldDataManagers
        {
            get { return (IList<FieldDataManager>)GetValue(FieldDataManagersProperty); }
            set { SetValue(FieldDataManagersProperty, value); }
        }

        /// <summary>
        /// Changing this runs ItemsPropertyChanged, which binds the new list to the current view
        /// model.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
            "Items",
            typeof(IList<DBItem>),
            typeof(DynGuiAttached),
            new PropertyMetadata(null, ItemsPropertyChanged));

        public IList<DBItem> Items
        {
            get { return (IList<DBItem>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Replaced on every successful items load; the previous binder is released and unhooked
        /// from FlagSelected first.
        /// </summary>
        public static readonly DependencyProperty FieldDataBinderProperty = DependencyProperty.Register(
            "FieldDataBinder",
            typeof(FieldDataBinder),
            typeof(DynGuiAttached),
            new PropertyMetadata(null));

        public FieldDataBinder FieldDataBinder
        {

            get { return (FieldDataBinder)GetValue(FieldDataBinderProperty); }
            set { SetValue(FieldDataBinderProperty, value); }
        }

        /// <summary>
        /// Applied or cleared on the current view model when changed, and reapplied by Draw to each
        /// new view model.
        /// </summary>
        public static readonly DependencyProperty ViewFilterProperty = DependencyProperty.Register(
            "ViewFilter",
            typeof(IViewFilter),
            typeof(DynGuiAttached),
            new PropertyMetadata(null, ViewFilterPropertyChanged));

        public IViewFilter ViewFilter
        {
            get { return (IViewFilter)GetValue(ViewFilterProperty); }
            set { SetValue(ViewFilterProperty, value); }
        }

        /// <summary>
        /// Defaults to -1 and is passed unchanged to the view model's Draw.
        /// </summary>
        public static readonly DependencyProperty InsertTabsAtIndexProperty = DependencyProperty.Register(
            "InsertTabsAtIndex",
            typeof(int),
            typeof(DynGuiAttached),
            new FrameworkPropertyMetadata(-1));

        public int InsertTabsAtIndex
        {
            get { return (int)GetValue(InsertTabsAtIndexProperty); }
            set { SetValue(InsertTabsAtIndexProperty, value); }
        }

        #endregion

        public enum DrawerStyle
        {
            Tabbed = 0,
            Flat = 1
        }

        /// <summary>
        /// Does nothing before the first successful Draw; the cast to the tabbed view model means
        /// this is only usable when DrawingStyle is Tabbed.
        /// </summary>
        public void SetSelectedTab(FlagCache flag)
        {
            if (dynUiViewModel == null)
            {
                return;
            }

            ((TabbedFlagsDynUIViewModel) dynUiViewModel).SelectTab(flag, ViewFilter);
        }

        /// <summary>
        /// Null until Draw runs with a WindowCache; each Draw replaces it with a new instance.
        /// </summary>
        private AbstractDynUIViewModel dynUiViewModel;

        /// <summary>
        /// Only raised in Tabbed style, because only the tabbed view model is subscribed to
        /// OnSelectedTabChanged.
        /// </summary>
        public event Action<Infrastructure.DynGUI.IFlagDefinition> SelectedTabChanged;

        protected override void AssociatedObject_Attached()
        {
        }

        protected override void AssociatedObject_Detached()
        {
        }

        /// <summary>
        /// Rebuilds first, then either disables the new UI for an empty list or replays the items
        /// handler so the new view model gets a fresh binder and the current data.
        /// </summary>
        private static void DrawerPropertiesChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var dynGuiAttached = (DynGuiAttached)dependencyObject;
            dynGuiAttached.Draw();

            if (dynGuiAttached.Items == null || !dynGuiAttached.Items.Any())
            {
                // Draw returns early without a WindowCache, so there may be no view model yet.
                if (dynGuiAttached.dynUiViewModel != null)
                {
                    dynGuiAttached.dynUiViewModel.Disable();
                }
            }
            else if (dynGuiAttached.WindowCache != null && dynGuiAttached.FieldDataManagers != null)
            {
                // Old and new values are both the current Items; the handler reads only NewValue.
                ItemsPropertyChanged(dependencyObject, new DependencyPropertyChangedEventArgs(ItemsProperty, dynGuiAttached.Items, dynGuiAttached.Items));
            }
        }

        /// <summary>
        /// Binds the list to the view model; ordering matters: redraw if needed, enable, swap
        /// binder, assign items, then load.
        /// </summary>
        private static void ItemsPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var dynGuiAttached = (DynGuiAttached)dependencyObject;
            var items = (IList<DBItem>)dependencyPropertyChangedEventArgs.NewValue;

            if (items == null || !items.Any())
            {
                if (dynGuiAttached.dynUiViewModel != null)
                {
                    dynGuiAttached.dynUiViewModel.Disable();
                }
                return;
            }

            // No view model means WindowCache is not set yet; binding happens later when setting
            // WindowCache replays this handler.
            if (dynGuiAttached.dynUiViewModel == null)
            {
                return;
            }

            // MultiEditMode is fixed when Draw builds the view model from Items.Count > 1; for
            // example a view model drawn for 1 item receiving 3 items is redrawn in multi-edit
            // mode. Draw reads the Items property, which already holds the new list here.
            if ((dynGuiAttached.dynUiViewModel.MultiEditMode && items.Count <= 1)
                || 
                (!dynGuiAttached.dynUiViewModel.MultiEditMode && items.Count > 1)
                ||
                dynGuiAttached.dynUiViewModel == null)
            {
                dynGuiAttached.Draw();
            }

            // Reverses the Disable applied when the list was empty.
            if (dynGuiAttached.dynUiViewModel.IsDisabled)
            {
                dynGuiAttached.dynUiViewModel.Enable();
            }

            // Unsubscribing before replacement keeps the old binder from reacting to flag
            // selections on the view model.
            if (dynGuiAttached.FieldDataBinder != null)
            {
                dynGuiAttached.FieldDataBinder.Release();
                dynGuiAttached.dynUiViewModel.FlagSelected -= dynGuiAttached.FieldDataBinder.OnFlagSelected;
            }
            dynGuiAttached.FieldDataBinder = new FieldDataBinder(dynGuiAttached.dynUiViewModel, dynGuiAttached.FieldDataManagers);

            dynGuiAttached.dynUiViewModel.FlagSelected += dynGuiAttached.FieldDataBinder.OnFlagSelected;

            // Only the first items.Count managers are updated; any further managers keep their
            // previous Item.
            for (var i = 0; i < items.Count; i++)
            {
                dynGuiAttached.FieldDataManagers[i].Item = items[i];
            }

            // Runs after all items are assigned so the binder loads from the current data.
            dynGuiAttached.FieldDataBinder.Load();
        }

        /// <summary>
        /// Without a view model the filter is only stored; Draw applies it when the view model is
        /// created.
        /// </summary>
        private static void ViewFilterPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var dynGuiAttached = (DynGuiAttached)dependencyObject;
            var viewFilter = (IViewFilter)args.NewValue;

            if (dynGuiAttached.dynUiViewModel == null)
            {
                return;
            }

            if (viewFilter != null)
            {
                dynGuiAttached.dynUiViewModel.ApplyViewFilter(viewFilter);
            }
            else
            {
                dynGuiAttached.dynUiViewModel.ClearViewFilter();
            }
        }

        /// <summary>
        /// Builds a new view model on every call; multi-edit is true only for more than one item,
        /// so null, 0 or 1 items give false.
        /// </summary>
        private void Draw()
        {
            if (WindowCache == null)
            {
                return;
            }

            switch (DrawingStyle)
            {
                case DrawerStyle.Tabbed:
                    var content = new TabbedFlagsDynUIViewModel(WindowCache, Items != null && Items.Count > 1);
                    // Lets SelectedTabChanged listeners on this host see tab changes from the view
                    // model.
                    content.SelectedTabChanged += OnSelectedTabChanged;

                    dynUiViewModel = content;

                    break;
                case DrawerStyle.Flat:
                    dynUiViewModel = new FlatFlagsDynUIViewModel(WindowCache, Items != null && Items.Count > 1);
                    break;
            }

            // The view model draws its content into the attached TabControl.
            dynUiViewModel.Draw(AssociatedObject, InsertTabsAtIndex);

            // A new view model starts without a filter, so the current one is reapplied.
            if (ViewFilter != null)
            {
                dynUiViewModel.ApplyViewFilter(ViewFilter);
            }
        }

        /// <summary>
        /// Forwards only when at least one handler is attached.
        /// </summary>
        private void OnSelectedTabChanged(IFlagDefinition flag)
        {
            if (this.SelectedTabChanged != null)
            {
                this.SelectedTabChanged(flag);
            }
        }
    }

    /// <summary>
    /// Same drawing and binding flow as DynGuiAttached, but the control draws into itself, always
    /// at index -1, and requires exactly one FieldDataManager per item.
    /// </summary>
    public class DynGuiControl : UserControl
    {

        #region Properties

        public static readonly DependencyProperty DrawingStyleProperty = DependencyProperty.Register(
            "DrawingStyle",
            typeof(DrawerStyle),
            typeof(DynGuiControl),
            new PropertyMetadata(DrawerStyle.Tabbed, DrawerPropertiesChanged));

        public DrawerStyle DrawingStyle
        {
            get { return (DrawerStyle)GetValue(DrawingStyleProperty); }
            set { SetValue(DrawingStyleProperty, value); }
        }

        public static readonly DependencyProperty WindowCacheProperty = DependencyProperty.Register(
            "WindowCache",
            typeof(WindowCache),
            typeof(DynGuiControl),
            new PropertyMetadata(null, DrawerPropertiesChanged));

        public WindowCache WindowCache
        {
            get { return (WindowCache)GetValue(WindowCacheProperty); }
            set { SetValue(WindowCacheProperty, value); }
        }

        public static readonly DependencyProperty FieldDataManagersProperty = DependencyProperty.Register(
            "FieldDataManagers",
            typeof(IList<FieldDataManager>),
            typeof(DynGuiControl),
            new PropertyMetadata(null));

        public IList<FieldDataManager> FieldDataManagers
        {
            get { return (IList<FieldDataManager>)GetValue(FieldDataManagersProperty); }
            set { SetValue(FieldDataManagersProperty, value); }
        }

        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
            "Items",
            typeof(IList<DBItem>),
            typeof(DynGuiControl),
            new PropertyMetadata(null, ItemsPropertyChanged));

        public IList<DBItem> Items
        {
            get { return (IList<DBItem>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public static readonly DependencyProperty FieldDataBinderProperty = DependencyProperty.Register(
            "FieldDataBinder",
            typeof(FieldDataBinder),
            typeof(DynGuiControl),
            new PropertyMetadata(null));

        public FieldDataBinder FieldDataBinder
        {

            get { return (FieldDataBinder)GetValue(FieldDataBinderProperty); }
            set { SetValue(FieldDataBinderProperty, value); }
        }
        public static readonly DependencyProperty ViewFilterProperty = DependencyProperty.Register(
            "ViewFilter",
            typeof(IViewFilter),
            typeof(DynGuiControl),
            new PropertyMetadata(null, ViewFilterPropertyChanged));

        public IViewFilter ViewFilter
        {
            get { return (IViewFilter)GetValue(ViewFilterProperty); }
            set { SetValue(ViewFilterProperty, value); }
        }
        #endregion

        public enum DrawerStyle
        {
            Tabbed = 0,
            Flat = 1
        }

        /// <summary>
        /// Takes an IFlagDefinition; it does nothing before the first Draw and requires the tabbed
        /// view model.
        /// </summary>
        public void SetSelectedTab(IFlagDefinition flag)
        {
            if (dynUiViewModel == null)
            {
                return;
            }

            ((TabbedFlagsDynUIViewModel)dynUiViewModel).SelectTab(flag, ViewFilter);
        }

        private AbstractDynUIViewModel dynUiViewModel;

        public event Action<Infrastructure.DynGUI.IFlagDefinition> SelectedTabChanged;

        private static void DrawerPropertiesChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var dynGuiAttached = (DynGuiControl)dependencyObject;
            dynGuiAttached.Draw();

            // If the list is empty but no view model exists, control reaches the else branch,
            // where the replayed handler meets the empty list and returns.
            if ((dynGuiAttached.Items == null || !dynGuiAttached.Items.Any()) && dynGuiAttached.dynUiViewModel != null)
            {
                dynGuiAttached.dynUiViewModel.Disable();
            }
            else if (dynGuiAttached.WindowCache != null && dynGuiAttached.FieldDataManagers != null)
            {
                ItemsPropertyChanged(dependencyObject, new DependencyPropertyChangedEventArgs(ItemsProperty, dynGuiAttached.Items, dynGuiAttached.Items));
            }
        }

        private static void ItemsPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var dynGuiAttached = (DynGuiControl)dependencyObject;
            var items = (IList<DBItem>)dependencyPropertyChangedEventArgs.NewValue;

            if (items == null || !items.Any())
            {
                if (dynGuiAttached.dynUiViewModel != null)
                {
                    dynGuiAttached.dynUiViewModel.Disable();
                }
                return;
            }

            if (dynGuiAttached.dynUiViewModel == null)
            {
                return;
            }

            if ((dynGuiAttached.dynUiViewModel.MultiEditMode && items.Count <= 1)
                ||
                (!dynGuiAttached.dynUiViewModel.MultiEditMode && items.Count > 1)
                ||
                dynGuiAttached.dynUiViewModel == null)
            {
                dynGuiAttached.Draw();
            }

            if (dynGuiAttached.dynUiViewModel.IsDisabled)
            {
                dynGuiAttached.dynUiViewModel.Enable();
            }

            if (dynGuiAttached.FieldDataBinder != null)
            {
                dynGuiAttached.FieldDataBinder.Release();
                dynGuiAttached.dynUiViewModel.FlagSelected -= dynGuiAttached.FieldDataBinder.OnFlagSelected;
            }
            dynGuiAttached.FieldDataBinder = new FieldDataBinder(dynGuiAttached.dynUiViewModel, dynGuiAttached.FieldDataManagers);

            dynGuiAttached.dynUiViewModel.FlagSelected += dynGuiAttached.FieldDataBinder.OnFlagSelected;

            // Checked after the binder is replaced and subscribed but before any item is assigned;
            // for example 2 items with 3 managers throws here.
            if (dynGuiAttached.FieldDataManagers.Count != items.Count)
            {
                throw new ApplicationException("Number of fielddatamanagers must be equal to number of items");
            }

            for (var i = 0; i < items.Count; i++)
            {
                dynGuiAttached.FieldDataManagers[i].Item = items[i];
            }

            dynGuiAttached.FieldDataBinder.Load();
        }

        private static void ViewFilterPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var dynGuiAttached = (DynGuiControl)dependencyObject;
            var viewFilter = (IViewFilter)args.NewValue;

            if (dynGuiAttached.dynUiViewModel == null)
            {
                return;
            }

            if (viewFilter != null)
            {
                dynGuiAttached.dynUiViewModel.ApplyViewFilter(viewFilter);
            }
            else
            {
                dynGuiAttached.dynUiViewModel.ClearViewFilter();
            }
        }
        private void Draw()
        {
            if (WindowCache == null)
            {
                return;
            }

            switch (DrawingStyle)
            {
                case DrawerStyle.Tabbed:
                    var content = new TabbedFlagsDynUIViewModel(WindowCache, Items != null && Items.Count > 1);
                    content.SelectedTabChanged += OnSelectedTabChanged;
                    dynUiViewModel = content;
                    break;
                case DrawerStyle.Flat:
                    dynUiViewModel = new FlatFlagsDynUIViewModel(WindowCache, Items != null && Items.Count > 1);
                    break;
            }

            // Draws into this control itself rather than into a separate host.
            dynUiViewModel.Draw(this, -1);

            if (ViewFilter != null)
            {
                dynUiViewModel.ApplyViewFilter(ViewFilter);
            }
        }

        private void OnSelectedTabChanged(IFlagDefinition flag)
        {
            if (this.SelectedTabChanged != null)
            {
                this.SelectedTabChanged(flag);
            }
        }
    }
}
