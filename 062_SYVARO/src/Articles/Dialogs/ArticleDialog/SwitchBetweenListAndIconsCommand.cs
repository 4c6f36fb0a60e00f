/*
 * A toolbar command that toggles between list and icon display. Each click flips an internal mode
 * flag, updates the owning button's title and icon to match, and then runs the supplied switch
 * action. The command is always executable and demands no permissions.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Desktop.Common.Toolbar.Controls;
using Torvoza.Galtenix.Language;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public class SwitchBetweenListAndIconsCommand : MidafenCommand, INeedOwner
    {
        private const string IconsIcon = "WindowThumbnail60";
        private const string ListIcon = "WindowList260";

        /// <summary>
        /// Both titles are looked up once, when the command is built, so later clicks reuse the
        /// same strings.
        /// </summary>
        private readonly string iconsTitle = Language.GetLang("LANG_FILE_SHOW_ICONS");
        private readonly string listTitle = Language.GetLang("LANG_FILE_SHOW_LIST");
        private readonly Action switchAction;

        private bool isInListMode;

        public SwitchBetweenListAndIconsCommand(Mediator scope, Action switchAction) : base(scope)
        {
            this.switchAction = switchAction;
            // Starts in list mode with the list title, which matches the list icon the documents
            // tab passes for this button.
            this.isInListMode = true;
            this.Title = this.listTitle;
        }

        /// <summary>
        /// This property is get-only, so only the constructor sets it; later clicks change
        /// Owner.Title, not this property.
        /// </summary>
        public override string Title { get; }

        public ToolbarButtonViewModel Owner { get; set; }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // Owner must be set before the first click, because both branches write to it. For
            // example, the first click leaves list mode, shows the icons title and icon, and then
            // invokes the action.
            if (!this.isInListMode)
            {
                this.Owner.Title = this.listTitle;
                this.Owner.Icon = ListIcon;
                this.isInListMode = true;
            }
            else
            {
                this.Owner.Title = this.iconsTitle;
                this.Owner.Icon = IconsIcon;
                this.isInListMode = false;
            }
            this.switchAction.Invoke();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // An empty list means no minimum permission is required to run the command.
            return new List<IStaticPermissionCheck>();
        }
    }
}
