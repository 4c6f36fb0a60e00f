namespace Integration.Concepts
{
    using System.Collections.Generic;

    /// <summary>
    /// The category identifiers a configuration applies to.
    /// </summary>
    public interface IIdentifierCollection : IReadOnlyList<IIdentifier>
    {
        ConfigMatchType IsMatch(IHaveCategory externalItem);
    }
}
