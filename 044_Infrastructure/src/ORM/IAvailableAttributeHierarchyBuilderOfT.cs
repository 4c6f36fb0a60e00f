namespace Infrastructure.ORM
{
    /// <summary>
    /// The attribute hierarchy of one entity type.
    /// </summary>
    public interface IAvailableAttributeHierarchyBuilder<TEntityType> : IAvailableAttributeHierarchyBuilder where TEntityType : DbParametricItem
    {
    }
}
