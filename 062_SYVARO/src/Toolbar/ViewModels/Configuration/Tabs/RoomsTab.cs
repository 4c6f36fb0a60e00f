/*
 * Defines the Rooms tab, created with DoNotFocus focus behavior. It adds no visibility rules and
 * builds one Layout group over an empty button array, so the group carries only a header and a
 * settings image.
 */
namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
    using System.Collections.Generic;

    using Desktop.Common.Toolbar.Controls;
    using Desktop.Common.VisibilityRules;
    using IVisibilityRule = Desktop.Common.IVisibilityRule;

    using Frontend.WPF.Icons;

    using Torvoza.Galtenix.Language;

    public class RoomsTab : ToolbarTabViewModel
    {
        public RoomsTab()
            : base(TabType.Rooms, TabFocusBehavior.DoNotFocus)
        {
        }

        /// <summary>
        /// An empty list, so this tab adds no tab-level rule.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            var rules = new List<IVisibilityRule>();

            return rules;
        }

        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            return new List<ToolbarGroupViewModel>() {new ToolbarGroupViewModel(new ToolbarButtonViewModel[0], 0)
            {
                Header = Language.GetLang("LANG_LAYOUT"),
                LargeImageSource = IconManager.GetCommonImage("Settings32")
            }};
        }
    }
}
