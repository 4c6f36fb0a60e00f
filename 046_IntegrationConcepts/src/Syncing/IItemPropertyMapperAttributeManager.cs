using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Syncing
{
    /// <summary>
    /// The attribute manager of one item type, read from that type's property mapper (the
    /// configuration containers take it as their IDbAttributeManager).
    /// </summary>
    public interface IItemPropertyMapperAttributeManager<TItem> : IDbAttributeManager
    {
    }
}
