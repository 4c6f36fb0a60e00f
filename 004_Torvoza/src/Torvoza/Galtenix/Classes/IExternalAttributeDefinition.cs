/*
 * Describes one external attribute by its group, labels, description, tooltip hint, string id, and
 * read-only and defined flags. IEquatable lets two definitions be compared for equality.
 */
using System;

namespace Torvoza.Galtenix.Classes {
    public interface IExternalAttributeDefinition : IEquatable<IExternalAttributeDefinition> {
        string GroupLabel { get; }
        bool IsReadOnly { get; }
        bool IsDefined { get; }
        string Label { get; }
        string LabelDescription { get; }
        string LabelToolTipHint { get; }
        string StringId { get; }
    }
}
