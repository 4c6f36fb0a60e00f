/*
 * Toolbar items control whose items and item templates come from two dependency properties.
 * Setting Buttons makes that collection the ItemsSource. Setting ButtonType builds a
 * ToolbarButtonTemplateSelector filled with either the icon-only or the icon-and-text set of
 * templates, looked up from the control's resources. The two properties are handled independently,
 * so they can be set in either order; no selector is assigned here until ButtonType changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Toolbar.Controls;

namespace Desktop.Common.Toolbar.GaltenixToolbar
{
    public partial class ToolbarControl
    {
        /// <summary>
        /// These are resource keys passed to FindResource. Each must match a DataTemplate key in
        /// the control's resources, or FindResource throws when that ButtonType is chosen.
        /// </summary>
        private const string IconOnlyToolbarDropdownButtonTemplate = "IconOnlyToolbarDropdownButtonTemplate";
        private const string IconOnlyToolbarButtonDataTemplate = "IconOnlyToolbarButtonDataTemplate";
        private const string IconOnlyToolbarToggleButtonDataTemplate = "IconOnlyToolbarToggleButtonDataTemplate";
        private const string IconOnlyToolbarDropdownSplitButtonTemplate = "IconOnlyToolbarDropdownSplitButtonTemplate";
        private const string IconOnlyToolbarRefreshableDropdownSplitButtonTemplate = "IconOnlyToolbarRefreshableDropdownSplitButtonTemplate";
        private const string IconAndTextToolbarButtonDataTemplate = "IconAndTextToolbarButtonDataTemplate";
        private const string IconAndTextToolbarDropdownButtonTemplate = "IconAndTextToolbarDropdownButtonTemplate";
        private const string IconAndTextToolbarToggleButtonDataTemplate = "IconAndTextToolbarToggleButtonDataTemplate";
        private const string IconAndTextToolbarDropdownSplitButtonTemplate = "IconAndTextToolbarDropdownSplitButtonTemplate";
        private const string IconAndTextToolbarRefreshableDropdownSplitButtonTemplate = "IconAndTextToolbarRefreshableDropdownSplitButtonTemplate";

        /// <summary>
        /// Starts at Unset. WPF runs the change callback only when the value actually changes, so
        /// the default never triggers a template lookup.
        /// </summary>
        public static readonly DependencyProperty ButtonTypeProperty = DependencyProperty.Register(
            name: "ButtonType",
            propertyType: typeof(ButtonType),
            ownerType: typeof(ToolbarControl),
            typeMetadata: new UIPropertyMetadata(
                defaultValue: ButtonType.Unset,
                propertyChangedCallback: OnButtonTypeChanged));

        /// <summary>
        /// Defaults to null, which leaves ItemsSource untouched until a collection is bound.
        /// </summary>
        public static readonly DependencyProperty ButtonsProperty = DependencyProperty.Register(
            name: "Buttons",
            propertyType: typeof(ObservableCollection<IToolbarButtonViewModel>),
            ownerType: typeof(ToolbarControl),
            typeMetadata: new UIPropertyMetadata(
                defaultValue: null,
                propertyChangedCallback: OnButtonsChanged));

        public ToolbarControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF bindings set the dependency property directly and bypass these wrappers. That is why
        /// the wrappers only forward to GetValue and SetValue, and any logic belongs in the static
        /// callbacks.
        /// </summary>
        [System.ComponentModel.Bindable(true)]
        public ObservableCollection<IToolbarButtonViewModel> Buttons
        {
            get { return (ObservableCollection<IToolbarButtonViewModel>)GetValue(ButtonsProperty); }
            set { SetValue(ButtonsProperty, value); }
        }

        [System.ComponentModel.Bindable(true)]
        public ButtonType ButtonType
        {
            get { return (ButtonType)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }

        private static void OnButtonsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as ToolbarControl;
            if (control != null)
            {
                // A null new value clears ItemsSource. The collection itself is used, so later
                // additions and removals show through its change notifications.
                control.ItemsSource = (ObservableCollection<IToolbarButtonViewModel>)e.NewValue;
            }
        }

        private static void OnButtonTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as ToolbarControl;
            if (control == null)
            {
                return;
            }

            // Each supported value replaces the whole selector, so switching between IconsOnly and
            // IconAndTitle reads all five templates again.
            switch ((ButtonType)e.NewValue)
            {
                case ButtonType.IconsOnly:
                    // Each property is paired with the icon-only template of the same role;
                    // swapping two keys would show the wrong template for that item type.
                    control.ItemTemplateSelector = new ToolbarButtonTemplateSelector
                    {
                        DropdownButtonDataTemplate = (DataTemplate)control.FindResource(IconOnlyToolbarDropdownButtonTemplate),
                        ButtonDataTemplate = (DataTemplate)control.FindResource(IconOnlyToolbarButtonDataTemplate),
                        ToggleButtonDataTemplate = (DataTemplate)control.FindResource(IconOnlyToolbarToggleButtonDataTemplate),
                        SplitButtonDataTemplate = (DataTemplate)control.FindResource(IconOnlyToolbarDropdownSplitButtonTemplate),
                        RefreshableSplitButtonTemplate = (DataTemplate)control.FindResource(IconOnlyToolbarRefreshableDropdownSplitButtonTemplate)
                    };
                    break;

                case ButtonType.IconAndTitle:
                    control.ItemTemplateSelector = new ToolbarButtonTemplateSelector
                    {
                        DropdownButtonDataTemplate = (DataTemplate)control.FindResource(IconAndTextToolbarDropdownButtonTemplate),
                        ButtonDataTemplate = (DataTemplate)control.FindResource(IconAndTextToolbarButtonDataTemplate),
                        ToggleButtonDataTemplate = (DataTemplate)control.FindResource(IconAndTextToolbarToggleButtonDataTemplate),
                        SplitButtonDataTemplate = (DataTemplate)control.FindResource(IconAndTextToolbarDropdownSplitButtonTemplate),
                        RefreshableSplitButtonTemplate = (DataTemplate)control.FindResource(IconAndTextToolbarRefreshableDropdownSplitButtonTemplate)
                    };
                    break;

                // Setting Unset, or any unlisted value, after a supported one throws here rather
                // than keeping the previous selector.
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
