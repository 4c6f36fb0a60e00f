namespace Desktop.Common.Uri
{
    // The link handlers of the perspectives, one per kind of item; UriHandlerMapper takes them
    // and the Rooms, Articles and Systems parts implement them.

    public interface IRoomUriHandler : IUriHandler
    {
    }

    public interface IArticleUriHandler : IUriHandler
    {
    }

    public interface IRoomOccurrenceUriHandler : IUriHandler
    {
    }

    public interface IComponentUriHandler : IUriHandler
    {
    }

    public interface IRoomTemplateUriHandler : IUriHandler
    {
    }

    public interface ISystemUriHandler : IUriHandler
    {
    }
}
