/*
 * Reports whether room name lists may be edited by inverting two "disable-edit" database flags.
 */
namespace Infrastructure.Preferences
{
    public sealed class RoomNameEditPreferences : IRoomNameEditPreferences
    {
        private readonly IDbPreferenceService preferenceService;

        public RoomNameEditPreferences(IDbPreferenceService preferenceService)
        {
            this.preferenceService = preferenceService;
        }

        public bool RoomNameListIsEditable
        {
            // An unset flag reads as false, so editing stays allowed unless the preference is
            // explicitly turned on.
            get { return !this.preferenceService.GetPreference<bool>("disable-edit-roomnames", false); }
        }

        public bool RoomNameDescriptionListIsEditable
        {
            get { return !this.preferenceService.GetPreference<bool>("disable-edit-roomname-description", false); }
        }
    }
}
