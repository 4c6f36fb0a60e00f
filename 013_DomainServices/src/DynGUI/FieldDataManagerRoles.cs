namespace Domain.Services.DynGUI
{
    // The field data managers of the other forms, one role each so the container hands out the
    // right one (003's ArticleFieldDataManager, ExistingArticleFieldDataManager,
    // ProductFieldDataManager, RfpZoneFieldDataManager and the template data sheet's). Their callers
    // use them as IFieldDataManager; the roles add no members.

    public interface IArticleFieldDataManager : IFieldDataManager
    {
    }

    public interface IExistingEquipmentFieldDataManager : IFieldDataManager
    {
    }

    public interface IProductFieldDataManager : IFieldDataManager
    {
    }

    public interface IRoomTemplateRdsFieldDataManager : IFieldDataManager
    {
    }

    public interface IRoomGroupRdsFieldDataManager : IFieldDataManager
    {
    }
}
