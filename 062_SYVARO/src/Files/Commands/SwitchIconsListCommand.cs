/*
 * A toolbar command that switches the file panel between list and icon views and swaps its own
 * title and icon to match. The current title records which state the command is in. It starts with
 * the "show list" title.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Desktop.Common.Toolbar.Controls;
using Torvoza.Galtenix.Language;
using SYVARO.Files.ViewModels;

namespace SYVARO.Files.Commands
{
    /// <summary>
    /// Owner is the toolbar button this command updates, and it must be set before Execute runs.
    /// </summary>
    public class SwitchIconsListCommand : MidafenCommand, INeedOwner
    {
        private const string IconsIcon = @"WindowThumbnail60";
        private const string ListIcon = @"WindowList260";

        private readonly string listTitle = Language.GetLang("LANG_FILE_SHOW_LIST");
        private readonly string iconsTitle = Language.GetLang("LANG_FILE_SHOW_ICONS");
        private string title;

        public SwitchIconsListCommand(Mediator scope) : base(scope)
        {
            title = listTitle;
        }

        public ToolbarButtonViewModel Owner { get; set; }

        public override string Title => title;

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// The panel switches only if it is shown, but the title and icon flip on every call. Going
        /// from the list title gives the icons title with IconsIcon, and the other way gives the
        /// list title with ListIcon.
        /// </summary>
        public override void Execute(object parameter)
        {
            FilePanelViewModel vm = Scope.Views.GetIfShown<FilePanelViewModel>();

            vm?.SwitchListView();

            if (title == listTitle)
            {
                title = iconsTitle;
                Owner.Icon = IconsIcon;
            }
            else
            {
                title = listTitle;
                Owner.Icon = ListIcon;
            }

            // Copies the new title to the button, because the button does not re-read the Title
            // property by itself.
            Owner.Title = Title;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
