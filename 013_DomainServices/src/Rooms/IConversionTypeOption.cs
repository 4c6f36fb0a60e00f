/*
 * Read-only option carrying a label, a template type string and an integer id.
 */
namespace Domain.Services.Rooms
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IConversionTypeOption
    {
        string Label { get; }
        string TemplateType { get; }
        int Id { get; }
    }
}
