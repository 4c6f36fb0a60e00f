
/*
 * Gives a cache one query per level, from flag to field, plus two on/off settings.
 */
namespace Domain.DynGui
{
    public interface IDynCacheSettings
    {
        string FlagQuery { get; }
        string GroupQuery { get; }
        string GroupElementQuery { get; }
        string FieldQuery { get; }
        bool UsePlacement { get; }
        bool ContainsElementType { get; }
    }
}
