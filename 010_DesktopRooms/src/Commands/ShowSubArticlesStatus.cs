/*
 * Holds the show-sub-articles flag. It is read once from the user preference at construction,
 * defaulting to false. Each set stores it back as 1 or 0 and publishes ShowSubArticlesChangedEvent
 * through the injected messenger. The getter returns the cached field, so preference changes made
 * after construction by other code are not seen here.
 */
using Desktop.Common.Events;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;

namespace Desktop.Rooms.Commands
{
    public class ShowSubArticlesStatus : IShowSubArticlesStatus
    {
        private const string UserPreferenceKey = "ShowSubArticlesInQuantityWin";

        private readonly IUserPreferenceService userPreferenceService;
        private readonly IMessenger messenger;
        
        private bool showSubArticles;
        
        public ShowSubArticlesStatus(IUserPreferenceService preferenceService, IMessenger messenger)
        {
            this.userPreferenceService = preferenceService;
            this.messenger = messenger;
           
            this.showSubArticles = GetPreferenceValue(userPreferenceService);
        }

        public bool ShowSubArticles
        {
            get
            {
                return this.showSubArticles;
            }

            set
            {
                // The field is updated before the event is published, so subscribers that read
                // ShowSubArticles in their handler get the new value. Assigning the current value
                // again still saves and publishes.
                this.showSubArticles = value;
                SetPreferenceValue(userPreferenceService,showSubArticles);
                this.messenger.Publish(new ShowSubArticlesChangedEvent());
            }
        }

        private bool GetPreferenceValue(IUserPreferenceService preferenceService)
        {
            return preferenceService.GetPreferenceBool(UserPreferenceKey, false);
        }

        private void SetPreferenceValue(IUserPreferenceService preferenceService, bool boolValue)
        {
            var intValue = boolValue ? 1 : 0;
            preferenceService.SetUserProjectPreferenceValue(UserPreferenceKey, intValue);
        }
    }
}
