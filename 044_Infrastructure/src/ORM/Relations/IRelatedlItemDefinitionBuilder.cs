namespace Infrastructure.ORM.Relations
{
    /// <summary>
    /// Builds the definition of a relation once the mapper's fluent setup is done.
    /// </summary>
    public interface IRelatedlItemDefinitionBuilder
    {
        IRelatedItemDefinition Build();
    }
}
