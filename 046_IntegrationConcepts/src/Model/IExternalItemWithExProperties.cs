/*
 * External item contract that exposes all of its IExProperty values in a dictionary keyed by
 * string.
 */
using System.Collections.Generic;
using Integration.Concepts.AttributeDefinitions;

namespace Integration.Concepts.Model
{
    public interface IExternalItemWithExProperties : IExternalItem, IReadOnlyExternalItem 
    {
        Dictionary<string, IExProperty> AllExProperties { get; }
    }
}
