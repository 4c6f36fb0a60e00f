using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Frontend.WPF.Visibility;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A ribbon tab. Its groups and rules come from OnBuildGroups/OnBuildRules (or the groups given
    /// to the constructor) and are built once, by BuildGroups, after the subclass is constructed.
    /// The tab is hidden when no group can be visible or a rule hides it.
    /// </summary>
    public class ToolbarTabViewModel
    {
        private readonly IEnumerable<IToolbarGroupViewModel> givenGroups;
        private bool built;

        /// <param name="visibilityRules">Rules of the tab itself besides its groups' (the Midafen window's tabs give them here).</param>
        public ToolbarTabViewModel(TabType tabType, TabFocusBehavior focusBehavior = TabFocusBehavior.SwitchTabOnFocusChange, IEnumerable<IToolbarGroupViewModel> groups = null, IEnumerable<IVisibilityRule> visibilityRules = null)
        {
            TabType = tabType;
            FocusBehavior = focusBehavior;
            givenGroups = groups;
            Groups = new ObservableCollection<IToolbarGroupViewModel>();
            VisibilityRules = new VisibilityRules.VisibilityRules();
            VisibilityRules.Add(new Desktop.Common.HideIfAllGroupStaticPermissionCheckFails(this));
            foreach (var rule in visibilityRules ?? Enumerable.Empty<IVisibilityRule>())
            {
                VisibilityRules.Add(rule);
            }
        }

        public TabType TabType { get; }
        public TabFocusBehavior FocusBehavior { get; }
        public string Header { get; set; }
        public ObservableCollection<IToolbarGroupViewModel> Groups { get; }
        public IVisibilityRules VisibilityRules { get; }

        public virtual bool CanBeVisible => Groups.Any(group => group.CanBeVisible);
        public virtual bool IsEnabled => true;

        /// <summary>
        /// Asked once the tab is shown, so the groups are built by then.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                BuildGroups();
                return CanBeVisible && VisibilityRules.Visibility == ObjectVisibility.Visible;
            }
        }

        public void BuildGroups()
        {
            if (built)
            {
                return;
            }

            built = true;
            foreach (var rule in OnBuildRules() ?? Enumerable.Empty<IVisibilityRule>())
            {
                VisibilityRules.Add(rule);
            }

            foreach (var group in OnBuildGroups() ?? Enumerable.Empty<IToolbarGroupViewModel>())
            {
                Groups.Add(group);
            }
        }

        protected virtual IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return Enumerable.Empty<IVisibilityRule>();
        }

        protected virtual IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            return givenGroups ?? Enumerable.Empty<IToolbarGroupViewModel>();
        }
    }
}
