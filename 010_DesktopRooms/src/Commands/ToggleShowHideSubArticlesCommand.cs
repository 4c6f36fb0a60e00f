/*
 * Two-state command that flips the shared show-sub-articles flag and mirrors it in IsPressed.
 * Executing only toggles the status object. IsPressed is refreshed afterwards by the change event,
 * which the command subscribes to on construction and unsubscribes from in Dispose. It requires at
 * least read equipment permission.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Domain;
using Domain.Services;

namespace Desktop.Rooms.Commands
{
    public sealed class ToggleShowHideSubArticlesCommand : DesktopCommand, ITwoStateCommand, IDisposableCommand
    {
        private readonly IShowSubArticlesStatus showSubArticlesStatus;
        private readonly IMessenger messenger;
        private readonly IUserPermission userPermission;

        public ToggleShowHideSubArticlesCommand(    
            Mediator scope,
            IShowSubArticlesStatus showSubArticlesStatus,
            IMessenger messenger,
            IUserPermission userPermission)
            : base(scope)
        {
            this.showSubArticlesStatus = showSubArticlesStatus;
            this.messenger = messenger;
            this.userPermission = userPermission;
            // IsPressed is seeded from the current status, so the button shows the right state
            // before any change event arrives.
            this.IsPressed = this.showSubArticlesStatus.ShowSubArticles;
            
            this.messenger.SubscribeTo<ShowSubArticlesChangedEvent>(OnShowSubArticlesChanged);
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_SHOW_SUB_ARTICLES");
            }
        }

        public bool IsPressed { get; private set; }

        public void Dispose()
        {
            this.messenger.UnsubscribeFrom<ShowSubArticlesChangedEvent>(this);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastReadEquipmentPermission(userPermission)
            };
        }
        
        protected override void ExecuteCore(object parameter)
        {
            // IsPressed is not set here; the change event raised by the status setter updates it.
            // Toggles made through any other path that sets the status are therefore reflected
            // too.
            showSubArticlesStatus.ShowSubArticles = !showSubArticlesStatus.ShowSubArticles;
        }
        
        private void OnShowSubArticlesChanged(ShowSubArticlesChangedEvent changedEvent)
        {
            IsPressed = showSubArticlesStatus.ShowSubArticles;
            // The explicit notification is needed because the private setter above raises no
            // change on its own, so bound controls would otherwise keep the old pressed state.
            OnPropertyChanged(nameof(IsPressed));
        }
    }
}
