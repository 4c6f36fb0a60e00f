/*
 * Describes one external attribute by its id, labels and group, with read-only and defined flags,
 * and supports equality comparison with another definition.
 */
using System;

namespace Integration.Concepts
{
    public interface IExternalAttributeDefinition : IEquatable<IExternalAttributeDefinition>
    {
        string GroupLabel { get; }

        bool IsReadOnly { get; }

        bool IsDefined { get; }

        string Label { get; }

        string LabelDescription { get; }

        string LabelToolTipHint { get; }

        string StringId { get; }
    }
}
