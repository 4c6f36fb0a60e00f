/*
 * Base class for modules that present a view configuration to the module manager. Each forwarded
 * property reads the configuration on every access, so the module keeps no copy of those values.
 * IsSelected is the only state the module holds itself. Its setter raises a change notification on
 * every set, even when the value does not change.
 */
using System;
using System.Windows.Input;

using Desktop.Common.MainViews;
using Galtenix.Client.MainViews.Configuration;
using Frontend.WPF.PropertyChanged;
using Desktop.Common.Perspective;

namespace Galtenix.Client.MainViews.ViewTypes
{
    internal abstract class Module<T> : PropertyChangedImpl, IModule where T : IViewConfiguration
    {
        private bool isSelected;

        protected Module(T viewConfiguration)
        {
            ViewConfiguration = viewConfiguration;
        }

        public string Title => ViewConfiguration.Title;
        public string IconResourceName => ViewConfiguration.IconResourceName;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // The string must match the property name for bound views to update.
                Notify("IsSelected");
            }
        }

        public bool HasMainButton => ViewConfiguration.HasSidebarButton;
        public int MainButtonDesiredOrder => ViewConfiguration.DesiredOrder;
        public SidebarState SidebarState => ViewConfiguration.SidebarState;
        public SidebarOverlapBehavior OverlapBehavior => ViewConfiguration.OverlapBehavior;

        public Key KeybindingKey => ViewConfiguration.KeybindingKey;
        public ModifierKeys KeybindingModifiers => ViewConfiguration.KeybindingModifierKeys;
        public ModuleType ModuleType => ViewConfiguration.ModuleType;
        /// <summary>
        /// The runtime type of the configuration, used by handlers such as MidafenConfiguration to
        /// recognise their own module.
        /// </summary>
        public Type ViewConfigurationType => ViewConfiguration.GetType();
        /// <summary>
        /// It is set once in the constructor, and subclasses read it to expose their own
        /// configuration members.
        /// </summary>
        protected T ViewConfiguration { get; }
    }
}
