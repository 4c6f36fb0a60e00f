/*
 * Builds the rooms ribbon: BuildMenu returns one Rooms tab with manual focus and a single layout
 * group. The group's header and Settings32 image are set, but its button array is empty.
 */
using System.Collections.Generic;
using Frontend.WPF.Icons;
using Torvoza.Galtenix.Language;

namespace SYVARO.Toolbar.ViewModels.Configuration
{
    using Desktop.Common.Notification;
    using Desktop.Common.Toolbar;
    using Desktop.Common.Toolbar.Controls;

    public class RoomsPerspectiveToolbarConfiguration : IToolbarConfiguration
    {
        private readonly Mediator scope;

        public RoomsPerspectiveToolbarConfiguration(Mediator scope)
        {
            this.scope = scope;
        }

        /// <summary>
        /// Each call builds new view models and returns a one-element list.
        /// </summary>
        public IEnumerable<ToolbarTabViewModel> BuildMenu()
        {
            var menus = new List<ToolbarTabViewModel>();

            menus.Add(new ToolbarTabViewModel(
                           TabType.Rooms,
                           TabFocusBehavior.Manual,
                           new[]
                           {
                               new ToolbarGroupViewModel(
                                   new ToolbarButtonViewModel[]
                                   {
                                   })
                               {
                                   // The header is resolved at build time; with no buttons, the
                                   // group shows only this header and its image.
                                   Header = Language.GetLang("LANG_LAYOUT"),
                                   LargeImageSource = IconManager.GetCommonImage("Settings32"),
                               },
                           }));

            return menus;
        }
    }
}
