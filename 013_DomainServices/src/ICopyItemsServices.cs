namespace Domain.Services
{
    /// <summary>
    /// Copies the items of one equipment list from a room or room template to others; each kind
    /// of copy has its own service so that commands can ask for the one they run.
    /// </summary>
    public interface ICopyItemsToServiceRoomService : ICopyItemsToService
    {
    }

    public interface ICopyItemsToServiceRoomTemplateService : ICopyItemsToService
    {
    }

    public interface ICopyItemsFromRoomToRoomTemplateService : ICopyItemsToService
    {
    }

    public interface ICopyItemsFromServiceRoomService : ICopyItemsFromService
    {
    }

    public interface ICopyItemsFromServiceRoomTemplateService : ICopyItemsFromService
    {
    }
}
