/*
 * Internal description of one analyzed attribute: its label, the attribute definitions it depends
 * on, and its string value read from an item for a RowVersionState.
 */
namespace Domain.Services.Logs
{
    using global::System.Collections.Generic;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    internal interface IDomainVersionRowAnalyzeAttribute
    {
        string Label { get; }

        IEnumerable<AttributeDefinition> DependentDefinitions { get; }
        string GetValueFrom(DbParametricItem item, RowVersionState forState);
    }
}
