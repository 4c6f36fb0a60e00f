/*
 * Holds the sidebar's layout state for binding. It picks the Home, Help and Settings buttons out
 * of the provided buttons and keeps the rest in SidebarButtons. A module change or the
 * expand/collapse command goes through SetSideBarStateTo, which sets IsWide, Width, SidebarState
 * and IsOverlapping together. A global cache-clear event flagged SettingChanged makes bindings
 * read SidebarButtons again.
 */
using Infrastructure.Extensions;
using Frontend.Infrastructure.Notification;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Galtenix.Client.MainViews.Configuration;
using Desktop.Common.Events;

namespace Galtenix.Client.Shell
{
    internal class SidebarViewModel : PropertyChangedImpl
    {
        private readonly IModuleManager moduleManager;
        private double width;
        private SidebarState sidebarState;

        public SidebarViewModel(ISidebarButtonProvider buttonProvider,  IModuleManager moduleManager)
        {
            buttonProvider.ThrowIfNull("buttonProvider");
            moduleManager.ThrowIfNull("moduleManager");

            this.moduleManager = moduleManager;
            // Buttons are arranged before the module-change subscription, so the button properties
            // are set before any state change can occur.
            this.ConfigureButtonPositions(buttonProvider.Buttons);
            this.moduleManager.ModuleChanged += this.OnMainViewChanged;
            this.ExpandCollapseCommand = new DelegateCommand(args => this.ExpandOrCollapse());
            Messenger.GlobalMessenger.SubscribeTo<CacheClearEvent>(this.OnGlobalCacheCleared);
        }

        public ObservableCollection<SidebarButtonViewModel> SidebarButtons { get; set; }

        public double Width
        {
            get { return this.width; }
            private set
            {
                // Width raises a change notice only when WpfEqual says the value differs; IsWide
                // and IsOverlapping below raise one on every set.
                if (this.width.WpfEqual(value))
                {
                    return;
                }
                this.width = value;
                this.Notify(nameof(this.Width));
            }
        }

        public SidebarState SidebarState
        {
            get { return this.sidebarState; }
            private set
            {
                if (this.sidebarState == value)
                {
                    return;
                }
                this.sidebarState = value;
                this.Notify(nameof(this.SidebarState));
            }
        }


        private bool isWide;
        public bool IsWide
        {
            get { return this.isWide; }
            private set
            {
                this.isWide = value;
                this.Notify(nameof(this.IsWide));
            }
        }

        private bool isOverlapping;

        public bool IsOverlapping
        {
            get { return this.isOverlapping; }
            private set
            {
                this.isOverlapping = value;
                this.Notify(nameof(this.IsOverlapping));
            }
        }

        public SidebarButtonViewModel Help { get; private set; }
        public SidebarButtonViewModel Settings { get; private set; }
        public SidebarButtonViewModel Home { get; private set; }
        public ICommand ExpandCollapseCommand { get; }

        private void ExpandOrCollapse()
        {
            // Narrow switches to Wide; any other state, Wide included, switches to Narrow.
            this.SetSideBarStateTo(this.SidebarState == SidebarState.Narrow ? SidebarState.Wide : SidebarState.Narrow);
        }

        private void ConfigureButtonPositions(IEnumerable<SidebarButtonViewModel> buttons)
        {
            List<SidebarButtonViewModel> allButtons = buttons.ToList();

            // Settings may be missing and is then null; Help must exist exactly once or Single
            // throws; Home must exist at least once, and First takes the earliest of several.
            this.Settings = allButtons.FirstOrDefault(b => b.Module.ViewConfigurationType == typeof(SettingsConfiguration));
            this.Help = allButtons.Single(b => b.Module.ViewConfigurationType == typeof(HelpAboutConfiguration));
            this.Home = allButtons.First(b => b.Module.ViewConfigurationType == typeof(HomeViewConfiguration));
            // SidebarButtonViewModel does not override Equals, so Except removes these exact
            // instances; a null Settings matches nothing, and any further Home buttons stay in the
            // list.
            this.SidebarButtons = new ObservableCollection<SidebarButtonViewModel>(allButtons.Except(new[] { this.Help, this.Settings, this.Home }));
        }
        private void OnMainViewChanged(ModuleChangedEventArgs e)
        {
            if (e.NewModule == null)
            {
                throw new ArgumentException("NewModule");
            }

            // The sidebar follows the state the new module asks for, so a change of module undoes
            // an earlier expand or collapse.
            this.SetSideBarStateTo(e.NewModule.SidebarState);
        }
        private void SetSideBarStateTo(SidebarState state)
        {
            this.IsWide = state == SidebarState.Wide;
            this.Width = state == SidebarState.Wide ? ShellConfiguration.WideSidebarWidth : ShellConfiguration.NarrowSidebarWidth;
            this.SidebarState = state;
            // Overlap is read from moduleManager.CurrentModule, not from the event's module; for
            // example, an Overlapping module with Wide gives true, and Narrow gives false for any
            // module.
            this.IsOverlapping = this.moduleManager.CurrentModule.OverlapBehavior == SidebarOverlapBehavior.Overlapping 
                && this.SidebarState == SidebarState.Wide;
        }


        private void OnGlobalCacheCleared(CacheClearEvent e)
        {
            if (e.EventType.HasFlag(CacheClearEventType.SettingChanged))
            {
                // The collection itself is unchanged; the notice only makes bindings re-read
                // SidebarButtons and re-evaluate values that depend on settings.
                this.Notify(() => this.SidebarButtons);
            }
        }
    }
}
